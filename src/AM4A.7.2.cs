/*
 * Each public method sends one numbered command through Pmcxi.SendAndReceivePMCCmd and decodes the
 * reply into return values and out parameters. The request is built by allocating a fresh
 * Pmcxi.DataBuffer of payload length plus 8 and writing the payload from offset 8. Payloads are
 * written either field by field with BitConverter, which uses the machine's byte order, or by
 * marshalling a struct. On success the status is read as an int at offset 8 of Pmcxi.rcvBuffer,
 * and any extra reply data starts at offset 16 or later. When the relay fails the method returns
 * -1. Every exchange runs under Pmcxi.PMCXILock, because DataBuffer, DataBufPtr and rcvBuffer are
 * shared fields of the Pmcxi object.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using IXTELIX.Internal;

namespace IXTELIX
{
    partial class AM4A
    {
        #region Public methods supporting Dynamic Assignment

        /// <summary>
        /// Shared instance bound to PMCXI.PmcxiStatic, so its commands use that object's buffers
        /// and lock.
        /// </summary>
        internal static readonly AM4A Am4aStatic = new AM4A(PMCXI.PmcxiStatic); 

        #endregion

        #region Public methods

        /// <summary>
        /// Reply record read by GetSpacedApartMoverPositions: a 4-byte ID, a 4-byte filler int,
        /// then the position. Its marshalled size is the stride between consecutive entries in the
        /// reply.
        /// </summary>
        public struct AM4ASpacedMoverPos
        {
            public int xbotID;
            public int filler;
            public PMCXYPos pos;
        }

        /// <summary>
        /// Sends a count followed by two fixed 250-slot tables, one of IDs and one of part types,
        /// and returns the status from the reply. If nParts is 300, the count field says 300 but
        /// only the first 250 entries of each array are copied. nParts must not be negative, and
        /// each array must hold at least min(nParts, 250) ints, or Buffer.BlockCopy throws before
        /// anything is sent.
        /// </summary>
        public int LoadPartsToXbots(int nParts, int[] xbotID, int[] partType)
        {
            int result = 0;

            // The lock spans buffer allocation, filling, sending and reading the reply, so another
            // thread cannot replace the shared DataBuffer or rcvBuffer mid-exchange. Every method
            // below follows the same rule.
            lock (Pmcxi.PMCXILock)
            {
                // setup the command number, data length and expected return data length
                uint cmdNumber = 0xF00;
                // 8 bytes for the count plus its unused neighbour, then 250 IDs and 250 part types
                // at 4 bytes each, giving 2008 bytes. With the 8-byte lead this is a 2016-byte
                // buffer.
                uint sndDataLen = (uint)(8 + (250 * 4)*2);
                uint rtnDataLen = 20;   

                // allocate the buffer for relay
                Pmcxi.DataBuffer = new byte[sndDataLen + 8];

                // copy the data to the buffer

                // copy the Number Parts requested
                Buffer.BlockCopy(BitConverter.GetBytes(nParts), 0, Pmcxi.DataBuffer, 8, 4);

                // Clamps the copy to the 250 slots each table has room for, so a larger count
                // cannot write past the table.
                var loopnum = 0;
                if (nParts <= 250)
                {
                    loopnum = nParts;
                }
                else
                {
                    loopnum = 250;
                }
                
                // copy the xbotIDs into the buffer
                Buffer.BlockCopy(xbotID, 0, Pmcxi.DataBuffer, 8 + (2*4),
                                4*loopnum);

                // copy the partType into the buffer
                Buffer.BlockCopy(partType, 0, Pmcxi.DataBuffer, 8 + (2*4) + 250*4,
                                 4*loopnum);

                // relay the command to the PMC SRSW and wait for the response
                if (Pmcxi.SendAndReceivePMCCmd(cmdNumber, sndDataLen, rtnDataLen, false, true))
                {
                    // Bytes 12 to 15 were left zero, so the ID table starts at 16 and the
                    // part-type table at 16 + 1000 = 1016. The part-type table ends exactly at the
                    // buffer's 2016-byte length.
                    result = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                    result = -1;
            }

            return result;
        }

        /// <summary>
        /// Same layout as LoadPartsToXbots without the part-type table: a count at offset 8 and up
        /// to 250 IDs from offset 16. Returns the reply status, or -1 if the relay fails.
        /// </summary>
        public int UnLoadPartsFromXbots(int nXbots, int[] xbotID )
        {
            int result = 0;

            lock ( Pmcxi.PMCXILock )
            {
                // setup the command number, data length and expected return data length
                uint cmdNumber = 0xF01;
                // 8 + 1000 = 1008 bytes of payload. The 250-slot ID table at offset 16 ends
                // exactly at the 1016-byte buffer end.
                uint sndDataLen = (uint)(8 + (250 * 4));
                uint rtnDataLen = 20;

                // allocate the buffer for relay
                Pmcxi.DataBuffer = new byte[sndDataLen + 8];

                // copy the data to the buffer

                // copy the Number Parts requested
                Buffer.BlockCopy(BitConverter.GetBytes(nXbots), 0, Pmcxi.DataBuffer, 8, 4);

                var loopnum = 0;
                if (nXbots <= 250)
                {
                    loopnum = nXbots;
                }
                else
                {
                    loopnum = 250;
                }
                
                // copy the xbotIDs into the buffer
                Buffer.BlockCopy(xbotID, 0, Pmcxi.DataBuffer, 8 + (2 * 4),
                                4 * loopnum);

                // relay the command to the PMC SRSW and wait for the response
                if ( Pmcxi.SendAndReceivePMCCmd(cmdNumber, sndDataLen, rtnDataLen, false, true) )
                {
                    result = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                    result = -1;
            }

            return result;
        }


        /// <summary>
        /// Marshals the whole edoc struct as the payload, so the payload length equals its
        /// marshalled size. Returns the reply status, or -1.
        /// </summary>
        public int UpdateXbotEDoc(AM4AXBOTEDoc edoc)
        {
            int result = 0;
            // setup the command number, data length and expected return data length
            uint cmdNumber = 0xF000; // MaterialTracking command for update EDocument to PMC
            uint sndDataLen = (uint)Marshal.SizeOf(edoc);
            uint rtnDataLen = 20;

            var retCode = new [] { 0 };

            lock (Pmcxi.PMCXILock)
            {
                // allocate the buffer for relay
                Pmcxi.DataBuffer = new byte[sndDataLen + 8];

                // The buffer is pinned so that DataBufPtr, the address of byte 8, stays valid
                // while StructureToPtr writes through it and while the send runs. The handle is
                // freed only after the reply has been read.
                var handle = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 8);
                Marshal.StructureToPtr(edoc, Pmcxi.DataBufPtr, false);
                

                // relay the command to the PMC SRSW and wait for the response
                if (Pmcxi.SendAndReceivePMCCmd(cmdNumber, sndDataLen, rtnDataLen,false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, retCode, 0, 4);
                    result = retCode[0];
                }
                else
                    result = -1;

                // Freed on both the success and failure paths.
                handle.Free();
            }

            return result;
        }



        /// <summary>
        /// Sends an 8-byte payload left all zero and decodes the reply struct from offset 16. edoc
        /// is set to a default value first, so the out parameter is assigned even when the relay
        /// fails.
        /// </summary>
        public int ReadXbotEDoc( out AM4AXBOTEDocRead edoc )
        {
            int result = 0;
            // setup the command number, data length and expected return data length
            uint cmdNumber = 0xF001; // MaterialTracking command for reading EDocument from PMC
            uint sndDataLen = 8; // 1 X-bot ID
            // The 16 extra bytes cover the 8-byte lead and the status word with its following 4
            // bytes. The struct therefore begins at offset 16.
            uint rtnDataLen = (uint)(Marshal.SizeOf(typeof(AM4AXBOTEDocRead)) + 16);

            var retCode = new[] { 0 };
            var eDocVersion = new[] {0.0f};

            edoc = new AM4AXBOTEDocRead();
            lock( Pmcxi.PMCXILock )
            {
                // allocate the buffer for relay
                Pmcxi.DataBuffer = new byte[sndDataLen + 8];

                // relay the command to the PMC SRSW and wait for the response
                if ( Pmcxi.SendAndReceivePMCCmd(cmdNumber, sndDataLen, rtnDataLen,false, true ) )
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, retCode, 0, 4);

                    result = retCode[0];

                    // The reply buffer is pinned only long enough to take an address 16 bytes in
                    // and copy the struct out. The struct is decoded whenever the relay succeeds,
                    // whatever status value came back.
                    var handle = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    edoc = (AM4AXBOTEDocRead)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AXBOTEDocRead));
                    handle.Free();
                }
                else
                    result = -1;
            }

            return result;
        }


        /// <summary>
        /// Sends one ID and unpacks the reply struct into a command count, a start vector and the
        /// motion entries. Out values are defaulted first, so they are valid, with an empty array,
        /// when the relay fails.
        /// </summary>
        public int GetXbotBuffer(int xbotID, out int nCmds, out AM4AXbotVector startPos, out AM4AMotionInfo[] minfo)
        {
            int result = 0;

            uint cmdNumber = 0xF023; // command for reading the X-bot motion buffer from PMC
            uint sndDataLen = 4; // 1 X-bot ID
            uint rtnDataLen;

            nCmds = 0;
            startPos = new AM4AXbotVector();
            minfo = new AM4AMotionInfo[0];

            var retCode = new[] { 0 };
            var motionBuffStruct = new AM4AXbotMotionBuffStruct();

            lock (Pmcxi.PMCXILock)
            {
                // Allocate the buffer for relay
                Pmcxi.DataBuffer = new byte[sndDataLen + 8];

                var xbotIDBytes = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(xbotIDBytes, 0, Pmcxi.DataBuffer, 8, xbotIDBytes.Length);

                // The expected reply size is the struct's marshalled size plus the 16-byte lead
                // before it.
                rtnDataLen = (uint)(Marshal.SizeOf(typeof(AM4AXbotMotionBuffStruct)) + 16);

                if (Pmcxi.SendAndReceivePMCCmd(cmdNumber, sndDataLen, rtnDataLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, retCode, 0, 4);

                    result = retCode[0];

                    var handle = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    motionBuffStruct = (AM4AXbotMotionBuffStruct)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AXbotMotionBuffStruct));
                    handle.Free();

                    nCmds = motionBuffStruct.numCommands;
                    startPos = motionBuffStruct.startVector;
                    // minfo gets every entry of cmdBuffer cast to AM4AMotionInfo, not just the
                    // first nCmds of them.
                    minfo = motionBuffStruct.cmdBuffer.Select(x => (AM4AMotionInfo)x).ToArray();
                }
                else
                {
                    result = -1;
                }
            }

            return result;
        }


        /// <summary>
        /// Marshals TraceParams as the payload. The reply carries the status at offset 8 and the
        /// new trace ID at offset 16. trace_id stays 0 when the relay fails.
        /// </summary>
        public int DefineTrace(TMXITraceParams TraceParams, out int trace_id)
        {
            int result = 0;
            trace_id = 0;
            uint cmdNumber = 0xF00A; // command for defining a trace on PMC
            uint sndDataLen = (uint)(Marshal.SizeOf(TraceParams));
            uint rtnDataLen = 20;
            var retCode = new[] { 0 };

            lock (Pmcxi.PMCXILock)
            {
                // allocate the buffer for relay
                Pmcxi.DataBuffer = new byte[sndDataLen + 8];

                var handle = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 8);
                Marshal.StructureToPtr(TraceParams, Pmcxi.DataBufPtr, false);

                // relay the command to the PMC SRSW and wait for the response
                if (Pmcxi.SendAndReceivePMCCmd(cmdNumber, sndDataLen, rtnDataLen,false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, retCode, 0, 4);
                    result = retCode[0];

                    // The same one-element retCode array is reused to pull the second int out of
                    // the reply.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, retCode, 0, 4);
                    trace_id = retCode[0];
                }
                else
                    result = -1;

                handle.Free();
            }

            return result;
        }


        /// <summary>
        /// Requests a trace by ID. The header fields and samples are decoded only when the relay
        /// succeeds and the status is 0. Otherwise TraceData keeps its 100000-element zeroed buffer
        /// and default fields.
        /// </summary>
        public int GetTrace(int trace_id, out TMXITraceData TraceData)
        {
            int result = 0;
            uint cmdNumber = 0xF010; // command for reading trace from PMC
            uint sndDataLen = (uint) 4; // 1 Int
            TraceData = new TMXITraceData();
            // The buffer is sized before the SizeOf call below, so the expected reply length is
            // computed on the fully built instance.
            TraceData.trace_buf = new double[100000];
            // This is the only command in the file that passes true as the fourth argument to
            // SendAndReceivePMCCmd.
            uint rtnDataLen = (uint)(Marshal.SizeOf(TraceData) + 16);

            lock (Pmcxi.PMCXILock)
            {
                // allocate the buffer for relay
                Pmcxi.DataBuffer = new byte[sndDataLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(trace_id), 0, Pmcxi.DataBuffer, 8, 4);

                // relay the command to the PMC SRSW and wait for the response
                if (Pmcxi.SendAndReceivePMCCmd(cmdNumber, sndDataLen, rtnDataLen, true, true))
                {
                    result = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    // Reply layout: a double sample period at 16, then four ints at 24, 28, 32 and
                    // 36, a diagnostic struct from 40, and samples from 80.
                    if (result == 0)
                    {
                        TraceData.sample_period = BitConverter.ToDouble(Pmcxi.rcvBuffer, 16);
                        TraceData.trace_update_rate = BitConverter.ToInt32(Pmcxi.rcvBuffer, 24);
                        TraceData.start_trigger_index = BitConverter.ToInt32(Pmcxi.rcvBuffer, 28);
                        TraceData.stop_trigger_index = BitConverter.ToInt32(Pmcxi.rcvBuffer, 32);
                        TraceData.nbr_trace_values = BitConverter.ToInt32(Pmcxi.rcvBuffer, 36);

                        var handle = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                        Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 40);
                        TraceData.trace_data = (TMXIDiagnData)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(TMXIDiagnData));
                        handle.Free();

                        // Caps the count at the 100000 slots allocated above. A negative count
                        // makes the loop below run zero times.
                        if (TraceData.nbr_trace_values > 100000)
                        {
                            TraceData.nbr_trace_values = 100000;
                        }

                        // Sample i is read from 80 + 8*i, so the third sample (i = 2) is at offset
                        // 96. Slots past nbr_trace_values stay 0.
                        for (int i = 0; i < TraceData.nbr_trace_values; i++)
                        {
                            TraceData.trace_buf[i] = BitConverter.ToDouble(Pmcxi.rcvBuffer, 80 + i * 8);
                        }
                    }
                }
                else
                    result = -1;
            }

            return result;
        }


        /// <summary>
        /// Sends the trace ID at offset 8 and returns the reply status, or -1.
        /// </summary>
        public int StopTrace(int trace_id)
        {
            int result = 0;
            uint cmdNumber = 0xF00C; // command for stopping a trace on PMC
            uint sndDataLen = (uint)4; // 1 Int
            uint rtnDataLen = 20;

            lock (Pmcxi.PMCXILock)
            {
                // allocate the buffer for relay
                Pmcxi.DataBuffer = new byte[sndDataLen + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(trace_id), 0, Pmcxi.DataBuffer, 8, 4);

                // relay the command to the PMC SRSW and wait for the response
                if (Pmcxi.SendAndReceivePMCCmd(cmdNumber, sndDataLen, rtnDataLen, false, true))
                {
                    result = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                    result = -1;
            }

            return result;
        }



        /// <summary>
        /// Same request shape as StopTrace under a different command number.
        /// </summary>
        public int DeallocateTrace(int trace_id)
        {
            int result = 0;
            uint cmdNumber = 0xF00D; // command for deallocating a trace on PMC
            uint sndDataLen = (uint)4; // 1 Int
            uint rtnDataLen = 20;

            lock (Pmcxi.PMCXILock)
            {
                // allocate the buffer for relay
                Pmcxi.DataBuffer = new byte[sndDataLen + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(trace_id), 0, Pmcxi.DataBuffer, 8, 4);

                // relay the command to the PMC SRSW and wait for the response
                if (Pmcxi.SendAndReceivePMCCmd(cmdNumber, sndDataLen, rtnDataLen, false, true))
                {
                    result = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                    result = -1;
            }

            return result;
        }



        /// <summary>
        /// Sends a 4-byte payload left all zero, since no trace ID applies.
        /// </summary>
        public int StopAndDeallocateAllTraces()
        {
            int result = 0;
            uint cmdNumber = 0xF00E; // command for stopping and deallocating all traces on PMC
            uint sndDataLen = 4; // 1 Int
            uint rtnDataLen = 20;

            lock (Pmcxi.PMCXILock)
            {
                // allocate the buffer for relay
                Pmcxi.DataBuffer = new byte[sndDataLen + 8];

                // relay the command to the PMC SRSW and wait for the response
                if (Pmcxi.SendAndReceivePMCCmd(cmdNumber, sndDataLen, rtnDataLen, false, true))
                {
                    result = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                    result = -1;
            }

            return result;
        }


        /// <summary>
        /// isReady becomes true only when the int at reply offset 16 is exactly 1. Any other value,
        /// and any relay failure, leaves it false.
        /// </summary>
        public int ReadTraceState(int trace_id, out bool isReady)
        {
            int result = 0;

            isReady = false;

            uint cmdNumber = 0xF011; // command for reading the trace state from PMC
            uint sndDataLen = 8; // 2 Int
            uint rtnDataLen = 20;

            lock (Pmcxi.PMCXILock)
            {
                // allocate the buffer for relay
                Pmcxi.DataBuffer = new byte[sndDataLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(trace_id), 0, Pmcxi.DataBuffer, 8, 4);
                // The second request int is the numeric value of Seg.Param.get_state, placed right
                // after the trace ID.
                Buffer.BlockCopy(BitConverter.GetBytes(((int)Seg.Param.get_state)), 0, Pmcxi.DataBuffer, 12, 4);

                // relay the command to the PMC SRSW and wait for the response
                if (Pmcxi.SendAndReceivePMCCmd(cmdNumber, sndDataLen, rtnDataLen, false, true))
                {
                    result = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    var call_result = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
                    if (call_result == 1)
                    {
                        isReady = true;
                    }
                    else
                    {
                        isReady = false;
                    }
                }
                else
                    result = -1;
            }

            return result;
        }


		
		/// <summary>
		/// Sends 12 zero bytes and decodes the whole boundary struct from reply offset 16.
		/// allBdrInfo is defaulted first, so it is assigned even when the relay returns false.
		/// </summary>
		public int GetAllBoundaries(out AM4AAllBoundaryInfo allBdrInfo)
		{
			int result = 0;
			uint cmdNumber = 0xF024; // MaterialTracking command
			uint sndDataLen = 4*3;
			uint rtnDataLen = 0;

			var retCode = new[] { 0 };
			allBdrInfo = new AM4AAllBoundaryInfo();
			
			lock (Pmcxi.PMCXILock)
			{
				// Allocate the buffer for relay - (2 words [4 length] * 3 lines [total is 12 bytes])
				Pmcxi.DataBuffer = new byte[sndDataLen + 8];

				// Depends on allBdrInfo's marshalled size, so it is computed once the instance
				// exists.
				rtnDataLen = (uint)(Marshal.SizeOf(allBdrInfo) + 16);
				// relay the command to the PMC SRSW and wait for the response
				if (Pmcxi.SendAndReceivePMCCmd(cmdNumber, sndDataLen, rtnDataLen, false,true))
				{
					Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, retCode, 0, 4);

					result = retCode[0];

					var handle = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
					Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
					allBdrInfo = (AM4AAllBoundaryInfo)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AAllBoundaryInfo));
					handle.Free();
				}
                else
                {
                    result = -1;
                }
            }

			return result;
		}

        /// <summary>
        /// Packs the ID, mover count and positions into AM4ALinkedMoverDefineCam and marshals it
        /// through unmanaged memory into DataBuffer. A null defaultPos throws at ToArray. The
        /// return inside the lock releases it on exit.
        /// </summary>
        public int DefineMoverLinkage(int linkageID, int numMovers, PMCXYPos[] defaultPos)
        {
            lock (Pmcxi.PMCXILock)
            {
                AM4ALinkedMoverDefineCam define_data = new AM4ALinkedMoverDefineCam();

                uint cmdNumber = 0xF0A;
                var sndDataLen = (uint)Marshal.SizeOf(define_data);
                var rtnDataLen = 24;

                define_data.linkID = linkageID;
                // ToArray makes a copy, so the resize below never changes the caller's array.
                define_data.defaultPos = defaultPos.ToArray();
                define_data.numMovers = numMovers;

                // Forces exactly four positions: shorter input is padded with default PMCXYPos
                // values and longer input is cut to its first four.
                if (define_data.defaultPos.Length != 4)
                {
                    Array.Resize(ref define_data.defaultPos, 4);
                }

                Pmcxi.DataBuffer = new byte[sndDataLen + 8];

                IntPtr databuffer = IntPtr.Zero;
                // The struct is marshalled into a temporary unmanaged block, then copied into
                // DataBuffer at offset 8. The finally block frees that block even if marshalling
                // throws.
                try
                {
                    databuffer = Marshal.AllocHGlobal((int)sndDataLen);

                    Marshal.StructureToPtr(define_data, databuffer, true);
                    Marshal.Copy(databuffer, Pmcxi.DataBuffer, 8, (int)sndDataLen);
                }
                finally
                {
                    Marshal.FreeHGlobal(databuffer);
                }

                // The status at reply offset 8 is returned directly, with -1 on relay failure.
                if (!Pmcxi.SendAndReceivePMCCmd(cmdNumber, sndDataLen, (uint)rtnDataLen, false, true))
                {
                    return -1;
                }
                else
                {
                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
            }
        }

        /// <summary>
        /// Same marshal-through-unmanaged-memory route as DefineMoverLinkage, but the caller
        /// supplies the struct unchanged.
        /// </summary>
        public int EditMoverLinkageCam(AM4ALinkedMoverEditCam linkageInfo)
        {
            lock (Pmcxi.PMCXILock)
            {
                uint cmdNumber = 0xF0B;
                var sndDataLen = (uint)Marshal.SizeOf(linkageInfo);
                var rtnDataLen = 24;

                Pmcxi.DataBuffer = new byte[sndDataLen + 8];

                IntPtr databuffer = IntPtr.Zero;
                try
                {
                    databuffer = Marshal.AllocHGlobal((int)sndDataLen);

                    Marshal.StructureToPtr(linkageInfo, databuffer, true);
                    Marshal.Copy(databuffer, Pmcxi.DataBuffer, 8, (int)sndDataLen);
                }
                finally
                {
                    Marshal.FreeHGlobal(databuffer);
                }

                if (!Pmcxi.SendAndReceivePMCCmd(cmdNumber, sndDataLen, (uint)rtnDataLen, false, true))
                {
                    return -1;
                }
                else
                {
                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
            }
        }

        /// <summary>
        /// Request: the linkage ID at offset 8, bytes 12 to 23 zero, and up to four IDs from offset
        /// 24. Three IDs fill bytes 24 to 35. The reply carries the status at 8 and the instance ID
        /// at 16.
        /// </summary>
        public int AssignMoverLinkage(int linkageID, int[] xbotIDs, out int linkageInstanceID)
        {
            lock (Pmcxi.PMCXILock)
            {
                uint cmdNumber = 0xF0C;
                uint sndDataLen = 32;
                uint rtnDataLen = 32;

                linkageInstanceID = 0;

                Pmcxi.DataBuffer = new byte[sndDataLen + 8];

                var linkIDBytes = BitConverter.GetBytes(linkageID);
                Buffer.BlockCopy(linkIDBytes, 0, Pmcxi.DataBuffer, 8, linkIDBytes.Length);

                // Rejected after the ID has been written, but before anything is sent. More than
                // four IDs would run past the 40-byte buffer end.
                if (xbotIDs.Length > 4)
                {
                    return (int)IXTELIXError.LIB_INVALID_PARAM;
                }

                var xbotbytes = xbotIDs.Select(x => BitConverter.GetBytes(x)).SelectMany(b => b).ToArray();
                // xbotbytes is used only for its length, 4 bytes per ID. The bytes themselves are
                // copied straight from the int array.
                Buffer.BlockCopy(xbotIDs, 0, Pmcxi.DataBuffer, 24, xbotbytes.Length);

                if (!Pmcxi.SendAndReceivePMCCmd(cmdNumber, sndDataLen, rtnDataLen, false, true))
                {
                    return -1;
                }
                else
                {
                    linkageInstanceID = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
            }
        }

        /// <summary>
        /// Sends 32 zero bytes. The reply has a count at offset 16 and IDs from offset 24. The IDs
        /// are read whatever the status, and the status is returned last.
        /// </summary>
        public int GetAllLinkedMoverInstanceIDs(out int[] instanceIDs)
        {
            lock (Pmcxi.PMCXILock)
            {
                uint cmdNumber = 0xF0D;
                uint sndDataLen = 32;
                uint rtnDataLen = 32;

                Pmcxi.DataBuffer = new byte[sndDataLen + 8];

                if (!Pmcxi.SendAndReceivePMCCmd(cmdNumber, sndDataLen, rtnDataLen, false, true))
                {
                    instanceIDs = new int[0];
                    return -1;
                }
                else
                {
                    // At most 250 IDs are taken. A count of 3 reads IDs at offsets 24, 28 and 32.
                    var nIds = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
                    instanceIDs = new int[Math.Min(250, nIds)];

                    for (int i = 0; i < Math.Min(250, nIds); i++)
                    {
                        instanceIDs[i] = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16 + 8 + (i * 4));
                    }

                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
            }
        }

        /// <summary>
        /// Sends the core ID, 1 by default, at offset 8 and copies a fixed 2621440-byte block from
        /// reply offset 16. memData is allocated before the lock, so it is a zero-filled array of
        /// that size when the relay fails.
        /// </summary>
        public int DownLoadMemory4Debug(out byte[] memData, int coreID = 1)
        {
            memData = new byte[2621440];

            lock (Pmcxi.PMCXILock)
            {
                uint cmdNumber = 0xF027;
                uint sndDataLen = 8;
                uint rtnDataLen = 32;

                Pmcxi.DataBuffer = new byte[sndDataLen + 8];

                var coreIDbytes = BitConverter.GetBytes(coreID);
                Buffer.BlockCopy(coreIDbytes, 0, Pmcxi.DataBuffer, 8, coreIDbytes.Length);

                if (!Pmcxi.SendAndReceivePMCCmd(cmdNumber, sndDataLen, rtnDataLen, false, true))
                {
                    return -1;
                }
                else
                {
                    // rcvBuffer must hold at least 16 + 2621440 bytes here, or BlockCopy throws.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, memData, 0, 2621440);
                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
            }
        }

        /// <summary>
        /// Reads a status at 8 and, only when it is 0, a count at 16 and fixed-stride records from
        /// offset 32. On relay failure or a nonzero status, numMovers is 0 and positions is null
        /// rather than empty.
        /// </summary>
        public int GetSpacedApartMoverPositions(out int numMovers, out AM4ASpacedMoverPos[] positions)
        {
            lock (Pmcxi.PMCXILock)
            {
                // setup the command
                uint cmdNumber = 0xF12;
                uint sndDataLen = 32;
                uint rtnDataLen = 32;

                numMovers = 0;
                positions = null;

                Pmcxi.DataBuffer = new byte[sndDataLen + 8];

                if (!Pmcxi.SendAndReceivePMCCmd(cmdNumber, sndDataLen, rtnDataLen, false, true))
                {
                    return -1;
                }
                else
                {
                    var status = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    if (status != 0)
                    {
                        return status;
                    }
                    else
                    {
                        numMovers = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
                        // the positions start after the mover count and its padding
                        var offset = 32;

                        // Stride between records. If the stride were 16 and rcvBuffer 96 bytes
                        // long, maxMovers would be (96 - 32) / 16 = 4.
                        var arrayoffset = Marshal.SizeOf(typeof(AM4ASpacedMoverPos));

                        // only as many positions as the received data holds
                        var maxMovers = Math.Max(0, (Pmcxi.rcvBuffer.Length - offset) / arrayoffset);
                        // Clamps the reported count to the range 0 to maxMovers, so the loop never
                        // reads past rcvBuffer.
                        if (numMovers < 0)
                        {
                            numMovers = 0;
                        }
                        else if (numMovers > maxMovers)
                        {
                            numMovers = maxMovers;
                        }

                        // fill out the positions
                        positions = new AM4ASpacedMoverPos[numMovers];

                        for (int i = 0; i < numMovers; i++)
                        {
                            // Record i starts at 32 + i * stride and is decoded from a copied
                            // slice.
                            positions[i] = FromBytes<AM4ASpacedMoverPos>(Pmcxi.rcvBuffer, offset + (i * arrayoffset), arrayoffset);
                        }

                        return status;
                    }

                }
            }
        }

        /// <summary>
        /// Payload layout: carID at 8, enable at 12, then the radius, stiffness and force limit as
        /// 4-byte floats at 16, 20 and 24. The last one ends at the 28-byte buffer end. Returns the
        /// status at reply offset 8, or -1.
        /// </summary>
        public int SetPotentialWell(int carID, int enable, float wellRadius, float wellStiffness, float wellForceLimit)
        {
            var result = 0;
            // setup the command number, data length and expected return data length
            uint cmdNumber = 0xB4D; // PotentialWell command
            uint sndDataLen = 16+4; // per X-bot
            uint rtnDataLen = 16+4;
            
            var carIDBytes = BitConverter.GetBytes(carID);
            var enableBytes = BitConverter.GetBytes(enable);
            var wellRadiusBytes = BitConverter.GetBytes(wellRadius);
            var wellStiffnessBytes = BitConverter.GetBytes(wellStiffness);
            var wellForceLimitBytes = BitConverter.GetBytes(wellForceLimit);
            
            var retCode = new[] { 0 };

            lock (Pmcxi.PMCXILock)
            {
                // allocate the buffer for relay
                Pmcxi.DataBuffer = new byte[sndDataLen + 8];

                // offset 8 for the carID
                Buffer.BlockCopy(carIDBytes, 0, Pmcxi.DataBuffer, 8, carIDBytes.Length);
                // 12 for enable
                Buffer.BlockCopy(enableBytes, 0, Pmcxi.DataBuffer, 12, enableBytes.Length);

                // 16 for radius value to be added
                Buffer.BlockCopy(wellRadiusBytes, 0, Pmcxi.DataBuffer, 16, wellRadiusBytes.Length);
                // 16+4
                Buffer.BlockCopy(wellStiffnessBytes, 0, Pmcxi.DataBuffer, 20, wellStiffnessBytes.Length);
                // 20 + 4 = 24 is the last field, which fills the buffer through byte 27.
                Buffer.BlockCopy(wellForceLimitBytes, 0, Pmcxi.DataBuffer, 24, wellForceLimitBytes.Length);
                
                // relay the command to the PMC SRSW and wait for the response
                if (Pmcxi.SendAndReceivePMCCmd(cmdNumber, sndDataLen, rtnDataLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, retCode, 0, 4);
                    result = retCode[0];

                }
                else
                    result = -1;
            }

            return result;
        }

        /// <summary>
        /// Payload layout: carID at 8, mode at 12, satLevel at 16, and a zero int at 20 that fills
        /// the 24-byte buffer. Returns the status at reply offset 8, or -1.
        /// </summary>
        public int SatLimitCtrl(int carID, int mode, int satLevel)
        {
            var result = 0;
            // setup the command number, data length and expected return data length
            uint cmdNumber = 0xB4E; // SatLimitCtrl command
            uint sndDataLen = 16; // per X-bot
            uint rtnDataLen = 16 + 4;
            
            var carIDBytes = BitConverter.GetBytes(carID);

            var modeBytes = BitConverter.GetBytes(mode);
            var satLevelBytes = BitConverter.GetBytes(satLevel);

            var reservedBytes = BitConverter.GetBytes(0);

            var retCode = new[] { 0 };

            lock (Pmcxi.PMCXILock)
            {
                // allocate the buffer for relay
                Pmcxi.DataBuffer = new byte[sndDataLen + 8];

                // offset 8 for the carID
                Buffer.BlockCopy(carIDBytes, 0, Pmcxi.DataBuffer, 8, carIDBytes.Length);

                // offset 12 for the mode
                Buffer.BlockCopy(modeBytes, 0, Pmcxi.DataBuffer, 12, modeBytes.Length);

                // offset 16 for the saturation level
                Buffer.BlockCopy(satLevelBytes, 0, Pmcxi.DataBuffer, 16, satLevelBytes.Length);
                // Writes an explicit zero into the last slot. The freshly allocated buffer already
                // holds zero there.
                Buffer.BlockCopy(reservedBytes, 0, Pmcxi.DataBuffer, 20, reservedBytes.Length);

                // relay the command to the PMC SRSW and wait for the response
                if (Pmcxi.SendAndReceivePMCCmd(cmdNumber, sndDataLen, rtnDataLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, retCode, 0, 4);
                    result = retCode[0];

                }
                else
                    result = -1;
            }

            return result;
        }

        #endregion
	
		#region Private method

        /// <summary>
        /// Decodes one T from length bytes starting at offset. The slice is copied into a new
        /// array, which is pinned only for the PtrToStructure call and then freed.
        /// </summary>
        private static T FromBytes<T>(byte[] bytes, int offset, int length)
        {
            var handle =
                GCHandle.Alloc(bytes.Skip(offset).Take(length).ToArray(), GCHandleType.Pinned);
            var data = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            handle.Free();
            return data;
        }

        /// <summary>
        /// Reinterprets the first 8 bytes of src_int, two uints in machine byte order, as a double.
        /// src_int must hold at least two elements or BlockCopy throws.
        /// </summary>
        private double ConvertUIntToDouble(uint[] src_int)
        {
            byte[] temp = new byte[8];
            Buffer.BlockCopy(src_int, 0, temp, 0, temp.Length);
            return BitConverter.ToDouble(temp, 0);
        }
        /// <summary>
        /// Inverse of ConvertUIntToDouble: splits the double's 8 bytes into two uints. Passing the
        /// result back through ConvertUIntToDouble returns the same bit pattern.
        /// </summary>
        private uint[] ConvertDoubleToUInt32(double src_double)
        {
            uint[] temp_int = new uint[2];
            byte[] temp = new byte[8];
            temp = BitConverter.GetBytes(src_double);
            Buffer.BlockCopy(temp, 0, temp_int, 0, temp.Length);
            return temp_int;
        }

		#endregion
    }
}
