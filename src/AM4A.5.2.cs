using System;
using System.Runtime.InteropServices;

namespace IXTELIX
{
    internal partial class AM4A
    {

        public int ConfigDI2StartCam(int diNum, AM4ADIConfig4Cam[] diCParams)
        {
            int rtnValue = 0;

            uint cmdID;
            uint dataLen = 0;
            uint retPLen = 0;
            byte[] buf;
            int[] returnValue = new int[1];

            int tmpNum = 0;
            int tmpNum2 = 0;

            int axesInfoLen = 0;
            int slvAidLen = 48;                 //stride of one axis info
            int xbotBoardID = 4;

            AM4ADIConfig4Cam diC4Cam = new AM4ADIConfig4Cam();

            lock (Pmcxi.PMCXILock)
            {
                //motion start cmd id
                cmdID = 0xB41;                              //2881 (B41=2881) user cmd : 2512-2911

                //prepare cmd parameter list

                //type 1 : the length of data
                axesInfoLen = Marshal.SizeOf(diC4Cam);
                dataLen = (uint)(8 + 128 * axesInfoLen);

                retPLen = 4 * 5;                            //20B response list of PMC

                //allocate struct buf
                Pmcxi.DataBuffer = new byte[dataLen + 8];        //+8 for cmdID and dataLen

                //type 2 : <dataLen, diNum> number of direct input
                buf = BitConverter.GetBytes(diNum);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 0 + 8, buf.Length);

                if (diNum <= 128)
                    tmpNum = diNum;
                else
                    tmpNum = 128;

                for (int i = 0; i < tmpNum; i++)
                {
                    //type 3 :  <diID>
                    buf = BitConverter.GetBytes(diCParams[i].diID);
                    Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 8 + 8 + i * axesInfoLen, buf.Length);

                    //type 15 : ID of Motion Control Board, fixed id: 4
                    buf = BitConverter.GetBytes(xbotBoardID);
                    Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 20 + i * axesInfoLen, buf.Length);

                    //type 6 :  <xbotID>
                    buf = BitConverter.GetBytes(diCParams[i].xbotID);
                    Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 32 + i * axesInfoLen, buf.Length);

                    //type 8 :  <aInfo> motion cam params for the | xid key-axis | per direct input
                    //limit axis num to 7
                    if (diCParams[i].numAxis < 7)
                        tmpNum2 = diCParams[i].numAxis;
                    else
                        tmpNum2 = 7;

                    buf = BitConverter.GetBytes(tmpNum2);
                    Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 40 + i * axesInfoLen, buf.Length);

                    for (int j = 0; j < tmpNum2; j++)
                    {
                        //type 9 :  <slave axis id>
                        buf = BitConverter.GetBytes(diCParams[i].ainfo[j].slaveAID);
                        Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 48 + (i * axesInfoLen) + (j * slvAidLen), buf.Length);

                        //type 10 :  <trajID>
                        buf = BitConverter.GetBytes(diCParams[i].ainfo[j].trajID);
                        Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 52 + (i * axesInfoLen) + (j * slvAidLen), buf.Length);

                        //type 11 : <master_xid> id of master | xid key-axis |
                        buf = BitConverter.GetBytes(diCParams[i].ainfo[j].masterXID);
                        Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 56 + (i * axesInfoLen) + (j * slvAidLen), buf.Length);

                        //type 12 :  <master_aid> id of key-axis
                        buf = BitConverter.GetBytes(diCParams[i].ainfo[j].masterAID);
                        Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 60 + (i * axesInfoLen) + (j * slvAidLen), buf.Length);

                        //type 13 :  <master_offset> master offset
                        buf = BitConverter.GetBytes(diCParams[i].ainfo[j].masterOffset);
                        Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 64 + (i * axesInfoLen) + (j * slvAidLen), buf.Length);

                        //type 14 :  <slave_offset> slave offset
                        buf = BitConverter.GetBytes(diCParams[i].ainfo[j].slaveOffset);
                        Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 68 + (i * axesInfoLen) + (j * slvAidLen), buf.Length);

                        //type 16 :  <master_scaling> master scaling
                        buf = BitConverter.GetBytes(diCParams[i].ainfo[j].masterScaling);
                        Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 72 + (i * axesInfoLen) + (j * slvAidLen), buf.Length);

                        //type 17 : <slave_scaling> slave scaling
                        buf = BitConverter.GetBytes(diCParams[i].ainfo[j].slaveScaling);
                        Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 76 + (i * axesInfoLen) + (j * slvAidLen), buf.Length);

                        //type 18 : cam mode
                        buf = BitConverter.GetBytes(diCParams[i].ainfo[j].camMode);
                        Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 80 + (i * axesInfoLen) + (j * slvAidLen), buf.Length);

                        //type 19: start mode
                        buf = BitConverter.GetBytes(diCParams[i].ainfo[j].startMode);
                        Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 84 + (i * axesInfoLen) + (j * slvAidLen), buf.Length);

                        //type 20 : <m direction> master direction
                        buf = BitConverter.GetBytes(diCParams[i].ainfo[j].mDir);
                        Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 88 + (i * axesInfoLen) + (j * slvAidLen), buf.Length);
                    }
                }

                if (Pmcxi.SendAndReceivePMCCmd(cmdID, dataLen, retPLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 + 8, returnValue, 0, 4);
                    rtnValue = returnValue[0];
                }
                else
                {
                    rtnValue = -1;
                }
            }

            return rtnValue;
        }

        /*==========================================================================
         *| Name     : ReadExtDigitalInput                  
         *| CMD      : <0xB3C>
         *| Function : Read External Digital Input
         *| Parameter: signal: returned DI data pattern.
         *|           
         *| Return   : status code of PMC, -1 on failure.
        --------------------------------------------------------------------------
        */
        public int ReadExtDigitalInput(out uint signal)
        {
            int rtnValue = 0;
            uint cmdID;             //the pointer value of API
            uint dataLen = 0;       //start addr field length
            uint retPLen = 0;       //expect return value length
            byte[] buf;
            int[] returnValue = new int[1];

            int numSignal = 1;

            signal = new uint();

            lock (Pmcxi.PMCXILock)
            {
                //motion start cmd id
                cmdID = 2876;                               //2876 (B3C=2876) user cmd : 2512-2911

                dataLen = 4 * 2;                            //8B

                retPLen = 4 * 5;                            //20B response list of PMC

                //allocate struct buf
                Pmcxi.DataBuffer = new byte[dataLen + 8];        //8B fixed for cmdID and dataLen

                //<dataLen, diNum> number of direct input
                buf = BitConverter.GetBytes(numSignal);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 0 + 8, buf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdID, dataLen, retPLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 + 8, returnValue, 0, 4);
                    rtnValue = returnValue[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 + 16, returnValue, 0, 4);
                    signal = (uint)returnValue[0];
                }
                else
                {
                    rtnValue = -1;
                }
            }
            return rtnValue;
        }

        /*==========================================================================
         *| Name     : WriteExtDigitalOutput                  
         *| CMD      : <0xB3D>
         *| Function : Write External Digital Output.
         *| Parameter: signal: DO data pattern.
         *|           
         *| Return   : status code of PMC, -1 on failure.
        --------------------------------------------------------------------------
        */
        public int WriteExtDigitalOutput(uint signal)
        {
            int rtnValue = 0;
            uint cmdID;             //the pointer value of API
            uint dataLen = 0;       //start addr field length
            uint retPLen = 0;       //expect return value length
            byte[] buf;
            int[] returnValue = new int[1];

            int numSignal = 1;

            lock (Pmcxi.PMCXILock)
            {
                //motion start cmd id
                cmdID = 2877;                               //2877 (B3D=2877) user cmd : 2512-2911

                dataLen = 4 * 2;                            //8B

                retPLen = 4 * 5;                            //20B response list of PMC

                //allocate struct buf
                Pmcxi.DataBuffer = new byte[dataLen + 8];   //+8 for cmdID and dataLen

                //<dataLen, diNum> number of direct input
                buf = BitConverter.GetBytes(numSignal);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 0 + 8, buf.Length);

                buf = BitConverter.GetBytes(signal);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 0 + 12, buf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdID, dataLen, retPLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 + 8, returnValue, 0, 4);
                    rtnValue = returnValue[0];
                }
                else
                {
                    rtnValue = -1;
                }
            }

            return rtnValue;
        }


        // *==================================================================================
        // *| Name     : SetMoverProperty
        // *| CMD      : <0xB1D>
        // *| Function : set mover(s) property
        // *| 
        // *| Return   : status code of PMC, -1 on failure
        // *\==================================================================================

        public int SetMoverProperty(int xNum, int[] xbotID, AM4AMoverSettings[] settings)
        {
            int rtnValue = 0;
            uint cmdID;             //the pointer value of API
            uint dataLen = 0;       //start addr field length
            uint retPLen = 0;       //expect return value length
            byte[] buf;
            int[] returnValue = new int[1];

            int tmpNum = 0;
            AM4AMoverSettings ttMoverSettings = new AM4AMoverSettings();

            lock (Pmcxi.PMCXILock)
            {
                cmdID = 0xB1D;                                                      //2845 (B1D=2845) user cmd : 2512-2911
                int axesLen = Marshal.SizeOf(ttMoverSettings);
                dataLen = (uint)(4 + 14 * (axesLen + 4));

                retPLen = 4 * 5;                                                    //20B response list of PMC
                
                Pmcxi.DataBuffer = new byte[dataLen + 8];                                 //add 8 for cmdID and dataLen

                buf = BitConverter.GetBytes(xNum);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 0 + 8, buf.Length);          //8 for cmdid and data length

                if (xNum <= 14)
                    tmpNum = xNum;
                else
                    tmpNum = 14;

                for (int idx = 0; idx < tmpNum; idx++)
                {
                    buf = BitConverter.GetBytes(xbotID[idx]);
                    Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 12 + idx * 4, buf.Length);
                }

                for (int idx = 0; idx < tmpNum; idx++)
                {
                    buf = BitConverter.GetBytes(settings[idx].propertyID);
                    Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 68 + idx * axesLen, buf.Length);

                    buf = BitConverter.GetBytes(settings[idx].value);
                    Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 72 + idx * axesLen, buf.Length);
                }

                if (Pmcxi.SendAndReceivePMCCmd(cmdID, dataLen, retPLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 + 8, returnValue, 0, 4);
                    rtnValue = returnValue[0];
                }
                else
                {
                    rtnValue = -1;
                }
            }
            return rtnValue;
        }

        /*==================================================================================
         *| Name     : GetMoverProperty
         *| CMD      : <0xB1E>
         *| Function : get single mover(s) property
         *| 
         *| Return   :  status code of PMC, -1 on failure; property in xProperty
         *\==================================================================================
        */
        public int GetMoverProperty(int xbotID, out AM4AMoverProperty xProperty)
        {
            int rtnValue = 0;
            uint cmdID;             //the pointer value of API
            uint dataLen = 0;           //start addr field length
            uint retPLen = 0;           //expect return value length
            byte[] buf;
            int[] returnValue = new int[1];

            float[] xl1 = new float[1];

            xProperty = new AM4AMoverProperty();

            lock (Pmcxi.PMCXILock)
            {
                //motion start cmd id
                cmdID = 0xB1E;                                          //2846 (B1E=2846) user cmd : 2512-2911
                dataLen = 4 * 1;                                        //increase 4B (xbotID)

                retPLen = (uint)(Marshal.SizeOf(xProperty) + 4 * 4);    //16B + xcoord size;

                //allocate struct buf
                Pmcxi.DataBuffer = new byte[dataLen + 8];                 //add 8 for cmdID and dataLen

                //type 3 
                buf = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 0 + 8, buf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdID, dataLen, retPLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 + 8, returnValue, 0, 4);
                    rtnValue = returnValue[0];

                    GCHandle hGCData2 = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);//锁定内存
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 0 * 4 + 16);
                    xProperty = (AM4AMoverProperty)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AMoverProperty));
                    hGCData2.Free();
                }
                else
                {
                    rtnValue = -1;
                }
            }
            return rtnValue;

        }

        public int DefineStereotype(int mType, int stID, AM4AMoverStereotype stereotype)
        {
            int rtnValue = 0;
            uint cmdID;          //the pointer value of API
            uint dataLen = 0;       //start addr field length
            uint retPLen = 0;       //expect return value length
            byte[] buf;
            int[] returnValue = new int[1];
            int stereotypeLength;

            lock (Pmcxi.PMCXILock)
            {
                cmdID = 0xB24;                              //2852 (B24=2852) user cmd : 2512-2911
                stereotypeLength = (int)Marshal.SizeOf(stereotype);
                dataLen = 4 * 2 + (uint)stereotypeLength;   //8B + size of stereotype

                retPLen = 4 * 5;                            //20B response list of PMC

                Pmcxi.DataBuffer = new byte[dataLen + 8];        //+8 for cmdID and dataLen

                buf = BitConverter.GetBytes(mType);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 0 + 8, buf.Length);

                buf = BitConverter.GetBytes(stID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 4 + 8, buf.Length);

                //type 3
                GCHandle hGCData2 = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 0 * 4 + 16);
                Marshal.StructureToPtr(stereotype, Pmcxi.DataBufPtr, false);

                if (Pmcxi.SendAndReceivePMCCmd(cmdID, dataLen, retPLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 + 8, returnValue, 0, 4);
                    rtnValue = returnValue[0];
                }
                else
                {
                    rtnValue = -1;
                }
                hGCData2.Free();
            }

            return rtnValue;
        }

        public int ReadStereotype(int mType, int stID, out AM4AMoverStereotype stereotype)
        {
            int rtnValue = 0;
            uint cmdID;          //the pointer value of API
            uint dataLen = 0;       //start addr field length
            uint retPLen = 0;       //expect return value length
            byte[] buf;
            int[] returnValue = new int[1];

            stereotype = new AM4AMoverStereotype();

            lock (Pmcxi.PMCXILock)
            {
                cmdID = 0xB25;                                          //2853 (B25=2853) user cmd : 2512-2911
                dataLen = 4 * 2;                                        //8B
                retPLen = (uint)(Marshal.SizeOf(stereotype) + 4 * 4);   //16B + xcoord size;

                //allocate struct buf
                Pmcxi.DataBuffer = new byte[dataLen + 8];                    // add 8 for cmdID and dataLen
                buf = BitConverter.GetBytes(mType);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 0 + 8, buf.Length);

                buf = BitConverter.GetBytes(stID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 4 + 8, buf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdID, dataLen, retPLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 + 8, returnValue, 0, 4);
                    rtnValue = returnValue[0];

                    GCHandle hGCData2 = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);       
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 0 * 4 + 16);
                    stereotype = (AM4AMoverStereotype)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AMoverStereotype));
                    hGCData2.Free();
                }
                else
                {
                    rtnValue = -1;
                }
            }
            return rtnValue;
        }

        public int AssignStereotype2Xbot(int xbotID, int stID,bool isBuffer = false)
        {
            int rtnValue = 0;
            uint cmdID;          //the pointer value of API
            uint dataLen = 0;       //start addr field length
            uint retPLen = 0;       //expect return value length
            byte[] buf;
            int[] returnValue = new int[1];
            int temp_stID = stID;
            lock (Pmcxi.PMCXILock)
            {
                cmdID = 0xB26;                                          //2854  user cmd : 2512-2911
                dataLen = 4 * 2;                                        //8B

                retPLen = 4 * 5;                                        //20B response list of PMC

                //allocate struct buf
                Pmcxi.DataBuffer = new byte[dataLen + 8];                    // add 8 for cmdID and dataLen
                buf = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 0 + 8, buf.Length);

                if (isBuffer == true)
                {
                   temp_stID = stID + 256;
                }
                buf = BitConverter.GetBytes(temp_stID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 4 + 8, buf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdID, dataLen, retPLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 + 8, returnValue, 0, 4);
                    rtnValue = returnValue[0];
                }
                else
                {
                    rtnValue = -1;
                }
            }
            return rtnValue;
        }

        public int AddStereotypeBoundary(int mType, int stID, AM4AStereotypeBoundaryData boundaryData)
        {
            int rtnValue = 0;
            lock (Pmcxi.PMCXILock)
            {
                uint cmdID = 0xB48;          //the pointer value of API; 2888
                byte[] buf;
                int[] returnValue = new int[1];
                int destroyLength = Marshal.SizeOf(boundaryData);
                uint dataLen = 4 * 2 + (uint)destroyLength;   //8B + size of boundary data
                uint retPLen = 4 * 5;                            //20B response list of PMC

                Pmcxi.DataBuffer = new byte[dataLen + 8];        //+8 for cmdID and dataLen

                buf = BitConverter.GetBytes(mType);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 0 + 8, buf.Length);

                buf = BitConverter.GetBytes(stID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 4 + 8, buf.Length);

                //type 3
                GCHandle hGCData2 = GCHandle.Alloc(Pmcxi.DataBuffer, GCHandleType.Pinned);
                Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.DataBuffer, 0 * 4 + 16);
                Marshal.StructureToPtr(boundaryData, Pmcxi.DataBufPtr, false);

                if (Pmcxi.SendAndReceivePMCCmd(cmdID, dataLen, retPLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 + 8, returnValue, 0, 4);
                    rtnValue = returnValue[0];
                }
                else
                {
                    rtnValue = -1;
                }
                hGCData2.Free();
            }
            return rtnValue;
        }

        public int DeleteStereotypeBoundaries(int mType, int stID)
        {
            int rtnValue = 0;
            lock (Pmcxi.PMCXILock)
            {
                uint cmdID = 0xB49;          //the pointer value of API; 2889
                byte[] buf;
                int[] returnValue = new int[1];
                uint dataLen = 4 * 2 ;   //8B
                uint retPLen = 4 * 5;                            //20B response list of PMC

                Pmcxi.DataBuffer = new byte[dataLen + 8];        //+8 for cmdID and dataLen

                buf = BitConverter.GetBytes(mType);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 0 + 8, buf.Length);

                buf = BitConverter.GetBytes(stID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 4 + 8, buf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdID, dataLen, retPLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 + 8, returnValue, 0, 4);
                    rtnValue = returnValue[0];
                }
                else
                {
                    rtnValue = -1;
                }
            }
            return rtnValue;
        }

        public int ReadStereotypeBoundaries(int mType, int stID, out AM4AReadStereotypeBoundaries stereotypeBoundaries)
        {
            int rtnValue = 0;
            uint cmdID;          //the pointer value of API
            uint dataLen = 0;       //start addr field length
            uint retPLen = 0;       //expect return value length
            byte[] buf;
            int[] returnValue = new int[1];

            stereotypeBoundaries = new AM4AReadStereotypeBoundaries();

            lock (Pmcxi.PMCXILock)
            {
                cmdID = 0xB4A;                                          //2890  user cmd : 2512-2911
                dataLen = 4 * 2;                                        //8B
                retPLen = (uint)(Marshal.SizeOf(stereotypeBoundaries) + 4 * 4);   //16B + xcoord size;

                //allocate struct buf
                Pmcxi.DataBuffer = new byte[dataLen + 8];                    // add 8 for cmdID and dataLen
                buf = BitConverter.GetBytes(mType);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 0 + 8, buf.Length);

                buf = BitConverter.GetBytes(stID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 4 + 8, buf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdID, dataLen, retPLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 + 8, returnValue, 0, 4);
                    rtnValue = returnValue[0];

                    GCHandle hGCData2 = GCHandle.Alloc(Pmcxi.rcvBuffer, GCHandleType.Pinned);
                    Pmcxi.DataBufPtr = Marshal.UnsafeAddrOfPinnedArrayElement(Pmcxi.rcvBuffer, 0 * 4 + 16);
                    stereotypeBoundaries = (AM4AReadStereotypeBoundaries)Marshal.PtrToStructure(Pmcxi.DataBufPtr, typeof(AM4AReadStereotypeBoundaries));
                    hGCData2.Free();
                }
                else
                {
                    rtnValue = -1;
                }
            }
            return rtnValue;
        }

        public int PlanetMotionCtrl(int starXID, int xNum, int[] planetXID, int ctrl)
        {
            int rtnValue = 0;
            uint cmdID;             //the pointer value of API
            uint dataLen = 0;           //start addr field length
            uint retPLen = 0;           //expect return value length
            byte[] buf;
            int[] returnValue = new int[1];

            int tmpNum = 0;

            lock (Pmcxi.PMCXILock)
            {
                //motion start cmd id
                cmdID = 0xB1F;                              //2847 (B1F=2847) user cmd : 2512-2911
                dataLen = 4 * 2 + 32 * 4 + 4 * 2;           //144B (planet=32)

                retPLen = 4 * 5;                            //20B response list of PMC

                //allocate struct buf
                Pmcxi.DataBuffer = new byte[dataLen + 8];        //add 8 for cmdID and dataLen

                //type 3
                buf = BitConverter.GetBytes(starXID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 0 + 8, buf.Length);

                //type 4
                if (xNum <= 32)
                    tmpNum = xNum;
                else
                    tmpNum = 32;

                buf = BitConverter.GetBytes(tmpNum);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 4 + 8, buf.Length);

                for (int idx = 0; idx < tmpNum; idx++)
                {
                    // xbotID list, up to 32 planets
                    buf = BitConverter.GetBytes(planetXID[idx]);
                    Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 8 + 8 + idx * 4, buf.Length);
                }

                //ctrl
                buf = BitConverter.GetBytes(ctrl);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 16 + 32 * 4, buf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdID, dataLen, retPLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 + 8, returnValue, 0, 4);
                    rtnValue = returnValue[0];
                }
                else
                {
                    rtnValue = -1;
                }
            }

            return rtnValue;
        }

        public int GetMoverPayload(int xbotID, out float payload, int mode = 0)
        {
            int rtnValue = 0;
            uint cmdID;             //the pointer value of API
            uint dataLen = 0;       //start addr field length
            uint retPLen = 0;       //expect return value length
            byte[] buf;
            int[] returnValue = new int[1];
            float[] returnValue2 = new float[1];

            payload = new float();

            lock (Pmcxi.PMCXILock)
            {
                //motion start cmd id
                cmdID = 0xB20;                                          //2848 user cmd : 2512-2911
                dataLen = 4 * 2;                                        //8B

                retPLen = 4 * 5;                                        //20B response list of PMC

                //allocate struct buf
                Pmcxi.DataBuffer = new byte[dataLen + 8];               //add 8 for cmdID and dataLen

                //type 3
                buf = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 0 + 8, buf.Length);

                buf = BitConverter.GetBytes(mode);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 4 + 8, buf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdID, dataLen, retPLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 + 8, returnValue, 0, 4);
                    rtnValue = returnValue[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 * 4 + 16, returnValue2, 0, 4);
                    payload = (float)returnValue2[0];
                }
                else
                {
                    rtnValue = -1;
                }
            }

            return rtnValue;
        }

        public int GetMoverPayloadEx(int xbotID, float wTime, out float payload)
        {
            int rtnValue = 0;
            uint cmdID;             //the pointer value of API
            uint dataLen = 0;       //start addr field length
            uint retPLen = 0;       //expect return value length
            int opCode = 3;
            int opMode = 0;
            byte[] buf;
            int[] returnValue = new int[1];
            float[] returnValue2 = new float[1];

            payload = new float();

            lock (Pmcxi.PMCXILock)
            {
                cmdID = 0xB35;
                dataLen = 4 * 4;                                        //16B

                retPLen = 4 * 5;                                        //20B response list of PMC

                //allocate struct buf
                Pmcxi.DataBuffer = new byte[dataLen + 8];               //add 8 for cmdID and dataLen

                buf = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 0 + 8, buf.Length);

                buf = BitConverter.GetBytes(wTime);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 4 + 8, buf.Length);

                buf = BitConverter.GetBytes(opCode);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 8 + 8, buf.Length);

                buf = BitConverter.GetBytes(opMode);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 12 + 8, buf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdID, dataLen, retPLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 + 8, returnValue, 0, 4);
                    rtnValue = returnValue[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 * 4 + 16, returnValue2, 0, 4);
                    payload = (float)returnValue2[0];
                }
                else
                {
                    rtnValue = -1;
                }
            }

            return rtnValue;
        }

        public int StartXbotWeighing(int xbotID, float wTime)
        {
            int rtnValue = 0;
            uint cmdID;             //the pointer value of API
            uint dataLen = 0;       //start addr field length
            uint retPLen = 0;       //expect return value length
            int opCode = 3;
            int opMode = 1;
            byte[] buf;
            int[] returnValue = new int[1];

            lock (Pmcxi.PMCXILock)
            {
                cmdID = 0xB35;
                dataLen = 4 * 4;                                        //16B

                retPLen = 4 * 5;                                        //20B response list of PMC

                //allocate struct buf
                Pmcxi.DataBuffer = new byte[dataLen + 8];               //add 8 for cmdID and dataLen

                buf = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 0 + 8, buf.Length);

                buf = BitConverter.GetBytes(wTime);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 4 + 8, buf.Length);

                buf = BitConverter.GetBytes(opCode);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 8 + 8, buf.Length);

                buf = BitConverter.GetBytes(opMode);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 12 + 8, buf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdID, dataLen, retPLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 + 8, returnValue, 0, 4);
                    rtnValue = returnValue[0];
                }
                else
                {
                    rtnValue = -1;
                }
            }

            return rtnValue;
        }

        public int GetXbotWeighing(int xbotID, out float payload)
        {
            int rtnValue = 0;
            uint cmdID;             //the pointer value of API
            uint dataLen = 0;       //start addr field length
            uint retPLen = 0;       //expect return value length
            int opCode = 3;
            int opMode = 3;
            byte[] buf;
            int[] returnValue = new int[1];
            float[] returnValue2 = new float[1];

            payload = new float();

            lock (Pmcxi.PMCXILock)
            {
                cmdID = 0xB35;
                dataLen = 4 * 4;                                        //16B

                retPLen = 4 * 5;                                        //20B response list of PMC

                //allocate struct buf
                Pmcxi.DataBuffer = new byte[dataLen + 8];               //add 8 for cmdID and dataLen

                buf = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 0 + 8, buf.Length);

                buf = BitConverter.GetBytes(0);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 4 + 8, buf.Length);

                buf = BitConverter.GetBytes(opCode);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 8 + 8, buf.Length);

                buf = BitConverter.GetBytes(opMode);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 12 + 8, buf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdID, dataLen, retPLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 + 8, returnValue, 0, 4);
                    rtnValue = returnValue[0];

                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 * 4 + 16, returnValue2, 0, 4);
                    payload = (float)returnValue2[0];
                }
                else
                {
                    rtnValue = -1;
                }
            }

            return rtnValue;
        }

        public int TareMover(int xbotID)
        {
            int rtnValue = 0;
            uint cmdID;             //the pointer value of API
            uint dataLen = 0;       //start addr field length
            uint retPLen = 0;       //expect return value length
            byte[] buf;
            int[] returnValue = new int[1];

            lock (Pmcxi.PMCXILock)
            {
                //motion start cmd id
                cmdID = 0xB3A;                              //2874 user cmd : 2512-2911
                dataLen = 4 * 2;                            //8B

                retPLen = 4 * 5;                            //20B response list of PMC

                //allocate struct buf
                Pmcxi.DataBuffer = new byte[dataLen + 8];        //add 8 for cmdID and dataLen

                //type 3
                buf = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 0 + 8, buf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdID, dataLen, retPLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 + 8, returnValue, 0, 4);
                    rtnValue = returnValue[0];
                }
                else
                {
                    rtnValue = -1;
                }
            }

            return rtnValue;
        }

        /*==================================================================================
         *| Name     : MotionInterruptCtrl         
         *| CMD      : <0xB21>
         *| Function : interrupt or proceed the motion of a mover
         *| Parameter:xbotID: the mover's ID
         *|            signal : 0, proceed / 1, break
         *| 
         *| Return   : status code of PMC, -1 on failure
         *\==================================================================================
        */
        public int MotionInterruptCtrl(int xbotID, int signal)
        {
            int rtnValue = 0;
            uint cmdID;             //the pointer value of API
            uint dataLen = 0;       //start addr field length
            uint retPLen = 0;       //expect return value length
            byte[] buf;
            int[] returnValue = new int[1];

            lock (Pmcxi.PMCXILock)
            {
                //motion start cmd id
                cmdID = 0xB21;                              //2849 user cmd : 2512-2911
                dataLen = 4 * 2;                            //8B

                retPLen = 4 * 5;                            //20B response list of PMC

                //allocate struct buf
                Pmcxi.DataBuffer = new byte[dataLen + 8];        //add 8 for cmdID and dataLen

                //type 3
                buf = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 0 + 8, buf.Length);

                //type 3
                buf = BitConverter.GetBytes(signal);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 4 + 8, buf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdID, dataLen, retPLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 + 8, returnValue, 0, 4);
                    rtnValue = returnValue[0];
                }
                else
                {
                    rtnValue = -1;
                }
            }

            return rtnValue;
        }

        /*==================================================================================
         *| Name     : OverrideXbot              Edit velocity / Acceleration  
         *| CMD      : <0xB2A>
         *| Function : Change velocity / Acceleration
         *| 
         *| 
         *| Parameter: xbotID: set the target mover to change the property 
         *|            vFactor and aFactor for velocity factor and acceleration factor
         *|            
         *| Return   : status code of PMC, -1 on failure
         *\==================================================================================
        */
        public int OverrideXbot(int xbotID, float vFactor, float aFactor)
        {
            int rtnValue = 0;
            uint cmdID;             //the pointer value of API
            uint dataLen = 0;       //start addr field length
            uint retPLen = 0;       //expect return value length
            byte[] buf;
            int[] returnValue = new int[1];

            lock (Pmcxi.PMCXILock)
            {
                cmdID = 0xB2A;                              //2858 (B2A=2858) user cmd : 2512-2911
                dataLen = 4 * 6;                            //24B

                retPLen = 4 * 5;                            //20B response list of PMC

                //allocate struct buf
                Pmcxi.DataBuffer = new byte[dataLen + 8];        //add 8 for cmdID and dataLen

                //type 3  user-gived/actual xbot id
                buf = BitConverter.GetBytes(xbotID);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 0 + 12, buf.Length);

                buf = BitConverter.GetBytes(vFactor);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 4 + 12, buf.Length);

                buf = BitConverter.GetBytes(aFactor);
                Buffer.BlockCopy(buf, 0, Pmcxi.DataBuffer, 8 + 12, buf.Length);

                if (Pmcxi.SendAndReceivePMCCmd(cmdID, dataLen, retPLen, false, true))
                {
                    Buffer.BlockCopy(Pmcxi.rcvBuffer, 0 + 8, returnValue, 0, 4);
                    rtnValue = returnValue[0];
                }
                else
                {
                    rtnValue = -1;
                }
            }
            return rtnValue;
        }


    }

}
