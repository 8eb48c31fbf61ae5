/*
 * Packs mover motion requests into fixed-layout binary commands and passes each one to the shared
 * PMCXI connection for a blocking send-and-receive. Every method follows the same path inside
 * PMCXILock. It allocates a fresh Pmcxi.DataBuffer, writes 4-byte integer or float fields from
 * offset 8, and marshals any parameter structure into the pinned buffer after them. It then calls
 * SendAndReceivePMCCmd with a message ID and payload length, and reads a result code from
 * rcvBuffer offset 8 and a double travel time from offset 16. DataBuffer, DataBufPtr and rcvBuffer
 * all live on the shared PMCXI object, so the lock must cover the whole build, send and read
 * sequence.
 */
namespace IXTELIX
{
    using System;
    using System.Runtime.InteropServices;

    internal partial class AM4A
    {
        /// <summary>
        /// Shared connection object. Its lock, request buffer, pointer and reply buffer are reused
        /// by every call, so this class only touches them while holding PMCXILock.
        /// </summary>
        protected PMCXI Pmcxi;
        internal const int AMSLMAXBAYSPERSTATION = 30;
        private const int AMSLMAXREPLYBYTES = 0x10000;
        internal const int AMSLPERFMAXREPLYBYTES = 0x24018;
        internal const int AMSLMAXREPORTEDSTATIONS = 100;

        /// <summary>
        /// Binds the commands to the given connection. Several AM4A objects built on the same PMCXI
        /// all serialise through its one lock.
        /// </summary>
        public AM4A(PMCXI pmcxi)
        {
            this.Pmcxi = pmcxi;
        }

        /// <summary>
        /// Falls back to the process-wide PMCXI.PmcxiStatic instance, so every object made this way
        /// shares one connection and one lock.
        /// </summary>
        [Obsolete("Do not use. Constructor for backwards compatibility only")]
        public AM4A()
        {
            this.Pmcxi = PMCXI.PmcxiStatic;
        }

        /// <summary>
        /// Sends message 0xb08 with the header integers, the linear parameter structure and a
        /// corner radius. It returns the controller's reply code, or -1 when the exchange fails,
        /// and tTime receives the travel time from the reply. The default cornerRadius of 0.0 is
        /// still written into the message, so a corner radius is always sent.
        /// </summary>
        public int Move2PositionLinear(int cmdLabel, int wsID, int carID, int mode, int type, AM4ALinearParams minfo, out double tTime, double cornerRadius = 0.0)
        {
            // Starts at 0, but both branches inside the lock assign it before it is returned.
            int num = 0;
            int[] src = new int[1];
            double[] destinationArray = new double[1];
            // Set before the lock, so a failed exchange still leaves a defined travel time of 0.0.
            tTime = 0.0;
            // Held until the reply has been copied out. If it were released after the send,
            // another thread could replace DataBuffer or overwrite rcvBuffer before the values are
            // read.
            lock (this.Pmcxi.PMCXILock)
            {
                uint msgId = 0xb08;
                // Payload length excludes the 8 leading bytes, which this method never writes. It
                // is 40 bytes plus the structure, 8 more than in Move2PositionLinearCalib. For
                // example, a 40-byte structure gives an 80-byte payload and an 88-byte array.
                uint sizeofDataBuffer = 40 + ((uint) Marshal.SizeOf(minfo));
                uint dataBufferMaxReadBackSize = 20;
                byte[] buffer;
                // A new zero-filled array on every call means unwritten slots, such as bytes 28 to
                // 31 here, go out as zero instead of holding data from the previous command.
                this.Pmcxi.DataBuffer = new byte[((int) sizeofDataBuffer) + 8];
                // The integer fields go at fixed offsets 8, 12, 16, 20 and 24 as 4-byte values in
                // the host's byte order.
                buffer = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 8, buffer.Length);
                buffer = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 12, buffer.Length);
                buffer = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 0x10, buffer.Length);
                buffer = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 20, buffer.Length);
                buffer = BitConverter.GetBytes(type);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 0x18, buffer.Length);
                // Pinning stops the garbage collector from moving the array while a raw pointer
                // into it is in use. The handle has to be freed afterwards, or the array stays
                // pinned.
                GCHandle handle = GCHandle.Alloc(this.Pmcxi.DataBuffer, GCHandleType.Pinned);
                // Points at offset 32, where the parameter structure starts.
                this.Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement<byte>(this.Pmcxi.DataBuffer, 0x20);
                // Stored as an 8-byte double at fixed offset 80.
                buffer = BitConverter.GetBytes(cornerRadius);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 80, buffer.Length);
                // Copies minfo using its marshalling layout, so the wire format follows the
                // structure's declared field order and packing. Passing false means nothing
                // already at the pointer is freed first.
                Marshal.StructureToPtr(minfo, this.Pmcxi.DataBufPtr, false);
                // Passes the message ID, the payload length, and 20 as the most reply bytes to
                // read back. Every method here passes the two flags the same way.
                if (this.Pmcxi.SendAndReceivePMCCmd(msgId, sizeofDataBuffer, dataBufferMaxReadBackSize, false, true))
                {
                    // Reply layout is a 4-byte result code at offset 8 and an 8-byte double travel
                    // time at offset 16. They are read only when the exchange succeeded.
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 8, src, 0, 4);
                    num = src[0];
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 0x10, destinationArray, 0, 8);
                    tTime = destinationArray[0];
                }
                else
                {
                    // -1 reports a failed exchange, and tTime stays 0.0.
                    num = -1;
                }
                // Unpins the array. Both reply values have already been copied into locals, so
                // nothing needs the pin after this point.
                handle.Free();
            }
            return num;
        }

        /// <summary>
        /// Message 0xb52 carries four header integers and then the structure at offset 32. Bytes 24
        /// to 31 stay zero because no type field is written. The payload is 24 bytes plus the
        /// structure, so the array is exactly 32 bytes plus the structure.
        /// </summary>
        public int Move2PositionXYRz(int cmdLabel, int wsID, int carID, int mode, AM4AXYRzParams minfo, out double tTime)
        {
            int num = 0;
            int[] src = new int[1];
            double[] destinationArray = new double[1];
            tTime = 0.0;
            lock (this.Pmcxi.PMCXILock)
            {
                uint msgId = 0xb52;
                uint sizeofDataBuffer = 0x18 + ((uint) Marshal.SizeOf(minfo));
                uint dataBufferMaxReadBackSize = 20;
                byte[] buffer;
                this.Pmcxi.DataBuffer = new byte[(int) (sizeofDataBuffer + 8)];
                buffer = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 8, buffer.Length);
                buffer = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 12, buffer.Length);
                buffer = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 0x10, buffer.Length);
                buffer = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 20, buffer.Length);
                GCHandle handle = GCHandle.Alloc(this.Pmcxi.DataBuffer, GCHandleType.Pinned);
                this.Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement<byte>(this.Pmcxi.DataBuffer, 0x20);
                Marshal.StructureToPtr(minfo, this.Pmcxi.DataBufPtr, false);
                if (this.Pmcxi.SendAndReceivePMCCmd(msgId, sizeofDataBuffer, dataBufferMaxReadBackSize, false, true))
                {
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 8, src, 0, 4);
                    num = src[0];
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 0x10, destinationArray, 0, 8);
                    tTime = destinationArray[0];
                }
                else
                {
                    num = -1;
                }
                handle.Free();
            }
            return num;
        }

        /// <summary>
        /// Same fields as Move2PositionLinear, but sent as message 0xb2b with no corner radius. The
        /// structure sits at offset 40 instead of 32, so bytes 28 to 39 go out as zero. The 32-byte
        /// base plus the structure, plus the 8 leading bytes, gives an array that ends exactly
        /// where the structure ends.
        /// </summary>
        public int Move2PositionLinearCalib(int cmdLabel, int wsID, int carID, int mode, int type, AM4ALinearParams minfo, out double tTime)
        {
            int num = 0;
            int[] src = new int[1];
            double[] destinationArray = new double[1];
            tTime = 0.0;
            lock (this.Pmcxi.PMCXILock)
            {
                uint msgId = 0xb2b;
                uint sizeofDataBuffer = 0x20 + ((uint) Marshal.SizeOf(minfo));
                uint dataBufferMaxReadBackSize = 20;
                byte[] buffer;
                this.Pmcxi.DataBuffer = new byte[(int) (sizeofDataBuffer + 8)];
                buffer = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 8, buffer.Length);
                buffer = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 12, buffer.Length);
                buffer = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 0x10, buffer.Length);
                buffer = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 20, buffer.Length);
                buffer = BitConverter.GetBytes(type);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 0x18, buffer.Length);
                GCHandle handle = GCHandle.Alloc(this.Pmcxi.DataBuffer, GCHandleType.Pinned);
                // Offset 40 here, not 32 as in the other structure-based moves. It must agree with
                // the 32-byte base used in the payload length.
                this.Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement<byte>(this.Pmcxi.DataBuffer, 40);
                Marshal.StructureToPtr(minfo, this.Pmcxi.DataBufPtr, false);
                if (this.Pmcxi.SendAndReceivePMCCmd(msgId, sizeofDataBuffer, dataBufferMaxReadBackSize, false, true))
                {
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 8, src, 0, 4);
                    num = src[0];
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 0x10, destinationArray, 0, 8);
                    tTime = destinationArray[0];
                }
                else
                {
                    num = -1;
                }
                handle.Free();
            }
            return num;
        }

        /// <summary>
        /// Message 0xb38 takes no mode or type argument. Its header integers are followed by the
        /// structure at offset 32, and the payload is 24 bytes plus the structure.
        /// </summary>
        public int Move2PositionLinearComp(int cmdLabel, int wsID, int carID, AM4ALinearParams minfo, out double tTime)
        {
            int num = 0;
            int[] src = new int[1];
            double[] destinationArray = new double[1];
            tTime = 0.0;
            lock (this.Pmcxi.PMCXILock)
            {
                uint msgId = 0xb38;
                uint sizeofDataBuffer = 0x18 + ((uint) Marshal.SizeOf(minfo));
                uint dataBufferMaxReadBackSize = 20;
                byte[] buffer;
                this.Pmcxi.DataBuffer = new byte[(int) (sizeofDataBuffer + 8)];
                buffer = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 8, buffer.Length);
                buffer = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 12, buffer.Length);
                buffer = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 0x10, buffer.Length);
                buffer = BitConverter.GetBytes(0);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 20, buffer.Length);
                buffer = BitConverter.GetBytes(0);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 0x18, buffer.Length);
                GCHandle handle = GCHandle.Alloc(this.Pmcxi.DataBuffer, GCHandleType.Pinned);
                this.Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement<byte>(this.Pmcxi.DataBuffer, 0x20);
                Marshal.StructureToPtr(minfo, this.Pmcxi.DataBufPtr, false);
                if (this.Pmcxi.SendAndReceivePMCCmd(msgId, sizeofDataBuffer, dataBufferMaxReadBackSize, false, true))
                {
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 8, src, 0, 4);
                    num = src[0];
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 0x10, destinationArray, 0, 8);
                    tTime = destinationArray[0];
                }
                else
                {
                    num = -1;
                }
                handle.Free();
            }
            return num;
        }

        /// <summary>
        /// Message 0xb2c for single-axis moves. The optional pri value fills the fifth integer slot
        /// at offset 24, and its default of 0 is still sent.
        /// </summary>
        public int LinearSingleAxesMotion(int cmdLabel, int wsID, int xbotID, int mode, AM4AAxisP2PParams minfo, out double tTime, int pri = 0)
        {
            int num = 0;
            int[] src = new int[1];
            double[] destinationArray = new double[1];
            tTime = 0.0;
            lock (this.Pmcxi.PMCXILock)
            {
                uint msgId = 0xb2c;
                uint sizeofDataBuffer = 0x18 + ((uint) Marshal.SizeOf(minfo));
                uint dataBufferMaxReadBackSize = 20;
                byte[] buffer;
                this.Pmcxi.DataBuffer = new byte[(int) (sizeofDataBuffer + 8)];
                buffer = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 8, buffer.Length);
                buffer = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 12, buffer.Length);
                buffer = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 0x10, buffer.Length);
                buffer = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 20, buffer.Length);
                buffer = BitConverter.GetBytes(pri);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 0x18, buffer.Length);
                GCHandle handle = GCHandle.Alloc(this.Pmcxi.DataBuffer, GCHandleType.Pinned);
                this.Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement<byte>(this.Pmcxi.DataBuffer, 0x20);
                Marshal.StructureToPtr(minfo, this.Pmcxi.DataBufPtr, false);
                if (this.Pmcxi.SendAndReceivePMCCmd(msgId, sizeofDataBuffer, dataBufferMaxReadBackSize, false, true))
                {
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 8, src, 0, 4);
                    num = src[0];
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 0x10, destinationArray, 0, 8);
                    tTime = destinationArray[0];
                }
                else
                {
                    num = -1;
                }
                handle.Free();
            }
            return num;
        }

        /// <summary>
        /// Message 0xb4f carries a single-axis move and a trigger structure, marshalled back to
        /// back into one message. It allows a longer reply of up to 24 bytes, but like the others
        /// it only takes the code at offset 8 and the time at offset 16.
        /// </summary>
        public int MoveUntil(int cmdLabel, int wsID, int xbotID, int mode, AM4AAxisP2PParams minfo, AM4ATrigEventParams trigger, out double tTime, int pri = 0)
        {
            int num = 0;
            int[] src = new int[1];
            double[] destinationArray = new double[1];
            tTime = 0.0;
            lock (this.Pmcxi.PMCXILock)
            {
                uint msgId = 0xb4f;
                uint sizeofDataBuffer = 0x18 + ((uint) (Marshal.SizeOf(minfo) + Marshal.SizeOf(trigger)));
                uint dataBufferMaxReadBackSize = 0x18;
                byte[] buffer;
                // Running write offset. Unlike the other methods, every field position here comes
                // from advancing this value, so inserting a field shifts everything after it.
                int startIndex = 8;
                this.Pmcxi.DataBuffer = new byte[(int) (sizeofDataBuffer + 8)];
                buffer = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, startIndex, buffer.Length);
                startIndex += 4;
                buffer = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, startIndex, buffer.Length);
                startIndex += 4;
                buffer = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, startIndex, buffer.Length);
                startIndex += 4;
                buffer = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, startIndex, buffer.Length);
                startIndex += 4;
                buffer = BitConverter.GetBytes(pri);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, startIndex, buffer.Length);
                startIndex += 4;
                // An explicit zero at offset 28 keeps the first structure starting at 32, which
                // matches the 24-byte base in the payload length.
                buffer = BitConverter.GetBytes(0);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, startIndex, buffer.Length);
                startIndex += 4;
                GCHandle handle = GCHandle.Alloc(this.Pmcxi.DataBuffer, GCHandleType.Pinned);
                this.Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement<byte>(this.Pmcxi.DataBuffer, startIndex);
                Marshal.StructureToPtr(minfo, this.Pmcxi.DataBufPtr, false);
                // The trigger follows directly after minfo. If minfo were 40 bytes, the trigger
                // would start at offset 72 and the array would end at 72 plus the trigger's size.
                startIndex += Marshal.SizeOf(minfo);
                // Points into the same pinned array, so the handle taken earlier also covers this
                // second pointer.
                this.Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement<byte>(this.Pmcxi.DataBuffer, startIndex);
                Marshal.StructureToPtr(trigger, this.Pmcxi.DataBufPtr, false);
                if (this.Pmcxi.SendAndReceivePMCCmd(msgId, sizeofDataBuffer, dataBufferMaxReadBackSize, false, true))
                {
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 8, src, 0, 4);
                    num = src[0];
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 0x10, destinationArray, 0, 8);
                    tTime = destinationArray[0];
                }
                else
                {
                    num = -1;
                }
                handle.Free();
            }
            return num;
        }

        /// <summary>
        /// Same layout as LinearSingleAxesMotion, with pri at 24 and the structure at 32. The only
        /// difference is message 0xb3f.
        /// </summary>
        public int LinearSingleAxesMotionCompensated(int cmdLabel, int wsID, int xbotID, int mode, AM4AAxisP2PParams minfo, out double tTime, int pri = 0)
        {
            int num = 0;
            int[] src = new int[1];
            double[] destinationArray = new double[1];
            tTime = 0.0;
            lock (this.Pmcxi.PMCXILock)
            {
                uint msgId = 0xb3f;
                uint sizeofDataBuffer = 0x18 + ((uint) Marshal.SizeOf(minfo));
                uint dataBufferMaxReadBackSize = 20;
                byte[] buffer;
                this.Pmcxi.DataBuffer = new byte[(int) (sizeofDataBuffer + 8)];
                buffer = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 8, buffer.Length);
                buffer = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 12, buffer.Length);
                buffer = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 0x10, buffer.Length);
                buffer = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 20, buffer.Length);
                buffer = BitConverter.GetBytes(pri);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 0x18, buffer.Length);
                GCHandle handle = GCHandle.Alloc(this.Pmcxi.DataBuffer, GCHandleType.Pinned);
                this.Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement<byte>(this.Pmcxi.DataBuffer, 0x20);
                Marshal.StructureToPtr(minfo, this.Pmcxi.DataBufPtr, false);
                if (this.Pmcxi.SendAndReceivePMCCmd(msgId, sizeofDataBuffer, dataBufferMaxReadBackSize, false, true))
                {
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 8, src, 0, 4);
                    num = src[0];
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 0x10, destinationArray, 0, 8);
                    tTime = destinationArray[0];
                }
                else
                {
                    num = -1;
                }
                handle.Free();
            }
            return num;
        }

        /// <summary>
        /// Message 0xb09. RMode fills the slot at offset 24, and the short-axis structure starts at
        /// 32.
        /// </summary>
        public int ShortAxisMotion(int cmdLabel, int wsID, int carID, int mode, int RMode, AM4AShortAxisParams mInfo, out double tTime)
        {
            int num = 0;
            int[] src = new int[1];
            double[] destinationArray = new double[1];
            tTime = 0.0;
            lock (this.Pmcxi.PMCXILock)
            {
                uint msgId = 0xb09;
                uint sizeofDataBuffer = 0x18 + ((uint) Marshal.SizeOf(mInfo));
                uint dataBufferMaxReadBackSize = 20;
                byte[] buffer;
                this.Pmcxi.DataBuffer = new byte[(int) (sizeofDataBuffer + 8)];
                buffer = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 8, buffer.Length);
                buffer = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 12, buffer.Length);
                buffer = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 0x10, buffer.Length);
                buffer = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 20, buffer.Length);
                buffer = BitConverter.GetBytes(RMode);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 0x18, buffer.Length);
                GCHandle handle = GCHandle.Alloc(this.Pmcxi.DataBuffer, GCHandleType.Pinned);
                this.Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement<byte>(this.Pmcxi.DataBuffer, 0x20);
                Marshal.StructureToPtr(mInfo, this.Pmcxi.DataBufPtr, false);
                if (this.Pmcxi.SendAndReceivePMCCmd(msgId, sizeofDataBuffer, dataBufferMaxReadBackSize, false, true))
                {
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 8, src, 0, 4);
                    num = src[0];
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 0x10, destinationArray, 0, 8);
                    tTime = destinationArray[0];
                }
                else
                {
                    num = -1;
                }
                handle.Free();
            }
            return num;
        }

        /// <summary>
        /// Message 0xb33 is built only from scalars, so no structure is marshalled and nothing is
        /// pinned. The floats mvel, macc and targRz go at 24, 28 and 32 as 4-byte singles, and
        /// bytes 36 to 39 stay zero. bMode and mMode take offsets 40 and 44.
        /// </summary>
        public int RotaryMotionP2P(int cmdLabel, int wsID, int xbotID, int wMode, float mvel, float macc, float targRz, int bMode, out double tTime, int mMode = 0)
        {
            int num = 0;
            int[] src = new int[1];
            double[] destinationArray = new double[1];
            tTime = 0.0;
            lock (this.Pmcxi.PMCXILock)
            {
                uint msgId = 0xb33;
                // Fixed payload. The last field written, mMode at 44, ends at byte 48, which is
                // exactly the array's length of 40 plus 8.
                uint sizeofDataBuffer = 40;
                uint dataBufferMaxReadBackSize = 20;
                // No GCHandle is needed because BitConverter and Buffer.BlockCopy write into the
                // managed array directly, with no raw pointer.
                this.Pmcxi.DataBuffer = new byte[((int) sizeofDataBuffer) + 8];
                byte[] bytes = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(bytes, 0, this.Pmcxi.DataBuffer, 8, bytes.Length);
                bytes = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(bytes, 0, this.Pmcxi.DataBuffer, 12, bytes.Length);
                bytes = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(bytes, 0, this.Pmcxi.DataBuffer, 0x10, bytes.Length);
                bytes = BitConverter.GetBytes(wMode);
                Buffer.BlockCopy(bytes, 0, this.Pmcxi.DataBuffer, 20, bytes.Length);
                bytes = BitConverter.GetBytes(mvel);
                Buffer.BlockCopy(bytes, 0, this.Pmcxi.DataBuffer, 0x18, bytes.Length);
                bytes = BitConverter.GetBytes(macc);
                Buffer.BlockCopy(bytes, 0, this.Pmcxi.DataBuffer, 0x1c, bytes.Length);
                bytes = BitConverter.GetBytes(targRz);
                Buffer.BlockCopy(bytes, 0, this.Pmcxi.DataBuffer, 0x20, bytes.Length);
                bytes = BitConverter.GetBytes(bMode);
                Buffer.BlockCopy(bytes, 0, this.Pmcxi.DataBuffer, 40, bytes.Length);
                bytes = BitConverter.GetBytes(mMode);
                Buffer.BlockCopy(bytes, 0, this.Pmcxi.DataBuffer, 0x2c, bytes.Length);
                if (this.Pmcxi.SendAndReceivePMCCmd(msgId, sizeofDataBuffer, dataBufferMaxReadBackSize, false, true))
                {
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 8, src, 0, 4);
                    num = src[0];
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 0x10, destinationArray, 0, 8);
                    tTime = destinationArray[0];
                }
                else
                {
                    num = -1;
                }
            }
            return num;
        }

        /// <summary>
        /// Message 0xb34 is scalar-only like RotaryMotionP2P, but has no mode at offset 20. vel,
        /// macc, duration and targRz fill bytes 20 to 35, and bytes 36 to 39 stay zero. bMode is at
        /// 40, and bytes 44 to 47 go out as zero.
        /// </summary>
        public int RotaryMotionSpin(int cmdLabel, int wsID, int xbotID, float vel, float macc, float duration, float targRz, int bMode, out double tTime)
        {
            int num = 0;
            int[] src = new int[1];
            double[] destinationArray = new double[1];
            tTime = 0.0;
            lock (this.Pmcxi.PMCXILock)
            {
                uint msgId = 0xb34;
                uint sizeofDataBuffer = 40;
                uint dataBufferMaxReadBackSize = 20;
                this.Pmcxi.DataBuffer = new byte[((int) sizeofDataBuffer) + 8];
                byte[] bytes = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(bytes, 0, this.Pmcxi.DataBuffer, 8, bytes.Length);
                bytes = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(bytes, 0, this.Pmcxi.DataBuffer, 12, bytes.Length);
                bytes = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(bytes, 0, this.Pmcxi.DataBuffer, 0x10, bytes.Length);
                bytes = BitConverter.GetBytes(vel);
                Buffer.BlockCopy(bytes, 0, this.Pmcxi.DataBuffer, 20, bytes.Length);
                bytes = BitConverter.GetBytes(macc);
                Buffer.BlockCopy(bytes, 0, this.Pmcxi.DataBuffer, 0x18, bytes.Length);
                bytes = BitConverter.GetBytes(duration);
                Buffer.BlockCopy(bytes, 0, this.Pmcxi.DataBuffer, 0x1c, bytes.Length);
                bytes = BitConverter.GetBytes(targRz);
                Buffer.BlockCopy(bytes, 0, this.Pmcxi.DataBuffer, 0x20, bytes.Length);
                bytes = BitConverter.GetBytes(bMode);
                Buffer.BlockCopy(bytes, 0, this.Pmcxi.DataBuffer, 40, bytes.Length);
                if (this.Pmcxi.SendAndReceivePMCCmd(msgId, sizeofDataBuffer, dataBufferMaxReadBackSize, false, true))
                {
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 8, src, 0, 4);
                    num = src[0];
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 0x10, destinationArray, 0, 8);
                    tTime = destinationArray[0];
                }
                else
                {
                    num = -1;
                }
            }
            return num;
        }

        /// <summary>
        /// Message 0xb0a has only three header integers, so the circle structure starts earlier, at
        /// offset 24, and the payload is 16 bytes plus its size.
        /// </summary>
        public int Move2PositionArc(int cmdLabel, int wsID, int carID, AM4ACircleParams cparams, out double tTime)
        {
            int num = 0;
            int[] src = new int[1];
            double[] destinationArray = new double[1];
            tTime = 0.0;
            lock (this.Pmcxi.PMCXILock)
            {
                uint msgId = 0xb0a;
                uint sizeofDataBuffer = 0x10 + ((uint) Marshal.SizeOf(cparams));
                uint dataBufferMaxReadBackSize = 20;
                byte[] buffer;
                this.Pmcxi.DataBuffer = new byte[(int) (sizeofDataBuffer + 8)];
                buffer = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 8, buffer.Length);
                buffer = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 12, buffer.Length);
                buffer = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 0x10, buffer.Length);
                GCHandle handle = GCHandle.Alloc(this.Pmcxi.DataBuffer, GCHandleType.Pinned);
                // 24 must equal the 16-byte base of the payload length plus the 8 leading bytes.
                // Changing one without the other would cut off or misplace the end of the
                // structure.
                this.Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement<byte>(this.Pmcxi.DataBuffer, 24);
                Marshal.StructureToPtr(cparams, this.Pmcxi.DataBufPtr, false);
                if (this.Pmcxi.SendAndReceivePMCCmd(msgId, sizeofDataBuffer, dataBufferMaxReadBackSize, false, true))
                {
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 8, src, 0, 4);
                    num = src[0];
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 0x10, destinationArray, 0, 8);
                    tTime = destinationArray[0];
                }
                else
                {
                    num = -1;
                }
                handle.Free();
            }
            return num;
        }

        /// <summary>
        /// Uses the same three-integer header and offset-24 structure as Move2PositionArc, sent as
        /// message 0xb31 with the ellipse parameters.
        /// </summary>
        public int Move2PositionEllipse(int cmdLabel, int wsID, int carID, AM4AEllipseParams eparams, out double tTime)
        {
            int num = 0;
            int[] src = new int[1];
            double[] destinationArray = new double[1];
            tTime = 0.0;
            lock (this.Pmcxi.PMCXILock)
            {
                uint msgId = 0xb31;
                uint sizeofDataBuffer = 0x10 + ((uint) Marshal.SizeOf(eparams));
                uint dataBufferMaxReadBackSize = 20;
                byte[] buffer;
                this.Pmcxi.DataBuffer = new byte[(int) (sizeofDataBuffer + 8)];
                buffer = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 8, buffer.Length);
                buffer = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 12, buffer.Length);
                buffer = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(buffer, 0, this.Pmcxi.DataBuffer, 0x10, buffer.Length);
                GCHandle handle = GCHandle.Alloc(this.Pmcxi.DataBuffer, GCHandleType.Pinned);
                this.Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement<byte>(this.Pmcxi.DataBuffer, 0x18);
                Marshal.StructureToPtr(eparams, this.Pmcxi.DataBufPtr, false);
                if (this.Pmcxi.SendAndReceivePMCCmd(msgId, sizeofDataBuffer, dataBufferMaxReadBackSize, false, true))
                {
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 8, src, 0, 4);
                    num = src[0];
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 0x10, destinationArray, 0, 8);
                    tTime = destinationArray[0];
                }
                else
                {
                    num = -1;
                }
                handle.Free();
            }
            return num;
        }
    }
}
