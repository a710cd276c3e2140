/*
 * Implements ISDK on Android through JNI. It holds the current Unity player activity and a static
 * API class. Each call is forwarded either as an instance call on the activity or as a static call
 * on the API class, most of which take the activity as their first argument. The constructor
 * registers an SDKCallbackListener with the activity so the Java side can push network data, emoji
 * and restart events back into C#. Exit-dialog results come back through a separate OnExitCallback
 * proxy, which invokes SDKHandler's static button callbacks.
 */
using UnityEngine;
using EvroVio.Net;
using System.IO;

public class PlatformSDK : ISDK
{
    public AndroidJavaObject sJavaObject;
    public AndroidJavaClass sJavaClass;

    public AndroidJavaClass sApiClass;
    public PlatformSDK()
    {
        sJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // The activity must be fetched before the listener is registered, because InitCallback is
        // an instance call on it.
        sJavaObject = sJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        sApiClass = new AndroidJavaClass("mobi.alnodex.littlegamecenter.unity.api.UnityApi");

        sJavaObject.Call("InitCallback", new object[] { new SDKCallbackListener() });
    }

    public void ChangeMicroState(string targetId)
    {        
        sJavaObject.Call("startLianMaiVoice", new object[] { targetId });
    }

    public void CloseWaitingWindow()
    {
        sJavaObject.Call("CloseLuanchWindow");        
    }

    public void EndGame(string arg, string gameType)
    {
        Debug.Log("End Game");
        // The game data is sent through the API class before CloseUnity is called on the activity.
        sApiClass.CallStatic("sendDialogChatData", new object[] { sJavaObject, arg, gameType });
        sJavaObject.Call("CloseUnity");
    }

    public string GetExtStoDir()
    {
        // Appends a fixed game subfolder to the external storage root that the activity reports.
        return Path.Combine(sJavaObject.Call<string>("GetExternStorageDir"),"elravex_game/Android");
    }

    public string GetGameInfo()
    {        
        return sJavaObject.Call<string>("GetGameData");
    }

    public byte[] GetNetMsg()
    {        
        return sJavaObject.Call<byte[]>("getNetData");
    }
    
    public int GetNetSpeed()
    {        
        return sJavaObject.Call<int>("GetNetSpeed");
    }

    public bool GetOtherTalkState()
    {        
        return sJavaObject.Call<bool>("GetOtherTalkState");
    }

    public bool GetSelfTalkState()
    {        
        return sJavaObject.Call<bool>("GetSelfTalkState");
    }

    public bool InitNetState()
    {
        return sJavaObject.Call<bool>("GetNetState");
    }

    public bool IsHasBangs()
    {        
        return sJavaObject.Call<bool>("HasBangs");
    }

    public void OpenExitWindow(string context)
    {
        // A new OnExitCallback is passed on every call. The user's choice in the dialog reaches
        // SDKHandler through that proxy, not through a return value.
        sApiClass.CallStatic("showGameExitDialog", new object[] { sJavaObject, new OnExitCallback(), context });
    }

    public void SendEmojiData(string emoji, string targetId)
    {        
        sApiClass.CallStatic("sendEmojiData", new object[] { sJavaObject, emoji, targetId });
    }

    public void SendNetMsg(byte[] msg)
    {        
        sJavaObject.Call("sendNetData", msg);
    }

    public void ShowTip(string msg)
    {        
        sJavaObject.Call("ShowToast", msg);
    }

    public void ShowUserInfo(string id)
    {        
        sApiClass.CallStatic("sendDialogInfoData", new object[] { sJavaObject, id });
    }

    public void Vibrate()
    {        
        Handheld.Vibrate();
    }

    public int getStatusBarHeight()
    {
        return sJavaObject.Call<int>("getStatusBarHeight");
    }

    public void MuteMultiAudioTalk(bool state)
    {
        sJavaObject.Call("muteAllRemoteAudioStreams", state);
    }

    public void MuteSelfMultiAudioTalk(bool statue)
    {
        sJavaObject.Call("muteSelfAudioStreams", statue);
    }

    public void UploadSingleInfo(string gameId, string jsonStr)
    {
        Debug.LogFormat("gameid: {0}, json: {1}",  gameId, jsonStr);
        sApiClass.CallStatic("setGameJsonData", gameId, jsonStr);
    }

    public void ShowAds(string name, string type)
    {
        sJavaObject.Call("showAdsWithScene", name);
    }

    public void HideAds(string name)
    {
        sJavaObject.Call("hideWithScene", name);
    }

    public bool CanShowAds(string name)
    {
        return sJavaObject.Call<bool>("canShowAds", name);        
    }

    public int GetAdsConfig()
    {
        return sJavaObject.Call<int>("getAdsConfig");
    }

    public void ShareQqByCipher(string uid)
    {
        Debug.LogFormat("用户：{0} 分享到qq", uid);
        int id = 0;
        // The uid must parse as a 32-bit integer. "12345" is sent as 12345, while "abc" or
        // anything above 2147483647 fails TryParse, so only the log line is written.
        if (int.TryParse(uid, out id))
        {
            sApiClass.CallStatic("shareQqByCipher", sJavaObject, id);            
        }
    }

    public void ShareWechatByCipher(string uid)
    {
        Debug.LogFormat("用户：{0} 分享到微信", uid);
        int id = 0;
        if (int.TryParse(uid, out id))
        {
            sApiClass.CallStatic("shareWechatByCipher", sJavaObject, id);
        }
    }

    public void OpenSingleRank(string gameId)
    {
        Debug.LogFormat("打开游戏排行榜{0}", gameId);
        sJavaObject.Call("getGameRank", gameId);
    }

    public void ShareSingleGame(string gameId)
    {
        Debug.LogFormat("单机游戏分享，游戏id：{0}", gameId);
        sApiClass.CallStatic("shareAloneGame", sJavaObject, gameId);
    }

    public void GetStageInfo(string gameid, string uids)
    {
        Debug.LogFormat("获取段位信息，游戏id：{0}， 用户ids：{1}", gameid, uids);
        sApiClass.CallStatic("getStageInfo", uids, gameid);
    }
}


/// <summary>
/// Java proxy for the exit dialog. onFinish and onGoOn run SDKHandler's exit and continue callbacks
/// and do nothing when no callback is set.
/// </summary>
public class OnExitCallback : AndroidJavaProxy
{
    public OnExitCallback() : base("mobi.alnodex.littlegamecenter.unity.api.OnExitCallback") { }

    public void onFinish()
    {
        if (SDKHandler.ExitGameBtnCallback != null)
        {
            SDKHandler.ExitGameBtnCallback();
        }        
    }

    public void onGoOn()
    {
        if (SDKHandler.GoOnBtnCallback != null)
        {
            SDKHandler.GoOnBtnCallback();
        }        
    }
}
