/*
 * Checks the Android bridges. PlatformSDK and the three MimeZa ISDK classes are driven against a
 * test host that records each Java call as class, method and arguments, and returns canned answers
 * keyed by method name. The tests then read these recorded calls to confirm which Java class and
 * method each C# call reaches, with which converted arguments, and in what order.
 */
using MimeZa;
using UnityEngine;

public class BridgeTests : EngineTest
{
    private const string Api = "mobi.alnodex.littlegamecenter.unity.api.UnityApi";
    private const string MimeZaClass = "com.alnodex.MimeZa";

    [Fact]
    public void PlatformSdkCallsTheActivityAndUnityApi()
    {
        var sdk = new PlatformSDK();
        // Constructing PlatformSDK must register exactly one callback listener with the activity;
        // that call's class name is used later to check CloseUnity.
        var activity = Host.AndroidCalls.Single(c => c.Method == "InitCallback");
        Assert.IsType<SDKCallbackListener>(activity.Args[0]);

        Host.AndroidAnswers["GetGameData"] = "{\"uid\":\"7\"}";
        Host.AndroidAnswers["getStatusBarHeight"] = 60;
        Host.AndroidAnswers["canShowAds"] = true;
        Assert.Equal("{\"uid\":\"7\"}", sdk.GetGameInfo());
        Assert.Equal(60, sdk.getStatusBarHeight());
        Assert.True(sdk.CanShowAds("home"));
        // The bangs query gets no canned answer and is expected to come back false.
        Assert.False(sdk.IsHasBangs());

        sdk.EndGame("3", "pk");
        // EndGame must first send the chat data through the UnityApi class and then close Unity on
        // the activity class, in that order.
        var ended = Host.AndroidCalls.SkipWhile(c => c.Method != "sendDialogChatData").Select(c => c.Class + "." + c.Method).Take(2);
        Assert.Equal(new[] { Api + ".sendDialogChatData", activity.Class + ".CloseUnity" }, ended);

        sdk.ShareQqByCipher("abc");
        // A cipher that does not parse as an integer is dropped with no Java call, while "123" is
        // passed on as the int 123.
        Assert.False(Called("shareQqByCipher"));
        sdk.ShareQqByCipher("123");
        Assert.Equal(123, Host.AndroidCalls.Single(c => c.Method == "shareQqByCipher").Args[1]);
        sdk.GetStageInfo("10", "1,2");
        // The Java call takes the arguments in reverse order, the ids "1,2" first and then the
        // stage "10".
        Assert.True(Called("getStageInfo", "1,2", "10"));
        sdk.ShowAds("home", "video");
        Assert.True(Called("showAdsWithScene", "home"));
    }

    [Fact]
    public void ExitWindowButtonsReachSdkHandler()
    {
        new PlatformSDK().OpenExitWindow("quit?");
        // The dialog gets an OnExitCallback as its second argument; invoking it with the Java
        // method names must route each button to its static SDKHandler delegate.
        var callback = (OnExitCallback)Host.AndroidCalls.Single(c => c.Method == "showGameExitDialog").Args[1];
        var seen = new List<string>();
        SDKHandler.ExitGameBtnCallback = () => seen.Add("finish");
        SDKHandler.GoOnBtnCallback = () => seen.Add("go on");
        callback.Invoke("onFinish", new object[0]);
        callback.Invoke("onGoOn", new object[0]);
        Assert.Equal(new[] { "finish", "go on" }, seen);
    }

    [Fact]
    public void MimeZaBridgesCallTheJavaClass()
    {
        Host.AndroidAnswers["isAdsReady"] = true;
        Host.AndroidAnswers["getVersionName"] = "2.1";
        foreach (MimeZa.ISDK sdk in new MimeZa.ISDK[] { new AndroidSDK(), new GoogleSDK(), new TecnoSDK() })
        {
            // Clearing calls and logs for each SDK lets its checks see only what that SDK did.
            Host.AndroidCalls.Clear();
            Host.Logs.Clear();
            Assert.True(sdk.CanShowAds("home"));
            sdk.Vibrate(200);
            sdk.UmengEvent("level1");
            // The vibration duration reaches Java as the string "200", not as an int.
            Assert.Contains(Host.AndroidCalls, c => c.Class == MimeZaClass && c.Method == "vibrate" && (string)c.Args[0] == "200");
            Assert.True(Called("isAdsReady", "home"));
            if (sdk is AndroidSDK) Assert.Contains("Umeng event: level1", Host.Logs);
            if (sdk is TecnoSDK) Assert.True(Called("appflyerTrackEvent", "level1", ""));
            // GoogleSDK must give an empty version name even though a canned "2.1" is set, while
            // the other two SDKs return the answer from Java.
            Assert.Equal(sdk is GoogleSDK ? "" : "2.1", sdk.GetVersionName());
        }
    }
}
