//Library Dependencies:
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace IXTELIX
{
	#region Class

	/// <summary>
	/// Class for the AM4A commands, sent through the PMCXI class
	/// </summary>
	/// 
	internal partial class AM4A
	{
		#region Class Methods

		/// <summary>
		/// Delete a Star Wheel
		/// </summary>
		/// <param xbotID ="ID of Star Wheel to delete"> (in)</param>
		/// <returns> 0 if successful. </return>

		public int DeleteStarWheel(int wheelID)
		{
            int status = 0;

            lock (Pmcxi.PMCXILock)
            {
                const int sub_cmd = 1;

                uint cmdCode = 3091;
                uint cmdDataLen = 4 * 2,
                    numElems = 20;

                Pmcxi.DataBuffer = new Byte[cmdDataLen + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(sub_cmd), 0, Pmcxi.DataBuffer, sizeof(int) * 2, sizeof(int));
                Buffer.BlockCopy(BitConverter.GetBytes(wheelID), 0, Pmcxi.DataBuffer, sizeof(int) * 3, sizeof(int));
                
                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, 
                    cmdDataLen,
                    numElems,
                    false,
                    true))
                {
                    status = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                    status = -1;
            }

            return status;
		} // end DeleteStarWheel()

        /// <summary>
        /// Send XBOT to star wheel queue
        /// </summary>
        /// <param xbotID ="ID of XBOT "> (in)</param>
        /// <param wheelID ="ID of Star Wheel to delete"> (in)</param>
        /// <returns> 0 if successful. </return>

        public int SendXbotToStarWheel(int xbotID, int wheelID)
        {
            int status = 0;

            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 3094;
                uint cmdDataLen = 4 * 2,
                    numElems = 20;

                Pmcxi.DataBuffer = new Byte[cmdDataLen + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0, Pmcxi.DataBuffer, sizeof(int) * 2, sizeof(int));
                Buffer.BlockCopy(BitConverter.GetBytes(wheelID), 0, Pmcxi.DataBuffer, sizeof(int) * 3, sizeof(int));

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode,
                    cmdDataLen,
                    numElems,
                    false,
                    true))
                {
                    status = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                    status = -1;
            }

            return status;
        } // end SendXbotToStarWheel()

        /// <summary>
        /// Release Star Wheel Exit
        /// </summary>
        /// <param wheelID ="ID of Star Wheel to empty"> (in)</param>
        /// <returns> 0 if successful. </return>

        public int ReleaseStarWheelExit(int wheelID)
        {
            int status = 0;

            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 3093;
                uint cmdDataLen = 4 * 2,
                    numElems = 20;

                Pmcxi.DataBuffer = new Byte[cmdDataLen + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(wheelID), 0, Pmcxi.DataBuffer, sizeof(int) * 2, sizeof(int));

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode,
                    cmdDataLen,
                    numElems,
                    false,
                    true))
                {
                    status = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                    status = -1;
            }

            return status;
        } // end ReleaseStarWheelExit()

        /// <summary>
        /// Get Star Wheel Status
        /// </summary>
        /// <param wheelID ="ID of Star Wheel to check"> (in)</param>
        /// <param swSta(out)="Type:'AM4AStarWheelStatus'; current star wheel busy status"> (out)</param>
        /// <returns> 0 if successful. </return>

        public int GetStarWheelStatus(int wheelID, out AM4AStarWheelStatus swSta)
        {
            int status = 0;
            swSta = new AM4AStarWheelStatus();

            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 3092;
                uint cmdDataLen = 4 * 2,
                    numElems = 20;

                Pmcxi.DataBuffer = new Byte[cmdDataLen + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(wheelID), 0, Pmcxi.DataBuffer, sizeof(int) * 2, sizeof(int));

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode,
                    cmdDataLen,
                    numElems,
                    false,
                    true))
                {
                    status = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    GCHandle pinnedData = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    swSta = (AM4AStarWheelStatus)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AStarWheelStatus));
                    pinnedData.Free();
                }
                else
                    status = -1;
            }

            return status;
        } // end GetStarWheelStatus()

        /// <summary>
        /// Get Star Wheel Info
        /// </summary>
        /// <param swInfo(out)="Type: 'AM4AStarWheelInfo*'; returned array of star wheel info. NULL if zero stars are configured ">(out)</param>
        /// <param xInfo(out)="Type: 'AM4AAllMoverPos*'; returned array of all XBot info ">(out)</param>
        /// <returns> 0 if successful. </return>

        public int GetStarWheelInfo(out AM4AStarWheelInfo swInfo, out AM4AAllMoverPos xInfo)
        {
            int status = 0,
                nBytes;
            swInfo = new AM4AStarWheelInfo();
            xInfo = new AM4AAllMoverPos();

            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 3095;
                uint cmdDataLen = 4 * 2,
                    numElems = 20;

                Pmcxi.DataBuffer = new Byte[cmdDataLen + 8];

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode,
                    cmdDataLen,
                    numElems,
                    false,
                    true))
                {
                    status = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    GCHandle pinnedData = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);

                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    swInfo = (AM4AStarWheelInfo)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AStarWheelInfo));

                    nBytes = Marshal.SizeOf(swInfo) * 16;

                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16 + nBytes);
                    xInfo = (AM4AAllMoverPos)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AAllMoverPos));

                    pinnedData.Free();
                }
                else
                    status = -1;

            }

            return status;
        } // end GetStarWheelInfo()

        #region Function Definition Commands

        /// <summary>
        /// Start a new configuration function on the PMC
        /// </summary>
        /// <param xbotID ="ID to assign to this function; 0 - 254 "> (in)</param>
        /// <returns> 0 if successful. </return>

        public int StartFunction(int nXbot, out int funcID)
        {
            int status = 0;
            const int sub_cmd = 0;
            funcID = 0;

            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 3097;  //fixed sub command and xbot ID
                uint cmdDataLen = 4 * 4, // 4 int32 values 
                    numElems = 20;

                Pmcxi.DataBuffer = new Byte[cmdDataLen + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(sub_cmd), 0, Pmcxi.DataBuffer, sizeof(int) * 2, sizeof(int));
                Buffer.BlockCopy(BitConverter.GetBytes(nXbot), 0, Pmcxi.DataBuffer, sizeof(int) * 4, sizeof(int));

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode,
                    cmdDataLen,
                    numElems))
                {
                    status = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    if (status == 0)
                    {
                        funcID = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);
                    }
                }
                else
                    status = -1;
            }

            return status;
        } // end StartFunction()

        /// <summary>
        /// End a configuration function on the PMC
        /// </summary>
        /// <returns> 0 if successful. </return>

        public int EndFunction()
        {
            int status = 0;
            const int sub_cmd = 1;

            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 3097;  //fixed sub command and xbot ID
                uint cmdDataLen = 4*4, // 4 int32 values 
                    numElems = 20;

                Pmcxi.DataBuffer = new Byte[cmdDataLen+8];
                Buffer.BlockCopy(BitConverter.GetBytes(sub_cmd), 0, Pmcxi.DataBuffer, sizeof(int) * 2, sizeof(int));

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode,
                    cmdDataLen,
                    numElems))
                    status = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                else
                    status = -1;
            }

            return status;
        } // end EndFunction()

        /// <summary>
        /// Delete a configuration function on the PMC
        /// </summary>
        /// <param xbotID ="ID to assign to this function; 0 - 254 "> (in)</param>
        /// <returns> 0 if successful. </return>

        public int DeleteFunction(int funcID)
        {
            int status = 0;
            const int sub_cmd = 2;

            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 3097;  //fixed sub command and xbot ID
                uint cmdDataLen = 4 * 4, // 4 int32 values 
                    numElems = 20;

                Pmcxi.DataBuffer = new Byte[cmdDataLen + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(sub_cmd), 0, Pmcxi.DataBuffer, sizeof(int) * 2, sizeof(int));
                Buffer.BlockCopy(BitConverter.GetBytes(funcID), 0, Pmcxi.DataBuffer, sizeof(int) * 3, sizeof(int));

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode,
                    cmdDataLen,
                    numElems))
                    status = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                else
                    status = -1;
            }

            return status;
        } // end DeleteFunction()

        /// <summary>
        /// Run a function on the PMC
        /// </summary>
        /// <param xbotID ="ID to assign to this function; 0 - 254 "> (in)</param>
        /// <returns> 0 if successful. </return>

        public int RunFunction(int mode, int funcID, int[] xbotID)
        {
            int status = 0;
            int funcID1,
                numList;

            lock (Pmcxi.PMCXILock)
            {
                
                funcID1 = funcID;
                numList = xbotID.Count();

                uint cmdCode = 3098;  // fixed sub command and xbot ID

                uint cmdDataLen = 4 * 254,
                    numElems = 20;

                Pmcxi.DataBuffer = new Byte[cmdDataLen + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(funcID1), 0, Pmcxi.DataBuffer, sizeof(int) * 2, sizeof(int));
                Buffer.BlockCopy(BitConverter.GetBytes(numList), 0, Pmcxi.DataBuffer, sizeof(int) * 3, sizeof(int));
                Buffer.BlockCopy(BitConverter.GetBytes(mode), 0, Pmcxi.DataBuffer, sizeof(int) * 4, sizeof(int));
                Buffer.BlockCopy(xbotID, 0, Pmcxi.DataBuffer, sizeof(int) * 6, sizeof(int) * xbotID.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode,
                    cmdDataLen,
                    numElems))
                    status = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                else
                    status = -1;
            }

            return status;
        } // end RunFunction()

        /// <summary>
        /// Query a function on the PMC
        /// </summary>
        /// <param xbotID ="ID to assign to this function; 0 - 254 "> (in)</param>
        /// <returns> 0 if successful. </return>

        public int QueryFunction(int funcID, out AM4AFunctionInfo funcInfo)
        {
            int status = 0;

            funcInfo = new AM4AFunctionInfo();

            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 3099;
                uint cmdDataLen = 4 * 2, // 2 int32 values 
                    numElems = 20;

                Pmcxi.DataBuffer = new Byte[cmdDataLen + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(funcID), 0, Pmcxi.DataBuffer, sizeof(int) * 2, sizeof(int));

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode,
                    cmdDataLen,
                    numElems))
                {
                    status = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    GCHandle pinnedData = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    funcInfo = (AM4AFunctionInfo)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AFunctionInfo));
                    pinnedData.Free();
                    
                }
                else
                    status = -1;
            }

            return status;
        } // end QueryFunction()

        /// <summary>
        /// Undo function commands on the PMC
        /// </summary>
        /// <returns> 0 if successful. </return>

        public int UndoFunctionCmds(int nCmds)
        {
            int status = 0;

            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 3100;
                uint cmdDataLen = 4 * 2,
                    numElems = 20;

                Pmcxi.DataBuffer = new Byte[cmdDataLen + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(nCmds), 0, Pmcxi.DataBuffer, sizeof(int) * 2, sizeof(int));

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode,
                    cmdDataLen,
                    numElems))
                    status = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                else
                    status = -1;
            }

            return status;
        } // end UndoFunctionCmds()

        #endregion

        #region Design commands

        /// <summary>
        /// Write storage database to PMC
        /// </summary>
        /// <param designID="The PLCID of this design" >(in)</param>
        /// <param fileData="Data representing the design files that will be transferred"> (in)</param>
        /// <param errMsg="Error message if write fails"> (out)</param>
        /// <returns> 0 if successful. </return>
        public int SaveDesignToPMC(int designID, byte[] fileData, out string errMsg)
        {
            int status = 0;
            errMsg = string.Empty;

            lock (Pmcxi.PMCXILock)
            {
                // Pad value as defined in Ubuntu code
                const uint PAD = 8;

                //Get length and padding of fileData
                uint paddedLen = (uint)Math.Ceiling(fileData.Length * 1.0 / PAD) * PAD;
                uint totalLen = 16 + paddedLen;
                uint bufferPad = (uint)((Math.Ceiling(fileData.Length * 1.0 / PAD) * PAD) - fileData.Length);

                //Populate buffer
                uint cmdCode = 3107;

                uint cmdDataLen = totalLen;

                Pmcxi.DataBuffer = new byte[cmdDataLen + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(designID), 0, Pmcxi.DataBuffer, sizeof(int) * 2, sizeof(int));
                Buffer.BlockCopy(BitConverter.GetBytes(paddedLen), 0, Pmcxi.DataBuffer, sizeof(int) * 3, sizeof(int));
                Buffer.BlockCopy(BitConverter.GetBytes(bufferPad), 0, Pmcxi.DataBuffer, sizeof(int) * 4, sizeof(int));
                Buffer.BlockCopy(fileData, 0, Pmcxi.DataBuffer, sizeof(int) * 6, fileData.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode,
                    cmdDataLen,
                    0))
                {
                    status = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    //Get the error message
                    if(status != 0)
                    {
                        errMsg = Encoding.UTF8.GetString(Pmcxi.rcvBuffer,
                            sizeof(Int32) * 6, 
                            3000);

                        errMsg = errMsg.TrimEnd('\0');
                        errMsg = errMsg.Replace("\n", Environment.NewLine);
                    }

                }
                else
                    status = -1;
            }

            return status;
        }

        /// <summary>
        /// Get storage database from PMC
        /// </summary>
        /// <param designID="The PLCID of this design" >(in)</param>
        /// <param fileData="Byte array that gets filled with the returned design files"> (out)</param>
        /// <returns> 0 if successful. </return>
        public int GetDesignFromPMC(int designID, out byte[] fileData)
        {
            int status = 0;
            fileData = new Byte[1];

            lock (Pmcxi.PMCXILock)
            {
                //Populate buffer
                uint cmdCode = 3108;
                uint cmdDataLen = sizeof(int);

                Pmcxi.DataBuffer = new byte[cmdDataLen + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(designID), 0, Pmcxi.DataBuffer, sizeof(int) * 2, sizeof(int));
                
                if (Pmcxi.SendAndReceivePMCCmd(cmdCode,
                    cmdDataLen,
                    0))
                {
                    //Set the status
                    status = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    //If status is non-zero, return the status as there is probably no design files
                    if (status != 0)
                        return status;

                    //Get the buffer length
                    int totalLen = BitConverter.ToInt32(Pmcxi.rcvBuffer, sizeof(int) * 4);

                    //Get the padding length
                    int padLen = BitConverter.ToInt32(Pmcxi.rcvBuffer, sizeof(int) * 5);

                    //Reject lengths that do not fit in the received data
                    if (totalLen < 0 || padLen < 0 || padLen > totalLen ||
                        totalLen - padLen > Pmcxi.rcvBuffer.Length - sizeof(int) * 6)
                        return -1;

                    //Allocate output buffer size
                    fileData = new byte[totalLen - padLen];

                    //Copy buffer to fileData
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(int) * 6, fileData, 0, totalLen - padLen);

                    //Return status
                    return status;
                }
                else
                    return -1;
            }
        }

        /// <summary>
        /// Select a design on the PMC
        /// </summary>
        /// <param designID="The PLCID of this design" >(in)</param>
        /// <returns> 0 if successful. </return>
        public int SelectDesign(int designID)
        {
            lock (Pmcxi.PMCXILock)
            {
                //Populate buffer
                uint cmdCode = 3109;
                uint cmdDataLen = sizeof(int);

                Pmcxi.DataBuffer = new byte[cmdDataLen + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(designID), 0, Pmcxi.DataBuffer, sizeof(int) * 2, sizeof(int));

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode,
                    cmdDataLen,
                    0))
                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                else
                    return -1;
            }
        }

        #endregion

        #region Support for new track design

        /// <summary>
        /// Trigger the automatic alignment of XBots onto the rail at the specified velocity and accleartion
        /// If velocity and accleration is set to zero, this function reles upon the max speed and 
        /// and acceleration configured using the CONFTOOL
        /// </summary>
        /// <param xbotIDs="Array of XBot IDs to drive onto rails">(in)</param>
        /// <param mvel="Max linear velocity of the motion">(in)</param>
        /// <param macc="Max linear accelerating of the motion">(in)</param>
        /// <returns>
        /// 0 if successful
        /// </returns>
        public int AutodriveOntoRails(int[] xbotIDs, float mvel, float macc)
        {
            lock (Pmcxi.PMCXILock)
            {
                //Populate buffer
                uint cmdCode = 3110;
                uint cmdDataLen = (uint)(4 * 6 + 4 * xbotIDs.Length);

                Pmcxi.DataBuffer = new byte[cmdDataLen + 8];

                //Attach Max velocity

                Buffer.BlockCopy(BitConverter.GetBytes(mvel), 0,
                    Pmcxi.DataBuffer, sizeof(int) * 2, sizeof(int));

                //Attach Max acceleration

                Buffer.BlockCopy(BitConverter.GetBytes(macc), 0,
                    Pmcxi.DataBuffer, sizeof(int) * 3, sizeof(int));

                //Attach number of xbots being targeted

                Buffer.BlockCopy(BitConverter.GetBytes(xbotIDs.Length), 0,
                    Pmcxi.DataBuffer, sizeof(int) * 4, sizeof(int));

                //Attach array of xbots being targted

                //Start placing ID after 8 reserved bytes

                for (int i = 0; i < xbotIDs.Length; ++i)
                {
                    Buffer.BlockCopy(BitConverter.GetBytes(xbotIDs[i]), 0,
                        Pmcxi.DataBuffer, sizeof(int) * (4 * 2 + i), sizeof(int));
                }

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode,
                    cmdDataLen,
                    0))
                {
                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                    return -1;
            } //end lock
        } //end AutodriveOntoRails()

        /// <summary>
        /// Send XBot to Stationary Destination.
        /// No-op if xBot has no motion (has been instructed to "hide") or has no SDPP BCS attached. 
        /// Stop and return Error if SDPP BCS has invalid transport state or remote-end process fails.
        /// Also stop and return Error if immediate Abort is requested while xBot is moving during phase-1.
        /// </summary>
        /// <param name="cmdLabel" >The label can be used to 'abort' the motion later</param>
        /// <param name="xbotID">The the id of the xbot being sent to the station</param>
        /// <param name="stationID">The id of the station</param>
        /// <param name="bayID">Bay number, from 1 to N. Num of bays is a Station attribute. Ignored if single-bay</param>
        /// <param name="waitForFreeBay">If no bay is free, do nothing and return error, if set to 0, Wait for a bay to be available </param> 
        /// <param name="motionOverride">Override the speed, step profile one-shot for the duration of this move only</param>
        /// <returns></returns> 
        public int SendXbotToStation( int cmdLabel, int xbotID, int stationID, int bayID=0,
            bool waitForFreeBay=false,AM4AMotionOverrideStruct? motionOverride = null)
        {
            lock (Pmcxi.PMCXILock)
            {
                //Populate buffer
                uint cmdCode = 3111;
                uint cmdDataLen = (uint)(4 * 6 + Marshal.SizeOf(typeof(AM4AMotionOverrideStruct)));

                Pmcxi.DataBuffer = new byte[cmdDataLen + 8];

                //Attach command label
                Buffer.BlockCopy(BitConverter.GetBytes(cmdLabel), 0,
                    Pmcxi.DataBuffer, sizeof(int) * 2, sizeof(int));

                //Attach destination station id
                Buffer.BlockCopy(BitConverter.GetBytes(stationID), 0,
                    Pmcxi.DataBuffer, sizeof(int) * 3, sizeof(int));

                //Attach xbot id
                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0,
                    Pmcxi.DataBuffer, sizeof(int) * 4, sizeof(int));

                //Attach bay number
                Buffer.BlockCopy(BitConverter.GetBytes(bayID), 0,
                    Pmcxi.DataBuffer, sizeof(int) * 5, sizeof(int));

                //Attach waitForFreeBay
                Buffer.BlockCopy(BitConverter.GetBytes(waitForFreeBay), 0,
                    Pmcxi.DataBuffer, sizeof(int) * 6, 1);

                if (motionOverride != null)
                {
                    //Attach useOverride bool
                    Pmcxi.DataBuffer[28] = 1;

                    //Attach motion overide params
                    uint offset = sizeof(int) * 8;
                    Buffer.BlockCopy(BitConverter.GetBytes(motionOverride.Value.finalSpeedMpS), 0,
                        Pmcxi.DataBuffer, (int)offset, sizeof(double));

                    offset += sizeof(double);
                    Buffer.BlockCopy(BitConverter.GetBytes(motionOverride.Value.maxSpeedMpS), 0,
                        Pmcxi.DataBuffer, (int)offset, sizeof(double));

                    offset += sizeof(double);
                    Buffer.BlockCopy(BitConverter.GetBytes(motionOverride.Value.maxAccelMpS), 0,
                        Pmcxi.DataBuffer, (int)offset, sizeof(double));
                }

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode,
                    cmdDataLen,
                    0))
                {
                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                    return -1;
            } //end lock
        } //end SendXbotToStation()

        /// <summary>
        /// Recover accident XBot to the rail for the specified velocity and accleartion
        /// If velocity and accleration is set to zero, this function reles upon the max speed and 
        /// and acceleration configured using the CONFTOOL.
        /// Use this function ONLY AFTER all possible positional and physical corrections have 
        /// been made for the xbot.
        /// </summary>
        /// <param xbotID ="ID of XBot to drive onto rails"> (in)</param>
        /// <param mvel="Max linear velocity of the motion">(in)</param>
        /// <param macc="Max linear accelerating of the motion">(in)</param>
        /// <returns> 0 if successful </return>

        public int RecoverAccidentXbotToRail(int xbotID, float mvel, float macc)
        {
            lock (Pmcxi.PMCXILock)
            {
                //Populate buffer
                uint cmdCode       = 3116;
                uint cmdDataLen    = sizeof(int) * 4;

                Pmcxi.DataBuffer = new byte[cmdDataLen + 8];


                //Attach xbot id

                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0,
                    Pmcxi.DataBuffer, sizeof(int) * 2, sizeof(int));

                //Attach Max velocity

                Buffer.BlockCopy(BitConverter.GetBytes(mvel), 0,
                    Pmcxi.DataBuffer, sizeof(int) * 4, sizeof(int));

                //Attach Max acceleration

                Buffer.BlockCopy(BitConverter.GetBytes(macc), 0,
                    Pmcxi.DataBuffer, sizeof(int) * 5, sizeof(int));

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode,
                    cmdDataLen,
                    0))
                {
                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                    return -1;
            } //end lock
        } //end RecoverAccidentXbotToRail()

        /// <summary>
        /// Get an XBOT currently at the indicated bay of a station
        /// If no XBOT is being found, this function returns -1 for xbotID
        /// </summary>
        /// <param name="stationID">The ID of the station</param>
        /// <param name="bayID">The bay's ID inside the station</param>
        /// <param name="filterStates">XBOTSTATE filters to be used to match XBOTs at station's bay</param>
        /// <param name="xbotID">out parameter. Have value -1 if no xbot is found. Otherwise, set to xbotID</param>
        /// <returns>0 if successful and non-zero if an error occurred.</returns>
        public int GetXbotIdInBay(int stationID, int bayID, XBOTSTATE[] filterStates, out int xbotID)
        {
            xbotID = -1;
            int offset;
            uint cmdDataLen;
            int nBayState = filterStates.Length;

            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 3117;

                cmdDataLen = (uint)(4 * 4 + nBayState * 4); //sizeof nBay

                Pmcxi.DataBuffer = new byte[cmdDataLen + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(stationID), 0,
                    Pmcxi.DataBuffer, sizeof(Int32) * 2, sizeof(Int32));
                Buffer.BlockCopy(BitConverter.GetBytes(bayID), 0,
                    Pmcxi.DataBuffer, sizeof(Int32) * 3, sizeof(Int32));
                Buffer.BlockCopy(BitConverter.GetBytes(nBayState), 0,
                    Pmcxi.DataBuffer, sizeof(Int32) * 4, sizeof(Int32));

                if (filterStates.Length > 0)
                {
                    offset = sizeof(Int32) * 6;

                    // convert the array first filterState constuct to int[] array
                    // since sizeof(XBOTSTATE) == sizeof(int)
                    Buffer.BlockCopy(
                        Array.ConvertAll(filterStates, (x => (int)x)),
                        0,
                        Pmcxi.DataBuffer, offset, sizeof(int) * filterStates.Length);
                }

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, cmdDataLen, 0))
                {
                    //Copy the XBOT found in the bay
                    xbotID = BitConverter.ToInt32(Pmcxi.rcvBuffer, sizeof(int) * 4);

                    //Return the original status
                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, sizeof(int) * 2);
                }
                else
                    return -1;
            }
        }

        /// <summary>
        /// Get an XBOT currently at the indicated bay of a station
        /// If no XBOT is being found, this function returns -1 for xbotID
        /// </summary>
        /// <param name="stationID">The ID of the station</param>
        /// <param name="bayID">The bay's ID inside the station</param>
        /// <param name="xbotID">out parameter. Have value -1 if no xbot is found. Otherwise, set to xbotID</param>
        /// <returns>0 if successful and non-zero if an error occurred.</returns>
        public int GetAnyXbotIdInBay(int stationID, int bayID, out int xbotID)
        {
            return GetXbotIdInBay(stationID, bayID, new XBOTSTATE[0], out xbotID);
        }

        /// <summary>
        /// Get the XBOTs currently at the bays of a station
        /// </summary>
        /// <param name="stationID">The ID of the station</param>
        /// <param name="filterStates">XBOTSTATE filters to be used to match XBOTs at station's bay</param>
        /// <param name="stationXbotIds">out parameter. Same keys for stationXbotIds.bayXbotMap. 
        /// Corresponding value will be 0 if no bay has no xbot, otherwise a positive xbot id</param>
        /// <returns>0 if successful and non-zero if an error occurred.</returns>
        public int GetXbotIdsInStation(int stationID, XBOTSTATE[] filterStates, out AM4AStationXbotIds stationXbotIds)
        {
            stationXbotIds = new AM4AStationXbotIds();

            int offset, fixedNumValues, nBayState;
            uint cmdDataLen;
            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 3120;

                nBayState = filterStates.Length;
                cmdDataLen = (uint)(4 * 2 + nBayState * 4); //sizeof nBay

                Pmcxi.DataBuffer = new byte[cmdDataLen + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(stationID), 0,
                    Pmcxi.DataBuffer, sizeof(Int32) * 2, sizeof(Int32));
                Buffer.BlockCopy(BitConverter.GetBytes(nBayState), 0,
                    Pmcxi.DataBuffer, sizeof(Int32) * 3, sizeof(Int32));

                if (filterStates.Length > 0)
                {
                    offset = sizeof(Int32) * 4;

                    // convert the array first filterState constuct to int[] array
                    // since sizeof(XBOTSTATE) == sizeof(int)
                    Buffer.BlockCopy(
                        Array.ConvertAll(filterStates, (x => (int)x)),
                        0,
                        Pmcxi.DataBuffer, offset, sizeof(int) * filterStates.Length);
                }

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, cmdDataLen, 0))
                {
                    fixedNumValues = 4 * 6;

                    //Number of bays in station
                    int nBayNumbers = BitConverter.ToInt32(Pmcxi.rcvBuffer, sizeof(int) * 4);

                    //if no bay, return status
                    if (nBayNumbers < 1)
                    {
                        return BitConverter.ToInt32(Pmcxi.rcvBuffer, sizeof(int) * 2);
                    }

                    if (nBayNumbers > (Pmcxi.rcvBuffer.Length - fixedNumValues) / 4)
                        return -1;

                    stationXbotIds.stationID = stationID;

                    //at least one bay in station, parse the xbot id of each bay and update map
                    for (int i = 0; i < nBayNumbers; i++)
                    {
                        var xbotID = BitConverter.ToInt32(Pmcxi.rcvBuffer, fixedNumValues + 4 * i);
                        stationXbotIds.bayXbotMap.Add(new AM4ABayXbotMap(i + 1, xbotID));
                    }

                    //Return the original status
                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, sizeof(int) * 2);

                }
                else
                    return -1;
            }
        }



        /// <summary>
        /// Get the XBOTs currently at the bays of a station
        /// </summary>
        /// <param name="stationID">The ID of the station</param>
        /// <param name="stationXbotIds">out parameter. Same keys for stationXbotIds.bayXbotMap. 
        /// Corresponding value will be 0 if no bay has no xbot, otherwise a positive xbot id</param>
        /// <returns>0 if successful and non-zero if an error occurred.</returns>
        public int GetAnyXbotIdsInStation(int stationID, out AM4AStationXbotIds stationXbotIds)
        {
            return GetXbotIdsInStation(stationID, new XBOTSTATE[0], out stationXbotIds);
        }

        /// <summary>
        /// Get the XBOTs currently at the bays of all stations
        /// </summary>
        /// <param name="filterStates"></param> XBOTSTATE filters to be used to match XBOTs at station's bay
        /// <param name="allStationXbotIds">out parameter. Same keys for stationXbotIds.bayXbotMap. 
        /// Corresponding value will be 0 if no bay has no xbot, otherwise a positive xbot id</param>
        /// <returns>0 if successful and non-zero if an error occurred.</returns>
        public int GetAllStationXbotIds(XBOTSTATE[] filterStates, out AM4AStationXbotIds[] allStationXbotIds)
        {
            allStationXbotIds = new AM4AStationXbotIds[0];

            int offset, fixedNumValues, nBayState;
            uint cmdDataLen;
            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 3121;

                nBayState = filterStates.Length;
                cmdDataLen = (uint)(4 * 2 + nBayState * 4); //sizeof nBay

                Pmcxi.DataBuffer = new byte[cmdDataLen + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(nBayState), 0,
                    Pmcxi.DataBuffer, sizeof(Int32) * 2, sizeof(Int32));

                if (filterStates.Length > 0)
                {
                    offset = sizeof(Int32) * 4;

                    // convert the array first filterState constuct to int[] array
                    // since sizeof(XBOTSTATE) == sizeof(int)
                    Buffer.BlockCopy(
                        Array.ConvertAll(filterStates, (x => (int)x)),
                        0,
                        Pmcxi.DataBuffer, offset, sizeof(int) * filterStates.Length);
                }

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, cmdDataLen, 0))
                {
                    fixedNumValues = 4 * 6;

                    //Number of bays in all stations
                    int nBayNumbers = BitConverter.ToInt32(Pmcxi.rcvBuffer, sizeof(int) * 4);

                    //if no bay, return status
                    if (nBayNumbers < 1)
                    {
                        return BitConverter.ToInt32(Pmcxi.rcvBuffer, sizeof(int) * 2);
                    }

                    if ((long)nBayNumbers * 16 - 4 > Pmcxi.rcvBuffer.Length - fixedNumValues)
                        return -1;

                    //at least one bay in station, parse their bay numbers and xbot ids and update map

                    List<AM4AStationXbotIds> allStationXbotIdsList = new List<AM4AStationXbotIds>();
                    int cnt = 0;
                    for (int i = 0; i < nBayNumbers; i++)
                    {

                        var stationID = BitConverter.ToInt32(Pmcxi.rcvBuffer, fixedNumValues + cnt);

                        cnt+= 4;
                        AM4AStationXbotIds stationXbotIds;
                        if (allStationXbotIdsList.Select(x => x.stationID).Contains(stationID))
                        {
                            stationXbotIds = allStationXbotIdsList.First(x => x.stationID == stationID);
                        }
                        else
                        {
                            stationXbotIds = new AM4AStationXbotIds();
                            stationXbotIds.stationID = stationID;
                            allStationXbotIdsList.Add(stationXbotIds);
                        }


                        var bayNumber = BitConverter.ToInt32(Pmcxi.rcvBuffer, fixedNumValues + cnt);
                        cnt += 4;
                        var xbotID = BitConverter.ToInt32(Pmcxi.rcvBuffer, fixedNumValues + cnt);
                        cnt += 8;
                        stationXbotIds.bayXbotMap.Add(new AM4ABayXbotMap(bayNumber, xbotID));

                    }

                    allStationXbotIds = allStationXbotIdsList.ToArray();
                    //Return the original status
                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, sizeof(int) * 2);
                }
                else
                    return -1;
            }
        }


        /// <summary>
        /// Get the XBOTs currently at the bays of all stations
        /// </summary>
        /// <param name="allStationXbotIds">out parameter. Same keys for stationXbotIds.bayXbotMap. 
        /// Corresponding value will be 0 if no bay has no xbot, otherwise a positive xbot id</param>
        /// <returns>0 if successful and non-zero if an error occurred.</returns>
        public int GetAllStationXbotIds(out AM4AStationXbotIds[] allStationXbotIds)
        {
            return GetAllStationXbotIds(new XBOTSTATE[0], out allStationXbotIds);
        }


        /// <summary>
        /// Get the station and bay number that the XBOT is being sent.
        /// </summary>
        /// <param name="xbotID">The ID of the XBOt</param>
        /// <param name="stationID">out parameter. Gets filled by the target stationID</param>
        /// <param name="bayID">out parameter. Gets filled by the target bayID</param>
        /// <returns>return status (0 is success)</returns>
        public int GetXbotTargetStation(int xbotID, out int stationID, out int bayID)
        {
            stationID = 0;
            bayID = 0;

            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 3119;
                uint cmdDataLen = 4 * 2;

                Pmcxi.DataBuffer = new byte[cmdDataLen + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0,
                    Pmcxi.DataBuffer, sizeof(Int32) * 2, sizeof(Int32));

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, cmdDataLen, 0))
                {
                    stationID = BitConverter.ToInt32(Pmcxi.rcvBuffer, sizeof(int) * 4);
                    bayID = BitConverter.ToInt32(Pmcxi.rcvBuffer, sizeof(int) * 5);

                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, sizeof(int) * 2);
                }
                else
                    return -1;
            }
        }

        /// <summary>
        ///     Retrieves a list of stations currently defined on the PMC
        /// </summary>
        /// <param name="stationIDs"></param>
        /// <returns></returns>
        public int GetStationIDs(out int[] stationIDs)
        {
            stationIDs = new int[0];
            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 3122;
                uint cmdDataLen = 4 * 2;

                Pmcxi.DataBuffer = new byte[cmdDataLen + 8];

                //Interpret receive data.
                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, cmdDataLen, 0))
                {
                    int num = BitConverter.ToInt32(Pmcxi.rcvBuffer, sizeof(int) * 4);

                    if (num < 0 || num > (Pmcxi.rcvBuffer.Length - sizeof(int) * 6) / sizeof(int))
                        return -1;

                    stationIDs = new int[num];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(int) * 6, stationIDs, 0, num * sizeof(int));

                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, sizeof(int) * 2);

                }
                else return -1;
            }
		}


        /// <summary>
        ///     Retrieves a list of stations currently attached to the PMC
        /// </summary>
        /// <param name="stationIDs"></param>
        /// <returns></returns>
        public int GetStationIDsMultiPMC(out int[] stationIDs)
        {
            stationIDs = new int[0];
            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 3123;
                uint cmdDataLen = 4 * 2;

                Pmcxi.DataBuffer = new byte[cmdDataLen + 8];

                //Interpret receive data.
                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, cmdDataLen, 0))
                {
                    int numStationIDs = BitConverter.ToInt32(Pmcxi.rcvBuffer, sizeof(int) * 4);

                    if (numStationIDs < 0 || numStationIDs > (Pmcxi.rcvBuffer.Length - sizeof(int) * 6) / sizeof(int))
                        return -1;

                    stationIDs = new int[numStationIDs];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, sizeof(int) * 6, stationIDs, 0, numStationIDs * sizeof(int));

                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, sizeof(int) * 2);

                }
                else return -1;
            }
        }


        /// <summary>
        /// Retrieve the one-shot configuration for a given station.
        /// 
        /// Use the container stationID to specify the station of interest. On successful return, the buffer will contain
        /// the configuration for that station.
        /// </summary>
        /// <param name="stationConfig"></param>
        /// <returns></returns>
        public int GetStationConfig(int stationID, out AM4AStationConfigStruct stationConfig)
        {
            stationConfig = new AM4AStationConfigStruct();
            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 3124;
                uint cmdDataLen = 4 * 2; //containing stationID

                Pmcxi.DataBuffer = new byte[cmdDataLen + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(stationID), 0,
                    Pmcxi.DataBuffer, sizeof(Int32) * 2, sizeof(Int32));

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, cmdDataLen, 0))
                {
                    GCHandle pinnedData = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    stationConfig = (AM4AStationConfigStruct)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AStationConfigStruct));
                    pinnedData.Free();
                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, sizeof(int) * 2);
                }
                else
                    return -1;
            }
        }


        /// <summary>
        /// Get if the XBOT is on the rail or not
        /// If the call is not succeessfull or the xbot doesn't exit, return false by default 
        /// </summary>
        /// <param name="xbotID">xbotID of the XBOT to check</param>
        /// <param name="onRail">returned true if XBOT is on rail. False otherwise</param>
        /// <returns>returns 0 if call is successful</returns>
        public int CheckXbotOnRail(int xbotID, out bool onRail)
        {
            onRail = false;

            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 3125;
                uint cmdDataLen = 4 * 2;

                Pmcxi.DataBuffer = new byte[cmdDataLen + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(xbotID), 0,
                    Pmcxi.DataBuffer, sizeof(Int32) * 2, sizeof(Int32));

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, cmdDataLen, 0))
                {
                    onRail = BitConverter.ToInt32(Pmcxi.rcvBuffer, sizeof(int) * 4) != 0;

                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, sizeof(int) * 2);
                }
                else
                    return -1;
            }
        }
        #endregion





        #endregion // Class Methods
    } // end class AM4A
    #endregion // Class 

} // end namespace IXTELIX
