/*
 * Tests the WeChat mini-program icon offer on the Android back end. Before each test, the
 * constructor selects AndroidSDK, answers isShowWXApplet with true and starts the game. Init data
 * arrives as a JSON message to GameStart, and the icon is fetched from a local StaticServer. Jumps
 * are checked through the recorded Android call and PlayerPrefs.
 */
using MimeZa;
using UnityEngine;

public class WechatTests : EngineTest
{
    public WechatTests()
    {
        UseBackEnd(new AndroidSDK());
        Host.AndroidAnswers["isShowWXApplet"] = true;
        StartGame();
    }

    [Fact]
    public void IconIsOfferedOnceADayAndTheRewardPaysOnResume()
    {
        File.WriteAllBytes(Path.Combine(Data, "a.png"), new byte[] { 4, 2 });
        using var server = new StaticServer(Data);
        // There are two entries. Only wxa's a.png exists on the server, and b.png would get a 404.
        string json = "{\"code\":0,\"codemsg\":\"ok\",\"data\":[{\"app_id\":\"wxa\",\"icon\":\"" + server.Url + "a.png\",\"user_name\":\"gh_a\"},"
            + "{\"app_id\":\"wxb\",\"icon\":\"" + server.Url + "b.png\",\"user_name\":\"gh_b\"}]}";
        GameObject.Find("GameStart").SendMessage("WeChatInitData", json);
        var wechat = MonoSingleton<WechatAdsManager>.Instance;
        Assert.True(Until(() => wechat.GetAdsTexture() != null));
        Frames(20);
        // The texture's PNG bytes must equal the two bytes served.
        Assert.Equal(new byte[] { 4, 2 }, wechat.GetAdsTexture().EncodeToPNG());

        int rewards = 0;
        wechat.GoWechatApp(() => rewards++);
        Assert.True(Called("jumpwxApplet", "wxa", "gh_a"));
        // The jump stores today's short date under the app id wxa.
        Assert.Equal(DateTime.Now.ToShortDateString(), PlayerPrefs.GetString("wxa"));
        Assert.Equal(0, rewards);
        // Two pause/resume cycles pay the reward only once, and the icon is withdrawn afterwards.
        Host.Pause(true);
        Host.Pause(false);
        Host.Pause(true);
        Host.Pause(false);
        Assert.Equal(1, rewards);
        Assert.Null(wechat.GetAdsTexture());

        // The same data sent again on the same day offers nothing, even after waiting with a
        // condition that never holds.
        GameObject.Find("GameStart").SendMessage("WeChatInitData", json);
        Until(() => false, 40);
        Assert.Null(wechat.GetAdsTexture());
    }

    [Fact]
    public void WithoutInitDataNothingIsOffered()
    {
        var wechat = MonoSingleton<WechatAdsManager>.Instance;
        Assert.Null(wechat.GetAdsTexture());
        // Sending GoWechatApp with no callback and no init data must not call jumpwxApplet.
        wechat.gameObject.SendMessage("GoWechatApp", null);
        Assert.False(Called("jumpwxApplet"));
    }

    /// <summary>
    /// Counts Init calls to show that only the first instance runs its setup.
    /// </summary>
    class Counted : MonoSingleton<Counted>
    {
        public static int Inits;
        protected override void Init() => Inits++;
    }

    [Fact]
    public void ASecondSingletonIsDroppedBeforeItsSetup()
    {
        Counted.Inits = 0;
        var first = Counted.Instance;
        // A second component on a new object. A frame later that object is gone, and Init has
        // still run only once.
        new GameObject("again").AddComponent<Counted>();
        Frames(1);
        Assert.Equal(1, Counted.Inits);
        Assert.Same(first, Counted.Instance);
        Assert.Null(GameObject.Find("again"));
    }
}
