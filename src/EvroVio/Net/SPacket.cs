using System;

namespace EvroVio.Net
{
    /// <summary>
    /// One network message as it goes to the host. Layout, big-endian:
    /// bytes 0-3 message id (int32), bytes 4-7 source id (int32), then the body to the end.
    /// </summary>
    public class SPacket
    {
        public const int HeaderSize = 8;

        public int MesgId { get; private set; }
        public int Srcid { get; private set; }
        public byte[] PacketBytes { get; private set; }

        public SPacket(int mesgId, int srcid, byte[] body)
        {
            MesgId = mesgId;
            Srcid = srcid;
            body = body ?? new byte[0];
            PacketBytes = new byte[HeaderSize + body.Length];
            WriteInt(PacketBytes, 0, mesgId);
            WriteInt(PacketBytes, 4, srcid);
            Buffer.BlockCopy(body, 0, PacketBytes, HeaderSize, body.Length);
        }

        private static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}
