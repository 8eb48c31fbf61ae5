/*
 * Reads and writes typed values inside a byte buffer that the caller owns. An XML description maps
 * each hyphenated variable name to an element whose attributes give a type code, a byte offset, an
 * element count and a stride. LoadDesFile parses that description into the single shared field,
 * and it must run before any Read or Write call, because every accessor queries that field. Each
 * accessor splits the name into its ancestor elements with GetVariableDepth and may parse an index
 * string with GetVariableIndex. It then adds index times stride for each indexed level to the base
 * offset and block-copies raw bytes in the machine's native byte order. Unknown names, type
 * mismatches and out-of-range indexes come back as -1 rather than as exceptions.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IXTELIX
{
    /// <summary>
    /// The only state is the parsed description, so one instance can serve any number of data
    /// buffers that follow the same layout. The buffers are passed in on every call, and the Write
    /// methods change them in place.
    /// </summary>
    class PMCMCS
    {
        /// <summary>
        /// Root of the parsed description. It stays null until LoadDesFile succeeds, and every
        /// accessor dereferences it without a check, so calling one earlier throws
        /// NullReferenceException. A later LoadDesFile call replaces the whole tree.
        /// </summary>
        private XElement ucmcs = null;
        /// <summary>
        ///   Loads the variable description file.
        /// </summary>
        /// <param name="data">Description file as byte[].</param>
        /// <returns>Returns 0.</returns>
        public int LoadDesFile(byte[] data)
        {
            // No path sets a non-zero value here; malformed XML surfaces as an exception from
            // XElement.Load instead.
            int result = 0;
            // The bytes are decoded as ASCII, so any byte above 127 becomes '?' before parsing;
            // the ToCharArray and new string round trip only copies the text.
            TextReader tr = new StringReader(new string(Encoding.ASCII.GetString(data).ToCharArray()));
            // The outermost element becomes the root, and every later lookup searches it and all
            // of its descendants by name.
            ucmcs = XElement.Load(tr);

            return result;
        }

        /// <summary>
        ///   Gets values of Character array from the variable declared in the binary data file.
        /// </summary>
        /// <param name="data">Binary data file as byte[].</param>
        /// <param name="vName">Variable Name to get value.</param>
        /// <param name="var">Output as char[].</param>
        /// <param name="strIndex">Index string of array. Default value is "0".</param>
        /// <returns> Returns 0(success) or -1(fail).</returns>
        /// <example> 
        /// <code>
        /// mPmcMcs.LoadDesFile(rcvData); 
        /// mPmcMcs.ReadArray(rcvData, "PMC-SYSTEM-BordName", out Name); 
        /// </code>
        /// </example> 
        public int ReadArray(byte[] data, string vName, out char[] var, string strIndex = "0")
        {
            // Starts as success and is set to -1 by any failed check; the final copy is skipped
            // once it holds -1.
            int result = 0;
            int depth;
            string[] vTree;
            // Splits vName on '-' into cumulative prefixes: "PMC-SYSTEM-BordName" gives vTree
            // {"PMC", "PMC-SYSTEM", "PMC-SYSTEM-BordName"} and depth 3. Each prefix is itself an
            // element name in the description.
            this.GetVariableDepth(vName, out depth, out vTree);
            int[] indexNum;
            // Only the exact string "0" selects the unindexed path. "0-0" or "00" still go through
            // GetVariableIndex and the offset loop, which with all-zero indexes reaches the same
            // address but also checks each level against its count.
            if (strIndex == "0")
            {
                indexNum = new int[depth];
                Array.Clear(indexNum, 0, indexNum.Length);
            }
            else
            {
                // Parses "a-b-c" into up to ten integers. Position i pairs with vTree[i], and
                // position 0 is never read by the offset loop below.
                this.GetVariableIndex(strIndex, out indexNum);
            }

            // Matches the element by exact name with no namespace. If several elements share the
            // name, the first in document order is the one used.
            if (ucmcs.DescendantsAndSelf(vName).Any() == true)
            {
                // Attributes are read by position, not by name, so their order in the description
                // matters. Position 0 is the type code, 1 the byte offset of the first element, 2
                // the element count, and 3 the stride used when this level is indexed.
                IEnumerable<XAttribute> attributes = ucmcs.DescendantsAndSelf(vName).FirstOrDefault().Attributes();
                int type = Convert.ToInt32(attributes.ElementAt(0).Value);
                int len = Convert.ToInt32(attributes.ElementAt(2).Value);
                // Allocated at the declared length before the type check, so a type mismatch still
                // hands back len NUL characters along with -1.
                var = new char[len];

                // Type code 6 is the only one the char and byte overloads accept; any other code
                // leaves var as allocated and returns -1.
                if (type == 6)
                {
                    // Byte offset of element zero. For indexed access, the per-level offsets are
                    // added to it below.
                    int address = Convert.ToInt32(attributes.ElementAt(1).Value);
                    int indexSize = 0;

                    if (strIndex == "0")
                    {
                        // ASCII decodes one byte to one char, so var ends up exactly len long.
                        // Bytes above 127 come back as '?', and trailing zero bytes stay as '\0'
                        // characters rather than being trimmed.
                        byte[] buffer = new byte[len];
                        // BlockCopy throws ArgumentException if address plus len runs past the end
                        // of data; that case does not produce -1.
                        Buffer.BlockCopy(data, address, buffer, 0, len);
                        var = Encoding.ASCII.GetString(buffer).ToCharArray();
                    }
                    else
                    {
                        // Walks the intermediate levels only. vTree[0] is skipped, and the last
                        // level is excluded because the leaf is read whole with its own count len.
                        // For "A-B-C" (depth 3), only i = 1, element "A-B", contributes an offset.
                        for (int i = 1; i < (depth - 1); i++)
                        {
                            // Each intermediate prefix must exist as an element, since the result
                            // of FirstOrDefault is dereferenced directly.
                            attributes = ucmcs.DescendantsAndSelf(vTree[i]).FirstOrDefault().Attributes();
                            indexSize = Convert.ToInt32(attributes.ElementAt(2).Value);
                            // Bounds check against this level's count: a count of 4 accepts
                            // indexes 0 to 3, and anything larger ends the walk with -1.
                            if (indexNum[i] < indexSize)
                            {
                                indexSize = Convert.ToInt32(attributes.ElementAt(3).Value);
                                // Worked example: base address 100, a level with count 4 and
                                // stride 32, and index 2 give 100 + 2 * 32 = 164.
                                address = address + (indexNum[i] * indexSize);
                            }
                            else
                            {
                                result = -1;
                                break;
                            }
                        }

                        // After a failed bounds check, var stays the len-long array of NUL
                        // characters allocated above.
                        if (result == 0)
                        {
                            byte[] buffer = new byte[len];
                            Buffer.BlockCopy(data, address, buffer, 0, len);
                            var = Encoding.ASCII.GetString(buffer).ToCharArray();
                        }
                    }
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                // An unknown name yields a one-element array, so callers get a non-null array even
                // with -1.
                var = new char[1];
                result = -1;
            }

            return result;
        }

        /// <summary>
        ///   Gets values of byte array from the variable declared in the binary data file.
        /// </summary>
        /// <param name="data">Binary data file as byte[].</param>
        /// <param name="vName">Variable Name to get value.</param>
        /// <param name="var">Output as byte[].</param>
        /// <param name="strIndex">Index string of array. Default value is "0".</param>
        /// <returns>Returns 0(success) or -1(fail).</returns>
        public int ReadArray(byte[] data, string vName, out byte[] var, string strIndex = "0")
        {
            // Same result convention as the char overload: 0 until a lookup, type or bounds check
            // fails.
            int result = 0;
            int depth;
            string[] vTree;
            // Same prefix splitting as every accessor; vTree supplies the element names whose
            // counts and strides the offset loop reads.
            this.GetVariableDepth(vName, out depth, out vTree);
            int[] indexNum;
            if (strIndex == "0")
            {
                indexNum = new int[depth];
                Array.Clear(indexNum, 0, indexNum.Length);
            }
            else
            {
                this.GetVariableIndex(strIndex, out indexNum);
            }

            // Checks that the element exists before the FirstOrDefault below dereferences it.
            if (ucmcs.DescendantsAndSelf(vName).Any() == true)
            {
                IEnumerable<XAttribute> attributes = ucmcs.DescendantsAndSelf(vName).FirstOrDefault().Attributes();
                int type = Convert.ToInt32(attributes.ElementAt(0).Value);
                int len = Convert.ToInt32(attributes.ElementAt(2).Value);
                // Filled in place by BlockCopy, so after a type mismatch or bounds failure the
                // caller gets len zero bytes.
                var = new byte[len];
                // Shares type code 6 with the char overload, so the same description entry can be
                // read either as text or as raw bytes.
                if (type == 6)
                {
                    int address = Convert.ToInt32(attributes.ElementAt(1).Value);
                    int indexSize = 0;

                    if (strIndex == "0")
                    {
                        // Raw copy with no decoding: the bytes come back exactly as stored, zeros
                        // included.
                        Buffer.BlockCopy(data, address, var, 0, len);
                    }
                    else
                    {
                        // Excludes the leaf level, as every array accessor does, because the
                        // array's own extent comes from len.
                        for (int i = 1; i < (depth - 1); i++)
                        {
                            attributes = ucmcs.DescendantsAndSelf(vTree[i]).FirstOrDefault().Attributes();
                            indexSize = Convert.ToInt32(attributes.ElementAt(2).Value);
                            if (indexNum[i] < indexSize)
                            {
                                indexSize = Convert.ToInt32(attributes.ElementAt(3).Value);
                                // The offset accumulates across levels. For "A-B-C-D" with strides
                                // 64 and 16 at levels 1 and 2, and indexes 1 and 2, the start
                                // moves 64 + 32 = 96 bytes.
                                address = address + (indexNum[i] * indexSize);
                            }
                            else
                            {
                                result = -1;
                                break;
                            }
                        }

                        if (result == 0)
                        {
                            Buffer.BlockCopy(data, address, var, 0, len);
                        }

                    }
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                // Not found yields a single zero byte, which only the -1 return tells apart from a
                // declared one-byte variable.
                var = new byte[1];
                result = -1;
            }

            return result;
        }

        /// <summary>
        ///   Gets values of integer variable from the variable declared in the binary data file.
        /// </summary>
        /// <param name="data">Binary data file as byte[].</param>
        /// <param name="vName">Variable Name to get value.</param>
        /// <param name="var">Output as integer.</param>
        /// <param name="strIndex">Index string of array. Default value is "0".</param>
        /// <returns>Returns 0(success) or -1(fail).</returns>
        public int ReadVariable(byte[] data, string vName, out int var, string strIndex = "0")
        {
            int result = 0;
            // Single-slot staging array, because Buffer.BlockCopy works on arrays of primitives
            // and cannot write into an int local.
            int[] vData = new int[1];
            // Set up front so every -1 path still returns 0 in var.
            var = 0;
            int depth;
            string[] vTree;
            // With the default "0" index only the leaf element's own address is used; the prefixes
            // matter only when an index string is given.
            this.GetVariableDepth(vName, out depth, out vTree);
            int[] indexNum;
            if (strIndex == "0")
            {
                indexNum = new int[depth];
                Array.Clear(indexNum, 0, indexNum.Length);
            }
            else
            {
                this.GetVariableIndex(strIndex, out indexNum);
            }

            if (ucmcs.DescendantsAndSelf(vName).Any() == true)
            {
                IEnumerable<XAttribute> attributes = ucmcs.DescendantsAndSelf(vName).FirstOrDefault().Attributes();
                int type = Convert.ToInt32(attributes.ElementAt(0).Value);

                // Type code 2 is the only one the int overloads accept; code 4 is taken by the
                // float overloads and code 5 by the double ones.
                if (type == 2)
                {
                    int address = Convert.ToInt32(attributes.ElementAt(1).Value);
                    int indexSize = 0;

                    if (strIndex == "0")
                    {
                        // Copies four bytes in native byte order, so the data must use the same
                        // endianness as the running machine (little-endian on x86).
                        Buffer.BlockCopy(data, address, vData, 0, 4);
                        var = vData[0];
                    }
                    else
                    {
                        // Unlike the array accessors, this loop also covers the leaf at i = depth
                        // - 1. A scalar declared with a count can therefore be indexed: the leaf's
                        // attribute 2 bounds the last index and attribute 3 is its stride. For
                        // "A-B" with strIndex "0-3", address grows by 3 times the leaf's stride. A
                        // depth-1 name runs no iterations and reads its base address.
                        for (int i = 1; i < depth; i++)
                        {
                            attributes = ucmcs.DescendantsAndSelf(vTree[i]).FirstOrDefault().Attributes();
                            indexSize = Convert.ToInt32(attributes.ElementAt(2).Value);
                            if (indexNum[i] < indexSize)
                            {
                                indexSize = Convert.ToInt32(attributes.ElementAt(3).Value);
                                address = address + (indexNum[i] * indexSize);
                            }
                            else
                            {
                                // Stops at the first level that fails; the partial address is then
                                // discarded because nothing is copied.
                                result = -1;
                                break;
                            }
                        }

                        if (result == 0)
                        {
                            Buffer.BlockCopy(data, address, vData, 0, 4);
                            var = vData[0];
                        }
                    }
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                // Unknown name: var keeps the 0 set at the start.
                result = -1;
            }

            return result;
        }

        /// <summary>
        ///   Gets values of integer array from the variable declared in the binary data file.
        /// </summary>
        /// <param name="data">Binary data file as byte[].</param>
        /// <param name="vName">Variable Name to get value.</param>
        /// <param name="var">Output as integer array.</param>
        /// <param name="strIndex">Index string of array. Default value is "0".</param>
        /// <returns>Returns 0(success) or -1(fail).</returns>
        public int ReadArray(byte[] data, string vName, out int[] var, string strIndex = "0")
        {
            int result = 0;
            int depth;
            string[] vTree;
            // The array is sized from the leaf's count, so vTree only matters for the intermediate
            // levels that index into an outer structure.
            this.GetVariableDepth(vName, out depth, out vTree);
            int[] indexNum;
            if (strIndex == "0")
            {
                indexNum = new int[depth];
                Array.Clear(indexNum, 0, indexNum.Length);
            }
            else
            {
                this.GetVariableIndex(strIndex, out indexNum);
            }

            if (ucmcs.DescendantsAndSelf(vName).Any() == true)
            {
                IEnumerable<XAttribute> attributes = ucmcs.DescendantsAndSelf(vName).FirstOrDefault().Attributes();
                int type = Convert.ToInt32(attributes.ElementAt(0).Value);
                int len = Convert.ToInt32(attributes.ElementAt(2).Value);
                // Sized in elements; the copies below move 4 bytes per element, so len 10 reads 40
                // bytes.
                var = new int[len];

                // An entry of any other type returns -1 with var still holding len zeros.
                if (type == 2)
                {
                    int address = Convert.ToInt32(attributes.ElementAt(1).Value);
                    int indexSize = 0;

                    if (strIndex == "0")
                    {
                        // Reads len ints in native byte order; the whole 4 * len byte span must
                        // lie inside data, or BlockCopy throws.
                        Buffer.BlockCopy(data, address, var, 0, 4 * len);
                    }
                    else
                    {
                        // Intermediate levels only, so each index picks one record of an enclosing
                        // level and the whole leaf array inside it is read.
                        for (int i = 1; i < (depth - 1); i++)
                        {
                            attributes = ucmcs.DescendantsAndSelf(vTree[i]).FirstOrDefault().Attributes();
                            indexSize = Convert.ToInt32(attributes.ElementAt(2).Value);
                            if (indexNum[i] < indexSize)
                            {
                                indexSize = Convert.ToInt32(attributes.ElementAt(3).Value);
                                address = address + (indexNum[i] * indexSize);
                            }
                            else
                            {
                                result = -1;
                                break;
                            }
                        }

                        if (result == 0)
                        {
                            // Same 4 * len span as the unindexed read, starting at the offset the
                            // loop computed.
                            Buffer.BlockCopy(data, address, var, 0, 4 * len);
                        }

                    }
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                // Not found yields a one-element array holding 0.
                var = new int[1];
                result = -1;
            }

            return result;
        }

        /// <summary>
        ///   Gets values of float variable from the variable declared in the binary data file.
        /// </summary>
        /// <param name="data">Binary data file as byte[].</param>
        /// <param name="vName">Variable Name to get value.</param>
        /// <param name="var">Output as float.</param>
        /// <param name="strIndex">Index string of array. Default value is "0".</param>
        /// <returns>Returns 0(success) or -1(fail).</returns>
        public int ReadVariable(byte[] data, string vName, out float var, string strIndex = "0")
        {
            int result = 0;
            // One-float staging array for BlockCopy, which reinterprets the raw bytes without
            // conversion.
            float[] vData = new float[1];
            // Starts at 0 so every failure path returns 0 in var.
            var = 0;
            int depth;
            string[] vTree;
            this.GetVariableDepth(vName, out depth, out vTree);
            int[] indexNum;
            if (strIndex == "0")
            {
                indexNum = new int[depth];
                Array.Clear(indexNum, 0, indexNum.Length);
            }
            else
            {
                this.GetVariableIndex(strIndex, out indexNum);
            }

            if (ucmcs.DescendantsAndSelf(vName).Any() == true)
            {
                IEnumerable<XAttribute> attributes = ucmcs.DescendantsAndSelf(vName).FirstOrDefault().Attributes();
                int type = Convert.ToInt32(attributes.ElementAt(0).Value);

                // Only type code 4 is read as float. An int entry (code 2) at the same bytes is
                // rejected with -1, not reinterpreted.
                if (type == 4)
                {
                    int address = Convert.ToInt32(attributes.ElementAt(1).Value);
                    int indexSize = 0;
                    if (strIndex == "0")
                    {
                        // The four bytes are taken bit for bit as a single-precision IEEE 754
                        // value in native byte order.
                        Buffer.BlockCopy(data, address, vData, 0, 4);
                        var = vData[0];
                    }
                    else
                    {
                        // Includes the leaf level, like the int scalar reader, so the last index
                        // selects one element of a counted scalar.
                        for (int i = 1; i < depth; i++)
                        {
                            attributes = ucmcs.DescendantsAndSelf(vTree[i]).FirstOrDefault().Attributes();
                            indexSize = Convert.ToInt32(attributes.ElementAt(2).Value);
                            if (indexNum[i] < indexSize)
                            {
                                indexSize = Convert.ToInt32(attributes.ElementAt(3).Value);
                                address = address + (indexNum[i] * indexSize);
                            }
                            else
                            {
                                result = -1;
                                break;
                            }
                        }

                        if (result == 0)
                        {
                            // Copies from the offset computed above, which may be the base address
                            // unchanged if every index was 0.
                            Buffer.BlockCopy(data, address, vData, 0, 4);
                            var = vData[0];
                        }
                    }
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        ///   Gets values of float array from the variable declared in the binary data file.
        /// </summary>
        /// <param name="data">Binary data file as byte[].</param>
        /// <param name="vName">Variable Name to get value.</param>
        /// <param name="var">Output as float array.</param>
        /// <param name="strIndex">Index string of array. Default value is "0".</param>
        /// <returns>Returns 0(success) or -1(fail).</returns>
        public int ReadArray(byte[] data, string vName, out float[] var, string strIndex = "0")
        {
            int result = 0;
            int depth;
            string[] vTree;
            this.GetVariableDepth(vName, out depth, out vTree);
            int[] indexNum;
            if (strIndex == "0")
            {
                indexNum = new int[depth];
                Array.Clear(indexNum, 0, indexNum.Length);
            }
            else
            {
                this.GetVariableIndex(strIndex, out indexNum);
            }

            if (ucmcs.DescendantsAndSelf(vName).Any() == true)
            {
                IEnumerable<XAttribute> attributes = ucmcs.DescendantsAndSelf(vName).FirstOrDefault().Attributes();
                int type = Convert.ToInt32(attributes.ElementAt(0).Value);
                int len = Convert.ToInt32(attributes.ElementAt(2).Value);
                // Sized in elements; a len of 6 reads 24 bytes.
                var = new float[len];

                // Code 4 is required; the description decides the element size, and this overload
                // assumes 4 bytes each.
                if (type == 4)
                {
                    int address = Convert.ToInt32(attributes.ElementAt(1).Value);
                    int indexSize = 0;

                    if (strIndex == "0")
                    {
                        // Raw copy of 4 * len bytes into the float array, in native byte order.
                        Buffer.BlockCopy(data, address, var, 0, 4 * len);
                    }
                    else
                    {
                        // Skips vTree[0] and the leaf, as in the other array readers.
                        for (int i = 1; i < (depth - 1); i++)
                        {
                            attributes = ucmcs.DescendantsAndSelf(vTree[i]).FirstOrDefault().Attributes();
                            indexSize = Convert.ToInt32(attributes.ElementAt(2).Value);
                            if (indexNum[i] < indexSize)
                            {
                                indexSize = Convert.ToInt32(attributes.ElementAt(3).Value);
                                address = address + (indexNum[i] * indexSize);
                            }
                            else
                            {
                                result = -1;
                                break;
                            }
                        }

                        if (result == 0)
                        {
                            // Reached only if every intermediate index was below its level's
                            // count.
                            Buffer.BlockCopy(data, address, var, 0, 4 * len);
                        }

                    }
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                // Not found yields a one-element array holding 0.
                var = new float[1];
                result = -1;
            }

            return result;
        }

        /// <summary>
        ///   Gets values of double variable from the variable declared in the binary data file.
        /// </summary>
        /// <param name="data">Binary data file as byte[].</param>
        /// <param name="vName">Variable Name to get value.</param>
        /// <param name="var">Output as double.</param>
        /// <param name="strIndex">Index string of array. Default value is "0".</param>
        /// <returns>Returns 0(success) or -1(fail).</returns>
        public int ReadVariable(byte[] data, string vName, out double var, string strIndex = "0")
        {
            int result = 0;
            // One-double staging array; BlockCopy needs an array destination.
            double[] vData = new double[1];
            var = 0;
            int depth;
            string[] vTree;
            this.GetVariableDepth(vName, out depth, out vTree);
            int[] indexNum;
            if (strIndex == "0")
            {
                indexNum = new int[depth];
                Array.Clear(indexNum, 0, indexNum.Length);
            }
            else
            {
                this.GetVariableIndex(strIndex, out indexNum);
            }

            if (ucmcs.DescendantsAndSelf(vName).Any() == true)
            {
                IEnumerable<XAttribute> attributes = ucmcs.DescendantsAndSelf(vName).FirstOrDefault().Attributes();
                int type = Convert.ToInt32(attributes.ElementAt(0).Value);

                // Type code 5 is the only one the double overloads accept.
                if (type == 5)
                {
                    int address = Convert.ToInt32(attributes.ElementAt(1).Value);
                    int indexSize = 0;
                    if (strIndex == "0")
                    {
                        // Eight bytes per double. BlockCopy copies bytes, so the offset needs no
                        // particular alignment.
                        Buffer.BlockCopy(data, address, vData, 0, 8);
                        var = vData[0];
                    }
                    else
                    {
                        // Includes the leaf level, as the other scalar accessors do; with strIndex
                        // "0-1", element 1 of the leaf is read at address plus one stride.
                        for (int i = 1; i < depth; i++)
                        {
                            attributes = ucmcs.DescendantsAndSelf(vTree[i]).FirstOrDefault().Attributes();
                            indexSize = Convert.ToInt32(attributes.ElementAt(2).Value);
                            if (indexNum[i] < indexSize)
                            {
                                indexSize = Convert.ToInt32(attributes.ElementAt(3).Value);
                                address = address + (indexNum[i] * indexSize);
                            }
                            else
                            {
                                result = -1;
                                break;
                            }
                        }

                        if (result == 0)
                        {
                            // Not reached after a bounds failure, so var stays 0 in that case.
                            Buffer.BlockCopy(data, address, vData, 0, 8);
                            var = vData[0];
                        }

                    }
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        ///   Gets values of double array from the variable declared in the binary data file.
        /// </summary>
        /// <param name="data">Binary data file as byte[].</param>
        /// <param name="vName">Variable Name to get value.</param>
        /// <param name="var">Output as double array.</param>
        /// <param name="strIndex">Index string of array. Default value is "0".</param>
        /// <returns>Returns 0(success) or -1(fail).</returns>
        public int ReadArray(byte[] data, string vName, out double[] var, string strIndex = "0")
        {
            int result = 0;
            int depth;
            string[] vTree;
            this.GetVariableDepth(vName, out depth, out vTree);
            int[] indexNum;
            if (strIndex == "0")
            {
                indexNum = new int[depth];
                Array.Clear(indexNum, 0, indexNum.Length);
            }
            else
            {
                this.GetVariableIndex(strIndex, out indexNum);
            }

            if (ucmcs.DescendantsAndSelf(vName).Any() == true)
            {
                IEnumerable<XAttribute> attributes = ucmcs.DescendantsAndSelf(vName).FirstOrDefault().Attributes();
                int type = Convert.ToInt32(attributes.ElementAt(0).Value);
                int len = Convert.ToInt32(attributes.ElementAt(2).Value);
                // Eight bytes per element: len 3 reads 24 bytes.
                var = new double[len];

                if (type == 5)
                {
                    int address = Convert.ToInt32(attributes.ElementAt(1).Value);
                    int indexSize = 0;

                    if (strIndex == "0")
                    {
                        // Reads the full 8 * len span from the base address; data must be at least
                        // address + 8 * len bytes long.
                        Buffer.BlockCopy(data, address, var, 0, 8 * len);
                    }
                    else
                    {
                        // Intermediate levels only; the leaf's extent is covered by len.
                        for (int i = 1; i < (depth - 1); i++)
                        {
                            attributes = ucmcs.DescendantsAndSelf(vTree[i]).FirstOrDefault().Attributes();
                            indexSize = Convert.ToInt32(attributes.ElementAt(2).Value);
                            if (indexNum[i] < indexSize)
                            {
                                indexSize = Convert.ToInt32(attributes.ElementAt(3).Value);
                                address = address + (indexNum[i] * indexSize);
                            }
                            else
                            {
                                result = -1;
                                break;
                            }
                        }

                        if (result == 0)
                        {
                            // Same span as the unindexed read, starting at the computed offset.
                            Buffer.BlockCopy(data, address, var, 0, 8 * len);
                        }

                    }
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                // Not found yields a one-element array holding 0.
                var = new double[1];
                result = -1;
            }

            return result;
        }

        /// <summary>
        ///   Sets a character array to the variable declared in the binary data file.
        /// </summary>
        /// <param name="data">Binary data file as byte[].</param>
        /// <param name="vName">Variable Name to set.</param>
        /// <param name="var">character array to set.</param>
        /// <param name="strIndex">Index string of array. Default value is "0".</param>
        /// <returns>Returns 0(success) or -1(fail).</returns>
        public int WriteArray(byte[] data, string vName, char[] var, string strIndex = "0")
        {
            int result = 0;
            int depth;
            string[] vTree;
            this.GetVariableDepth(vName, out depth, out vTree);
            int[] indexNum;
            if (strIndex == "0")
            {
                indexNum = new int[depth];
                Array.Clear(indexNum, 0, indexNum.Length);
            }
            else
            {
                this.GetVariableIndex(strIndex, out indexNum);
            }

            if (ucmcs.DescendantsAndSelf(vName).Any() == true)
            {
                IEnumerable<XAttribute> attributes = ucmcs.DescendantsAndSelf(vName).FirstOrDefault().Attributes();
                int type = Convert.ToInt32(attributes.ElementAt(0).Value);
                // The declared length in bytes is the capacity of the slot; input beyond it is cut
                // off.
                int len = Convert.ToInt32(attributes.ElementAt(2).Value);

                // Type code 6 is required, as for the char reader; other codes leave data
                // unchanged and return -1.
                if (type == 6)
                {
                    int address = Convert.ToInt32(attributes.ElementAt(1).Value);
                    int indexSize = 0;

                    if (strIndex == "0")
                    {
                        // Encoded as UTF-8, so a character outside ASCII takes more than one byte
                        // and counts against len in bytes, not in characters.
                        byte[] buffer = System.Text.Encoding.GetEncoding("UTF-8").GetBytes(var);
                        // Zeroes the whole slot before copying, so a shorter string leaves NUL
                        // padding rather than the tail of the previous value. With len 8 and "AB",
                        // the slot holds 'A', 'B' and then six zero bytes.
                        Array.Clear(data, address, len);
                        // Copies min(buffer.Length, len) bytes, so a 10-byte encoding written to
                        // an 8-byte slot keeps only its first 8 bytes.
                        if (buffer.Length < len)
                        {
                            Buffer.BlockCopy(buffer, 0, data, address, buffer.Length);
                        }
                        else
                        {
                            Buffer.BlockCopy(buffer, 0, data, address, len);
                        }
                    }
                    else
                    {
                        // Same intermediate-level walk as the array readers; nothing in data is
                        // touched unless every level is within bounds.
                        for (int i = 1; i < (depth - 1); i++)
                        {
                            attributes = ucmcs.DescendantsAndSelf(vTree[i]).FirstOrDefault().Attributes();
                            indexSize = Convert.ToInt32(attributes.ElementAt(2).Value);
                            if (indexNum[i] < indexSize)
                            {
                                indexSize = Convert.ToInt32(attributes.ElementAt(3).Value);
                                address = address + (indexNum[i] * indexSize);
                            }
                            else
                            {
                                result = -1;
                                break;
                            }
                        }

                        if (result == 0)
                        {
                            byte[] buffer = System.Text.Encoding.GetEncoding("UTF-8").GetBytes(var);
                            // Clears the slot at the computed offset, so padding applies equally
                            // to indexed writes.
                            Array.Clear(data, address, len);
                            // Truncates or pads exactly as the unindexed path does.
                            if (buffer.Length < len)
                            {
                                Buffer.BlockCopy(buffer, 0, data, address, buffer.Length);
                            }
                            else
                            {
                                Buffer.BlockCopy(buffer, 0, data, address, len);
                            }
                        }
                    }
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        ///   Sets a byte array to the variable declared in the binary data file.
        /// </summary>
        /// <param name="data">Binary data file as byte[].</param>
        /// <param name="vName">Variable Name to set.</param>
        /// <param name="var">byte array to set.</param>
        /// <param name="strIndex">Index string of array. Default value is "0".</param>
        /// <returns>Returns 0(success) or -1(fail).</returns>
        public int WriteArray(byte[] data, string vName, byte[] var, string strIndex = "0")
        {
            int result = 0;
            int depth;
            string[] vTree;
            this.GetVariableDepth(vName, out depth, out vTree);
            int[] indexNum;
            if (strIndex == "0")
            {
                indexNum = new int[depth];
                Array.Clear(indexNum, 0, indexNum.Length);
            }
            else
            {
                this.GetVariableIndex(strIndex, out indexNum);
            }

            if (ucmcs.DescendantsAndSelf(vName).Any() == true)
            {
                IEnumerable<XAttribute> attributes = ucmcs.DescendantsAndSelf(vName).FirstOrDefault().Attributes();
                int type = Convert.ToInt32(attributes.ElementAt(0).Value);
                // Used as the upper bound of bytes written; the slot is never grown.
                int len = Convert.ToInt32(attributes.ElementAt(2).Value);

                // Type code 6, shared with the char overload.
                if (type == 6)
                {
                    int address = Convert.ToInt32(attributes.ElementAt(1).Value);
                    int indexSize = 0;

                    if (strIndex == "0")
                    {
                        // There is no clearing step here. When var is shorter than len, the bytes
                        // after var.Length keep their old values, so writing 3 bytes into a 5-byte
                        // slot leaves the last 2 unchanged.
                        if (var.Length < len)
                        {
                            Buffer.BlockCopy(var, 0, data, address, var.Length);
                        }
                        else
                        {
                            Buffer.BlockCopy(var, 0, data, address, len);
                        }
                    }
                    else
                    {
                        // Intermediate levels only; the write goes to the selected record's copy
                        // of this byte array.
                        for (int i = 1; i < (depth - 1); i++)
                        {
                            attributes = ucmcs.DescendantsAndSelf(vTree[i]).FirstOrDefault().Attributes();
                            indexSize = Convert.ToInt32(attributes.ElementAt(2).Value);
                            if (indexNum[i] < indexSize)
                            {
                                indexSize = Convert.ToInt32(attributes.ElementAt(3).Value);
                                address = address + (indexNum[i] * indexSize);
                            }
                            else
                            {
                                result = -1;
                                break;
                            }
                        }

                        if (result == 0)
                        {
                            // Same truncation rule as the unindexed path: at most len bytes are
                            // written.
                            if (var.Length < len)
                            {
                                Buffer.BlockCopy(var, 0, data, address, var.Length);
                            }
                            else
                            {
                                Buffer.BlockCopy(var, 0, data, address, len);
                            }
                        }
                    }
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        ///   Sets an integer variable to the variable declared in the binary data file.
        /// </summary>
        /// <param name="data">Binary data file as byte[].</param>
        /// <param name="vName">Variable Name to set.</param>
        /// <param name="var">integer variable to set.</param>
        /// <param name="strIndex">Index string of array. Default value is "0".</param>
        /// <returns>Returns 0(success) or -1(fail).</returns>
        public int WriteVariable(byte[] data, string vName, int var, string strIndex = "0")
        {
            int result = 0;
            // One-int staging array that lets BlockCopy write the value's four raw bytes.
            int[] vData = new int[1];
            int depth;
            string[] vTree;
            this.GetVariableDepth(vName, out depth, out vTree);
            int[] indexNum;
            if (strIndex == "0")
            {
                indexNum = new int[depth];
                Array.Clear(indexNum, 0, indexNum.Length);
            }
            else
            {
                this.GetVariableIndex(strIndex, out indexNum);
            }

            if (ucmcs.DescendantsAndSelf(vName).Any() == true)
            {
                IEnumerable<XAttribute> attributes = ucmcs.DescendantsAndSelf(vName).FirstOrDefault().Attributes();
                int type = Convert.ToInt32(attributes.ElementAt(0).Value);

                // Only code 2 entries can be written as int; writing to a float or double entry
                // returns -1.
                if (type == 2)
                {
                    int address = Convert.ToInt32(attributes.ElementAt(1).Value);
                    int indexSize = 0;

                    if (strIndex == "0")
                    {
                        // Writes four bytes in native byte order, the mirror of the int reader.
                        vData[0] = var;
                        Buffer.BlockCopy(vData, 0, data, address, 4);
                    }
                    else
                    {
                        // Includes the leaf level, so an indexed scalar write lands on one element
                        // within the leaf's declared count.
                        for (int i = 1; i < depth; i++)
                        {
                            attributes = ucmcs.DescendantsAndSelf(vTree[i]).FirstOrDefault().Attributes();
                            indexSize = Convert.ToInt32(attributes.ElementAt(2).Value);
                            if (indexNum[i] < indexSize)
                            {
                                indexSize = Convert.ToInt32(attributes.ElementAt(3).Value);
                                address = address + (indexNum[i] * indexSize);
                            }
                            else
                            {
                                result = -1;
                                break;
                            }
                        }

                        if (result == 0)
                        {
                            // Only the four bytes at the computed offset change; the neighbouring
                            // elements are left as they were.
                            vData[0] = var;
                            Buffer.BlockCopy(vData, 0, data, address, 4);
                        }
                    }
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                // Unknown name: data is left unchanged.
                result = -1;
            }

            return result;
        }

        /// <summary>
        ///   Sets an integer array to the variable declared in the binary data file.
        /// </summary>
        /// <param name="data">Binary data file as byte[].</param>
        /// <param name="vName">Variable Name to set.</param>
        /// <param name="var">integer array to set.</param>
        /// <param name="strIndex">Index string of array. Default value is "0".</param>
        /// <returns>Returns 0(success) or -1(fail).</returns>
        public int WriteArray(byte[] data, string vName, int[] var, string strIndex = "0")
        {
            int result = 0;
            int depth;
            string[] vTree;
            this.GetVariableDepth(vName, out depth, out vTree);
            int[] indexNum;
            if (strIndex == "0")
            {
                indexNum = new int[depth];
                Array.Clear(indexNum, 0, indexNum.Length);
            }
            else
            {
                this.GetVariableIndex(strIndex, out indexNum);
            }

            if (ucmcs.DescendantsAndSelf(vName).Any() == true)
            {
                IEnumerable<XAttribute> attributes = ucmcs.DescendantsAndSelf(vName).FirstOrDefault().Attributes();
                int type = Convert.ToInt32(attributes.ElementAt(0).Value);
                // Element count of the slot; writes never exceed it.
                int len = Convert.ToInt32(attributes.ElementAt(2).Value);

                if (type == 2)
                {
                    int address = Convert.ToInt32(attributes.ElementAt(1).Value);
                    int indexSize = 0;

                    if (strIndex == "0")
                    {
                        // Writes 4 * min(var.Length, len) bytes. A 3-element array in a 5-element
                        // slot writes 12 bytes and leaves the last 8 untouched; a 7-element array
                        // writes only its first 5 elements.
                        if (var.Length < len)
                        {
                            Buffer.BlockCopy(var, 0, data, address, 4 * var.Length);
                        }
                        else
                        {
                            Buffer.BlockCopy(var, 0, data, address, 4 * len);
                        }
                    }
                    else
                    {
                        // Intermediate levels only; the leaf array is written from its start at
                        // the computed offset.
                        for (int i = 1; i < (depth - 1); i++)
                        {
                            attributes = ucmcs.DescendantsAndSelf(vTree[i]).FirstOrDefault().Attributes();
                            indexSize = Convert.ToInt32(attributes.ElementAt(2).Value);
                            if (indexNum[i] < indexSize)
                            {
                                indexSize = Convert.ToInt32(attributes.ElementAt(3).Value);
                                address = address + (indexNum[i] * indexSize);
                            }
                            else
                            {
                                result = -1;
                                break;
                            }
                        }

                        if (result == 0)
                        {
                            // Same shorter-or-truncate rule as the unindexed path.
                            if (var.Length < len)
                            {
                                Buffer.BlockCopy(var, 0, data, address, 4 * var.Length);
                            }
                            else
                            {
                                Buffer.BlockCopy(var, 0, data, address, 4 * len);
                            }
                        }

                    }
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        ///   Sets a float variable to the variable declared in the binary data file.
        /// </summary>
        /// <param name="data">Binary data file as byte[].</param>
        /// <param name="vName">Variable Name to set.</param>
        /// <param name="var">float variable to set.</param>
        /// <param name="strIndex">Index string of array. Default value is "0".</param>
        /// <returns>Returns 0(success) or -1(fail).</returns>
        public int WriteVariable(byte[] data, string vName, float var, string strIndex = "0")
        {
            int result = 0;
            // One-float staging array for the raw four-byte copy.
            float[] vData = new float[1];
            int depth;
            string[] vTree;
            this.GetVariableDepth(vName, out depth, out vTree);
            int[] indexNum;
            if (strIndex == "0")
            {
                indexNum = new int[depth];
                Array.Clear(indexNum, 0, indexNum.Length);
            }
            else
            {
                this.GetVariableIndex(strIndex, out indexNum);
            }

            if (ucmcs.DescendantsAndSelf(vName).Any() == true)
            {
                IEnumerable<XAttribute> attributes = ucmcs.DescendantsAndSelf(vName).FirstOrDefault().Attributes();
                int type = Convert.ToInt32(attributes.ElementAt(0).Value);

                // Code 4 is required; float bits are never written into an int or double slot.
                if (type == 4)
                {
                    int address = Convert.ToInt32(attributes.ElementAt(1).Value);
                    int indexSize = 0;

                    if (strIndex == "0")
                    {
                        // Stores the IEEE 754 bit pattern in native byte order, which the float
                        // reader reads back unchanged.
                        vData[0] = var;
                        Buffer.BlockCopy(vData, 0, data, address, 4);
                    }
                    else
                    {
                        // Includes the leaf level, so the last index picks one element of a
                        // counted float scalar.
                        for (int i = 1; i < depth; i++)
                        {
                            attributes = ucmcs.DescendantsAndSelf(vTree[i]).FirstOrDefault().Attributes();
                            indexSize = Convert.ToInt32(attributes.ElementAt(2).Value);
                            if (indexNum[i] < indexSize)
                            {
                                indexSize = Convert.ToInt32(attributes.ElementAt(3).Value);
                                address = address + (indexNum[i] * indexSize);
                            }
                            else
                            {
                                result = -1;
                                break;
                            }
                        }

                        if (result == 0)
                        {
                            // Written only when every level passed its bounds check.
                            vData[0] = var;
                            Buffer.BlockCopy(vData, 0, data, address, 4);
                        }
                    }
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        ///   Sets a float array to the variable declared in the binary data file.
        /// </summary>
        /// <param name="data">Binary data file as byte[].</param>
        /// <param name="vName">Variable Name to set.</param>
        /// <param name="var">float array to set.</param>
        /// <param name="strIndex">Index string of array. Default value is "0".</param>
        /// <returns>Returns 0(success) or -1(fail).</returns>
        public int WriteArray(byte[] data, string vName, float[] var, string strIndex = "0")
        {
            int result = 0;
            int depth;
            string[] vTree;
            this.GetVariableDepth(vName, out depth, out vTree);
            int[] indexNum;
            if (strIndex == "0")
            {
                indexNum = new int[depth];
                Array.Clear(indexNum, 0, indexNum.Length);
            }
            else
            {
                this.GetVariableIndex(strIndex, out indexNum);
            }

            if (ucmcs.DescendantsAndSelf(vName).Any() == true)
            {
                IEnumerable<XAttribute> attributes = ucmcs.DescendantsAndSelf(vName).FirstOrDefault().Attributes();
                int type = Convert.ToInt32(attributes.ElementAt(0).Value);
                // Element count of the slot; each element takes 4 bytes.
                int len = Convert.ToInt32(attributes.ElementAt(2).Value);

                if (type == 4)
                {
                    int address = Convert.ToInt32(attributes.ElementAt(1).Value);
                    int indexSize = 0;

                    if (strIndex == "0")
                    {
                        // Writes 4 * min(var.Length, len) bytes; elements past a short input keep
                        // their old values.
                        if (var.Length < len)
                        {
                            Buffer.BlockCopy(var, 0, data, address, 4 * var.Length);
                        }
                        else
                        {
                            Buffer.BlockCopy(var, 0, data, address, 4 * len);
                        }
                    }
                    else
                    {
                        // Skips vTree[0] and the leaf, as every array accessor does.
                        for (int i = 1; i < (depth - 1); i++)
                        {
                            attributes = ucmcs.DescendantsAndSelf(vTree[i]).FirstOrDefault().Attributes();
                            indexSize = Convert.ToInt32(attributes.ElementAt(2).Value);
                            if (indexNum[i] < indexSize)
                            {
                                indexSize = Convert.ToInt32(attributes.ElementAt(3).Value);
                                address = address + (indexNum[i] * indexSize);
                            }
                            else
                            {
                                result = -1;
                                break;
                            }
                        }

                        if (result == 0)
                        {
                            // Same partial-write and truncation rule as the unindexed path.
                            if (var.Length < len)
                            {
                                Buffer.BlockCopy(var, 0, data, address, 4 * var.Length);
                            }
                            else
                            {
                                Buffer.BlockCopy(var, 0, data, address, 4 * len);
                            }
                        }

                    }
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        ///   Sets a double variable to the variable declared in the binary data file.
        /// </summary>
        /// <param name="data">Binary data file as byte[].</param>
        /// <param name="vName">Variable Name to set.</param>
        /// <param name="var">double variable to set.</param>
        /// <param name="strIndex">Index string of array. Default value is "0".</param>
        /// <returns>Returns 0(success) or -1(fail).</returns>
        public int WriteVariable(byte[] data, string vName, double var, string strIndex = "0")
        {
            int result = 0;
            // One-double staging array for the eight-byte copy.
            double[] vData = new double[1];
            int depth;
            string[] vTree;
            this.GetVariableDepth(vName, out depth, out vTree);
            int[] indexNum;
            if (strIndex == "0")
            {
                indexNum = new int[depth];
                Array.Clear(indexNum, 0, indexNum.Length);
            }
            else
            {
                this.GetVariableIndex(strIndex, out indexNum);
            }

            if (ucmcs.DescendantsAndSelf(vName).Any() == true)
            {
                IEnumerable<XAttribute> attributes = ucmcs.DescendantsAndSelf(vName).FirstOrDefault().Attributes();
                int type = Convert.ToInt32(attributes.ElementAt(0).Value);

                // Code 5 is required for double writes.
                if (type == 5)
                {
                    int address = Convert.ToInt32(attributes.ElementAt(1).Value);
                    int indexSize = 0;

                    if (strIndex == "0")
                    {
                        vData[0] = var;
                        // Eight bytes in native byte order, read back unchanged by the double
                        // reader.
                        Buffer.BlockCopy(vData, 0, data, address, 8);
                    }
                    else
                    {
                        // Includes the leaf level, like the other scalar writers.
                        for (int i = 1; i < depth; i++)
                        {
                            attributes = ucmcs.DescendantsAndSelf(vTree[i]).FirstOrDefault().Attributes();
                            indexSize = Convert.ToInt32(attributes.ElementAt(2).Value);
                            if (indexNum[i] < indexSize)
                            {
                                indexSize = Convert.ToInt32(attributes.ElementAt(3).Value);
                                address = address + (indexNum[i] * indexSize);
                            }
                            else
                            {
                                result = -1;
                                break;
                            }
                        }

                        if (result == 0)
                        {
                            // Not reached after a bounds failure, so data stays unchanged in that
                            // case.
                            vData[0] = var;
                            Buffer.BlockCopy(vData, 0, data, address, 8);
                        }
                    }
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                result = -1;
            }

            return result;
        }
        /// <summary>
        ///   Sets a double array to the variable declared in the binary data file.
        /// </summary>
        /// <param name="data">Binary data file as byte[].</param>
        /// <param name="vName">Variable Name to set.</param>
        /// <param name="var">double array to set.</param>
        /// <param name="strIndex">Index string of array. Default value is "0".</param>
        /// <returns>Returns 0(success) or -1(fail).</returns>
        public int WriteArray(byte[] data, string vName, double[] var, string strIndex = "0")
        {
            int result = 0;
            int depth;
            string[] vTree;
            this.GetVariableDepth(vName, out depth, out vTree);
            int[] indexNum;
            if (strIndex == "0")
            {
                indexNum = new int[depth];
                Array.Clear(indexNum, 0, indexNum.Length);
            }
            else
            {
                this.GetVariableIndex(strIndex, out indexNum);
            }

            if (ucmcs.DescendantsAndSelf(vName).Any() == true)
            {
                IEnumerable<XAttribute> attributes = ucmcs.DescendantsAndSelf(vName).FirstOrDefault().Attributes();
                int type = Convert.ToInt32(attributes.ElementAt(0).Value);
                // Element count of the slot; each element takes 8 bytes.
                int len = Convert.ToInt32(attributes.ElementAt(2).Value);

                if (type == 5)
                {
                    int address = Convert.ToInt32(attributes.ElementAt(1).Value);
                    int indexSize = 0;

                    if (strIndex == "0")
                    {
                        // Writes 8 * min(var.Length, len) bytes. Two doubles into a slot of four
                        // write 16 bytes and leave the last 16 as they were.
                        if (var.Length < len)
                        {
                            Buffer.BlockCopy(var, 0, data, address, 8 * var.Length);
                        }
                        else
                        {
                            Buffer.BlockCopy(var, 0, data, address, 8 * len);
                        }
                    }
                    else
                    {
                        // Intermediate levels only; the leaf's extent is len.
                        for (int i = 1; i < (depth - 1); i++)
                        {
                            attributes = ucmcs.DescendantsAndSelf(vTree[i]).FirstOrDefault().Attributes();
                            indexSize = Convert.ToInt32(attributes.ElementAt(2).Value);
                            if (indexNum[i] < indexSize)
                            {
                                indexSize = Convert.ToInt32(attributes.ElementAt(3).Value);
                                address = address + (indexNum[i] * indexSize);
                            }
                            else
                            {
                                result = -1;
                                break;
                            }
                        }

                        if (result == 0)
                        {
                            // Same partial-write and truncation rule as the unindexed path.
                            if (var.Length < len)
                            {
                                Buffer.BlockCopy(var, 0, data, address, 8 * var.Length);
                            }
                            else
                            {
                                Buffer.BlockCopy(var, 0, data, address, 8 * len);
                            }
                        }
                    }
                }
                else
                {
                    result = -1;
                }
            }
            else
            {
                result = -1;
            }

            return result;
        }

        // variable name to element name, element depth
        private void GetVariableDepth(string vName, out int depth, out string[] cName)
        {
            // Source characters, scanned once from left to right.
            char[] charBuffer = vName.ToCharArray();
            // Same length as vName, so characters keep their original positions; unfilled slots
            // stay '\0' and are stripped when a prefix is taken.
            char[] bBuffer = new char[vName.Length];
            string str;
            int count = 0;
            // Room for ten levels, so a name with more than nine hyphens throws
            // IndexOutOfRangeException.
            cName = new string[10];

            for (int i = 0; i < vName.Length; i++)
            {
                if (charBuffer[i] == '-')
                {
                    // bBuffer holds everything before the current hyphen, including hyphens
                    // between earlier segments, so each entry is a full ancestor name such as
                    // "PMC-SYSTEM" rather than a lone segment.
                    str = new string(bBuffer);
                    cName[count] = str.Replace("\0", string.Empty);
                    // Puts the hyphen back, so later prefixes keep it as the separator between
                    // segments.
                    bBuffer[i] = '-';
                    count += 1;
                }
                else
                {
                    // Copies the character to the same index it has in vName, so the prefix grows
                    // in place.
                    bBuffer[i] = charBuffer[i];
                }
            }
            // The last entry is the full name; a name without hyphens gives depth 1 and vTree
            // {vName}.
            cName[count] = vName;

            // depth is the number of segments, one more than the number of hyphens.
            depth = count + 1;
        }

        private void GetVariableIndex(string strIndex, out int[] index)
        {
            // Source characters of the index string, such as "0-2-1".
            char[] charBuffer = strIndex.ToCharArray();
            // Ten-character scratch for one segment; a segment longer than ten characters throws
            // IndexOutOfRangeException.
            char[] bBuffer = new char[10];
            string str;

            int count = 0;
            // Start position of the current segment in strIndex, so i - tmp is the offset within
            // that segment.
            int tmp = 0;
            // Ten slots, matching the ten levels GetVariableDepth allows; slots past the parsed
            // count stay 0.
            index = new int[10];

            for (int i = 0; i < strIndex.Length; i++)
            {
                if (charBuffer[i] == '-')
                {
                    // Strips the unused NUL slots. An empty segment, as in "1--2", becomes "", and
                    // Convert.ToInt32 throws FormatException.
                    str = new string(bBuffer).Replace("\0", string.Empty);
                    index[count] = Convert.ToInt32(str);
                    tmp = i + 1;
                    count += 1;
                    // Cleared so a shorter next segment is not mixed with digits left from a
                    // longer one: after "12", a following "3" would otherwise read as "32".
                    Array.Clear(bBuffer, 0, bBuffer.Length);
                }
                else
                {
                    bBuffer[i - tmp] = charBuffer[i];
                }
            }
            // The last segment has no trailing hyphen, so it is converted here; "0-2-1" yields
            // index {0, 2, 1, 0, ...}.
            str = new string(bBuffer).Replace("\0", string.Empty);
            index[count] = Convert.ToInt32(str);
        }
    }
}
