/*
 * Sends an outgoing packet's bytes to the host app through SDKHandler, logging its message and
 * source ids.
 */
using UnityEngine;
using EvroVio.Net;
using System;

public class PlatformNet
{
    static public Action<SReadPacket> ReceiveCallBack;
    static public void SendMessage(SPacket packet)
    {
        Debug.Log("Send Msg : " + packet.MesgId + "," + packet.Srcid);
        SDKHandler.Instance.SendNetMsg(packet.PacketBytes);
    }
}
