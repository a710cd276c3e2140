/*
 * Receives callbacks from the Android host through a Java interface proxy that PlatformSDK
 * registers, and forwards network packets, emoji data and restart requests to SDKHandler's shared
 * instance.
 */
using UnityEngine;
using System;
using EvroVio.Net;

public class SDKCallbackListener : AndroidJavaProxy
{
    public SDKCallbackListener() : base("mobi.alnodex.littlegamecenter.unity.activity.SDKCallbackListener") { }

    public void OnReceiveNetMsg(AndroidJavaObject data)
    {
        // The Java "Buffer" field is converted into a managed byte array, and its reference is
        // disposed before the bytes are parsed into a packet.
        AndroidJavaObject aBuff = data.Get<AndroidJavaObject>("Buffer");
        var m_bytes = AndroidJNIHelper.ConvertFromJNIArray<byte[]>(aBuff.GetRawObject());
        aBuff.Dispose();
        Debug.Log("OnReceiveNetMsg: " + new TimeSpan(DateTime.Now.Ticks).TotalMilliseconds + "," + m_bytes);
        SReadPacket packet = new SReadPacket(m_bytes);
        Debug.Log("Rec Msg : " + packet.MesgId + "," + packet.Srcid);
        SDKHandler.Instance.AddRecNetData(packet);
    }

    public void OnReveiveEmoji(string id)
    {
        Debug.Log("OnReveiveEmoji : " + id);
        SDKHandler.Instance.AddEmojiData(id);
    }

    public void OnGameRestart()
    {
        SDKHandler.Instance.SetRestart();
    }
}
