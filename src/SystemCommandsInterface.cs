using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.InteropServices;


using FlowControlME.Common;

namespace IXTELIX
{
    [ComVisible(true)]
    public enum ARCDIRECTION
    {
        CLOCKWISE,
        COUNTERCLOCKWISE
    }

    [ComVisible(true)]
    public enum ARCMODE
    {
        TARGETRADIUS,
        CENTERANGLE
    }

    [ComVisible(true)]
    public enum ARCTYPE
    {
        MINORARC,
        MAJORARC
    }


    public enum AREASELECTION { BOTTOM_LEFT=0, TOP_LEFT, TOP_RIGHT, BOTTOM_RIGHT };
    //status according to setting in HW XBOT.h

    public enum ASSIGNSTEREOTYPEOPTION
    {
        IMMEDIATE = 0,
        SENDTOBUFFER
    };

    [ComVisible(true)]
    public enum ASYNCOPTIONS
    {   //async move
        MOVEALL,
        MOVEALL_UNLABELED,
    }

    [ComVisible(true)]
    public enum AUTOLOADINGXBOTTYPE { DEFAULT = 0x0, M306 = 0x1, M308X = 0x3, M308Y = 0x4, M309X = 0x5, M309Y = 0x6, M310 = 0x7, M311X = 0x9, M311Y = 0xA, M312 = 0xD, M313 = 0xF,
             M315X = 0x11, M315Y = 0x12, M317 = 0x13, M318 = 0x15, M325 = 0x17, M409 = 0x1, M411X = 0x03, M411Y = 0x04, M412X = 0x05, M412Y = 0x06, M413 = 0x07, M416 = 0x0D, M418 = 0x0F,M420X = 0x11, M420Y = 0x12, M422 = 0x13, M424 = 0x15, M433 = 0x17};

    [Serializable]
    [ComVisible(true)]
    public enum AXISNAMES { NoAxis_0 = 0, 
            X_1, Y_2, Z_3,
            RX_4, RY_5, RZ_6  
        };

    [ComVisible(true)]
    public struct AllXBotInfo{
        public PMCRTN PmcRtn;
        public List<XBotInfo> AllXbotInfoList;
    };

    

    public struct AutoLoadZoneDefinition
    {
        public double BoundaryCenterXm; 						/**< X position of zone boundaries center (m).*/
        public double BoundaryCenterYm;						/**< Y position of zone boundaries center (m)*/
        public double ZoneLengthm;						 	/**< Total zone length in X axis direction (m).*/
        public double ZoneWidthm;							/**< Total zone width in Y axis direction (m).*/
        public ALZONETYPE ZoneType;									/**< alZONE_Legacy or alZONE_Simple. */
        public ALZONEUNLOADMODE UnloadingMode;							/**< alZONE_Normal or alZONE_InactiveWatch. */
        public double MaxXbotXSizem;						/**< Maximum allowed size of X-bot in X-axis direction when inside zone (m).*/
        public double MaxXbotYSizem;						/**< Maximum allowed size of X-bot in Y-axis direction when inside zone (m).*/
        public double MaxSpeed;							/**< Maximum speed to enforce on X-bots inside zone (MPS).*/
        public double MaxAccel;							/**< Maximum acceleration to enforce on X-bots inside zone (MPS^2).*/
        public double MaxHeightm;						/**< Maximum height of X-bot above alZONE_Simple threshold when inside zone (m) (alZONE_Simple zones only).*/
        public ALZONEDIRECTION Direction;						/**< QCELL_DIR_LEFT, QCELL_DIR_RIGHT, QCELL_DIR_UP or QCELL_DIR_DOWN (according to zone type)*/
        public AUTOLOADINGXBOTTYPE LoadingXbotType;					/**< XBOT type for X-bots to be loaded on zone*/
    }

    public struct AutoLoadZoneStatus
    {
        public ALZONESTATE ZoneState;							/**< State of zone, see ::alZONESTATE for values.*/
        public int LoadedXBotID;						/**< lastly loaded X-bot ID or 0 if no X-bot was loaded yet (if ::XBOTIDTYPE was set to ::idGLOBAL) or 1-7 (if ::XBOTIDTYPE was set to ::idLOCAL).*/
        public bool ReadyForNextXBot;						/**< Indicates that a previously loaded X-bot has left the zone and another one can be loaded.*/
        public int XBotCount;							/**< Number of X-bots currently in task zone*/
        public double UnloadingEntryXposm;					/**< X position of the center of alZONE_InactiveWatch queue entry (m).*/
        public double UnloadingEntryYposm;					/**< Y position of the center of alZONE_InactiveWatch queue entry (m).*/
    };

    public struct AutoLoadZoneStatusReturn
    {
        public PMCRTN PmcRtn;
        public AutoLoadZoneStatus alZoneStatus;
    };

    [ComVisible(true)]
    public enum BORDERSTATUS
    {
        DISCONNECTED = 0,
        NOTREADY,
        READY
    }

    [ComVisible(true)]
    public struct BayConfig 
    {
        public int BayID;
        public double XPos;
        public double YPos;
    };
    

    [ComVisible(true)]
    public struct BayXbotId
    {
        public PMCRTN PmcRtn;
        public int BayId;
        public int XbotId;
        
    };

    //status according to setting in HW XBOT.h
    public enum COMPENSATIONTYPE
    {
        SENSING_COMP,		///< Sensing Compensation mode
        FORCE_COMP		    ///< Force compensation mode
    };
    
    
    [ComVisible(true)]
    public struct BorderNewXbotRtn
    {
        public PMCRTN PmcRtn;
        public int XBotCount;
        public int[] XBotIDs;
        public int[] BorderIDs;
    }

	[ComVisible(true)]
    public struct BorderStatusRtn
    {
        public PMCRTN PmcRtn;
        public BORDERSTATUS BorderStatus;
    }

	public enum CAMMODE
    {
		AutoStart,
		Cyclic,
		SingleStart
    }

	[ComVisible(true)]
    public enum CAMOPTIONS
    {
        STOP_CAM,
        START_CAM
    }

    public enum CAMRATCHETDIRECTION
    {
        BOTH_DIRECTIONS,
    }

	internal enum CLUSTERSEARCHMETHOD
	{
		BREADTH_FIRST = 0,
		LEFT_THEN_UP,
		UP_THEN_LEFT,
		RIGHT_THEN_DOWN,
		DOWN_THEN_RIGHT
	}

    internal enum DynamicMotionDirection
    {
        X = 0,
        Y
    }

    internal enum DynamicTestType
    {
        GENERAL = 0,
        CGXY,
        CGZ
    }

    //status according to setting in HW XBOT.h
    

	[ComVisible(true)]
    public enum FEEDBACKOPTION
    {
        POSITION = 0,
        FORCE,
        REFERENCE,
        TARGET = 0x5,
        REF_VELOCITY
    }

    public enum FENCEOPERATION
    {
        REMOVE_FENCE = 0,
        BUILD_FENCE
    }

	[ComVisible(true)] //XBOT.h 3603
    public enum FORCEMODEOPTION
    {
        ZFORCE = 0x1,
        XFORCE,
        YFORCE,
        XANDYFORCE,
        RZFORCE,
        RXFORCE,
        RYFORCE,
        XANDRZFORCE,
        YANDRZFORCE,
        RXRYANDZFORCE,
        XYANDRZFORCE
    }

    [ComVisible(true)]//XBOT.h 3616
    public enum FORCEMODETYPE
    {
        ABSOLUTE = 0,                   //valid for magnetic forces only
        RELATIVE,                       //valid for magnetic forces only
    } 

    public struct FlywayIDs
    {
        public PMCRTN PmcRtn;
        public int FlywayCount;
        public int[] FlywayIDsArray;
    }
                
    [ComVisible(true)]
    public struct FlywayPhysicalStatus
    {
        public PMCRTN PmcRtn;
        public float powerConsumptionW;
        public float cpuTempC;
        public float amplifierTempC;
        public float motorTempC;
    }

    [ComVisible(true)]
    public struct FlywaySerialNumberRtn
    {
        public PMCRTN PmcRtn;
        public uint SerialNumberLow;
        public uint SerialNumberHigh;
    }

    [ComVisible(true)]
    public struct ForceModeAxes
    {
        public bool X;
        public bool Y;
        public bool Z;
        public bool Rx;
        public bool Ry;
        public bool Rz;
    }

    [ComVisible(true)]
    public struct GCodeIDRtn
    {
        public PMCRTN PmcRtn;
        public int GCodeCount;
        public int[] GCodeIDs;
    }

    [ComVisible(true)]
    public struct GCodeRtn
    {
        public PMCRTN PmcRtn;
        public string GCodeText;
    }

	[ComVisible(true)]//XBOT.h 1089
    public enum GROUPBONDOPTIONS	//bond type
    {
        SIXDOF_DECOUPLED,
        SIXDOF_COUPLED
    }

    [ComVisible(true)]//XBOT.h 1334
    public enum GROUPOPTIONS
    {
        CREATEGROUP,
        DELETEGROUP,
        BONDGROUP,
        UNBONDGROUP,
        BLOCKMEMBERSBUFFER,
        RELEASEMEMBERSBUFFER,
        QUERYSTATUS
    }

    public struct GetAllXBotScanStatusRtn{
        public PMCRTN PmcRtn;
        public List<XBotScanStatus> ScanStatuses;
    };

    [ComVisible(true)]
    public struct GetPMCTimeRtn
    {
        public PMCRTN PmcRtn;
        public DateTime PmcTime;
    }

    public struct GetXIDScanLocationRtn
    {
        public PMCRTN PmcRtn;
        public double XPos;
        public double YPos;
    }

	public enum INJECTNOISEMODE
    {
        FORCE,
        POSITION
    }

    internal interface ISingleNetInfo
    {
        int PortNumber { get; set; }
        string IpAddress { get; set; }
    }

    [ComVisible(true)]
	public interface ISystemCommands
	{
        //connection used only by com API
        bool AutoSearchAndConnectToPMC();
        bool ConnectToSpecificPMC(string ipAddress);
		TriState CheckTCPConnection();
        void DisconnectFromPMC();
        
		//basic functions
		PMCRTN GainMastership();
		PMCRTN ReleaseMastership();
		TriState IsMaster();
		PMCSTATUS GetPMCStatus();
		TriState GetPMNetStatus();
		PMCRTN RebootPMC( int mode = 0 );
        
        //physical info
        FlywayPhysicalStatus GetFlywayPhysicalStatus( int flywayID  );
        
        //borders
        BorderNewXbotRtn GetNewXbotsFromBorder();
        BorderStatusRtn GetBorderStatus(int borderID);
        
        //G-Code
        GCodeIDRtn GetAllGCodeIDs();
        GCodeRtn ReadGCode(int gcodeID);
        PMCRTN SaveGCode(int gcodeID, String gcodeText);
        PMCRTN DeleteGCode(int gcodeID);

        //zones
        PMCRTN ZoneControl( 
            int zoneID, 
            ZONEOPERATION zoneOp );
        PMCRTN AddXBotsToZone(  
            int zoneID, 
            XBOTTYPE[] xbotTypes, 
            double[] xPositionM, 
            double[] yPositionM );
        PMCRTN RemoveXBotsFromZone(int zoneID);
        PMCRTN DefineZone(  
            int zoneID, 
            double minXM, 
            double minYM, 
            double maxXM, 
            double maxYM );
        PMCRTN DefineIntersectionZone(
            int zoneID,
            double minXM,
            double minYM,
            double maxXM,
            double maxYM,
            int maxNumberOfXBot);
        PMCRTN DefineZLimitedIntersectionZone(
            int zoneID,
            double minXM,
            double minYM,
            double maxXM,
            double maxYM,
            double zLimitM,
            int maxNumberOfXBot);
        PMCRTN OverrideZone(
            int zoneID,
            double velocityFactor,
            double accelFactor,
            ZONEOVERRIDEMODE mode = ZONEOVERRIDEMODE.RATIO );
	    PMCRTN ZoneFenceControl(
            int zoneID,
            FENCEOPERATION fenceOp);
        ZoneStatusReturn GetZoneStatus( 
            int zoneID );

        //configurtaion file
        PMCRTN SavePMCConfigXMLFile(
            String path );

        //service mode
        PMCRTN EnterServiceMode();
        PMCRTN ExitServiceMode();

        //sector commands
        PMCRTN SectorControl(
            int sectorID,
            SECTOROPERATION sectorOperation);
        PMCRTN SectorRecover( int sectorID );
        SectorStatusReturn GetSectorStatus( int sectorID );

        //External inputs around
        ReadExternalSignalRtn ReadExternalDigitalInput();
        PMCRTN WriteExternalDigitalOutput(bool signal);

        //Time
        GetPMCTimeRtn GetPMCTime();
        PMCRTN SetPMCTime(DateTime time);

        PMCRTN ResetXbotIDs();
        PMCRTN DeleteLogInfo(LOGTYPE logType);
        PMCRTN SaveDesignFileToPC(int designID, string filePath);

        PMCRTN SendXbotToStation(int cmdLabel, int xbotID, int stationID, int bayID = 0, bool waitForFreeBay = false);
        PMCRTN SendXbotToStation(int cmdLabel, int xbotID, int stationID, int bayID, double finalSpeedMetersPs, double maxSpeedMetersPs, double maxAccelerationMetersPs2, bool waitForFreeBay = false);

        //XBotID
        BayXbotId GetIdleXbotIdInBay(int stationID, int bayID);
        BayXbotId GetAnyXbotIdInBay(int stationID, int bayID);
        BayXbotId GetXbotIdInBay(int stationID, int bayID, XBOTSTATE[] filterStates);
        StationXbotIds GetIdleXbotIdsInStation(int stationID);
        StationXbotIds GetAnyXbotIdsInStation(int stationID);
        StationXbotIds GetXbotIdsInStation(int stationID, XBOTSTATE[] filterStates);
        AllStationXbotIds GetAnyXbotIdsInAllStations();
        AllStationXbotIds GetXbotIdsInAllStations(XBOTSTATE[] filterStates);
        TargetStation GetXbotTargetStation(int xbotID);
        PMCRTN AutodriveOntoRails(int[] xbotIDs);
        PMCRTN AutodriveOntoRails(int[] xbotIDs, double maxSpeed, double maxAccel);
        PMCRTN RecoverAccidentXbotToRail(int xbotID, float mvel, float macc);

        StationIDsRtn GetStationIDs();
        StationIDsMultiPMCRtn GetStationIDsMultiPMC();
        StationConfigRtn GetStationConfig(int stationID);
        XbotOnRailRtn CheckXbotOnRail(int xbotID);
        PMCRTN SetTrajectory(int trajectoryID, double timeInterval, TrajectoryAxesDefinition axesDefinition, string trajectory);
        PMCRTN SetGridTable(double xBottomLeft, double yBottomLeft, double xStep, double yStep, int xLen, int yLen, COMPENSATIONTYPE type, double[,,] data);

        HardwareErrorsRtn GetPMCErrorCode();
        FlywayIDs GetAllFailedFlyways();
        PMCRTN RecoverFailedFlyway(int flywayID);
        FlywaySerialNumberRtn GetFlywaySerialNumber(int flywayID);
    }
}
