/*
 * Deflate-compresses and inflates byte arrays as raw deflate data, with no zlib or gzip wrapper.
 * The WithOffset pair leaves the first offset bytes, 8 by default, as a plain header and
 * transforms only the rest, so a compressed message keeps a readable header. Data from
 * CompressWithOffset must therefore go through DecompressWithOffset with the same offset.
 */
using System;

using System.IO;

using System.IO.Compression;

using System.Linq;



namespace IXTELIX

{

    internal class CompressionHelper

    {

        public static byte[] Compress(byte[] data)

        {

            // ToArray is read only after the DeflateStream is disposed. Disposing flushes the
            // final deflate block and closes target, and MemoryStream.ToArray still works on a
            // closed stream.
            MemoryStream target = new MemoryStream();



            // Create a DeflateStream with the desired CompressionLevel

            using (DeflateStream compressionStream = new DeflateStream(target, CompressionLevel.Optimal))

            {

                compressionStream.Write(data, 0, data.Length);

            }



            // Return the compressed data as byte array

            return target.ToArray();

        }



        public static byte[] CompressWithOffset(byte[] data, int offset = 8)

        {

           // This copy is the fallback result, so the method always returns a new array, never the
           // input itself. A null input throws here, outside the try.
           byte[] compressedBytes = data.ToArray();

           try

           {

                // Create a MemoryStream to store the compressed data

                MemoryStream compressedDataStream = new MemoryStream();



                // Create a DeflateStream with the desired CompressionLevel

                using (DeflateStream compressionStream = new DeflateStream(compressedDataStream, CompressionLevel.Optimal))

                {

                    // Write the data to the compression stream

                    if ((offset > 0) && (offset < data.Length) && (data.Length > offset))

                    {

                        // Example: a 100-byte message with offset 8 deflates bytes 8 to 99 (92
                        // bytes) and returns the 8 header bytes followed by the compressed data.
                        compressionStream.Write(data, offset, (data.Length - offset));

                    }

                    else

                    {

                       // When offset is zero, negative or not below the length, nothing is
                       // compressed and the unchanged copy is returned.
                       return compressedBytes; 

                    }

                }



                // Get the compressed data as a byte array

                byte[] compressedSectionBytes = compressedDataStream.ToArray();



                // calculate result bytes

                byte[] resultBytes = new byte[offset + compressedSectionBytes.Length];



                // copyt first 8 bytes

                Array.Copy(data, resultBytes, offset);



                // copy compressed bytes

                Array.Copy(compressedSectionBytes, 0, resultBytes, offset, compressedSectionBytes.Length);



                // process results

                return resultBytes;

           }

           catch (Exception ex)

           {

                // Any exception also yields the unchanged copy rather than an error.
                return compressedBytes;

           }

        }



        /// <summary>
        /// Unlike DecompressWithOffset, this method lets invalid deflate data throw from CopyTo to
        /// the caller.
        /// </summary>
        public static byte[] Decompress(byte[] data)

        {

            // Create a MemoryStream with the compressed data

            MemoryStream compressedStream = new MemoryStream(data);

            MemoryStream decompressedStream = new MemoryStream();



            // Create a DeflateStream with the Decompress mode

            using (DeflateStream decompressionStream = new DeflateStream(compressedStream, CompressionMode.Decompress))

            {

                // Copy the decompressed data to the output stream

                decompressionStream.CopyTo(decompressedStream);

            }



            // Return the decompressed data as a byte array

            return decompressedStream.ToArray();

        }



        public static byte[] DecompressWithOffset(byte[] data, int offset = 8)

        {

            byte[] decompressedBytes = data.ToArray();

            try

            {

                // An offset of zero or less, or one not below the length, returns the unchanged
                // copy, as in CompressWithOffset. Otherwise the bytes from offset onward are
                // inflated and the header is copied back in front.
                if ((offset > 0) && (offset < data.Length) && (data.Length > offset))

                {

                    // get the byte array

                    byte[] tempArray = new byte[data.Length - offset];



                    // array copy

                    Array.Copy(data, offset, tempArray, 0, tempArray.Length);



                    // Create a MemoryStream with the compressed data

                    MemoryStream compressedStream = new MemoryStream(tempArray);

                    MemoryStream decompressedStream = new MemoryStream();



                    // Create a DeflateStream with the Decompress mode

                    using (DeflateStream decompressionStream = new DeflateStream(compressedStream, CompressionMode.Decompress))

                    {

                       // Copy the decompressed data to the output stream

                       decompressionStream.CopyTo(decompressedStream);

                    }



                    // Get the decompressed data as a byte array

                    byte[] decompressedSectionBytes = decompressedStream.ToArray();



                    // calculate result bytes

                    byte[] resultBytes = new byte[offset + decompressedSectionBytes.Length];



                    // copyt first 8 bytes

                    Array.Copy(data, resultBytes, offset);



                    // copy decompressed bytes

                    Array.Copy(decompressedSectionBytes, 0, resultBytes, offset, decompressedSectionBytes.Length);

                    return resultBytes;

                }

                else

                {

                   return decompressedBytes;  

                }

            }

            catch (Exception ex)

            {

                // Corrupt deflate data throws InvalidDataException inside the try and ends here,
                // returning the input unchanged, as does any other failure.
                return decompressedBytes;

            }

        }

    }

}
