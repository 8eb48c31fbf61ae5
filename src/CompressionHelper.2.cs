/*
 * Deflate helpers that compress or decompress either a whole buffer or only the part after a
 * fixed-length header, which is carried over unchanged. The offset variants return a copy of their
 * input instead of throwing when the offset is out of range or processing fails. Compress and
 * Decompress let exceptions through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Compression;


namespace IXTELIX
{
    internal class CompressionHelper
    {

        /// <summary>
        /// Compress the full data with the deflate algorithm
        /// </summary>
        public static byte[] Compress(byte[] data)
        {
            MemoryStream output = new MemoryStream();
            // Raw deflate with no zlib or gzip header, so only a raw-deflate reader such as
            // Decompress can read the result.
            using (DeflateStream dstream = new DeflateStream(output, CompressionLevel.Optimal))
            {
                dstream.Write(data, 0, data.Length);
            }
            // ToArray comes after the using block because disposing the DeflateStream flushes the
            // final compressed block; MemoryStream.ToArray still works once the stream is closed.
            return output.ToArray();
        }



        /// <summary>
        /// Keep the header (the first offset bytes) as is and compress the body. Returns a copy of the input if the offset is invalid or compression fails
        /// </summary>
        public static byte[] CompressWithOffset(byte[] data, int offset = 8)
        {
            //Copy buffer as a backup
            byte[] backupData = data.ToArray();

            try
            {

                MemoryStream dataToCompress = new MemoryStream();
                
                using (DeflateStream dstream = new DeflateStream(dataToCompress, CompressionLevel.Optimal))
                {
                    // Accepts 0 < offset < Length. For 100 bytes with offset 8, bytes 8 to 99 are
                    // compressed, while offset 0 or 100 returns the copy; returning here also
                    // disposes the DeflateStream.
                    if(offset > 0 && offset < data.Length && data.Length > offset)
                    {
                        dstream.Write(data, offset, data.Length - offset);
                    }
                    else
                    {
                        //unable to compress, something wrong w/ offset value
                        return backupData;
                    }
                    
                }

                byte[] tempByte = dataToCompress.ToArray();

                // Result layout: the first offset bytes unchanged, then the compressed body.
                byte[] finalData = new byte[offset+tempByte.Length];
                Array.Copy(data, finalData, offset);
                Array.Copy(tempByte, 0, finalData, offset, tempByte.Length);

                return finalData;
            }
            catch (Exception ex)
            {
                return backupData;
            }
        }



        public static byte[] Decompress(byte[] data)
        {
            MemoryStream input = new MemoryStream();
            input.Write(data, 0, data.Length);
            // Rewinds so the DeflateStream reads from the first byte rather than from the end.
            input.Position = 0;
            MemoryStream output = new MemoryStream();
            using (DeflateStream dstream = new DeflateStream(input, CompressionMode.Decompress))
            {
                dstream.CopyTo(output);
            }

            return output.ToArray();
        }




        public static byte[] DecompressWithOffset(byte[] data, int offset = 8)
        {
            //Copy buffer as a backup
            byte[] backupData = data.ToArray();

            try
            {
                // Same range rule as CompressWithOffset. The body after the header must be a raw
                // deflate stream; otherwise the exception is caught and the unchanged copy is
                // returned.
                if (offset > 0 && offset < data.Length && data.Length > offset)
                {
                    byte[] decompBytes = new byte[data.Length - offset];
                    Array.Copy(data, offset, decompBytes, 0, decompBytes.Length);

                    MemoryStream input = new MemoryStream(decompBytes);

                    MemoryStream output = new MemoryStream();
                    using (DeflateStream dstream = new DeflateStream(input, CompressionMode.Decompress))
                    {
                        dstream.CopyTo(output);
                    }

                    byte[] tempByte = output.ToArray();

                    // Rebuilds the header plus the decompressed body, reversing
                    // CompressWithOffset.
                    byte[] finalData = new byte[offset + tempByte.Length];
                    Array.Copy(data, finalData, offset);
                    Array.Copy(tempByte, 0, finalData, offset, tempByte.Length);


                    return finalData;
                }
                else
                {
                    //unable to decompress, something wrong w/ offset value
                    return backupData;
                }
                
            }
            catch (Exception ex)
            {
                return backupData;
            }

        }
    }
}
