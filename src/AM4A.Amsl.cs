/*
 * Sends commands to the motion controller through a command buffer and a reply buffer that are
 * shared on Pmcxi, and decodes the replies. It covers spaced-apart mover positions, potential
 * wells, saturation limits, and many AMSL station, configuration-storage and performance commands.
 * Every method takes Pmcxi.PMCXILock and allocates a fresh Pmcxi.DataBuffer, leaving its first 8
 * bytes for the envelope. It writes its parameters from offset 8, calls SendAndReceivePMCCmd, and
 * reads Pmcxi.rcvBuffer before releasing the lock. Most AMSL calls go through SendAmslCmd, which
 * packs int words and returns a copy of the reply payload from byte 16. Results are -1 when the
 * exchange fails, 1 when a size check rejects the reply, and otherwise the error code at reply
 * byte 8.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace IXTELIX
{
    internal partial class AM4A
    {
        // Spaced-apart ("separated") XBot interface.

        /// <summary>
        /// Retrieves the position of every XBot that is currently
        /// running Spaced-apart XBot control.
        /// </summary>
        /// <param name="numMovers">Number of movers listed in the returned array.</param>
        /// <param name="positions">Mover IDs and last-read positions.</param>
        /// <returns>0 on success, non-zero error code from the reply field otherwise.</returns>
        public int GetSpacedApartMoverPositions(out int numMovers, out AM4ASpacedMoverPos[] positions)
        {
            // The lock covers everything from allocating the buffer to parsing the reply, because
            // DataBuffer and rcvBuffer live on Pmcxi and every other command reuses them. Reading
            // rcvBuffer after the lock is released could pick up another command's reply.
            lock (Pmcxi.PMCXILock)
            {
                UInt32 cmd = (UInt32)AM4ACmdID.AMXI_FC_AM4A_GET_SPACED_APART_MOVER_POS; //3858
                UInt32 dataPayloadSize = 32;
                UInt32 replyPayloadSize = 32;

                // Both outs are set before any return, so a failed exchange or a controller error
                // leaves 0 movers and a null array.
                numMovers = 0;
                positions = null;

                // No parameters are written into this buffer, so the 32-byte request payload is
                // all zeros.
                Pmcxi.DataBuffer = new byte[dataPayloadSize + 8];

                if (!Pmcxi.SendAndReceivePMCCmd(cmd, dataPayloadSize, replyPayloadSize, false, true)) return -1;

                // The error code sits at reply byte 8 and is checked before the count is read, so
                // a nonzero code skips all parsing.
                int errCode = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                if (errCode != 0) return errCode;

                // The mover count is at reply byte 16 and the array starts at byte 32.
                numMovers = BitConverter.ToInt32(Pmcxi.rcvBuffer, 16);

                int arrayOffset = 32;
                int elemSize = Marshal.SizeOf(typeof(AM4ASpacedMoverPos));
                // The count is clamped to the number of whole elements that fit in rcvBuffer. For
                // example, with a 112-byte buffer and a 16-byte element, maxFit is (112 - 32) / 16
                // = 5, so a reported 8 becomes 5. A negative count becomes 0.
                int maxFit = (Pmcxi.rcvBuffer.Length - arrayOffset) / elemSize;
                if (maxFit < 0) maxFit = 0;
                if (numMovers < 0) numMovers = 0;
                if (numMovers > maxFit) numMovers = maxFit;
                // Each element is marshalled separately from its own slice, at offset 32 + i *
                // elemSize.
                positions = new AM4ASpacedMoverPos[numMovers];
                for (int i = 0; i < numMovers; i++)
                    positions[i] = FromBytes<AM4ASpacedMoverPos>(Pmcxi.rcvBuffer, arrayOffset + i * elemSize, elemSize);

                // errCode is always 0 at this point, because nonzero codes returned earlier.
                return errCode;
            }
        }

        /// <summary>
        /// Enable or disable the Spaced-apart potential well.
        /// </summary>
        /// <param name="carID">XBot mover ID.</param>
        /// <param name="enable">0 to disable; non-zero to enable.</param>
        /// <param name="wellRadius">Well radius.</param>
        /// <param name="wellStiffness">Stiffness of the well.</param>
        /// <param name="wellForceLimit">Well force limit.</param>
        /// <returns>0 on success, non-zero error code from the reply field otherwise.</returns>
        public int SetPotentialWell(Int32 carID, Int32 enable, float wellRadius, float wellStiffness, float wellForceLimit)
        {
            // This initial 0 is always overwritten inside the lock, either with the reply code or
            // with -1.
            Int32 errCode = 0;

            lock (Pmcxi.PMCXILock)
            {
                //Send command
                UInt32 cmd = (UInt32)AM4ACmdID.AMXI_FC_AM4A_SET_POTENTIAL_WELL;  //2893
                UInt32 dataPayloadSize = 20;
                UInt32 replyPayloadSize = 20;

                Pmcxi.DataBuffer = new byte[dataPayloadSize + 8];

                // Payload layout: carID at 8, enable at 12, then the three 4-byte floats (radius,
                // stiffness, force limit) at 16, 20 and 24. That is 20 bytes after the envelope,
                // matching dataPayloadSize.
                byte[] data = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(data, 0, Pmcxi.DataBuffer, 8, data.Length);

                data = BitConverter.GetBytes(enable);
                Buffer.BlockCopy(data, 0, Pmcxi.DataBuffer, 12, data.Length);

                data = BitConverter.GetBytes(wellRadius);
                Buffer.BlockCopy(data, 0, Pmcxi.DataBuffer, 16, data.Length);

                data = BitConverter.GetBytes(wellStiffness);
                Buffer.BlockCopy(data, 0, Pmcxi.DataBuffer, 20, data.Length);

                data = BitConverter.GetBytes(wellForceLimit);
                Buffer.BlockCopy(data, 0, Pmcxi.DataBuffer, 24, data.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmd, dataPayloadSize, replyPayloadSize, false, true))
                {
                    // Block-copying four bytes into a one-element int array reads the same value
                    // that BitConverter.ToInt32 reads elsewhere in this class.
                    int[] tmp = new int[1];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, tmp, 0, 4);
                    errCode = tmp[0];
                }
                else
                {
                    // -1 means the exchange itself failed, and no reply field was read.
                    errCode = -1;
                }
            }

            return errCode;
        }

        /// <summary>
        /// Select a saturation / current limit on the Spaced-apart XBot.
        /// </summary>
        /// <param name="carID">XBot mover ID.</param>
        /// <param name="mode">Limit mode.</param>
        /// <param name="satLevel">Level to be applied.</param>
        /// <returns>0 on success, non-zero error code from the reply field otherwise.</returns>
        public Int32 SatLimitCtrl(Int32 carID, Int32 mode, Int32 satLevel)
        {
            Int32 errCode = 0;

            lock (Pmcxi.PMCXILock)
            {
                //Send command
                UInt32 cmd = (UInt32)AM4ACmdID.AMXI_FC_AM4A_SAT_LIMIT_CTRL;   //2894
                // Three int fields plus a zero word are written after the envelope, so bytes 8 to
                // 24 are filled. The reply size of 20 differs from the data size.
                UInt32 dataPayloadSize = 16;
                UInt32 replyPayloadSize = 20;

                Pmcxi.DataBuffer = new byte[dataPayloadSize + 8];

                byte[] data = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(data, 0, Pmcxi.DataBuffer, 8, data.Length);

                data = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(data, 0, Pmcxi.DataBuffer, 12, data.Length);

                data = BitConverter.GetBytes(satLevel);
                Buffer.BlockCopy(data, 0, Pmcxi.DataBuffer, 16, data.Length);

                // The zero word fills the last four bytes of the 24-byte buffer (an 8-byte
                // envelope plus a 16-byte payload).
                data = BitConverter.GetBytes(0);
                Buffer.BlockCopy(data, 0, Pmcxi.DataBuffer, 20, data.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmd, dataPayloadSize, replyPayloadSize, false, true))
                {
                    // Same error extraction as SetPotentialWell: four bytes from reply offset 8.
                    int[] tmp = new int[1];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, tmp, 0, 4);
                    errCode = tmp[0];
                }
                else
                {
                    errCode = -1;
                }
            }

            return errCode;
        }

        // ===== AMSL Station Manager ===============================
        // Every AMSL command shares the {commandcode, datasize, replysize} envelope.
        // The reply error code sits at byte 8 and the reply payload starts at byte 16.

        public int AmslConfigure(Int32 startStationIdOverride, byte[] configData, out string errMsg)
        {
            errMsg = string.Empty;
            // A null config is sent as an empty one. Then dataPayloadSize is 0 and only the two
            // header ints go out.
            if (configData == null) configData = new byte[0];

            lock (Pmcxi.PMCXILock)
            {
                UInt32 cmd = (UInt32)AM4ACmdID.AMXI_FC_AM4A_AMSL_CONFIGURE;          // 3148

                // Payload layout: startStationIdOverride(4) configSize(4) configData[N] pad
                UInt32 dataPayloadSize = (UInt32)(Math.Ceiling((configData.Length) / 8.0) * 8.0);
                // Config bytes are padded to a multiple of 8, and the 8 header bytes are added.
                // For example, 13 config bytes give 16, then 24, and a 32-byte buffer. The config
                // occupies bytes 16 to 29 and the rest stays zero.
                UInt32 replyPayloadSize = 8 + dataPayloadSize;

                Pmcxi.DataBuffer = new byte[replyPayloadSize + 8];

                byte[] field = BitConverter.GetBytes(startStationIdOverride);
                Buffer.BlockCopy(field, 0, Pmcxi.DataBuffer, 8, 4);

                // The unpadded length is sent, so the controller can tell real config bytes from
                // the zero padding.
                field = BitConverter.GetBytes(configData.Length);
                Buffer.BlockCopy(field, 0, Pmcxi.DataBuffer, 12, 4);

                Buffer.BlockCopy(configData, 0, Pmcxi.DataBuffer, 16, configData.Length);

                // The combined header-plus-config size is passed as the data size, and 0 as the
                // reply size.
                if (Pmcxi.SendAndReceivePMCCmd(cmd, replyPayloadSize, 0, false, true))
                {
                    Int32 pmcError = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    if (pmcError != 0)
                    {
                        // Bytes 16..N are a null-terminated UTF8 string when nonzero, read only as
                        // far as the reported body size and what rcvBuffer holds.
                        errMsg = DecodeErrorText(Pmcxi.rcvBuffer, 16,
                            Math.Min(BitConverter.ToInt32(Pmcxi.rcvBuffer, 4), Pmcxi.rcvBuffer.Length - 16));
                    }
                    // errMsg is filled only when the controller code is nonzero, and it stays
                    // empty on success.
                    return pmcError;
                }
                else
                {
                    return -1;
                }
            }
        }

        public int AmslPower(bool powerOn)
        {
            // The bool is sent as 1 or 0, followed by a zero word, so the payload is 8 bytes.
            return SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_POWER, new int[] { powerOn ? 1 : 0, 0 });
        }

        public int AmslInitialize(int stationID, bool tryResume, bool skipAutodriving, bool resetGlobalIdCounter)
        {
            // The three flags go out as 1 or 0 words after the station ID, giving a 16-byte
            // payload.
            return SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_INITIALIZE,
                new int[] { stationID, tryResume ? 1 : 0, skipAutodriving ? 1 : 0, resetGlobalIdCounter ? 1 : 0 });
        }

        public int AmslGetInitState(out int initState)
        {
            initState = 0;
            byte[] reply;
            // initState stays 0 unless the call returns 0 and at least 4 payload bytes came back.
            int rc = SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_GET_INIT_STATE, new int[] { 0, 0 },
                out reply, AMSLMAXREPLYBYTES);
            if (rc == 0 && reply != null && reply.Length >= 4)
                initState = BitConverter.ToInt32(reply, 0);
            return rc;
        }

        public int AmslStationControl(int ctrl, int stationID, int substationID, bool flag)
        {
            return SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_STATION_CTRL,
                new int[] { ctrl, stationID, substationID, flag ? 1 : 0 });
        }

        public int AmslGetStationStatus(int stationID, int substationID, out AM4AAmslStationStatus status)
        {
            status = new AM4AAmslStationStatus();
            byte[] reply;
            int rc = SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_GET_STATION_STATUS, new int[] { stationID, substationID },
                out reply, AMSLMAXREPLYBYTES);
            // The status needs all eight 4-byte words. With a shorter payload the struct keeps its
            // defaults, even though rc may be 0.
            if (rc == 0 && reply != null && reply.Length >= 32)
            {
                status.stationState = BitConverter.ToInt32(reply, 0);
                status.stationType = BitConverter.ToInt32(reply, 4);
                status.isActive = BitConverter.ToInt32(reply, 8) != 0;
                status.isSkipped = BitConverter.ToInt32(reply, 12) != 0;
                status.isEmpty = BitConverter.ToInt32(reply, 16) != 0;
                status.isQueueFull = BitConverter.ToInt32(reply, 20) != 0;
                status.isOperationBusy = BitConverter.ToInt32(reply, 24) != 0;
                status.bayCount = BitConverter.ToInt32(reply, 28);
            }
            return rc;
        }

        public int AmslClaimStationReady(int stationID, int substationID, out bool claimed)
        {
            claimed = false;
            byte[] reply;
            int rc = SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_CLAIM_STATION_READY, new int[] { stationID, substationID },
                out reply, AMSLMAXREPLYBYTES);
            // Any nonzero word counts as claimed.
            if (rc == 0 && reply != null && reply.Length >= 4)
                claimed = BitConverter.ToInt32(reply, 0) != 0;
            return rc;
        }

        public int AmslGetStationXbotIds(int stationID, int substationID, out int[] xbotIDs)
        {
            xbotIDs = new int[0];
            byte[] reply;

            int rc = SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_GET_STATION_XBOT_IDS, new int[] { stationID, substationID },
                out reply, AMSLMAXREPLYBYTES);
            if (rc == 0 && reply != null && reply.Length >= 4)
            {
                // The count is read as uint and cast to int. Values above int.MaxValue turn
                // negative, and ClampBayCount then returns 0. The IDs follow from offset 4, four
                // bytes each.
                int count = ClampBayCount((int)BitConverter.ToUInt32(reply, 0), reply.Length, 4, 4);
                xbotIDs = new int[count];
                for (int i = 0; i < count; i++)
                    xbotIDs[i] = BitConverter.ToInt32(reply, 4 + 4 * i);
            }
            return rc;
        }

        public int AmslSendToNextStation(int currStationID, int currSubstationID, int nextStationID,
            bool waitForFreeBay, double xOffset, double yOffset, double rzOffset)
        {
            lock (Pmcxi.PMCXILock)
            {
                UInt32 cmd = (UInt32)AM4ACmdID.AMXI_FC_AM4A_AMSL_SEND_TO_NEXT_STATION; // 3156
                UInt32 dataPayloadSize = 40;

                Pmcxi.DataBuffer = new byte[dataPayloadSize + 8];
                // Four ints fill bytes 8 to 24, then three 8-byte doubles sit at 24, 32 and 40.
                // That is the 40-byte payload and fills the 48-byte buffer exactly. SendAmslCmd
                // packs only int words, so this method builds its own buffer.
                Buffer.BlockCopy(BitConverter.GetBytes(currStationID), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(currSubstationID), 0, Pmcxi.DataBuffer, 12, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(nextStationID), 0, Pmcxi.DataBuffer, 16, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(waitForFreeBay ? 1 : 0), 0, Pmcxi.DataBuffer, 20, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(xOffset), 0, Pmcxi.DataBuffer, 24, 8);
                Buffer.BlockCopy(BitConverter.GetBytes(yOffset), 0, Pmcxi.DataBuffer, 32, 8);
                Buffer.BlockCopy(BitConverter.GetBytes(rzOffset), 0, Pmcxi.DataBuffer, 40, 8);

                if (Pmcxi.SendAndReceivePMCCmd(cmd, dataPayloadSize, 0, false, true))
                {
                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                return -1;
            }
        }

        public int AmslSetStationStereotype(int stationID, int substationID, int stereotypeID)
        {
            // The trailing 0 pads three words out to a 16-byte payload.
            return SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_SET_STATION_STEREOTYPE,
                new int[] { stationID, substationID, stereotypeID, 0 });
        }

        public int AmslSetStationPartId(int stationID, int substationID, int partID)
        {
            return SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_SET_STATION_PART_ID,
                new int[] { stationID, substationID, partID, 0 });
        }

        public int AmslGetStationPartId(int stationID, int substationID, out int partID)
        {
            partID = 0;
            byte[] reply;
            int rc = SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_GET_STATION_PART_ID, new int[] { stationID, substationID },
                out reply, AMSLMAXREPLYBYTES);
            if (rc == 0 && reply != null && reply.Length >= 4)
                partID = BitConverter.ToInt32(reply, 0);
            return rc;
        }

        public int AmslSetGlobalId(int stationID, int globalID)
        {
            // Two words make exactly one 8-byte block, so no padding word is needed.
            return SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_SET_GLOBAL_ID, new int[] { stationID, globalID });
        }

        public int AmslAreXbotsLoaded(int stationID, int substationID, out bool[] isLoaded)
        {
            isLoaded = new bool[0];
            byte[] reply;
            int rc = SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_ARE_XBOTS_LOADED, new int[] { stationID, substationID },
                out reply, AMSLMAXREPLYBYTES);
            if (rc == 0 && reply != null && reply.Length >= 4)
            {
                // Same count-then-array layout as AmslGetStationXbotIds. Each 4-byte word maps to
                // true when nonzero.
                int count = ClampBayCount((int)BitConverter.ToUInt32(reply, 0), reply.Length, 4, 4);
                isLoaded = new bool[count];
                for (int i = 0; i < count; i++)
                    isLoaded[i] = BitConverter.ToInt32(reply, 4 + 4 * i) != 0;
            }
            return rc;
        }

        public int AmslStartWeighing(int stationID, int substationID)
        {
            return SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_START_WEIGHING, new int[] { stationID, substationID });
        }

        public int AmslGetWeightChange(int stationID, int substationID, out double[] weightKg)
        {
            weightKg = new double[0];
            byte[] reply;
            int rc = SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_GET_WEIGHT_CHANGE, new int[] { stationID, substationID },
                out reply, AMSLMAXREPLYBYTES);
            if (rc == 0 && reply != null && reply.Length >= 8)
            {
                // The count is read from byte 0, but the doubles start at byte 8, so at least 8
                // bytes are required. For example, a 32-byte payload holds at most (32 - 8) / 8 =
                // 3 weights.
                int count = ClampBayCount((int)BitConverter.ToUInt32(reply, 0), reply.Length, 8, 8);
                weightKg = new double[count];
                for (int i = 0; i < count; i++)
                    weightKg[i] = BitConverter.ToDouble(reply, 8 + 8 * i);
            }
            return rc;
        }

        public int AmslRecoverAccidents()
        {
            return SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_RECOVER_ACCIDENTS, new int[] { 0, 0 });
        }

        public int AmslGetTotalXbotCount(out int xbotCount)
        {
            xbotCount = 0;
            byte[] reply;
            int rc = SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_GET_TOTAL_XBOT_COUNT, new int[] { 0, 0 },
                out reply, AMSLMAXREPLYBYTES);
            if (rc == 0 && reply != null && reply.Length >= 4)
                xbotCount = (int)BitConverter.ToUInt32(reply, 0);
            return rc;
        }

        // AMSL station levitation.
        // Returns the error code from the reply, or -1 when the command could not be sent.
        public int AmslInitStationLevitation(int cmdLabel, int stationID, int substationID,
            int landCtrl, int stereotypeID, float liftForceN, float pressForceN,
            float settleDelaySecs, float timeoutSecs, int speedLevel)
        {
            lock (Pmcxi.PMCXILock)
            {
                // cmdLabel is the first parameter but is written last, at offset 44. landCtrl
                // fills the procedure slot at 16, and the forces and times are 4-byte floats. Ten
                // 4-byte fields make the 40-byte payload.
                UInt32 cmd = (UInt32)AM4ACmdID.AMXI_FC_AM4A_AMSL_INIT_STATION_LEVITATION;  // 3166
                // Payload: station_id, substation_id, procedure, stereotypeID, liftForce,
                //          pressForce, settleDelay, timeout, speedLevel, cmdLabel = 40 B.
                UInt32 dataPayloadSize = 40;

                Pmcxi.DataBuffer = new byte[dataPayloadSize + 8];
                Buffer.BlockCopy(BitConverter.GetBytes(stationID), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(substationID), 0, Pmcxi.DataBuffer, 12, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(landCtrl), 0, Pmcxi.DataBuffer, 16, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(stereotypeID), 0, Pmcxi.DataBuffer, 20, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(liftForceN), 0, Pmcxi.DataBuffer, 24, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(pressForceN), 0, Pmcxi.DataBuffer, 28, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(settleDelaySecs), 0, Pmcxi.DataBuffer, 32, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(timeoutSecs), 0, Pmcxi.DataBuffer, 36, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(speedLevel), 0, Pmcxi.DataBuffer, 40, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(cmdLabel), 0, Pmcxi.DataBuffer, 44, 4);

                if (Pmcxi.SendAndReceivePMCCmd(cmd, dataPayloadSize, 0, false, true))
                    return BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                return -1;
            }
        }

        public int AmslGetAllStationStatus(out byte[] stationPacked, out bool truncated)
        {
            stationPacked = new byte[0];
            truncated = false;
            byte[] reply;
            int rc = SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_GET_ALL_STATION_STATUS, new int[] { 0, 0 },
                out reply, AMSLMAXREPLYBYTES);
            if (rc == 0 && reply != null && reply.Length >= 5)
            {
                // Bytes 0 to 2 are not read. The station count is the single byte at 3, the
                // truncation flag is byte 4, and the packed data is one byte per station from byte
                // 5.
                int returned = reply[3];
                truncated = reply[4] != 0;
                // The count is capped first by AMSLMAXREPORTEDSTATIONS and then by the bytes
                // present. For example, a 20-byte payload allows at most 15 stations.
                if (returned > AMSLMAXREPORTEDSTATIONS) returned = AMSLMAXREPORTEDSTATIONS;
                if (returned > reply.Length - 5) returned = reply.Length - 5;
                stationPacked = new byte[returned];
                Buffer.BlockCopy(reply, 5, stationPacked, 0, returned);
            }
            return rc;
        }

        public int AmslSaveConfigToPMC(int designID, bool applyNow, byte[] configData,
            out int resolvedDesignID, out bool applied, out uint crc32, out uint savedUtc, out string errMsg)
        {
            // All outs start zeroed or empty, so a failed exchange returns -1 with them unchanged.
            resolvedDesignID = 0;
            applied = false;
            crc32 = 0;
            savedUtc = 0;
            errMsg = string.Empty;

            if (configData == null) configData = new byte[0];

            lock (Pmcxi.PMCXILock)
            {
                UInt32 cmd = (UInt32)AM4ACmdID.AMXI_FC_AM4A_AMSL_SAVE_CONFIG_TO_PMC;   // 3170
                UInt32 dataPayloadSize = (UInt32)(Math.Ceiling(configData.Length / 8.0) * 8.0);
                // A 16-byte header plus the padded config. For example, 100 config bytes give 104,
                // then 120, and a 128-byte buffer with the config at bytes 24 to 124.
                UInt32 replyPayloadSize = 16 + dataPayloadSize;

                // Payload: designID(4) applyNow(4) byteCount(4) Pad(4) Config[N]+pad
                Pmcxi.DataBuffer = new byte[replyPayloadSize + 8];
                // designID is at 8, applyNow as 1 or 0 at 12, and the unpadded byte count at 16.
                // Bytes 20 to 24 stay zero before the config at 24.
                Buffer.BlockCopy(BitConverter.GetBytes(designID), 0, Pmcxi.DataBuffer, 8, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(applyNow ? 1 : 0), 0, Pmcxi.DataBuffer, 12, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(configData.Length), 0, Pmcxi.DataBuffer, 16, 4);
                Buffer.BlockCopy(configData, 0, Pmcxi.DataBuffer, 24, configData.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmd, replyPayloadSize, 0, false, true))
                {
                    // The reply is decoded while the lock is still held, so rcvBuffer cannot
                    // change underneath the decoder.
                    return DecodeSaveConfigReply(Pmcxi.rcvBuffer, out resolvedDesignID, out applied,
                        out crc32, out savedUtc, out errMsg);
                }
                return -1;
            }
        }

        /// <summary>
        /// The method is static and reads only the array passed in. All outs are reset first, so
        /// each field is set only when its bytes are present.
        /// </summary>
        internal static int DecodeSaveConfigReply(byte[] rcvBuffer, out int resolvedDesignID, out bool applied,
            out uint crc32, out uint savedUtc, out string errMsg)
        {
            resolvedDesignID = 0;
            applied = false;
            crc32 = 0;
            savedUtc = 0;
            errMsg = string.Empty;

            int pmcError = BitConverter.ToInt32(rcvBuffer, 8);
            const int p = 16;
            // The reported payload size at byte 4 is clamped to what rcvBuffer holds past byte 16,
            // and to no less than 0.
            int available = (int)BitConverter.ToInt32(rcvBuffer, 4);
            int payloadBytes = Math.Max(0, Math.Min(available, rcvBuffer.Length - p));

            // The four header fields are decoded only on success and only when all 16 of their
            // bytes are present.
            if (pmcError == 0 && payloadBytes >= 16)
            {
                resolvedDesignID = BitConverter.ToInt32(rcvBuffer, p);
                applied = BitConverter.ToInt32(rcvBuffer, p + 4) != 0;
                crc32 = BitConverter.ToUInt32(rcvBuffer, p + 8);
                savedUtc = BitConverter.ToUInt32(rcvBuffer, p + 12);
            }
            // Error text follows the 16-byte header, capped at 3000 bytes, and is read whenever
            // bytes remain, even on success. For example, a reported size of 48 gives errLen 32,
            // read from bytes 32 to 64.
            errMsg = DecodeErrorText(rcvBuffer, p + 16, payloadBytes - 16);
            return pmcError;
        }

        /// <summary>
        /// Error text of up to 3000 bytes from offset, UTF8; empty when errLen is not positive.
        /// The text is cut at the first null, which drops anything after the terminator, and each
        /// "\n" becomes Environment.NewLine.
        /// </summary>
        private static string DecodeErrorText(byte[] rcvBuffer, int offset, int errLen)
        {
            errLen = Math.Min(3000, errLen);
            if (errLen <= 0) return string.Empty;
            string text = Encoding.UTF8.GetString(rcvBuffer, offset, errLen);
            int nullIdx = text.IndexOf('\0');
            if (nullIdx >= 0) text = text.Substring(0, nullIdx);
            return text.Replace("\n", Environment.NewLine);
        }

        public int AmslGetConfigFromPMC(int designID, out byte[] configData,
            out int resolvedDesignID, out uint crc32, out uint savedUtc)
        {
            configData = new byte[0];
            resolvedDesignID = 0;
            crc32 = 0;
            savedUtc = 0;

            lock (Pmcxi.PMCXILock)
            {
                UInt32 cmd = (UInt32)AM4ACmdID.AMXI_FC_AM4A_AMSL_GET_CONFIG_FROM_PMC; // 3171
                UInt32 dataPayloadSize = 8;

                Pmcxi.DataBuffer = new byte[dataPayloadSize + 8];
                // designID is at 8. The remaining four payload bytes are the zero pad.
                Buffer.BlockCopy(BitConverter.GetBytes(designID), 0, Pmcxi.DataBuffer, 8, 4);
                // pad[4] stays zero for alignment.

                if (Pmcxi.SendAndReceivePMCCmd(cmd, dataPayloadSize, 0, false, true))
                {
                    int pmcError = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    const int p = 16;
                    // On a controller error the method returns before reading the header, so every
                    // out keeps its empty or zero value.
                    if (pmcError != 0) return pmcError;

                    resolvedDesignID = BitConverter.ToInt32(Pmcxi.rcvBuffer, p);
                    uint byteCount = BitConverter.ToUInt32(Pmcxi.rcvBuffer, p + 4);
                    crc32 = BitConverter.ToUInt32(Pmcxi.rcvBuffer, p + 8);
                    savedUtc = BitConverter.ToUInt32(Pmcxi.rcvBuffer, p + 12);

                    // Header occupies bytes [p..p+16), followed by byteCount config bytes
                    // from bytes [p+16..p+16+byteCount).
                    int reported = (int)BitConverter.ToUInt32(Pmcxi.rcvBuffer, 4);
                    // This is the reported size minus the 16-byte config header, i.e. the bytes
                    // available for config data. For example, a reported 116 leaves 100.
                    long available = (long)16 + reported - (p + 16);

                    // The call returns 1 if byteCount exceeds 500000, exceeds what the reported
                    // size covers, or runs past rcvBuffer. In that case resolvedDesignID, crc32
                    // and savedUtc are already filled, but configData stays empty.
                    if (byteCount > 500000 || (long)byteCount > available ||
                        (long)(p + 16 + byteCount) > Pmcxi.rcvBuffer.Length)
                        return 1;

                    configData = new byte[(int)byteCount];
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, p + 16, configData, 0, (int)byteCount);
                    return pmcError;
                }
                return -1;
            }
        }

        // Returns the raw configuration info reply as-is for the caller to parse.
        public int AmslGetConfigInfo(int designID, out byte[] reply)
        {
            // reply is null when the payload is empty. It can hold bytes even when the returned
            // code is nonzero.
            return SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_GET_CONFIG_INFO,
                new int[] { designID, 0 },
                out reply, AMSLMAXREPLYBYTES);
        }

        public int AmslDeleteConfig(int designID)
        {
            return SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_DELETE_CONFIG,
                new int[] { designID, 0 });
        }

        // ---- AMSL Performance / KPI API ----------------------------------

        /// <summary>
        /// Resets the throughput counters.
        /// </summary>
        public int AmslPerfResetThroughput()
        {
            return SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_PERF_RESET_THROUGHPUT,
                new int[] { 0, 0 });
        }

        /// <summary>
        /// Performance query for the given selector and station.
        /// <paramref name="replyData"/> holds the reply payload that follows the 16-byte reply header.
        /// </summary>
        public int AmslPerfQuery(int selector, int stationID, out byte[] replyData)
        {
            // The selector is sent as a full int word. The reply is capped by
            // AMSLPERFMAXREPLYBYTES rather than the default cap.
            return SendAmslCmd(AM4ACmdID.AMXI_FC_AM4A_AMSL_PERF_QUERY,
                new int[] { selector, stationID },
                out replyData,
                AMSLPERFMAXREPLYBYTES);
        }

        // ===== Generic AMSL packet send/receive helper ================================
        // The request words are copied into DataBuffer at offset 8 and data_size is
        // rounded up to an 8 B boundary. The reply data size is read at offset 4 and
        // the reply payload is returned from offset 16.

        private int SendAmslCmd(AM4ACmdID cmdID, int[] words)
        {
            // The reply copy is discarded, and the default AMSLMAXREPLYBYTES cap still applies to
            // the size check.
            byte[] unusedReply;
            return SendAmslCmd(cmdID, words, out unusedReply);
        }

        private int SendAmslCmd(AM4ACmdID cmdID, int[] words, out byte[] replyData, int maxReplyBytes = AMSLMAXREPLYBYTES)
        {
            replyData = null;

            lock (Pmcxi.PMCXILock)
            {
                // Words are padded to 8-byte blocks. For example, 2 words give 8 bytes and 3 words
                // give 16, with the unused word left zero.
                UInt32 dataPayloadSize = (UInt32)(Math.Ceiling(words.Length * 4 / 8.0) * 8.0);
                Pmcxi.DataBuffer = new byte[dataPayloadSize + 8];
                for (int k = 0; k < words.Length; k++)
                {
                    byte[] field = BitConverter.GetBytes(words[k]);
                    Buffer.BlockCopy(field, 0, Pmcxi.DataBuffer, 8 + 4 * k, 4);
                }
                if (Pmcxi.SendAndReceivePMCCmd((uint)cmdID, dataPayloadSize, 0, false, true))
                {
                    int pmcError = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                    const int payStart = 16;
                    // The size is read as uint and cast to int. Values above int.MaxValue turn
                    // negative and are rejected below.
                    int reported = (int)BitConverter.ToUInt32(Pmcxi.rcvBuffer, 4);
                    // Clamp to buffer size so we never read garbage even if the firmware
                    // reports an oversized datasize (defensive coding).
                    int available = 16 + reported - payStart;
                    // available equals the reported size, since the 16 and payStart cancel. A
                    // negative size, or one larger than rcvBuffer or the cap, returns 1 and leaves
                    // replyData null.
                    if (reported < 0 || available > Pmcxi.rcvBuffer.Length - payStart || available > maxReplyBytes)
                        return 1;
                    if (available > 0)
                    {
                        // The payload is copied inside the lock so callers can parse it after the
                        // lock is released. The copy is made even when pmcError is nonzero.
                        replyData = new byte[available];
                        Buffer.BlockCopy(Pmcxi.rcvBuffer, payStart, replyData, 0, available);
                    }
                    return pmcError;
                }
                return -1;
            }
        }

        // ===== Buffer parsing helpers =================================================

        private static int ClampBayCount(int bayCount, int replyLength, int arrayOffset, int elementSize)
        {
            // The result is never negative and never above AMSLMAXBAYSPERSTATION or the number of
            // whole elements that fit after arrayOffset. For example, a 24-byte reply with offset
            // 4 and element size 4 allows at most 5.
            if (bayCount < 0) return 0;
            if (bayCount > AMSLMAXBAYSPERSTATION) bayCount = AMSLMAXBAYSPERSTATION;
            int maxFit = (replyLength - arrayOffset) / elementSize;
            if (maxFit < 0) maxFit = 0;
            return bayCount <= maxFit ? bayCount : maxFit;
        }

        private static T FromBytes<T>(byte[] bytes, int offset, int length)
        {
            // The slice is copied into a new array and pinned so that Marshal.PtrToStructure can
            // read it as a T. The handle is freed once the value has been produced.
            var handle = GCHandle.Alloc(
                bytes.Skip(offset).Take(length).ToArray(), GCHandleType.Pinned);

            T value = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            handle.Free();
            return value;
        }
        /// <summary>
        /// Reinterprets the first two UInt32 values as the 8 bytes of a double, in the machine's
        /// byte order. An array with fewer than two elements makes Buffer.BlockCopy throw.
        /// </summary>
        private double ConvertUIntToDouble(UInt32[] src_int)
        {
            byte[] src_byte = new byte[sizeof(UInt32) * 2];
            Buffer.BlockCopy(src_int, 0, src_byte, 0, (int)src_byte.Length);
            return BitConverter.ToDouble(src_byte, 0);
        }

        /// <summary>
        /// Inverse of ConvertUIntToDouble: it splits a double's 8 bytes into two UInt32 values in
        /// the machine's byte order.
        /// </summary>
        private UInt32[] ConvertDoubleToUInt32(double src_double)
        {
            UInt32[] to_dest = new UInt32[2];
            byte[] src_byte = new byte[sizeof(double)];
            src_byte = BitConverter.GetBytes(src_double);
            Buffer.BlockCopy(src_byte, 0, to_dest, 0, src_byte.Length);
            return to_dest;
        }
        /// <summary>
        /// A single shared instance built over PMCXI.PmcxiStatic when the type is initialized.
        /// </summary>
        internal static readonly AM4A Am4aStatic = new AM4A(PMCXI.PmcxiStatic);

        /// <summary>
        /// Under sequential layout, the six ints take 24 bytes, so the four doubles start at an
        /// 8-aligned offset of 24 and the struct totals 56 bytes.
        /// </summary>
        internal struct AM4ALevitationCtrlExParams
        {
            public int                  mover_id;
            public int                  signal;
            public int                  stereotypeID;
            public int                  cmdLabel;
            public int                  speedLevel;
            public int                  filler;
            public double               liftForce;
            public double               pressForce;
            public double               settleDelay;
            public double               timeout;
        }

        /// <summary>
        /// The filler pads the single int state out to 8 bytes.
        /// </summary>
        internal struct AM4ALevitationCtrlExStartReply
        {
            public int                             procedureState;
            public int                             filler;
        }

        /// <summary>
        /// Three state words plus a filler make 16 bytes.
        /// </summary>
        internal struct AM4ALevitationStatusExReply
        {
            public int procedure;
            public int procedureState;
            public int procedureError;
            public int filler;
        }

        /// <summary>
        /// Two ints place exciteMag at the 8-aligned offset 8, for 16 bytes in total.
        /// </summary>
        internal struct AM4AMomentOfInertiaParams
        {
            public int mover_id;
            public int axisId;
            public double exciteMag;
        }

        /// <summary>
        /// The filler keeps inertia at the 8-aligned offset 8.
        /// </summary>
        internal struct AM4AMomentOfInertiaResult
        {
            public int measurementState;
            public int filler;  
            public double inertia;
        }

        internal struct AM4AMomentOfInertiaStartReply
        {
            public int measurementState;
            public int filler;
        }

        /// <summary>
        /// Spaced-apart XBot mover ID and its last-read position.
        /// </summary>
        public struct AM4ASpacedMoverPos
        {
            /// <summary>XBot mover ID.</summary>
            public Int32 xbotID;
            /// <summary>Structure padding (reserved).</summary>
            public Int32 filler;
            /// <summary>XY position of the XBot.</summary>
            public PMCXYPos pos;
        }
    }
}
