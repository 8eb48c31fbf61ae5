/*
 * Each controller request is wrapped in one method that holds the shared Pmcxi.PMCXILock while it
 * works. Inside the lock it builds a fresh Pmcxi.DataBuffer of the argument length plus 8 leading
 * bytes, writes the arguments at fixed byte offsets from 8 onward, and passes the command code and
 * both lengths to Pmcxi.SendAndReceivePMCCmd. On a good exchange, the controller's error code is
 * read as an int at offset 8 of Pmcxi.rcvBuffer, and any returned record or value starts at offset
 * 0x10 or later; a failed exchange makes the method return -1. DataBuffer, rcvBuffer and
 * DataBufPtr are shared, so the whole build, send and parse must stay inside the lock. Several
 * commands carry a sub-request code in their first argument slot, which lets one command code
 * serve several methods.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;

namespace IXTELIX
{
    partial class AM4A
    {
        /// <summary>
        /// Sends road ID, space index and space type as three ints at offsets 8, 12 and 16; the
        /// 16-byte argument length leaves offsets 20 to 23 as zero padding, so the buffer is 24
        /// bytes.
        /// </summary>
        public int ConfigRoadSpace(int roadID, int spaceIndex, int spaceType)
        {
            int ret = 0; // error code 
            uint sendcmd; // send cmd to PMC 
            uint sendlen = 0; // length in bytes of arg in send buffer from Host  
            uint rcvlen = 0; // length in bytes of data in received buffer from PMC

            // Held across the buffer build, the exchange and the read of rcvBuffer, because
            // another thread's call would replace DataBuffer and overwrite rcvBuffer.
            lock (Pmcxi.PMCXILock)
            {

                sendcmd = (uint)AM4ACmdID.AMXI_FC_AM4A_CONFIG_ROAD_SPACE;
                sendlen = 0x10;
                rcvlen = 20; /// size of return data = error code read in from pmc

                Pmcxi.DataBuffer = new byte[sendlen + 8]; // allocate data buffer for arguments plus header
                System.Buffer.BlockCopy(BitConverter.GetBytes(roadID), 0, Pmcxi.DataBuffer, 8, 4);
                System.Buffer.BlockCopy(BitConverter.GetBytes(spaceIndex), 0, Pmcxi.DataBuffer, 12, 4);
                System.Buffer.BlockCopy(BitConverter.GetBytes(spaceType), 0, Pmcxi.DataBuffer, 16, 4);

                if (Pmcxi.SendAndReceivePMCCmd(sendcmd, sendlen, rcvlen, false, true)) // if good return status, write returned command  
                {
                    // The reply's error code sits at offset 8 and is handed back to the caller
                    // unchanged; only a transport failure produces the -1 below.
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = -1; // send or receive failed
                }
            }

            return (ret);
        }

        // ////////////////////// AUTO DRIVE APIs ////////////////////

        public int SendXbotToRoad(int xbotID, int entranceRID, int entranceSID, int exitRID, int exitSID, float mvel, float macc)
        {
            // Packs the five IDs as ints and then mvel and macc as floats, in parameter order, at
            // offsets 8 through 32, 4 bytes apart; the last four bytes of the 40-byte buffer stay
            // zero.
            int ret = 0; // error code 
            uint sendcmd; // send cmd to PMC 
            uint sendlen = 0; // length in bytes of arg in send buffer from Host  
            uint rcvlen = 0; // length in bytes of data in received buffer from PMC

            lock (Pmcxi.PMCXILock)
            {
                sendcmd = (uint)AM4ACmdID.AMXI_FC_AM4A_SEND_XBOT_TO_ROAD;
                sendlen = 0x20; // (4 + 4 + 4 + 4 + 4 + 4 + 4) = 28padded to 32
                rcvlen = 20; /// size of return data = error code read in from pmc

                Pmcxi.DataBuffer = new byte[sendlen + 8]; // allocate data buffer for arguments plus header
                System.Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, Pmcxi.DataBuffer, 8, 4);
                System.Buffer.BlockCopy(BitConverter.GetBytes(entranceRID), 0, Pmcxi.DataBuffer, 12, 4);
                System.Buffer.BlockCopy(BitConverter.GetBytes(entranceSID), 0, Pmcxi.DataBuffer, 16, 4);
                System.Buffer.BlockCopy(BitConverter.GetBytes(exitRID), 0, Pmcxi.DataBuffer, 20, 4);
                System.Buffer.BlockCopy(BitConverter.GetBytes(exitSID), 0, Pmcxi.DataBuffer, 24, 4);
                System.Buffer.BlockCopy(BitConverter.GetBytes(mvel), 0, Pmcxi.DataBuffer, 28, 4);
                System.Buffer.BlockCopy(BitConverter.GetBytes(macc), 0, Pmcxi.DataBuffer, 32, 4);

                if (Pmcxi.SendAndReceivePMCCmd(sendcmd, sendlen, rcvlen, false, true)) // if good return status, write returned command  
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = -1; // send or receive failed
                }
            }

            return (ret);
        }

        /// <summary>
        /// Sends the road ID at offset 8 and the exit space ID at offset 12, which fills the 8-byte
        /// argument area exactly.
        /// </summary>
        public int ReleaseRoadExit(int roadID, int exitSID)
        {
            int ret = 0; // error code 
            uint sendcmd; // send cmd to PMC 
            uint sendlen = 0; // length in bytes of arg in send buffer from Host  
            uint rcvlen = 0; // length in bytes of data in received buffer from PMC

            lock (Pmcxi.PMCXILock)
            {
                sendcmd = (uint)AM4ACmdID.AMXI_FC_AM4A_RELEASE_ROAD_EXIT;
                sendlen = 0x8;
                rcvlen = 20; /// size of return data = error code read in from pmc

                Pmcxi.DataBuffer = new byte[sendlen + 8]; // allocate data buffer for arguments plus header
                System.Buffer.BlockCopy(BitConverter.GetBytes(roadID), 0, Pmcxi.DataBuffer, 8, 4);
                System.Buffer.BlockCopy(BitConverter.GetBytes(exitSID), 0, Pmcxi.DataBuffer, 12, 4);

                if (Pmcxi.SendAndReceivePMCCmd(sendcmd, sendlen, rcvlen, false, true)) // if good return status, write returned command  
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = -1; // send or receive failed
                }
            }

            return (ret);
        }

        /// <summary>
        /// Sends road ID and space index, then unpacks an AM4ARoadSpaceStatus record from the reply
        /// starting at offset 0x10.
        /// </summary>
        public int GetRoadSpaceStatus(int roadID, int spaceIndex, out AM4ARoadSpaceStatus rSpaceSta)
        {
            int ret = 0; // error code 
            uint sendcmd; // send cmd to PMC 
            uint sendlen = 0; // length in bytes of arg in send buffer from Host  
            uint rcvlen = 0; // length in bytes of data in received buffer from PMC
            // Assigned before the lock so the out value is a default-constructed record whenever
            // the exchange fails.
            rSpaceSta = new AM4ARoadSpaceStatus();

            lock (Pmcxi.PMCXILock)
            {
                sendcmd = (uint)AM4ACmdID.AMXI_FC_AM4A_GET_ROAD_SPACE_STATUS;
                sendlen = 0x8;
                rcvlen = 20; /// size of return data = error code read in from pmc

                Pmcxi.DataBuffer = new byte[sendlen + 8]; // allocate data buffer for arguments plus header
                System.Buffer.BlockCopy(BitConverter.GetBytes(roadID), 0, Pmcxi.DataBuffer, 8, 4);
                System.Buffer.BlockCopy(BitConverter.GetBytes(spaceIndex), 0, Pmcxi.DataBuffer, 12, 4);


                if (Pmcxi.SendAndReceivePMCCmd(sendcmd, sendlen, rcvlen, false, true)) // if good return status, write returned command  
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    // send back road space status data
                    GCHandle handle = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    // UnsafeAddrOfPinnedArrayElement needs the array pinned, so the handle is
                    // taken first and freed only after PtrToStructure has copied the bytes into a
                    // new managed record; the record is read even when the error code is nonzero,
                    // so callers check the return value before using it.
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 0x10);
                    rSpaceSta = (AM4ARoadSpaceStatus)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4ARoadSpaceStatus));
                    handle.Free();
                }
                else
                {
                    ret = -1; // send or receive failed
                }
            }

            return (ret);
        }

        /// <summary>
        /// Sends only the road ID at offset 8 (offsets 12 to 15 stay zero) and unpacks an
        /// AM4ARoadTrafficStatus from offset 0x10 of the reply, with the same pin, marshal and free
        /// sequence as GetRoadSpaceStatus.
        /// </summary>
        public int GetRoadTrafficStatus(int roadID, out AM4ARoadTrafficStatus rStatus)
        {
            int ret = 0; // error code 
            uint sendcmd; // send cmd to PMC 
            uint sendlen = 0; // length in bytes of arg in send buffer from Host  
            uint rcvlen = 0; // length in bytes of data in received buffer from PMC
            rStatus = new AM4ARoadTrafficStatus();

            lock (Pmcxi.PMCXILock)
            {
                sendcmd = (uint)AM4ACmdID.AMXI_FC_AM4A_GET_ROAD_INFO;
                sendlen = 0x8;
                rcvlen = 20; /// size of return data = error code read in from pmc

                Pmcxi.DataBuffer = new byte[sendlen + 8]; // allocate data buffer for arguments plus header
                System.Buffer.BlockCopy(BitConverter.GetBytes(roadID), 0, Pmcxi.DataBuffer, 8, 4);


                if (Pmcxi.SendAndReceivePMCCmd(sendcmd, sendlen, rcvlen, false, true)) // if good return status, write returned command  
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    // send back road traffic status data
                    GCHandle handle = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 0x10);
                    rStatus = (AM4ARoadTrafficStatus)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4ARoadTrafficStatus));
                    handle.Free();
                }
                else
                {
                    ret = -1; // send or receive failed
                }
            }

            return (ret);
        }
        // docking wheel API 
        public int CreateStarWheel(int wheelID, AM4AStarWheelParams swParams)
        {
            // Shares AMXI_FC_AM4A_STAR_WHEEL_CTRL with DeleteStarWheel; sub-command 0 at offset 8 selects
            // creation, and the marshaled AM4AStarWheelParams follows the wheel ID at offset 0x10.
            int ret = 0; // error code
            uint sendcmd; // send cmd to PMC 
            uint sendlen = 0; // length in bytes of arg in send buffer from Host  
            uint rcvlen = 0; // length in bytes of data in received buffer from PMC
            int subCmd = 0;

            lock (Pmcxi.PMCXILock)
            {

                sendcmd = (uint)AM4ACmdID.AMXI_FC_AM4A_STAR_WHEEL_CTRL;
                // The argument area is the params size plus 8 bytes for the sub-command and wheel
                // ID, so the allocated buffer (that plus 8) ends exactly where the structure ends
                // when it is written at 0x10.
                sendlen = (uint)Marshal.SizeOf(swParams) + 8;
                rcvlen = 20;

                Pmcxi.DataBuffer = new byte[sendlen + 8]; // allocate data buffer for arguments plus header
                System.Buffer.BlockCopy(BitConverter.GetBytes(subCmd), 0, Pmcxi.DataBuffer, 8, 4);
                System.Buffer.BlockCopy(BitConverter.GetBytes(wheelID), 0, Pmcxi.DataBuffer, 12, 4);

                // DataBuffer is pinned before StructureToPtr writes into it and stays pinned
                // through the exchange; passing false means no earlier contents at that address
                // are destroyed before the write.
                GCHandle handle = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 0x10);
                Marshal.StructureToPtr(swParams, Pmcxi.DataBufPtr, false);

                if (Pmcxi.SendAndReceivePMCCmd(sendcmd, sendlen, rcvlen, false, true)) // if good return status, write returned command  
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = -1; // send or receive failed
                }

                // Sits after the if/else, so the pin is released on both the success path and the
                // -1 path.
                handle.Free();
            }

            return (ret);
        }

        /// <summary>
        /// Uses the same command code as CreateStarWheel, with sub-command 1 at offset 8 and the
        /// wheel ID at 12; no parameter block is sent.
        /// </summary>
        public int DeleteStarWheel(int wheelID)
        {
            int ret = 0; // error code
            uint sendcmd; // send cmd to PMC 
            uint sendlen = 0; // length in bytes of arg in send buffer from Host  
            uint rcvlen = 0; // length in bytes of data in received buffer from PMC
            int subCmd = 1;

            lock (Pmcxi.PMCXILock)
            {
                sendcmd = (uint)AM4ACmdID.AMXI_FC_AM4A_STAR_WHEEL_CTRL;
                sendlen = 0x8;
                rcvlen = 20; /// size of return data = error code read in from pmc

                Pmcxi.DataBuffer = new byte[sendlen + 8]; // allocate data buffer for arguments plus header
                System.Buffer.BlockCopy(BitConverter.GetBytes(subCmd), 0, Pmcxi.DataBuffer, 8, 4);
                System.Buffer.BlockCopy(BitConverter.GetBytes(wheelID), 0, Pmcxi.DataBuffer, 12, 4);

                if (Pmcxi.SendAndReceivePMCCmd(sendcmd, sendlen, rcvlen, false, true)) // if good return status, write returned command  
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = -1; // send or receive failed
                }

            }

            return (ret);
        }

        /// <summary>
        /// Sends the xbot ID at offset 8 and the target wheel ID at offset 12.
        /// </summary>
        public int SendXbotToStarWheel(int xbotID, int wheelID)
        {
            int ret = 0; // error code 
            uint sendcmd; // send cmd to PMC 
            uint sendlen = 0; // length in bytes of arg in send buffer from Host  
            uint rcvlen = 0; // length in bytes of data in received buffer from PMC

            lock (Pmcxi.PMCXILock)
            {
                sendcmd = (uint)AM4ACmdID.AMXI_FC_AM4A_SEND_XBOT_TO_WHEEL;
                sendlen = 0x8;
                rcvlen = 20; /// size of return data = error code read in from pmc

                Pmcxi.DataBuffer = new byte[sendlen + 8]; // allocate data buffer for arguments plus header
                System.Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, Pmcxi.DataBuffer, 8, 4);
                System.Buffer.BlockCopy(BitConverter.GetBytes(wheelID), 0, Pmcxi.DataBuffer, 12, 4);

                if (Pmcxi.SendAndReceivePMCCmd(sendcmd, sendlen, rcvlen, false, true)) // if good return status, write returned command  
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = -1; // send or receive failed
                }
            }

            return (ret);
        }

        /// <summary>
        /// Carries only the wheel ID at offset 8; the remaining 4 argument bytes stay zero.
        /// </summary>
        public int ReleaseStarWheelExit(int wheelID)
        {
            int ret = 0; // error code 
            uint sendcmd; // send cmd to PMC 
            uint sendlen = 0; // length in bytes of arg in send buffer from Host  
            uint rcvlen = 0; // length in bytes of data in received buffer from PMC

            lock (Pmcxi.PMCXILock)
            {
                sendcmd = (uint)AM4ACmdID.AMXI_FC_AM4A_RELEASE_WHEEL_EXIT;
                sendlen = 0x8;
                rcvlen = 20; /// size of return data = error code read in from pmc

                Pmcxi.DataBuffer = new byte[sendlen + 8]; // allocate data buffer for arguments plus header
                System.Buffer.BlockCopy(BitConverter.GetBytes(wheelID), 0, Pmcxi.DataBuffer, 8, 4);


                if (Pmcxi.SendAndReceivePMCCmd(sendcmd, sendlen, rcvlen, false, true)) // if good return status, write returned command  
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = -1; // send or receive failed
                }
            }

            return (ret);
        }

        /// <summary>
        /// Sends the wheel ID and copies an AM4AStarWheelStatus out of the reply from offset 0x10;
        /// the record is parsed even if the error code is nonzero, and it stays default-constructed
        /// when -1 is returned.
        /// </summary>
        public int GetStarWheelStatus(int wheelID, out AM4AStarWheelStatus swSta)
        {
            int ret = 0; // error code 
            uint sendcmd; // send cmd to PMC 
            uint sendlen = 0; // length in bytes of arg in send buffer from Host  
            uint rcvlen = 0; // length in bytes of data in received buffer from PMC
            swSta = new AM4AStarWheelStatus();

            lock (Pmcxi.PMCXILock)
            {
                sendcmd = (uint)AM4ACmdID.AMXI_FC_AM4A_GET_WHEEL_STATUS;
                sendlen = 0x8;
                rcvlen = 20; /// size of return data = error code read in from pmc

                Pmcxi.DataBuffer = new byte[sendlen + 8]; // allocate data buffer for arguments plus header
                System.Buffer.BlockCopy(BitConverter.GetBytes(wheelID), 0, Pmcxi.DataBuffer, 8, 4);


                if (Pmcxi.SendAndReceivePMCCmd(sendcmd, sendlen, rcvlen, false, true)) // if good return status, write returned command  
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    // send back star wheel status data
                    GCHandle handle = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 0x10);
                    swSta = (AM4AStarWheelStatus)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AStarWheelStatus));
                    handle.Free();
                }
                else
                {
                    ret = -1; // send or receive failed
                }
            }

            return (ret);
        }

        /// <summary>
        /// Sends no arguments, leaving the 8-byte argument area as allocated, and reads two records
        /// from one reply: an AM4AStarWheelInfo at 0x10 and an AM4AAllMoverPos placed after it.
        /// </summary>
        public int GetStarWheelInfo(out AM4AStarWheelInfo swInfo, out AM4AAllMoverPos xInfo)
        {
            int ret = 0; // error code 
            uint sendcmd; // send cmd to PMC 
            uint sendlen = 0; // length in bytes of arg in send buffer from Host  
            uint rcvlen = 0; // length in bytes of data in received buffer from PMC
            swInfo = new AM4AStarWheelInfo();
            xInfo = new AM4AAllMoverPos();

            lock (Pmcxi.PMCXILock)
            {
                sendcmd = (uint)AM4ACmdID.AMXI_FC_AM4A_GET_WHEEL_INFO;
                sendlen = 0x8;
                rcvlen = 20; /// size of return data = error code read in from pmc

                Pmcxi.DataBuffer = new byte[sendlen + 8]; // allocate data buffer for arguments plus header

                if (Pmcxi.SendAndReceivePMCCmd(sendcmd, sendlen, rcvlen, false, true)) // if good return status, write returned command  
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    // rcvBuffer is pinned once, and both structures are read through pointers into
                    // it before the handle is freed.
                    GCHandle handle = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 0x10);
                    swInfo = (AM4AStarWheelInfo)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AStarWheelInfo));

                    // The mover-position block begins after room for 16 star-wheel info records;
                    // if SizeOf returned 40, for example, the second read would start at 0x10 +
                    // 640 = 656.
                    int swInfoSize = Marshal.SizeOf(swInfo) * 16;
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 0x10 + swInfoSize);
                    xInfo = (AM4AAllMoverPos)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AAllMoverPos));

                    handle.Free();
                }
                else
                {
                    ret = -1; // send or receive failed
                }
            }

            return (ret);
        }

        /// <summary>
        /// Sends request 0 of AMXI_FC_AM4A_PMC_FUNC_CTRL with the xbot count at offset 0x10, leaving
        /// 0xC to 0xF zero; on an error code of 0 it returns the new function ID from offset 0x10
        /// of the reply.
        /// </summary>
        public int StartFunction(int nXbot, out int funcID)
        {
            int ret = 0;
            uint sendcmd = (uint)AM4ACmdID.AMXI_FC_AM4A_PMC_FUNC_CTRL;
            uint sendlen = 0x10;
            uint rcvlen = 0x14;

            // funcID stays 0 if the controller reports an error or the exchange fails.
            funcID = 0;
            int request = 0; // start function
            lock (Pmcxi.PMCXILock)
            {
                Pmcxi.DataBuffer = new byte[sendlen + 8]; // allocate data buffer for arguments plus header
                System.Buffer.BlockCopy(BitConverter.GetBytes(request), 0, Pmcxi.DataBuffer, 8, 4);
                System.Buffer.BlockCopy(BitConverter.GetBytes(nXbot), 0, Pmcxi.DataBuffer, 0x10, 4);

                if (Pmcxi.SendAndReceivePMCCmd(sendcmd, sendlen, rcvlen, false, true)) // if good return status, write returned command  
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    if (ret == 0)
                    {
                        // Read from rcvBuffer, so it does not collide with nXbot, which was
                        // written at the same offset in DataBuffer.
                        funcID = BitConverter.ToInt32(Pmcxi.rcvBuffer, 0x10);
                    }
                }
                else
                {
                    ret = -1; // send or receive failed
                }
            }

            return (ret);
        }

        /// <summary>
        /// Request 1 of the same manage-function command; only the request code is sent, and the
        /// rest of the 16-byte argument area stays zero.
        /// </summary>
        public int EndFunction()
        {
            int ret = 0;
            uint sendcmd = (uint)AM4ACmdID.AMXI_FC_AM4A_PMC_FUNC_CTRL;
            uint sendlen = 0x10;
            uint rcvlen = 0x14;

            int request = 1; // finish function
            lock (Pmcxi.PMCXILock)
            {
                Pmcxi.DataBuffer = new byte[sendlen + 8]; // allocate data buffer for arguments plus header
                System.Buffer.BlockCopy(BitConverter.GetBytes(request), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(sendcmd, sendlen, rcvlen, false, true)) // if good return status, write returned command  
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = -1; // send or receive failed
                }
            }

            return (ret);
        }

        /// <summary>
        /// Request 2 places the target function ID at offset 0xC, between the request code and the
        /// slot StartFunction uses for the xbot count.
        /// </summary>
        public int DeleteFunction(int funcID)
        {
            int ret = 0;
            uint sendcmd = (uint)AM4ACmdID.AMXI_FC_AM4A_PMC_FUNC_CTRL;
            uint sendlen = 0x10;
            uint rcvlen = 0x14;

            int request = 2; // delete a function by ID
            lock (Pmcxi.PMCXILock)
            {
                Pmcxi.DataBuffer = new byte[sendlen + 8]; // allocate data buffer for arguments plus header
                System.Buffer.BlockCopy(BitConverter.GetBytes(request), 0, Pmcxi.DataBuffer, 8, 4);
                System.Buffer.BlockCopy(BitConverter.GetBytes(funcID), 0, Pmcxi.DataBuffer, 0xC, 4);

                if (Pmcxi.SendAndReceivePMCCmd(sendcmd, sendlen, rcvlen, false, true)) // if good return status, write returned command  
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = -1; // send or receive failed
                }
            }

            return (ret);
        }

        /// <summary>
        /// Lays out funcID at 8, the array length at 12 and mode at 16, then the xbot IDs as
        /// consecutive ints from offset 24, leaving 20 to 23 zero.
        /// </summary>
        public int RunFunction(int mode, int funcID, int[] xbotID)
        {
            int ret = 0;
            uint sendcmd = (uint)AM4ACmdID.AMXI_FC_AM4A_RUN_PMC_FUNC;
            // Fixed argument size: the buffer is 0x3F8 + 8 = 1024 bytes, so at most (1024 - 24) /
            // 4 = 250 IDs fit. A longer array makes Buffer.BlockCopy throw ArgumentException, and
            // a null array throws before anything is sent.
            uint sendlen = 0x3F8;
            uint rcvlen = 0x14;

            lock (Pmcxi.PMCXILock)
            {
                Pmcxi.DataBuffer = new byte[sendlen + 8]; // allocate data buffer for arguments plus header
                System.Buffer.BlockCopy(BitConverter.GetBytes(funcID), 0, Pmcxi.DataBuffer, 8, 4);
                // Count() on an array equals its Length; the number written at 12 tells the
                // controller how many IDs follow at 24.
                System.Buffer.BlockCopy(BitConverter.GetBytes(xbotID.Count()), 0, Pmcxi.DataBuffer, 12, 4);
                System.Buffer.BlockCopy(BitConverter.GetBytes(mode), 0, Pmcxi.DataBuffer, 16, 4);
                // Buffer.BlockCopy copies the int array's raw bytes, so each ID lands as 4 bytes
                // in the machine's byte order, the same order BitConverter uses for the other
                // fields.
                System.Buffer.BlockCopy(xbotID, 0, Pmcxi.DataBuffer, 24, 4 * xbotID.Length);

                if (Pmcxi.SendAndReceivePMCCmd(sendcmd, sendlen, rcvlen, false, true)) // if good return status, write returned command  
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = -1; // send or receive failed
                }
            }

            return (ret);
        }

        /// <summary>
        /// Sends the function ID and unpacks an AM4AFunctionInfo from reply offset 0x10 with the
        /// pin, marshal and free sequence; the record is parsed whatever the error code.
        /// </summary>
        public int QueryFunction(int funcID, out AM4AFunctionInfo funcInfo)
        {
            int ret = 0;
            uint sendcmd = (uint)AM4ACmdID.AMXI_FC_AM4A_QUERY_FUNC_INFO;
            uint sendlen = 0x8; // size of the Query Function's parameters - 1 * int32
            uint rcvlen = 0x14;
            funcInfo = new AM4AFunctionInfo();
            lock (Pmcxi.PMCXILock)
            {
                Pmcxi.DataBuffer = new byte[sendlen + 8]; // allocate data buffer for arguments plus header
                System.Buffer.BlockCopy(BitConverter.GetBytes(funcID), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(sendcmd, sendlen, rcvlen, false, true)) // if good return status, write returned command  
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    GCHandle handle = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 0x10);
                    funcInfo = (AM4AFunctionInfo)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AFunctionInfo));
                    handle.Free();
                }
                else
                {
                    ret = -1; // send or receive failed
                }
            }

            return (ret);
        }

        /// <summary>
        /// Sends only the count nCmds at offset 8; the reply carries just the error code.
        /// </summary>
        public int UndoFunctionCmds(int nCmds)
        {
            int ret = 0;
            uint sendcmd = (uint)AM4ACmdID.AMXI_FC_AM4A_UNDO_FUNC_CMDS;
            uint sendlen = 0x8;
            uint rcvlen = 0x14;

            lock (Pmcxi.PMCXILock)
            {
                Pmcxi.DataBuffer = new byte[sendlen + 8]; // allocate data buffer for arguments plus header
                System.Buffer.BlockCopy(BitConverter.GetBytes(nCmds), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(sendcmd, sendlen, rcvlen, false, true)) // if good return status, write returned command  
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = -1; // send or receive failed
                }
            }

            return (ret);
        }

        /// <summary>
        /// Uploads a design file. The payload is rounded up to a multiple of 8 and framed by the
        /// design ID, the rounded size and the number of pad bytes. On a nonzero error code, the
        /// controller's text message is returned in errMsg.
        /// </summary>
        public int SaveDesignToPMC(int designID, byte[] fileData, out string errMsg)
        {
            errMsg = string.Empty;
            lock (Pmcxi.PMCXILock)
            {
                const int ERR_MSG_MAX_SIZE = 3000;

                var sendCmd = (uint)AM4ACmdID.AMXI_FC_AM4A_SAVE_DESIGN_TO_PMC;
                // Example: a 13-byte file gives ceil(13 / 8.0) * 8 = 16, padding 3 and sendLen 32,
                // so the buffer is 40 bytes with file data at 24 to 36 and zeros after. An empty
                // array gives size 0, padding 0 and sendLen 16; a null array throws on Length.
                var fileSize = (uint)(Math.Ceiling(fileData.Length / (double)8) * 8);
                var paddingSize = (uint)(fileSize - fileData.Length);
                var sendLen = (uint)(16 + fileSize);

                Pmcxi.DataBuffer = new byte[(int)sendLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(designID), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(fileSize), 0, Pmcxi.DataBuffer, 12, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(paddingSize), 0, Pmcxi.DataBuffer, 16, 4);
                // Offsets 20 to 23 are left zero, so the file data always begins at offset 24.
                Buffer.BlockCopy(fileData, 0, Pmcxi.DataBuffer, 24, fileData.Length);

                // A receive length of 0 is passed here, as in the other design, drive and station
                // calls; the error code is still read from offset 8 of rcvBuffer.
                if (Pmcxi.SendAndReceivePMCCmd(sendCmd, sendLen, 0, false, true))
                {
                    var ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    if (ret != 0)
                    {
                        // The message is decoded as UTF-8 from offset 24 over a fixed 3000-byte
                        // window, trailing NUL characters are trimmed, and bare line feeds become
                        // the platform newline; errMsg stays empty when the code is 0 or the
                        // exchange fails.
                        errMsg = Encoding.UTF8.GetString(Pmcxi.rcvBuffer, 24, ERR_MSG_MAX_SIZE);
                        errMsg = errMsg.TrimEnd((char)0);
                        errMsg = errMsg.Replace("\n", Environment.NewLine);
                    }
                    
                    return ret;
                }
                
                return -1; // send or receive failed
            }
        }

        /// <summary>
        /// Downloads a design by ID; the reply mirrors SaveDesignToPMC's framing, with the padded
        /// size at offset 16, the pad count at 20 and the bytes from 24.
        /// </summary>
        public int GetDesignFromPMC(int designID, out byte[] fileData)
        {
            // A one-byte array rather than null is what the caller gets when the controller
            // returns an error or the exchange fails.
            fileData = new byte[1];
            lock (Pmcxi.PMCXILock)
            {
                var sendCmd = (uint)AM4ACmdID.AMXI_FC_AM4A_GET_DESIGN_FROM_PMC;
                var sendLen = 0x4u;

                Pmcxi.DataBuffer = new byte[(int)sendLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(designID), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(sendCmd, sendLen, 0, false, true))
                {
                    var ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    if (ret != 0)
                    {
                        return ret;
                    }

                    var bufferSize = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
                    var bufferPadding = BitConverter.ToInt32(Pmcxi.rcvBuffer, 20);

                    // The true length is padded size minus padding: for a size of 16 and padding
                    // of 3, 13 bytes are copied from offset 24.
                    fileData = new byte[bufferSize - bufferPadding];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 24, fileData, 0, bufferSize - bufferPadding);
                    
                    return ret;
                }
                
                return -1; // send or receive failed
            }
        }

        /// <summary>
        /// Sends the design ID as the only argument; the 12-byte buffer holds the 8 leading bytes
        /// plus the ID.
        /// </summary>
        public int SelectDesign(int designID)
        {
            lock (Pmcxi.PMCXILock)
            {
                var sendCmd = (uint)AM4ACmdID.AMXI_FC_AM4A_ACTIVATE_DESIGN;
                var sendLen = 0x04u;
                var rcvLen = 0u;

                Pmcxi.DataBuffer = new byte[(int)sendLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(designID), 0, Pmcxi.DataBuffer, 8, 4);

                if (Pmcxi.SendAndReceivePMCCmd(sendCmd, sendLen, rcvLen, false, true))
                {
                    var ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    
                    return ret;
                }

                return -1; // send or receive failed
            }
        }

        /// <summary>
        /// Overload that passes 0 for both regionType and regionID.
        /// </summary>
        public int AutodriveOntoRails(int[] xbotIDs, float mvel, float macc)
        {
            return AutodriveOntoRails(xbotIDs, mvel, macc, 0, 0);
        }
        
        /// <summary>
        /// Sends the speed and acceleration limits, the xbot count and the region selection,
        /// followed by the IDs.
        /// </summary>
        public int AutodriveOntoRails(int[] xbotIDs, float mvel, float macc, int regionType, int regionID)
        {
            lock (Pmcxi.PMCXILock)
            {
                var sendCmd = (uint)AM4ACmdID.AMXI_FC_AM4A_AUTODRIVE_ONTO_RAILS;
                // sendLen = 16 + 4n + 4 + 4. For three xbots that is 36, giving a 44-byte buffer
                // in which the IDs occupy offsets 32, 36 and 40 and offsets 28 to 31 stay zero.
                var sendLen = (uint)(16 + 4 * xbotIDs.Length + Marshal.SizeOf(regionType) + Marshal.SizeOf(regionID));
                var rcvLen = 0u;

                Pmcxi.DataBuffer = new byte[(int)sendLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(mvel), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(macc), 0, Pmcxi.DataBuffer, 12, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(xbotIDs.Length), 0, Pmcxi.DataBuffer, 16, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(regionType), 0, Pmcxi.DataBuffer, 20, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(regionID), 0, Pmcxi.DataBuffer, 24, 4);

                for (var i = 0; i < xbotIDs.Length; i++)
                {
                    // Each ID is written separately at 32 + 4i, so the entries match the count
                    // written at offset 16.
                    Buffer.BlockCopy(BitConverter.GetBytes(xbotIDs[i]), 0, Pmcxi.DataBuffer, 32 + i * 4, 4);
                }
                
                if (Pmcxi.SendAndReceivePMCCmd(sendCmd, sendLen, rcvLen, false, true))
                {
                    var ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    return ret;
                }

                return -1; // send or receive failed
            }
        }

        /// <summary>
        /// Sends one xbot to a station bay with an optional motion override, a pose offset and a
        /// route ID; the buffer places stationID before xbotID even though the parameters list them
        /// the other way round.
        /// </summary>
        public int SendXbotToStation(int cmdLabel, int xbotID, int stationID, int bayID = 0, bool waitForFreeBay = false,
            AM4AMotionOverrideStruct? motionOverride = null,
            double xOffset = 0, double yOffset = 0, double rzOffset = 0,
            int routeID = 0)
        {
            lock (Pmcxi.PMCXILock)
            {
                var sendCmd = (uint)AM4ACmdID.AMXI_FC_AM4A_SEND_XBOT_TO_STATION;
                // Argument area = 24 bytes of IDs and flags, plus the override structure's
                // marshaled size, plus three 8-byte offsets and 8 bytes for the route ID.
                var sendLen = (uint)(
                    24 +
                    Marshal.SizeOf(typeof(AM4AMotionOverrideStruct)) +
                    3 * 8 +
                    8
                );
                var rcvLen = 0u;

                Pmcxi.DataBuffer = new byte[(int)sendLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(cmdLabel), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(stationID), 0, Pmcxi.DataBuffer, 12, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, Pmcxi.DataBuffer, 16, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(bayID), 0, Pmcxi.DataBuffer, 20, 4);
                // BitConverter.GetBytes(bool) yields one byte, 1 for true and 0 for false, so only
                // offset 24 is written and 25 to 27 stay zero.
                Buffer.BlockCopy(BitConverter.GetBytes(waitForFreeBay), 0, Pmcxi.DataBuffer, 24, 1);

                // Offset 28 acts as a presence flag. It is set to 1, and the three override values
                // fill offsets 32, 40 and 48, only when motionOverride has a value; otherwise the
                // flag and those 24 bytes stay zero.
                if (motionOverride != null)
                {
                    Pmcxi.DataBuffer[28] = 1;
                    // The cast unwraps the nullable; each field is copied as 8 bytes.
                    Buffer.BlockCopy(BitConverter.GetBytes(((AM4AMotionOverrideStruct)motionOverride).finalSpeedMpS), 0, Pmcxi.DataBuffer, 32, 8);
                    Buffer.BlockCopy(BitConverter.GetBytes(((AM4AMotionOverrideStruct)motionOverride).maxSpeedMpS), 0, Pmcxi.DataBuffer, 40, 8);
                    Buffer.BlockCopy(BitConverter.GetBytes(((AM4AMotionOverrideStruct)motionOverride).maxAccelMpS), 0, Pmcxi.DataBuffer, 48, 8);
                }
                
                // The x, y and rz offsets are written as 8-byte doubles at 56, 64 and 72 whether
                // or not an override is given, so their defaults of 0 are sent when omitted.
                Buffer.BlockCopy(BitConverter.GetBytes(xOffset), 0, Pmcxi.DataBuffer, 56, 8);
                Buffer.BlockCopy(BitConverter.GetBytes(yOffset), 0, Pmcxi.DataBuffer, 64, 8);
                Buffer.BlockCopy(BitConverter.GetBytes(rzOffset), 0, Pmcxi.DataBuffer, 72, 8);
                // routeID follows the three offsets at 80, as a 4-byte int.
                Buffer.BlockCopy(BitConverter.GetBytes(routeID), 0, Pmcxi.DataBuffer, 80, 4);

                if (Pmcxi.SendAndReceivePMCCmd(sendCmd, sendLen, rcvLen, false, true))
                {
                    var ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    return ret;
                }

                return -1; // send or receive failed
            }
        }

        /// <summary>
        /// Sends the xbot ID at offset 8, leaves 12 to 15 zero, and places mvel and macc as floats
        /// at 16 and 20.
        /// </summary>
        public int RecoverAccidentXbotToRail(int xbotID, float mvel, float macc)
        {
            lock (Pmcxi.PMCXILock)
            {
                var sendCmd = (uint)AM4ACmdID.AMXI_FC_AM4A_RECOVER_ACCIDENT_TO_RAIL;
                // Marshal.SizeOf gives 4 for both int and float, so sendLen is 4 + 4 + 4 + 4 = 16
                // and the buffer is 24 bytes.
                var sendLen = (uint)(
                      Marshal.SizeOf(xbotID) + 4
                    + Marshal.SizeOf(mvel) 
                    + Marshal.SizeOf(macc));

                var rcvLen = 0u;

                Pmcxi.DataBuffer = new byte[(int)sendLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(mvel), 0, Pmcxi.DataBuffer, 16, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(macc), 0, Pmcxi.DataBuffer, 20, 4);

                if (Pmcxi.SendAndReceivePMCCmd(sendCmd, sendLen, rcvLen, false, true))
                {
                    var ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    return ret;
                }

                return -1; // send or receive failed
            }
        }

        /// <summary>
        /// Asks which xbot occupies a station bay, optionally limited to the listed states; it
        /// returns the error code and passes the ID found out through xbotID.
        /// </summary>
        public int GetXbotIdInBay(int stationID, int bayID, XBOTSTATE[] filterStates, out int xbotID)
        {
            // -1 is what the caller sees when the exchange fails.
            xbotID = -1;

            lock (Pmcxi.PMCXILock)
            {
                var sendCmd = (uint)AM4ACmdID.AMXI_FC_AM4A_GET_BAY_XBOT_ID;
                var filterStateCount = filterStates.Length;

                // With k filter states the argument area is 16 + 4k bytes: for k = 2 it is 24, the
                // buffer is 32 bytes, and the states fill offsets 24 to 31.
                var argumentSize =
                    Marshal.SizeOf(typeof(uint)) * 2 +
                    Marshal.SizeOf(typeof(int)) * 2 +
                    Marshal.SizeOf(typeof(int)) * filterStateCount;

                uint sendLen = (uint)argumentSize;
                var rcvLen = 0u;

                Pmcxi.DataBuffer = new byte[(int)sendLen + 8];

                Buffer.BlockCopy(BitConverter.GetBytes(stationID), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(bayID), 0, Pmcxi.DataBuffer, 12, 4);
                // Offsets 20 to 23 stay zero; the states follow at 24 as ints converted from
                // XBOTSTATE.
                Buffer.BlockCopy(BitConverter.GetBytes(filterStateCount), 0, Pmcxi.DataBuffer, 16, 4);

                // Skipped for an empty array, so only a count of 0 is sent; a null array already
                // throws on Length before the buffer is built.
                if (filterStates.Length > 0)
                {
                    Buffer.BlockCopy(Array.ConvertAll(filterStates, x => (int)x), 0, Pmcxi.DataBuffer, 24,
                        4 * filterStates.Length);
                }

                if (Pmcxi.SendAndReceivePMCCmd(sendCmd, sendLen, rcvLen, false, true))
                {
                    // The ID at reply offset 16 is copied into xbotID even when the error code at
                    // offset 8 is nonzero.
                    xbotID = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }

                return -1; // send or receive failed
            }
        }

        public int GetAnyXbotIdInBay(int stationID, int bayID, out int xbotID)
        {
            // Passes an empty state filter, so the controller receives a filter count of 0 and no
            // states.
            return GetXbotIdInBay(stationID, bayID, new XBOTSTATE[0], out xbotID);
        }
    }
}
