/*
 * Bridges the game and the platform side. Outgoing calls go either to an ISDK object (the TestSDK
 * created in Awake) or to a shared SDK manager singleton. The string-argument methods receive
 * native callbacks and pass them on to the static Action fields. Network packets and emoji ids are
 * queued through AddRecNetData and AddEmojiData and handed out one per frame in Update, but only
 * between Init and EndGame. Init must run before any member that reads gameInfo, and a restart is
 * requested by flag and carried out on the next Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EvroVio;
using EvroVio.Base;
using EvroVio.Net;
using MimeZa;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SDKHandler : MonoBehaviour
{
    /// <summary>
    /// Only Awake assigns this, so after DeleyLoad destroys this object it still refers to the
    /// destroyed handler until another SDKHandler wakes.
    /// </summary>
    public static SDKHandler Instance;

    public static Action GoOnBtnCallback;
    public static Action ExitGameBtnCallback;
    public static Action<string> EmojiCallback;
    public static Action<bool> NetStateCallback;
    public static Action GamePauseCallback;
    public static Action<float> GameResumeCallback;
    public static Action<bool> SelfTalkStateCallback;
    public static Action<bool> OtherTalkStateCallback;
    public static Action<string> MultiTalkActiveCallback;

    /// <summary>
    /// Fired with the ad's scene name after AdsManager has already been told the outcome.
    /// </summary>
    public static Action<string> AdsPlaySucCallback;
    public static Action<string> AdsPlayFailCallback;
    public static Action<string> GetStageCallback;

    private ISDK sdk;
    private GameInfo gameInfo;

    /// <summary>
    /// True from Init until EndGame. It gates queue delivery and most of the native event
    /// callbacks.
    /// </summary>
    private bool gameStart = false;
    /// <summary>
    /// Set by SetRestart and consumed in Update, so the scene reload runs on the next frame rather
    /// than during the call.
    /// </summary>
    private bool gameRestart = false;
    private bool isPause = false;
    private bool netState = true;
    /// <summary>
    /// Real time at the moment of pausing, used to report how long the app was away.
    /// </summary>
    private float pauseTime;
    private SingleInfo singleInfo;

    /// <summary>
    /// Filled by AddRecNetData and drained in Update. Init clears it, so packets left from an
    /// earlier round are dropped.
    /// </summary>
    private Queue<SReadPacket> netQueue = new Queue<SReadPacket>();
    private Queue<string> emojiQueue = new Queue<string>();

    public string BuglyID;

    private MimeZa.SDKManager mimeZa;

    private void Awake()
    {
        Instance = this;
        isPause = false;

        // Selects the ISDK implementation that every sdk call below goes through.
        sdk = new TestSDK();

        InitSDKManager();

        AtlasTool.Init();
    }

    private void Update()
    {
        // The restart check comes before the gameStart gate, so a restart still runs after EndGame
        // has stopped the game.
        if (gameRestart)
        {
            Restart();
        }

        if (!gameStart)
            return;
        // At most one packet and one emoji are delivered per frame, so three queued packets take
        // three frames. Items stay queued while no receiver is registered.
        if (netQueue.Count > 0 && PlatformNet.ReceiveCallBack != null)
        {
            PlatformNet.ReceiveCallBack(netQueue.Dequeue());
        }

        if(emojiQueue.Count > 0 && EmojiCallback != null)
        {
            EmojiCallback(emojiQueue.Dequeue());
        }
    }

    private void OnApplicationPause(bool pause)
    {
        // A repeated notification with the same value is ignored, so each pause pairs with exactly
        // one resume.
        if(isPause != pause)
        { 
            isPause = pause;
        }
        else
        {
            return;
        }

        if (isPause)
        {
            Debug.Log("SDKHandler Pause");
            pauseTime = Time.realtimeSinceStartup;
            if(GamePauseCallback != null)
            {
                GamePauseCallback();
            }
        }
        else
        {
            // Resume reports the seconds spent away in real time: paused at 100.0 and resumed at
            // 112.5 gives 12.5.
            Debug.Log("SDKHandler Resume: " + (Time.realtimeSinceStartup - pauseTime));
            if(GameResumeCallback != null)
            {
                GameResumeCallback(Time.realtimeSinceStartup - pauseTime);
            }
        }
    }

    public void AddRecNetData(SReadPacket packet)
    {
        netQueue.Enqueue(packet);
    }

    public void AddEmojiData(string id)
    {
        emojiQueue.Enqueue(id);
    }

    /// <summary>
    /// Starts a round by clearing both queues, enabling dispatch, cancelling any pending restart
    /// and parsing the JSON game info the SDK returns.
    /// </summary>
    public void Init()
    {
        netQueue.Clear();
        emojiQueue.Clear();
        gameStart = true;
        gameRestart = false;
        gameInfo = JsonUtility.FromJson<GameInfo>(sdk.GetGameInfo());
        netState = sdk.InitNetState();
    }

    /// <summary>
    /// The result defaults to pkId as text. "nil" forces it empty, any other non-empty arg replaces
    /// it, and "0" becomes empty. So a pkId printing as 0 with no arg sends an empty result, and
    /// clearing gameStart first halts queue delivery.
    /// </summary>
    public void EndGame(string arg = "")
    {
        gameStart = false;
        string gameResult = gameInfo.pkId.ToString();
        if(!string.IsNullOrEmpty(arg))
        {
            if(arg == "nil")
            {
                gameResult = string.Empty;
            }
            else
            {
                gameResult = arg;
            }
        }
        if(gameResult == "0")
        {
            gameResult = string.Empty;
        }
        sdk.EndGame(gameResult, gameInfo.gameType);
    }

    public void OpenExitWindow(string context = "")
    {
        sdk.OpenExitWindow(context);
    }

    public int GetNetSpeed()
    {
        return sdk.GetNetSpeed();
    }

    public bool GetNetState()
    {
        return netState;
    }

    /// <summary>
    /// 获取游戏信息
    /// </summary>
    /// <returns></returns>
    public GameInfo GetGameInfo()
    {
        return this.gameInfo;
    }

    /// <summary>
    /// 获取外部存储目录
    /// </summary>
    /// <returns></returns>
    public string GetExtStoDir()
    {
        return SPathTools.GetPlatformStreamingAssetsPathDataPath();
    }

    /// <summary>
    /// 发送网络数据
    /// </summary>
    /// <param name="data"></param>
    public void SendNetMsg(byte[] data)
    {
        Debug.Log(new TimeSpan(DateTime.Now.Ticks).TotalMilliseconds);
        sdk.SendNetMsg(data);
    }

    /// <summary>
    /// 显示用户信息
    /// </summary>
    /// <param name="id">用户id</param>
    public void ShowUserInfo(string id)
    {
        sdk.ShowUserInfo(id);
    }

    /// <summary>
    /// 显示提示
    /// </summary>
    /// <param name="msg">提示的消息</param>
    public void ShowTip(string msg)
    {
        sdk.ShowTip(msg);
    }

    /// <summary>
    /// 关闭网络加载中的显示
    /// </summary>
    public void CloseWaitingWindow()
    {
        sdk.CloseWaitingWindow();
    }

    /// <summary>
    /// 发送表情数据
    /// </summary>
    /// <param name="emoji">表情需要的数据</param>
    /// <param name="targetId">表情目标</param>
    public void SendEmojiData(string emoji, string targetId)
    {
        sdk.SendEmojiData(emoji, targetId);
    }

    public void Vibrate()
    {
        sdk.Vibrate();
    }

    public void ChangeMicroState(string targetId)
    {
        sdk.ChangeMicroState(targetId);
    }

    public bool GetSelfTalkState()
    {
        return sdk.GetSelfTalkState();
    }

    public bool GetOtherTalkState()
    {
        return sdk.GetOtherTalkState();
    }

    /// <summary>
    /// 静音所有的
    /// </summary>
    public void MuteMultiAudioTalk(bool state)
    {
        sdk.MuteMultiAudioTalk(state);
    }

    /// <summary>
    /// 静音自己
    /// </summary>
    /// <param name="state"></param>
    public void MuteSelfMultiAudioTalk(bool state)
    {
        sdk.MuteSelfMultiAudioTalk(state);
    }

    /// <summary>
    /// 是否为Android平台
    /// </summary>
    /// <returns></returns>
    public bool IsAndroid()
    {
        return true;
    }

    /// <summary>
    /// 是否为iOS平台
    /// </summary>
    /// <returns></returns>
    public bool IsIos()
    {
        return false;
    }

    /// <summary>
    /// 是否为Windows平台
    /// </summary>
    /// <returns></returns>
    public bool IsPlatform()
    {
        return false;
    }

    /// <summary>
    /// 是否为刘海屏
    /// </summary>
    /// <returns></returns>
    public bool IsHasBangs()
    {
        return sdk.IsHasBangs();
    }

    /// <summary>
    /// 获取状态栏高度
    /// </summary>
    /// <returns></returns>
    public int GetStatusBarHeight(int designHeight)
    {
        // Converts the bar's pixel height into design units: design 1920, bar 72 and screen 2340
        // give 138240 / 2340 ≈ 59.08, rounded up to 60. The product is computed in integers and
        // the division in floats.
        int barHeight = sdk.getStatusBarHeight();
        float screenHeight = Screen.height;
        float returnHeight = designHeight * barHeight / screenHeight;
        Debug.Log("bar height " + barHeight + ", design height " + designHeight + " screen height " + Screen.height + " return height " + returnHeight);
        return Mathf.CeilToInt(returnHeight);
    }

    public SingleInfo GetSingleInfo()
    {
        return singleInfo;
    }

    /// <summary>
    /// Stores the info locally first, so GetSingleInfo returns it whatever the upload outcome. The
    /// SDK receives it as JSON keyed by the game id that Init loaded.
    /// </summary>
    public void UploadSingleInfo(SingleInfo info)
    {
        singleInfo = info;
        Debug.Log(JsonUtility.ToJson(info));
        sdk.UploadSingleInfo(gameInfo.gameId, JsonUtility.ToJson(info));
    }

    public void ShareToQQ()
    {
        // This call and the share, rank and stage calls below read gameInfo, so Init must have run
        // first.
        sdk.ShareQqByCipher(gameInfo.uid);
    }

    public void ShareToWechat()
    {
        sdk.ShareWechatByCipher(gameInfo.uid);
    }

    public void ShareSingleGame()
    {
        sdk.ShareSingleGame(gameInfo.gameId);
    }

    public void ShowSingleRank()
    {
        sdk.OpenSingleRank(gameInfo.gameId);
    }

    public void GetStageInfo(string uids)
    {
        sdk.GetStageInfo(gameInfo.gameId, uids);
    }

    public void GetHeadImg(string url, Action<Texture> callback)
    {
        StartCoroutine(DownloadImage(url, callback));
    }

    private IEnumerator DownloadImage(string url, Action<Texture> callback)
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
        yield return www.SendWebRequest();
        // On a network or HTTP error only the error is logged and the callback is never called. In
        // both cases the request is disposed once it completes.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            callback(((DownloadHandlerTexture)www.downloadHandler).texture);
        }
        www.Dispose();
    }

    public Material GetHeadMaterial()
    {
        // Resources.Load needs the material under a Resources folder at Material/HeadMaterial.
        return Resources.Load<Material>("Material/HeadMaterial");
    }

    public void NetState(string state)
    {
        // Any string other than exactly "true" means offline, for example "True". The state is
        // stored even before Init, but listeners only hear about it while a game runs.
        netState = state == "true";
        if(gameStart && NetStateCallback != null)
        {
            NetStateCallback(netState);
        }
    }

    public void ExitBtnClick(string arg)
    {
        if(gameStart && ExitGameBtnCallback != null)
        {
            ExitGameBtnCallback();
        }
    }

    public void OnSelfTalk(string arg)
    {
        if(gameStart && SelfTalkStateCallback != null)
        {
            // Only "on" maps to true; any other argument is reported as false.
            SelfTalkStateCallback(arg == "on");
        }
    }

    public void OnOtherTalk(string arg)
    {
        if(gameStart && OtherTalkStateCallback != null)
        {
            OtherTalkStateCallback(arg == "on");
        }
    }

    public void OnActiveTalk(string id)
    {
        Debug.Log("OnActiveTalk " + id);
        if(gameStart && MultiTalkActiveCallback != null)
        {
            MultiTalkActiveCallback(id);
        }
    }

    public void UploadSingleDataSuc(string json)
    {
        Debug.LogFormat("UploadSingleDataSuc {0}", json);
    }

    public void UploadSingleDataFail(string errMsg)
    {
        Debug.LogFormat("UploadSingleDataFail {0}", errMsg);
    }

    public void GetStageDone(string info)
    {
        Debug.Log(info);
        // Unlike the other native event callbacks, this one is forwarded whether or not a game is
        // running.
        if (GetStageCallback != null)
        {
            GetStageCallback(info);
        }
    }

    /// <summary>
    /// 设置游戏重新开始
    /// </summary>
    public void SetRestart()
    {
        // Only flags the restart; Update performs it on the next frame.
        gameRestart = true;
    }

    /// <summary>
    /// 游戏重新开始
    /// </summary>
    public void Restart()
    {
        // Switches to the empty scene, clears the buffer and frees unused assets. It then loads
        // the game scene 0.1 s later through DeleyLoad, which Invoke finds by name, so renaming
        // that method breaks the restart.
        Debug.Log("sdkhandler clear");
        gameRestart = false;
        SceneManager.LoadScene("empty");
        UnitySingleBuffer.Clear();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        Invoke("DeleyLoad", 0.1f);
    }

    public void DeleyLoad()
    {
        // Blacks out the screen and destroys this handler's object before loading the game scene.
        GL.Clear(false, true, Color.black);
        Destroy(this.gameObject);
        SceneManager.LoadScene("game");
    }

    private void InitSDKManager()
    {
        // Runs during Awake, and every member below that calls mimeZa depends on it being set
        // here.
        mimeZa = Singleton<SDKManager>.Instance;
        mimeZa.Init();
        Singleton<AdsManager>.Instance.Init();
    }

    public string GetChannelName()
    {
        return mimeZa.GetChannelName();
    }

    public bool CanShowAds(string name)
    {
        return mimeZa.CanShowAds(name);
    }

    public int GetAdsConfig()
    {
        return mimeZa.GetAdsConfig();
    }

    public bool HasNotchInScreen()
    {
        return mimeZa.HasNotchInScreen();
    }

    public void HideAds(string name)
    {
        mimeZa.HideAds(name);
    }

    public void ShowAds(string name, string type)
    {
        mimeZa.ShowAds(name, type);
    }

    public void Vibrate(int time)
    {
        mimeZa.Vibrate(time);
    }

    public string GetMetaValue(string name)
    {
        return mimeZa.GetMetaValue(name);
    }

    public void ShareImage(string image)
    {
        mimeZa.ShareImage(image);
    }

    public void ShareContext(string title, string context, string url, string icon = "app_icon")
    {
        mimeZa.ShareContext(title, context, url, icon);
    }

    public bool ExitGame()
    {
        return mimeZa.ExitGame();
    }

    public bool IsShowSoulAds()
    {
        bool res = mimeZa.IsShowSoulAds();
        Debug.Log("IsShowSoulAds " + res);
        return res;
    }

    public void GoAdsGame(string url)
    {
        mimeZa.GoAdsGame(url);
    }

    public string GetSoulAdsInfo()
    {
        string info = mimeZa.GetSoulAdsInfo();
        Debug.Log("Get Soul Ads Info " + info);
        return info;
    }

    public void SoulAdsShowReport(string id)
    {
        mimeZa.SoulAdsShowReport(id);
    }

    public string GetUserMAC()
    {
        return mimeZa.GetUserMAC();
    }

    public void Event(string evt)
    {
        mimeZa.UmengEvent(evt);
    }

    public void EventResult(string Level, string Rank)
    {
        // Level and rank are joined with no separator, so "3" and "A" report "3A".
        mimeZa.UmengEvent(Level + Rank);
    }

    public void UmengEvent(string evt)
    {
        mimeZa.UmengEvent(evt);
    }

    public void Pay(string userId, string productID, string goods, string price, string order)
    {
        mimeZa.Pay(userId, productID, goods, price, order);
    }

    public void ResetPay(string order)
    {
        mimeZa.ResetPay(order);
    }

    public void GetUserId()
    {
        mimeZa.GetUserId();
    }

    public bool CanShowWechatAds()
    {
        return mimeZa.CanShowWechatAds();
    }

    public void GoWechatApp(string appid, string username)
    {
        mimeZa.GoWechatApp(appid, username);
    }

    public string GetVersionName()
    {
        return mimeZa.GetVersionName();
    }

    //广告会调
    public void AdsCallback(string info)
    {
        // Expects JSON that fills AdsBackInfo. AdsManager is told of the success first, then the
        // static listener gets the scene name.
        AdsBackInfo backInfo = JsonUtility.FromJson<AdsBackInfo>(info);
        Debug.Log(backInfo.senceName + "," + backInfo.adsType);
        AdsManager.Instance.AdsCallback(backInfo.senceName, true, backInfo.adsType);
        if (AdsPlaySucCallback != null)
        {
            AdsPlaySucCallback.Invoke(backInfo.senceName);
        }
    }

    public void AdsFailCallback(string info)
    {
        AdsBackInfo backInfo = JsonUtility.FromJson<AdsBackInfo>(info);
        Debug.Log(backInfo.senceName + "," + backInfo.adsType);
        // Mirrors AdsCallback but reports failure.
        AdsManager.Instance.AdsCallback(backInfo.senceName, false, backInfo.adsType);
        if (AdsPlayFailCallback != null)
        {
            AdsPlayFailCallback.Invoke(backInfo.senceName);
        }
    }

    public void IOSAdsDone(string info)
    {
        // Expects "scene|flag". Success needs exactly two parts with the flag "1", so "reward|1"
        // succeeds while "reward|0" or plain "reward" fail. Split always yields a first part, so
        // infos[0] exists even for an empty string.
        var infos = info.Split('|');
        bool suc = infos.Length == 2 && infos[1] == "1";
        AdsManager.Instance.AdsCallback(infos[0], suc, string.Empty);
        if(suc)
        {
            if(AdsPlaySucCallback != null)
            {
                AdsPlaySucCallback(infos[0]);
            }
        }
        else
        {
            if(AdsPlayFailCallback != null)
            {
                AdsPlayFailCallback(infos[0]);
            }
        }
    }

    // 以下代码为 SDK -> Unity 的接口回调，Unity 端通过些方法能拿到 来自 Android 端的 返回值 或者 反馈结果

    public void onShareResult(string state)// 分享状态回调
    {
        // Only the exact string "ok" counts as a successful share.
        if (state == "ok")
        {
            ShareManager.Instance.ShareResult(true);
        }
        else
        {
            ShareManager.Instance.ShareResult(false);
        }
    }

    public void LoginSucCallBack(string id)//登录回调
    {
        Debug.Log("login suc by id : " + id);
        SDKManager.Instance.UserId = id;
    }

    public void PaySuccCallBack(string arg)//支付成功回调
    {
        Debug.Log("Pay suc product id : " + arg);
        // On success the argument is the product id and the code sent is "0". The failure callback
        // below sends an empty product id with the argument as the code.
        PayManager.Instance.PayResult(arg, true, "0");
    }

    public void PayFailCallBack(string arg)//支付失败回调
    {
        Debug.Log("Pay fail code : " + arg);
        PayManager.Instance.PayResult(string.Empty, false, arg);
    }

    public void RestorePaySucCallback(string arg)//支付恢复回调
    {
        Debug.Log("Restore Pay suc array ids : " + arg);
        PayManager.Instance.PayRestore(arg, true);
    }

    public void RestorePayFailCallback(string arg)//支付恢复回调
    {
        Debug.Log("Restore Pay fail code : " + arg);//支付恢复失败回调
        PayManager.Instance.PayRestore(arg, false);
    }

    public void WeChatInitData(string jsonData)
    {
        Debug.Log("wechat init " + jsonData);
        // Empty input is ignored, and the data reaches the ads manager only when parsing produced
        // an object.
        if(!string.IsNullOrEmpty(jsonData))
        {
            WechatInitData initData = JsonUtility.FromJson<WechatInitData>(jsonData);
            if(initData != null)
            {
                MonoSingleton<WechatAdsManager>.Instance.SetInitData(initData);
            }
        }
    }
}
