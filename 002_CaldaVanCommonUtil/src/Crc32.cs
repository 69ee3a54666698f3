/*
 * Computes CRC-32 checksums from a 256-entry table built once; passing an earlier result as
 * previousChecksum extends that checksum over more data.
 */
using System.Collections.Generic;

namespace CaldaVan.CommonUtil
{
    /// <summary>
    /// Class to calculate CRC-32 sums.
    /// </summary>
    public static class Crc32
    {
        public static uint Checksum(byte[] data, uint previousChecksum = 0)
        {
            // Inverting previousChecksum undoes the final inversion below, so Checksum(b,
            // Checksum(a)) equals the checksum of a then b; empty data returns previousChecksum
            // unchanged.
            uint crc32 = ~previousChecksum;
            for (int i = 0; i < data.Length; i++)
                crc32 = crc32_lookup[(byte)crc32 ^ data[i]] ^ (crc32 >> 8);

            return ~crc32;
        }

        public static uint Checksum(IEnumerable<byte> data, uint previousChecksum = 0)
        {
            uint crc32 = ~previousChecksum;
            foreach (var d in data)
                crc32 = crc32_lookup[(byte)crc32 ^ d] ^ (crc32 >> 8);

            return ~crc32;
        }

        private static readonly uint[] crc32_lookup = CreateLookupTable();
        private static uint[] CreateLookupTable(uint polynomial = 0xedb88320)
        {
            uint[] lookupTable = new uint[256];
            for (uint table = 0; table < 256; table++)
            {
                uint crc = table;
                for (uint bit = 0; bit < 8; bit++)
                    crc = (crc >> 1) ^ (uint)(-(int)(crc & 1) & polynomial);

                lookupTable[table] = crc;
            }

            return lookupTable;
        }
    }
}
