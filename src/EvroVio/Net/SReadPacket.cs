using System;

namespace EvroVio.Net
{
    /// <summary>
    /// A received network message, parsed from the layout SPacket writes: message id, source id
    /// (big-endian int32 each), then the body.
    /// </summary>
    public class SReadPacket
    {
        public int MesgId { get; private set; }
        public int Srcid { get; private set; }
        public byte[] Body { get; private set; }

        public SReadPacket(byte[] data)
        {
            if (data == null || data.Length < SPacket.HeaderSize)
            {
                throw new ArgumentException("packet shorter than its header");
            }
            MesgId = ReadInt(data, 0);
            Srcid = ReadInt(data, 4);
            Body = new byte[data.Length - SPacket.HeaderSize];
            Buffer.BlockCopy(data, SPacket.HeaderSize, Body, 0, Body.Length);
        }

        private static int ReadInt(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }
    }
}
