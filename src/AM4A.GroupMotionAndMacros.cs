/*
 * Packs motion commands for movers into binary frames and exchanges them with the controller
 * through the shared Pmcxi buffers. Every method runs the same sequence under Pmcxi.PMCXILock. It
 * picks a command code, sizes the payload and allocates a fresh DataBuffer whose first 8 bytes it
 * never writes. It places fields at fixed offsets from index 8, calls SendAndReceivePMCCmd,
 * and reads results from rcvBuffer before releasing the lock. Parameter structs are marshaled into
 * the pinned buffer with StructureToPtr, and scalars are copied with BitConverter in host byte
 * order. A failed exchange yields -1; otherwise the method returns the controller status read at
 * reply offset 8.
 */
using System;
using System.Runtime.InteropServices;

namespace IXTELIX
{
    partial class AM4A
    {
        //AM4A Synchronized Motion:
        public int SynMotion(int wsID, int xNum, int[] xbotID, AM4ALinearParams[] minfo, out double tTime)
        {
            // SynMotion sends command 2835 in a fixed-size frame with room for four movers. It
            // returns the controller status and hands back the reported motion time through tTime,
            // which stays 0 if the exchange fails.
            int rtn = 0;
            uint xCmd;
            uint xBufSize = 0;
            uint xTimeOut = 0;
            Byte[] byteData;
            Int32[] status = new Int32[1];
            // t is the marshaled size of one AM4ALinearParams, which is what StructureToPtr
            // writes, so every struct offset below steps by this size and not by the managed size.
            int t = Marshal.SizeOf(typeof(AM4ALinearParams));
            Double[] time = new Double[1];
            
            tTime = 0;

            // Holding PMCXILock makes building DataBuffer, sending it and reading rcvBuffer one
            // step for every caller that takes the same lock. Without it, another command could
            // replace the shared buffers between the send and the reads.
            lock (Pmcxi.PMCXILock)
            {
                xCmd = 2835;
                // The first 24 payload bytes hold wsID, xNum and four ID slots, and room for four
                // structs follows. With the 8 leading bytes the array is 32 + 4t long, so struct i
                // starts at 32 + i*t and the fourth slot ends exactly at the array's end.
                xBufSize = (uint)(3 * sizeof(double) + 4 * t);
                xTimeOut = 20;//sec. 

                // A new array is allocated on every call, so nothing from an earlier command
                // carries over and every byte not written below goes out as zero.
                Pmcxi.DataBuffer = new Byte[xBufSize + 8];

                byteData = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8, byteData.Length);
                byteData = BitConverter.GetBytes(xNum);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 12, byteData.Length);
                
                // Mover IDs take 4-byte slots from 16; for example the third mover (i = 2) lands
                // at 16 + 8 = 24. The fourth slot ends at 31, right before the first struct at 32,
                // so this layout holds at most four movers.
                for (int i = 0; i < xNum; i++)
                {
                    byteData = BitConverter.GetBytes(xbotID[i]);
                    Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 16 + i * (int)sizeof(int), byteData.Length);
                }

                // Pinning keeps the addresses from UnsafeAddrOfPinnedArrayElement valid while
                // StructureToPtr writes into the array. Passing false skips freeing old contents,
                // since the array was just allocated.
                var handle = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                for (int i = 0; i < xNum; i++)
                {
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 32 + i * t);
                    Marshal.StructureToPtr(minfo[i], Pmcxi.DataBufPtr, false);
                }

                // The send is given xBufSize, the payload length, not the array length. On success
                // the reply holds the status int at offset 8 and the motion time as a double at
                // offset 16; bytes 12–15 are not read.
                if (Pmcxi.SendAndReceivePMCCmd(xCmd, xBufSize, xTimeOut, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, status, 0, sizeof(int));
                    rtn = status[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, time, 0, sizeof(Double));
                    tTime = time[0];
                }
                else
                {
                    rtn = -1;
                }
                // The pin is released only after the exchange and still inside the lock.
                handle.Free();
            }
            return rtn;
        }
        //AM4A 6 DOF Synchronized Motion:
        public int Syn6DMotion(int wsID, int xNum, int[] xbotID, AM4A6DOFParams[] minfo, out double tTime)
        {
            // Syn6DMotion uses SynMotion's layout with command 2875 and AM4A6DOFParams structs.
            // wsID goes at 8, xNum at 12 and up to four IDs at 16–31, with structs from 32 in
            // steps of the marshaled 6-DOF size. The reply gives the status at 8 and the time at
            // 16.
            int rtn = 0;
            uint xCmd;
            uint xBufSize = 0;
            uint xTimeOut = 0;
            Byte[] byteData;
            Int32[] status = new Int32[1];
            int t = Marshal.SizeOf(typeof(AM4A6DOFParams));
            Double[] time = new Double[1];

            tTime = 0;

            lock (Pmcxi.PMCXILock)
            {
                xCmd = 2875;
                // Sized like SynMotion, with 24 bytes for wsID, xNum and four ID slots plus four
                // struct slots, so xNum is limited to four here too.
                xBufSize = (uint)(3 * sizeof(double) + 4 * t);
                xTimeOut = 20;//sec. 

                Pmcxi.DataBuffer = new Byte[xBufSize + 8];

                byteData = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8, byteData.Length);
                byteData = BitConverter.GetBytes(xNum);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 12, byteData.Length);

                for (int i = 0; i < xNum; i++)
                {
                    byteData = BitConverter.GetBytes(xbotID[i]);
                    Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 16 + i * (int)sizeof(int), byteData.Length);
                }

                var handle = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                for (int i = 0; i < xNum; i++)
                {
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 32 + i * t);
                    Marshal.StructureToPtr(minfo[i], Pmcxi.DataBufPtr, false);
                }

                if (Pmcxi.SendAndReceivePMCCmd(xCmd, xBufSize, xTimeOut, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, status, 0, sizeof(int));
                    rtn = status[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, time, 0, sizeof(Double));
                    tTime = time[0];
                }
                else
                {
                    rtn = -1;
                }
                handle.Free();
            }
            return rtn;
        }
        //AM4A Asynchronized Motion:
        public int ASynMotion(int wsID, int xNum, int mode, int[] xbotID, PMCXYPos[] minfo, bool isOverhangAllowed = false)
        {
            // ASynMotion sends command 2836 to move each listed mover to its own PMCXYPos target
            // and returns only the controller status. The frame is always sized for 250 movers
            // whatever xNum is, and unused ID and struct slots stay zero.
            int rtn = 0;
            uint xCmd;
            uint xBufSize = 0;
            uint xTimeOut = 0;
            Byte[] byteData;
            Int32[] status = new Int32[1];
            int size = Marshal.SizeOf(typeof(PMCXYPos));

            lock (Pmcxi.PMCXILock)
            {
                xCmd = 2836;
                // The payload has 16 bytes of leading fields, then 250 ID slots reaching buffer
                // index 1024, then 250 struct slots, then 8 bytes for the overhang flag. That
                // makes the array 1032 + 250*size long.
                xBufSize = (uint)(4 * sizeof(int) + 250 * sizeof(int) + 250 * size + 8);
                xTimeOut = 20;//sec

                Pmcxi.DataBuffer = new Byte[xBufSize + 8];

                byteData = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8, byteData.Length);
                byteData = BitConverter.GetBytes(xNum);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 12, byteData.Length);
                // mode sits at 16, and bytes 20–23 are left zero before the ID table starts at 24.
                byteData = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 16, byteData.Length);

                // IDs fill 24 + 4i, so the last slot (i = 249) ends at 1023, directly before the
                // struct area at 1024. This layout needs xNum to be at most 250.
                for (int i = 0; i < xNum; i++)
                {
                    byteData = BitConverter.GetBytes(xbotID[i]);
                    Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 24 + i * sizeof(int), byteData.Length);
                }
                var handle = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                for (int i = 0; i < xNum; i++)
                {
                    // Struct i starts at 1024 + i*size whatever xNum is, so positions always sit
                    // at fixed places in the frame.
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 1024 + i * size);

                    Marshal.StructureToPtr(minfo[i], Pmcxi.DataBufPtr, false);
                }

                // BitConverter turns a bool into a single byte, 1 or 0. It goes at 24 + 250*(4 +
                // size) = 1024 + 250*size, the first byte after the last struct slot and inside
                // the 8 bytes reserved for it.
                byteData = BitConverter.GetBytes(isOverhangAllowed);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 24 + 250 * (sizeof(int) + size), byteData.Length);

                if (Pmcxi.SendAndReceivePMCCmd(xCmd, xBufSize, xTimeOut, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, status, 0, sizeof(int));
                    rtn = status[0];
                }
                else
                {
                    rtn = -1;
                }
                handle.Free();
            }
            return rtn;
        }

        //AM4A AutoDrive:
        public int AutoDrive(int zoneID, int xNum, int mode, float mvel, float macc, int[] xbotID, PMCXYPos[] minfo, bool isOverhangAllowed = false)
        {
            // AutoDrive sends command 2856 to route up to 250 movers to PMCXYPos targets within
            // zoneID, with speed mvel and acceleration macc, and returns only the controller
            // status.
            int rtn = 0;
            uint xCmd;
            uint xBufSize = 0;
            uint xTimeOut = 0;
            Byte[] byteData;
            Int32[] status = new Int32[1];
            int size = Marshal.SizeOf(typeof(PMCXYPos));

            lock (Pmcxi.PMCXILock)
            {
                xCmd = 2856;
                // The payload has 24 bytes of leading fields, 250 ID slots, 250 struct slots and 8
                // bytes for the flag. The ID table spans buffer 32–1031, structs start at 1032,
                // and the array is 1040 + 250*size long.
                xBufSize = (uint)(6 * sizeof(int) + 250 * sizeof(int) + 250 * size + 8);
                xTimeOut = 20;//sec

                Pmcxi.DataBuffer = new Byte[xBufSize + 8];

                // There is no workstation field here, so bytes 8–11 stay zero, and xNum, mode and
                // zoneID take offsets 12, 16 and 20.
                byteData = BitConverter.GetBytes(xNum);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 12, byteData.Length);
                byteData = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 16, byteData.Length);
                byteData = BitConverter.GetBytes(zoneID);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 20, byteData.Length);
                // mvel and macc are written as 4-byte floats at 24 and 28, not as doubles.
                byteData = BitConverter.GetBytes(mvel);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 24, byteData.Length);
                byteData = BitConverter.GetBytes(macc);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 28, byteData.Length);

                for (int i = 0; i < xNum; i++)
                {
                    byteData = BitConverter.GetBytes(xbotID[i]);
                    Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 32 + i * sizeof(int), byteData.Length);
                }
                var handle = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                for (int i = 0; i < xNum; i++)
                {
                    // Struct i sits at 32 + 1000 + i*size = 1032 + i*size; for example i = 1 gives
                    // 1032 + size.
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 32 + 250 * sizeof(int) + i * size);

                    Marshal.StructureToPtr(minfo[i], Pmcxi.DataBufPtr, false);
                }
                // The flag byte goes at 32 + 250*(4 + size) = 1032 + 250*size, right after the
                // last struct slot.
                byteData = BitConverter.GetBytes(isOverhangAllowed);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 32 + 250 * (sizeof(int) + size), byteData.Length);

                if (Pmcxi.SendAndReceivePMCCmd(xCmd, xBufSize, xTimeOut, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, status, 0, sizeof(int));
                    rtn = status[0];
                }
                else
                {
                    rtn = -1;
                }
                handle.Free();
            }
            return rtn;
        }

        //AM4A Buffer Ctrl:
        public int MotionBufferCtrl(int regID, int xbotID, int signal, out AM4AMBufferStatus bufSta)
        {
            // MotionBufferCtrl sends command 2837 with regID, xbotID and signal for one mover and
            // returns the status along with the buffer state decoded from the reply. bufSta is
            // created before the lock, so after a failure the caller still gets an
            // AM4AMBufferStatus with default fields.
            int rtn = 0;
            uint xCmd;
            uint xBufSize = 0;
            uint xTimeOut = 0;
            Byte[] byteData;
            Int32[] status = new Int32[1];

            bufSta = new AM4AMBufferStatus();
            lock (Pmcxi.PMCXILock)
            {
                xCmd = 2837;
                // Three ints make up the 12-byte payload, at buffer indices 8, 12 and 16.
                xBufSize = 12;
                xTimeOut = 20;

                Pmcxi.DataBuffer = new Byte[xBufSize + 8];

                byteData = BitConverter.GetBytes(regID);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8, byteData.Length);
                byteData = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 12, byteData.Length);
                byteData = BitConverter.GetBytes(signal);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 16, byteData.Length);
                if (Pmcxi.SendAndReceivePMCCmd(xCmd, xBufSize, xTimeOut, false, true))
                {
                    // The reply holds the status at 8, then four ints from 16 for isBlocked,
                    // motionNum, nextLB and lastLB. The one-element status array is reused as
                    // scratch for each read.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, status, 0, sizeof(int));
                    rtn = status[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, status, 0, sizeof(int));
                    // Convert.ToBoolean maps any nonzero int to true, so isBlocked is false only
                    // when the controller sends 0.
                    bufSta.isBlocked = Convert.ToBoolean(status[0]);
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 20, status, 0, sizeof(int));
                    bufSta.motionNum = status[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, status, 0, sizeof(int));
                    bufSta.nextLB = status[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 28, status, 0, sizeof(int));
                    bufSta.lastLB = status[0];

                }
                else
                {
                    rtn = -1;
                }
            }
            return rtn;
        }

        //AM4A X groups Ctrl:
        public int XGroupCtrl(int op, int regID, int Bmode, int gID, int xNum, int[] xbotID, out int gSta, out int QXNum, out int[] QXID)
        {
            // XGroupCtrl sends command 2838 with an operation code, group ID and member list, and
            // decodes a group status and a queried member list from the reply. The out values are
            // set before the lock, so a failed exchange leaves gSta and QXNum at 0 and QXID as 32
            // zeros.
            int rtn = 0;
            uint xCmd;
            uint xBufSize = 0;
            uint xTimeOut = 0;
            Byte[] byteData;
            Int32[] status = new Int32[1];
            int tmp = 0;
            QXNum = 0;
            QXID = new int[32];
            gSta = 0;

            lock (Pmcxi.PMCXILock)
            {
                xCmd = 2838;
                // The payload is 4 leading ints, 32 ID slots and 2 more ints, 152 bytes in all.
                // That makes the array 160 bytes, and the ID table at 32–159 ends at its last
                // byte.
                xBufSize = (uint)(4 * sizeof(int) + 32 * sizeof(int) + 2 * sizeof(int));
                xTimeOut = 20;//sec

                Pmcxi.DataBuffer = new Byte[xBufSize + 8];

                byteData = BitConverter.GetBytes(op);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8, byteData.Length);
                byteData = BitConverter.GetBytes(regID);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 12, byteData.Length);
                // Bmode sits at 16 and bytes 20–23 stay zero; gID and xNum follow at 24 and 28.
                byteData = BitConverter.GetBytes(Bmode);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 16, byteData.Length);
                byteData = BitConverter.GetBytes(gID);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 24, byteData.Length);
                byteData = BitConverter.GetBytes(xNum);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 28, byteData.Length);
                // xNum itself is sent unchanged at 28, but at most 32 IDs are copied because the
                // table has exactly 32 slots. For example, xNum = 40 writes 32 IDs and still
                // reports 40.
                if (xNum > 32)
                {
                    tmp = 32;
                }
                else
                {
                    tmp = xNum;
                }

                for (int i = 0; i < tmp; i++)
                {
                    byteData = BitConverter.GetBytes(xbotID[i]);
                    Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 32 + i * sizeof(int), byteData.Length);
                }
                if (Pmcxi.SendAndReceivePMCCmd(xCmd, xBufSize, xTimeOut, false, true))
                {
                    // The reply holds the status at 8, gSta at 16, QXNum at 20, and then QXNum IDs
                    // from 24 in 4-byte steps. QXID always has 32 entries, and those past QXNum
                    // stay 0.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, status, 0, sizeof(int));
                    rtn = status[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, status, 0, sizeof(int));
                    gSta = status[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 20, status, 0, sizeof(int));
                    QXNum = status[0];
                    for (int i = 0; i < QXNum; i++)
                    {
                        Buffer.BlockCopy(Pmcxi.rcvBuffer, 24 + i * sizeof(int), status, 0, sizeof(int));
                        QXID[i] = status[0];
                    }
                }
                else
                {
                    rtn = -1;
                }
            }
            return rtn;
        }

        //Motion Macro:
        public int MotionMacroCtrl(int op, int regID, int maID, out int state, out int cmdNum)
        {
            // MotionMacroCtrl sends command 2839 with op, regID and maID and returns the status
            // plus the macro's state and cmdNum. Both outputs stay 0 when the exchange fails.
            int rtn = 0;
            uint xCmd;
            uint xBufSize = 0;
            uint xTimeOut = 0;
            Byte[] byteData;
            Int32[] status = new Int32[1];

            state = 0;
            cmdNum = 0;

            lock (Pmcxi.PMCXILock)
            {
                xCmd = 2839;
                // The payload is 44 bytes, eleven ints, though only the first three are filled;
                // the other eight go out as zeros.
                xBufSize = 11 * sizeof(int);
                xTimeOut = 20;

                Pmcxi.DataBuffer = new Byte[xBufSize + 8];

                byteData = BitConverter.GetBytes(op);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8, byteData.Length);
                byteData = BitConverter.GetBytes(regID);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 12, byteData.Length);
                byteData = BitConverter.GetBytes(maID);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 16, byteData.Length);
                if (Pmcxi.SendAndReceivePMCCmd(xCmd, xBufSize, xTimeOut, false, true))
                {
                    // The reply holds the status at 8, state at 16 and cmdNum at 20, with bytes
                    // 12–15 not read.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, status, 0, sizeof(int));
                    rtn = status[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, status, 0, sizeof(int));
                    state = status[0];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 20, status, 0, sizeof(int));
                    cmdNum = status[0];
                }
                else
                {
                    rtn = -1;
                }
            }
            return rtn;
        }
        public int RunMacroMotion(int cmdLB, int regID, int maID, int xbotID)
        {
            // RunMacroMotion sends command 2840 as four ints, cmdLB, regID, maID and xbotID at 8,
            // 12, 16 and 20, and returns only the controller status.
            int rtn = 0;
            uint xCmd;
            uint xBufSize = 0;
            uint xTimeOut = 0;
            Byte[] byteData;
            Int32[] status = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                xCmd = 2840;
                xBufSize = 4 * sizeof(int);
                xTimeOut = 20;

                Pmcxi.DataBuffer = new Byte[xBufSize + 8];

                byteData = BitConverter.GetBytes(cmdLB);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8, byteData.Length);
                byteData = BitConverter.GetBytes(regID);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 12, byteData.Length);
                byteData = BitConverter.GetBytes(maID);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 16, byteData.Length);
                byteData = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 20, byteData.Length);

                if (Pmcxi.SendAndReceivePMCCmd(xCmd, xBufSize, xTimeOut, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, status, 0, sizeof(int));
                    rtn = status[0];
                }
                else
                {
                    rtn = -1;
                }
            }
            return rtn;
        }

        //G code
        public int RunGCodeMotion(int cmdLB, int regID, int gcodeID, int xbotID)
        {
            // RunGCodeMotion uses the same four-int frame as RunMacroMotion but with command 2861,
            // and it carries gcodeID where that method carries maID.
            int rtn = 0;
            uint xCmd;
            uint xBufSize = 0;
            uint xTimeOut = 0;
            Byte[] byteData;
            Int32[] status = new Int32[1];

            lock (Pmcxi.PMCXILock)
            {
                xCmd = 2861;
                xBufSize = 4 * sizeof(int);
                xTimeOut = 20;

                Pmcxi.DataBuffer = new Byte[xBufSize + 8];

                byteData = BitConverter.GetBytes(cmdLB);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8, byteData.Length);
                byteData = BitConverter.GetBytes(regID);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 12, byteData.Length);
                byteData = BitConverter.GetBytes(gcodeID);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 16, byteData.Length);
                byteData = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 20, byteData.Length);

                if (Pmcxi.SendAndReceivePMCCmd(xCmd, xBufSize, xTimeOut, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, status, 0, sizeof(int));
                    rtn = status[0];
                }
                else
                {
                    rtn = -1;
                }
            }
            return rtn;
        }

        public int WaitUntil(int cmdLB, int regID, int xbotID, AM4AMotionTrigParams trigParams)
        {
            // WaitUntil sends command 2841 with cmdLB, regID, xbotID and the start and finish
            // triggers of trigParams, and returns only the status. Each trigger is written field
            // by field into a 48-byte block whose contents depend on its type, rather than
            // marshaled as a whole.
            int rtn = 0;
            uint xCmd;
            uint xBufSize = 0;
            uint xTimeOut = 0;
            Byte[] byteData;
            Int32[] status = new Int32[1];
            int size = 0;
            int offset = 0;

            lock (Pmcxi.PMCXILock)
            {
                xCmd = 2841;
                // Marshal.SizeOf on the instance gives the marshaled size of the whole trigger
                // struct, and the payload is that plus 16 bytes. All the fixed offsets written
                // below must fall inside the resulting 24 + size byte array.
                size = Marshal.SizeOf(trigParams);
                xBufSize = (uint)(4 * sizeof(int) + size);
                xTimeOut = 20;
                Pmcxi.DataBuffer = new Byte[xBufSize + 8];

                byteData = BitConverter.GetBytes(cmdLB);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8, byteData.Length);
                byteData = BitConverter.GetBytes(regID);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 12, byteData.Length);
                // xbotID sits at 16, bytes 20–23 are left zero, and the trigger option follows at
                // 24.
                byteData = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 16, byteData.Length);

                // After memory copy, we have to determin offset of next data because union data type is not fixed.

                //option:
                byteData = BitConverter.GetBytes(trigParams.option);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 24, byteData.Length);

                //start:
                offset = 24;
                // The start block begins at buffer 8 + 24 = 32, with type at 32, count at 36 and
                // type-specific data from 40. Bytes of the block that the chosen case does not
                // write stay zero.
                byteData = BitConverter.GetBytes(trigParams.start.type);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset, byteData.Length);
                byteData = BitConverter.GetBytes(trigParams.start.count);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 4, byteData.Length);

                // Only the fields that belong to start.type are copied; for example type 3 writes
                // cmdxID, cmdType, cmdLB and lType at 40, 44, 48 and 52. Any other type, including
                // 5–7 which the finish switch handles, sends just type and count.
                switch (trigParams.start.type)
                {
                    // delay_time starts at block offset 8, and its width is whatever BitConverter
                    // produces for its type.
                    case 0://delay time.
                        byteData = BitConverter.GetBytes(trigParams.start.data.delay_time);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 8, byteData.Length);
                        break;
                    case 1://IO port direct output:
                    case 2://IO port feedback
                        byteData = BitConverter.GetBytes(trigParams.start.data.chID);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 8, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.start.data.exType);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 12, byteData.Length);
                        break;
                    case 3://Command status:
                        byteData = BitConverter.GetBytes(trigParams.start.data.cmdxID);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 8, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.start.data.cmdType);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 12, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.start.data.cmdLB);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 16, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.start.data.lType);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 20, byteData.Length);
                        break;
                    // dispxID, dispMode and dispType step 4 bytes from +8. threshold, a and b then
                    // follow in 8-byte steps from +24, leaving +20 unwritten.
                    case 4://sensing
                        byteData = BitConverter.GetBytes(trigParams.start.data.dispxID);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 8, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.start.data.dispMode);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 12, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.start.data.dispType);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 16, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.start.data.threshold);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 24, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.start.data.a);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 32, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.start.data.b);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 40, byteData.Length);
                        break;
                    default:
                        break;
                }
                //finish:
                offset = 24 + 48;
                // The finish block starts 48 bytes after the start block, at buffer 8 + 72 = 80,
                // with type at 80, count at 84 and data from 88.
                byteData = BitConverter.GetBytes(trigParams.finish.type);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset, byteData.Length);
                byteData = BitConverter.GetBytes(trigParams.finish.count);
                Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 4, byteData.Length);

                // The finish trigger accepts the same types 0–4 as the start trigger, plus 5, 6
                // and 7, which each write two or three fields from +8. Any other value sends only
                // type and count.
                switch (trigParams.finish.type)
                {
                    case 0://delay time.
                        byteData = BitConverter.GetBytes(trigParams.finish.data.delay_time);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 8, byteData.Length);
                        break;
                    case 1://IO port direct output:
                    case 2://IO port feedback
                        byteData = BitConverter.GetBytes(trigParams.finish.data.chID);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 8, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.finish.data.exType);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 12, byteData.Length);
                        break;
                    case 3://Command status:
                        byteData = BitConverter.GetBytes(trigParams.finish.data.cmdxID);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 8, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.finish.data.cmdType);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 12, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.finish.data.cmdLB);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 16, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.finish.data.lType);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 20, byteData.Length);
                        break;
                    case 4://sensing
                        byteData = BitConverter.GetBytes(trigParams.finish.data.dispxID);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 8, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.finish.data.dispMode);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 12, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.finish.data.dispType);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 16, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.finish.data.threshold);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 24, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.finish.data.a);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 32, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.finish.data.b);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 40, byteData.Length);
                        break;
                    case 5://main port
                        byteData = BitConverter.GetBytes(trigParams.finish.data.mXID);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 8, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.finish.data.mType);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 12, byteData.Length);
                        break;
                    case 6://Feeder
                        byteData = BitConverter.GetBytes(trigParams.finish.data.fID);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 8, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.finish.data.fType);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 12, byteData.Length);
                        break;
                    // zID, zType and zTH go at block offsets 8, 12 and 16, that is buffer indices
                    // 88, 92 and 96.
                    case 7://Zone:
                        byteData = BitConverter.GetBytes(trigParams.finish.data.zID);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 8, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.finish.data.zType);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 12, byteData.Length);
                        byteData = BitConverter.GetBytes(trigParams.finish.data.zTH);
                        Buffer.BlockCopy(byteData, 0, Pmcxi.DataBuffer, 8 + offset + 16, byteData.Length);
                        break;
                    default:
                        break;
                }

                // Only the status at reply offset 8 is read, and no trigger state is returned.
                if (Pmcxi.SendAndReceivePMCCmd(xCmd, xBufSize, xTimeOut, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, status, 0, sizeof(int));
                    rtn = status[0];
                }
                else
                {
                    rtn = -1;
                }
            }
            return rtn;
        }
    }
}
