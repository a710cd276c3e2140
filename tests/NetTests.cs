/*
 * Tests the packet path between PlatformNet and the Android bridge through the host's recorded
 * Android calls. Listener builds a PlatformSDK, takes the SDKCallbackListener it passes to
 * InitCallback, and returns it so tests can play native events. Message wraps a packet's bytes as
 * the Buffer field of a NetMsg Java object.
 */
using EvroVio.Net;
using UnityEngine;

public class NetTests : EngineTest
{
    private static SDKCallbackListener Listener()
    {
        new PlatformSDK();
        return (SDKCallbackListener)Host.AndroidCalls.Single(c => c.Method == "InitCallback").Args[0];
    }

    private static AndroidJavaObject Message(SPacket packet)
    {
        var msg = new AndroidJavaObject("NetMsg");
        // [B is the JNI signature for a byte array.
        msg.Set("Buffer", Host.JavaObject("[B", packet.PacketBytes));
        return msg;
    }

    [Fact]
    public void SentPacketReachesTheSdkAsBytesThatReadBack()
    {
        StartGame();
        UseAndroid();
        // The bytes handed to sendNetData must parse back to the same id, source and body.
        PlatformNet.SendMessage(new SPacket(1001, 42, new byte[] { 9, 8, 7 }));
        var bytes = (byte[])Host.AndroidCalls.Single(c => c.Method == "sendNetData").Args[0];
        var read = new SReadPacket(bytes);
        Assert.Equal(1001, read.MesgId);
        Assert.Equal(42, read.Srcid);
        Assert.Equal(new byte[] { 9, 8, 7 }, read.Body);
    }

    [Fact]
    public void ReceivedPacketsArriveOneAFrameInOrderAfterInit()
    {
        var handler = new GameObject("GameStart").AddComponent<SDKHandler>();
        var listener = Listener();
        var got = new List<SReadPacket>();
        PlatformNet.ReceiveCallBack = got.Add;
        listener.Invoke("OnReceiveNetMsg", new object[] { Message(new SPacket(1, 1, null)) });
        Frames(2);
        // Before Init the packet is dropped, not queued: the checks after Init never see it.
        Assert.Empty(got);

        handler.Init();
        listener.Invoke("OnReceiveNetMsg", new object[] { Message(new SPacket(-5, 2, new byte[] { 1 })) });
        listener.Invoke("OnReceiveNetMsg", new object[] { Message(new SPacket(6, 3, null)) });
        // One packet is handed on per frame, in arrival order, so the second waits a frame.
        Frames(1);
        Assert.Equal(new[] { -5 }, got.Select(p => p.MesgId));
        Frames(1);
        Assert.Equal(new[] { 2, 3 }, got.Select(p => p.Srcid));
    }

    [Fact]
    public void EmojiAndRestartComeThroughTheListener()
    {
        StartGame();
        var listener = Listener();
        string emoji = null;
        SDKHandler.EmojiCallback = e => emoji = e;
        listener.Invoke("OnReveiveEmoji", new object[] { "smile" });
        Frames(1);
        Assert.Equal("smile", emoji);

        var before = SDKHandler.Instance;
        listener.Invoke("OnGameRestart", new object[0]);
        // Restart needs several frames before a new SDKHandler replaces the old one.
        Frames(8, 0.02f);
        Assert.NotSame(before, SDKHandler.Instance);
    }
}
