using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace IXTELIX
{
    [ComVisible(true)]
    public class PMCCommands : IPMCCommands, IXBotCommands, ISystemCommands
    {
        internal readonly PMCXI Pmcxi;
        internal readonly TM4A Tm4a;
        internal readonly AM4A Am4a;

        internal PMCCommands(PMCXI pmcxi, TM4A tm4a, AM4A am4a)
        {
            Pmcxi = pmcxi;
            Tm4a = tm4a;
            Am4a = am4a;
        }
        
        public PMCCommands()
        {
            Pmcxi = new PMCXI();
            Tm4a = new TM4A(Pmcxi);
            Am4a = new AM4A(Pmcxi);
        }

        public bool AutoSearchAndConnectToPMC()
        {
            var result = Pmcxi.ConnectPMC(true);
            return result;
        }

        public bool ConnectToSpecificPMC(string ipAddress)
        {
            try
            {
                int port = PMCXI.GetPMCPortInfo(ipAddress, true);
                if (port > 0)
                {
                    PMCRTN connected = Pmcxi.ConnectPMC(ipAddress, port);
                    if (connected == PMCRTN.ALLOK)
                        return true;
                    return false;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public TriState CheckTCPConnection()
        {
            try
            {
                var result = Pmcxi.CheckPMCConnection();
                if (result) return TriState.TRUE;
                return TriState.FALSE;

            }
            catch
            {
                return TriState.Unknown;
            }
        }

        public void DisconnectFromPMC()
        {
            Pmcxi.DisconnectPMC();
        }

        public PMCRTN GainMastership()
        {
            try
            {
                int pwd = 0;
                PMCRTN result = (PMCRTN)Tm4a.MasterShipControl(out _, 1, pwd);
                return result;
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN ReleaseMastership()
        {
            try
            {
                PMCRTN result = (PMCRTN)Tm4a.MasterShipControl(0, 0);
                return result;
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public TriState IsMaster()
        {
            try
            {
                var result = Tm4a.MasterShipControl(out TM4A.TM4AMasterShipStatus status, 2, 0);
                if (result == 0)
                {
                    if (status.IsMaster) return TriState.TRUE;
                    return TriState.FALSE;
                }
                return TriState.Unknown;
            }
            catch (Exception)
            {
                return TriState.Unknown;
            }
        }

        public PMCSTATUS GetPMCStatus()
        {
            TM4ATMSStatus status = new TM4ATMSStatus();
            try
            {
                var result = Tm4a.GetSystemStatus(out status);
                if (result == 0) return (PMCSTATUS)status.ccSta;
                return PMCSTATUS.PMC_UNKNOWN;
            }
            catch (Exception)
            {
                return PMCSTATUS.PMC_UNKNOWN;
            }
        }

        public TriState GetPMNetStatus()
        {
            TM4ATMSStatus status = new TM4ATMSStatus();
            try
            {
                var result = Tm4a.GetSystemStatus(out status);
                if (result == 0)
                {
                    if (status.ECATSta == 0) return TriState.TRUE;
                    else if (status.ECATSta == -1) return TriState.FALSE;
                    return TriState.Unknown;
                }
                return TriState.Unknown;
            }
            catch (Exception)
            {
                return TriState.Unknown;
            }
        }

        public PMCRTN RebootPMC(int mode = 0)
        {
            try
            {
                PMCRTN tmp = (PMCRTN)Tm4a.RebootPMC(mode);
                return tmp;
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public FlywayPhysicalStatus GetFlywayPhysicalStatus(int flywayID)
        {
            FlywayPhysicalStatus tempReturn = new FlywayPhysicalStatus();
            try
            {
                tempReturn.PmcRtn = (PMCRTN)Tm4a.GetFlywayTemp(flywayID, out tempReturn.powerConsumptionW,
                    out tempReturn.cpuTempC, out tempReturn.amplifierTempC, out tempReturn.motorTempC);

                return tempReturn;
            }
            catch (Exception)
            {
                tempReturn.PmcRtn = PMCRTN.EXCEPTION;
                return tempReturn;
            }
        }

        public BorderNewXbotRtn GetNewXbotsFromBorder()
        {
            BorderNewXbotRtn tempReturn = new BorderNewXbotRtn();
            try
            {
                tempReturn.PmcRtn = (PMCRTN)Tm4a.GetNewXbotFromBorder(out tempReturn.XBotCount, out tempReturn.BorderIDs, out tempReturn.XBotIDs);
                return tempReturn;
            }
            catch (Exception)
            {
                tempReturn.BorderIDs = new int[] { };
                tempReturn.XBotIDs = new int[] { };
                tempReturn.PmcRtn = PMCRTN.EXCEPTION;
                return tempReturn;
            }
        }

        public BorderStatusRtn GetBorderStatus(int borderID)
        {
            BorderStatusRtn tempReturn = new BorderStatusRtn();
            try
            {
                int tmp;
                tempReturn.PmcRtn = (PMCRTN)Tm4a.GetPMCBorderStatus(borderID, out tmp);
                tempReturn.BorderStatus = (BORDERSTATUS)tmp;
                return tempReturn;
            }
            catch (Exception)
            {
                tempReturn.PmcRtn = PMCRTN.EXCEPTION;
                return tempReturn;
            }
        }

        public GCodeIDRtn GetAllGCodeIDs()
        {
            GCodeIDRtn tempReturn = new GCodeIDRtn();
            try
            {
                tempReturn.PmcRtn = (PMCRTN)Tm4a.GetGCodeInfo(out tempReturn.GCodeCount, out tempReturn.GCodeIDs);
                return tempReturn;
            }
            catch (Exception)
            {
                tempReturn.PmcRtn = PMCRTN.EXCEPTION;
                return tempReturn;
            }
        }

        public GCodeRtn ReadGCode(int gCodeID)
        {
            GCodeRtn tempReturn = new GCodeRtn();
            try
            {
                byte[] gcodeByteArray;
                tempReturn.PmcRtn = (PMCRTN)Tm4a.ReadGCode(gCodeID, out gcodeByteArray);
                tempReturn.GCodeText = System.Text.Encoding.ASCII.GetString(gcodeByteArray);
                return tempReturn;
            }
            catch (Exception)
            {
                tempReturn.PmcRtn = PMCRTN.EXCEPTION;
                return tempReturn;
            }
        }

        public PMCRTN SaveGCode(int gCodeID, string gCodeText)
        {
            try
            {
                byte[] codeinByte = System.Text.Encoding.ASCII.GetBytes(gCodeText);
                return (PMCRTN)Tm4a.SaveGCode(gCodeID, codeinByte.Length, codeinByte);
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN DeleteGCode(int gcodeID)
        {
            try
            {
                return (PMCRTN)Tm4a.DeleteGCode(gcodeID);
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN ZoneControl(int zoneID, ZONEOPERATION zoneOp)
        {
            try
            {
                return (PMCRTN)Tm4a.ZoneControl(zoneID, (int)zoneOp);
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN AddXBotsToZone(int zoneID, XBOTTYPE[] xbotTypes, double[] xPositionM, double[] yPositionM)
        {
            if (xbotTypes.Length != xPositionM.Length || yPositionM.Length != xPositionM.Length)
                return PMCRTN.INVALIDPARAMS;
            try
            {
                int[] xBotTypes = xbotTypes.Select(x => (int)x).ToArray();
                float[] xPositionMToFloat = xPositionM.Select(x => (float)x).ToArray();
                float[] yPositionMToFloat = yPositionM.Select(x => (float)x).ToArray();
                return (PMCRTN)Tm4a.AddXbotsToZone(zoneID, xPositionM.Length,
                    xBotTypes, xPositionMToFloat, yPositionMToFloat);
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN RemoveXBotsFromZone(int zoneID)
        {
            try
            {
                return (PMCRTN)Tm4a.RemoveXbotsFromZone(zoneID);
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN DefineZone(int zoneID, double minXM, double minYM, double maxXM, double maxYM)
        {
            try
            {
                return (PMCRTN)Tm4a.DefineZone(zoneID, minXM, minYM, maxXM, maxYM, 0);
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN DefineIntersectionZone(int zoneID, double minXM, double minYM, double maxXM, double maxYM, int maxNumberOfXBot)
        {
            try
            {
                return (PMCRTN)Tm4a.DefineZone(zoneID, minXM, minYM, maxXM, maxYM, maxNumberOfXBot);
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN DefineZLimitedIntersectionZone(int zoneID, double minXM, double minYM, double maxXM, double maxYM, double zLimitM, int maxNumberOfXBot)
        {
            try
            {
                return (PMCRTN)Tm4a.DefineZoneZLimited(zoneID, minXM, minYM, maxXM, maxYM, zLimitM, maxNumberOfXBot);
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN OverrideZone(int zoneID, double velocityFactor, double accelFactor,
            ZONEOVERRIDEMODE mode = ZONEOVERRIDEMODE.RATIO)
        {
            try
            {
                return (PMCRTN)Tm4a.OverrideZone(zoneID, (float) velocityFactor, (float) accelFactor, (int) mode);
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN ZoneFenceControl(int zoneID, FENCEOPERATION fenceOp)
        {
            try
            {
                return (PMCRTN)Tm4a.ZoneFenceControl(zoneID, (int)fenceOp);
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public ZoneStatusReturn GetZoneStatus(int zoneID)
        {
            ZoneStatusReturn rtn = new ZoneStatusReturn();

            try
            {
                var result = Tm4a.GetZoneStatus(zoneID, out var status);
                rtn.PmcRtn = (PMCRTN) result;
                if (rtn.PmcRtn == PMCRTN.ALLOK)
                {
                    rtn.XBotCount =status.xNum;
                    rtn.ZoneState = (ZONESTATE) status.state;
                    rtn.XBotIDs = new int[status.xNum];
                    for (var i = 0; i < status.xNum; i++)
                    {
                        rtn.XBotIDs[i] = status.xbotID[i];
                    }
                    if (status.xNumP <= 250 && status.xNumP >= 0)
                    {
                       rtn.XBotCountOnBorder =status.xNumP;
                    }
                    else
                    {
                       rtn.XBotCountOnBorder = 0;
                    }
                    rtn.XBotIDsOnBorder = new int[rtn.XBotCountOnBorder];
                    for (var i = 0; i < rtn.XBotCountOnBorder; i++)
                    {
                        rtn.XBotIDsOnBorder[i] = status.xbotIDP[i];
                    }

                    rtn.SpeedOverrideMode = (ZONEOVERRIDEMODE) status.mode;
                    rtn.SpeedOverrideRatio = status.vFactor;
                    rtn.AccelerationOverrideRatio = status.aFactor;
                    rtn.IntersectionXbotLimit = status.zlimit;
                    rtn.MaxZHeightLimit = status.hlimit;
                    rtn.minXM = status.cx - status.hDx;
                    rtn.minYM = status.cy - status.hDy;
                    rtn.maxXM = status.cx + status.hDx;
                    rtn.maxYM = status.cy + status.hDy;
                }
                else 
                {
                    rtn.XBotCount =-1;
                    rtn.XBotIDs = new int[]{};
                    rtn.ZoneState = ZONESTATE.UNKNOWN;
                    rtn.XBotCountOnBorder =-1;
                    rtn.XBotIDsOnBorder = new int[]{};
                    rtn.SpeedOverrideMode =ZONEOVERRIDEMODE.RATIO;
                    rtn.SpeedOverrideRatio= 1.0f;
                    rtn.AccelerationOverrideRatio= 1.0f;
                    rtn.IntersectionXbotLimit= 0;
                    rtn.MaxZHeightLimit = 1.0f;
                    rtn.minXM= 0;
                    rtn.minYM= 0;
                    rtn.maxXM= 0;
                    rtn.maxYM= 0;
                }

                return rtn;
            }
            catch (Exception)
            {
                rtn.PmcRtn = PMCRTN.EXCEPTION;
                rtn.XBotCount =-1;
                rtn.XBotIDs = new int[]{};
                rtn.ZoneState = ZONESTATE.UNKNOWN;
                rtn.SpeedOverrideRatio= 1.0f;
                rtn.AccelerationOverrideRatio= 1.0f;
                rtn.IntersectionXbotLimit= 0;
                rtn.MaxZHeightLimit = 1.0f;
                rtn.minXM= 0;
                rtn.minYM= 0;
                rtn.maxXM= 0;
                rtn.maxYM= 0;
                return rtn;
            }
        }

        public PMCRTN SavePMCConfigXMLFile(string path)
        {
            try
            {
                var gp = Tm4a.GetPMCConfigXML(out byte[] buffer);
                if (gp != (int)PMCRTN.ALLOK) return (PMCRTN)gp;
                FileWriter wr = new FileWriter();
                var suc = FileWriter.SaveBytesToFile(path, buffer);
                if (suc) return PMCRTN.ALLOK;
                return PMCRTN.SAVE_FILE_FAILED;
            }
            catch
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN EnterServiceMode()
        {
            try
            {
                return (PMCRTN)Tm4a.SetPMC2Service(0);
            }
            catch
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN ExitServiceMode()
        {
            try
            {
                return (PMCRTN)Tm4a.SetPMC2Service(1);
            }
            catch
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN SectorControl(int sectorID, SECTOROPERATION sectorOperation)
        {
            try
            {
                return (PMCRTN)Tm4a.SectorControl(sectorID, (int)sectorOperation);
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN SectorRecover(int sectorID)
        {
            try
            {
                return (PMCRTN)Tm4a.SectorRecover(sectorID);
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public SectorStatusReturn GetSectorStatus(int sectorID)
        {
            SectorStatusReturn rtn = new SectorStatusReturn();

            try
            {
                var result = Tm4a.GetSectorStatus(sectorID, out var status);
                rtn.PmcRtn = (PMCRTN) result;
                if (rtn.PmcRtn == PMCRTN.ALLOK)
                {
                    rtn.XBotCount =status.xNum;
                    rtn.SectorState = (SECTORSTATE) status.state;
                    rtn.XBotIDs = new int[status.xNum];
                    for (var i = 0; i < status.xNum; i++)
                    {
                        rtn.XBotIDs[i] = status.xbotID[i];
                    }
                    if (status.xNumP <= 250 && status.xNumP >= 0)
                    {
                       rtn.XBotCountOnBorder =status.xNumP;
                    }
                    else
                    {
                       rtn.XBotCountOnBorder = 0;
                    }
                    rtn.XBotIDsOnBorder = new int[rtn.XBotCountOnBorder];
                    for (var i = 0; i < rtn.XBotCountOnBorder; i++)
                    {
                        rtn.XBotIDsOnBorder[i] = status.xbotIDP[i];
                    }
                }
                else 
                {
                    rtn.XBotCount =-1;
                    rtn.XBotIDs = new int[]{};
                    rtn.SectorState = SECTORSTATE.UNKNOWN;
                    rtn.XBotCountOnBorder =-1;
                    rtn.XBotIDsOnBorder = new int[]{};
                }

                return rtn;
            }
            catch (Exception)
            {
                rtn.PmcRtn = PMCRTN.EXCEPTION;
                rtn.XBotCount =-1;
                rtn.XBotIDs = new int[]{};
                rtn.SectorState = SECTORSTATE.UNKNOWN;
                rtn.XBotCountOnBorder =-1;
                rtn.XBotIDsOnBorder = new int[]{};
                return rtn;
            }
        }

        public ReadExternalSignalRtn ReadExternalDigitalInput()
        {
            ReadExternalSignalRtn rtn = new ReadExternalSignalRtn();
            try
            {
                uint value;
                rtn.PmcRtn = (PMCRTN)Am4a.ReadExtDigitalInput(out value);
                rtn.Signal = value == 1;
                return rtn;
            }
            catch (Exception)
            {
                rtn.PmcRtn = PMCRTN.EXCEPTION;
                rtn.Signal = false;
                return rtn;
            }
        }

        public PMCRTN WriteExternalDigitalOutput(bool signal)
        {
            try
            {
                return (PMCRTN)Am4a.WriteExtDigitalOutput(signal ? (uint)1 : 0);
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public GetPMCTimeRtn GetPMCTime()
        {
            GetPMCTimeRtn rtn = new GetPMCTimeRtn();
            try
            {
                TM4ATimeStruct time;
                rtn.PmcRtn = (PMCRTN)Tm4a.GetPMCTime(out time);
                rtn.PmcTime = new DateTime(time.year, time.month, time.day, time.hour, time.minute, time.second);
                return rtn;
            }
            catch (Exception)
            {
                rtn.PmcRtn = PMCRTN.EXCEPTION;
                rtn.PmcTime = new DateTime();
                return rtn;
            }
        }

        public PMCRTN SetPMCTime(DateTime time)
        {
            try
            {
                TM4ATimeStruct t = new TM4ATimeStruct();
                t.year = time.Year;
                t.month = time.Month;
                t.day = time.Day;
                t.hour = time.Hour;
                t.minute = time.Minute;
                t.second = time.Second;
                return (PMCRTN)Tm4a.SetPMCTime(t);
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN ResetXbotIDs()
        {
            try
            {
                return (PMCRTN)Tm4a.ResetXbotIDs();
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN DeleteLogInfo(LOGTYPE logType)
        {
            try
            {
                return (PMCRTN)Tm4a.DeleteErrLogInfo((int)logType);
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN SetTrajectory(int trajectoryID, double timeInterval, TrajectoryAxesDefinition axesDefinition, string trajectory)
        {
            try
            {
                bool[] axes = { axesDefinition.XAxis, axesDefinition.YAxis, axesDefinition.ZAxis, axesDefinition.RxAxis,
                    axesDefinition.RyAxis, axesDefinition.RzAxis, axesDefinition.DigitalInput };

                return (PMCRTN)Tm4a.SetTrajectory(trajectoryID, (float)timeInterval, axes, trajectory, 0);
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }  
        }

        public PMCRTN SetGridTable(double xBottomLeft, double yBottomLeft, double xStep, double yStep, int xLen, int yLen, COMPENSATIONTYPE type, double[,,] data)
        {
            try
            {
                TM4AGridCompTable compTable = new TM4AGridCompTable();
                compTable.type = (int)type;
                compTable.yLen = yLen;
                compTable.xLen = xLen;
                compTable.xBottomLeft = (float)xBottomLeft;
                compTable.yBottomLeft = (float)yBottomLeft;
                compTable.intX = (float)xStep;
                compTable.intY = (float)yStep;

                compTable.comp = new TM4AGridCompData[6];

                for (int i = 0; i < 6; i++)
                {
                    compTable.comp[i].data = new float[450,450];

                }

                for (int i=0; i< compTable.xLen; i++)
                {
                   for (int j=0; j< compTable.yLen; j++)
                    {
                        for (int k=0; k<6; k++)
                        {
                            compTable.comp[k].data[i, j] = (float)data[k, i, j];
                        }
                    }
                }

                return (PMCRTN)Tm4a.SetGridCompensation(compTable);
            }
            catch (Exception se)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN SaveDesignFileToPC(int designID, string filePath)
        {
            try
            {
                var gp = Am4a.GetDesignFromPMC(designID, out byte[] bytes);
                if (gp != (int)PMCRTN.ALLOK) return (PMCRTN)gp;
                FileWriter wr = new FileWriter();
                var suc = FileWriter.SaveBytesToFile(filePath, bytes);
                if (suc) return PMCRTN.ALLOK;
                return PMCRTN.SAVE_FILE_FAILED;
            }
            catch
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN SendXbotToStation(int cmdLabel, int xbotID, int stationID, int bayID = 0, bool waitForFreeBay = false)
        {
            var res = (PMCRTN)Am4a.SendXbotToStation(cmdLabel, xbotID, stationID, bayID, waitForFreeBay);
            return res;
        }

        public PMCRTN SendXbotToStation(int cmdLabel, int xbotID, int stationID, int bayID, double finalSpeedMetersPs, double maxSpeedMetersPs, double maxAccelerationMetersPs2, bool waitForFreeBay = false)
        {
            AM4AMotionOverrideStruct amotionOverride;
            amotionOverride.finalSpeedMpS = finalSpeedMetersPs;
            amotionOverride.maxSpeedMpS = maxSpeedMetersPs;
            amotionOverride.maxAccelMpS = maxAccelerationMetersPs2;
            var res = (PMCRTN)Am4a.SendXbotToStation(cmdLabel, xbotID, stationID, bayID, waitForFreeBay, amotionOverride);
            return res;
        }

        public BayXbotId GetIdleXbotIdInBay(int stationID, int bayID)
        {
            return GetXbotIdInBay(stationID, bayID, new []{XBOTSTATE.XBOT_IDLE});
        }
        
        public BayXbotId GetAnyXbotIdInBay(int stationID, int bayID)
        {
            return GetXbotIdInBay(stationID, bayID, new XBOTSTATE[0]);
        }

        public BayXbotId GetXbotIdInBay(int stationID, int bayID, XBOTSTATE[] filterStates)
        {
            BayXbotId result;       
            var ret = (PMCRTN)Am4a.GetXbotIdInBay(stationID, bayID, filterStates, out var xbotId);
            result.PmcRtn = ret;
            result.XbotId = xbotId;
            result.BayId = bayID;
            return result;
        }
        
        public StationXbotIds GetIdleXbotIdsInStation(int stationID)
        {
            return GetXbotIdsInStation(stationID, new []{XBOTSTATE.XBOT_IDLE});
        }
        
        public StationXbotIds GetAnyXbotIdsInStation(int stationID)
        {
            return GetXbotIdsInStation(stationID, new XBOTSTATE[0]);
        }
        
        public StationXbotIds GetXbotIdsInStation(int stationID, XBOTSTATE[] filterStates)
        {
            StationXbotIds result = new StationXbotIds();
            var ret = (PMCRTN)Am4a.GetXbotIdsInStation(stationID, filterStates, out var stationXbotIds);
            result.PmcRtn = ret;
            result.StationId = stationXbotIds.stationID;
            result.BayXbotIds = new BayXbotId[stationXbotIds.bayXbotMap.Count];
            for (int i = 0; i < stationXbotIds.bayXbotMap.Count; i++)
            {
                result.BayXbotIds[i] = new BayXbotId() {XbotId = stationXbotIds.bayXbotMap[i].xbotID, BayId = stationXbotIds.bayXbotMap[i].bayID};
            }
            return result;
        }

        public AllStationXbotIds GetAnyXbotIdsInAllStations()
        {
            return GetXbotIdsInAllStations(new XBOTSTATE[0]);
        }

        public AllStationXbotIds GetXbotIdsInAllStations(XBOTSTATE[] filterStates)
        {
            AllStationXbotIds result = new AllStationXbotIds();
            var ret = (PMCRTN)Am4a.GetAllStationXbotIds(filterStates, out var stationXbotIds);
            result.PmcRtn = ret;
            result.StationXbotIds = new StationXbotIds[stationXbotIds.Length];
            for (int i = 0; i < stationXbotIds.Length; i++)
            {
                result.StationXbotIds[i] = new StationXbotIds();
                result.StationXbotIds[i].PmcRtn = result.PmcRtn;
                result.StationXbotIds[i].StationId = stationXbotIds[i].stationID;
                result.StationXbotIds[i].BayXbotIds = new BayXbotId[stationXbotIds[i].bayXbotMap.Count];
                
                for (int j = 0; j < stationXbotIds[i].bayXbotMap.Count; j++)
                {
                    result.StationXbotIds[i].BayXbotIds[j].XbotId = stationXbotIds[i].bayXbotMap[j].xbotID;
                    result.StationXbotIds[i].BayXbotIds[j].BayId = stationXbotIds[i].bayXbotMap[j].bayID;
                }
            }
            return result;
        }

        public TargetStation GetXbotTargetStation(int xbotID)
        {
            TargetStation ret;
            var sdkRet = (PMCRTN)Am4a.GetXbotTargetStation(xbotID, out var stationId, out var bayId);
            ret.PmcRtn = sdkRet;
            ret.StationId = stationId;
            ret.BayId = bayId;
            return ret;
        }
        
        public PMCRTN AutodriveOntoRails(int[] xbotIDs)
        {
            PMCRTN res = (PMCRTN)Am4a.AutodriveOntoRails(xbotIDs, 0, 0);
            return res;
        }

        public PMCRTN AutodriveOntoRails(int[] xbotIDs, double maxSpeed, double maxAccel)
        {
            PMCRTN res = (PMCRTN)Am4a.AutodriveOntoRails(xbotIDs, (float)maxSpeed, (float)maxAccel);
            return res;
        }

        public PMCRTN RecoverAccidentXbotToRail(int xbotID, float mvel, float macc)
        {
            return (PMCRTN) Am4a.RecoverAccidentXbotToRail(xbotID, mvel, macc);
        }

        public StationIDsRtn GetStationIDs()
        {
            StationIDsRtn returnObj = new StationIDsRtn();
            returnObj.PmcRtn = (PMCRTN)Am4a.GetStationIDs(out returnObj.StationIDs);
            return returnObj;
        }

        public StationIDsMultiPMCRtn GetStationIDsMultiPMC()
        {
            StationIDsMultiPMCRtn returnObj = new StationIDsMultiPMCRtn();
            returnObj.PmcRtn = (PMCRTN)Am4a.GetStationIDsMultiPMC(out returnObj.StationIDs);
            return returnObj;
        }

        public StationConfigRtn GetStationConfig(int stationID)
        {
            StationConfigRtn returnObj = new StationConfigRtn();
            returnObj.PmcRtn = (PMCRTN)Am4a.GetStationConfig(stationID, out AM4AStationConfigStruct configStruct);

            if (returnObj.PmcRtn != PMCRTN.ALLOK)
            {
                return returnObj;
            }

            returnObj.StationID = stationID;
            returnObj.BayConfig = new BayConfig[configStruct.bayCount];
            returnObj.StationName = configStruct.stationName;
            
            for (int i = 0; i < configStruct.bayCount; i++)
            {
                returnObj.BayConfig[i].BayID = configStruct.bayInfo[i].bayID;
                returnObj.BayConfig[i].XPos = configStruct.bayInfo[i].xPos;
                returnObj.BayConfig[i].YPos = configStruct.bayInfo[i].yPos;
            }
                        
            return returnObj;
        }
        
        public XbotOnRailRtn CheckXbotOnRail(int xbotID)
        {
            var rtn = (PMCRTN)Am4a.CheckXbotOnRail(xbotID, out bool onRail);
            
            XbotOnRailRtn xORtn = new XbotOnRailRtn()
            {
                PmcRtn = rtn,
                OnRail = onRail,
            };

            return xORtn;
        }

        public HardwareErrorsRtn GetPMCErrorCode()
        {
            PMCRTN pmcRtn = (PMCRTN) Tm4a.GetPMCErrorCode(out var errorCodes);
            HardwareErrorsRtn hardwareErrorsRtn = new HardwareErrorsRtn()
            {
                PmcRtn = pmcRtn,
                ErrorCodes = errorCodes
            };
            return hardwareErrorsRtn;
        }

        public FlywayIDs GetAllFailedFlyways()
        {
            FlywayIDs outratso = default(FlywayIDs);
            try
            {
                outratso.PmcRtn = (PMCRTN)Tm4a.GetAllAccidentFlyways(out outratso.FlywayCount,out outratso.FlywayIDsArray);
                return outratso;
            }
            catch (Exception)
            {
                outratso.PmcRtn = PMCRTN.EXCEPTION;
                return outratso;
            }
        }

        public PMCRTN RecoverFailedFlyway(int flywayID)
        {
            try
            {
                return (PMCRTN)Tm4a.RecoverAccidentFlyway(flywayID);
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public FlywaySerialNumberRtn GetFlywaySerialNumber(int flywayID)
        {
            FlywaySerialNumberRtn outratso = default(FlywaySerialNumberRtn);
            try
            {
                outratso.PmcRtn = (PMCRTN)Tm4a.GetFlywaySerialNo(flywayID,out outratso.SerialNumberLow,out outratso.SerialNumberHigh);
                return outratso;
            }
            catch (Exception)
            {
                outratso.PmcRtn = PMCRTN.EXCEPTION;
                return outratso;
            }
        }

        /// <summary>
        /// Goes online and activates all xbots in Borders
        /// </summary>
        /// <param name="mode">NOT_AUTO_SEARCH: Manual XID Mode|AUTO_SCAN: AutomaticMode </param>
        /// <returns></returns>
        public PMCRTN ActivateXBOTS(ACTIVATIONMODE mode = ACTIVATIONMODE.AUTO_SCAN)
        {
            try
            {
                return (PMCRTN)Tm4a.InitializeTMS((int)mode);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// Goes Offline for all AM4 PMCs
        /// </summary>
        /// <returns></returns>
        public PMCRTN DeactivateXBOTS()
        {
            try
            {
                return (PMCRTN)Tm4a.TerminateTMS();
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// Xbot Levitation. 
        /// For AM4 Taskmate; levitate Xbot at LEV0 mode.  
        //  For HI350 Flywheel with a motorized station, levitate Xbot at Initpos/LEV1.
        //  For HI350 Flywheel without a motorized station, levitate Xbot at LEV0.
        /// </summary>
        /// <param name="xbotID"></param>
        /// <returns></returns>

        public PMCRTN LevitationCommand(int xbotID, LEVITATEOPTIONS levMode)
        { 
            try
            {
                int cmdLabel = 1;
                return (PMCRTN) Am4a.LandingControl(cmdLabel, xbotID, (int)levMode);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// Xbot Levitation. 
        /// For AM4 Taskmate; levitate Xbot at selected levMode and levSpeed.  
        /// For HI350 Flywheel with a motorized station, levitate Xbot at Initpos/LEV1.
        /// For HI350 Flywheel without a motorized station, levitate Xbot at levMode .  
        /// </summary>
        public PMCRTN LevitationCommand(int xbotID, LEVITATEOPTIONS levMode, LEVITATIONSPEED levSpeed)
        {
            try
            {
                int cmdLabel = 1;
                return (PMCRTN)Am4a.LandingControl(cmdLabel, xbotID, (int)levMode, (int)levSpeed);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// Xbot Levitation. 
        /// For AM4 Taskmate; levitate Xbot at selected levMode, levSpeed and levitation force.  
        /// For HI350 Flywheel with a motorized station, levitate Xbot at Initpos/LEV1.
        /// For HI350 Flywheel without a motorized station, levitate Xbot at levMode .  
        /// </summary>
        public PMCRTN LevitationCommand(int xbotID, LEVITATEOPTIONS levMode, LEVITATIONSPEED levSpeed, double force)
        {
            try
            {
                int cmdLabel = 1;
                return (PMCRTN)Am4a.LandingControl(cmdLabel, xbotID, (int)levMode, (int)levSpeed, (float)force);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// For internal library usage.
        /// </summary>
        internal PMCRTN MobilityControl(int xbotID, MOBILITYOPTIONS mobilityMode)
        {
            try
            {
                int cmdLabel = 1;
                return (PMCRTN)Am4a.MobilityControl(cmdLabel, xbotID, (int)mobilityMode);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }
        
        public MotionRtn LinearMotionSI(ushort cmdLabel, int xbotID, POSITIONMODE positionMode,
            LINEARPATHTYPE pathType, double targetXmeters, double targetYmeters, double finalSpeedMetersPs, double maxSpeedMetersPs, 
            double maxAccelerationMetersPs2, double cornerRadius = 0.0)
        {
            AM4ALinearParams tempParam = new AM4ALinearParams();
            tempParam.posX = targetXmeters; 
            tempParam.posY = targetYmeters;
            tempParam.mvel = maxSpeedMetersPs; 
            tempParam.vel = finalSpeedMetersPs;
            tempParam.macc = maxAccelerationMetersPs2;
            MotionRtn ret = new MotionRtn();
            try
            {
                int cmdType = 1;
                PMCRTN errVal = (PMCRTN)Am4a.Move2PositionLinear(cmdLabel, cmdType, xbotID, (int)positionMode, (int)pathType,
                    tempParam, out ret.TravelTimeSecs, cornerRadius);
                ret.PmcRtn = errVal;

                return ret;
            }
            catch (Exception)
            {
                ret.TravelTimeSecs = 0;
                ret.PmcRtn = PMCRTN.EXCEPTION;
                return ret;
            }
        }

        public MotionRtn LinearSingleAxisMotionSI(uint cmdLabel, int xbotID, POSITIONMODE positionMode, AXISNAMES axis, double targetPos,
            double finalSpeed, double maxSpeed, double maxAcceleration, bool hasPriority = false)
        {
            AM4AAxisP2PParams tempParam = new AM4AAxisP2PParams();
            tempParam.tPos = targetPos;
            tempParam.mvel = (float)maxSpeed; 
            tempParam.endV = (float)finalSpeed;
            tempParam.macc = (float)maxAcceleration;
            tempParam.axisID = (int)axis;
            MotionRtn ret = new MotionRtn();
            try
            {
                int cmdType = 1;
                PMCRTN errVal = (PMCRTN)Am4a.LinearSingleAxesMotion((int)cmdLabel, cmdType, xbotID, (int)positionMode, tempParam, 
                    out ret.TravelTimeSecs, hasPriority ? 1 : 0);
                ret.PmcRtn = errVal;
                
                return ret;
            }
            catch (Exception)
            {
                ret.TravelTimeSecs = 0;
                ret.PmcRtn = PMCRTN.EXCEPTION;
                return ret;
            }
        }

        /// <summary>
        /// Xbot move along single axis until predefined trigger condition is achieved (Supports CTRL_LIMIT trigger only)
        /// </summary>
        public MotionRtn MoveUntilControlError(uint cmdLabel, int xbotID, POSITIONMODE positionMode, AXISNAMES axis, double targetPos,
            double maxSpeed, double maxAcceleration, double ctrlErrThreshold)
        {
            AM4AAxisP2PParams tempParam = new AM4AAxisP2PParams();
            tempParam.tPos = targetPos;
            tempParam.mvel = (float)maxSpeed; 
            tempParam.endV = 0;
            tempParam.macc = (float)maxAcceleration;
            tempParam.axisID = (int)axis;
            AM4ATrigEventParams tempTrigger = new AM4ATrigEventParams();
            tempTrigger.type = 9; //CTRL_LIMIT
            tempTrigger.count = 1; //to be consistent with AM4 firmware
            tempTrigger.data.ctrlErrAxisID = (int)axis;
            tempTrigger.data.ctrlErrType = 0; // Position error
            tempTrigger.data.ctrlErrDir = 0;
            tempTrigger.data.ctrlErrThreshold = (float)ctrlErrThreshold;
            MotionRtn ret = new MotionRtn();
            try
            {
                int cmdType = 1;
                PMCRTN errVal = (PMCRTN)Am4a.MoveUntil((int)cmdLabel, cmdType, xbotID, (int)positionMode, tempParam, tempTrigger,
                    out ret.TravelTimeSecs, 0);
                ret.PmcRtn = errVal;
                
                return ret;
            }
            catch (Exception ex)
            {
                ret.TravelTimeSecs = 0;
                ret.PmcRtn = PMCRTN.EXCEPTION;
                return ret;
            }
        }

        public MotionRtn ArcMotionMetersRadians(ushort cmdLabel, int xbotID, ARCMODE arcMode, ARCTYPE arcType, ARCDIRECTION arcDir,
            POSITIONMODE positionMode, double XMeters, double YMeters, double finalSpeedMetersPs, double maxSpeedMetersPs,
            double maxAccelerationMetersPs2,  double radiusMeters, double angleRadians)
        {
            AM4ACircleParams tempParam = new AM4ACircleParams();
            tempParam.aDef = (int)arcMode; 
            tempParam.arcType = (int)arcType;
            tempParam.dir = (int)arcDir;
            tempParam.ExorCx = XMeters;
            tempParam.EyorCy = YMeters;
            tempParam.mMode = (int)positionMode;
            tempParam.macc = maxAccelerationMetersPs2;

            if (arcMode == ARCMODE.CENTERRADIUS)
                tempParam.RorA = radiusMeters;
            else if (arcMode == ARCMODE.CENTERANGLE)
                tempParam.RorA = angleRadians;

            tempParam.endV = finalSpeedMetersPs;
            tempParam.mvel = maxSpeedMetersPs;

            MotionRtn ret = new MotionRtn();
            try
            {
                int cmdType = 1;
                PMCRTN errVal = (PMCRTN)Am4a.Move2PositionArc((int)cmdLabel, cmdType, xbotID, tempParam, out ret.TravelTimeSecs);
                ret.PmcRtn = errVal;
                
                return ret;
            }
            catch (Exception ex)
            {
                ret.TravelTimeSecs = 0;
                ret.PmcRtn = PMCRTN.EXCEPTION;
                return ret;
            }
        }

        public MotionRtn SyncMotionSI( int xbotCount, int[] xbotIDs, double[] targetsXMeters,
            double[] targetsYMeters, double[] finalSpeedsMetersPs, double[] maxSpeedsMetersPs, double[] maxAccelerationMetersPs2)
        {
            MotionRtn ret = new MotionRtn();
            try
            {
                if (xbotCount<=0 || xbotCount>4)
                {
                    ret.TravelTimeSecs = 0;
                    ret.PmcRtn = PMCRTN.INVALIDPARAMS;
                    return ret;
                }

                if (xbotIDs == null || xbotIDs.Length < xbotCount ||
                    targetsXMeters == null || targetsXMeters.Length < xbotCount ||
                    targetsYMeters == null || targetsYMeters.Length < xbotCount ||
                    finalSpeedsMetersPs == null || finalSpeedsMetersPs.Length < xbotCount ||
                    maxSpeedsMetersPs == null || maxSpeedsMetersPs.Length < xbotCount ||
                    maxAccelerationMetersPs2 == null || maxAccelerationMetersPs2.Length < xbotCount)
                {
                    ret.TravelTimeSecs = 0;
                    ret.PmcRtn = PMCRTN.INVALIDPARAMS;
                    return ret;
                }

                AM4ALinearParams[] params1 = new AM4ALinearParams[xbotCount];

                for (int i = 0; i < xbotCount; i++)
                {
                    params1[i].posX = targetsXMeters[i];
                    params1[i].posY = targetsYMeters[i];
                    params1[i].mvel = maxSpeedsMetersPs[i];
                    params1[i].vel = finalSpeedsMetersPs[i];
                    params1[i].macc = maxAccelerationMetersPs2[i];
                }
                
                int cmdType = 1;          
                var errVal = (PMCRTN)Am4a.SynMotion(cmdType, xbotCount, xbotIDs, params1, out ret.TravelTimeSecs);
                ret.PmcRtn = errVal;
                
                return ret;
            }
            catch (Exception ex)
            {
                ret.TravelTimeSecs = 0;
                ret.PmcRtn = PMCRTN.EXCEPTION;
                return ret;
            }
        }

        public PMCRTN AsyncMotionSI(int xbotCount, ASYNCOPTIONS mode, int[] xbotIDs, double[] targetsXMeters,
            double[] targetsYMeters)
        {
            return AutoDrivingMotionSI(xbotCount, mode, xbotIDs, targetsXMeters, targetsYMeters);
        }

        public PMCRTN AutoDrivingMotionSI(int xbotCount, ASYNCOPTIONS mode, int[] xbotIDs, double[] targetsXMeters,
            double[] targetsYMeters, bool isOverhangAllowed = false)
        {
            try
            {
                if (xbotCount<=0 || xbotCount>250)
                {
                    return PMCRTN.INVALIDPARAMS;
                }

                if (xbotIDs == null || xbotIDs.Length < xbotCount ||
                    targetsXMeters == null || targetsXMeters.Length < xbotCount ||
                    targetsYMeters == null || targetsYMeters.Length < xbotCount)
                {
                    return PMCRTN.INVALIDPARAMS;
                }

                PMCXYPos[] targets = new PMCXYPos[xbotCount];

                for (int i = 0; i < xbotCount; i++)
                {
                    targets[i].x = targetsXMeters[i];
                    targets[i].y = targetsYMeters[i];
                }

                int cmdType = 1;
                var errVal = (PMCRTN)Am4a.ASynMotion(cmdType, xbotCount, (int)mode, xbotIDs, targets, isOverhangAllowed);
                
                return errVal;
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }
        
        /// <param name="xbotCount">Number of worker XBOTs to be provided in the xbotIDs array [Maximum of 250 XBOTs]</param>
        /// <param name="mode">Async Motion mode (SingleID/IntersectionAccel)</param>
        /// <param name="maxSpeed">Maximum speed override for Xbots in the specific automated driving command - in meters/second</param>
        /// <param name="maxAccel">Maximum acceleration override  for Xbots in the specific automated driving command - in meters/second^2 </param>
        /// <param name="xbotIDs">Xbot ID of each Xbot included in the ASync Motion-enabled zone. </param>
        /// <param name="targetsXMeters">Position X of each target, in mm </param>
        /// <param name="targetsYMeters">Position Y of each target, in mm</param>
        /// <param name="zoneID">Identifier for specific zone with ASyncMotion enabled -> Default is general ASync zone (0)</param>
        /// <param name="isOverhangAllowed">Overrides the zone boundary by indicating a 'true' value - to allow AM4 Xbots driving outside zone Boundary to pass through the boundary when executing the command</param>
        public PMCRTN AutoDrivingMotionSIWithSpeed(int xbotCount, ASYNCOPTIONS mode, double maxSpeed, double maxAccel,  int[] xbotIDs, double[] targetsXMeters, double[] targetsYMeters, int zoneID = 0, bool isOverhangAllowed = false)
        {
            try
            {
                if (xbotCount<0 || xbotCount>250)
                {
                    return PMCRTN.INVALIDPARAMS;
                }

                if ((xbotIDs != null && xbotIDs.Length < xbotCount) ||
                    (targetsXMeters != null && targetsXMeters.Length < xbotCount) ||
                    (targetsYMeters != null && targetsYMeters.Length < xbotCount))
                {
                    return PMCRTN.INVALIDPARAMS;
                }

                PMCXYPos[] targets = new PMCXYPos[xbotCount];

                for (var i = 0; i < xbotCount; i++)
                {
                    targets[i].x = targetsXMeters[i];
                    targets[i].y = targetsYMeters[i];
                }

                var errVal = (PMCRTN)Am4a.AutoDrive(zoneID, xbotCount, (int)mode, (float)maxSpeed, (float)maxAccel, xbotIDs, targets, isOverhangAllowed);

                return errVal;
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public MotionMacroReturn EditMotionMacro(MOTIONMACROOPTIONS motionMacroOption, int motionMacroID)
        {
            MotionMacroReturn tempReturn = new MotionMacroReturn();
            try
            {
                int cmdType = 1;
                tempReturn.PmcRtn = (PMCRTN)Am4a.MotionMacroCtrl((int)motionMacroOption, cmdType, motionMacroID,
                    out tempReturn.motionMacroStatus.macroState,
                    out tempReturn.motionMacroStatus.storedCommandsCount);
                tempReturn.motionMacroStatus.macroID = motionMacroID;
                return tempReturn;
            }
            catch (Exception ex)
            {
                tempReturn.PmcRtn = PMCRTN.EXCEPTION;
                return tempReturn;
            }
        }

        public PMCRTN RunMotionMacro(ushort cmdLabel, int motionMacroID, int xbotID)
        {
            try
            {
                int cmdType = 1;
                var errVal = (PMCRTN)Am4a.RunMacroMotion(cmdLabel, cmdType, motionMacroID, xbotID);
                return errVal;
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN WriteXBotPayloadSettings(int xbotID, XBotPayloadSettings payload)
        {
            try
            {
                AM4AMoverSettings[] moverSettingsArray = new AM4AMoverSettings[4];

                moverSettingsArray[0].propertyID = 1;
                moverSettingsArray[0].value = (float)payload.payloadkg;

                moverSettingsArray[1].propertyID = 2;
                moverSettingsArray[1].value = (float)payload.payloadCGHeightm;

                moverSettingsArray[2].propertyID = 3;
                moverSettingsArray[2].value = (float)payload.payloadDimensionXm;

                moverSettingsArray[3].propertyID = 5;
                moverSettingsArray[3].value = (float)payload.payloadDimensionYm;

                int dataNumber = 4;

                int[] moverIDs = { xbotID, xbotID, xbotID, xbotID };

                return (PMCRTN)Am4a.SetMoverProperty(dataNumber, moverIDs, moverSettingsArray);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PMCRTN WriteXBotPayloadSettingsMultiple(int xbotCount, int[] xbotIDs,
            XBotPayloadSettings[] payloadSettings)
        {
            try
            {
                if (xbotCount<=0 || xbotCount>3)
                {
                    return PMCRTN.INVALIDPARAMS;
                }

                if (xbotIDs == null || xbotIDs.Length < xbotCount ||
                    payloadSettings == null || payloadSettings.Length < xbotCount)
                {
                    return PMCRTN.INVALIDPARAMS;
                }


                int dataNumber = xbotCount * 3; //each xbot has 3 properties to write

                int[] moverIDs = new int[dataNumber];

                AM4AMoverSettings[] moverSettingsArray = new AM4AMoverSettings[xbotCount * 4];

                for (int i = 0; i < xbotCount; i++)
                {
                    moverSettingsArray[i * 3].propertyID = 1;
                    moverSettingsArray[i * 3].value = (float)payloadSettings[i].payloadkg;

                    moverSettingsArray[i * 3 + 1].propertyID = 2;
                    moverSettingsArray[i * 3 + 1].value = (float)payloadSettings[i].payloadCGHeightm;

                    moverSettingsArray[i * 3 + 2].propertyID = 3;
                    moverSettingsArray[i * 3 + 2].value = (float)payloadSettings[i].payloadDimensionXm;

                    for (int j = 0; j < 3; j++)
                    {
                        moverIDs[i * 3 + j] = xbotIDs[i];
                        //add ID for each parameter we are writing
                    }
                }

                return (PMCRTN)Am4a.SetMoverProperty(dataNumber, moverIDs, moverSettingsArray);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public PayloadRtn ReadXBotPayloadSettings(int xbotID)
        {
            PayloadRtn returnObj = new PayloadRtn();
            try
            {
                AM4AMoverProperty property;
                
                returnObj.PayloadSettings = new XBotPayloadSettings();
                returnObj.PmcRtn = (PMCRTN)Am4a.GetMoverProperty(xbotID, out property);
                if(returnObj.PmcRtn == PMCRTN.ALLOK)
                {
                    returnObj.PayloadSettings.payloadCGHeightm = property.hcg;
                    returnObj.PayloadSettings.payloadkg = property.payload;
                    returnObj.PayloadSettings.payloadDimensionXm = property.dimX;
                    returnObj.PayloadSettings.payloadDimensionYm = property.dimY;
                }
                return returnObj;
            }
            catch
            {
                returnObj.PmcRtn = PMCRTN.EXCEPTION;
                returnObj.PayloadSettings = new XBotPayloadSettings();
                return returnObj;
            }
        }

        public PMCRTN SetMoverProperties(int propertyCount, MoverProperty[] moverProperties)
        {
            try
            {
                if (propertyCount<=0 || propertyCount>14)
                {
                    return PMCRTN.INVALIDPARAMS;
                }

                if (moverProperties == null || moverProperties.Length < propertyCount)
                {
                    return PMCRTN.INVALIDPARAMS;
                }

                int[] tempXbotIDs = new int[propertyCount];

                AM4AMoverSettings[] tempProperty = new AM4AMoverSettings[propertyCount];

                for (int i = 0; i < propertyCount; i++)
                {
                    tempXbotIDs[i] = moverProperties[i].moverID;
                    tempProperty[i].propertyID = (int)moverProperties[i].propertyID;
                    tempProperty[i].value = (float)moverProperties[i].propertyValue;
                }

                return (PMCRTN)Am4a.SetMoverProperty(propertyCount, tempXbotIDs, tempProperty);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public MoverPropertyReturn GetMoverProperties(int moverID, int startingPropertyID = 0)
        {
            MoverPropertyReturn returnObj = new MoverPropertyReturn();

            try
            {
                AM4AMoverProperty property;
                returnObj.PmcRtn = (PMCRTN)Am4a.GetMoverProperty(moverID, out property);
                if (returnObj.PmcRtn == PMCRTN.ALLOK)
                {
                    int validPropertyCounter = 0;  //  Valid property counter (not every property is filled) 

                    for (int i = startingPropertyID; i < (int)MOVERPROPERTY.INVALIDPROPERTY; i++)
                    {
                        MOVERPROPERTY currID = (MOVERPROPERTY) i;
                        double val;
                        switch (currID)
                        {
                            case MOVERPROPERTY.MOVERTYPE_0:
                                val = property.mType;
                                break;
                            case MOVERPROPERTY.PAYLOADKG_1:
                                val = property.payload;
                                break;
                            case MOVERPROPERTY.CGHEIGHTM_2:
                                val = property.hcg;
                                break;
                            case MOVERPROPERTY.XDIMENSIONM_3:
                                val = property.dimX;
                                break;
                            case MOVERPROPERTY.RESERVED_4:
                                val = 0.0f;
                                break;
                            case MOVERPROPERTY.YDIMENSIONM_5:
                                val = property.dimY;
                                break;
                            case MOVERPROPERTY.RESERVED2_6:
                                val = 0.0f;
                                break;
                            case MOVERPROPERTY.MAXACCELERATION_7:
                                val = property.mAcc;
                                break;
                            default:
                                val = -1.0f;
                                break;
                        }

                        returnObj.MoverProperties[validPropertyCounter].moverID = moverID;
                        returnObj.MoverProperties[validPropertyCounter].propertyID = currID;
                        returnObj.MoverProperties[validPropertyCounter].propertyValue = val;

                        validPropertyCounter++;
                        if (validPropertyCounter >= (int)MOVERPROPERTY.INVALIDPROPERTY)
                            break;
                    }

                    for (int i = validPropertyCounter; i < (int)MOVERPROPERTY.INVALIDPROPERTY; i++)
                        returnObj.MoverProperties[i].propertyID = MOVERPROPERTY.INVALIDPROPERTY;

                    returnObj.ValidPropertiesCount = validPropertyCounter;
                }

                return returnObj;
            }  
            catch (Exception ex)
            {
                returnObj.PmcRtn = PMCRTN.EXCEPTION;
                return returnObj;
            }
        }

        public MotionRtn ShortAxesMotionSI(ushort cmdLabel, int xbotID, POSITIONMODE positionMode,
            double targetZmeters, double targetRXrads, double targetRYrads, double targetRZrads,
            double speedZmetersPs, double speedRXradsPs, double speedRYradsPs, double speedRZradsPs)
        {
            AM4AShortAxisParams tempParam = new AM4AShortAxisParams();

            tempParam.pz = targetZmeters;
            tempParam.prx = targetRXrads;
            tempParam.pry = targetRYrads;
            tempParam.prz = targetRZrads;
            tempParam.vz = speedZmetersPs;
            tempParam.vrx = speedRXradsPs;
            tempParam.vry = speedRYradsPs;
            tempParam.vrz = speedRZradsPs;
            MotionRtn ret = new MotionRtn();
            try
            {
                int cmdType = 1;
                PMCRTN errVal =
                    (PMCRTN)Am4a.ShortAxisMotion(cmdLabel, cmdType, xbotID, (int)positionMode, 0, tempParam, out ret.TravelTimeSecs);
                ret.PmcRtn = errVal;

                return ret;
            }
            catch (Exception ex)
            {
                ret.TravelTimeSecs = 0;
                ret.PmcRtn = PMCRTN.EXCEPTION;
                return ret;
            }
        }

        public MotionRtn ShortAxesMotionSI(ushort cmdLabel, int xbotID, POSITIONMODE positionMode, SHORTAXESCENTERMODE centerMode, double centerX,
            double centerY, double targetZmeters, double targetRXrads, double targetRYrads, double targetRZrads, double speedZmetersPs, 
            double speedRXradsPs, double speedRYradsPs, double speedRZradsPs)
        {
            AM4AShortAxisParams tempParam = new AM4AShortAxisParams();

            tempParam.pz = targetZmeters;
            tempParam.prx = targetRXrads;
            tempParam.pry = targetRYrads;
            tempParam.prz = targetRZrads;
            tempParam.vz = speedZmetersPs;
            tempParam.vrx = speedRXradsPs;
            tempParam.vry = speedRYradsPs;
            tempParam.vrz = speedRZradsPs;
            tempParam.rcx = centerX;
            tempParam.rcy = centerY;
            tempParam.rcz = 0.0f;    //z-destination direction no need to define center zaxis
            MotionRtn ret = new MotionRtn();
            try
            {
                int cmdType = 1;
                PMCRTN errVal =
                    (PMCRTN) Am4a.ShortAxisMotion(cmdLabel, cmdType, xbotID, (int) positionMode, (int) centerMode, tempParam,
                        out ret.TravelTimeSecs);
                ret.PmcRtn = errVal;

                return ret;
            }
            catch (Exception ex)
            {
                ret.TravelTimeSecs = 0;
                ret.PmcRtn = PMCRTN.EXCEPTION;
                return ret;
            }
        }

        public MotionRtn SixDofMotionSI(ushort cmdLabel, int xbotID, double targetXmeters, double targetYmeters, double targetZmeters,
            double targetRXrads, double targetRYrads, double targetRZrads)
        {
            MotionRtn ret = new MotionRtn();
            try
            {
                double[] positions = new double[7];
                positions[0] = targetXmeters;
                positions[1] = targetYmeters;
                positions[2] = targetZmeters;
                positions[3] = targetRXrads;
                positions[4] = targetRYrads;
                positions[5] = targetRZrads;
                positions[6] = 0;
                int cmdType = 1;

                PMCRTN errVal = (PMCRTN)Am4a.SixDofMotion(cmdLabel, cmdType, xbotID, positions, out ret.TravelTimeSecs);
                ret.PmcRtn = errVal;
                return ret;
            }
            catch (Exception ex)
            {
                ret.TravelTimeSecs = 0;
                ret.PmcRtn = PMCRTN.EXCEPTION;
                return ret;
            }
        }

        public MotionRtn SixDofMotionSI(ushort cmdLabel, int xbotID, double targetXmeters, double targetYmeters, double targetZmeters,
            double targetRXrads, double targetRYrads, double targetRZrads, double xyMaxSpeed, double xyMaxAccel, 
            double zMaxSpeed, double rxMaxSpeed, double ryMaxSpeed, double rzMaxSpeed)
        {
            MotionRtn ret = new MotionRtn();
            try
            {
                AM4A6DOFParams properties = new AM4A6DOFParams();
                properties.pos = new double[7];
                properties.pos[0] = targetXmeters;
                properties.pos[1] = targetYmeters;
                properties.pos[2] = targetZmeters;
                properties.pos[3] = targetRXrads;
                properties.pos[4] = targetRYrads;
                properties.pos[5] = targetRZrads;
                properties.pos[6] = 0;
                properties.macc = xyMaxAccel;
                properties.mvel = xyMaxSpeed;
                properties.vrx = rxMaxSpeed;
                properties.vry = ryMaxSpeed;
                properties.vrz = rzMaxSpeed;
                properties.vz = zMaxSpeed;
                int cmdType = 1;

                PMCRTN errVal = (PMCRTN)Am4a.SixDofMotionVel(cmdLabel, cmdType, xbotID, properties, out ret.TravelTimeSecs);
                ret.PmcRtn = errVal;
                return ret;
            }
            catch (Exception ex)
            {
                ret.TravelTimeSecs = 0;
                ret.PmcRtn = PMCRTN.EXCEPTION;
                return ret;
            }
        }

        public PMCRTN StopMotion(int xbotID)
        {
            try
            {
                int cmdType = 1;
                var errVal = (PMCRTN) Am4a.StopCarrier(cmdType, xbotID);
                return errVal;
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Sets the Triggering Rule for executing the next buffered motion after finishing the current motion. [This command can be synchronous or asynchronous. At Async, the command can cancel Synchronous motion commands sent through a Mover Group. Multiple Xbots can be triggered to execute their buffered motion simultaneously by setting their Aux IDs as the same.]</summary>
        /// <param name="xbotID">
        /// The identifier for the Xbot to run the command
        /// DEFAULT SINCE 2.0.0 = 0
        /// </param>
        /// <param name="bufferOption">
        /// Release, Cancel, or Hold a Buffered Motion
        /// DEFAULT: RELEASECURRENTBUFFER = 0
        /// </param>
        public MotionBufferReturn MotionBufferControl(int xbotID, MOTIONBUFFEROPTIONS bufferOption)
        {
            try
            {
                MotionBufferReturn returnObj = new MotionBufferReturn();
                int cmdType = 1;

                AM4AMBufferStatus bufferStatus;

                returnObj.PmcRtn = (PMCRTN)Am4a.MotionBufferCtrl(cmdType, xbotID, (int)bufferOption, out bufferStatus);
                returnObj.motionBufferStatus.bufferedMotionCount = bufferStatus.motionNum;
                returnObj.motionBufferStatus.firstBufferedMotionCmdLabel = bufferStatus.nextLB;
                returnObj.motionBufferStatus.lastBufferedMotionCmdLabel = bufferStatus.lastLB;
                returnObj.motionBufferStatus.isBufferBlocked = bufferStatus.isBlocked;
                returnObj.motionBufferStatus.xbotID = xbotID;

                return returnObj;
            }
            catch (Exception ex)
            {
                return new MotionBufferReturn { PmcRtn = PMCRTN.EXCEPTION };
            }
        }

        /// <summary>Manages Xbots through Group Operations. 
        /// HI300 (Industry Flywheel) HI200 (Inline Flywheel) VS210 (Nanopositioner) and AB200 (Rack Magnetic Bearing) do not have group bond/group functions and only support motion group to
        /// synchronously execute motion (regardless of the N/A parameters, this function would automatically block Xbots' motion buffer). </summary>
        /// <param name="groupOption">
        /// Group options for this operation (Bond, Release, etc.)
        /// DEFAULT = 0
        /// </param>
        /// <param name="groupID">
        /// Indentifier of the group
        /// DEFAULT = 0
        /// </param>
        /// <param name="xbotCount">
        /// Only for GROUPOPTION::CREATEGROUP = 3
        /// DEFAULT = 0
        /// </param>
        /// <param name="xbotIDs">
        /// Only for GROUPOPTIONS::CREATEGROUP. 
        /// If the parameter input is not NULL, this parameter must be kept same as xbotID in motion primitive commands
        /// </param>
        public GroupCtrlReturn GroupControl(GROUPOPTIONS groupOption, int groupID, int xbotCount, int[] xbotIDs)
        {
            GroupCtrlReturn returnObj = new GroupCtrlReturn();
            
            try
            {
                if(groupOption == GROUPOPTIONS.CREATEGROUP && (xbotIDs == null || xbotIDs.Length < xbotCount)) //For CREATEGROUP, xbotIDs must hold xbotCount IDs
                {
                    returnObj.PmcRtn = PMCRTN.INVALIDPARAMS;
                    return returnObj;
                }
                int cmdType = 1, auxType = 0;   //cmdType: group command, default = 1
                                                //auxType: group bind behavior option, default = 0, SIXDOF_DECOUPLED 0 1 2 groupBInd
                                                //only valid in FX50_BOND

                returnObj.PmcRtn = (PMCRTN)Am4a.XGroupCtrl((int)groupOption, cmdType, auxType, groupID, xbotCount,
                    xbotIDs, out returnObj.groupInfo.groupStatus, out returnObj.groupInfo.groupMembersCount,
                    out returnObj.groupInfo.groupMembersIDs);

                returnObj.groupInfo.groupID = groupID;

                return returnObj;
            }
            catch (Exception ex)
            {
                returnObj.PmcRtn = PMCRTN.EXCEPTION;
                return returnObj;
            }
        }

        /// <summary> Manages Xbots Group Operations. HI300 (Industry Flywheel) HI200 (Inline Flywheel) VS210 (Nanopositioner) and AB200 (Rack Magnetic Bearing) do not have group bond/group functions and only support motion group to
        /// synchronously execute motion (regardless of the N/A parameters, this function would automatically block Xbots' motion buffer). </summary>
        /// <param name="groupOption">
        /// Group options for this operation (Bond, Release, etc.)
        /// DEFAULT = 0
        /// </param>
        /// <param name="groupID">
        /// Indentifier of the group
        /// DEFAULT = 0
        /// </param>
        /// <param name="bondOption">
        /// Specify which bonding scheme to use if grouping with CREATEGROUP (Default = RESERVED)
        /// DEFAULT = 0
        /// </param>
        /// <param name="xbotCount">
        /// Only for GROUPOPTION::CREATEGROUP = 3
        /// DEFAULT = 0
        /// </param>
        /// <param name="xbotIDs">
        /// Only for GROUPOPTIONS::CREATEGROUP. 
        /// If the parameter input is not NULL, this parameter must be kept same as xbotID in motion primitive commands
        /// </param>
        public GroupCtrlReturn GroupControl(GROUPOPTIONS groupOption, int groupID, GROUPBONDOPTIONS bondOption, int xbotCount, int[] xbotIDs)
        {
            GroupCtrlReturn returnObj = new GroupCtrlReturn();

            try
            {
                if (groupOption == GROUPOPTIONS.CREATEGROUP && (xbotIDs == null || xbotIDs.Length < xbotCount)) //For CREATEGROUP, xbotIDs must hold xbotCount IDs
                {
                    returnObj.PmcRtn = PMCRTN.INVALIDPARAMS;
                    return returnObj;
                }

                int cmdType = 1;   //cmdType: group command, default = 1
                                   //auxType: group bind behavior option, default = 0, SIXDOF_DECOUPLED 0 1 2 groupBInd
                                   //only valid in FX50_BOND

                returnObj.PmcRtn = (PMCRTN)Am4a.XGroupCtrl((int)groupOption, cmdType, (int)bondOption, groupID, xbotCount,
                    xbotIDs, out returnObj.groupInfo.groupStatus, out returnObj.groupInfo.groupMembersCount,
                    out returnObj.groupInfo.groupMembersIDs);

                returnObj.groupInfo.groupID = groupID;

                return returnObj;
            }
            catch (Exception ex)
            {
                returnObj.PmcRtn = PMCRTN.EXCEPTION;
                return returnObj;
            }
        }

        /// <summary>
        /// Manages Xbots Group Operations. 
        /// HI300 (Industry Flywheel) HI200 (Inline Flywheel) VS210 (Nanopositioner) and AB200 (Rack Magnetic Bearing) do not have group bond/group functions and only support motion group to
        /// synchronously execute motion (regardless of the N/A parameters, this function would automatically block Xbots' motion buffer). 
        /// </summary>
        /// <param name="groupID">Indentifier of the group (Aux ID)</param>
        /// <param name="isBond">True - to create a group with a set of XBOT IDs; False - disband a group with a group ID</param>
        /// <param name="bondoptions">Specify which bonding scheme to use if grouping with CREATEGROUP (Default = Decoupled 2-DOF XY plane motion)</param>
        /// <returns>PmcRtn</returns>
        public PMCRTN BondXbotGroup(int groupID, bool isBond, GROUPBONDOPTIONS bondoptions)
        {
            try
            {
                int cmdType= 1;
                int returnedGroupStatus, responseNumber;
                int[] xbotIDs = null;

                GROUPOPTIONS param = GROUPOPTIONS.BONDGROUP;   //default Bond a group 
                if(!isBond)
                    param = GROUPOPTIONS.UNBONDGROUP;

                var errVal = (PMCRTN)(Am4a.XGroupCtrl( (int)param, cmdType, (int)bondoptions, groupID, 0, xbotIDs, 
                    out returnedGroupStatus, out responseNumber, out _));

                return errVal;
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// Gets info about the queried group, including Xbots that have been added to this group.
        /// </summary>
        /// <returns>Returns the Group instance of parameter options (status, ID, etc.)</returns>
        public GroupCtrlReturn GetGroupStatus(int groupID)
        {
            GroupCtrlReturn returnObj = new GroupCtrlReturn();
            try
            {
                int cmdType = 1;
                returnObj.groupInfo.groupID = groupID;

                returnObj.PmcRtn = (PMCRTN)Am4a.XGroupCtrl(6, cmdType, 0, groupID, 0, null, 
                    out returnObj.groupInfo.groupStatus, out returnObj.groupInfo.groupMembersCount, out returnObj.groupInfo.groupMembersIDs);
                
                return returnObj;
            }
            catch (Exception ex)
            {
                returnObj.PmcRtn = PMCRTN.EXCEPTION;
                return returnObj;
            }
        }

        /// <summary>
        /// Creates an Xbot group.
        /// </summary>
        /// <param name="groupID">Aux ID of the group</param>
        /// <param name="xbotCount">Number of Xbots in the group [Max = 3]</param>
        /// <param name="xbotIDs">Array of Xbot IDs </param>
        public PMCRTN CreateXbotGroup(int groupID, int xbotCount, int[] xbotIDs)
        {
            try
            {
                int cmdType = 1;
                int returnedGroupStatus, responseNumber;
                GROUPBONDOPTIONS bindType = GROUPBONDOPTIONS.SIXDOF_DECOUPLED;
                var errVal = (PMCRTN)(Am4a.XGroupCtrl((int) GROUPOPTIONS.CREATEGROUP, cmdType, (int)bindType, groupID, xbotCount, xbotIDs, out returnedGroupStatus,
                    out responseNumber, out _));
                
                return errVal;
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// Deletes a group.
        /// </summary>
        /// <param name="groupID">AuxID of Group to be deleted</param>
        public PMCRTN DeleteXbotGroup(int groupID)
        {
            try
            {
                int cmdType = 1;
                int returnedGroupStatus, responseNumber;
                int xbotCount = 0;
                int[] xbotIDs = null;
                int auxType= 0;
                var errVal = (PMCRTN)(Am4a.XGroupCtrl( (int)GROUPOPTIONS.DELETEGROUP, cmdType, auxType, groupID, xbotCount, xbotIDs, 
                    out returnedGroupStatus, out responseNumber, out _));

                return errVal;
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// Blocks a mover group [goes into buffer] until they receive a release [resume] command. 
        /// </summary>
        /// <param name="groupID">Aux ID of the group</param>
        public PMCRTN BlockXbotGroup(int groupID, bool isBlock)
        {
            try
            {
                int cmdType = 1;
                int returnedGroupStatus, responseNumber;
                int xbotCount = 0;
                int[] xbotIDs = null;
                int auxType = 0;
                GROUPOPTIONS param = GROUPOPTIONS.BLOCKMEMBERSBUFFER;   //default block mover group member buffer
                if(!isBlock)
                    param = GROUPOPTIONS.RELEASEMEMBERSBUFFER;

                var errVal = (PMCRTN)(Am4a.XGroupCtrl( (int)param, cmdType, auxType, groupID, xbotCount, xbotIDs,
                    out returnedGroupStatus, out responseNumber, out _));

                return errVal;
            }
            catch
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// Gets a snapshot containing info on status and feedback about an individual Xbot.
        /// </summary>
        /// <returns>All available Feedback of Xbots: position, status, flag of force mode and motion buffer.</returns>
        public XBotStatus GetXbotStatus(int xbotID)
        {
            XBotStatus tmpgetXbotStatus = new XBotStatus();
            //Get XBot States from Firmware    
            if (PMLibCompatibility.IsStereotypeIDInXbotStatus) 
            {
                AM4AXBOTStatusEx pAM4AXBOTStatusEx;
                tmpgetXbotStatus.PmcRtn = (PMCRTN)Am4a.GetXBOTStatus(1, xbotID, 0, out pAM4AXBOTStatusEx);
                tmpgetXbotStatus.FeedbackPositionSI = new double[6];
                if (tmpgetXbotStatus.PmcRtn == PMCRTN.ALLOK)
                {
                    tmpgetXbotStatus.cmdLabel = (ushort)pAM4AXBOTStatusEx.cmdLabel;
                    tmpgetXbotStatus.inForceMode = pAM4AXBOTStatusEx.FMSta > 0;
                    tmpgetXbotStatus.XBOTState = (XBOTSTATE)pAM4AXBOTStatusEx.XBOTSta;

                    for (int i = 0; i < 6; i++)
                    {
                        tmpgetXbotStatus.FeedbackPositionSI[i] = pAM4AXBOTStatusEx.FBPos[i];
                    }

                    tmpgetXbotStatus.isMotionBufferBlocked = pAM4AXBOTStatusEx.isBlocked == 1;
                    tmpgetXbotStatus.bufferedMotionCount = pAM4AXBOTStatusEx.motionNum;
                    tmpgetXbotStatus.isConnectedToGroup = pAM4AXBOTStatusEx.isConnected ==1; 
                    tmpgetXbotStatus.connectedGroupID = pAM4AXBOTStatusEx.ConGID;
                    tmpgetXbotStatus.stereotypeID = pAM4AXBOTStatusEx.stereotypeID;
                    tmpgetXbotStatus.moverType = (XBOTTYPE)pAM4AXBOTStatusEx.mType;

                }
            }
            else
            {
                AM4AXBOTStatus pAM4AXBOTStatus;
                tmpgetXbotStatus.PmcRtn = (PMCRTN)Am4a.GetXBOTStatus(1, xbotID, 0, out pAM4AXBOTStatus);
                tmpgetXbotStatus.FeedbackPositionSI = new double[6];
                if (tmpgetXbotStatus.PmcRtn == PMCRTN.ALLOK)
                {
                    tmpgetXbotStatus.cmdLabel = (ushort)pAM4AXBOTStatus.cmdLabel;
                    tmpgetXbotStatus.inForceMode = pAM4AXBOTStatus.FMSta == 1 ? true : false;
                    tmpgetXbotStatus.XBOTState = (XBOTSTATE)pAM4AXBOTStatus.XBOTSta;

                    for (int i = 0; i < 6; i++)
                    {
                        tmpgetXbotStatus.FeedbackPositionSI[i] = pAM4AXBOTStatus.FBPos[i];
                    }

                    tmpgetXbotStatus.isMotionBufferBlocked = pAM4AXBOTStatus.isBlocked == 1;
                    tmpgetXbotStatus.bufferedMotionCount = pAM4AXBOTStatus.motionNum;
                    tmpgetXbotStatus.isConnectedToGroup = pAM4AXBOTStatus.isConnected == 1 ? true : false;
                    tmpgetXbotStatus.connectedGroupID = pAM4AXBOTStatus.ConGID;
                    tmpgetXbotStatus.stereotypeID = -1;
                }
            }
            return tmpgetXbotStatus;
        }

        public AllXBotInfo GetAllXbotInfo(ALLXBOTSFEEDBACKOPTION feedbackOption = ALLXBOTSFEEDBACKOPTION.POSITION)
        {
            try
            {
                int fType = (int)feedbackOption;
                AllXBotInfo result = new AllXBotInfo();
                result.AllXbotInfoList = new List<XBotInfo>();
                result.PmcRtn = (PMCRTN)Tm4a.GetAllMoversPos(out TM4AAllMoverPos status, fType);
                if (result.PmcRtn == PMCRTN.ALLOK)
                {
                    for (int i = 0; i < status.mover_number; i++)
                    {
                        XBotInfo tmpInfo = new XBotInfo();
                        tmpInfo.XPos = status.info[i].pos.x;
                        tmpInfo.YPos = status.info[i].pos.y;
                        tmpInfo.ZPos = status.info[i].pos.z;
                        tmpInfo.RxPos = status.info[i].pos.rx;
                        tmpInfo.RyPos = status.info[i].pos.ry;
                        tmpInfo.RzPos = status.info[i].pos.rz;
                        tmpInfo.XBotState = (XBOTSTATE)status.info[i].xstatus;
                        tmpInfo.XbotType = (XBOTTYPE)status.info[i].mType;
                        tmpInfo.XbotID = status.info[i].xbotID;
                        result.AllXbotInfoList.Add(tmpInfo);
                    }
                }

                return result;
            }
            catch (Exception)
            {
                return new AllXBotInfo { PmcRtn = PMCRTN.EXCEPTION };
            }
        }

        /// <summary>
        /// Gets a snapshot containing info on status and feedback about an individual Xbot.
        /// </summary>
        /// <param name="xbotID">The ID of the xbot to get the status of</param>
        /// <param name="feedbackType">0 for Position Feedback, 1 for Control Position (see PMC User Guide)</param>
        /// <returns>All available Feedback of Xbots: position, status, flag of force mode and motion buffer.</returns>
        [ComVisible(false)]
        public XBotStatus GetXbotStatus(int xbotID, FEEDBACKOPTION feedbackType)
        {
            XBotStatus tmpgetXbotStatus = new XBotStatus();
            //Get XBot States from Firmware    
            if (PMLibCompatibility.IsStereotypeIDInXbotStatus) 
            {
                AM4AXBOTStatusEx pAM4AXBOTStatusEx;
                tmpgetXbotStatus.PmcRtn = (PMCRTN)Am4a.GetXBOTStatus(1, xbotID, (int)feedbackType, out pAM4AXBOTStatusEx);
                tmpgetXbotStatus.FeedbackPositionSI = new double[6];
                if (tmpgetXbotStatus.PmcRtn == PMCRTN.ALLOK)
                {
                    tmpgetXbotStatus.cmdLabel = (ushort)pAM4AXBOTStatusEx.cmdLabel;
                    tmpgetXbotStatus.inForceMode = pAM4AXBOTStatusEx.FMSta > 0;
                    tmpgetXbotStatus.XBOTState = (XBOTSTATE)pAM4AXBOTStatusEx.XBOTSta;

                    for (int i = 0; i < 6; i++)
                    {
                        tmpgetXbotStatus.FeedbackPositionSI[i] = pAM4AXBOTStatusEx.FBPos[i];
                    }

                    tmpgetXbotStatus.isMotionBufferBlocked = pAM4AXBOTStatusEx.isBlocked == 1;
                    tmpgetXbotStatus.bufferedMotionCount = pAM4AXBOTStatusEx.motionNum;
                    tmpgetXbotStatus.isConnectedToGroup = pAM4AXBOTStatusEx.isConnected == 1 ? true : false;
                    tmpgetXbotStatus.connectedGroupID = pAM4AXBOTStatusEx.ConGID;
                    tmpgetXbotStatus.stereotypeID = pAM4AXBOTStatusEx.stereotypeID;
                }
            }
            else
            {
                AM4AXBOTStatus pAM4AXBOTStatus;
                tmpgetXbotStatus.PmcRtn = (PMCRTN)Am4a.GetXBOTStatus(1, xbotID, (int)feedbackType, out pAM4AXBOTStatus);
                tmpgetXbotStatus.FeedbackPositionSI = new double[6];
                if (tmpgetXbotStatus.PmcRtn == PMCRTN.ALLOK)
                {
                    tmpgetXbotStatus.cmdLabel = (ushort)pAM4AXBOTStatus.cmdLabel;
                    tmpgetXbotStatus.inForceMode = pAM4AXBOTStatus.FMSta == 1 ? true : false;
                    tmpgetXbotStatus.XBOTState = (XBOTSTATE)pAM4AXBOTStatus.XBOTSta;

                    for (int i = 0; i < 6; i++)
                    {
                        tmpgetXbotStatus.FeedbackPositionSI[i] = pAM4AXBOTStatus.FBPos[i];
                    }

                    tmpgetXbotStatus.isMotionBufferBlocked = pAM4AXBOTStatus.isBlocked == 1;
                    tmpgetXbotStatus.bufferedMotionCount = pAM4AXBOTStatus.motionNum;
                    tmpgetXbotStatus.isConnectedToGroup = pAM4AXBOTStatus.isConnected == 1 ? true : false;
                    tmpgetXbotStatus.connectedGroupID = pAM4AXBOTStatus.ConGID;
                    tmpgetXbotStatus.stereotypeID = -1;
                }
            }
            return tmpgetXbotStatus;
        }

        ///<summary>
        /// Get X-bot IDs located on all Borders of PMC.
        /// </summary>
        /// <returns>Returns XBotIDs instance - containing X-bot IDs and cound</returns>
        public XBotIDs GetXBotIDS()
        {
            XBotIDs outratso = default(XBotIDs);
            try
            {
                outratso.PmcRtn = (PMCRTN)Tm4a.GetAbsoluteID(out outratso.XBotCount, out outratso.XBotIDsArray);
                if (outratso.PmcRtn != PMCRTN.ALLOK)
                {
                    outratso.XBotCount = -1;
                    outratso.XBotIDsArray = null;
                }
                else
                {
                    if (outratso.XBotCount >=0)
                        Array.Resize(ref outratso.XBotIDsArray, outratso.XBotCount);
                }

                return outratso;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Console.WriteLine("Failed to Get Xbot IDs");
                outratso.PmcRtn = PMCRTN.EXCEPTION;
                outratso.XBotCount = -1;
                outratso.XBotIDsArray = null;
                return outratso;
            }
        }

        /// <summary>
        /// Set trajectories for a maximum of 32 Xbots simultaneously. This function auto calculates the Xbot position, using which Xbots' max acceleration and max speed parameters to synchronously run the trajectory based on time on absolute position. Sets the shape as measured by fixed timestamp intervals
        /// </summary>
        /// <param name="cmdLabel">multiple usage identification </param>
        /// <param name="xbotCount">number of Xbots that needs to be activated. max 32 -version 1.0.0</param>
        /// <param name="xbotIDs"> ID identification of Xbots for activation </param>
        /// <param name="trajectoryIDs">ID identification of trajactories for activation</param>
        public PMCRTN TrajectoryActivation(ushort cmdLabel, int xbotCount, int[] xbotIDs, int[] trajectoryIDs)
        {
            try
            {
                if (xbotCount<=0 || xbotCount>32)
                {
                    return PMCRTN.INVALIDPARAMS;
                }

                if (xbotIDs == null || xbotIDs.Length < xbotCount ||
                    trajectoryIDs == null || trajectoryIDs.Length < xbotCount)
                {
                    return PMCRTN.INVALIDPARAMS;
                }

                int cmdType = 1;
                int[] tempXbotIDs = new int[32];
                int[] tempTrajectoryIDs = new int[32];
                if (xbotCount > 32)
                    xbotCount = 32;
                for (int i = 0; i < xbotCount; i++)
                {
                    tempXbotIDs[i] = xbotIDs[i];
                    tempTrajectoryIDs[i] = trajectoryIDs[i];
                }

                var errVal = (PMCRTN)Am4a.ActivateTrajectory(cmdLabel, cmdType, xbotCount, tempXbotIDs, tempTrajectoryIDs);
                return errVal;
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// Set trajectories for a maximum of 32 Xbots. This function auto calculates the Xbot position, using which Xbots' max acceleration and max speed parameters to synchronously run the trajectory based on time on absolute position. Sets the shape as measured by fixed timestamp intervals
        /// </summary>
        /// <param name="triggerType">Type of trigger for starting the command</param>
        /// <param name="cmdLabel">multiple usage identication</param>
        /// <param name="xbotID">ID of Xbot to run the command</param>
        /// <param name="startOption">Start option for the trigger (before, at, or after execution of the command). Required only for motion commands </param>
        /// <param name="startingTriggerSource">Optional time or input parameters for starting the command. Must be set to none for non-motion commands</param>
        /// <param name="finishingTriggerSource">Required time or input parameters for the rest of the wait until command </param>
        /// <param name="startingParameters">Required class containing the required parameters for the starting trigger</param>
        /// <param name="finishingParameters">Required class containing the required parameters for the finishing trigger</param>
        /// <param name="finishTriggerCount">Number of finish triggers to be sent</param>
        [ComVisible(false)]
        internal PMCRTN WaitUntil(ushort cmdLabel, int xbotID, WAITUNTILSTARTOPTION startOption, TRIGGERSOURCE startingTriggerSource,
            TRIGGERSOURCE finishingTriggerSource, WaitUntilTriggerParams startingParameters, 
            WaitUntilTriggerParams finishingParameters, int finishTriggerCount)
        {
            try
            {
                AM4AMotionTrigParams trig = default(AM4AMotionTrigParams);
                trig.option = (int)startOption;
                trig.finish.type = (int)finishingTriggerSource;
                trig.finish.count = finishTriggerCount;

                switch (finishingTriggerSource)
                {
                    case TRIGGERSOURCE.TIME_DELAY:
                        trig.finish.data.delay_time = finishingParameters.delaySecs;
                        break;
                    case TRIGGERSOURCE.EXTERNAL_DI:
                    case TRIGGERSOURCE.FIELDBUS_DI:
                        trig.finish.data.chID = finishingParameters.externalOrFBInputChannelID;
                        trig.finish.data.exType = (int)finishingParameters.edgeType;
                        break;
                    case TRIGGERSOURCE.CMD_LABEL:
                        trig.finish.data.cmdxID = finishingParameters.triggerXbotID;
                        trig.finish.data.cmdType = (int)finishingParameters.CmdLabelTriggerType;
                        trig.finish.data.lType = (int)finishingParameters.triggerCmdType;
                        trig.finish.data.cmdLB = finishingParameters.triggerCmdLabel;
                        break;
                    case TRIGGERSOURCE.DISPLACEMENT:
                        trig.finish.data.dispxID = finishingParameters.triggerXbotID;
                        trig.finish.data.dispMode = (int)finishingParameters.displacementTriggerMode;
                        trig.finish.data.dispType = (int)finishingParameters.displacementTriggerType;
                        trig.finish.data.threshold = finishingParameters.displacementThresholdMeters;
                        //only for AX+BY mode
                        if (finishingParameters.displacementTriggerMode == TRIGGERDISPLACEMENTMODE.AX_BY) {
                            trig.finish.data.a = finishingParameters.lineParamAx; //only for AX+BY mode
                            trig.finish.data.b = finishingParameters.lineParamBy;
                        }   
                        break;
                    default: break;
                }
                switch (startOption)
                {
                    case WAITUNTILSTARTOPTION.STARTATEXECUTION:
                        break;
                    case WAITUNTILSTARTOPTION.SPECIFYSTARTCONDITION:
                        trig.start.type = (int)startingTriggerSource;
                        trig.start.count = 1;

                        switch (startingTriggerSource)
                        {
                            case TRIGGERSOURCE.TIME_DELAY:
                                trig.start.data.delay_time = startingParameters.delaySecs;
                                break;
                            case TRIGGERSOURCE.EXTERNAL_DI:
                            case TRIGGERSOURCE.FIELDBUS_DI:
                                trig.start.data.chID = startingParameters.externalOrFBInputChannelID;
                                trig.start.data.exType = (int)startingParameters.edgeType;
                                break;
                            case TRIGGERSOURCE.CMD_LABEL:
                                trig.start.data.cmdxID = startingParameters.triggerXbotID;
                                trig.start.data.cmdType = (int)startingParameters.CmdLabelTriggerType;
                                trig.start.data.lType = (int)startingParameters.triggerCmdType;
                                trig.start.data.cmdLB = startingParameters.triggerCmdLabel;
                                break;
                            case TRIGGERSOURCE.DISPLACEMENT:
                                trig.start.data.dispxID = startingParameters.triggerXbotID;
                                trig.start.data.dispMode = (int)startingParameters.displacementTriggerMode;
                                trig.start.data.dispType = (int)startingParameters.displacementTriggerType;
                                trig.start.data.threshold = startingParameters.displacementThresholdMeters;
                                //only for AX+BY mode
                                if (startingParameters.displacementTriggerMode == TRIGGERDISPLACEMENTMODE.AX_BY) {
                                    trig.start.data.a = startingParameters.lineParamAx; //only for AX+BY mode
                                    trig.start.data.b = startingParameters.lineParamBy;
                                }
                                break;
                            default: break;
                        }
                        break;
                    default:
                        return PMCRTN.EXCEPTION;
                }

                int cmdType = 1;
                return (PMCRTN)Am4a.WaitUntil(cmdLabel, cmdType, xbotID, trig);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// WaitUntil command. Starts immediately and does not wait on execution. To wait on execution, use the other WaitUntil() command. 
        //  I.e. WaitUntil(trigger...) is equivalent to WaitUntil(WaitUntilStartOption.STARTATEXECUTION , trigger...) 
        /// </summary>
        [ComVisible(false)]
        internal PMCRTN WaitUntil(ushort cmdLabel, int xbotID, TRIGGERSOURCE triggerSource, WaitUntilTriggerParams triggerParameters,
            WAITUNTILSTARTOPTION startOption = WAITUNTILSTARTOPTION.STARTATEXECUTION, int triggerCount = 1)
        {
            try
            {
                AM4AMotionTrigParams trig = default(AM4AMotionTrigParams);
                trig.option = (int)startOption;
                trig.finish.type = (int)triggerSource;
                trig.finish.count = triggerCount;

                switch (triggerSource)
                {
                    case TRIGGERSOURCE.TIME_DELAY:
                        trig.finish.data.delay_time = triggerParameters.delaySecs;
                        break;
                    case TRIGGERSOURCE.EXTERNAL_DI:
                    case TRIGGERSOURCE.FIELDBUS_DI:
                        trig.finish.data.chID = triggerParameters.externalOrFBInputChannelID;
                        trig.finish.data.exType = (int)triggerParameters.edgeType;
                        break;
                    case TRIGGERSOURCE.CMD_LABEL:
                        trig.finish.data.cmdxID = triggerParameters.triggerXbotID;
                        trig.finish.data.cmdType = (int)triggerParameters.CmdLabelTriggerType;
                        trig.finish.data.lType = (int)triggerParameters.triggerCmdType;
                        trig.finish.data.cmdLB = triggerParameters.triggerCmdLabel;
                        break;
                    case TRIGGERSOURCE.DISPLACEMENT:
                        trig.finish.data.dispxID = triggerParameters.triggerXbotID;
                        trig.finish.data.dispMode = (int)triggerParameters.displacementTriggerMode;
                        trig.finish.data.dispType = (int)triggerParameters.displacementTriggerType;
                        trig.finish.data.threshold = triggerParameters.displacementThresholdMeters;
                        //only for AX+BY mode
                        if (triggerParameters.displacementTriggerMode == TRIGGERDISPLACEMENTMODE.AX_BY) {
                            trig.finish.data.a = triggerParameters.lineParamAx; //only for AX+BY mode
                            trig.finish.data.b = triggerParameters.lineParamBy;
                        }   
                        break;
                    default: break;
                }

                int cmdType = 1;
                return (PMCRTN)Am4a.WaitUntil(cmdLabel, cmdType, xbotID, trig);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// WaitUntil command that starts immediately upon being received. 
        /// </summary>
        public PMCRTN WaitUntil(ushort cmdLabel, int xbotID, TRIGGERSOURCE triggerSource, WaitUntilTriggerParams triggerParameters)
        {
            return WaitUntil(cmdLabel, xbotID, triggerSource, triggerParameters, WAITUNTILSTARTOPTION.STARTATEXECUTION, 1);
        }

        /// <summary>
        /// This function will assign a group of X-bot a planet motion model. Under this model, the sun X-bot would not generate any motion trajectory, 
        /// Planet X-bot could avoid the sun X-bot who is moving as a circle
        /// </summary>
        /// <param name="sunXbotID"></param>
        /// <param name="planetXbotCount"></param>
        /// <param name="planetXbotIDs"></param>
        /// <param name="action"></param>
        public PMCRTN EditPlanetXbots(int sunXbotID, int planetXbotCount, int[] planetXbotIDs, PLANETOPTIONS action)
        {
            try
            {
                if (planetXbotCount<=0 || planetXbotCount>32)
                {
                    return PMCRTN.INVALIDPARAMS;
                }

                if (planetXbotIDs == null || planetXbotIDs.Length < planetXbotCount)
                {
                    return PMCRTN.INVALIDPARAMS;
                }

                return (PMCRTN)Am4a.PlanetMotionCtrl(sunXbotID, planetXbotCount, planetXbotIDs, (int)action);
                
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// Deprecated. Obsolete
        /// This API represents legacy payload-weighing, and every execution may only come up with different weights,
        /// depending on where/when it has been executed, and while running automation. Generally this API is not recommended.
        /// Please use the new API! PayloadWeighingKg(int xbotID, double durationSecs)
        /// </summary>
        [Obsolete("Weighing without a specified time is a deprecated feature, please specify weighing time.")]
        public PayloadWeighingReturn PayloadWeighingKg(int xbotID)
        {
            try
            {
                float weightKG;

                PMCRTN tmpRes = (PMCRTN)Am4a.GetMoverPayload(xbotID, out weightKG,0);
                
                return new PayloadWeighingReturn { PmcRtn = tmpRes, WeightKG = weightKG };
            }
            catch (Exception ex)
            {
                return new PayloadWeighingReturn { PmcRtn = PMCRTN.EXCEPTION, WeightKG = -1 };
            }
        }

        /// <summary>This function is used to request XBOT to load payload and sample for measurement. The payload value is then stored inside the XBOT. 
        /// The payload is measured in a balanced condition for 15 seconds, mover is then charged to center and Z position then idle.
        /// Before calling this function, the XBOT MUST BE BALANCED AND PLACED ON STATION with no payload.  
        /// </summary>
        /// <param name="xbotID">Xbot ID</param>
        /// <param name="durationSecs">Duration in Seconds when XBOT stays stationary for weighing the payload. This value cannot be smaller than 12 seconds</param>
        public PayloadWeighingReturn PayloadWeighingKg(int xbotID, double durationSecs)
        {
            try
            {
                var weightKG = 0f;

                PMCRTN tmpRes = (PMCRTN) Am4a.GetMoverPayloadEx(xbotID, (float) durationSecs, out weightKG);
                
                return new PayloadWeighingReturn {PmcRtn = tmpRes, WeightKG = weightKG};
            }
            catch (Exception ex)
            {
                return new PayloadWeighingReturn { PmcRtn = PMCRTN.EXCEPTION, WeightKG = -1 };
            }
        }

        /// <summary>Tares a designated Xbot's payload. Before calling this function, the Mover MUST NOT BE CARRYING ANY PAYLOAD. 
        /// This feature will tare the sensors (resetting zero)</summary>
        /// <param name="xbotID">
        /// The identifier for the Xbot to run the command
        /// </param>
        public PMCRTN TareMover(int xbotID)
        {
            try
            {
                return (PMCRTN)Am4a.TareMover(xbotID);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Command Xbot to execute weighing </summary>
        /// <param name="xbotID">
        /// The identifier for the Xbot to run the command
        /// </param>
        /// <param name="wTime">Duration in Seconds when XBOT stays stationary for weighing the payload. This value cannot be smaller than 4 seconds 
        /// (No result will be reported after 4s elapsed or if force-sensor is not zeroed before weighing (Message using GetXbotWeighing()</param>
        public PMCRTN StartXbotWeighing(int xbotID, float wTime)
        {
            try
            {
                return (PMCRTN)Am4a.StartXbotWeighing(xbotID, wTime);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Gets the Xbot weighing result </summary>
        /// <param name="xbotID">
        /// The identifier for the Xbot to run the command
        /// </param>
        public PayloadWeighingReturn GetXbotWeighing(int xbotID)
        {
            try
            {
                float weightKG;

                PMCRTN tmpRes = (PMCRTN)Am4a.GetXbotWeighing(xbotID, out weightKG);
                
                return new PayloadWeighingReturn { PmcRtn = tmpRes, WeightKG = weightKG };
            }
            catch (Exception ex)
            {
                return new PayloadWeighingReturn { PmcRtn = PMCRTN.EXCEPTION, WeightKG = -1 };
            }
        }

        /// <summary>Releases, cancels, or hold the current motion of an AM4 Xbot (from IxteLix v 1.10) 
        /// </summary>
        /// <param name="xbotID">
        /// The identifier for the Xbot to run the command
        /// For AM4 version 0.0.1 = 0
        /// </param>
        /// <param name="motionInterruptOption">
        /// Release, Cancel, or Hold a XBOT motion 
        /// From AM4 v1.1.3 = 0
        /// </param>
        public PMCRTN MotionInterruptCommand(int xbotID, MOTIONINTERRUPTOPTIONS motionInterruptOption)
        {
            try
            {
                PMCRTN tmpRes =(PMCRTN) Am4a.MotionInterruptCtrl(xbotID, (int)motionInterruptOption);
                
                return tmpRes;
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Starts or continues the cam control mode (semi-synchronizes 2-axes motion of IMA hardware)</summary>
        /// <param name="cmdLabel">
        /// indicate commad label(set by user), not used for cam control commands. 
        /// From v1.12.0
        /// </param>
        /// <param name="camCmdAction">
        /// Cam command options: RUN or RELEASE cam  
        /// DEFAULT = 0
        /// </param>
        /// <param name="slaveXbotID">
        /// id of the xbot that tp follow a trajectory(slave moves according to master)
        /// DEFAULT = 0
        /// </param>
        /// <param name="axisCount">
        /// number of axis for coupled motion (1-7)
        /// DEFAULT = 0
        /// </param>
        /// <param name="camAxisData">
        /// cam axis data(:master xbot id, master axis id, cam table id)
        /// DEFAULT = 0
        /// </param>
        public PMCRTN CamControlCommand(ushort cmdLabel, CAMOPTIONS camCmdAction, int slaveXbotID, int axisCount, CamAxisDataClass[] camAxisData)
        {
            try
            {
                if (camCmdAction == CAMOPTIONS.RELEASE)
                {
                    return (PMCRTN) Am4a.CamControl((int) cmdLabel, 1, slaveXbotID, (int) camCmdAction, 0, Array.Empty<AM4ACamParams>());
                }
                else
                {
                    if (camAxisData==null || camAxisData.Length< axisCount || axisCount<=0)
                        return PMCRTN.INVALIDPARAMS;

                    try
                    {
                        //AM4 defines only 7 axes at max for IMA
                        AM4ACamParams[] tmpCamAxisDataArray = new AM4ACamParams[7];

                        for (int i = 0; i < 7; i++)
                            tmpCamAxisDataArray[i] = new AM4ACamParams();

                        if (axisCount > 7)
                            axisCount = 7;

                        for (var i = 0; i < axisCount; i++)
                        {
                            tmpCamAxisDataArray[i].trajID = camAxisData[i].CamID;
                            tmpCamAxisDataArray[i].masterXID = camAxisData[i].MasterXID;
                            tmpCamAxisDataArray[i].masterAID = (int)camAxisData[i].MasterAxisID;
                            tmpCamAxisDataArray[i].slaveAID = (int)camAxisData[i].SlaveAxisID;
                        }

                        PMCRTN errVal = (PMCRTN)Am4a.CamControl((int) cmdLabel, 1, slaveXbotID, (int) camCmdAction, axisCount,
                            tmpCamAxisDataArray);

                        return errVal;
                    }
                    catch (Exception)
                    {
                        return PMCRTN.EXCEPTION;
                    }
                 
                }
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Starts or continues the cam control mode in an advanced way(semi-synchronizes 2-axes motion of IMA hardware)</summary>
        /// <param name="cmdLabel">
        /// Command label identifier
        /// From v1.12.0(may use 0)
        /// </param>
        /// <param name="camCmdAction">
        /// Cam command options: RUN or RELEASE cam  
        /// DEFAULT = 0
        /// </param>
        /// <param name="slaveXbotID">
        /// ID of the XBOT that follows a trajectory (slave moves according to master)
        /// DEFAULT = 0
        /// </param>
        /// <param name="axisCount">
        /// number of axes for a coupled motion (ranging from 1 - 7)
        /// DEFAULT = 0
        /// </param>
        /// <param name="camAxisData">
        /// cam axis data(:master xbot id, master axis id, cam table id)
        /// DEFAULT = 0
        /// </param>
        public PMCRTN CamControlAdvancedCommand(ushort cmdLabel, CAMOPTIONS camCmdAction, int slaveXbotID, int axisCount, CamAxisDataClassExtended[] camAxisData)
        {
            try
            {
                if (camCmdAction == CAMOPTIONS.RELEASE)
                {
                    return (PMCRTN) Am4a.CamControl((int) cmdLabel, 1, slaveXbotID, (int) camCmdAction, 0, Array.Empty<AM4ACamParams>());
                }
                else
                {
                    if (camAxisData==null || camAxisData.Length< axisCount || axisCount<=0)
                        return PMCRTN.INVALIDPARAMS;

                    try
                    {
                        //AM4 defines only 7 axes at max for IMA
                        AM4ACamParamsEx[] tmpCamAxisDataArray = new AM4ACamParamsEx[7];

                        for (int i = 0; i < 7; i++) 
                            tmpCamAxisDataArray[i] = new AM4ACamParamsEx();

                        if (axisCount > 7)
                            axisCount = 7;

                        for (var i = 0; i < axisCount; i++)
                        {
                            tmpCamAxisDataArray[i].trajID = camAxisData[i].CamID;
                            tmpCamAxisDataArray[i].masterXID = camAxisData[i].MasterXID;
                            tmpCamAxisDataArray[i].masterAID = (int)camAxisData[i].MasterAxisID;
                            tmpCamAxisDataArray[i].slaveAID = (int)camAxisData[i].SlaveAxisID;
                            tmpCamAxisDataArray[i].camMode = (int)camAxisData[i].CamMode;
                            
                            tmpCamAxisDataArray[i].masterScaling = camAxisData[i].MasterAxisScaling;
                            tmpCamAxisDataArray[i].slaveScaling = camAxisData[i].SlaveAxisScaling;

                            tmpCamAxisDataArray[i].masterOffset = camAxisData[i].MasterAxisOffsetM;
                            tmpCamAxisDataArray[i].slaveOffset = camAxisData[i].SlaveAxisOffsetM;

                            int startMode = 0;

                            if (camAxisData[i].MasterAxisOffsetMode == POSITIONMODE.RELATIVE) //if (ABSPOS) startmode =0, else 1
                                startMode += 1;

                            if (camAxisData[i].SlaveAxisOffsetMode == POSITIONMODE.ABSOLUTE) //slave offset absolute adds 2
                                startMode += 2;
                            
                            tmpCamAxisDataArray[i].startMode = startMode;
                            tmpCamAxisDataArray[i].mDir = (int)camAxisData[i].MasterAxisRatchetDirection;
                        }

                        PMCRTN errVal = (PMCRTN)Am4a.CamControl((int) cmdLabel, 1, slaveXbotID, (int) camCmdAction, axisCount,
                            tmpCamAxisDataArray);
                        
                        return errVal;
                    }
                    catch (Exception)
                    {
                        return PMCRTN.EXCEPTION;
                    }
                 
                }
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Runs the force mode [deprecated as of IxteLix v1.12.0, use the Extended Version of this function] 
        /// </summary>
        /// <param name="xbotID">
        /// The identifier for the Xbot to run the command
        /// For AM4 version 0.0.1 = 0
        /// </param>
        /// <param name="forceOption">
        /// Sets force state or release force state 
        /// DEFAULT = 0
        /// </param>
        /// <param name="forceInput">
        /// runs force with Fx, Fy, Fz in Newtons and Tx, Ty, Tz in N*m
        /// </param>
        /// <param name="ForceModeType"> ABSOLUTE (write = directly use the force as command): no open loop, the Xbot will directly execute whatever user requests
        //                               RELATIVE (read force as deviation and add to the static base force):open loop control, the Xbot will execute the user request + first read value when force mode begins </param>
        public PMCRTN SetXBotForceMode(int xbotID, FORCEMODEOPTION forceOption, XBotForceSetting forceInput, FORCEMODETYPE ForceModeType = FORCEMODETYPE.ABSOLUTE, bool bufferCommand = false)
        {
            try
            {
                AM4AForceModeParams paras = new AM4AForceModeParams();

                paras.Fx = forceInput.Fx;
                paras.Fy = forceInput.Fy;
                paras.Fz = forceInput.Fz;

                paras.Ta = forceInput.Tx;
                paras.Tb = forceInput.Ty;
                paras.Tc = forceInput.Tz;
                return (PMCRTN)Am4a.ForceModeMotion(0, xbotID, (int)forceOption, paras, (int)ForceModeType, bufferCommand ? 1 : 0);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary> Runs the force mode in an advanced way, and allows to define axes.
        /// </summary>
        /// <param name="xbotID">
        /// The identifier for the Xbot to run the command
        /// For AM4 version 0.0.1 = 0
        /// </param>
        /// <param name="forceOption">
        /// Sets force state or release force state 
        /// DEFAULT = 0
        /// </param>
        /// <param name="forceInput">
        /// Runs force with Fx, Fy, Fz in Newtons and Tx, Ty, Tz in N*m
        /// </param>
        /// <param name="bufferCommand">
        /// If true, this function will only buffer the motion command, not enable it. 
        /// DEFAULT = false
        /// </param>
        /// <param name="ForceModeType">
        //                               ABSOLUTE (Write): No open loop, the Xbot directly executes the user request,
        //                               RELATIVE (Read): Open Loop control, the Xbot will execute user request + initial values read when force mode began 
        /// DEFAULT = ABSOLUTE </param>
        public PMCRTN SetXBotForceMode(int xbotID, ForceModeAxes forceModeAxes, XBotForceSetting forceInput, FORCEMODETYPE ForceModeType = FORCEMODETYPE.ABSOLUTE, bool bufferCommand = false)
        {
            try
            {
                AM4AForceModeParams paras = new AM4AForceModeParams();

                paras.Fx = forceInput.Fx;
                paras.Fy = forceInput.Fy;
                paras.Fz = forceInput.Fz;

                paras.Ta = forceInput.Tx;
                paras.Tb = forceInput.Ty;
                paras.Tc = forceInput.Tz;

                int axisToControl = (forceModeAxes.X ? 0x1 : 0) | (forceModeAxes.Y ? 0x2 : 0) | (forceModeAxes.Z ? 0x4 : 0) | 
                                    (forceModeAxes.Rx ? 0x8 : 0) | (forceModeAxes.Ry ? 0x10 : 0) | (forceModeAxes.Rz ? 0x20 : 0);

                return (PMCRTN)Am4a.ForceModeMotionEx(0, xbotID, axisToControl, paras, (int)ForceModeType, bufferCommand  ? 1 : 0);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Releases Xbot from the force mode</summary>
        /// <param name="xbotID">
        /// The identifier for the Xbot to run the command
        /// For AM4 version 0.0.1 = 0
        /// </param>
        public PMCRTN ReleaseXBotForceMode(int xbotID)
        {
            try
            {
                return (PMCRTN)Am4a.ForceModeMotion(0, xbotID, 0, new AM4AForceModeParams(), 0, 0);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return PMCRTN.EXCEPTION;
            }
        }
        
        
        /// <summary>Defines the properties of a new Mover stereotype </summary>
        /// <param name="moverType">
        /// Xbot or Mover type
        /// DEFAULT = 0 
        /// </param>
        /// <param name="stereotypeID">
        /// Identifier for a set of customized performance specifications.
        /// 0 - reserved for default configurations.
        /// </param>
        /// <param name="stereotypeData">
        /// Data collection for a mover stereotype
        /// </param>
        [Obsolete("MOVERTYPE enum is obsolete, please use XBOTTYPE instead.")]
        public PMCRTN DefineMoverStereotype(MOVERTYPE moverType, int stereotypeID, MoverStereotypeData stereotypeData)
        {
            try
            {
                AM4AMoverStereotype am4aMoverStereotype = new AM4AMoverStereotype();

                am4aMoverStereotype.pLevel = stereotypeData.performanceLevel;
                am4aMoverStereotype.mass = (float)stereotypeData.payloadkg;
                am4aMoverStereotype.emgAcc = (float)stereotypeData.emergencyDeceleration;
                am4aMoverStereotype.px = (float)stereotypeData.payloadPositiveXmFromXBOTCenter;
                am4aMoverStereotype.nx = (float)stereotypeData.payloadNegativeXmFromXBOTCenter;
                am4aMoverStereotype.py = (float)stereotypeData.payloadPositiveYmFromXBOTCenter;
                am4aMoverStereotype.ny = (float)stereotypeData.payloadNegativeYmFromXBOTCenter;
                am4aMoverStereotype.cgx = (float)stereotypeData.payloadCGXm;
                am4aMoverStereotype.cgy = (float)stereotypeData.payloadCGYm;
                am4aMoverStereotype.cgz = (float)stereotypeData.payloadCGZm;

                return (PMCRTN)Am4a.DefineStereotype((int)moverType, stereotypeID, am4aMoverStereotype);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Defines the properties of a new Mover stereotype </summary>
        /// <param name="moverType">
        /// Xbot or Mover type
        /// DEFAULT = 0 
        /// </param>
        /// <param name="stereotypeID">
        /// Identifier for a set of customized performance specifications.
        /// 0 - reserved for default configurations.
        /// </param>
        /// <param name="stereotypeData">
        /// Data collection for a mover stereotype
        /// </param>
        public PMCRTN DefineMoverStereotype(XBOTTYPE moverType, int stereotypeID, MoverStereotypeData stereotypeData)
        {
            try
            {
                AM4AMoverStereotype am4aMoverStereotype = new AM4AMoverStereotype();

                am4aMoverStereotype.pLevel = stereotypeData.performanceLevel;
                am4aMoverStereotype.mass = (float)stereotypeData.payloadkg;
                am4aMoverStereotype.emgAcc = (float)stereotypeData.emergencyDeceleration;
                am4aMoverStereotype.px = (float)stereotypeData.payloadPositiveXmFromXBOTCenter;
                am4aMoverStereotype.nx = (float)stereotypeData.payloadNegativeXmFromXBOTCenter;
                am4aMoverStereotype.py = (float)stereotypeData.payloadPositiveYmFromXBOTCenter;
                am4aMoverStereotype.ny = (float)stereotypeData.payloadNegativeYmFromXBOTCenter;
                am4aMoverStereotype.cgx = (float)stereotypeData.payloadCGXm;
                am4aMoverStereotype.cgy = (float)stereotypeData.payloadCGYm;
                am4aMoverStereotype.cgz = (float)stereotypeData.payloadCGZm;

                return (PMCRTN)Am4a.DefineStereotype((int)moverType, stereotypeID, am4aMoverStereotype);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Reads a defined mover stereotype </summary>
        /// <param name="moverType">
        /// Xbot or Mover type to be defined (note: combined densely with XbotType inside the PMC)
        /// </param>
        /// <param name="stereotypeID">
        /// identifier of a set of customized performance specifications
        /// </param>
        /// <returns>PmcRtn</returns>
        [Obsolete("MOVERTYPE enum is obsolete, please use XBOTTYPE instead.")]
        public MoverStereotypeDefinitionReturn ReadMoverStereotypeDefinition(MOVERTYPE moverType, int stereotypeID)
        {
            MoverStereotypeDefinitionReturn returnObject = new MoverStereotypeDefinitionReturn
            {
                StereotypeData = new MoverStereotypeData() 
            };

            try
            {
                AM4AMoverStereotype amoverStereotype;
                
                returnObject.PmcRtn = (PMCRTN)Am4a.ReadStereotype((int)moverType, stereotypeID, out amoverStereotype);

                returnObject.StereotypeData.performanceLevel = amoverStereotype.pLevel;
                returnObject.StereotypeData.payloadkg = amoverStereotype.mass;
                returnObject.StereotypeData.emergencyDeceleration = amoverStereotype.emgAcc;
                returnObject.StereotypeData.payloadPositiveXmFromXBOTCenter = amoverStereotype.px;
                returnObject.StereotypeData.payloadNegativeXmFromXBOTCenter = amoverStereotype.nx;
                returnObject.StereotypeData.payloadPositiveYmFromXBOTCenter = amoverStereotype.py;
                returnObject.StereotypeData.payloadNegativeYmFromXBOTCenter = amoverStereotype.ny;
                returnObject.StereotypeData.payloadCGXm = amoverStereotype.cgx;
                returnObject.StereotypeData.payloadCGYm = amoverStereotype.cgy;
                returnObject.StereotypeData.payloadCGZm = amoverStereotype.cgz;

                return returnObject;
            }
            catch (Exception ex)
            {
                returnObject.PmcRtn = PMCRTN.EXCEPTION;
                
                return returnObject;
            }
        }

        /// <summary>Reads a defined mover stereotype </summary>
        /// <param name="moverType">
        /// Xbot or Mover type to be defined (note: combined densely with XbotType inside the PMC)
        /// </param>
        /// <param name="stereotypeID">
        /// identifier of a set of customized performance specifications
        /// </param>
        /// <returns>PmcRtn</returns>
        public MoverStereotypeDefinitionReturn ReadMoverStereotypeDefinition(XBOTTYPE moverType, int stereotypeID)
        {
            MoverStereotypeDefinitionReturn returnObject = new MoverStereotypeDefinitionReturn
            {
                StereotypeData = new MoverStereotypeData() 
            };

            try
            {
                AM4AMoverStereotype amoverStereotype;
                
                returnObject.PmcRtn = (PMCRTN)Am4a.ReadStereotype((int)moverType, stereotypeID, out amoverStereotype);

                returnObject.StereotypeData.performanceLevel = amoverStereotype.pLevel;
                returnObject.StereotypeData.payloadkg = amoverStereotype.mass;
                returnObject.StereotypeData.emergencyDeceleration = amoverStereotype.emgAcc;
                returnObject.StereotypeData.payloadPositiveXmFromXBOTCenter = amoverStereotype.px;
                returnObject.StereotypeData.payloadNegativeXmFromXBOTCenter = amoverStereotype.nx;
                returnObject.StereotypeData.payloadPositiveYmFromXBOTCenter = amoverStereotype.py;
                returnObject.StereotypeData.payloadNegativeYmFromXBOTCenter = amoverStereotype.ny;
                returnObject.StereotypeData.payloadCGXm = amoverStereotype.cgx;
                returnObject.StereotypeData.payloadCGYm = amoverStereotype.cgy;
                returnObject.StereotypeData.payloadCGZm = amoverStereotype.cgz;

                return returnObject;
            }
            catch (Exception ex)
            {
                returnObject.PmcRtn = PMCRTN.EXCEPTION;
                
                return returnObject;
            }
        }

        /// <summary>Assigns a stereotype to a mover's specific instance</summary>
        /// <param name="moverID">
        /// mover/xbot instance id
        /// </param>
        /// <param name="stereotypeID">
        /// identifier of a set of customized performance specifications
        /// </param>
        public PMCRTN AssignStereotypeToMover(int moverID, int stereotypeID, ASSIGNSTEREOTYPEOPTION option = ASSIGNSTEREOTYPEOPTION.IMMEDIATE)
        {
            try
            {
                return (PMCRTN)Am4a.AssignStereotype2Xbot(moverID, stereotypeID, option == ASSIGNSTEREOTYPEOPTION.SENDTOBUFFER);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Adds the valid range of a boundary to a Mover stereotype </summary>
        /// <param name="moverType">
        /// Xbot or Mover type to be defined (note: combined densely with XbotType inside the PMC)
        /// </param>
        /// <param name="stereotypeID">
        /// identifier of a set of customized performance specifications
        /// </param>
        /// <param name="boundaryData">
        /// data of a stereotype
        /// </param>
        public PMCRTN AddStereotypeBoundary(XBOTTYPE moverType, int stereotypeID, StereotypeBoundaryData boundaryData)
        {
            try
            {
                AM4AStereotypeBoundaryData stBdary = new AM4AStereotypeBoundaryData();

                stBdary.maxX = (float)boundaryData.payloadBoundaryMaximumX;
                stBdary.minX = (float)boundaryData.payloadBoundaryMinimumX;
                stBdary.maxY = (float)boundaryData.payloadBoundaryMaximumY;
                stBdary.minY = (float)boundaryData.payloadBoundaryMinimumY;
                stBdary.maxZ = (float)boundaryData.payloadBoundaryMaximumZ;
                stBdary.minZ = (float)boundaryData.payloadBoundaryMinimumZ;

                return (PMCRTN)Am4a.AddStereotypeBoundary((int)moverType, stereotypeID, stBdary);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Deletes all boundaries of a mover stereotype</summary>
        /// <param name="moverType">
        /// Xbot or Mover type to be defined (note: combined densely with XbotType inside the PMC)
        /// </param>
        /// <param name="stereotypeID">
        /// identifier of a set of customized performance specifications
        /// </param>
        public PMCRTN DeleteStereotypeBoundaries(XBOTTYPE moverType, int stereotypeID)
        {
            try
            {
                return (PMCRTN)Am4a.DeleteStereotypeBoundaries((int)moverType, stereotypeID);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Reads boundaries of a Mover stereotype </summary>
        /// <param name="moverType">
        /// Xbot or Mover type to be defined (note: combined densely with XbotType inside the PMC)
        /// </param>
        /// <param name="stereotypeID">
        /// identifier of a set of customized performance specifications
        /// </param>
        public MoverStereotypeBoundaryReturn ReadStereotypeBoundaries(XBOTTYPE moverType, int stereotypeID)
        {
            MoverStereotypeBoundaryReturn returnObj = new MoverStereotypeBoundaryReturn();
            try
            {
                AM4AReadStereotypeBoundaries readStereotypeBoundaries;
                returnObj.PmcRtn = (PMCRTN)Am4a.ReadStereotypeBoundaries((int)moverType, stereotypeID, out readStereotypeBoundaries);
                returnObj.NumberOfBoundaries = readStereotypeBoundaries.boundaryNum;

                returnObj.StereotypeData = new StereotypeBoundaryData[returnObj.NumberOfBoundaries];

                for(int i = 0; i < returnObj.NumberOfBoundaries; i++)
                {
                    returnObj.StereotypeData[i].payloadBoundaryMaximumX = readStereotypeBoundaries.parameters[i].maxX;
                    returnObj.StereotypeData[i].payloadBoundaryMinimumX = readStereotypeBoundaries.parameters[i].minX;
                    returnObj.StereotypeData[i].payloadBoundaryMaximumY = readStereotypeBoundaries.parameters[i].maxY;
                    returnObj.StereotypeData[i].payloadBoundaryMinimumY = readStereotypeBoundaries.parameters[i].minY;
                    returnObj.StereotypeData[i].payloadBoundaryMaximumZ = readStereotypeBoundaries.parameters[i].maxZ;
                    returnObj.StereotypeData[i].payloadBoundaryMinimumZ = readStereotypeBoundaries.parameters[i].minZ;
                }

                return returnObj;
            }
            catch (Exception ex)
            {
                returnObj.PmcRtn = PMCRTN.EXCEPTION;
                return returnObj;
            }
        }

        /// <summary>Creates, deletes, activates, or deactivates an auto load zone, into which autoloading XBOTs drive along with their payloads</summary>
        /// <param name="zoneOp">
        /// Zone operation to be performed 
        /// DEFAULT = 0
        /// </param>
        /// <param name="zoneID">
        /// Identifier for the auto load zone
        /// </param>
        /// <param name="zoneDefinition">
        /// Parameters including the starting XYZ position in absolute coordinate, the width and length of the auto load zone
        /// </param>
        public PMCRTN AutoLoadingZoneControl(ALZONEOPERATION zoneOp, int zoneID, AutoLoadZoneDefinition zoneDefinition)
        {
            try
            {
                AM4AAutoLoadingZoneParams autoLoadZParams = new AM4AAutoLoadingZoneParams();
                switch (zoneOp)
                {
                    case ALZONEOPERATION.CREATE_AUTOLOAD_ZONE:
                        autoLoadZParams.ZCenter.x = zoneDefinition.BoundaryCenterXm;
                        autoLoadZParams.ZCenter.y = zoneDefinition.BoundaryCenterYm;
                        autoLoadZParams.ZLength = (float)zoneDefinition.ZoneLengthm;
                        autoLoadZParams.ZWidth = (float)zoneDefinition.ZoneWidthm;
                        autoLoadZParams.macc = (float) zoneDefinition.MaxAccel;
                        autoLoadZParams.mvel = (float) zoneDefinition.MaxSpeed;
                        autoLoadZParams.maxSizeX = (float) zoneDefinition.MaxXbotXSizem;
                        autoLoadZParams.maxSizeY = (float) zoneDefinition.MaxXbotYSizem;
                        autoLoadZParams.ZMode = (int) zoneDefinition.ZoneType;
                        autoLoadZParams.ULMode = (int) zoneDefinition.UnloadingMode;
                        autoLoadZParams.mHeight = (float) zoneDefinition.MaxHeightm;
                        autoLoadZParams.LoadDirection = (short) (int) zoneDefinition.Direction;
                        autoLoadZParams.moverType = (short) (int) zoneDefinition.LoadingXbotType;
                        return (PMCRTN) Am4a.CreateAutoLoadingZone(zoneID, autoLoadZParams);
                    case ALZONEOPERATION.DELETE_AUTOLOAD_ZONE:
                        return (PMCRTN) Am4a.DeleteAutoLoadingZone(zoneID);
                    case ALZONEOPERATION.ACTIVATE_AUTOLOAD_ZONE:
                        return (PMCRTN) Am4a.ActivateAutoLoadingZone(zoneID, 0, 0);
                    case ALZONEOPERATION.DEACTIVATE_AUTOLOAD_ZONE:
                        return (PMCRTN) Am4a.DeactivateAutoLoadingZone(zoneID);
                    default:
                        return PMCRTN.EXCEPTION;
                }
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }
        
        /// <summary>
        /// Overwrite definition of an Autoload Zone 
        /// </summary>
        /// <param name="zoneID">
        /// Identifier for the auto load zone
        /// </param>
        /// <param name="nextXbotID">
        /// ID of the next Xbot that will be loaded
        /// </param>
        /// <param name="nextXbotOrientation">
        /// Orientation of the Auto Load Zone
        /// </param>
        public PMCRTN AutoLoadingZoneActivate(int zoneID, int nextXbotID = 0,int nextXbotOrientation =0)
        {
            return (PMCRTN)Am4a.ActivateAutoLoadingZone(zoneID, nextXbotID, nextXbotOrientation);
        }
        

        /// <summary>Unloads Xbot when it is in an autounload zone </summary>
        /// <param name="xbotID">
        /// The identifier for the Xbot to run the command
        /// </param>
        /// <param name="autoUnloadZoneID">
        /// identifier of an auto load zone
        /// </param>
        public PMCRTN AutoUnloadXBot(int xbotID, int autoUnloadZoneID)
        {
            try
            {
                return (PMCRTN) Am4a.SendXbotToAutoLZone(xbotID, autoUnloadZoneID);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Check autoloadded Xbot has exited the unloading zone after unloading.</summary>
        /// <param name="autoLoadingZoneID">
        /// The identifier for the autoloadding zone
        /// </param>
        /// <param name="nextXbotID">
        /// ID of the next Xbot that will be loaded
        /// </param>
        /// <param name="nextXbotOrientation">
        /// Orientation of the Auto Load Zone
        /// </param>
        public PMCRTN SetAutoLoadingZoneEmpty(int autoLoadingZoneID, int nextXbotID =0, int nextXbotOrientation =0)
        {
            try
            {
                return (PMCRTN)Am4a.ReleaseAutoLZoneExit(autoLoadingZoneID,nextXbotID,nextXbotOrientation);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Get the autoload zone status (include xbot id, ready status)</summary>
        /// <param name="autoLoadingZoneID">
        /// The identifier for the autoloadding zone
        /// </param>
        public AutoLoadZoneStatusReturn GetAutoLoadingZoneStatus(int autoLoadingZoneID)
        {
            try
            {
                AutoLoadZoneStatusReturn returnObj = new AutoLoadZoneStatusReturn();
                AM4AAutoLoadingZoneStatus alzStatus;
                returnObj.PmcRtn = (PMCRTN)Am4a.GetAutoLZoneStatus(autoLoadingZoneID, out alzStatus);
                returnObj.alZoneStatus = new AutoLoadZoneStatus();

                if (returnObj.PmcRtn == PMCRTN.ALLOK)
                {
                    if (alzStatus.eSta == 1)
                        returnObj.alZoneStatus.ReadyForNextXBot = true;
                    else
                        returnObj.alZoneStatus.ReadyForNextXBot = false;

                    returnObj.alZoneStatus.LoadedXBotID = alzStatus.xbotID;
                    returnObj.alZoneStatus.UnloadingEntryXposm = alzStatus.EntryX;
                    returnObj.alZoneStatus.UnloadingEntryYposm = alzStatus.EntryY;
                    returnObj.alZoneStatus.ZoneState = (ALZONESTATE) alzStatus.state;
                    returnObj.alZoneStatus.XBotCount = alzStatus.nXbots;
                }

                return returnObj;
            }
            catch (Exception ex)
            {
                AutoLoadZoneStatusReturn returnObj = new AutoLoadZoneStatusReturn();
                returnObj.PmcRtn = PMCRTN.EXCEPTION;
                returnObj.alZoneStatus = new AutoLoadZoneStatus();
                return returnObj;
            }
        }

        /// <summary>
        /// Retrieves all xbots in an accident state from the PMC
        /// </summary>
        /// <returns>XBotIDs instance with xbotIDs and count</returns>
        public XBotIDs GetAllAccidentXbots()
        {
            XBotIDs outratso = default(XBotIDs);
            try
            {
                outratso.PmcRtn = (PMCRTN)Am4a.GetAllAccidentXbots(out outratso.XBotCount, out outratso.XBotIDsArray);
                return outratso;
            }
            catch (Exception ex)
            {
                outratso.PmcRtn = PMCRTN.EXCEPTION;
                return outratso;
            }
        }

        /// <summary>Recover from fail state and resume or cancel previous motion </summary>
        /// <param name="xbotID">
        /// The identifier for the Xbot to run the command
        /// </param>
        /// <param name="mode">
        /// With / Without Regeneration
        /// DEFAULT = 0
        /// </param>
        /// <param name="option">
        /// Recovers the xbot from an accident with an option to only resume shortaxis (applicable only to cts220/ctl350 - from firmware v314)-for other Xbots, simply resume motion
        /// DEFAULT = 0 - Default Resume Recovery
        /// </param>
        public PMCRTN RecoverAccidentXbot(int xbotID, RECOVERXBOTMODE mode = RECOVERXBOTMODE.RESUME, RECOVERXBOTOPTIONS option = RECOVERXBOTOPTIONS.DEFAULT)
        {
            try
            {
                return (PMCRTN)Am4a.RecoverAccidentXbot(xbotID, (int)mode, option == RECOVERXBOTOPTIONS.RESUME_PREV_SHORT_AXES); 
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Starts GCODE operation</summary>
        /// <param name="cmdLabel">
        /// indicate commad label, not used
        /// </param>
        /// <param name="xbotID">
        /// Xbot ID
        /// </param>
        /// <param name="gCodeID">
        /// identifier of a gcode file which has been saved in a PMC
        /// </param>
        public PMCRTN RunGCode(ushort cmdLabel, int xbotID, int gCodeID)
        {
            try
            {
                return (PMCRTN)Am4a.RunGCodeMotion(cmdLabel, 0, gCodeID, xbotID);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Creates a sensor fail on a specific Xbot</summary>
        /// <param name="xbotID">
        /// The identifier for the Xbot to run the command
        /// </param>
        /// <param name="errType">
        /// Shaft and floater type, gap or center, and tangential or radial
        /// DEFAULT = 0
        /// </param>
        public PMCRTN CreateXbotTrackingFailure(int xbotID, TRACKINGFAILURETYPE errType)
        {
            try
            {
                return (PMCRTN)Am4a.InjectTrackErr2Xbot(xbotID, (int)errType, 5);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Removes a mover from the PMC.</summary>
        /// <param name="xbotID">
        /// The identifier for the Xbot to run the command
        /// </param>
        public PMCRTN RemoveFailureXbot(int xbotID)
        {
            try
            {
                return (PMCRTN)Tm4a.RemoveAccidentXbot(xbotID);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Rotational P2P command</summary>
        /// <param name="cmdLabel">
        /// indicate commad label, not used
        /// </param>
        /// <param name="xbotID">
        /// The identifier for the Xbot to run the command
        /// </param>
        /// <param name="mode">
        /// rotation direction: CW or CCW
        /// DEFAULT = 0
        /// </param>
        /// <param name="targetRz">
        /// unit: rad
        /// </param>
        /// <param name="targetRzVel">
        /// unit: rad/s
        /// </param>
        /// <param name="targetRzAcc">
        /// unit: rad/s^2
        /// </param>
        /// <param name="positionMode">
        /// ABSOLUTE (Changes set point to new value): Aboves is the final angle, the Xbot will directly execute whatever user requests
        /// RELATIVE (Changes set point to new value + current angle in [rad]): This Xbot will rotate the final angle +current angle
        /// DEFAULT = 0
        /// </param>
        public MotionRtn RotaryMotionP2P(int cmdLabel, int xbotID, ROTATIONMODE mode, double targetRz, double targetRzVel,
            double targetRzAcc, POSITIONMODE positionMode = POSITIONMODE.ABSOLUTE)
        {
            MotionRtn ret = new MotionRtn();
            try
            {
                ret.PmcRtn = (PMCRTN)Am4a.RotaryMotionP2P(cmdLabel, 0, xbotID, (int)mode, (float)targetRzVel, 
                    (float)targetRzAcc, (float)targetRz, 0, out ret.TravelTimeSecs, (int)positionMode);
                return ret;
            }
            catch (Exception ex)
            {
                ret.PmcRtn = PMCRTN.EXCEPTION;
                return ret;
            }
        }

        /// <summary>Rotational motion that rotates the Mover after a certain amount of time [indefinitely if time not specified, only accessible by sending another rotational motion command. Care should be taken to avoid potential safety issues.] </summary>
        /// <param name="cmdLabel">
        /// indicate commad label, not used
        /// </param>
        /// <param name="xbotID">
        /// The identifier for the Xbot to run the command
        /// </param>
        /// <param name="targetRzVel">
        /// unit: rad/s
        /// </param>
        /// <param name="targetRzAcc">
        /// unit: rad/s^2
        /// </param>
        /// <param name="targetFinalRz">
        /// sets the final speed if the Xbot has not reached target speed by the end of the timeS
        /// </param>
        /// <param name="timeS">
        /// unit: s (indicates AM4 will timed spin the Xbot for [timeS] seconds with target Vel [targetRzVel] and acceleration [targetRzAcc]
        /// </param>
        public MotionRtn RotaryMotionTimedSpin(int cmdLabel, int xbotID, double targetFinalRz, double targetRzVel, double targetRzAcc, double timeS)
        {
            MotionRtn ret = new MotionRtn();
            try
            {
                ret.PmcRtn = (PMCRTN)Am4a.RotaryMotionSpin(cmdLabel, 0, xbotID, (float)targetRzVel, (float)targetRzAcc,
                    (float)timeS, (float)targetFinalRz, 0, out ret.TravelTimeSecs);
                return ret;
            }
            catch (Exception ex)
            {
                ret.PmcRtn = PMCRTN.EXCEPTION;
                return ret;
            }
        }

        /// <summary>Sets the jerk limit on a specific Xbot and Axis. </summary>
        /// <param name="xbotID">
        /// The identifier for the Xbot to run the command
        /// </param>
        /// <param name="axis">
        /// Axis in which the jerk limit resides
        /// DEFAULT = 0
        /// </param>
        /// <param name="jerkLim">
        /// Corresponding limit value
        /// </param>
        public PMCRTN SetJerkLimit(int xbotID, JERKLIMAXIS axis, double jerkLim)
        {
            try
            {
                return (PMCRTN)Am4a.SetXbotJerkLimit(xbotID, (int)axis, (float)jerkLim);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Sets the position of a virtual Xbot every 10ms (Note: PMC will automatically reload the position if the time interval exceeds 15ms)</summary>
        /// <param name="vXbotID">
        /// The identifier for the virtual Xbot to run the command
        /// For AM4 version 0.0.1 this value can be 0 or between 200 and 255.
        /// 0 - this is a universal virtual Xbot ID
        /// </param>
        /// <param name="positionSI">
        /// Position to be set on the virtual Xbot (ignored if less than 0)
        /// </param>
        public PMCRTN SetVirtualXbotPosition(int vXbotID, SixDOFInfo positionSI)
        {
            try
            {
                float[] postempoarray = new float[6] { (float) positionSI.X, (float) positionSI.Y, (float) positionSI.Z, (float) positionSI.Rx, (float) positionSI.Ry, (float) positionSI.Rz, };
                return (PMCRTN) Am4a.VirtualXbotCtrl(0, vXbotID, postempoarray);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>This function adds or subtracts xy plane velocity speed of a specific Xbot</summary>
        /// <param name="XbotID">
        /// The identifier for the Xbot to run the command
        /// For AM4 version 0.0.1 this value can be 1-250
        /// </param>
        /// <param name="XSpeed">
        /// Adds or subtracts the SI speed of the XBOT in the X axis
        /// </param>
        /// <param name="YSpeed">
        /// Adds or subtracts the SI speed of the XBOT in the Y axis
        /// </param>
        /// <param name="operation">
        /// Adds or Subtracts Jogging command (Set/Add/Subtract)
        /// </param>
        public PMCRTN LongAxisJoggingControl(int XbotID, double XSpeed, double YSpeed, JOGGINGOPERATION operation)
        {
            try
            {
                double targetSpeedSI = Math.Sqrt(Math.Pow(XSpeed, 2) + Math.Pow(YSpeed, 2));
                double targetAngleRad = Math.Atan2(YSpeed, XSpeed);

                var err = (PMCRTN)Am4a.JoggingControl(1, XbotID, (int)JOGGINGAXIS.LONG_X_Y, (int)operation, targetAngleRad,
                    targetSpeedSI, new int[7], 0f);

                return err;
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>This function adds or subtracts speed of a short axis (Z, RX, RY, RZ) of a specific Xbot</summary>
        /// <param name="XbotID">
        /// The identifier for the Xbot to run the command
        /// From AM4 v1.1.3 this value can be 1-250
        /// </param>
        /// <param name="Axis">
        /// Short Axis: Z, Rx, Ry, or Rz
        /// From AM4 v1.1.3 this value can be 0,1,3-5
        /// </param>
        /// <param name="Speed">
        /// Adds or Subtracts the SI Speed
        /// </param>
        /// <param name="operation">
        /// Adds or Subtracts Jogging command (Set/Add/Subtract)
        /// </param>
        public PMCRTN ShortAxisJoggingControl(int XbotID, SHORTAXIS Axis, double Speed, JOGGINGOPERATION operation)
        {
            try
            {
                var err = (PMCRTN)Am4a.JoggingShortAxis(1, XbotID, (int)Axis, (int)operation, Speed);
                return err;
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// Writes the designated parts sequentially to a fleet of Xbots (Parts of the same amount as Xbots need to be dispatched to the System App or PMC for each execution)
        /// </summary>
        /// <param name="xbotIDs">The array of one or more Xbot IDs designated to complete their respective workload.</param>
        /// <param name="partIDs">Array of the respective PartIDs (that coincide with the array Xbot IDs - Example =>Xbot 2 would process Part 4)</param>
        public PMCRTN LoadPartsToXbots(int[] xbotIDs, int[] partIDs)
        {
            try
            {
                return (PMCRTN)Am4a.LoadPartsToXbots(xbotIDs.Length, xbotIDs, partIDs);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Injects noise in force mode on axes of a MAGLEV</summary>
        /// <param name="xbotID">
        /// The identifier for the Xbot to run the command
        /// </param>
        /// <param name="operation">
        /// operation option
        /// </param>
        /// <param name="noiseDefinitions">
        /// Noise params, amplitude, frequency, phase and duration of noise
        /// </param>
        /// <param name="mode">
        /// indicates whether the PMC will use the current force or 0 as a base for noise injection
        /// DEFAULT = 0
        /// </param>
        public PMCRTN InjectNoiseToXbot(int xbotID, NOISEOPERATION operation, NoiseDefinition[] noiseDefinitions,  INJECTNOISEMODE mode = INJECTNOISEMODE.FORCE)
        {
            try
            {
                var axisCount = noiseDefinitions.Length;
                AM4ANoiseParams[] tmpnoiseparams = new AM4ANoiseParams[axisCount];

                if (operation == NOISEOPERATION.NOISE_ON)
                {
                    for (int i = 0; i < axisCount; i++)
                    {
                        tmpnoiseparams[i].axisID = (int)noiseDefinitions[i].AxisID;
                        tmpnoiseparams[i].amp = (float)noiseDefinitions[i].MagnitudeForce;     //magnitude now defined in Force
                        tmpnoiseparams[i].freq = (float)noiseDefinitions[i].FrequencyHz;
                        tmpnoiseparams[i].phase = (float)noiseDefinitions[i].PhaseRadians;
                        tmpnoiseparams[i].duration = (float)noiseDefinitions[i].DurationSec;
                    }  
                }
                
                return (PMCRTN)Am4a.InjectNoise2Xbot(xbotID, (int)operation, axisCount,  tmpnoiseparams,(int)mode);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }
        
        /// <summary>Injects noise with delay in force mode on an axis of a MAGLEV</summary>
        /// <param name="xbotID">
        /// The identifier for the Xbot to run the command
        /// </param>
        /// <param name="operation">
        /// operation option
        /// </param>
        /// <param name="noiseWithDelayDefinitions">
        /// Noise params, amplitude, frequency, phase, duration and delay of noise
        /// </param>
        /// <param name="mode">
        /// indicates whether the PMC will use the current force or 0 as a base for noise injection
        /// DEFAULT = 0
        /// </param>
        public PMCRTN InjectNoiseWithDelayToXbot(int xbotID, NOISEOPERATION operation, NoiseWithDelayDefinition[] noiseWithDelayDefinitions,  INJECTNOISEMODE mode = INJECTNOISEMODE.FORCE)
        {
            try
            {
                var axisCount = noiseWithDelayDefinitions.Length;
                AM4ANoiseParams[] tmpnoiseparams = new AM4ANoiseParams[axisCount];

                if (operation == NOISEOPERATION.NOISE_ON)
                {
                    for (int i = 0; i < axisCount; i++)
                    {
                        tmpnoiseparams[i].axisID = (int)noiseWithDelayDefinitions[i].AxisID;
                        tmpnoiseparams[i].amp = (float)noiseWithDelayDefinitions[i].MagnitudeForce;     //magnitude now defined in Force
                        tmpnoiseparams[i].freq = (float)noiseWithDelayDefinitions[i].FrequencyHz;
                        tmpnoiseparams[i].phase = (float)noiseWithDelayDefinitions[i].PhaseRadians;
                        tmpnoiseparams[i].duration = (float)noiseWithDelayDefinitions[i].DurationSec;
                        tmpnoiseparams[i].delay = (float)noiseWithDelayDefinitions[i].delaySec;
                    }  
                }
                
                return (PMCRTN)Am4a.InjectDelayNoise2Xbot(xbotID, (int)operation, axisCount,  tmpnoiseparams,(int)mode);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>Scans X-bot IDs within a specified zone. </summary>
        /// <param name="zoneID">
        /// Zone ID to specify the working zone for X-bot ID scanning program
        /// DEFAULT = 0
        /// </param>
        public PMCRTN AutoScanXID(int zoneID = 0)
        {
            try
            {
                return (PMCRTN)Tm4a.StartXIDAutoScan(zoneID);
            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// (Manual XID assignment) Get the reference scan location x and y for floater with a given XbotID.
        /// </summary>
        /// <param name="xbotID"> The identifier for the Xbot to run the command</param>
        /// <param name="orientation"> Defines whether the XBOT is oriented North or South </param>
        public GetXIDScanLocationRtn GetXIDScanLocation(int xbotID, XBOTORIENTATION orientation)
        {
            try
            {
                var err = (PMCRTN) Tm4a.GetXIDScanLoc(xbotID, (int)orientation, out double Xpos, out double Ypos);
                var returnObject = new GetXIDScanLocationRtn();
                returnObject.PmcRtn = err;
                returnObject.XPos = Xpos;
                returnObject.YPos = Ypos;

                return returnObject;

            }
            catch (Exception ex)
            {
                return new GetXIDScanLocationRtn {PmcRtn = PMCRTN.EXCEPTION};
            }
        }
        
        /// <summary>
        /// (Manual XID assignment) Commands the PMC to scan the according to the orientation
        /// </summary>
        /// <param name="xbotID"> The identifier for the Xbot to run the command</param>
        /// <param name="orientation"> Defines whether the XBOT is oriented North or South </param>
        public PMCRTN ManualXIDScan(int xbotID, XBOTORIENTATION orientation)
        {
            try
            {
                return (PMCRTN) Tm4a.ScanXIDManual(xbotID, (int)orientation);

            }
            catch (Exception ex)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// Get all XBOT IDs along with their scan status.
        /// </summary>
        public GetAllXBotScanStatusRtn GetAllXBotScanStatus()
        {
            try
            {
                var errVal = (PMCRTN) Tm4a.GetAllXbotScanStatus(out bool[] isScanned, out int[] xbotID);
                var xBotScanStatusList = new List<XBotScanStatus>();
                
                for (int i = 0; i < xbotID.Length; i++)
                {
                    var item = new XBotScanStatus()
                    {
                        XBotID = xbotID[i],
                        IsScanned = isScanned[i]
                    };
                    
                    xBotScanStatusList.Add(item);
                }
                
                var getAllXBotScanStatusReturn = new GetAllXBotScanStatusRtn()
                {
                    PmcRtn = errVal, 
                    ScanStatuses = xBotScanStatusList
                };
                
                return getAllXBotScanStatusReturn;
            } catch (Exception ex) {
                return new GetAllXBotScanStatusRtn() {PmcRtn = PMCRTN.EXCEPTION};               
            }
        }
    }
}
