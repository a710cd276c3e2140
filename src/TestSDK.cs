/*
 * Implements ISDK without native code for SDKHandler.Awake. Its actions only log or do nothing,
 * and its queries return fixed values.
 */
using System.IO;
using EvroVio;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 测试需要的接口
/// </summary>
public class TestSDK : ISDK
{
    public void ChangeMicroState(string targetId)
    {
    }

    public void CloseWaitingWindow()
    {
    }

    public void EndGame(string arg,string gameType)
    {
        // Ends the whole application; in the editor Application.Quit has no effect.
        Application.Quit();
    }

    public string GetExtStoDir()
    {
        // Joins the streaming assets path and the platform folder name with the platform's path
        // separator.
        return Path.Combine(Application.streamingAssetsPath, SPathTools.PlatformFolderName);
    }

    public string GetGameInfo()
    {
        // Only uid and gameId are set and the other fields keep their defaults. SDKHandler.Init
        // parses this JSON straight back into its gameInfo.
        GameInfo info = new GameInfo();
        info.uid = "test10001";
        info.gameId = "10";

        return JsonUtility.ToJson(info);
    }

    public byte[] GetNetMsg()
    {
        return null;
    }

    public int GetNetSpeed()
    {
        return 100;
    }

    public bool GetOtherTalkState()
    {
        return true;
    }

    public bool GetSelfTalkState()
    {
        return true;
    }

    public bool InitNetState()
    {
        // SDKHandler therefore starts each round with netState true.
        return true;
    }

    public bool IsHasBangs()
    {
        return false;
    }

    public void OpenExitWindow(string context)
    {
    }

    public void SendEmojiData(string emoji, string targetId)
    {
        // Emoji sends are only logged, so nothing comes back through SDKHandler.AddEmojiData.
        Debug.Log("发送表情" + emoji + "给" + targetId);
    }

    public void SendNetMsg(byte[] msg)
    {
        Debug.Log("发送网络数据");
    }

    public void ShowTip(string msg)
    {
        Debug.Log("提示：" + msg);
    }

    public void ShowUserInfo(string id)
    {
        Debug.Log("显示用户信息");
    }

    public void Vibrate()
    {
        Debug.Log("振动");
    }

    public int getStatusBarHeight()
    {
        // A zero bar height makes SDKHandler.GetStatusBarHeight return 0 for any design height.
        return 0;
    }

    public void MuteMultiAudioTalk(bool state)
    {
        //静音广播
    }

    public void MuteSelfMultiAudioTalk(bool statue)
    {
        //静音话筒
    }

    public void UploadSingleInfo(string gameId, string jsonStr)
    {
        Debug.LogFormat("gameid: {0}, json: {1}", gameId, jsonStr);
    }

    public void ShowAds(string name, string type)
    {
        // Ads are logged, never shown.
        Debug.LogFormat("show ads {0}, type: {1}", name, type);
    }

    public void HideAds(string name)
    {
        Debug.LogFormat("hide ads {0}", name);
    }

    public bool CanShowAds(string name)
    {
        // Every ad name is reported as showable.
        return true;
    }

    public int GetAdsConfig()
    {
        return 1;
    }

    public void ShareQqByCipher(string uid)
    {
        Debug.LogFormat("用户：{0} 分享到qq", uid);
    }

    public void ShareWechatByCipher(string uid)
    {
        Debug.LogFormat("用户：{0} 分享到微信", uid);
    }

    public void OpenSingleRank(string gameId)
    {
        Debug.LogFormat("打开游戏排行榜{0}", gameId);
    }

    public void ShareSingleGame(string gameId)
    {
        Debug.LogFormat("单机游戏分享，游戏id：{0}", gameId);
    }

    public void GetStageInfo(string gameid, string uids)
    {
        Debug.LogFormat("获取段位信息，游戏id：{0}， 用户ids：{1}", gameid, uids);
    }
}
