/*
 * Turns each AM4A operation into a typed method that serializes its arguments into a request,
 * exchanges it through the shared Pmcxi object, and decodes the reply. Every method holds
 * Pmcxi.PMCXILock for the whole exchange. Inside the lock it replaces Pmcxi.DataBuffer with a new
 * zeroed array of payload length plus 8 bytes and writes its arguments at fixed offsets from byte
 * 8 upward, in the host byte order BitConverter produces. It then calls SendAndReceiveLORRETORCmd
 * with a code, that payload length and a timeout of 20, and reads a 32-bit result from byte 8 of
 * Pmcxi.rcvBuffer. A false return from the exchange is reported as -1.
 */
using System;
using System.Runtime.InteropServices;

namespace IXTELIX
{
	/// <summary>
	/// Holds no state besides the Pmcxi reference. Request buffers, the reply buffer and the lock
	/// all live on that object, so calls made through one Pmcxi instance run one at a time.
	/// </summary>
	internal class AM4A 
	{

        /// <summary>
        /// Supplies PMCXILock, DataBuffer, DataBufPtr, rcvBuffer and SendAndReceiveLORRETORCmd to
        /// every method below. DataBuffer is reassigned on each call, so it must only be touched
        /// while PMCXILock is held.
        /// </summary>
        protected PMCXI Pmcxi;

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        // TITLE:
        //      AutoDrive
        // DESCRIPTION:
        //      Produces series of point-to-point up-down motions
        //      from one source position to multiple target positions
        // PARAMETERS:
        //      [in]
        //           zoneID    : zone ID for operation
        //           xNum      : number of X-BOTs to be handled in this operation
        //           mode      : 0(OVERHEAD_EX)/1(OVERHEAD)/2(OVERHEAD_QEUE_OUT)/3(DBL_OVERHEAD_QUEUE_OUT)
        //           mvel      : override velocity of motions in zone, when mvel>0 and <=100
        //           macc      : override acceleration of motions in zone, when macc>0 and <=100
        //           xbotID[]  : IDs of target X-BOTs, each should be the registered (in-zone), otherwise ignored
        //           minfo[]   : target position info
        // RETURN:
        //           If no error, 0(GCSERR_NO_ERROR) or a positive integr is returned.
        //           Otherwise, a negative integer is returned.
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        public int AutoDrive(int zoneID, int xNum, int mode, float mvel, float macc, int[] xbotID, PMCXYPos[] minfo, bool isOverhangAllowed = (Boolean)false)
        {
            int result = 0;
            uint code;
            uint length = 0;
            uint timeout = 0;
            
            Byte[] buf;
            // One-element scratch array used as the Buffer.BlockCopy target, so that 4 reply bytes
            // become an int without pointer code.
            Int32[] ret = { 0 };
            // Marshalled size of one PMCXYPos. The 250-entry position area and the offset of the
            // trailing overhang flag are both computed from it.
            int sizeofoffset = Marshal.SizeOf(typeof(PMCXYPos));

            /* Sends a command to GCS and receives data returned */
            lock (Pmcxi.PMCXILock) {
                code = (uint)2856;
                // Payload is a fixed 1024-byte header and ID area, room for 250 positions, and 8
                // more bytes for the flag. The size is the same whatever xNum is, and DataBuffer
                // gets 8 bytes beyond it.
                length = (uint)(1024 + 250*sizeofoffset + 8);
                timeout = (uint)20; // 20 seconds
                Pmcxi.DataBuffer = new Byte[length + 8];

                // xNum goes at byte 12, mode at 16, zoneID at 20, mvel at 24 and macc at 28. Bytes
                // 8 to 11 are never written and stay zero.
                buf = BitConverter.GetBytes(xNum);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*3, buf.Length);

                buf = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*4, buf.Length);

                buf = BitConverter.GetBytes(zoneID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*5, buf.Length);

                // mvel and macc are floats, so each takes 4 bytes, the same width as the int slots
                // around them.
                buf = BitConverter.GetBytes(mvel);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*6, buf.Length);

                buf = BitConverter.GetBytes(macc);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*7, buf.Length);

                // Target IDs are packed from byte 32 at 4 bytes each, so ID i lands at 32 + 4*i.
                // The area ends at byte 1032 (8 + 1024), which leaves room for 250 IDs; for xNum =
                // 250 the last ID occupies bytes 1028 to 1031. xbotID must have at least xNum
                // entries.
                for(int i = 0 ; i < xNum ; i++)
                {
                    buf = BitConverter.GetBytes(xbotID[i]);
                    Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*8 + i*sizeof(Int32), buf.Length);
                }
                // Pins DataBuffer so the addresses that UnsafeAddrOfPinnedArrayElement returns
                // stay valid while StructureToPtr copies the structs into the array.
                GCHandle hDataBuffer = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);

                for(int i = 0 ; i < xNum ; i++)
                {
                    // Position i starts at byte 1032 + i*sizeofoffset, right after the ID area.
                    // For example, the third position (i = 2) begins at 1032 + 2*sizeofoffset.
                    // minfo must have at least xNum entries.
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, sizeof(Int32)*2 + 1024 + i*sizeofoffset);
                    Marshal.StructureToPtr(minfo[i], Pmcxi.DataBufPtr, false);
                }

                // BitConverter turns the bool into a single byte (1 or 0). It is written just past
                // the 250th position slot, at 1032 + 250*sizeofoffset, however many positions were
                // actually filled.
                buf = BitConverter.GetBytes(isOverhangAllowed);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*2 + 1024 + 250*sizeofoffset, buf.Length);

                // Sends the filled DataBuffer with the payload length computed above. The two
                // boolean arguments are the same in every method here.
                if(Pmcxi.SendAndReceiveLORRETORCmd(code, length, timeout, false, true))
                {
                    // The 32-bit result sits at byte 8 of the reply. It is returned unchanged, so
                    // the caller sees any positive, zero or negative value the reply holds.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(Int32)*2, ret, 0, sizeof(Int32));
                    result = ret[0];
                }
                else
                {
                    // A failed exchange is reported as -1 and the reply buffer is not read.
                    result = -1;
                }
                // Releases the pin only after the exchange has finished, so the buffer stays fixed
                // for the whole send.
                hDataBuffer.Free();
            }

            return result;    
        }
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        // TITLE:
        //      MotionBufferCtrl
        // DESCRIPTION:
        //      control the block state of XBot motion buffer
        // PARAMETERS:
        //      [in]
        //           regID  : region that the X-BOT will be processed in
        //           xbotID : X-BOT ID
        //           signal : buffer control signal
        //      [out]
        //           bufSta    : buffer status
        // RETURN:
        //           0/-1(LIB_ERR_SEND_DATA)/-2(LIB_ERR_RCV_DATA)
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        public int MotionBufferCtrl(int regID, int xbotID, int signal, out AM4AMBufferStatus bufSta)
        {
            int result = 0;
            uint code;
            uint length = 0;
            uint timeout = 0;

            Byte[] buf;
            Int32[] ret = { 0 };
            // Created before the lock so the out parameter is always assigned. When the exchange
            // fails the caller gets a status whose fields hold their defaults.
            bufSta = new AM4AMBufferStatus();

            /* Sends a command to GCS and receives data returned */
            lock (Pmcxi.PMCXILock) {
                code = (uint)2837;
                // Payload is three ints (12 bytes), placed at bytes 8, 12 and 16 of a 20-byte
                // buffer.
                length = (uint)(3*sizeof(Int32));
                timeout = (uint)20; // 20 seconds
                Pmcxi.DataBuffer = new Byte[length + 8];

                buf = BitConverter.GetBytes(regID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*2, buf.Length);

                buf = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*3, buf.Length);

                buf = BitConverter.GetBytes(signal);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*4, buf.Length);

                if(Pmcxi.SendAndReceiveLORRETORCmd(code, length, timeout, false, true))
                {
                    // Reply layout: result at byte 8, bytes 12 to 15 skipped, then four status
                    // ints at 16, 20, 24 and 28.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(Int32)*2, ret, 0, sizeof(Int32));
                    result = ret[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(Int32)*4, ret, 0, sizeof(Int32));
                    // Convert.ToBoolean maps any nonzero int to true, so only an exact 0 means not
                    // blocked.
                    bufSta.isBlocked = Convert.ToBoolean(ret[0]);

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(Int32)*5, ret, 0, sizeof(Int32));
                    bufSta.motionNum = ret[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(Int32)*6, ret, 0, sizeof(Int32));
                    bufSta.nextLB = ret[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(Int32)*7, ret, 0, sizeof(Int32));
                    bufSta.lastLB = ret[0];
                }
                else
                {
                    // The status fields are left at their defaults when the exchange fails.
                    result = -1;
                }
            }

            return result;
        }
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        // TITLE:
        //      XGroupCtrl
        // DESCRIPTION:
        //      associates a group of X-BOTs into a group
        // PARAMETERS:
        //      [in]
        //           op     : operation mode
        //           regID  : region ID that the X-BOT will be processed in
        //           Bmode  : the X-BOT mode when being processed
        //           gID    : group ID
        //           xNum   : number of descendants
        //           xbotID : X-BOT ID
        //      [out]
        //           gSta : group status
        //           QXNum : number of descendant X-Bots in queue
        //           QXID  : IDs of descendant X-Bots in queue
        // RETURN:
        //           0/-1(LIB_ERR_SEND_DATA)/-2(LIB_ERR_RCV_DATA)
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        public int XGroupCtrl(int op, int regID, int Bmode, int gID, int xNum, int[] xbotID, out int gSta, out int QXNum, out int[] QXID)
        {
            int result = 0;
            uint code;
            uint length = 0;
            uint timeout = 0;

            Byte[] buf;
            Int32[] ret = { 0 };
            int n = 0;

            // The out values are set before the lock so they are assigned even on failure. QXID
            // always has 32 elements, and any entry not filled from the reply stays 0.
            QXNum = 0;
            QXID = new int[32];
            gSta = 0;

            /* Sends a command to GCS and receives data returned */
            lock (Pmcxi.PMCXILock) {
                code = (uint)2838;
                // Six header ints plus 32 ID slots give a payload of 152 bytes and a 160-byte
                // buffer. The last ID slot, at 32 + 31*4 = 156, ends exactly at the buffer end.
                length = (uint)(sizeof(Int32)*(6 + 32)); // ID0~31
                timeout = (uint)20; // 20 seconds
                Pmcxi.DataBuffer = new Byte[length + 8];

                buf = BitConverter.GetBytes(op);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*2, buf.Length);
                buf = BitConverter.GetBytes(regID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*3, buf.Length);
                buf = BitConverter.GetBytes(Bmode);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*4, buf.Length);
                // op, regID and Bmode fill bytes 8, 12 and 16. Bytes 20 to 23 stay zero, and gID
                // goes at 24.
                buf = BitConverter.GetBytes(gID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*6, buf.Length);
                // The caller's xNum is sent as given, but only up to 32 IDs are copied. With xNum
                // = 40 the header says 40 and just xbotID[0..31] are written.
                buf = BitConverter.GetBytes(xNum);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*7, buf.Length);
                if(xNum > 32)
                    n = 32;
                else
                    n = xNum;
                // IDs are packed from byte 32, four bytes apart. xbotID must hold at least
                // min(xNum, 32) entries.
                for(int i = 0 ; i < n ; i++)
                {
                    buf = BitConverter.GetBytes(xbotID[i]);
                    Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*8 + i*sizeof(Int32), buf.Length);
                }

                if(Pmcxi.SendAndReceiveLORRETORCmd(code, length, timeout, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(Int32)*2, ret, 0, sizeof(Int32));
                    result = ret[0];

                    // Reply: result at byte 8, group status at 16, queued count at 20, queued IDs
                    // from 24.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(Int32)*4, ret, 0, sizeof(Int32));
                    gSta = ret[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(Int32)*5, ret, 0, sizeof(Int32));
                    QXNum = ret[0];

                    // The number of IDs read is bounded by the reported count, by QXID's 32 slots,
                    // and by the whole ints left in rcvBuffer after byte 24. For example, QXNum =
                    // 50 with a 100-byte reply gives min(50, 32) = 32, then (100 - 24)/4 = 19, so
                    // 19 IDs are read. A zero or negative QXNum reads none.
                    n = Math.Min(QXNum, QXID.Length);
                    n = Math.Min(n, (Pmcxi.rcvBuffer.Length - sizeof(Int32)*6) / sizeof(Int32));
                    for(int i = 0 ; i < n ; i++)
                    {
                        Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(Int32)*6 + i*sizeof(Int32), ret, 0, sizeof(Int32));
                        QXID[i] = ret[0];
                    }
                }
                else
                {
                    // On failure gSta, QXNum and every QXID entry remain 0.
                    result = -1;
                }
            }

            return result;
        }
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        // TITLE:
        //      MotionMacroCtrl
        // DESCRIPTION:
        //      operates a macro
        // PARAMETERS:
        //      [in]
        //           op     : operation mode
        //           regID  : region ID that the X-BOT will be processed in
        //           maID   : Macro ID
        //      [out]
        //           state  : state 1(pause)/2(interrupted by fatal error of XBot)/3(stop)
        //           cmdNum  : the current number of loaded commands in the macro
        // RETURN:
        //           0/-1(LIB_ERR_SEND_DATA)/-2(LIB_ERR_RCV_DATA)
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        public int MotionMacroCtrl(int op, int regID, int maID, out int state, out int cmdNum)
        {
            int result = 0;
            uint code;
            uint length = 0;
            uint timeout = 0;

            Byte[] buf;
            Int32[] ret = { 0 };

            // Both outputs are zeroed first, so a failed exchange returns them as 0.
            state = 0;
            cmdNum = 0;

            /* Sends a command to GCS and receives data returned */
            lock (Pmcxi.PMCXILock) {
                code = (uint)2839;
                // The payload is declared as 11 ints (44 bytes, 52-byte buffer), but only three
                // are written. Everything from byte 20 on is sent as zero.
                length = (uint)(sizeof(Int32)*11);
                timeout = (uint)20; // 20 seconds
                Pmcxi.DataBuffer = new Byte[length + 8];

                // op, regID and maID occupy bytes 8, 12 and 16.
                buf = BitConverter.GetBytes(op);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*2, buf.Length);
                buf = BitConverter.GetBytes(regID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*3, buf.Length);
                buf = BitConverter.GetBytes(maID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*4, buf.Length);

                if(Pmcxi.SendAndReceiveLORRETORCmd(code, length, timeout, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(Int32)*2, ret, 0, sizeof(Int32));
                    result = ret[0];

                    // The state and command count are read from bytes 16 and 20 of the reply.
                    // Bytes 12 to 15 are skipped.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(Int32)*4, ret, 0, sizeof(Int32));
                    state = ret[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(Int32)*5, ret, 0, sizeof(Int32));
                    cmdNum = ret[0];
                }
                else
                {
                    // The outputs keep their zero values when the exchange fails.
                    result = -1;
                }
            }

            return result;
        }
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        // TITLE:
        //      RunMacroMotion
        // DESCRIPTION:
        //      Sends a command to AM4A
        // PARAMETERS:
        //      [in]
        //           cmdLB  : command label for WaitUntil function
        //           regID  : region ID that the X-BOT will be processed in
        //           maID   : Macro ID
        //           xbotID : X-BOT ID
        // RETURN:
        //           0/-1(LIB_ERR_SEND_DATA)/-2(LIB_ERR_RCV_DATA)
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        public int RunMacroMotion(int cmdLB, int regID, int maID, int xbotID)
        {
            int result = 0;
            uint code;
            uint length = 0;
            uint timeout = 0;

            Byte[] buf;
            Int32[] ret = { 0 };

            /* Sends a command to GCS and receives data returned */
            lock (Pmcxi.PMCXILock) {
                code = (uint)2840;
                // Four ints (16 bytes) go at bytes 8, 12, 16 and 20 of a 24-byte buffer, in the
                // order cmdLB, regID, maID, xbotID.
                length = (uint)(sizeof(Int32)*4);
                timeout = (uint)20; // 20 seconds
                Pmcxi.DataBuffer = new Byte[length + 8];

                buf = BitConverter.GetBytes(cmdLB);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*2, buf.Length);

                buf = BitConverter.GetBytes(regID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*3, buf.Length);

                buf = BitConverter.GetBytes(maID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*4, buf.Length);

                buf = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*5, buf.Length);

                if(Pmcxi.SendAndReceiveLORRETORCmd(code, length, timeout, false, true))
                {
                    // Only the result at byte 8 is read back. No other reply field is decoded.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(Int32)*2, ret, 0, sizeof(Int32));
                    result = ret[0];
                }
                else
                {
                    result = -1;
                }
            }

            return result;
        }
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        // TITLE:
        //      RunGCodeMotion
        // DESCRIPTION:
        //      Executes a preloaded GCODE
        // PARAMETERS:
        //      [in]
        //           cmdLB  : command label
        //           regID  : region ID that the X-BOT will be processed in
        //           gcodeID: Result ID from the command call of GCODE_LOAD
        //           xbotID : X-BOT ID
        // RETURN:
        //           0/-1(LIB_ERR_SEND_DATA)/-2(LIB_ERR_RCV_DATA)
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        public int RunGCodeMotion(int cmdLB, int regID, int gcodeID, int xbotID)
        {
            int result = 0;
            uint code;
            uint length = 0;
            uint timeout = 0;

            Byte[] buf;
            Int32[] ret = { 0 };

            /* Sends a command to GCS and receives data returned */
            lock (Pmcxi.PMCXILock) {
                code = (uint)2861;
                // Same 16-byte, four-int layout as RunMacroMotion, with gcodeID in the third slot
                // (byte 16) where RunMacroMotion puts maID.
                length = (uint)(sizeof(Int32)*4);
                timeout = (uint)20; // 20 seconds
                Pmcxi.DataBuffer = new Byte[length + 8];

                buf = BitConverter.GetBytes(cmdLB);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*2, buf.Length);

                buf = BitConverter.GetBytes(regID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*3, buf.Length);

                buf = BitConverter.GetBytes(gcodeID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*4, buf.Length);

                buf = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*5, buf.Length);
                
                if(Pmcxi.SendAndReceiveLORRETORCmd(code, length, timeout, false, true))
                {
                    // Only the 32-bit result at byte 8 is decoded.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(Int32)*2, ret, 0, sizeof(Int32));
                    result = ret[0];
                }
                else
                {
                    result = -1;
                }
            }

            return result;
        }
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        // TITLE:
        //      WaitUntil
        // DESCRIPTION:
        //      Set condition to which move command pointer waits
        // PARAMETERS:
        //      [in]
        //           cmdLB    : command label
        //           regID    : region ID in which the X-BOT will be processed
        //           xbotID   : target X-BOT ID
        //           trigParams: trigger parameters
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        public int WaitUntil(int cmdLB, int regID, int xbotID, AM4AMotionTrigParams trigParams)
        {
            int result = 0;
            uint code;
            uint length = 0;
            uint timeout = 0;

            Byte[] buf;
            Int32[] ret = { 0 };

            int sizeofT = 0;
            int i32startingpoint = 0;

            /* Sends a command to GCS and receives data returned */
            lock (Pmcxi.PMCXILock) {
                code = (uint)2841;
                // The payload size follows the marshalled size of the trigger struct, so the
                // buffer is 16 + sizeofT + 8 bytes. The fixed offsets written below, up to the
                // finish block's data at byte 120, must fall inside that buffer.
                sizeofT = Marshal.SizeOf<AM4AMotionTrigParams>(trigParams);
                // Four header ints plus the trigger struct make up the payload length passed to
                // the exchange.
                length = (uint)((sizeof(Int32)*4) + sizeofT);
                timeout = (uint)20; // 20 seconds
                Pmcxi.DataBuffer = new Byte[length + 8];

                buf = BitConverter.GetBytes(cmdLB);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*2, buf.Length);

                buf = BitConverter.GetBytes(regID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*3, buf.Length);

                buf = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*4, buf.Length);
                
                // cmdLB, regID and xbotID sit at bytes 8, 12 and 16. Bytes 20 to 23 stay zero, and
                // option goes at 24.
                buf = BitConverter.GetBytes(trigParams.option);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*6, buf.Length);

                /* set starting point */
                i32startingpoint = 6 * sizeof(Int32);

                // The start condition block is based at 24 beyond the 8-byte prefix: type at byte
                // 32, count at 36, and the type-specific data from byte 40.
                buf = BitConverter.GetBytes(trigParams.start.type);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 2) + i32startingpoint, buf.Length);

                buf = BitConverter.GetBytes(trigParams.start.count);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 3) + i32startingpoint, buf.Length);


                    // Only the fields belonging to the chosen start type are written. Any start
                    // type other than 0 to 4 sends only type and count, with the data area left
                    // zero.
                    switch (trigParams.start.type)
                    {
                        case 0: 
                            // Type 0 carries a single delay value at byte 40.
                            buf = BitConverter.GetBytes(trigParams.start.data.delay_time);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 4) + i32startingpoint, buf.Length);
                            break;
                        case 1:
                        case 2:
                            // Types 1 and 2 share a layout: chID at byte 40 and exType at 44.
                            buf = BitConverter.GetBytes(trigParams.start.data.chID);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 4) + i32startingpoint, buf.Length);
                            buf = BitConverter.GetBytes(trigParams.start.data.exType);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 5) + i32startingpoint, buf.Length);
                            break;
                        case 3: //cmdinq
                            // Type 3 fills four consecutive slots: cmdxID at 40, cmdType at 44,
                            // cmdLB at 48, lType at 52.
                            buf = BitConverter.GetBytes(trigParams.start.data.cmdxID);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 4) + i32startingpoint, buf.Length);
                            buf = BitConverter.GetBytes(trigParams.start.data.cmdType);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 5) + i32startingpoint, buf.Length);
                            buf = BitConverter.GetBytes(trigParams.start.data.cmdLB);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 6) + i32startingpoint, buf.Length);
                            buf = BitConverter.GetBytes(trigParams.start.data.lType);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32)*7) + i32startingpoint, buf.Length);
                            break;
                        case 4: //X-Disp
                            // Type 4 writes dispxID, dispMode and dispType at 40, 44 and 48.
                            buf = BitConverter.GetBytes(trigParams.start.data.dispxID);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 4) + i32startingpoint, buf.Length);
                            buf = BitConverter.GetBytes(trigParams.start.data.dispMode);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 5) + i32startingpoint, buf.Length);
                            buf = BitConverter.GetBytes(trigParams.start.data.dispType);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 6) + i32startingpoint, buf.Length);

                            //layout alignment
                            buf = BitConverter.GetBytes(trigParams.start.data.threshold);
                            // Byte 52 is skipped, so threshold, a and b begin at 56, 64 and 72.
                            // Each gets an 8-byte slot on an 8-byte boundary.
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32)*8) + i32startingpoint, buf.Length);
                            buf = BitConverter.GetBytes(trigParams.start.data.a);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 10) + i32startingpoint, buf.Length);
                            buf = BitConverter.GetBytes(trigParams.start.data.b);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 12) + i32startingpoint, buf.Length);
                            break;
                    }

                    // The finish block starts 48 bytes after the start block's type field: finish
                    // type at byte 80, count at 84, data from 88. Its per-type offsets mirror the
                    // start block's.
                    i32startingpoint = 18 * sizeof(Int32);

                    buf = BitConverter.GetBytes(trigParams.finish.type);
                    Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 2) + i32startingpoint, buf.Length);

                    buf = BitConverter.GetBytes(trigParams.finish.count);
                    Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 3) + i32startingpoint, buf.Length);

                    // The finish condition accepts types 5, 6 and 7 in addition to the start
                    // block's 0 to 4. Any other type value writes only type and count.
                    switch (trigParams.finish.type)
                    {
                        case 0:
                            buf = BitConverter.GetBytes(trigParams.finish.data.delay_time);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 4) + i32startingpoint, buf.Length);
                            break;
                        case 1:
                        case 2:
                            buf = BitConverter.GetBytes(trigParams.finish.data.chID);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 4) + i32startingpoint, buf.Length);
                            buf = BitConverter.GetBytes(trigParams.finish.data.exType);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 5) + i32startingpoint, buf.Length);
                            break;
                        case 3: //cmdinq
                            buf = BitConverter.GetBytes(trigParams.finish.data.cmdxID);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 4) + i32startingpoint, buf.Length);
                            buf = BitConverter.GetBytes(trigParams.finish.data.cmdType);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 5) + i32startingpoint, buf.Length);
                            buf = BitConverter.GetBytes(trigParams.finish.data.cmdLB);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 6) + i32startingpoint, buf.Length);
                            buf = BitConverter.GetBytes(trigParams.finish.data.lType);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 7) + i32startingpoint, buf.Length);                
                            break;
                        case 4:
                            buf = BitConverter.GetBytes(trigParams.finish.data.dispxID);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 4) + i32startingpoint, buf.Length);
                            buf = BitConverter.GetBytes(trigParams.finish.data.dispMode);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 5) + i32startingpoint, buf.Length);
                            buf = BitConverter.GetBytes(trigParams.finish.data.dispType);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 6) + i32startingpoint, buf.Length);

                            //alignment layout
                            buf = BitConverter.GetBytes(trigParams.finish.data.threshold);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32)*8) + i32startingpoint, buf.Length);
                            buf = BitConverter.GetBytes(trigParams.finish.data.a);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 10) + i32startingpoint, buf.Length);
                            buf = BitConverter.GetBytes(trigParams.finish.data.b);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 12) + i32startingpoint, buf.Length);
                            break;
                        // Type 5 writes mXID and mType at bytes 88 and 92.
                        case 5:
                            buf = BitConverter.GetBytes(trigParams.finish.data.mXID);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 4) + i32startingpoint, buf.Length);
                            buf = BitConverter.GetBytes(trigParams.finish.data.mType);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 5) + i32startingpoint, buf.Length);
                            break;
                        // Type 6 writes fID and fType at bytes 88 and 92.
                        case 6:
                            buf = BitConverter.GetBytes(trigParams.finish.data.fID);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 4) + i32startingpoint, buf.Length);
                            buf = BitConverter.GetBytes(trigParams.finish.data.fType);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 5) + i32startingpoint, buf.Length);
                            break;
                        // Type 7 writes zID, zType and zTH into three consecutive slots at bytes
                        // 88, 92 and 96.
                        case 7:
                            buf = BitConverter.GetBytes(trigParams.finish.data.zID);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 4) + i32startingpoint, buf.Length);
                            buf = BitConverter.GetBytes(trigParams.finish.data.zType);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 5) + i32startingpoint, buf.Length);
                            buf = BitConverter.GetBytes(trigParams.finish.data.zTH);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 6) + i32startingpoint, buf.Length);
                            break;
                    }


                // Only the result at byte 8 is read back, once the whole trigger description is in
                // place.
                if (Pmcxi.SendAndReceiveLORRETORCmd(code, length, timeout, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(Int32) * 2, ret, 0, sizeof(Int32));
                    result = ret[0];
                }
                else
                {
                    result = -1;
                }
            }

            return result;
        }
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        // TITLE:
        //      ConfigDigitalOutput
        // DESCRIPTION:
        //      Configure output event
        // PARAMETERS:
        //      [in]
        //           doNum   : number of Digital output to be configured
        //           doCParams  : output event parameters
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        public int ConfigDigitalOutput(int doNum, AM4ADOConfigParams[] doCParams)
        {
            int result = 0;
            uint code;
            uint length = 0;
            uint timeout = 0;

            Byte[] buf;
            Int32[] ret = { 0 };

            int n = 0;
            int e = 0;
            int sizeofC = 0;
            // A default instance whose only use is to obtain the marshalled entry size, which sets
            // the stride between entries.
            AM4ADOConfigParams doc = new AM4ADOConfigParams();

            /* Sends a command to GCS and receives data returned */
            lock (Pmcxi.PMCXILock) {
                code = (uint)2843;
                sizeofC = Marshal.SizeOf<AM4ADOConfigParams>(doc);
                // Space is always reserved for five entries, whatever doNum is. The buffer is 16 +
                // 5*sizeofC bytes.
                length = (uint)((sizeof(Int32)*2) + (5*sizeofC));//max 5 event configure
                timeout = (uint)20; // 20 seconds
                Pmcxi.DataBuffer = new Byte[length + 8];

                // doNum is sent as given at byte 8, even when fewer entries are written below.
                buf = BitConverter.GetBytes(doNum);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*2, buf.Length);
                // At most five entries are serialized. A zero or negative doNum writes none, and
                // doCParams must hold at least min(doNum, 5) entries.
                if(doNum <= 5)
                    n = doNum;
                else
                    n = 5;//error
                for(int i = 0 ; i < n ; i++)
                {
                    // Entry i is based at i*sizeofC: doID at 16, xbotID at 24, eventID at 28,
                    // tCount at 32, event data from 40. Bytes 20 to 23 of each entry stay zero.
                    // For example, entry 1 puts its doID at 16 + sizeofC.
                    buf = BitConverter.GetBytes(doCParams[i].doID);
                    Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32)*4) + (i*sizeofC), buf.Length);
                    buf = BitConverter.GetBytes(doCParams[i].doC.xbotID);
                    Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32)*6) + (i*sizeofC), buf.Length);
                    e = doCParams[i].doC.eventID;
                    buf = BitConverter.GetBytes(e);
                    Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32)*7) + (i*sizeofC), buf.Length);
                    buf = BitConverter.GetBytes(doCParams[i].doC.tCount);
                    Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32)*8) + (i*sizeofC), buf.Length);

                    // The event ID selects which union-like data fields are written. Events 0, 1,
                    // 2 and any ID not listed send no data beyond the entry header.
                    switch(e)
                    {
                        case 0://AM4A_EVENT_NONE
                            break;
                        case 1://AM4A_EVENT_JOB_END//XBot job completed
                            break;
                        case 2://AM4A_EVENT_RET_START //XBot returned from Q
                            break;
                        case 3://AM4A_EVENT_CMD_RUN //command of macro is started
                        case 4://AM4A_EVENT_CMD_END //command of macro is completed
                        case 129://AM4A_EVENT_THREAD_END
                            // These command events share one field, the label, at byte 40 of the
                            // entry.
                            buf = BitConverter.GetBytes(doCParams[i].doC.data.cmd.label);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32)*10) + (i*sizeofC), buf.Length);
                            break;
                        case 5://AM4A_DISP_RISE //UP_ED
                        case 6://AM4A_DISP_DROP //DOWN_ED
                        case 130://AM4A_EVENT_BFEED_SCALE
                            // Displacement-style events write mode at 40 and then threshold, a and
                            // b at 48, 56 and 64, one 8-byte step apart.
                            buf = BitConverter.GetBytes(doCParams[i].doC.data.disp.mode);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32)*10) + (i*sizeofC), buf.Length);
                            buf = BitConverter.GetBytes(doCParams[i].doC.data.disp.threshold);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32)*12) + (i*sizeofC), buf.Length);
                            buf = BitConverter.GetBytes(doCParams[i].doC.data.disp.a);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32)*14) + (i*sizeofC), buf.Length);
                            buf = BitConverter.GetBytes(doCParams[i].doC.data.disp.b);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32)*16) + (i*sizeofC), buf.Length);
                            break;
                        case 7://AM4A_FORCE_RISE
                        case 8://AM4A_FORCE_DROP
                        case 131://AM4A_EVENT_BFEED_FORCE
                            // Force-style events write axisID at 40 and threshold at 48, leaving
                            // 44 to 47 zero.
                            buf = BitConverter.GetBytes(doCParams[i].doC.data.force.axisID);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 10) + (i*sizeofC), buf.Length);
                            buf = BitConverter.GetBytes(doCParams[i].doC.data.force.threshold);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 12) + (i*sizeofC), buf.Length);
                            break;
                        case 13://AM4A_ZONE_ENTER
                        case 14://AM4A_ZONE_LEAVE
                        case 134://AM4A_EVENT_FB_OBJ_DETECTED
                            // Zone-style events pack zID and threshold into adjacent slots at 40
                            // and 44.
                            buf = BitConverter.GetBytes(doCParams[i].doC.data.zone.zID);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 10) + (i*sizeofC), buf.Length);
                            buf = BitConverter.GetBytes(doCParams[i].doC.data.zone.threshold);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32) * 11) + (i*sizeofC), buf.Length);
                            break;
                    }
                }

                // The request goes out once after all entries are written, and only the result at
                // byte 8 is read back.
                if(Pmcxi.SendAndReceiveLORRETORCmd(code, length, timeout, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(Int32)*2, ret, 0, sizeof(Int32));
                    result = ret[0];
                }
                else
                {
                    result = -1;
                }
            }

            return result;
        }
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        // TITLE:
        //      ConfigDigitalInput
        // DESCRIPTION:
        //      Configure action
        // PARAMETERS:
        //      [in]
        //           diNum   : number of Digital input to be configured
        //           diCParams  : di action parameters
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////
        public int ConfigDigitalInput(int diNum, AM4ADIConfigParams[] diCParams)
        {
            int result = 0;
            uint code;
            uint length = 0;
            uint timeout = 0;

            Byte[] buf;
            Int32[] ret = { 0 };

            int n = 0;
            int a = 0;
            int sizeofA = 0;
            // A default instance used only to measure the marshalled entry size.
            AM4ADIConfigParams car = new AM4ADIConfigParams();

            /* Sends a command to GCS and receives data returned */
            lock (Pmcxi.PMCXILock) {
                code = (uint)2844;
                sizeofA = Marshal.SizeOf<AM4ADIConfigParams>(car);
                // The reserved entry count is diNum clamped to 5..22. diNum = 3 reserves 5
                // entries, diNum = 10 reserves 10, and diNum = 30 reserves 22; the buffer is 16 +
                // that count * sizeofA bytes.
                length = (uint)((sizeof(Int32)*2) + (Math.Max(5, Math.Min(diNum, 22))*sizeofA));
                timeout = (uint)20; // 20 seconds
                Pmcxi.DataBuffer = new Byte[length + 8];

                // diNum itself is sent unclamped at byte 8.
                buf = BitConverter.GetBytes(diNum);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, sizeof(Int32)*2, buf.Length);
                // At most 22 entries are serialized, and a zero or negative diNum writes none.
                // diCParams must hold at least min(diNum, 22) entries.
                if(diNum <= 22)
                    n = diNum;
                else
                    n = 22;//error
                for(int i = 0 ; i < n ; i++)
                {
                    // Entry i is based at i*sizeofA: diID at byte 16, actionID at 20, and action
                    // data from 24.
                    buf = BitConverter.GetBytes(diCParams[i].diID);
                    Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32)*4) + (i*sizeofA), buf.Length);
                    a = diCParams[i].actionID;
                    buf = BitConverter.GetBytes(a);
                    Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32)*5) + (i*sizeofA), buf.Length);

                    // The action ID decides which fields follow. Action 0 and any unlisted ID send
                    // only diID and actionID.
                    switch(a)
                    {
                        case 0://AM4A_DI_ACTION_NONE
                            break;
                        case 1://AM4A_DO_SET
                            // The DO_SET action carries one output ID at byte 24 of the entry.
                            buf = BitConverter.GetBytes(diCParams[i].doID);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32)*6) + (i*sizeofA), buf.Length);
                            break;
                        case 2://AM4A_RUN_MACRO
                            // The RUN_MACRO action sends macroID at 24 and xbotID at 28.
                            buf = BitConverter.GetBytes(diCParams[i].macroID);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32)*6) + (i*sizeofA), buf.Length);
                            buf = BitConverter.GetBytes(diCParams[i].xbotID);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32)*7) + (i*sizeofA), buf.Length);
                            break;
                        case 3://AM4A_RUN_GCODE
                            // The RUN_GCODE action puts the value of macroID into the same slot at
                            // byte 24, and sends no xbotID.
                            buf = BitConverter.GetBytes(diCParams[i].macroID);
                            Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, (sizeof(Int32)*6) + (i*sizeofA), buf.Length);
                            break;
                    }
                }
                
                // After all entries are written, the request is exchanged and only the result at
                // byte 8 is decoded.
                if(Pmcxi.SendAndReceiveLORRETORCmd(code, length, timeout, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(Int32)*2, ret, 0, sizeof(Int32));
                    result = ret[0];
                }
                else
                {
                    result = -1;
                }
            }

            return result;
        }

	}
}
