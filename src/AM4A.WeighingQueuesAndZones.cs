/*
 * Wraps controller commands as binary request and reply frames for weighing, taring, overriding,
 * interrupting and recovering movers, and for setting jerk limits, virtual movers, queues,
 * auto-loading zones and road traffic. Every method follows the same path under Pmcxi.PMCXILock:
 * it allocates a fresh Pmcxi.DataBuffer of sDataLen plus 8 bytes and writes its parameters from
 * offset 8. It then calls Pmcxi.SendAndReceivePMCCmd with a function number and the two lengths,
 * and on success reads an int status from offset 8 of Pmcxi.rcvBuffer. Queries also read data from
 * offset 16 onward. Structured parameters and results go through Marshal with a pinned GCHandle.
 */
using System;
using System.Runtime.InteropServices;

namespace IXTELIX
{
    partial class AM4A
    {
        /// <summary>
        /// Sends function 2869 in mode 3 with flags 0 and the caller's wTime. It returns the status
        /// word from reply offset 8 and the float at reply offset 16 as payload. StartXbotWeighing
        /// and GetXbotWeighing use the same function and layout and differ only in flags and in
        /// whether wTime is sent. payload stays 0 when the exchange fails, so callers should check
        /// for -1 before using it.
        /// </summary>
        public int GetMoverPayloadEx(int xbotID, float wTime, out float payload)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;
            int mode = 3;
            int flags = 0;
            int[] axisMap = { 0 };
            float[] data = { 0 };

            payload = 0;

            // The lock serializes use of the shared Pmcxi buffers. Without it, another thread
            // could replace DataBuffer or overwrite rcvBuffer between building this request and
            // reading its reply.
            lock (Pmcxi.PMCXILock)
            {
                funcID = 2869;
                sDataLen = 16;
                // sizeof(int) + 16 gives 20, the same reply length the other methods pass as a
                // literal.
                rDataLen = sizeof(int) + (sDataLen);


                // This code never writes the first eight bytes, so parameters start at offset 8.
                // Here 16 + 8 gives a 24-byte buffer, filled exactly by the four 4-byte fields at
                // 8, 12, 16 and 20.
                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                byte[] temp = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);

                temp = BitConverter.GetBytes(wTime);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length);

                temp = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 16, temp.Length);

                temp = BitConverter.GetBytes(flags);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 20, temp.Length);

                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                {
                    // Reply offset 8 holds the int status handed back to the caller; axisMap only
                    // serves as a one-element int target for the copy.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, axisMap, 0, 4);
                    ret = axisMap[0];
                    
                    // Buffer.BlockCopy counts bytes, so copying 4 bytes into a one-element float
                    // array takes the reply bytes at offset 16 as a float without any numeric
                    // conversion.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, data, 0, 4);
                    payload = data[0];
                }
                else
                {
                    // -1 is produced by this method when the exchange fails, not read from a
                    // reply; every method below does the same.
                    ret = -1;
                }
            }

            return ret;
        }
        /// <summary>
        /// Builds the same frame as GetMoverPayloadEx but with flags 1, and reads back only the
        /// status word, with no payload.
        /// </summary>
        public int StartXbotWeighing(int xbotID, float wTime)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;
            int mode = 3;
            int flags = 1;
            int[] axisMap = { 0 };


            lock (Pmcxi.PMCXILock)
            {
                funcID = 2869;
                sDataLen = 16;
                rDataLen = sizeof(int) + (sDataLen);


                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                byte[] temp = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);

                temp = BitConverter.GetBytes(wTime);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length);

                temp = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 16, temp.Length);

                temp = BitConverter.GetBytes(flags);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 20, temp.Length);

                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, axisMap, 0, 4);
                    ret = axisMap[0];
                }
                else
                {
                    ret = -1;
                }
            }

            return ret;
        }
        /// <summary>
        /// Builds the same frame with flags 3 and zero in the wTime slot, then reads status and
        /// payload exactly as GetMoverPayloadEx does.
        /// </summary>
        public int GetXbotWeighing(int xbotID, out float payload)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;
            int mode = 3;
            int flags = 3;
            int[] axisMap = { 0 };
            float[] data = { 0 };

            payload = 0;

            lock (Pmcxi.PMCXILock)
            {
                funcID = 2869;
                sDataLen = 16;
                rDataLen = sizeof(int) + (sDataLen);


                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                byte[] temp = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);

                // BitConverter.GetBytes(0) picks the int overload and yields four zero bytes,
                // which is also the bit pattern of float 0 in the slot where wTime goes elsewhere.
                temp = BitConverter.GetBytes(0);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length);

                temp = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 16, temp.Length);

                temp = BitConverter.GetBytes(flags);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 20, temp.Length);

                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, axisMap, 0, 4);
                    ret = axisMap[0];
                    
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, data, 0, 4);
                    payload = data[0];
                }
                else
                {
                    ret = -1;
                }
            }

            return ret;
        }
        /// <summary>
        /// Sends function 2874 with only xbotID at offset 8. With sDataLen 8 the request is 16
        /// bytes, and bytes 12 to 15 stay zero. Returns the reply status or -1.
        /// </summary>
        public int TareMover(int xbotID)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;
            int[] data = { 0 };


            lock (Pmcxi.PMCXILock)
            {
                funcID = 2874;
                sDataLen = 8;
                rDataLen = 20;


                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                byte[] temp = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);

                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, data, 0, 4);
                    ret = data[0];
                }
                else
                {
                    ret = -1;
                }
            }

            return ret;
        }
        /// <summary>
        /// Sends function 2849 with xbotID at offset 8 and signal at offset 12, filling the 16-byte
        /// request. signal is passed through without any range check.
        /// </summary>
        public int MotionInterruptCtrl(int xbotID, int signal)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;
            int[] data = { 0 };


            lock (Pmcxi.PMCXILock)
            {
                funcID = 2849;
                sDataLen = 8;
                rDataLen = 20;


                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                byte[] temp = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);

                temp = BitConverter.GetBytes(signal);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length);

                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, data, 0, 4);
                    ret = data[0];
                }
                else
                {
                    ret = -1;
                }
            }

            return ret;
        }
        /// <summary>
        /// Sends function 2858 in a 32-byte request. Unlike the other per-mover commands here,
        /// xbotID is written at offset 12 and offset 8 stays zero. vFactor follows at 16 and
        /// aFactor at 20, and bytes 24 to 31 stay zero.
        /// </summary>
        public int OverrideXbot(int xbotID, float vFactor, float aFactor)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;
            int[] data = { 0 };


            lock (Pmcxi.PMCXILock)
            {
                funcID = 2858;
                sDataLen = 24;
                rDataLen = 20;


                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                byte[] temp = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length); 
                
                temp = BitConverter.GetBytes(vFactor);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 16, temp.Length);

                temp = BitConverter.GetBytes(aFactor);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 20, temp.Length);

                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, data, 0, 4);
                    ret = data[0];
                }
                else
                {
                    ret = -1;
                }
            }

            return ret;
        }
        /// <summary>
        /// Sends function 61473 with xbotID at 8, a fixed 1 at 12, mode at 16 and nCycles at 20.
        /// nCycles is 5 when the caller omits it.
        /// </summary>
        public int InjectTrackErr2Xbot(int xbotID, int mode, int nCycles = 5)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;
            int[] data = { 0 };


            lock (Pmcxi.PMCXILock)
            {
                funcID = 61473;
                sDataLen = 16;
                rDataLen = sizeof(int) + (sDataLen);


                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                byte[] temp = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);

                temp = BitConverter.GetBytes(1);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length);

                temp = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 16, temp.Length);

                temp = BitConverter.GetBytes(nCycles);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 20, temp.Length);

                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, data, 0, 4);
                    ret = data[0];
                }
                else
                {
                    ret = -1;
                }
            }

            return ret;
        }
        /// <summary>
        /// Sends function 2862 with xbotID at offset 8 and one combined channel word at offset 12,
        /// built from mode and isResumeSA.
        /// </summary>
        public int RecoverAccidentXbot(int xbotID, int mode = 0, bool isResumeSA = false)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;
            int[] data = { 0 };
            int channelMode = 0;

            lock (Pmcxi.PMCXILock)
            {
                funcID = 2862;
                sDataLen = 8;
                rDataLen = 20;


                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                byte[] temp = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);

                // isResumeSA adds 0x10 to mode, so mode 2 is sent as 0x12 (18) and mode 0 as 0x10.
                // Without the flag, mode is sent unchanged.
                if (isResumeSA == true)
                    channelMode = mode + 0x10;
                else
                    channelMode = mode;
                temp = BitConverter.GetBytes(channelMode);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length);

                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, data, 0, 4);
                    ret = data[0];
                }
                else
                {
                    ret = -1;
                }
            }

            return ret;
        }
        /// <summary>
        /// Sends function 2863 with an empty 8-byte payload. From the reply it reads the status at
        /// offset 8, the mover count at offset 16 and the IDs as consecutive ints from offset 24.
        /// </summary>
        public int GetAllAccidentXbots(out int nXbot, out int[] xbotID)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;
            int[] data = { 0 };

            nXbot    = 0;
            // xbotID starts as a one-element array holding 0, so callers get a non-null array even
            // when the exchange fails or the count is rejected.
            xbotID = new int[1];

            lock (Pmcxi.PMCXILock)
            {
                funcID = 2863;
                sDataLen = 8;
                rDataLen = 20;


                Pmcxi.DataBuffer = new byte[sDataLen + 8];
                
                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, data, 0, 4);
                    ret = data[0];

                    nXbot = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
                    // Only counts from 1 to 50 are copied. For example, nXbot 3 copies the 12
                    // bytes at offsets 24 to 35 into three ints. For any other count xbotID stays
                    // the one-element placeholder while nXbot keeps the raw value, so
                    // xbotID.Length and nXbot can differ.
                    if (nXbot>0 && nXbot<=50)
                    {
                        xbotID = new int[nXbot];
                        Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, xbotID, 0, nXbot * 4);
                    }
                }
                else
                {
                    ret = -1;
                }
            }

            return ret;
        }
        /// <summary>
        /// Sends function 2871 with xbotID at 8, axisID at 12 and the jerk float at 16; bytes 20 to
        /// 23 of the 24-byte request stay zero.
        /// </summary>
        public int SetXbotJerkLimit(int xbotID, int axisID, float jerk)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;
            int[] data = { 0 };
            lock (Pmcxi.PMCXILock)
            {
                funcID = 2871;
                sDataLen = 16;
                rDataLen = sizeof(int) + (sDataLen);
                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                byte[] temp = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);

                temp = BitConverter.GetBytes(axisID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length);

                temp = BitConverter.GetBytes(jerk);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 16, temp.Length);

                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, data, 0, 4);
                    ret = data[0];
                }
                else
                {
                    ret = -1;
                }
            }
            return ret;
        }


        /// <summary>
        /// Sends function 2873 in a 40-byte request: ctrl at 8, xbotID at 12, and six floats from
        /// pos at offsets 16 to 39.
        /// </summary>
        public int VirtualXbotCtrl(int ctrl, int xbotID, float[] pos)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;
            int[] data = { 0 };

            lock (Pmcxi.PMCXILock)
            {
                funcID = 2873;
                sDataLen = 32;
                rDataLen = 20;

                Pmcxi.DataBuffer = new byte[sDataLen + 8];
                byte[] temp = BitConverter.GetBytes(ctrl);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 8, temp.Length);

                temp = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(temp, 0, Pmcxi.DataBuffer, 12, temp.Length);

                // Exactly 24 bytes are copied, that is pos[0] through pos[5]. Buffer.BlockCopy
                // throws ArgumentException if pos has fewer than six elements, and any elements
                // past the sixth are ignored.
                Buffer.BlockCopy(pos, 0, Pmcxi.DataBuffer, 16, 24);

                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, data, 0, 4);
                    ret = data[0];
                }
                else
                {
                    ret = -1;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends function 3072 with ctrl at offset 8 and queueID at offset 16, leaving offset 12
        /// zero. The marshalled qParams follows from offset 24.
        /// </summary>
        public int QueueBufferControl(int ctrl, int queueID, AM4AQueueBufferCtrl qParams)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;

            lock (Pmcxi.PMCXILock)
            {
                funcID = 3072;
                // The struct starts at offset 24, which is 8 + 16, so sDataLen is its marshalled
                // size plus 16. The buffer of sDataLen + 8 bytes then ends exactly at the struct's
                // last byte.
                sDataLen = (uint)Marshal.SizeOf(qParams) + 16;
                rDataLen = 20;
                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(ctrl), 0, Pmcxi.DataBuffer, 8, sizeof(int));
                Buffer.BlockCopy(BitConverter.GetBytes(queueID), 0, Pmcxi.DataBuffer, 16, sizeof(int));
                // UnsafeAddrOfPinnedArrayElement needs a pinned array. The GCHandle stops
                // DataBuffer from moving while StructureToPtr writes through the raw pointer, and
                // it is freed only after the exchange.
                GCHandle hDataBuf = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 24);
                // fDeleteOld is false because the target bytes are freshly allocated zeros with no
                // earlier structure to release.
                Marshal.StructureToPtr(qParams, Pmcxi.DataBufPtr, false);
                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                else
                    ret = -1;
                hDataBuf.Free();
            }
            return ret;
        }

        /// <summary>
        /// Sends function 3073 with xbotID at offset 8 and queueID at offset 12.
        /// </summary>
        public int SendXbotToQueue(int xbotID, int queueID)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;

            lock (Pmcxi.PMCXILock)
            {
                funcID = 3073;
                sDataLen = 8;
                rDataLen = 20;
                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, Pmcxi.DataBuffer, 8, sizeof(int));
                Buffer.BlockCopy(BitConverter.GetBytes(queueID), 0, Pmcxi.DataBuffer, 12, sizeof(int));
                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                else
                    ret = -1;
            }
            return ret;
        }

        /// <summary>
        /// Sends function 3074 with only queueID at offset 8; bytes 12 to 15 stay zero.
        /// </summary>
        public int ReleaseQueueExit(int queueID)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;

            lock (Pmcxi.PMCXILock)
            {
                funcID = 3074;
                sDataLen = 8;
                rDataLen = 20;
                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(queueID), 0, Pmcxi.DataBuffer, 8, sizeof(int));
                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                else
                    ret = -1;
            }
            return ret;
        }

        /// <summary>
        /// Sends function 3075 with queueID at offset 8. On success the reply from offset 16 is
        /// marshalled into AM4AQueueStatus.
        /// </summary>
        public int GetQueueStatus(int queueID, out AM4AQueueStatus qSta)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;
            // qSta is assigned up front, so the out parameter holds a new AM4AQueueStatus rather
            // than reply data whenever the exchange fails.
            qSta = new AM4AQueueStatus();

            lock (Pmcxi.PMCXILock)
            {
                funcID = 3075;
                sDataLen = 8;
                rDataLen = 20;
                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(queueID), 0, Pmcxi.DataBuffer, 8, sizeof(int));
                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    // rcvBuffer is pinned for the same reason as the request buffers:
                    // PtrToStructure reads through a raw address that must not move during the
                    // copy.
                    GCHandle hDataBuf = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    qSta = (AM4AQueueStatus)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AQueueStatus));
                    hDataBuf.Free();
                }
                else
                    ret = -1;
            }
            return ret;
        }

        /// <summary>
        /// Follows the GetQueueStatus pattern with function 3076, filling AM4AQueueInfo from reply
        /// offset 16 only on success.
        /// </summary>
        public int GetQueueInfo(int queueID, out AM4AQueueInfo qInfo)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;
            qInfo = new AM4AQueueInfo();

            lock (Pmcxi.PMCXILock)
            {
                funcID = 3076;
                sDataLen = 8;
                rDataLen = 20;
                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(queueID), 0, Pmcxi.DataBuffer, 8, sizeof(int));
                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    GCHandle hDataBuf = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    qInfo = (AM4AQueueInfo)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AQueueInfo));
                    hDataBuf.Free();
                }
                else
                    ret = -1;
            }
            return ret;
        }

        /// <summary>
        /// Function 3078 serves four zone methods, which differ in the update word at offset 8:
        /// Create sends 0, Delete 1, Activate 2 and Deactivate 3, with zoneID at offset 12 in all
        /// of them. This one also marshals zParams from offset 16.
        /// </summary>
        public int CreateAutoLoadingZone(int zoneID, AM4AAutoLoadingZoneParams zParams)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;
            int update = 0;

            lock (Pmcxi.PMCXILock)
            {
                funcID = 3078;
                // The struct starts at offset 16, which is 8 + 8, so sDataLen is its marshalled
                // size plus 8.
                sDataLen = (uint)Marshal.SizeOf(zParams) + 8;
                rDataLen = 20;
                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(update), 0, Pmcxi.DataBuffer, 8, sizeof(int));
                Buffer.BlockCopy(BitConverter.GetBytes(zoneID), 0, Pmcxi.DataBuffer, 12, sizeof(int));
                GCHandle hDataBuf = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 16);
                Marshal.StructureToPtr(zParams, Pmcxi.DataBufPtr, false);
                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                else
                    ret = -1;
                hDataBuf.Free();
            }
            return ret;
        }

        /// <summary>
        /// Sends update 1 with no struct, so the 16-byte request holds only the update word and
        /// zoneID.
        /// </summary>
        public int DeleteAutoLoadingZone(int zoneID)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;
            int update = 1;

            lock (Pmcxi.PMCXILock)
            {
                funcID = 3078;
                sDataLen = 8;
                rDataLen = 20;
                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(update), 0, Pmcxi.DataBuffer, 8, sizeof(int));
                Buffer.BlockCopy(BitConverter.GetBytes(zoneID), 0, Pmcxi.DataBuffer, 12, sizeof(int));
                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                else
                    ret = -1;
            }
            return ret;
        }

        /// <summary>
        /// Sends update 2 with a full-size AM4AAutoLoadingZoneParams in which only userXID and
        /// xOrit are set, so the frame has the same length as the create request.
        /// </summary>
        public int ActivateAutoLoadingZone(int zoneID, int xbotID = 0 , int xOrit = 0)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;
            AM4AAutoLoadingZoneParams zParams = new AM4AAutoLoadingZoneParams();
            int update = 2;


            lock (Pmcxi.PMCXILock)
            {
                funcID = 3078;
                sDataLen = (uint)Marshal.SizeOf(zParams) + 8;
                rDataLen = 20;
                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(update), 0, Pmcxi.DataBuffer, 8, sizeof(int));
                Buffer.BlockCopy(BitConverter.GetBytes(zoneID), 0, Pmcxi.DataBuffer, 12, sizeof(int));
                // Casting to short keeps only the low 16 bits in an unchecked context, so an
                // xbotID of 70000 would be sent as 4464.
                zParams.userXID = (short)xbotID;
                zParams.xOrit   = (short)xOrit;
                GCHandle hDataBuf = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 16);
                Marshal.StructureToPtr(zParams, Pmcxi.DataBufPtr, false);
                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                else
                    ret = -1;
                hDataBuf.Free();
            }
            return ret;
        }

        /// <summary>
        /// Sends update 3 with no struct, mirroring DeleteAutoLoadingZone apart from the update
        /// value.
        /// </summary>
        public int DeactivateAutoLoadingZone(int zoneID)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;
            int update = 3;

            lock (Pmcxi.PMCXILock)
            {
                funcID = 3078;
                sDataLen = 8;
                rDataLen = 20;
                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(update), 0, Pmcxi.DataBuffer, 8, sizeof(int));
                Buffer.BlockCopy(BitConverter.GetBytes(zoneID), 0, Pmcxi.DataBuffer, 12, sizeof(int));
                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                else
                    ret = -1;
            }
            return ret;
        }

        /// <summary>
        /// Sends function 3079 with xbotID at offset 8 and zoneID at offset 12.
        /// </summary>
        public int SendXbotToAutoLZone(int xbotID, int zoneID)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;

            lock (Pmcxi.PMCXILock)
            {
                funcID = 3079;
                sDataLen = 8;
                rDataLen = 20;
                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, Pmcxi.DataBuffer, 8, sizeof(int));
                Buffer.BlockCopy(BitConverter.GetBytes(zoneID), 0, Pmcxi.DataBuffer, 12, sizeof(int));
                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                else
                    ret = -1;
            }
            return ret;
        }

        /// <summary>
        /// Sends function 3080 in a 24-byte request: zoneID at 8, a zero int at 12, xbotID and
        /// xOrit as 16-bit values at 16 and 18, and bytes 20 to 23 zero.
        /// </summary>
        public int ReleaseAutoLZoneExit(int zoneID, int xbotID = 0, int xOrit = 0)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;

            lock (Pmcxi.PMCXILock)
            {
                funcID = 3080;
                sDataLen = 16;
                rDataLen = sizeof(int) + (sDataLen);
                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(zoneID), 0, Pmcxi.DataBuffer, 8, sizeof(int));
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0, Pmcxi.DataBuffer, 12, sizeof(int));
                // Only the first two bytes of each four-byte int are copied. On a little-endian
                // host these are the low-order bytes, so xbotID 5 goes out as bytes 05 00 and any
                // higher bits are dropped.
                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, Pmcxi.DataBuffer, 16, sizeof(short));
                Buffer.BlockCopy(BitConverter.GetBytes(xOrit), 0, Pmcxi.DataBuffer, 18, sizeof(short));
                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                else
                    ret = -1;
            }
            return ret;
        }

        /// <summary>
        /// Sends function 3081 with zoneID at offset 8. On success it reads the status at reply
        /// offset 8 and marshals AM4AAutoLoadingZoneStatus from offset 16; otherwise zSta keeps its
        /// freshly constructed value.
        /// </summary>
        public int GetAutoLZoneStatus(int zoneID, out AM4AAutoLoadingZoneStatus zSta)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;
            zSta = new AM4AAutoLoadingZoneStatus();

            lock (Pmcxi.PMCXILock)
            {
                funcID = 3081;
                sDataLen = 8;
                rDataLen = 20;
                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(zoneID), 0, Pmcxi.DataBuffer, 8, sizeof(int));
                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    GCHandle hDataBuf = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    zSta = (AM4AAutoLoadingZoneStatus)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AAutoLoadingZoneStatus));
                    hDataBuf.Free();
                }
                else
                    ret = -1;
            }
            return ret;
        }

        /// <summary>
        /// Sends function 3084 with ctrl at offset 8, roadID at offset 12 and rParams marshalled
        /// from offset 16, so sDataLen is the struct's size plus 8. The pinned handle is released
        /// after the exchange, as in the other struct senders.
        /// </summary>
        public int RoadTrafficControl(int ctrl, int roadID, AM4ARoadTrafficDef rParams)
        {
            int ret = 0;
            uint funcID;
            uint sDataLen = 0;
            uint rDataLen = 0;
           
            lock (Pmcxi.PMCXILock)
            {
                funcID = 3084;
                sDataLen = (uint)Marshal.SizeOf(rParams) + 8;
                rDataLen = 20;
                Pmcxi.DataBuffer = new byte[sDataLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(ctrl), 0, Pmcxi.DataBuffer, 8, sizeof(int));
                Buffer.BlockCopy(BitConverter.GetBytes(roadID), 0, Pmcxi.DataBuffer, 12, sizeof(int));
                GCHandle hDataBuf = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 16);
                Marshal.StructureToPtr(rParams, Pmcxi.DataBufPtr, false);
                if (Pmcxi.SendAndReceivePMCCmd(funcID, sDataLen, rDataLen))
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                else
                    ret = -1;
                hDataBuf.Free();
            }
            return ret;
        }
    }
}
