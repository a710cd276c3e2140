/*
 * Implements ISDK on iOS by calling native functions linked into the app itself, selected by the
 * "__Internal" library name. The constructor gives the native side three C# callbacks, for
 * incoming network messages, emoji data and restart requests, each converted to a function
 * pointer. These callbacks push their data into SDKHandler's shared instance instead of returning
 * it. Outgoing calls map one to one onto native functions, while several interface members only
 * return fixed values or log on this platform.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

using EvroVio.Net;
using AOT;
using System.Text;

public class IOSSDK : ISDK
{
    [DllImport("__Internal")]
    private static extern string getGameInfo(byte[] data, int length);

    [DllImport("__Internal")]
    private static extern void initNetMsgCallback(IntPtr handler);

    [DllImport("__Internal")]
    private static extern void initEmojiCallback(IntPtr handler);

    [DllImport("__Internal")]
    private static extern void initRestartHandler(IntPtr handler);

    [DllImport("__Internal")]
    private static extern string Elravex_GetGameData();

    [DllImport("__Internal")]
    private static extern void Elravex_OpenExitWindow(string context);

    [DllImport("__Internal")]
    private static extern void Elravex_ExitGame(string info, string gameType);

    [DllImport("__Internal")]
    private static extern int Elravex_GetNetSpeed();

    [DllImport("__Internal")]
    private static extern void Elravex_ShowUserInfo(string userid);

    [DllImport("__Internal")]
    private static extern void Elravex_SendNetMsg(byte[] data, int length);

    [DllImport("__Internal")]
    private static extern void Elravex_SendEmojiData(string emoji, string targetId);

    [DllImport("__Internal")]
    private static extern void Elravex_ShowTip(string msg);

    [DllImport("__Internal")]
    private static extern void Elravex_CloseWaiting();

    [DllImport("__Internal")]
    private static extern void Elravex_ChangeSelfTalkState(string targetId);

    [DllImport("__Internal")]
    private static extern bool Elravex_GetSelfTalkState();

    [DllImport("__Internal")]
    private static extern bool Elravex_GetOtherTalkState();

    [DllImport("__Internal")]
    private static extern bool Elravex_HasBangs();
    [DllImport("__Internal")]
    private static extern bool Elravex_InitNetState();

    public IOSSDK()
    {              
        // Each callback is registered through its own init function, and each delegate must match
        // the Cdecl signature declared for it below.
        ReceiveMsgHandler ReceiveMsgCallback = new ReceiveMsgHandler(recevieMsgHandler);

        IntPtr h = Marshal.GetFunctionPointerForDelegate(ReceiveMsgCallback);

        initNetMsgCallback(h);
        ReceiveEmojiHandler emojiCallback = new ReceiveEmojiHandler(recevieEmojiHandler);

        IntPtr eh = Marshal.GetFunctionPointerForDelegate(emojiCallback);

        initEmojiCallback(eh);
        RestartHandler restartCallback = new RestartHandler(restartHandler);
        IntPtr rh = Marshal.GetFunctionPointerForDelegate(restartCallback);
        initRestartHandler(rh);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ReceiveMsgHandler(IntPtr data, int len);

    /// <summary>
    /// MonoPInvokeCallback marks these static methods so that AOT builds can expose them to native
    /// code, which on iOS can only call back into static methods.
    /// </summary>
    [MonoPInvokeCallback(typeof(ReceiveMsgHandler))]
    static void recevieMsgHandler(IntPtr data, int len)
    {
        // The native buffer is copied into a managed array of exactly len bytes and then released
        // with FreeHGlobal, so the native side must allocate it in a way that call can free.
        if (len > 0)
        {
            byte[] nativeBytes = new byte[len];
            Marshal.Copy(data, nativeBytes, 0, len);
            Marshal.FreeHGlobal(data);
            Debug.Log("recevieMsgHandler : " + Encoding.UTF8.GetString(nativeBytes));
            // The bytes are parsed into an SReadPacket and queued with AddRecNetData, the same
            // path the Android listener uses.
            SReadPacket packet = new SReadPacket(nativeBytes);
            Debug.Log("Rec Msg : " + packet.MesgId + "," + packet.Srcid);
            SDKHandler.Instance.AddRecNetData(packet);
        }
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ReceiveEmojiHandler(string data);

    [MonoPInvokeCallback(typeof(ReceiveEmojiHandler))]
    static void recevieEmojiHandler(String data)
    {
        Debug.Log("recevieEmojiHandler : " + data);
        SDKHandler.Instance.AddEmojiData(data);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void RestartHandler();

    [MonoPInvokeCallback(typeof(RestartHandler))]
    static void restartHandler()
    {
        Debug.Log("restart handler");
        SDKHandler.Instance.SetRestart();
    }

    public void CloseWaitingWindow()
    {        
        Elravex_CloseWaiting();
    }

    public void EndGame(string arg, string gameType)
    {        
        Elravex_ExitGame(arg, gameType);
    }

    public string GetExtStoDir()
    {
        // No external storage directory is reported on iOS.
        return string.Empty;
    }

    public string GetGameInfo()
    {       
        string jsonInfo = Elravex_GetGameData();
        Debug.Log(jsonInfo);
        return jsonInfo;
    }

    public byte[] GetNetMsg()
    {      
        // Returns null rather than polling, because on iOS incoming messages arrive through
        // recevieMsgHandler and SDKHandler's queue.
        return null;
    }

    public int GetNetSpeed()
    {     
        return Elravex_GetNetSpeed();
    }

    public void OpenExitWindow(string context)
    {        
        Elravex_OpenExitWindow(context);
    }

    public void SendNetMsg(byte[] msg)
    {        
        // The length is passed with the array because native code receives only the raw bytes. A
        // null msg throws before the native call is made.
        Elravex_SendNetMsg(msg, msg.Length);
    }

    public void ShowUserInfo(string id)
    {        
        Elravex_ShowUserInfo(id);
    }

    public void SendEmojiData(string emoji, string targetId)
    {        
        Elravex_SendEmojiData(emoji, targetId);
    }

    public void Vibrate()
    {        
        Handheld.Vibrate();
    }

    public void ShowTip(string msg)
    {
        Elravex_ShowTip(msg);
    }

    public void ChangeMicroState(string targetId)
    {        
        Elravex_ChangeSelfTalkState(targetId);
    }

    public bool IsHasBangs()
    {
        return Elravex_HasBangs();
    }

    public bool GetSelfTalkState()
    {
        return Elravex_GetSelfTalkState();
    }

    public bool GetOtherTalkState()
    {
        return Elravex_GetOtherTalkState();
    }

    public bool InitNetState()
    {
        return Elravex_InitNetState();
    }

    public int getStatusBarHeight()
    {
        // From here on, the members have no native counterpart: they return fixed values (0, true
        // or 1), log their arguments or do nothing.
        return 0;
    }
    public void MuteMultiAudioTalk(bool state){}
    public void MuteSelfMultiAudioTalk(bool statue){}
    public void UploadSingleInfo(string gameId, string jsonStr)
    {
        Debug.LogFormat("gameid: {0}, json: {1}", gameId, jsonStr);
    }
    public void ShowAds(string name, string type)
    {
        Debug.LogFormat("show ads {0}, type: {1}", name, type);
    }

    public void HideAds(string name)
    {
        Debug.LogFormat("hide ads {0}", name);
    }

    public bool CanShowAds(string name)
    {
        return true;
    }

    public int GetAdsConfig()
    {
        return 1;
    }

    public void ShareQqByCipher(string uid)
    {
        
    }

    public void ShareWechatByCipher(string uid)
    {
        
    }

    public void OpenSingleRank(string gameId)
    {
        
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
