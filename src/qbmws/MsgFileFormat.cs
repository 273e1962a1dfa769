/*
 * Finds the first compound-file or TNEF signature in a byte array and returns a read-only stream
 * of the message data. For a compound file, the whole "CONTENTS" stream is copied into a new
 * buffer. For TNEF, the original array is wrapped from the signature onward and isTnef is set.
 * Null is returned when neither signature is present.
 */
using System;
using System.IO;
using MailConverter;

namespace qbmws
{
    internal class MsgFileFormat
    {
        private static readonly Byte[] CompoundFileSignature = new Byte[]
        {
            0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1a, 0xE1
        };


        private static readonly Byte[] TnefSignature = new Byte[]
        {
            0x78, 0x9F, 0x3E, 0x22 //TNEF signature 0x223E9F78
        };


        public static MemoryStream ExtractMessageStream(Byte[] data, out Boolean isTnef)
        {
            isTnef = false;

            int fileSignature;
            // The returned value is the byte offset of the match. fileSignature is the position of
            // the matching signature in the argument list, so the order here decides cases 0 and 1
            // below.
            int streamIndex = FindSignature(data, out fileSignature, CompoundFileSignature, TnefSignature);

            if (fileSignature < 0)
                return null;

            switch (fileSignature)
            {
                case 0:
                    Byte[] bytes;
                    MemoryStream retVal;

                    using (MemoryStream cfbStream = new MemoryStream(data, 0, data.Length, false, false))
                    {
                        // Starting the reader at the signature offset skips any bytes that come
                        // before the container.
                        cfbStream.Position = streamIndex;
                        using (CompoundFileReader cfbReader = new CompoundFileReader(cfbStream, false))
                        {
                            // A container without "CONTENTS" throws instead of returning null as
                            // the no-signature case does.
                            if (cfbReader.FindEntry("CONTENTS") == null)
                                throw new CompoundFileException("Compound file doesn't contain the 'CONTENTS' stream.");

                            Stream contentsStream = cfbReader.FindEntry("CONTENTS").OpenStream();
                            streamIndex = 0;
                            bytes = new byte[contentsStream.Length];

                            // Read may return fewer bytes than asked for, so the loop keeps
                            // reading until the buffer is full.
                            while (streamIndex < bytes.Length)
                                streamIndex += contentsStream.Read(bytes, streamIndex, bytes.Length - streamIndex);

                            retVal = new MemoryStream(bytes, 0, bytes.Length, false, false);
                        }
                    }

                    return retVal;

                case 1:
                    isTnef = true;

                    // The MemoryStream wraps the caller's array rather than a copy, and it is not
                    // writable.
                    return new MemoryStream(data, streamIndex, data.Length - streamIndex, false, false);

                default:
                    return null;
            }
        }

        private static int FindSignature(byte[] data, out int signatureIndex, params byte[][] signatures)
        {
            byte[] signature;
            // Every offset is tried in order, and at each offset the signatures are tried in
            // order. The earliest offset wins, and at a shared offset the signature listed first
            // wins.
            for (int i = 0; i < data.Length; i++)
            {
                for (int j = 0; j < signatures.Length; j++)
                {
                    signature = signatures[j];
                    // A signature longer than the bytes left from offset i cannot match, so it is
                    // skipped.
                    if (data.Length - i >= signature.Length)
                    {
                        bool matches = true;
                        for (int k = 0; k < signature.Length; k++)
                        {
                            if (signature[k] != data[(i + k)])
                            {
                                matches = false;
                                break;
                            }
                        } //inner loop

                        if (matches)
                        {
                            signatureIndex = j;
                            return i;
                        }
                    }
                }
            } //outer loop

            // Both results are -1 when nothing matched; ExtractMessageStream checks the out value.
            signatureIndex = -1;
            return -1;
        }
    }
}
