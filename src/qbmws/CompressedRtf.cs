using System;
using System.IO;
using System.Text;

namespace qbmws
{
    /// <summary>
    /// The compressed RTF body of an Outlook message ([MS-OXRTFCP]): the LZFu form with its CRC and the
    /// uncompressed MELA form; and the HTML body made of it.
    /// </summary>
    internal static class CompressedRtf
    {
        private const uint Compressed = 0x75465A4C;   // "LZFu"
        private const uint Uncompressed = 0x414C454D; // "MELA"

        // The text the dictionary starts with ([MS-OXRTFCP] 2.1.2.1).
        private const string Prebuffer = "{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}{\\f0\\fnil \\froman \\fswiss \\fmodern \\fscript \\fdecor MS Sans SerifSymbolArialTimes New RomanCourier{\\colortbl\\red0\\green0\\blue0\n\r\\par \\pard\\plain\\f0\\fs20\\b\\i\\u\\tab\\tx";

        private static readonly uint[] CrcTable = MakeCrcTable();

        /// <summary>
        /// Gives the HTML body of a compressed RTF body (the bytes of the RTF body property): the HTML it
        /// encapsulates if it was made from HTML (\fromhtml1), else the RTF converted to HTML.
        /// </summary>
        /// <exception cref="InvalidDataException">The data is not compressed RTF or its CRC is wrong.</exception>
        internal static string ToHtml(byte[] compressedRtf)
        {
            byte[] rtf = Decompress(compressedRtf);
            string header = Encoding.ASCII.GetString(rtf, 0, Math.Min(rtf.Length, 4096));
            int fonts = header.IndexOf("{\\fonttbl", StringComparison.Ordinal);
            bool fromHtml = (fonts < 0 ? header : header.Substring(0, fonts)).Contains("\\fromhtml1");
            return fromHtml ? new RtfHtmlReader(rtf).ToHtml() : new RtfTreeReader(rtf).ToHtml();
        }

        /// <summary>Decompresses compressed RTF.</summary>
        /// <exception cref="InvalidDataException">The data is not compressed RTF or its CRC is wrong.</exception>
        internal static byte[] Decompress(byte[] data)
        {
            if (data == null || data.Length < 16)
            {
                throw new InvalidDataException("Compressed RTF is too short.");
            }

            // The compressed size counts the bytes after its own field.
            int end = (int)Math.Min(data.Length, BitConverter.ToUInt32(data, 0) + 4L);
            int rawSize = (int)Math.Min(BitConverter.ToUInt32(data, 4), int.MaxValue);
            uint type = BitConverter.ToUInt32(data, 8);
            if (type == Uncompressed)
            {
                var raw = new byte[Math.Min(rawSize, data.Length - 16)];
                Array.Copy(data, 16, raw, 0, raw.Length);
                return raw;
            }

            if (type != Compressed)
            {
                throw new InvalidDataException("Unknown compressed RTF type.");
            }

            uint crc = 0;
            for (int i = 16; i < end; i++)
            {
                crc = CrcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }

            if (crc != BitConverter.ToUInt32(data, 12))
            {
                throw new InvalidDataException("Compressed RTF has a wrong CRC.");
            }

            var dictionary = new byte[4096];
            int write = Encoding.ASCII.GetBytes(Prebuffer, 0, Prebuffer.Length, dictionary, 0);
            var output = new MemoryStream(Math.Min(rawSize, 1 << 24));
            int pos = 16;
            while (pos < end)
            {
                int control = data[pos++];
                for (int bit = 0; bit < 8 && pos < end; bit++, control >>= 1)
                {
                    if ((control & 1) == 0)
                    {
                        output.WriteByte(dictionary[write] = data[pos++]);
                        write = (write + 1) & 4095;
                        continue;
                    }

                    if (pos + 2 > end)
                    {
                        throw new InvalidDataException("Compressed RTF is truncated.");
                    }

                    // A reference: 12 bits of dictionary offset, 4 bits of length - 2.
                    int reference = (data[pos] << 8) | data[pos + 1];
                    pos += 2;
                    int offset = reference >> 4;
                    if (offset == write)
                    {
                        return output.ToArray();
                    }

                    for (int i = 0; i < (reference & 15) + 2; i++)
                    {
                        output.WriteByte(dictionary[write] = dictionary[(offset + i) & 4095]);
                        write = (write + 1) & 4095;
                    }
                }
            }

            return output.ToArray();
        }

        private static uint[] MakeCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }

                table[n] = c;
            }

            return table;
        }
    }
}
