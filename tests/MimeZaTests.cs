/*
 * Checks the ad, payment, share and login managers against the back-end SDKManager starts with.
 * Native results are simulated by calling SDKHandler's callback methods directly. The constructor
 * resets the AdsManager singleton so counts start fresh, then loads the game scene. It then turns
 * Unity logging back on for the log assertions.
 */
using MimeZa;
using UnityEngine;

public class MimeZaTests : EngineTest
{
    public MimeZaTests()
    {
        Fresh<AdsManager>();
        StartGame();
        Debug.unityLogger.logEnabled = true;
    }

    [Fact]
    public void AdShownThroughEditorSdkCountsAndCoolsDown()
    {
        var ads = AdsManager.Instance;
        // Registered with 60 and 3; PlayerPrefs keys named after the ad hold the day count and the
        // cool-down end.
        ads.AddAdsItem("reward", 60, 3);
        var shown = new List<string>();
        Assert.True(ads.AdsReady("reward"));
        ads.ShowAds("reward", shown.Add, n => shown.Add("fail " + n));
        Assert.Equal(new[] { "reward" }, shown);
        Assert.Equal(1, PlayerPrefs.GetInt("AdsManager.DayNum.reward"));
        // The stored cool-down is an absolute end time, so right after a show it lies past
        // TimeTools.CurrentTime.
        Assert.True(long.Parse(PlayerPrefs.GetString("AdsManager.CoolTime.reward")) > TimeTools.CurrentTime);

        // While cooling down, ShowAds calls neither callback.
        Assert.False(ads.AdsReady("reward"));
        ads.ShowAds("reward", shown.Add);
        Assert.Single(shown);
    }

    [Fact]
    public void AdLimitsFailuresAndUnknownNames()
    {
        var ads = AdsManager.Instance;
        ads.AddAdsItem("daily", 0, 1);
        var seen = new List<string>();
        ads.ShowAds("daily", seen.Add, n => seen.Add("fail " + n));
        // A native failure is routed by senceName to the pending fail callback, but the day count
        // taken by the show is not given back.
        SDKHandler.Instance.AdsFailCallback("{\"senceName\":\"daily\",\"adsType\":\"\"}");
        Assert.Equal(new[] { "daily", "fail daily" }, seen);
        Assert.Equal(1, PlayerPrefs.GetInt("AdsManager.DayNum.daily"));
        Assert.False(ads.AdsReady("daily"));
        // A new manager reads the count back from PlayerPrefs, so the limit of one still blocks
        // the ad.
        Fresh<AdsManager>();
        ads = AdsManager.Instance;
        ads.AddAdsItem("daily", 0, 1);
        Assert.False(ads.AdsReady("daily"));
        ads.ShowAds("daily", seen.Add);
        Assert.Equal(2, seen.Count);

        // An unregistered name logs an error line and calls nothing.
        ads.ShowAds("nobody", seen.Add);
        Assert.Contains("Error: 没有添加广告，请调用AddAdsItem方法添加广告参数", Host.Logs);

        ads.AddAdsItem("ios", 0, 0);
        ads.ShowAds("ios", seen.Add, n => seen.Add("fail " + n));
        // The iOS result is name|flag: 1 calls success and 0 calls failure. The limit of 0 did not
        // stop the first show.
        SDKHandler.Instance.IOSAdsDone("ios|1");
        SDKHandler.Instance.IOSAdsDone("ios|0");
        Assert.Equal(new[] { "ios", "ios", "fail ios" }, seen.Skip(2));
    }

    [Fact]
    public void PayAndRestoreResults()
    {
        var results = new List<string>();
        PayManager.Instance.Pay("gem.1", "g1", "6", (ok, code) => results.Add(ok + " " + code));
        // A success for another product id is ignored; only the id given to Pay completes it.
        SDKHandler.Instance.PaySuccCallBack("gem.2");
        Assert.Empty(results);
        SDKHandler.Instance.PaySuccCallBack("gem.1");
        SDKHandler.Instance.PayFailCallBack("3");
        // A failure code that is not a number arrives as 0.
        SDKHandler.Instance.PayFailCallBack("cancelled");
        Assert.Equal(new[] { "True 1", "False 3", "False 0" }, results);

        string[] ids = null;
        bool? restored = null;
        PayManager.Instance.ResetPay((ok, got) => { restored = ok; ids = got; });
        // Restored ids come comma-separated and are split into the array.
        SDKHandler.Instance.RestorePaySucCallback("a,b");
        Assert.Equal(new[] { "a", "b" }, ids);
        // A restore failure reports false with a null array, overwriting the earlier ids.
        SDKHandler.Instance.RestorePayFailCallback("9");
        Assert.False(restored);
        Assert.Null(ids);
    }

    [Fact]
    public void ShareResultAndLogin()
    {
        var shared = new List<bool>();
        ShareManager.Instance.ShareImage("shot.png", shared.Add);
        // Each share completes on the next onShareResult; ok gives true and fail gives false.
        SDKHandler.Instance.onShareResult("ok");
        ShareManager.Instance.ShareContext("t", "c", "u", "app_icon", shared.Add);
        SDKHandler.Instance.onShareResult("fail");
        Assert.Equal(new[] { true, false }, shared);
        Assert.Contains("分享：shot.png", Host.Logs);
        Assert.Contains("分享：t,c", Host.Logs);

        // Login keeps the user id on SDKManager and also in PlayerPrefs.
        SDKHandler.Instance.LoginSucCallBack("u-77");
        Assert.Equal("u-77", SDKManager.Instance.UserId);
        Assert.Equal("u-77", PlayerPrefs.GetString("SDKManager.Userid"));
    }

    [Fact]
    public void SdkHandlerMimeZaCallsReachEditorSdk()
    {
        var h = SDKHandler.Instance;
        // Fixed answers of the default back-end; Vibrate and EventResult only log.
        Assert.Equal("", h.GetChannelName());
        Assert.True(h.CanShowAds("x"));
        Assert.Equal(1, h.GetAdsConfig());
        Assert.True(h.HasNotchInScreen());
        Assert.Equal("", h.GetMetaValue("k"));
        Assert.True(h.ExitGame());
        Assert.Equal("testmac", h.GetUserMAC());
        Assert.Equal("", h.GetVersionName());
        h.Vibrate(30);
        h.EventResult("L1", "S");
        Assert.Contains("Vibrate Time: 30", Host.Logs);
        Assert.Contains("Umeng Event: L1S", Host.Logs);
    }

    [Fact]
    public void TimeToolsRoundTrip()
    {
        var now = new DateTime(2026, 12, 14, 9, 30, 5, DateTimeKind.Local);
        // The round trip through Unix time keeps a local time given to whole seconds.
        Assert.Equal(now, TimeTools.Unix2DateTime(TimeTools.DateTime2Unix(now)));
    }
}
