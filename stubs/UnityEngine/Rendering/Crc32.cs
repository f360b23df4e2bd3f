// Part of the Unity engine stand-in, not a Unity API: the CRC-32 used by the blank PNG writer and Animator.StringToHash.
namespace UnityEngine
{
    /// <summary>The CRC-32 of PNG and zlib (polynomial 0xEDB88320); also gives Animator.StringToHash its ids.</summary>
    internal static class Crc32
    {
        private static readonly uint[] table = BuildTable();

        private static uint[] BuildTable()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }

        internal static uint Update(uint crc, byte[] data, int offset, int count)
        {
            for (int i = offset; i < offset + count; i++) crc = table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }

        internal static uint Compute(byte[] data) => Update(0xFFFFFFFFu, data, 0, data.Length) ^ 0xFFFFFFFFu;
    }
}
