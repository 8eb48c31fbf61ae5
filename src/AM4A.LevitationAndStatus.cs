/*
 * Builds fixed-layout binary requests for the motion controller and decodes its replies, one
 * method per command. Every method takes the shared Pmcxi lock, allocates a fresh Pmcxi.DataBuffer
 * of sendSize + 8 bytes and writes its payload from byte 8 on, either field by field with
 * BitConverter or as one marshalled structure. It then calls Pmcxi.SendAndReceivePMCCmd with a
 * command code and the expected reply size. After a successful exchange the controller's error
 * code is the int at byte 8 of Pmcxi.rcvBuffer, and any reply data follows from byte 16. When the
 * exchange fails the method returns -1 and leaves its out parameters at their defaults. The
 * request buffer, reply buffer and DataBufPtr are shared Pmcxi members, so each command touches
 * them only inside the lock and concurrent calls run one after another.
 */
using System;
using System.Runtime.InteropServices;

namespace IXTELIX
{
    internal partial class AM4A
    {
        /*************************************
         * AM4 Station status and setting APIs
         *************************************/

        /// <summary>
        ///     <para>The interface to stop the specified carrier.</para>
        /// </summary>
        /// <param name="wsID">
        ///     <para>Specify the WS ID number (From 200001 to 200254).</para>
        /// </param>
        /// <param name="carID">
        ///     <para>Specify the carrier ID number (From 0 to 249).</para>
        /// </param>
        /// <returns>
        ///     <para>Integer. To get the each of parameters, use System.BitConverter class. e.g. return 0, no error.</para>
        ///     <para>0: No error.</para>
        ///     <para>82708: The specified WS is not initialized.</para>
        ///     <para>82701: The specified carID is not initialized.</para>
        ///     <para>82704: The specified carID is not controllable.</para>
        ///     <para>82025: Interface board cannot execute the function or some response error occurs.</para>
        ///     <para>-1: Other errors.</para>
        /// </returns>
        public int StopCarrier(int wsID, int carID)
        {
            int ret = 0;
            uint cmdCode;
            uint sendSize = 0;
            uint rcvSize = 0;

            /* byte array for uint */
            byte[] arrCastBuf;
            /* int32 array for return parameters */
            int[] iReturn = { 0 };

            // Held from building the request through reading the reply, because DataBuffer,
            // rcvBuffer and DataBufPtr are shared Pmcxi members; releasing it earlier would let
            // another command replace those buffers while this one still uses them.
            lock (Pmcxi.PMCXILock)
            {
                // Each method passes its own command code to SendAndReceivePMCCmd along with the
                // payload and reply sizes; the payload bytes alone carry no command identity.
                cmdCode = 0x0B0B;

                // The payload is two 4-byte ints, wsID at array byte 8 and carID at array byte 12;
                // the reply size of 20 covers the error code read from reply byte 8.
                sendSize = 8; /* @uint32 wsID, uint32 carID */
                rcvSize = 20;

                // The 8 bytes in front of the payload are not written here and stay zero; every
                // offset below counts from the start of this array, so payload offset 0 is array
                // byte 8.
                Pmcxi.DataBuffer = new byte[sendSize + 8];
                arrCastBuf = BitConverter.GetBytes(wsID);
                // BitConverter.GetBytes(int) always yields 4 bytes in host byte order, so
                // arrCastBuf.Length is 4 for every int field in this class.
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 8, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 12, arrCastBuf.Length);

                // Every method in this class passes the same false, true pair here. A false result
                // means the exchange itself failed, and then no error code is read from rcvBuffer.
                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sendSize, rcvSize, false, true))
                {
                    // Copies the 4-byte error code at reply byte 8 into the one-element int array;
                    // 0 is success and other values are controller codes such as those listed
                    // above.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iReturn, 0, 4);
                    ret = iReturn[0];
                }
                else
                {
                    // -1 marks a failed exchange, as opposed to a code the controller reported in
                    // its reply.
                    ret = -1;
                }
            }

            return ret;
        }

        /*************************************
         * AM4 Trajectory command APIs
         *************************************/

        /// <summary>
        /// This command validates and activates given trajectory points. The trajectory points stays active until
        /// it is replaced by the next trajectory points that are valid. There is no need to re-send this command unless the points are changed.
        /// </summary>
        /// <param name="cmdLabel">
        ///     Default value should be 0
        ///     First free space resout
        /// </param>
        /// <param name="wsID">
        ///     Workspace ID for which to execute the command. First free workspace would be 0 after initialization.
        /// </param>
        /// <param name="xbotNum">
        ///     Total number of XBOT for the given workspace. Maximum number of allowed XBOT is 250.
        /// </param>
        /// <param name="xbotID">
        ///     Array of XBOT ID’s for which to activate the demo trajectory. Must have "xbotNum" elements.
        ///     The trajectory given in “trajArray” will be applied to all the XBOT’s in “xbotIDArray The motion profile
        ///     of the trajectory will be applied to both translation and rotation of the XBOT’s. Trajectory points in "trajArray"
        ///     will be shifted and scaled so that they can fit actual positions of XBOT’s given in “xbotIDArray”.
        ///     Maximum has 250 XBOTs. 
        /// </param>
        /// <param name="trajID">
        ///     Specifies trajectory number to use on each corresponding XBOT. TrajID indexes AmpStorage bank defined by UserInput/AmpStorageBankConfig.
        ///     Whenever bank type is set to Trajectory with UserInput/AmpStorageBankConfig command, XBOTs can execute the predefined trajectory
        ///     in the bank with UserInput/SetAmpStorageNum command.
        /// </param>
        /// <returns>
        ///     <para>Integer. To get the each of parameters, use System.BitConverter class. e.g. return 0, no error.</para>
        ///     <para>0: No error.</para>
        ///     <para>82025: Interface board cannot execute the function or some response error occurs.</para>
        ///     <para>-1: Other errors.</para>
        /// </returns>
        public int ActivateTrajectory(int cmdLabel, int wsID, int xbotNum, int[] xbotID, int[] trajID)
        {
            int ret = 0;
            uint cmdCode;
            uint sendSize = 0;
            uint rcvSize = 0;
            byte[] arrCastBuf;
            int[] iReturn = { 0 };
            // Number of array entries actually copied: xbotNum capped at 250, the capacity of each
            // fixed block in the payload.
            int maxXBOTsCount = 0;

            lock (Pmcxi.PMCXILock)
            {
                cmdCode = 0x0B07;

                // The payload is always 2016 bytes, whatever xbotNum is. cmdLabel, wsID and
                // xbotNum go to array bytes 8, 12 and 16. A 250-slot xbotID block starts at byte
                // 20, and a 250-slot trajID block starts at byte 1020 (20 + 250 * 4). Slots past
                // the copied count stay zero.
                sendSize = 2016;
                rcvSize = 20;

                Pmcxi.DataBuffer = new byte[sendSize + 8];
                arrCastBuf = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 8, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 12, arrCastBuf.Length);

                // The count field holds xbotNum exactly as passed; the cap below only limits how
                // many array entries are copied.
                arrCastBuf = BitConverter.GetBytes(xbotNum);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 16, arrCastBuf.Length);

                // Caps the copy at 250. A negative xbotNum leaves maxXBOTsCount negative, so both
                // loops copy nothing. xbotID and trajID must each hold at least this many
                // elements, or indexing throws IndexOutOfRangeException.
                if (xbotNum < 250)
                {
                    maxXBOTsCount = xbotNum;
                }
                else
                {
                    maxXBOTsCount = 250;
                }

                // Entry i goes to byte 20 + 4i; with xbotNum = 3 the IDs land at bytes 20, 24 and
                // 28.
                for (int i = 0; i < maxXBOTsCount; ++i)
                {
                    arrCastBuf = BitConverter.GetBytes(xbotID[i]);
                    Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 20 + (i * sizeof(int)), arrCastBuf.Length);
                }

                // trajID[i] sits exactly 1000 bytes after xbotID[i], so the two arrays pair by
                // index. With xbotNum = 3 the trajectory numbers land at bytes 1020, 1024 and
                // 1028.
                for (int i = 0; i < maxXBOTsCount; ++i)
                {
                    arrCastBuf = BitConverter.GetBytes(trajID[i]);
                    Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 1020 + (i * sizeof(int)), arrCastBuf.Length);
                }

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sendSize, rcvSize, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iReturn, 0, 4);
                    ret = iReturn[0];
                }
                else
                {
                    ret = -1;
                }
            }
            return ret;
        }

        /// <summary>
        /// Analogous to ActivateTrajectory(). This command activates the demo trajectory in firmware for slot XBOT example.
        /// </summary>
        /// <param name="cmdLabel">
        ///     Default value should be 0
        ///     First free space resout
        /// </param>
        /// <param name="xbotNum">
        ///     Specifies the total length of XBOT ID and motionID array. Maximum length is 250.
        /// </param>
        /// <param name="xbotID">
        ///     Specifies the XBOT ID’s for which to activate the demo trajectory.
        /// </param>
        /// <param name="trajID">
        ///     Specifies trajectory number to use on each corresponding XBOT. TrajID indexes AmpStorage bank defined by UserInput/AmpStorageBankConfig.
        ///     Whenever bank type is set to Trajectory with UserInput/AmpStorageBankConfig command, XBOTs can execute the predefined trajectory
        ///     in the bank with UserInput/SetAmpStorageNum command.
        /// </param>
        /// <returns>
        ///     <para>Integer. To get the each of parameters, use System.BitConverter class. e.g. return 0, no error.</para>
        ///     <para>0: No error.</para>
        ///     <para>82025: Interface board cannot execute the function or some response error occurs.</para>
        ///     <para>-1: Other errors.</para>
        /// </returns>
        public int ActivateDemoTrajectory(int cmdLabel, int xbotNum, int[] xbotID, int[] trajID)
        {
            int ret = 0;
            uint cmdCode;
            uint sendSize = 0;
            uint rcvSize = 0;
            byte[] arrCastBuf;
            int[] iReturn = { 0 };
            int maxXBOTsCount = 0;

            lock (Pmcxi.PMCXILock)
            {
                // Command 0xF002 uses the two-block layout of ActivateTrajectory but has no wsID
                // field. Every offset is therefore 4 bytes lower: cmdLabel at 8, xbotNum at 12,
                // the xbotID block from 16 and the trajID block from 1016.
                cmdCode = 0xF002;

                // 2008 is 4 less than ActivateTrajectory's 2016, matching the dropped field; the
                // last trajID slot (i = 249) occupies bytes 2012 to 2015, the end of the 2016-byte
                // array.
                sendSize = 2008;
                rcvSize = 20;

                Pmcxi.DataBuffer = new byte[sendSize + 8];
                arrCastBuf = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 8, arrCastBuf.Length);

                // Written as passed, uncapped, as in ActivateTrajectory; only the copy loops use
                // the capped count.
                arrCastBuf = BitConverter.GetBytes(xbotNum);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 12, arrCastBuf.Length);

                if (xbotNum < 250)
                {
                    maxXBOTsCount = xbotNum;
                }
                else
                {
                    maxXBOTsCount = 250;
                }

                // Entry i goes to byte 16 + 4i, and its paired trajID[i] goes 1000 bytes further
                // on at 1016 + 4i; both arrays need at least maxXBOTsCount elements.
                for (int i = 0; i < maxXBOTsCount; ++i)
                {
                    arrCastBuf = BitConverter.GetBytes(xbotID[i]);
                    Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 16 + (i * sizeof(int)), arrCastBuf.Length);
                }

                for (int i = 0; i < maxXBOTsCount; ++i)
                {
                    arrCastBuf = BitConverter.GetBytes(trajID[i]);
                    Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 1016 + (i * sizeof(int)), arrCastBuf.Length);
                }

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sendSize, rcvSize, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iReturn, 0, 4);
                    ret = iReturn[0];
                }
                else
                {
                    ret = -1;
                }
            }
            return ret;
        }

        /// <summary>
        /// Loads present trajectory settings. First 1 minutes of each trajectory will be loaded to inspect trajectory
        /// settings. In order to save bandwith, maximum 4 figures will be stored.
        /// </summary>
        /// <param name="trajNum">
        /// Number of loaded figures. Maximum value can not exceed 4.
        /// </param>
        /// <param name="sPos">
        /// 7DOF position variable to store results
        /// </param>
        public int GetDemoInfo(out int trajNum, out PMC7DOFPos[] sPos)
        {
            int ret = 0;
            uint cmdCode;
            uint sendSize = 0, rcvSize = 0;
            int[] iReturn = { 0 };
            trajNum = 0;

            // sPos always comes back as a 4-element array. Only the first trajNum entries are
            // filled from the reply; the rest keep default values.
            sPos = new PMC7DOFPos[4];
            // Used only to size the marshalled PMC7DOFPos layout with Marshal.SizeOf.
            PMC7DOFPos sif_7DOFThreeAxisCoordinateFloat = new PMC7DOFPos();

            lock (Pmcxi.PMCXILock)
            {
                cmdCode = 0xF003;

                // The 4-byte request payload is all zeros, because nothing is written into the
                // buffer after it is allocated.
                sendSize = 4;
                // The reply holds the 16 leading bytes, a 4-byte count and up to four marshalled
                // PMC7DOFPos records. If a record marshals to 56 bytes, rcvSize is 56 * 4 + 4 + 16
                // = 244.
                rcvSize = (uint)((Marshal.SizeOf(sif_7DOFThreeAxisCoordinateFloat) * 4) + 4 + 16);

                Pmcxi.DataBuffer = new byte[sendSize + 8];

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sendSize, rcvSize, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iReturn, 0, 4);
                    ret = iReturn[0];

                    // The number of returned positions is the int at reply byte 16, reusing
                    // iReturn after the error code has been taken from it.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, iReturn, 0, 4);
                    trajNum = iReturn[0];

                    // A count above 4 is rejected: no positions are decoded and trajNum is reset
                    // to 0. A negative count also skips decoding but is passed back unchanged.
                    if (trajNum <= 4)
                    {
                        // Pinning keeps rcvBuffer from moving while raw addresses into it are
                        // taken and read by PtrToStructure; the handle is freed once all records
                        // are decoded.
                        GCHandle gcHandleRcvBuffer = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);

                        for (int i = 0; i < trajNum; i++)
                        {
                            // Record i starts at reply byte 24 + i * record size; with a 56-byte
                            // record, the second position starts at byte 80.
                            Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 24 + (i * Marshal.SizeOf(sif_7DOFThreeAxisCoordinateFloat)));
                            sPos[i] = (PMC7DOFPos)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(PMC7DOFPos));
                        }

                        gcHandleRcvBuffer.Free();
                    }
                    else
                    {
                        trajNum = 0;
                    }
                }
                else
                {
                    ret = -1;
                }
            }
            return ret;
        }
        /*************************************
         * AM4 Mobility control APIs
         *************************************/

        /// <summary>
        /// Controls the landing and take-off procedure.
        /// </summary>
        /// <param name="wsID">
        /// Workspace ID for which to execute the command. 
        /// </param>
         /// <param name="carID">
        ///     Carrier ID for which to execute the command. (From 0 to 249)
        /// </param>
        /// <param name="signal">
        /// (1) signal: 1 They want to form XBOT’s bowl. It is mechanical equilibrium relationship.
        /// (2) signal: 2 Other XBOTs also take off and landing at the same time. Calculate collision using bowl and it will be a level in order.
        /// </param>
        public int LandingControl(int wsID, int carID, int signal)
        {
            int ret = 0;
            uint cmdCode;
            uint sendSize = 0;
            uint rcvSize = 0;

            byte[] arrCastBuf;
            int[] iReturn = { 0 };

            lock (Pmcxi.PMCXILock)
            {
                // All three LandingControl overloads send command 0x0B0D with one 24-byte layout.
                // wsID is at 8, carID at 12 and signal at 16. Bytes 20 to 23 stay zero. sLevel is
                // at 24 and a float factor at 28.
                cmdCode = 0x0B0D;

                sendSize = 24;
                rcvSize = 20;

                Pmcxi.DataBuffer = new byte[sendSize + 8];
                arrCastBuf = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 8, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 12, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes(signal);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 16, arrCastBuf.Length);

                // This overload always writes 2 into the sLevel slot. As a result,
                // LandingControl(ws, car, sig) sends the same bytes as LandingControl(ws, car,
                // sig, 2) and LandingControl(ws, car, sig, 2, 0f).
                arrCastBuf = BitConverter.GetBytes(2);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 24, arrCastBuf.Length);

                // The float cast selects the 4-byte float overload of GetBytes, so the factor slot
                // holds a float zero, the same bytes as fFactor = 0 in the five-argument overload.
                arrCastBuf = BitConverter.GetBytes((float)0);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 28, arrCastBuf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sendSize, rcvSize, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iReturn, 0, 4);
                    ret = iReturn[0];
                }
                else
                {
                    ret = -1;
                }
            }
            return ret;
        }

         /// <summary>
        /// Controls the landing and take-off procedure.
        /// </summary>
        /// <param name="wsID">
        /// Workspace ID for which to execute the command. 
        /// </param>
         /// <param name="carID">
        ///     Carrier ID for which to execute the command. (From 0 to 249)
        /// </param>
        /// <param name="signal">
        /// (1) signal: 1 They want to form XBOT’s bowl. It is mechanical equilibrium relationship.
        /// (2) signal: 2 Other XBOTs also take off and landing at the same time. Calculate collision using bowl and it will be a level in order.
        /// </param>
        /// <param name="sLevel">
        /// Operation level of the controller. USER OPERATION LEVEL.
        /// </param>
        public int LandingControl(int wsID, int carID, int signal, int sLevel)
        {
            int ret = 0;
            uint cmdCode;
            uint sendSize = 0;
            uint rcvSize = 0;

            byte[] arrCastBuf;
            int[] iReturn = { 0 };

            lock (Pmcxi.PMCXILock)
            {
                cmdCode = 0x0B0D;

                sendSize = 24;
                rcvSize = 20;

                Pmcxi.DataBuffer = new byte[sendSize + 8];
                arrCastBuf = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 8, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 12, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes(signal);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 16, arrCastBuf.Length);

                // The caller's sLevel replaces the fixed 2 of the three-argument overload; the
                // factor slot below still gets a float zero.
                arrCastBuf = BitConverter.GetBytes(sLevel);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 24, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes((float)0);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 28, arrCastBuf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sendSize, rcvSize, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iReturn, 0, 4);
                    ret = iReturn[0];
                }
                else
                {
                    ret = -1;
                }
            }
            return ret;
        }

        /// <summary>
        /// Controls the landing and take-off procedure. With force factor option.
        /// </summary>
        /// <param name="wsID">
        /// Workspace ID for which to execute the command. 
        /// </param>
         /// <param name="carID">
        ///     Carrier ID for which to execute the command. (From 0 to 249)
        /// </param>
        /// <param name="signal">
        /// (1) signal: 1 They want to form XBOT’s bowl. It is mechanical equilibrium relationship.
        /// (2) signal: 2 Other XBOTs also take off and landing at the same time. Calculate collision using bowl and it will be a level in order.
        /// </param>
        /// <param name="sLevel">
        /// Operation level of the controller. USER OPERATION LEVEL.
        /// </param>
        /// <param name="fFactor">
        /// XBOT’s force factor.
        /// </param>
        public int LandingControl(int wsID, int carID, int signal, int sLevel, float fFactor)
        {
            int ret = 0;
            uint cmdCode;
            uint sendSize = 0;
            uint rcvSize = 0;

            byte[] arrCastBuf;
            int[] iReturn = { 0 };

            lock (Pmcxi.PMCXILock)
            {
                cmdCode = 0x0B0D;

                sendSize = 24;
                rcvSize = 20;

                Pmcxi.DataBuffer = new byte[sendSize + 8];
                arrCastBuf = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 8, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 12, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes(signal);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 16, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes(sLevel);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 24, arrCastBuf.Length);

                // fFactor fills the last payload slot, array bytes 28 to 31, as a 4-byte IEEE 754
                // single in host byte order.
                arrCastBuf = BitConverter.GetBytes(fFactor);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 28, arrCastBuf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sendSize, rcvSize, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iReturn, 0, 4);
                    ret = iReturn[0];
                }
                else
                {
                    ret = -1;
                }
            }
            return ret;
        }

        /// <summary>
        /// Controls the landing and take-off procedure.
        /// </summary>
        /// <param name="wsID">
        /// Workspace ID for which to execute the command. 
        /// </param>
         /// <param name="xbotID">
        ///     Carrier ID for which to execute the command. (From 0 to 249)
        /// </param>
        /// <param name="level">
        /// Operation level of the controller.
        /// </param>
         /// <param name="sLevel">
        /// USER operation level of the controller.
        /// </param>
        public int MobilityControl(int wsID, int xbotID, int level, int sLevel = 2)
        {
            int ret = 0;
            uint cmdCode;
            uint sendSize = 0;
            uint rcvSize = 0;

            byte[] arrCastBuf;
            int[] iReturn = { 0 };

            lock (Pmcxi.PMCXILock)
            {
                // Command 0x0B22 uses the same 24-byte layout as LandingControl. level takes the
                // signal position at byte 16, and the sLevel default of 2 matches the value
                // LandingControl writes when sLevel is omitted.
                cmdCode = 0x0B22;

                sendSize = 24;
                rcvSize = 20;

                Pmcxi.DataBuffer = new byte[sendSize + 8];
                arrCastBuf = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 8, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 12, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes(level);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 16, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes(sLevel);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 24, arrCastBuf.Length);

                // The factor slot at byte 28 is always a float zero here, since this method takes
                // no factor parameter.
                arrCastBuf = BitConverter.GetBytes((float)0);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 28, arrCastBuf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sendSize, rcvSize, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iReturn, 0, 4);
                    ret = iReturn[0];
                }
                else
                {
                    ret = -1;
                }
            }
            return ret;
        }

        /*************************************
         * AM4 Feedback stream APIs
         *************************************/

        /// <summary>
        /// It can configure feedback streams to transfer. Refer to AM4AFbStreamParams for more information.
        /// </summary>
        /// <param name="wsID">
        /// Workspace ID for which to execute the command. 
        /// </param>
         /// <param name="stmNum">
        /// Total numbers of streams in the given array.
        /// </param>
         /// <param name="stmID">
        /// Unique stream ID array for the given workspace.
        /// </param>
         /// <param name="config">
        /// References to AM4AFbStreamParams.
        /// </param>
        /// <returns>
        ///     <para>Integer. To get the each of parameters, use System.BitConverter class. e.g. return 0, no error.</para>
        ///     <para>0: No error.</para>
        ///     <para>82703: XBOTIDRangeError</para>
        ///     <para>82005: OutofRange</para>
        ///     <para>-1: Other errors.</para>
        /// </returns>
        public int FeedbackStreamConfig(int wsID, int stmNum, int[] stmID, AM4AFbStreamParams[] config)
        {
            int ret = 0;
            uint cmdCode;
            uint sendSize = 0;
            uint rcvSize = 0;

            int maxSTMCount = 0;
            byte[] arrCastBuf;
            int[] iReturn = { 0 };

            lock (Pmcxi.PMCXILock)
            {
                cmdCode = 0x0B0C;

                // The payload is 392 bytes. wsID is at 8 and the stream count at 12. An 8-slot
                // stmID block runs from byte 16 to 47, and 8-byte config records follow from byte
                // 48. With at most 8 streams, nothing past byte 111 is ever written, so the rest
                // stays zero.
                sendSize = 392;
                rcvSize = 20;

                Pmcxi.DataBuffer = new byte[sendSize + 8];
                arrCastBuf = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 8, arrCastBuf.Length);

                // At most 8 streams are sent, and here the capped count, not stmNum, goes into the
                // count field. For example, stmNum = 10 writes 8 and copies entries 0 to 7.
                if (stmNum > 8)
                {
                    maxSTMCount = 8;
                }
                else
                {
                    maxSTMCount = stmNum;
                }

                arrCastBuf = BitConverter.GetBytes(maxSTMCount);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 12, arrCastBuf.Length);

                // stmID[i] goes to byte 16 + 4i; stmID and config must each have at least
                // maxSTMCount elements, and entries with the same index describe the same stream.
                for (int i = 0; i < maxSTMCount; ++i)
                {
                    arrCastBuf = BitConverter.GetBytes(stmID[i]);
                    Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 16 + (i * sizeof(int)), arrCastBuf.Length);
                }

                // Record i holds config[i].xbotID at byte 48 + 8i and config[i].mode 4 bytes
                // later; record 2, for example, uses bytes 64 and 68.
                for (int i = 0; i < maxSTMCount; ++i)
                {
                    arrCastBuf = BitConverter.GetBytes(config[i].xbotID);
                    Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 48 + (i * 8), arrCastBuf.Length);

                    arrCastBuf = BitConverter.GetBytes(config[i].mode);
                    Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 48 + (i * 8) + 4, arrCastBuf.Length);
                }

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sendSize, rcvSize, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iReturn, 0, 4);
                    ret = iReturn[0];
                }
                else
                {
                    ret = -1;
                }
            }
            return ret;
        }

        /// <summary>
        /// It can configure feedback streams to transfer. Refer to AM4AStreamParams for more information.
        /// </summary>
        /// <param name="signal">
        /// Control of active streams. Active streams are connected to XBOTs and stream parameters are correctly configured.
        /// </param>
         /// <param name="cmdLabel">
        /// The last command label used in UserInput. Recieve streams that has newer command label. This can ensure that the stream command is operating
        /// with newer trajectory. 
        /// </param>
         /// <param name="wsID">
        /// Workspace ID for which to execute the command. 
        /// </param>
         /// <param name="xbotNum">
        /// Total number of XBOT for the given workspace. Maximum number of allowed XBOT is 250.
        /// </param>
        /// <param name="xbotID">
        /// Array XBOT unique ID for which to execute the command.
        /// </param>
        /// <param name="minfo">
        /// References to AM4AStreamParams. Controla XY-STAGE using XBOTs. 7 dof position will be calculated internally.
        /// </param>
        /// <returns>
        ///     <para>Integer. To get the each of parameters, use System.BitConverter class. e.g. return 0, no error.</para>
        ///     <para>0: No error.</para>
        ///     <para>-1: Other errors.</para>
        /// </returns>
        public int StreamControl(int signal, int cmdLabel, int wsID, int xbotNum, int[] xbotID, AM4AStreamParams[] minfo)
        {
            int ret = 0;
            uint cmdCode;
            uint sendSize = 0;
            uint rcvSize = 0;

            /* byte array for uint */
            byte[] arrCastBuf;
            /* int32 array for return parameters */
            int[] iReturn = { 0 };
            int maxXBOTCount = 0;

            lock (Pmcxi.PMCXILock)
            {
                cmdCode = 0x0B0E;

                // The payload is 7024 bytes. cmdLabel is at 8, wsID at 12, signal at 16 and the
                // capped XBOT count at 20. A 250-slot xbotID block runs from byte 24 to 1023, and
                // 24-byte stream records follow from byte 1024. Since 1024 + 250 * 24 = 7024, a
                // full set ends inside the 7032-byte array.
                sendSize = 7024;
                rcvSize = 20;

                Pmcxi.DataBuffer = new byte[sendSize + 8];
                arrCastBuf = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 8, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 12, arrCastBuf.Length);

                // The signal bytes are prepared here but copied only after the count is capped.
                // The capping assigns only maxXBOTCount, so arrCastBuf still holds signal when it
                // is written to byte 16.
                arrCastBuf = BitConverter.GetBytes(signal);



                // Caps at 250, and the capped count is what the count field receives; xbotID and
                // minfo both need at least that many elements.
                if (xbotNum > 250)
                {
                    maxXBOTCount = 250;
                }
                else
                {
                    maxXBOTCount = xbotNum;
                }

                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 16, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes(maxXBOTCount);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 20, arrCastBuf.Length);

                for (int i = 0; i < maxXBOTCount; i++)
                {
                    arrCastBuf = BitConverter.GetBytes(xbotID[i]);
                    // xbotID[i] goes to byte 24 + 4i, so the 250th ID ends at byte 1023, just
                    // before the first stream record.
                    Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 24 + (i * sizeof(uint)), arrCastBuf.Length);
                }

                // Record i starts at 1024 + 24i, with stmID at +0, stmAxis at +4, offsetX at +8
                // and offsetY at +16, so each offset gets an 8-byte slot. Record 2, for example,
                // starts at byte 1072 and uses bytes 1072, 1076, 1080 and 1088.
                for (int i = 0; i < maxXBOTCount; i++)
                {

                    arrCastBuf = BitConverter.GetBytes(minfo[i].stmID);
                    Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 1024 + (i * 24), arrCastBuf.Length);

                    arrCastBuf = BitConverter.GetBytes(minfo[i].stmAxis);
                    Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 1024 + (i * 24) + 4, arrCastBuf.Length);

                    arrCastBuf = BitConverter.GetBytes(minfo[i].offsetX);
                    Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 1024 + (i * 24) + 8, arrCastBuf.Length);

                    arrCastBuf = BitConverter.GetBytes(minfo[i].offsetY);
                    Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 1024 + (i * 24) + 16, arrCastBuf.Length);
                }

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sendSize, rcvSize, false, true))
                {

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iReturn, 0, 4);
                    ret = iReturn[0];
                }
                else
                {
                    ret = -1;
                }
            }
            return ret;
        }

        /*************************************
         * AM4 XBOT status APIs
         *************************************/

        /// <summary>
        /// Get status from XBOT. Use this function to get AM4A.
        /// </summary>
        /// <param name="wsID">
        /// Workspace ID for which to execute the command. 
        /// </param>
         /// <param name="carID">
        /// Carrier ID for which to execute the command. (From 0 to 249)
        /// </param>
         /// <param name="option">
        /// 0: fast mode, 1: slow mode, fast mode is used to build a control loop and slow mode use to get an XBOT status for logging etc.
        /// </param>
         /// <param name="XBOTSta">
        /// XBOT state variable. Refer to AM4AXBOTStatus.
        /// </param>
        /// <returns>
        ///     <para>Integer. To get the each of parameters, use System.BitConverter class. e.g. return 0, no error.</para>
        ///     <para>0: No error.</para>
        ///     <para>-1: Other errors.</para>
        /// </returns>
        public int GetXBOTStatus(int wsID, int carID, int option, out AM4AXBOTStatus XBOTSta)
        {
            int ret = 0;
            uint cmdCode;
            uint sendSize = 0, rcvSize = 0;
            int[] iReturn = { 0 };
            XBOTSta = new AM4AXBOTStatus();
            byte[] arrCastBuf;

            lock (Pmcxi.PMCXILock)
            {
                // Both GetXBOTStatus overloads send command 0x0B0F with the same 12-byte request:
                // wsID at 8, carID at 12 and option at 16. They differ only in which reply
                // structure is decoded, and therefore in rcvSize.
                cmdCode = 0x0B0F;

                sendSize = 12;
                // The reply is the 16 leading bytes followed by one AM4AXBOTStatus in its
                // marshalled layout, so the requested size follows that structure's size.
                rcvSize = (uint)(Marshal.SizeOf(XBOTSta) + 16);

                Pmcxi.DataBuffer = new byte[sendSize + 8];

                arrCastBuf = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 8, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 12, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes(option);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 16, arrCastBuf.Length);
                
                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sendSize, rcvSize, false, true))
                {
                    // XBOTSta is decoded whenever the exchange succeeds, even when this error code
                    // is non-zero, so the return value decides whether its contents are
                    // meaningful.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iReturn, 0, 4);
                    ret = iReturn[0];

                    // Pinned only for the PtrToStructure read starting at reply byte 16, then
                    // released straight away.
                    GCHandle gcHandleRcvBuffer = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    XBOTSta = (AM4AXBOTStatus)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AXBOTStatus));
                    gcHandleRcvBuffer.Free();
                }
                else
                {
                    ret = -1;
                }
            }
            return ret;
        }

        /// <summary>
        /// Get status from XBOT. Use this function to get AM4A extended version.
        /// Client needs to change AMP configuration using ChangeAMPConfig before using this function!!
        /// </summary>
        /// <param name="wsID">
        /// Workspace ID for which to execute the command. 
        /// </param>
         /// <param name="carID">
        /// Carrier ID for which to execute the command. (From 0 to 249)
        /// </param>
         /// <param name="option">
        /// 0: fast mode, 1: slow mode, fast mode is used to build a control loop and slow mode use to get an XBOT status for logging etc.
        /// </param>
         /// <param name="XBOTSta">
        /// XBOT state variable. Refer to AM4AXBOTStatusEx.
        /// </param>
        /// <returns>
        ///     <para>Integer. To get the each of parameters, use System.BitConverter class. e.g. return 0, no error.</para>
        ///     <para>0: No error.</para>
        ///     <para>-1: Other errors.</para>
        /// </returns>
        public int GetXBOTStatus(int wsID, int carID, int option, out AM4AXBOTStatusEx XBOTSta)
        {
            int ret = 0;
            uint cmdCode;
            uint sendSize = 0, rcvSize = 0;
            int[] iReturn = { 0 };
            XBOTSta = new AM4AXBOTStatusEx();
            byte[] arrCastBuf;

            lock (Pmcxi.PMCXILock)
            {
                cmdCode = 0x0B0F;

                sendSize = 12;
                // Asks for the marshalled size of AM4AXBOTStatusEx plus 16 bytes, while the
                // request bytes are identical to the basic overload's.
                rcvSize = (uint)(Marshal.SizeOf(XBOTSta) + 16);

                Pmcxi.DataBuffer = new byte[sendSize + 8];

                arrCastBuf = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 8, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 12, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes(option);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 16, arrCastBuf.Length);
                
                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sendSize, rcvSize, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iReturn, 0, 4);
                    ret = iReturn[0];

                    GCHandle gcHandleRcvBuffer = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    // As in the basic overload, this decodes from byte 16 after any successful
                    // exchange, whatever the error code says.
                    XBOTSta = (AM4AXBOTStatusEx)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AXBOTStatusEx));
                    gcHandleRcvBuffer.Free();
                }
                else
                {
                    ret = -1;
                }
            }
            return ret;
        }

        /*************************************
         * AM4 moment of inertia and levitation control APIs
         *************************************/
        public int MeasureMomentOfInertia(AM4AMomentOfInertiaParams parameters)
        {
            int ret = 0;

            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 0x0F13;
                // The request payload is parameters exactly as Marshal lays it out, so the field
                // order and packing of AM4AMomentOfInertiaParams define the bytes sent.
                uint sendSize = (uint)Marshal.SizeOf(parameters);
                // Sized for an AM4AMomentOfInertiaStartReply after the 16 leading bytes, although
                // only the error code at byte 8 is read from the reply.
                uint rcvSize = (uint)(Marshal.SizeOf(typeof(AM4AMomentOfInertiaStartReply)) + 16);
                Pmcxi.DataBuffer = new byte[sendSize + 8];

                // The buffer is pinned so the raw pointer to byte 8 stays valid while
                // StructureToPtr writes through it. fDeleteOld is false because the array was just
                // allocated and holds no earlier structure to release. The pin is dropped as soon
                // as the write is done.
                GCHandle gcHandle = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 8);
                Marshal.StructureToPtr(parameters, Pmcxi.DataBufPtr, false);
                gcHandle.Free();

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sendSize, rcvSize, false, true))
                {
                    // ToInt32 reads the same 4 bytes at reply byte 8 that the other methods copy
                    // through an int array.
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);
                }
                else
                {
                    ret = -1;
                }
            }
            return ret;
        }
        /// <summary>
        /// Fetches a moment-of-inertia result for one carrier with command 0x0F14. It pairs with
        /// MeasureMomentOfInertia, whose reply yields only an error code, so the result values come
        /// from this query.
        /// </summary>
        public int QueryMomentOfInertia(int carID, out AM4AMomentOfInertiaResult result)
        {
            int ret = 0;
            byte[] arrCastBuf;
            int[] iReturn = { 0 };
            result = new AM4AMomentOfInertiaResult();

            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 0x0F14;
                // The 8-byte payload carries carID in its first 4 bytes, at array byte 8; the
                // remaining 4 bytes stay zero.
                uint sendSize = 8;
                uint rcvSize = (uint)(Marshal.SizeOf(result) + 16);

                Pmcxi.DataBuffer = new byte[sendSize + 8];
                arrCastBuf = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 8, arrCastBuf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sendSize, rcvSize, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iReturn, 0, 4);
                    ret = iReturn[0];

                    // result is decoded from reply byte 16 after any successful exchange,
                    // regardless of the error code; on a failed exchange it keeps its default
                    // value.
                    GCHandle gcHandleRcvBuffer = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    result = (AM4AMomentOfInertiaResult)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AMomentOfInertiaResult));
                    gcHandleRcvBuffer.Free();
                }
                else
                {
                    ret = -1;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends a marshalled AM4ALevitationCtrlExParams with command 0x0F15 and passes back only
        /// the procedureState field of the reply. Per-carrier status comes from
        /// QueryLevitationStatusEx.
        /// </summary>
        public int LevitationControlEx(AM4ALevitationCtrlExParams parameters, out int procedureState)
        {
            int ret = 0;
            // This instance only sizes the reply; it is replaced by the decoded structure after a
            // successful exchange.
            AM4ALevitationCtrlExStartReply reply = new AM4ALevitationCtrlExStartReply();
            procedureState = 0;

            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 0x0F15;
                uint sendSize = (uint)Marshal.SizeOf(parameters);
                uint rcvSize = (uint)(Marshal.SizeOf(reply) + 16);
                Pmcxi.DataBuffer = new byte[sendSize + 8];

                GCHandle gcHandle = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 8);
                // Same pinned-buffer marshalling as MeasureMomentOfInertia: the structure's
                // marshalled layout becomes the payload starting at byte 8.
                Marshal.StructureToPtr(parameters, Pmcxi.DataBufPtr, false);
                gcHandle.Free();

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sendSize, rcvSize, false, true))
                {
                    ret = BitConverter.ToInt32(Pmcxi.rcvBuffer, 8);

                    GCHandle gcHandleRcvBuffer = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    // Decoded from reply byte 16 after any successful exchange, whatever the error
                    // code at byte 8 says.
                    reply = (AM4ALevitationCtrlExStartReply)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4ALevitationCtrlExStartReply));
                    gcHandleRcvBuffer.Free();
                    // Only procedureState leaves the method. On a failed exchange it stays 0, so
                    // the return value has to be checked before relying on it.
                    procedureState = reply.procedureState;
                }
                else
                {
                    ret = -1;
                }
            }
            return ret;
        }

        /// <summary>
        /// Mirrors QueryMomentOfInertia with command 0x0F16: carID at byte 8 of an 8-byte payload,
        /// and the status structure decoded from reply byte 16.
        /// </summary>
        public int QueryLevitationStatusEx(int carID, out AM4ALevitationStatusExReply status)
        {
            int ret = 0;
            byte[] arrCastBuf;
            int[] iReturn = { 0 };
            status = new AM4ALevitationStatusExReply();

            lock (Pmcxi.PMCXILock)
            {
                uint cmdCode = 0x0F16;
                uint sendSize = 8;
                uint rcvSize = (uint)(Marshal.SizeOf(status) + 16);

                Pmcxi.DataBuffer = new byte[sendSize + 8];
                arrCastBuf = BitConverter.GetBytes(carID);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 8, arrCastBuf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sendSize, rcvSize, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iReturn, 0, 4);
                    ret = iReturn[0];

                    GCHandle gcHandleRcvBuffer = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 16);
                    status = (AM4ALevitationStatusExReply)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4ALevitationStatusExReply));
                    gcHandleRcvBuffer.Free();
                }
                else
                {
                    ret = -1;
                }
            }
            return ret;
        }
        /*************************************
         * AM4 Trajectory command APIs
         *************************************/

        /// <summary>
        /// This function commands PMC to interpolate the supplied position in 6 dof and z-axis. 
        /// Commands are differentiated with cmdLabel. Any value can be aapplied to cmdLabel,
        /// however, the larger the value, the closer to the present time.
        /// </summary>
        /// <param name="cmdLabel">
        /// Command label to inspect whether position command is outdated or not. 
        /// </param>
         /// <param name="wsID">
        /// Workspace ID for which to execute the command. 
        /// </param>
         /// <param name="xbotID">
        /// Carrier ID for which to execute the command. (From 0 to 249)
        /// </param>
         /// <param name="pos">
        /// 7dof axis. e.g. x,y,z,rx,ry,rz. 
        /// </param>
        /// <param name="tTime">
        /// Specifies the time of command will end. Current position of XBOTs for first trajectory point. If the trajectory point consists without root,
        /// default root(x = 0.0, y = 0.0 z = 100.0) will be applied to first trajectory point. After first point, position will be calculated using provided
        /// tTime.
        /// </param>
        /// <returns>
        ///     <para>Integer. To get the each of parameters, use System.BitConverter class. e.g. return 0, no error.</para>
        ///     <para>0: No error.</para>
        ///     <para>-1: Other errors.</para>
        /// </returns>
        public int SixDofMotion(int cmdLabel, int wsID, int xbotID, double[] pos, out double tTime)
        {
            int ret = 0;
            uint cmdCode;
            uint sendSize = 0;
            uint rcvSize = 0;


            byte[] arrCastBuf;
            int[] iReturn = { 0 };
            // Scratch array for copying the double reply field with Buffer.BlockCopy, as iReturn
            // does for the int error code.
            double[] dReturn = { 0 };

            tTime = 0;

            lock (Pmcxi.PMCXILock)
            {
                cmdCode = 0x0B10;

                // The 72-byte payload fills the 80-byte array exactly. cmdLabel is at 8, wsID at
                // 12 and xbotID at 16, and bytes 20 to 23 stay zero. Seven 8-byte doubles then run
                // from byte 24 to 79.
                sendSize = 72;
                rcvSize = 20;

                Pmcxi.DataBuffer = new byte[sendSize + 8];
                arrCastBuf = BitConverter.GetBytes(cmdLabel);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 8, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes(wsID);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 12, arrCastBuf.Length);

                arrCastBuf = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 16, arrCastBuf.Length);

                // Exactly seven values are always sent, so pos needs at least 7 elements. pos[i]
                // goes to byte 24 + 8i; pos[6], for example, lands at byte 72.
                for (int i = 0; i < 7; i++)
                {
                    arrCastBuf = BitConverter.GetBytes(pos[i]);
                    Buffer.BlockCopy(arrCastBuf, 0, Pmcxi.DataBuffer, 24 + (i * 8), arrCastBuf.Length);
                }

                if (Pmcxi.SendAndReceivePMCCmd(cmdCode, sendSize, rcvSize, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 8, iReturn, 0, 4);
                    ret = iReturn[0];

                    // tTime is the 8-byte double at reply byte 16. It is set only when the
                    // exchange succeeds and stays 0 otherwise.
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 16, dReturn, 0, 8);
                    tTime = dReturn[0];
                }
                else
                {
                    ret = -1;
                }
            }
            return ret;
        }
        
    }

}
