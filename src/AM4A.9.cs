/*
 * Packs motion, stop and trajectory requests into byte frames and exchanges them with a controller
 * through a shared PMCXI object. Each method holds PMCXI.PMCXILock while it replaces
 * PMCXI.DataBuffer with a fresh zeroed array, writes integer or float fields at fixed byte offsets
 * from byte 8, and marshals any parameter structure into the same array through a pinned pointer.
 * It then calls SendAndReceivePMCCmd with a command number, payload size and send offset. On
 * success it copies a status int at reply byte 8, and for motion commands a double at byte 16, out
 * of PMCXI.rcvBuffer; on failure it returns -1.
 */
using System;
using System.Runtime.InteropServices;

namespace IXTELIX
{
    class AM4A
    {
        /// <summary>
        /// The connection whose lock, DataBuffer, DataBufPtr, rcvBuffer and send routine every
        /// method uses. These buffers are fields of this shared instance, so every caller that uses
        /// the same PMCXI writes into the same buffers.
        /// </summary>
        protected PMCXI Pmcxi;
        public AM4A(PMCXI pmcxi)
        {
            // No check is made here, so a null argument only surfaces later as a
            // NullReferenceException at the first lock statement.
            Pmcxi = pmcxi;
        }

        [Obsolete("Do not use. Constructor for backwards compatibility only")]
        public AM4A()
        {
            // Falls back to the static PMCXI instance, so every AM4A built this way shares one
            // connection, one lock and one set of buffers.
            Pmcxi = PMCXI.PmcxiStatic;
        }

        /// <summary>
        /// Frame: cmdLabel, wsID, carID, mode and type as 32-bit ints at bytes 8, 12, 16, 20 and
        /// 24, bytes 28–31 zero, the AM4ALinearParams structure from byte 32, and cornerRadius as a
        /// double at byte 80. The array is 8 bytes longer than the payload size, so the payload
        /// count covers bytes 8 onward. Returns the reply status, or -1 when the exchange fails.
        /// </summary>
        public int Move2PositionLinear(int cmdLabel, int wsID, int carID, int mode, int type, AM4ALinearParams minfo, out double tTime, double cornerRadius = 0.0)
        {
            int res = 0;
            // Command number handed to SendAndReceivePMCCmd; each method here uses a different
            // one.
            UInt32 acceptedcommand = 2824;
            UInt32 pmccmdsize = (UInt32)(40 + Marshal.SizeOf(minfo));
            UInt32 pmcsndofst = 20;
            int[] arr = new int[1];
            double[] time = new double[1];
            // The out value is set before the lock so that callers get 0.0 rather than an
            // undefined value when the exchange fails.
            tTime = 0.0;
            // The whole sequence runs under the lock, from allocating the buffer to reading
            // rcvBuffer. Without it another thread could replace DataBuffer or overwrite rcvBuffer
            // between this call's send and its read.
            lock (Pmcxi.PMCXILock)
            {
                // A new array per call matches the length to the structure size and leaves every
                // byte not written below as zero.
                Pmcxi.DataBuffer = new byte[pmccmdsize + 8];
                // BitConverter emits the machine's native byte order, so the field encoding
                // follows the host's endianness.
                byte[] temp = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);
                temp = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length);
                temp = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 16, temp.Length);
                temp = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 20, temp.Length);
                temp = BitConverter.GetBytes(type);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 24, temp.Length);

                // Pinning stops the garbage collector from moving the array while the raw pointer
                // computed next is used by StructureToPtr. The handle must be freed after the
                // exchange, or the array stays pinned.
                GCHandle datahandle = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 32);
                // The array holds 48 plus the structure size bytes, so this 8-byte write at 80
                // needs a structure of at least 40 bytes. The value survives the marshalling below
                // only if the structure is at most 48 bytes. For example, a 48-byte structure
                // gives a 96-byte array with the double in bytes 80–87.
                temp = BitConverter.GetBytes(cornerRadius);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 80, temp.Length);
                // fDeleteOld is false because the target is a freshly zeroed array, not an earlier
                // marshalled copy whose nested allocations would need releasing.
                Marshal.StructureToPtr(minfo, Pmcxi.DataBufPtr, false); // local buffer contains the PTP parameters Structure


                // Every method passes send offset 20, except MoveUntil, and the same two flags,
                // false and true.
                if (Pmcxi.SendAndReceivePMCCmd(acceptedcommand, pmccmdsize, pmcsndofst, false, true))
                {
                    // Buffer.BlockCopy only copies into arrays, which is why the status and time
                    // go through one-element arrays before being read back as values.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, arr, 0, sizeof(Int32));
                    res = arr[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, time, 0, sizeof(double));
                    tTime = time[0];
                }
                else
                    res = -1;
                // Released only after the reply is read, once StructureToPtr no longer needs the
                // pointer.
                datahandle.Free();
            }
            return res;
        }

        /// <summary>
        /// Same exchange as Move2PositionLinear, with another command number and no corner radius.
        /// The structure starts at byte 40, leaving bytes 28–39 zero. Payload 32 plus structure
        /// size, plus the 8 leading bytes, equals 40 plus structure size, so the array ends exactly
        /// where the structure does.
        /// </summary>
        public int Move2PositionLinearCalib(int cmdLabel, int wsID, int carID, int mode, int type, AM4ALinearParams minfo, out double tTime)
        {
            int res = 0;
            UInt32 acceptedcommand = 2859;
            UInt32 pmccmdsize = (UInt32)(32 + Marshal.SizeOf(minfo));
            UInt32 pmcsndofst = 20;
            int[] arr = new int[1];
            double[] time = new double[1];
            // Set before the lock so a failed exchange reports 0.
            tTime = 0;
            lock (Pmcxi.PMCXILock)
            {
                Pmcxi.DataBuffer = new byte[pmccmdsize + 8];
                byte[] temp = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);
                temp = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length);
                temp = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 16, temp.Length);
                temp = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 20, temp.Length);
                temp = BitConverter.GetBytes(type);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 24, temp.Length);

                GCHandle datahandle = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                // Offset 40 here, not 32 as in the other linear moves; the array length is
                // computed to match this position.
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 40);


                Marshal.StructureToPtr(minfo, Pmcxi.DataBufPtr, false); // local buffer contains the PTP parameters Structure


                if (Pmcxi.SendAndReceivePMCCmd(acceptedcommand, pmccmdsize, pmcsndofst, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, arr, 0, sizeof(Int32));
                    res = arr[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, time, 0, sizeof(double));
                    tTime = time[0];
                }
                else
                    res = -1;
                datahandle.Free();
            }
            return res;
        }

        /// <summary>
        /// Takes no mode or type. Zeros go into those slots, which in a fresh array only makes the
        /// layout explicit. Payload 24 plus structure size gives an array of 32 plus structure
        /// size, ending exactly at the end of the structure marshalled from byte 32.
        /// </summary>
        public int Move2PositionLinearComp(int cmdLabel, int wsID, int carID, AM4ALinearParams minfo, out double tTime)
        {
            int res = 0;
            UInt32 acceptedcommand = 2872;
            UInt32 pmccmdsize = (UInt32)(24 + Marshal.SizeOf(minfo));
            UInt32 pmcsndofst = 20;
            int[] arr = new int[1];
            double[] time = new double[1];
            tTime = 0.0;
            lock (Pmcxi.PMCXILock)
            {
                Pmcxi.DataBuffer = new byte[pmccmdsize + 8];
                byte[] temp = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);   // cmdlab
                temp = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length);  // ws
                temp = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 16, temp.Length);  // car
                temp = BitConverter.GetBytes(0);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 20, temp.Length);  // mode
                temp = BitConverter.GetBytes(0);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 24, temp.Length);  // type

                GCHandle datahandle = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 32);


                Marshal.StructureToPtr(minfo, Pmcxi.DataBufPtr, false); // local buffer contains the PTP parameters Structure


                if (Pmcxi.SendAndReceivePMCCmd(acceptedcommand, pmccmdsize, pmcsndofst, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, arr, 0, sizeof(Int32));
                    res = arr[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, time, 0, sizeof(double));
                    tTime = time[0];
                }
                else
                    res = -1;
                datahandle.Free();
            }
            return res;
        }

        /// <summary>
        /// Header as in the linear moves, with xbotID in the third slot and pri, default 0, at byte
        /// 24. An AM4AAxisP2PParams structure follows at byte 32, and the 32-plus-size array fits
        /// it exactly.
        /// </summary>
        public int LinearSingleAxesMotion(int cmdLabel, int wsID, int xbotID, int mode, AM4AAxisP2PParams minfo, out double tTime, int pri = 0)
        {
            int res = 0;
            UInt32 acceptedcommand = 2860;
            UInt32 pmccmdsize = (UInt32)(24 + Marshal.SizeOf(minfo));
            UInt32 pmcsndofst = 20;
            int[] arr = new int[1];
            double[] time = new double[1];
            tTime = 0;
            lock (Pmcxi.PMCXILock)
            {
                Pmcxi.DataBuffer = new byte[pmccmdsize + 8];
                byte[] temp = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);
                temp = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length);
                temp = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 16, temp.Length);
                temp = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 20, temp.Length);
                temp = BitConverter.GetBytes(pri);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 24, temp.Length);

                GCHandle datahandle = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 32);

                Marshal.StructureToPtr(minfo, Pmcxi.DataBufPtr, false); // local buffer contains the PTP parameters Structure



                if (Pmcxi.SendAndReceivePMCCmd(acceptedcommand, pmccmdsize, pmcsndofst, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, arr, 0, sizeof(Int32));
                    res = arr[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, time, 0, sizeof(double));
                    tTime = time[0];
                }
                else
                    res = -1;
                datahandle.Free();
            }
            return res;
        }


        /// <summary>
        /// Builds the header with a running offset. Six 32-bit ints from byte 8, the last a zero
        /// word, end at byte 32. The AM4AAxisP2PParams and AM4ATrigEventParams structures are then
        /// marshalled back to back. Payload 24 plus both sizes, plus 8, equals 32 plus both sizes,
        /// so the trigger ends exactly at the array's end. Send offset is 24 here.
        /// </summary>
        public int MoveUntil(int cmdLabel, int wsID, int xbotID, int mode, AM4AAxisP2PParams minfo, AM4ATrigEventParams trigger, out double tTime, int pri = 0)
        {
            int res = 0;
            UInt32 acceptedcommand = 2895;
            UInt32 pmccmdsize = (UInt32)(24 + Marshal.SizeOf(minfo) + Marshal.SizeOf(trigger));
            UInt32 pmcsndofst = 24;
            int[] arr = new int[1];
            double[] time = new double[1];
            tTime = 0;
            lock (Pmcxi.PMCXILock)
            {
                Pmcxi.DataBuffer = new byte[pmccmdsize + 8];
                int pos = 8; // general data ofst
                byte[] temp = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, pos, temp.Length);
                pos += 4;
                temp = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, pos, temp.Length);
                pos += 4;
                temp = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, pos, temp.Length);
                pos += 4;
                temp = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, pos, temp.Length);
                pos += 4;
                temp = BitConverter.GetBytes(pri);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, pos, temp.Length);
                pos += 4;
                // The zero word after pri keeps the first structure at byte 32, so pos equals 32
                // before marshalling starts.
                temp = BitConverter.GetBytes((UInt32)0);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, pos, temp.Length);
                pos += 4;

                // populate the rest with structures
                GCHandle datahandle = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, pos);


                Marshal.StructureToPtr(minfo, Pmcxi.DataBufPtr, false); // local buffer contains the PTP parameters Structure

                // Advancing by the marshalled size of minfo puts the trigger directly after it;
                // for example, a 40-byte minfo places the trigger at byte 72.
                pos += Marshal.SizeOf(minfo);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, pos);
                Marshal.StructureToPtr(trigger, Pmcxi.DataBufPtr, false); // append trigger at the end

                if (Pmcxi.SendAndReceivePMCCmd(acceptedcommand, pmccmdsize, pmcsndofst, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, arr, 0, sizeof(Int32));
                    res = arr[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, time, 0, sizeof(double));
                    tTime = time[0];
                }
                else
                    res = -1;
                datahandle.Free();
            }
            return res;
        }

        /// <summary>
        /// Same frame as LinearSingleAxesMotion: xbotID, mode and pri in the header and the
        /// structure at byte 32. Only the command number differs.
        /// </summary>
        public int LinearSingleAxesMotionCompensated(int cmdLabel, int wsID, int xbotID, int mode, AM4AAxisP2PParams minfo, out double tTime, int pri = 0)
        {
            int res = 0;
            UInt32 acceptedcommand = 2879;
            UInt32 pmccmdsize = (UInt32)(24 + Marshal.SizeOf(minfo));
            UInt32 pmcsndofst = 20;
            int[] arr = new int[1];
            double[] time = new double[1];
            tTime = 0;
            lock (Pmcxi.PMCXILock)
            {
                Pmcxi.DataBuffer = new byte[pmccmdsize + 8];
                byte[] temp = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);
                temp = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length);
                temp = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 16, temp.Length);
                temp = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 20, temp.Length);
                temp = BitConverter.GetBytes(pri);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 24, temp.Length);

                GCHandle datahandle = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 32);


                Marshal.StructureToPtr(minfo, Pmcxi.DataBufPtr, false); // local buffer contains the PTP parameters Structure


                if (Pmcxi.SendAndReceivePMCCmd(acceptedcommand, pmccmdsize, pmcsndofst, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, arr, 0, sizeof(Int32));
                    res = arr[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, time, 0, sizeof(double));
                    tTime = time[0];
                }
                else
                    res = -1;
                datahandle.Free();
            }
            return res;
        }


        /// <summary>
        /// The fifth header slot, at byte 24, carries RMode. AM4AShortAxisParams is marshalled at
        /// byte 32, and the array ends exactly where it does.
        /// </summary>
        public int ShortAxisMotion(int cmdLabel, int wsID, int carID, int mode, int RMode, AM4AShortAxisParams mInfo, out double tTime)
        {
            int res = 0;
            UInt32 acceptedcommand = 2825;
            UInt32 pmccmdsize = (UInt32)(24 + Marshal.SizeOf(mInfo));
            UInt32 pmcsndofst = 20;
            int[] arr = new int[1];
            double[] time = new double[1];
            tTime = 0.0;
            lock (Pmcxi.PMCXILock)
            {
                Pmcxi.DataBuffer = new byte[pmccmdsize + 8];
                byte[] temp = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);
                temp = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length);
                temp = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 16, temp.Length);
                temp = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 20, temp.Length);
                temp = BitConverter.GetBytes(RMode);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 24, temp.Length);


                GCHandle datahandle = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 32);

                Marshal.StructureToPtr(mInfo, Pmcxi.DataBufPtr, false);



                if (Pmcxi.SendAndReceivePMCCmd(acceptedcommand, pmccmdsize, pmcsndofst, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, arr, 0, sizeof(Int32));
                    res = arr[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, time, 0, sizeof(double));
                    tTime = time[0];
                }
                else
                    res = -1;
                datahandle.Free();
            }

            return res;
        }

        /// <summary>
        /// No structure is marshalled, so nothing is pinned and every field is written with
        /// BitConverter. Ints go at 8–20, the floats mvel, macc and targRz at 24, 28 and 32, and
        /// bytes 36–39 stay zero. bMode goes at 40 and mMode, default 0, at 44. Payload 40 gives a
        /// 48-byte array, so mMode fills its last four bytes.
        /// </summary>
        public int RotaryMotionP2P(int cmdLabel, int wsID, int xbotID, int wMode, float mvel, float macc, float targRz, int bMode, out double tTime, int mMode = 0)
        {
            int res = 0;
            UInt32 acceptedcommand = 2867;
            UInt32 pmccmdsize = 40;
            UInt32 pmcsndofst = 20;
            int[] arr = new int[1];
            double[] time = new double[1];
            tTime = 0.0;
            lock (Pmcxi.PMCXILock)
            {
                Pmcxi.DataBuffer = new byte[pmccmdsize + 8];
                byte[] temp = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);
                temp = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length);
                temp = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 16, temp.Length);
                temp = BitConverter.GetBytes(wMode);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 20, temp.Length);
                temp = BitConverter.GetBytes(mvel);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 24, temp.Length);
                temp = BitConverter.GetBytes(macc);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 28, temp.Length);
                temp = BitConverter.GetBytes(targRz);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 32, temp.Length);

                temp = BitConverter.GetBytes(bMode);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 40, temp.Length);
                temp = BitConverter.GetBytes(mMode);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 44, temp.Length);


                if (Pmcxi.SendAndReceivePMCCmd(acceptedcommand, pmccmdsize, pmcsndofst, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, arr, 0, sizeof(Int32));
                    res = arr[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, time, 0, sizeof(double));
                    tTime = time[0];
                }
                else
                    res = -1;
            }

            return res;
        }



        /// <summary>
        /// Uses the same 48-byte array as RotaryMotionP2P, but the floats vel, macc, duration and
        /// targRz sit at 20, 24, 28 and 32, with bMode at 40. Bytes 36–39 and 44–47 are never
        /// written and stay zero.
        /// </summary>
        public int RotaryMotionSpin(int cmdLabel, int wsID, int xbotID, float vel, float macc, float duration, float targRz, int bMode, out double tTime)
        {
            int res = 0;
            UInt32 acceptedcommand = 2868;
            UInt32 pmccmdsize = 40;
            UInt32 pmcsndofst = 20;
            int[] arr = new int[1];
            double[] time = new double[1];
            tTime = 0.0;
            lock (Pmcxi.PMCXILock)
            {

                Pmcxi.DataBuffer = new byte[pmccmdsize + 8];
                byte[] temp = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);
                temp = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length);
                temp = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 16, temp.Length);
                temp = BitConverter.GetBytes(vel);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 20, temp.Length);
                temp = BitConverter.GetBytes(macc);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 24, temp.Length);
                temp = BitConverter.GetBytes(duration);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 28, temp.Length);
                temp = BitConverter.GetBytes(targRz);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 32, temp.Length);

                temp = BitConverter.GetBytes(bMode);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 40, temp.Length);
              

                if (Pmcxi.SendAndReceivePMCCmd(acceptedcommand, pmccmdsize, pmcsndofst, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, arr, 0, sizeof(Int32));
                    res = arr[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, time, 0, sizeof(double));
                    tTime = time[0];
                }
                else
                {
                    res = -1;
                }
            }

            return res;
        }

        /// <summary>
        /// Only three header ints, cmdLabel, wsID and carID at 8–16; bytes 20–23 stay zero.
        /// AM4ACircleParams starts at byte 24, and payload 16 plus structure size makes the array
        /// end exactly with it.
        /// </summary>
        public int Move2PositionArc(int cmdLabel, int wsID, int carID, AM4ACircleParams cparams, out double tTime)
        {
            int res = 0;
            UInt32 acceptedcommand = 2826;
            UInt32 pmccmdsize = (UInt32)(16 + Marshal.SizeOf(cparams));
            UInt32 pmcsndofst = 20;
            int[] arr = new int[1];
            double[] time = new double[1];
            tTime = 0.0;
            lock (Pmcxi.PMCXILock)
            {
                Pmcxi.DataBuffer = new byte[pmccmdsize + 8];
                byte[] temp = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);
                temp = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length);
                temp = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 16, temp.Length);

                GCHandle datahandle = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 24);

                Marshal.StructureToPtr(cparams, Pmcxi.DataBufPtr, false);



                if (Pmcxi.SendAndReceivePMCCmd(acceptedcommand, pmccmdsize, pmcsndofst, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, arr, 0, sizeof(Int32));
                    res = arr[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, time, 0, sizeof(double));
                    tTime = time[0];
                }
                else
                    res = -1;
                datahandle.Free();
            }
            return res;
        }


        /// <summary>
        /// Same layout as Move2PositionArc, with AM4AEllipseParams marshalled at byte 24 under its
        /// own command number.
        /// </summary>
        public int Move2PositionEllipse(int cmdLabel, int wsID, int carID, AM4AEllipseParams eparams, out double tTime)
        {
            int res = 0;
            UInt32 acceptedcommand = 2865;
            UInt32 pmccmdsize = (UInt32)(16 + Marshal.SizeOf(eparams));
            UInt32 pmcsndofst = 20;
            int[] arr = new int[1];
            double[] time = new double[1];
            tTime = 0.0;
            lock (Pmcxi.PMCXILock)
            {
                Pmcxi.DataBuffer = new byte[pmccmdsize + 8];
                byte[] temp = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);
                temp = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length);
                temp = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 16, temp.Length);

                GCHandle datahandle = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 24);

                Marshal.StructureToPtr(eparams, Pmcxi.DataBufPtr, false);

                if (Pmcxi.SendAndReceivePMCCmd(acceptedcommand, pmccmdsize, pmcsndofst, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, arr, 0, sizeof(Int32));
                    res = arr[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, time, 0, sizeof(double));
                    tTime = time[0];
                }
                else
                    res = -1;
                datahandle.Free();
            }
            return res;
        }



        /// <summary>
        /// No command label: wsID at 8 and carID at 12 make up the whole 8-byte payload. The reply
        /// yields only the status int and no time.
        /// </summary>
        public int StopCarrier(int wsID, int carID)
        {
            int res = 0;
            UInt32 acceptedcommand = 2827;
            UInt32 pmccmdsize = 8;
            UInt32 pmcsndofst = 20;
            int[] arr = new int[1];
            lock (Pmcxi.PMCXILock)
            {
                Pmcxi.DataBuffer = new byte[pmccmdsize + 8];
                byte[] temp = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);   // wsID first 
                temp = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length);

                if (Pmcxi.SendAndReceivePMCCmd(acceptedcommand, pmccmdsize, pmcsndofst, false, true))
                {
                    // Only the status is read; a failed exchange maps to -1 as in the motion
                    // methods.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, arr, 0, sizeof(Int32));
                    res = arr[0];
                }
                else
                    res = -1;
            }
            return res;
        }

        /// <summary>
        /// Fixed 2016-byte payload in a 2024-byte array. cmdLabel, wsID and the requested count sit
        /// at 8, 12 and 16, followed by up to 250 xbot IDs from byte 20 and the matching trajectory
        /// IDs from byte 1020.
        /// </summary>
        public int ActivateTrajectory(int cmdLabel, int wsID, int xbotNum, int[] xbotID, int[] trajID)
        {
            int res = 0;
            UInt32 acceptedcommand = 2823;
            UInt32 pmccmdsize = 2016;
            UInt32 pmcsndofst = 20;
            int arrlen;
            int[] arr = new int[1];
            lock (Pmcxi.PMCXILock)
            {
                Pmcxi.DataBuffer = new byte[pmccmdsize + 8];
                byte[] temp = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);
                temp = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length);
                temp = BitConverter.GetBytes(xbotNum);
                // The count is written uncapped, so a request above 250 still reports its full
                // value even though at most 250 pairs are copied.
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 16, temp.Length);

                // Each ID block has room for 250 four-byte entries, 1000 bytes. xbot IDs fill
                // 20–1019 and trajectory IDs 1020–2019. With xbotNum 300 only the first 250 of
                // each array are copied, the last trajectory ID landing at 1020 + 249 × 4 = 2016.
                // Zero or a negative count copies nothing. Both arrays need at least arrlen
                // elements or indexing throws.
                if (xbotNum < 250) arrlen = xbotNum; else arrlen = 250;
                for (int i = 0; i < arrlen; i++)
                {
                    temp = BitConverter.GetBytes(xbotID[i]);
                    Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 20 + i * sizeof(int), temp.Length);
                }
                for (int i = 0; i < arrlen; i++)
                {
                    temp = BitConverter.GetBytes(trajID[i]);
                    // The trajectory block starts at a fixed 1020 whatever the count, so entry i
                    // always pairs with xbot entry i, 1000 bytes earlier.
                    Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 1020 + i * sizeof(int), temp.Length);
                }
                if (Pmcxi.SendAndReceivePMCCmd(acceptedcommand, pmccmdsize, pmcsndofst, false, true))
                {
                    // Only the status int is returned; this command reads no time from the reply.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, arr, 0, sizeof(Int32));
                    res = arr[0];
                }
                else
                    res = -1;
            }
            return res;
        }
    };
}
