/*
 * Covers SDKHandler as the game scene builds it on GameStart. It checks values from the test SDK
 * and native messages sent by name. It also checks the calls recorded once UseAndroid puts the
 * bridge behind it, plus pause timing, downloads and restart. Host messages reach the static
 * callbacks only after Init, so tests that need the earlier state add SDKHandler to a bare
 * GameObject and call Init themselves.
 */
using EvroVio.UI;
using UnityEngine;
using Object = UnityEngine.Object;

public class SDKHandlerTests : EngineTest
{
    [Fact]
    public void InitTakesTheGameInfoFromTheSdk()
    {
        StartGame();
        // test10001 and 10 are the test SDK's game info, read while the game starts.
        Assert.Equal("test10001", SDKHandler.Instance.GetGameInfo().uid);
        Assert.Equal("10", SDKHandler.Instance.GetGameInfo().gameId);
        Assert.True(SDKHandler.Instance.GetNetState());
    }

    [Fact]
    public void EndGameQuitsThroughTestSdk()
    {
        StartGame();
        // EndGame is sent as a native message by name, the way the host side reaches it.
        GameObject.Find("GameStart").SendMessage("EndGame", "");
        Assert.True(Host.QuitRequested);
    }

    /// <summary>
    /// Empty, nil and 0 all send an empty result; other text is sent unchanged, and CloseUnity
    /// follows in every case.
    /// </summary>
    [Theory]
    [InlineData("", "")]
    [InlineData("nil", "")]
    [InlineData("0", "")]
    [InlineData("win", "win")]
    public void EndGameResult(string arg, string sent)
    {
        StartGame();
        UseAndroid();
        SDKHandler.Instance.EndGame(arg);
        var call = Host.AndroidCalls.Single(c => c.Method == "sendDialogChatData");
        Assert.Equal(sent, call.Args[1]);
        Assert.True(Called("CloseUnity"));
    }

    [Fact]
    public void HostEventsReachCallbacksOnlyAfterInit()
    {
        var seen = new List<string>();
        SDKHandler.NetStateCallback = s => seen.Add("net " + s);
        SDKHandler.ExitGameBtnCallback = () => seen.Add("exit");
        SDKHandler.SelfTalkStateCallback = s => seen.Add("self " + s);
        SDKHandler.OtherTalkStateCallback = s => seen.Add("other " + s);
        SDKHandler.MultiTalkActiveCallback = s => seen.Add("active " + s);
        SDKHandler.GetStageCallback = s => seen.Add("stage " + s);
        SDKHandler.EmojiCallback = s => seen.Add("emoji " + s);
        var handler = new GameObject("GameStart").AddComponent<SDKHandler>();
        void Send(string m, string a) => handler.gameObject.SendMessage(m, a);

        // Messages before Init are dropped, not queued: none of them shows up after Init either.
        Send("NetState", "false");
        Send("ExitBtnClick", "");
        Send("OnSelfTalk", "on");
        handler.AddEmojiData("1");
        Frames(1);
        Assert.Empty(seen);

        handler.Init();
        Send("NetState", "true");
        // down is reported as False.
        Send("NetState", "down");
        Send("ExitBtnClick", "");
        Send("OnSelfTalk", "on");
        Send("OnOtherTalk", "off");
        Send("OnActiveTalk", "7");
        Send("GetStageDone", "{}");
        handler.AddEmojiData("a");
        handler.AddEmojiData("b");
        // Emoji data is queued and handed out one per frame, so b waits for the next frame.
        Frames(1);
        Assert.Equal(new[] { "net True", "net False", "exit", "self True", "other False", "active 7", "stage {}", "emoji a" }, seen);
        Frames(1);
        Assert.Equal("emoji b", seen.Last());
    }

    [Fact]
    public void PauseAndResumeGiveTheSecondsPaused()
    {
        StartGame();
        float resumed = -1;
        bool paused = false;
        SDKHandler.GamePauseCallback = () => paused = true;
        SDKHandler.GameResumeCallback = s => resumed = s;
        // Thirty frames at the default 1/60 make the expected 0.5 seconds paused.
        Host.Pause(true);
        Frames(30);
        Host.Pause(false);
        Assert.True(paused);
        Assert.Equal(0.5f, resumed, 3);
    }

    [Fact]
    public void StatusBarHeightIsScaledToTheDesignHeight()
    {
        StartGame();
        UseAndroid();
        // The native 80 is rescaled against the 1280 design height; with the host's screen the
        // test expects 54.
        Host.AndroidAnswers["getStatusBarHeight"] = 80;
        Assert.Equal(54, SDKHandler.Instance.GetStatusBarHeight(1280));
    }

    [Fact]
    public void SingleInfoAndSharesCarryTheGameInfo()
    {
        StartGame();
        Debug.unityLogger.logEnabled = true;
        var info = new SingleInfo { gold = 5 };
        // The handler keeps the object itself and logs its JSON after the game id.
        SDKHandler.Instance.UploadSingleInfo(info);
        Assert.Same(info, SDKHandler.Instance.GetSingleInfo());
        Assert.Contains(Host.Logs, l => l.StartsWith("gameid: 10, json: {") && l.Contains("\"gold\":5"));

        SDKHandler.Instance.ShareToQQ();
        SDKHandler.Instance.ShareSingleGame();
        SDKHandler.Instance.GetStageInfo("1,2");
        SDKHandler.Instance.ShowTip("hi");
        Assert.Contains("用户：test10001 分享到qq", Host.Logs);
        Assert.Contains("单机游戏分享，游戏id：10", Host.Logs);
        Assert.Contains("获取段位信息，游戏id：10， 用户ids：1,2", Host.Logs);
        Assert.Contains("提示：hi", Host.Logs);
        Assert.Equal(100, SDKHandler.Instance.GetNetSpeed());
    }

    [Fact]
    public void HeadImageDownloadsFromTheServer()
    {
        File.WriteAllBytes(Path.Combine(Data, "head.png"), new byte[] { 1, 2, 3 });
        using var server = new StaticServer(Data);
        StartGame();
        Texture got = null;
        SDKHandler.Instance.GetHeadImg(server.Url + "head.png", t => got = t);
        // A missing file must never reach its callback; the throw would surface in Host.Errors.
        SDKHandler.Instance.GetHeadImg(server.Url + "missing.png", t => throw new Exception("no image to hand on"));
        Assert.True(Until(() => got != null));
        Assert.Equal(new byte[] { 1, 2, 3 }, ((Texture2D)got).EncodeToPNG());
        // Extra frames let the failing download finish before Host.Errors is checked.
        Frames(10);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HeadMaterialShipsWithTheGame()
    {
        // Resources load from Src, so the material comes from the project's own folder, not the
        // temp data folder.
        Host.DataPath = Src;
        StartGame();
        Assert.Equal("HeadMaterial", SDKHandler.Instance.GetHeadMaterial().name);
    }

    [Fact]
    public void RestartLoadsTheGameAgain()
    {
        StartGame();
        var oldHandler = SDKHandler.Instance;
        var oldUi = Object.FindObjectOfType<UiManager>();
        var leftover = new GameObject("scene object");
        // SetRestart clears the scene on the next frame but keeps the old handler for a few frames
        // before a new one replaces it.
        oldHandler.SetRestart();
        Frames(1);
        // Unity's overloaded == treats destroyed objects as null, so these checks test
        // destruction.
        Assert.True(leftover == null);
        Assert.True(oldUi == null);
        Assert.Same(oldHandler, SDKHandler.Instance);
        // By six more frames at 0.02 the game has loaded again with a new handler, UiManager and
        // game info.
        Frames(6, 0.02f);
        Assert.NotSame(oldHandler, SDKHandler.Instance);
        Assert.True(oldHandler == null);
        Assert.NotNull(Object.FindObjectOfType<UiManager>());
        Assert.Equal("test10001", SDKHandler.Instance.GetGameInfo().uid);
    }
}
