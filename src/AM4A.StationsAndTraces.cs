/*
 * Wraps station, xbot-buffer, part-loading, trace and linked-mover requests as request/response
 * exchanges with the PMC through the shared Pmcxi object. Each method takes Pmcxi.PMCXILock and
 * replaces Pmcxi.DataBuffer with a new array that is the request size plus 8 bytes. It writes its
 * parameters from byte 8 onward and calls SendAndReceivePMCCmd with a numeric command code. On
 * success the status is read as an int at byte 8 of Pmcxi.rcvBuffer, and any payload is parsed
 * from byte 16, either field by field with BitConverter or by marshalling a struct through a
 * pinned pointer; on failure the method returns -1. DataBuffer, rcvBuffer and DataBufPtr live on
 * the shared Pmcxi object, so the lock is held from building the request until the response has
 * been copied out.
 */
namespace IXTELIX
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Linq;

    internal partial class AM4A
    {

        /// <summary>
        /// Sends command 3120 to list the xbots in one station, optionally restricted to the given
        /// states. The request holds the station id at byte 8, the filter count at byte 12 and the
        /// states as ints from byte 16. For example, two filter states give request_size 16 and a
        /// 24-byte DataBuffer. The result numbers bays by response position rather than reading a
        /// bay id.
        /// </summary>
        public int GetXbotIdsInStation(int stationID, XBOTSTATE[] filterStates, out AM4AStationXbotIds stationXbotIds)
        {
            // Assigned before the lock so the out value exists even when the method returns -1 or
            // the response lists no xbots.
            stationXbotIds = new AM4AStationXbotIds();

            // Every command in this class rewrites the same Pmcxi buffers, so building, sending
            // and parsing must all happen under this one lock.
            lock (this.Pmcxi.PMCXILock)
            {
                uint send_extend = 3120;
                int filterStateCount = filterStates.Length;
                // Eight bytes hold the station id and the filter count, plus four bytes per filter
                // state.
                uint request_size = (uint)(8 + 4 * filterStateCount);
                this.Pmcxi.DataBuffer = new Byte[request_size + 8];

                // Station id
                Buffer.BlockCopy(BitConverter.GetBytes(stationID), 0, this.Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(filterStateCount), 0, this.Pmcxi.DataBuffer, 12, 4);
                if (filterStates.Length != 0)
                {
                    // The enum values are turned into an int array because Buffer.BlockCopy only
                    // copies primitive arrays. The copy length is in bytes, so it is 4 per state.
                    Buffer.BlockCopy(Array.ConvertAll(filterStates, x => (int)x), 0, this.Pmcxi.DataBuffer, 16, 4 * filterStates.Length);
                }

                // When the exchange fails, control leaves the lock and the method returns -1 with
                // stationXbotIds still empty.
                if (this.Pmcxi.SendAndReceivePMCCmd(send_extend, request_size))
                {
                    int retVal = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 8);

                    // The response gives the xbot count at byte 16, and the ids start at byte 24.
                    int retXbotCount = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 16);

                    // A zero or negative count returns the status with an empty bay map and
                    // stationID left at its default, not the requested id.
                    if (retXbotCount < 1)
                    {
                        return retVal;
                    }
                    // Response is list of integer xbot ids ordered by bay id
                    stationXbotIds.stationID = stationID;
                    // Ids are read 4 bytes apart, and each bay number is its index plus one. For
                    // example, a count of 3 reads bytes 24, 28 and 32 as bays 1, 2 and 3.
                    for (int i = 0; i < retXbotCount; ++i)
                    {
                        int xbotID = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 24 + 4 * i);
                        stationXbotIds.bayXbotMap.Add(new AM4ABayXbotMap(i + 1, xbotID));
                    }
                    return retVal;

                }
            }

            return -1;
        }

        public int GetAnyXbotIdsInStation(int stationID, out AM4AStationXbotIds stationXbotIds)
        {
            // Passes an empty filter array, so the request carries a count of 0, no state values,
            // and request_size 8.
            return this.GetXbotIdsInStation(stationID, new XBOTSTATE[] {}, out stationXbotIds);
        }

        /// <summary>
        /// Sends command 3121 and groups the returned station, bay and xbot entries into one
        /// AM4AStationXbotIds per station. The filter count goes at byte 8 and the states from byte
        /// 16, while bytes 12 to 15 stay zero. With one filter, request_size is 12, the buffer is
        /// 20 bytes, and the state fills bytes 16 to 19.
        /// </summary>
        public int GetAllStationXbotIds(XBOTSTATE[] filterStates, out AM4AStationXbotIds[] allStationXbotIds)
        {
            // Starts as an empty array so callers get a non-null result on failure or when there
            // are no entries.
            allStationXbotIds = new AM4AStationXbotIds[] {};

            lock (this.Pmcxi.PMCXILock)
            {
                uint send_extend = 3121;
                int filterSize = filterStates.Length;
                uint request_size = (uint)(8 + 4 * filterSize);
                this.Pmcxi.DataBuffer = new Byte[request_size + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(filterSize), 0, this.Pmcxi.DataBuffer, 8, 4);
                if (filterStates.Length != 0)
                {
                    Buffer.BlockCopy(Array.ConvertAll(filterStates, x => (int)x), 0, this.Pmcxi.DataBuffer, 16, 4 * filterStates.Length);
                }

                if (this.Pmcxi.SendAndReceivePMCCmd(send_extend, request_size))
                {
                    int retVal = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 8);

                    int retTotalEntries = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 16);

                    // With no entries, the out array stays empty and only the status is returned.
                    if (retTotalEntries < 1)
                    {
                        return retVal;
                    }

                    List<AM4AStationXbotIds> xbotIdList = new List<AM4AStationXbotIds>();
                    // The byte offset is relative to 24, where the entry list begins in rcvBuffer.
                    int offset = 0;
                    // Each entry takes 16 bytes: station id, bay id, xbot id, then 4 bytes that
                    // are not read. Entry i starts at byte 24 + 16i, so entry 1 reads its station
                    // at 40, bay at 44 and xbot at 48.
                    for (int i = 0; i < retTotalEntries; ++i)
                    {
                        int stationID = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 24 + offset);
                        offset += 4; // Increment to next value.

                        AM4AStationXbotIds stationXbotIds;
                        
                        // A linear search over the groups built so far. Repeated station ids add
                        // to the same group, so each station appears once in the result, in the
                        // order it was first seen.
                        if (xbotIdList.Select(x => x.stationID).Contains(stationID))
                        {
                            stationXbotIds = xbotIdList.First(x => x.stationID == stationID);
                        }
                        else
                        {
                            stationXbotIds = new AM4AStationXbotIds();
                            stationXbotIds.stationID = stationID;
                            xbotIdList.Add(stationXbotIds);
                        }

                        int bayID = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 24 + offset);
                        offset += 4;
                        int xbotID = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 24 + offset);
                        // Moves past the xbot id and the following 4 unread bytes, to the start of
                        // the next 16-byte entry.
                        offset += 8;
                        stationXbotIds.bayXbotMap.Add(new AM4ABayXbotMap(bayID, xbotID));
                    }
                    // The array keeps the first-seen station order, and the bays within each
                    // station keep their response order.
                    allStationXbotIds = xbotIdList.ToArray();
                    return retVal;

                }
            }

            return -1;
        }

        public int GetAllStationXbotIds(out AM4AStationXbotIds[] allStationXbotIds)
        {
            // Calls the filtered overload with no states, so the filter count sent is 0.
            return this.GetAllStationXbotIds(new XBOTSTATE[] { }, out allStationXbotIds);
        }

        /// <summary>
        /// Sends command 3119 with the xbot id at byte 8. It reads the station id from byte 16 and
        /// the bay id from byte 20. On failure both out values stay 0 and the method returns -1.
        /// </summary>
        public int GetXbotTargetStation(int xbotID, out int stationID, out int bayID)
        {
            stationID = 0;
            bayID = 0;

            lock (this.Pmcxi.PMCXILock)
            {
                uint send_extend = 3119;
                uint request_size = 8;
                this.Pmcxi.DataBuffer = new Byte[request_size + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, this.Pmcxi.DataBuffer, 8, 4);

                if (this.Pmcxi.SendAndReceivePMCCmd(send_extend, request_size))
                {
                    stationID = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 16);
                    bayID = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 20);
                    return BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 8);
                }
            }
            return -1;
        }

        public int GetStationIDs(out int[] stationIDs)
        {
            stationIDs = new int[] { };
            lock (this.Pmcxi.PMCXILock)
            {
                // Read station ids for the current PMC
                uint send_extend = 3122;
                uint request_size = 8;
                this.Pmcxi.DataBuffer = new Byte[request_size + 8];

                if (this.Pmcxi.SendAndReceivePMCCmd(send_extend, request_size))
                {
                    // The count at byte 16 is clamped so that the copy starting at byte 24 cannot
                    // run past the end of rcvBuffer.
                    int stationCount = this.BoundedStationCount(BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 16), 24);
                    stationIDs = new int[stationCount];

                    // Buffer.BlockCopy counts bytes, hence 4 bytes per int station id.
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 24, stationIDs, 0, stationCount * 4);
                    return BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 8);
                }
            }
            return -1;
        }

        /// <summary>
        /// Uses the same layout and clamping as GetStationIDs, but with command 3123.
        /// </summary>
        public int GetStationIDsMultiPMC(out int[] stationIDs)
        {
            stationIDs = new int[] { };
            lock (this.Pmcxi.PMCXILock)
            {
                // Read station ids for all available PMCs
                uint send_extend = 3123;
                uint request_size = 8;
                this.Pmcxi.DataBuffer = new Byte[request_size + 8];

                if (this.Pmcxi.SendAndReceivePMCCmd(send_extend, request_size))
                {
                    int stationCount = this.BoundedStationCount(BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 16), 24);
                    stationIDs = new int[stationCount];

                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 24, stationIDs, 0, stationCount * 4);
                    return BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 8);
                }
            }
            return -1;
        }

        /// <summary>
        /// Limits a count read from the response to what the buffer can hold after the given
        /// offset, and never returns below 0. For example, a 100-byte rcvBuffer at offset 24 holds
        /// 19 ints, so a count of 50 becomes 19 and a count of -3 becomes 0.
        /// </summary>
        private int BoundedStationCount(int count, int offset)
        {
            int capacity = Math.Max(0, (this.Pmcxi.rcvBuffer.Length - offset) / 4);
            return Math.Max(0, Math.Min(count, capacity));
        }

        /// <summary>
        /// Sends command 3124 with the station id at byte 8 and marshals an AM4AStationConfigStruct
        /// from byte 16 of the response.
        /// </summary>
        public int GetStationConfig(int stationID, out AM4AStationConfigStruct stationConfig)
        {
            stationConfig = new AM4AStationConfigStruct();
            lock (this.Pmcxi.PMCXILock)
            {
                uint send_extend = 3124;
                uint request_size = 8;
                this.Pmcxi.DataBuffer = new Byte[request_size + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(stationID), 0, this.Pmcxi.DataBuffer, 8, 4);

                if (this.Pmcxi.SendAndReceivePMCCmd(send_extend, request_size))
                {
                    // Pinning keeps the garbage collector from moving rcvBuffer while its element
                    // address is in use. The handle is freed right after the struct is read.
                    GCHandle gch = GCHandle.Alloc(this.Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    // Overwrites the shared DataBufPtr field, which only points into rcvBuffer
                    // while the pin is held.
                    this.Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(this.Pmcxi.rcvBuffer, 16 + 0);
                    // The out value is replaced only after a successful exchange; otherwise it
                    // stays default-constructed.
                    stationConfig = (AM4AStationConfigStruct)Marshal.PtrToStructure(this.Pmcxi.DataBufPtr, typeof(AM4AStationConfigStruct));
                    gch.Free();

                    return BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 8);
                }
            }
            return -1;
        }

        /// <summary>
        /// Checks if an xbot is still on a rail.
        /// </summary>
        /// <param name="onRail">[out] onRail false or onRail true</param>
        public int CheckXbotOnRail(int xbotID, out bool onRail)
        {
            onRail = false;
            lock (this.Pmcxi.PMCXILock)
            {
                uint send_extend = 3125;
                uint request_size = 8;
                this.Pmcxi.DataBuffer = new Byte[request_size + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, this.Pmcxi.DataBuffer, 8, 4);

                if (this.Pmcxi.SendAndReceivePMCCmd(send_extend, request_size))
                {
                    // Any nonzero int at byte 16 is treated as on the rail.
                    onRail = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 16) != 0;
                    return BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 8);
                }
            }

            return -1;
        }

        /// <summary>
        /// Sends command 3840 with a fixed 2008-byte request. nParts goes at byte 8, xbot ids fill
        /// from byte 16 and part types fill from byte 1016. With 250 entries of 4 bytes each, both
        /// arrays take 1000 bytes and end exactly at the 2016-byte buffer length.
        /// </summary>
        public int LoadPartsToXbots(int nParts, int[] xbotID, int[] partType)
        {
            int stat = 0;
            uint send_code;
            uint request_size;
            uint recvBufferSize;
            int tempNumParts = 0;

            lock (this.Pmcxi.PMCXILock)
            {
                send_code = 3840;
                request_size = 2008;
                recvBufferSize = 20;
                this.Pmcxi.DataBuffer = new Byte[request_size + 8];

                // The count field carries nParts as passed, while the clamp below limits only how
                // many array entries are copied.
                Buffer.BlockCopy(BitConverter.GetBytes(nParts), 0, this.Pmcxi.DataBuffer, 8, 4);
                // For example, nParts of 300 copies the first 250 ids and part types, and nParts
                // of 10 copies 10 of each.
                if (nParts <= 250)
                    tempNumParts = nParts;
                else
                    tempNumParts = 250;
                // The BlockCopy length is in bytes, so both arrays must hold at least tempNumParts
                // elements.
                Buffer.BlockCopy(xbotID, 0, this.Pmcxi.DataBuffer, 16, 4 * tempNumParts);
                Buffer.BlockCopy(partType, 0, this.Pmcxi.DataBuffer, 1016, 4 * tempNumParts);

                if (this.Pmcxi.SendAndReceivePMCCmd(send_code, request_size, recvBufferSize))
                {
                    stat = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 8);
                }
                else
                    stat = -1;
            }
            return stat;
        }

        /// <summary>
        /// Sends command 3841 with a fixed 1008-byte request: the xbot count at byte 8 and up to
        /// 250 ids from byte 16. The ids end at byte 1016, the full buffer length.
        /// </summary>
        public int UnLoadPartsFromXbots(int nXbots, int[] xbotID)
        {
            int stat = 0;
            uint send_code;
            uint request_size;
            uint recvBufferSize;
            int tempNumXbots = 0;

            lock (this.Pmcxi.PMCXILock)
            {
                send_code = 3841;
                request_size = 1008;
                recvBufferSize = 20;
                this.Pmcxi.DataBuffer = new Byte[request_size + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(nXbots), 0, this.Pmcxi.DataBuffer, 8, 4);
                if (nXbots <= 250)
                    tempNumXbots = nXbots;
                else
                    tempNumXbots = 250;
                // At most 1000 bytes are copied, and xbotID must hold at least tempNumXbots
                // elements.
                Buffer.BlockCopy(xbotID, 0, this.Pmcxi.DataBuffer, 16, 4 * tempNumXbots);

                if (this.Pmcxi.SendAndReceivePMCCmd(send_code, request_size, recvBufferSize))
                {
                    stat = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 8);
                }
                else
                    stat = -1;
            }
            return stat;
        }

        /// <summary>
        /// Sends command 61440 with the AM4AXBOTEDoc struct marshalled into DataBuffer at byte 8.
        /// The request size is the struct's marshalled size.
        /// </summary>
        public int UpdateXbotEDoc(AM4AXBOTEDoc edoc)
        {
            int stat = 0;
            uint send_code;
            uint request_size;
            uint recvBufferSize;
            int[] temp32 = new int[1];

            lock (this.Pmcxi.PMCXILock)
            {
                send_code = 61440;
                request_size = (uint)Marshal.SizeOf(edoc);
                recvBufferSize = 20;
                this.Pmcxi.DataBuffer = new Byte[request_size + 8];

                // DataBuffer stays pinned until after the send, and is freed only once the
                // exchange has finished.
                GCHandle gch = GCHandle.Alloc(this.Pmcxi.DataBuffer, GCHandleType.Pinned);
                this.Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(this.Pmcxi.DataBuffer, 8 + 0);
                // fDeleteOld is false because the target bytes are a freshly allocated array, with
                // nothing to release.
                Marshal.StructureToPtr(edoc, this.Pmcxi.DataBufPtr, false);

                if (this.Pmcxi.SendAndReceivePMCCmd(send_code, request_size, recvBufferSize))
                {
                    // Copies the 4 status bytes into a one-element int array, which gives the same
                    // result as BitConverter.ToInt32 at byte 8.
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 8, temp32, 0, 4);
                    stat = temp32[0];
                }
                else
                    stat = -1;
                gch.Free();
            }
            return stat;
        }

        /// <summary>
        /// Sends command 61441 with no parameters and marshals an AM4AXBOTEDocRead from byte 16 of
        /// the response.
        /// </summary>
        public int ReadXbotEDoc(out AM4AXBOTEDocRead edoc)
        {
            int stat = 0;
            uint send_code;
            uint request_size;
            uint recvBufferSize;
            int[] temp32 = new int[1];

            edoc = new AM4AXBOTEDocRead();

            lock (this.Pmcxi.PMCXILock)
            {
                send_code = 61441;
                request_size = 8;
                // The receive size is the struct size plus 16, so the struct fits after the 16
                // header bytes that contain the status.
                recvBufferSize = (uint)(Marshal.SizeOf(edoc) + 16);
                this.Pmcxi.DataBuffer = new Byte[request_size + 8];

                if (this.Pmcxi.SendAndReceivePMCCmd(send_code, request_size, recvBufferSize))
                {
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 8, temp32, 0, 4);
                    stat = temp32[0];

                    GCHandle gch = GCHandle.Alloc(this.Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    this.Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(this.Pmcxi.rcvBuffer, 16 + 0);
                    edoc = (AM4AXBOTEDocRead)Marshal.PtrToStructure(this.Pmcxi.DataBufPtr, typeof(AM4AXBOTEDocRead));
                    gch.Free();
                }
                else
                    stat = -1;
            }
            return stat;
        }
        /// <summary>
        /// Sends command 61475 with only the xbot id in a 4-byte request. It reads back an
        /// AM4AXbotMotionBuffStruct from byte 16 and splits it into a command count, a start vector
        /// and a command array.
        /// </summary>
        public int GetXbotBuffer(int xbotID, out int nCmds, out AM4AXbotVector startPos, out AM4AMotionInfo[] minfo)
        {
            int stat = 0;
            uint send_code;
            uint request_size;
            uint recvBufferSize;
            byte[] temp8;
            int[] temp32 = new int[1];


            nCmds = 0;
            startPos = new AM4AXbotVector();
            // Defaults to an empty array, so callers see zero commands when the exchange fails.
            minfo = new AM4AMotionInfo[0];
            AM4AXbotMotionBuffStruct tempXbotBuff = new AM4AXbotMotionBuffStruct();

            lock (this.Pmcxi.PMCXILock)
            {
                send_code = 61475;
                request_size = 4;
                this.Pmcxi.DataBuffer = new Byte[request_size + 8];
                temp8 = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(temp8, 0, this.Pmcxi.DataBuffer, 8, temp8.Length);
                // The receive size is the marshalled size of the motion-buffer struct plus the
                // 16-byte header.
                recvBufferSize = (uint)(Marshal.SizeOf(typeof(AM4AXbotMotionBuffStruct)) + 16);
                if (this.Pmcxi.SendAndReceivePMCCmd(send_code, request_size, recvBufferSize))
                {

                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 8, temp32, 0, 4);
                    stat = temp32[0];

                    GCHandle gch = GCHandle.Alloc(this.Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    this.Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(this.Pmcxi.rcvBuffer, 16 + 0);
                    tempXbotBuff = (AM4AXbotMotionBuffStruct)Marshal.PtrToStructure(this.Pmcxi.DataBufPtr, typeof(AM4AXbotMotionBuffStruct));
                    gch.Free();

                    //General Structures
                    nCmds = tempXbotBuff.numCommands;
                    startPos = tempXbotBuff.startVector;
                    // Converts each element of the struct's fixed command buffer with an explicit
                    // cast. The array covers the whole buffer, not just the first nCmds entries.
                    minfo = tempXbotBuff.cmdBuffer.Select(x => (AM4AMotionInfo)x).ToArray();
                }
                else
                    stat = -1;
            }
            return stat;
        }

        /// <summary>
        /// Sends command 61450 with the TMXITraceParams struct marshalled at byte 8. It returns the
        /// new trace id from byte 16 of the response, for later use with GetTrace, StopTrace,
        /// ReadTraceState and DeallocateTrace.
        /// </summary>
        public int DefineTrace(TMXITraceParams TraceParams, out int trace_id)
        {
            int stat = 0;
            trace_id = 0;
            uint send_code;
            uint request_size;
            uint recvBufferSize;
            int[] temp32 = new int[1];
            lock (this.Pmcxi.PMCXILock)
            {
                send_code = 61450;
                request_size = (uint)Marshal.SizeOf(TraceParams);
                recvBufferSize = 20;
                this.Pmcxi.DataBuffer = new Byte[request_size + 8];



                // The pin covers the send, and the handle is freed after both outcomes.
                GCHandle gch = GCHandle.Alloc(this.Pmcxi.DataBuffer, GCHandleType.Pinned);
                this.Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(this.Pmcxi.DataBuffer, 8 + 0);
                Marshal.StructureToPtr(TraceParams, this.Pmcxi.DataBufPtr, false);


                if (this.Pmcxi.SendAndReceivePMCCmd(send_code, request_size, recvBufferSize))
                {

                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 8, temp32, 0, 4);
                    stat = temp32[0];

                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 16, temp32, 0, 4);
                    trace_id = temp32[0];
                }
                else
                    stat = -1;
                gch.Free();
            }
            return stat;
        }
        /// <summary>
        /// Sends command 61456 for one trace and unpacks a fixed layout. The sample period is a
        /// double at byte 16, then four ints at bytes 24, 28, 32 and 36, a TMXIDiagnData struct at
        /// byte 40, and samples from byte 80.
        /// </summary>
        public int GetTrace(int trace_id, out TMXITraceData TraceData)
        {
            int stat = 0;
            uint send_code;
            uint request_size;
            uint recvBufferSize;
            TraceData = new TMXITraceData();
            // A buffer of 100000 doubles is allocated up front, whatever the trace length, and the
            // sample count is later clamped to this size.
            TraceData.trace_buf = new Double[100000];


            lock (this.Pmcxi.PMCXILock)
            {
                send_code = 61456;
                request_size = 4;
                recvBufferSize = (uint)(+Marshal.SizeOf(TraceData) + 16);
                this.Pmcxi.DataBuffer = new Byte[request_size + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(trace_id), 0, this.Pmcxi.DataBuffer, 8, 4);

                if (this.Pmcxi.SendAndReceivePMCCmd(send_code, request_size, recvBufferSize, true))
                {
                    stat = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 8);
                    //Check if stat = 0
                    if (stat == 0)
                    {
                        // These fields are parsed only when the status is 0. Any other status
                        // returns with TraceData holding zeros and an all-zero sample buffer.
                        TraceData.sample_period = BitConverter.ToDouble(this.Pmcxi.rcvBuffer, 16);
                        TraceData.trace_update_rate = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 24);
                        TraceData.start_trigger_index = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 28);
                        TraceData.stop_trigger_index = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 32);
                        TraceData.nbr_trace_values = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 36);

                        GCHandle gch = GCHandle.Alloc(this.Pmcxi.rcvBuffer, GCHandleType.Pinned);
                        this.Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(this.Pmcxi.rcvBuffer, 40 + 0);
                        // Marshals the diagnostic struct from byte 40 while rcvBuffer is pinned.
                        TraceData.trace_data = (TMXIDiagnData)Marshal.PtrToStructure(this.Pmcxi.DataBufPtr, typeof(TMXIDiagnData));
                        gch.Free();

                        // The count from the response is capped so the loop cannot index past
                        // trace_buf.
                        if (TraceData.nbr_trace_values > 100000)
                        {
                            TraceData.nbr_trace_values = 100000;
                        }

                        for (int i = 0; i < TraceData.nbr_trace_values; i++)
                        {
                            // Sample i is read from byte 80 + 8i, so sample 2 comes from byte 96.
                            TraceData.trace_buf[i] = BitConverter.ToDouble(this.Pmcxi.rcvBuffer, 40 + 40 + i * sizeof(Double));
                        }
                    }

                }
                else
                    stat = -1;
            }
            return stat;
        }
        /// <summary>
        /// Sends command 61452 with the trace id at byte 8 and returns only the status.
        /// </summary>
        public int StopTrace(int trace_id)
        {
            int stat = 0;
            uint send_code;
            uint request_size;
            uint recvBufferSize;
            lock (this.Pmcxi.PMCXILock)
            {
                send_code = 61452;
                request_size = 4;
                recvBufferSize = 20;
                this.Pmcxi.DataBuffer = new Byte[request_size + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(trace_id), 0, this.Pmcxi.DataBuffer, 8, 4);

                if (this.Pmcxi.SendAndReceivePMCCmd(send_code, request_size, recvBufferSize))
                {
                    stat = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 8);
                }
                else
                    stat = -1;
            }
            return stat;
        }
        /// <summary>
        /// Sends command 61453 with the trace id at byte 8 and returns only the status.
        /// </summary>
        public int DeallocateTrace(int trace_id)
        {
            int stat = 0;
            uint send_code;
            uint request_size;
            uint recvBufferSize;
            lock (this.Pmcxi.PMCXILock)
            {
                send_code = 61453;
                request_size = 4;
                recvBufferSize = 20;
                this.Pmcxi.DataBuffer = new Byte[request_size + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(trace_id), 0, this.Pmcxi.DataBuffer, 8, 4);

                if (this.Pmcxi.SendAndReceivePMCCmd(send_code, request_size, recvBufferSize))
                {
                    stat = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 8);
                }
                else
                    stat = -1;
            }
            return stat;
        }
        /// <summary>
        /// Sends command 61454 with no parameters, so the 4-byte payload stays all zeros.
        /// </summary>
        public int StopAndDeallocateAllTraces()
        {
            int stat = 0;
            uint send_code;
            uint request_size;
            uint recvBufferSize;
            lock (this.Pmcxi.PMCXILock)
            {
                send_code = 61454;
                request_size = 4;
                recvBufferSize = 20;
                this.Pmcxi.DataBuffer = new Byte[request_size + 8];

                if (this.Pmcxi.SendAndReceivePMCCmd(send_code, request_size, recvBufferSize))
                {
                    stat = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 8);
                }
                else
                    stat = -1;
            }
            return stat;
        }
        /// <summary>
        /// Sends command 61457 with the trace id at byte 8 and the constant 4 at byte 12.
        /// </summary>
        public int ReadTraceState(int trace_id, out bool isReady)
        {
            int stat = 0;
            uint send_code;
            uint request_size;
            uint recvBufferSize;
            isReady = false;
            lock (this.Pmcxi.PMCXILock)
            {
                send_code = 61457;
                request_size = 8;
                recvBufferSize = 20;
                this.Pmcxi.DataBuffer = new Byte[request_size + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(trace_id), 0, this.Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(4), 0, this.Pmcxi.DataBuffer, 12, 4);

                if (this.Pmcxi.SendAndReceivePMCCmd(send_code, request_size, recvBufferSize))
                {
                    stat = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 8);
                    // Ready only when the int at byte 16 is exactly 1; any other value, including
                    // a failed exchange, leaves isReady false.
                    if (BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 16) == 1)
                        isReady = true;
                    else
                        isReady = false;
                }
                else
                    stat = -1;
            }
            return stat;
        }

        /// <summary>
        /// Sends command 61476 with a 12-byte payload left all zeros and marshals an
        /// AM4AAllBoundaryInfo from byte 16. The receive size is the struct size plus 16.
        /// </summary>
        public int GetAllBoundaries(out AM4AAllBoundaryInfo allBdrInfo)
        {
            int stat = 0;
            uint send_code;
            uint request_size;
            uint recvBufferSize;
            int[] temp32 = new int[1];

            allBdrInfo = new AM4AAllBoundaryInfo();

            lock (this.Pmcxi.PMCXILock)
            {
                send_code = 61476;
                request_size = 12;
                recvBufferSize = (uint)(Marshal.SizeOf(allBdrInfo) + 16);
                this.Pmcxi.DataBuffer = new Byte[request_size + 8];

                if (this.Pmcxi.SendAndReceivePMCCmd(send_code, request_size, recvBufferSize))
                {
                    Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 8, temp32, 0, 4);
                    stat = temp32[0];

                    GCHandle gch = GCHandle.Alloc(this.Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    this.Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(this.Pmcxi.rcvBuffer, 16 + 0);
                    allBdrInfo = (AM4AAllBoundaryInfo)Marshal.PtrToStructure(this.Pmcxi.DataBufPtr, typeof(AM4AAllBoundaryInfo));
                    gch.Free();
                }
                else
                    stat = -1;
            }
            return stat;
        }


        // Linked Movers

        ///<summary>
        ///Defines all of the needed configuration stuff needed
        ///</summary>
        ///<param name="linkageID">Specifies what linkage ID is used to manipulate the link</param>
        ///<param name="numMovers">How many movers are in the linkage</param>
        ///<param name="defaultPos">Array size 4 containing default position for individual movers.</param>
        public int DefineMoverLinkage(int linkageID, int numMovers, PMCXYPos[] defaultPos)
        {
            lock (this.Pmcxi.PMCXILock)
            {
                // Builds the command-3850 request struct, whose marshalled size sets request_size.
                var request = new AM4ALinkedMoverDefineCam();
                uint send_code = 3850;
                uint request_size = (uint)Marshal.SizeOf(request);
                uint recv_size = 24;

                request.linkID = linkageID;
                // ToArray makes a copy, so the resize below never changes the caller's array.
                request.defaultPos = defaultPos.ToArray();
                request.numMovers = numMovers;

                // Resize the default pos array to 4 to maintain marshalable struct
                if (request.defaultPos.Length != 4)
                {
                    // Array.Resize pads with default PMCXYPos values or drops entries past the
                    // fourth. For example, two positions become four, with the last two defaulted.
                    Array.Resize(ref request.defaultPos, 4);
                }

                this.Pmcxi.DataBuffer = new byte[request_size + 8];
                IntPtr ptr = IntPtr.Zero;

                try
                {
                    // The struct is marshalled into unmanaged memory and then copied into
                    // DataBuffer at byte 8. The finally block releases that memory even if
                    // marshalling throws; FreeHGlobal does nothing for IntPtr.Zero, so a failed
                    // allocation is covered too.
                    ptr = Marshal.AllocHGlobal((int)request_size);
                    Marshal.StructureToPtr(request, ptr, true);
                    Marshal.Copy(ptr, this.Pmcxi.DataBuffer, 8, (int)request_size);
                }
                finally
                {
                    Marshal.FreeHGlobal(ptr);
                }
                if (!this.Pmcxi.SendAndReceivePMCCmd(send_code, request_size, recv_size))
                {
                    return -1;
                }

                // Returns the status at byte 8 of the 24-byte response.
                return BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 8);

            }
        }

        /// <summary>
        /// Sends command 3851 using the same marshal-through-unmanaged-memory pattern as
        /// DefineMoverLinkage. The caller's struct is serialized as given, with no array resizing.
        /// </summary>
        public int EditMoverLinkageCam(AM4ALinkedMoverEditCam linkageInfo)
        {
            lock (this.Pmcxi.PMCXILock)
            {
                uint send_code = 3851;
                uint request_size = (uint)Marshal.SizeOf(linkageInfo);
                uint recv_size = 24;

                this.Pmcxi.DataBuffer = new byte[request_size + 8];
                IntPtr ptr = IntPtr.Zero;

                try
                {
                    ptr = Marshal.AllocHGlobal((int)request_size);
                    Marshal.StructureToPtr(linkageInfo, ptr, true);
                    Marshal.Copy(ptr, this.Pmcxi.DataBuffer, 8, (int)request_size);
                }
                finally
                {
                    Marshal.FreeHGlobal(ptr);
                }
                if (!this.Pmcxi.SendAndReceivePMCCmd(send_code, request_size, recv_size))
                {
                    return -1;
                }

                return BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 8);

            }
        }

        ///<summary>
        ///Assigns xbots to a created Linked Mover Definition. Instance IDs are static and pertain to each instance of an assigned 
        ///group of xbots to a defined linkage ID.
        ///</summary>
        ///<param name="linkageID">Specifies what linkage ID is used to manipulate the link</param>
        ///<param name="xbotIDs">Array of xbot ids to assign, length must be 1-4 xbots</param>
        ///<param name="linkageInstanceID">The unique instance ID of the assigned Xbots.</param>
        public int AssignMoverLinkage(int linkageID, int[] xbotIDs, out int linkageInstanceID)
        {
            lock (this.Pmcxi.PMCXILock)
            {
                uint send_code = 3852;
                // The 32-byte request puts the linkage id at byte 8 and up to four xbot ids at
                // bytes 24 to 39, the last bytes of the 40-byte buffer.
                uint request_size = 32;
                uint recv_size = 32;

                linkageInstanceID = 0;

                this.Pmcxi.DataBuffer = new byte[request_size + 8];
                byte[] linkIdBytes = BitConverter.GetBytes(linkageID);

                Buffer.BlockCopy(linkIdBytes, 0, this.Pmcxi.DataBuffer, 8, linkIdBytes.Length);

                // More than four ids returns 16384 without sending. DataBuffer has already been
                // replaced by then, and linkageInstanceID stays 0.
                if (xbotIDs.Length > 4)
                {
                    return 16384;
                }

                // This array is only used for its length, 4 bytes per id. The ids themselves are
                // copied straight from xbotIDs, and an empty array copies nothing.
                byte[] xbotIdBytes = xbotIDs.Select(x => BitConverter.GetBytes(x)).SelectMany(b => b).ToArray();
                Buffer.BlockCopy(xbotIDs, 0, this.Pmcxi.DataBuffer, 24, xbotIdBytes.Length);

                if (!this.Pmcxi.SendAndReceivePMCCmd(send_code, request_size, recv_size))
                {
                    return -1;
                }

                // The instance id is read from byte 16 of the response only after a successful
                // exchange.
                linkageInstanceID = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 16);

                return BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 8);

            }
        }

        ///<summary>
        ///Queries PMC for all current linkageInstanceIDs. Stores in a destination array
        ///</summary>
        ///<param name="instanceIDs">Destination array that will store all the instanceIds.</param>
        public int GetAllLinkedMoverInstanceIDs(out int[] instanceIDs)
        {
            lock (this.Pmcxi.PMCXILock)
            {
                uint send_code = 3853;
                uint request_size = 32;
                uint recv_size = 32;

                this.Pmcxi.DataBuffer = new byte[request_size + 8];


                // On failure the out array is set to empty before returning -1.
                if (!this.Pmcxi.SendAndReceivePMCCmd(send_code, request_size, recv_size))
                {
                    instanceIDs = new int[0];
                    return -1;
                }

                // The instance count comes from byte 16 and is capped at 250. The ids follow from
                // byte 24, so a count of 3 reads bytes 24, 28 and 32.
                int instanceCount = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 16);
                instanceIDs = new int[Math.Min(250, instanceCount)];
                for (int i = 0; i < Math.Min(250, instanceCount); ++i)
                {
                    instanceIDs[i] = BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 24 + (i*4));
                }

                return BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 8);

            }
        }

        /// <summary>
        /// Sends command 61479 with the core id at byte 8, where coreID defaults to 1. It then
        /// copies a fixed-size block from rcvBuffer starting at byte 16.
        /// </summary>
        public int DownLoadMemory4Debug(out byte[] memData, int coreID = 1)
        {
            // 5 × 512 × 1024 gives a 2,621,440-byte result array, allocated before the lock.
            memData = new byte[5 * 512 * 1024];

            lock (this.Pmcxi.PMCXILock)
            {
                uint send_code = 61479;
                uint request_size = 8;
                uint recv_size = 32;

                this.Pmcxi.DataBuffer = new byte[request_size + 8];

                byte[] coreIdBytes = BitConverter.GetBytes(coreID);
                Buffer.BlockCopy(coreIdBytes, 0, this.Pmcxi.DataBuffer, 8, coreIdBytes.Length);
                if (!this.Pmcxi.SendAndReceivePMCCmd(send_code, request_size, recv_size))
                {
                    return -1;
                }

                // Copies memData.Length bytes from byte 16 of rcvBuffer, filling the whole result
                // array.
                Buffer.BlockCopy(this.Pmcxi.rcvBuffer, 16, memData, 0, memData.Length);
                return BitConverter.ToInt32(this.Pmcxi.rcvBuffer, 8);
            }
        }
    }
}
