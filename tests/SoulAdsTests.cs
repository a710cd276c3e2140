/*
 * Tests the promotion-video panel driven by SoulAdsManager. Videos already in the persistent
 * folder play by weight, and a game that was clicked is left out of later picks. With the Android
 * back-end, the list comes from the SDK's JSON, and missing videos are downloaded before the panel
 * shows. Panel builds the SoulAdsUI inactive with its fields set, and Video puts a one-byte file
 * in the persistent folder. UseAndroid swaps SDKManager's back-end and sets the native answers.
 */
using MimeZa;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Object = UnityEngine.Object;

public class SoulAdsTests : EngineTest
{
    public SoulAdsTests()
    {
        Fresh<SoulAdsManager>();
        Debug.unityLogger.logEnabled = true;
    }

    /// <summary>The promotion panel as a scene holds it: inactive, its fields set.</summary>
    private static SoulAdsUI Panel()
    {
        var go = new GameObject("SoulAds");
        go.SetActive(false);
        var ui = go.AddComponent<SoulAdsUI>();
        ui.videoPlayer = go.AddComponent<VideoPlayer>();
        ui.rawImage = go.AddComponent<RawImage>();
        ui.AdsObj = new GameObject("Ads");
        ui.NameText = ui.AdsObj.AddComponent<Text>();
        ui.PlayText = new GameObject("Play").AddComponent<Text>();
        return ui;
    }

    private void Video(string name)
    {
        Directory.CreateDirectory(Host.PersistentDataPath);
        File.WriteAllBytes(Path.Combine(Host.PersistentDataPath, name), new byte[] { 1 });
    }

    private void UseAndroid(string adsJson)
    {
        UseBackEnd(new AndroidSDK());
        // A null JSON also makes isShowPushVideo false, the case where the SDK says no.
        Host.AndroidAnswers["isShowPushVideo"] = adsJson != null;
        Host.AndroidAnswers["getPushVideoADConfig"] = adsJson;
    }

    [Fact]
    public void VideosOnDiskPlayWeightedAndClickGoesToTheGame()
    {
        Video("Game1.mp4");
        Video("Game2.mp4");
        var ui = Panel();
        SoulAdsManager.Instance.ShowSoulAds(ui);
        Frames(2);
        Assert.True(ui.gameObject.activeSelf);
        Assert.True(ui.AdsObj.activeSelf);
        Assert.True(ui.videoPlayer.isPlaying);
        // The displayed name tells which video was picked, and the url must point at that file in
        // the persistent folder.
        Assert.Equal(Path.Combine(Host.PersistentDataPath, ui.NameText.text == "黑洞" ? "Game2.mp4" : "Game1.mp4"), ui.videoPlayer.url);

        for (int i = 0; i < 199; i++)
        {
            // The panel is made inactive again before each show.
            ui.gameObject.SetActive(false);
            SoulAdsManager.Instance.ShowSoulAds(ui);
        }
        int ball = Host.Logs.Count(l => l == "report show ads go test ball");
        int hole = Host.Logs.Count(l => l == "report show ads go test hole");
        Assert.Equal(200, ball + hole);
        // Over 200 shows, ball must appear at least once but no more than a quarter as often as
        // hole, a loose bound on the weighting.
        Assert.InRange(ball, 1, hole / 4);

        // Substring(16) drops the 16-character "report show ads " prefix, leaving the game's key.
        string shown = Host.Logs.Last(l => l.StartsWith("report show ads ")).Substring(16);
        ui.GoGameBtnClick();
        Assert.False(ui.gameObject.activeSelf);
        Assert.Contains("go game " + shown, Host.Logs);
        for (int i = 0; i < 20; i++)
        {
            ui.gameObject.SetActive(false);
            SoulAdsManager.Instance.ShowSoulAds(ui);
        }
        var after = Host.Logs.Skip(Host.Logs.IndexOf("go game " + shown)).Where(l => l.StartsWith("report show ads ")).ToList();
        Assert.Equal(20, after.Count);
        // After go game, the clicked game is never picked again in 20 shows.
        Assert.DoesNotContain("report show ads " + shown, after);
    }

    [Fact]
    public void MissingVideoIsDownloadedAndShownAndABadUrlIsDropped()
    {
        File.WriteAllBytes(Path.Combine(Data, "Game3.mp4"), new byte[] { 5, 6 });
        using var server = new StaticServer(Data);
        // Weights 10 and 90 both point at the local server, but only Game3.mp4 exists there.
        UseAndroid("{\"data\":[{\"game_name\":\"g3\",\"weight\":\"10\",\"video_url\":\"" + server.Url + "Game3.mp4\",\"id\":\"3\"},"
            + "{\"game_name\":\"bad\",\"weight\":\"90\",\"video_url\":\"" + server.Url + "nope.mp4\",\"id\":\"4\"}]}");
        var ui = Panel();
        SoulAdsManager.Instance.ShowSoulAds(ui);
        // The video is not on disk yet, so the panel stays hidden while a SoulAdsDownload object
        // fetches it.
        Assert.False(ui.gameObject.activeSelf);
        Assert.NotNull(Object.FindObjectOfType<SoulAdsDownload>());

        Assert.True(Until(() => ui.gameObject.activeSelf));
        Assert.Equal(new byte[] { 5, 6 }, File.ReadAllBytes(Path.Combine(Host.PersistentDataPath, "Game3.mp4")));
        Assert.True(Called("showVideoSuccessReport", "3"));
        // The downloader goes away once the bad url fails, and no file is left for it.
        Assert.True(Until(() => Object.FindObjectOfType<SoulAdsDownload>() == null));
        Assert.False(File.Exists(Path.Combine(Host.PersistentDataPath, "nope.mp4")));
    }

    [Fact]
    public void PanelIsHiddenWhenTheSdkSaysNoOrTheListIsEmpty()
    {
        // null means the SDK says no, and {} has no data list; both must hide a panel that was
        // active.
        foreach (var json in new[] { null, "{}" })
        {
            Fresh<SoulAdsManager>();
            UseAndroid(json);
            var ui = Panel();
            ui.gameObject.SetActive(true);
            SoulAdsManager.Instance.ShowSoulAds(ui);
            Assert.False(ui.gameObject.activeSelf);
        }
    }
}
