/*
 * Declares the result, configuration and option types exchanged with the motion controller, and
 * the command interface through which callers connect, take mastership and manage zones, stations,
 * flyways and G-code programs. Most result structs pair a PMCRTN with the data a command returns,
 * so the status and its payload travel together in one value. Structs that hold arrays or lists
 * copy only the reference when assigned, and their default value leaves those members null. The
 * interface only declares members; all behaviour lives in its implementing class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace IXTELIX
{
	/// <summary>
	/// Gathers station state, type, flags and a bay count into one result; a default instance has
	/// every enum at 0 and every flag false.
	/// </summary>
	[ComVisible(true)]
	public struct AmslStationStatusRtn
	{
		public PMCRTN PmcRtn;
		public AMSLSTATIONSTATE StationState;
		public AMSLSTATIONTYPE StationType;
		public bool IsActive;
		public bool IsSkipped;
		public bool IsEmpty;
		public bool IsQueueFull;
		public bool IsOperationBusy;
		public int BayCount;
	}

	[ComVisible(true)]
	public struct AmslStationReadyRtn
	{
		public PMCRTN PmcRtn;
		public bool Claimed;
	}

	[ComVisible(true)]
	public struct AmslPartIDRtn
	{
		public PMCRTN PmcRtn;
		public int PartID;
	}

	[ComVisible(true)]
	public struct AmslInitStateRtn
	{
		public PMCRTN PmcRtn;
		public AMSLINITSTATE InitState;
	}

	[ComVisible(true)]
	public struct AmslTotalXbotCountRtn
	{
		public PMCRTN PmcRtn;
		public int XbotCount;
	}

	/// <summary>
	/// Carries the state and three of the flags of AmslStationStatusRtn, without the return code,
	/// type, IsActive, IsOperationBusy and BayCount.
	/// </summary>
	[ComVisible(true)]
	public struct AmslStationSnapshot
	{
		public AMSLSTATIONSTATE StationState;
		public bool IsEmpty;
		public bool IsSkipped;
		public bool IsQueueFull;
	}

	/// <summary>
	/// Every M4xx name reuses the value of an M3xx name (M409 and M306 are both 1, M433 and M325
	/// are both 23), while M311X and M311Y have no partner. A shared value is one value at runtime:
	/// a comparison cannot tell such a pair apart, Enum.ToString may print either name, and a
	/// switch that lists both names as cases does not compile.
	/// </summary>
	[ComVisible(true)]
	public enum AUTOLOADINGXBOTTYPE
	{
		DEFAULT = 0,
		M306 = 1,
		M308X = 3,
		M308Y = 4,
		M309X = 5,
		M309Y = 6,
		M310 = 7,
		M311X = 9,
		M311Y = 10,
		M312 = 13,
		M313 = 15,
		M315X = 17,
		M315Y = 18,
		M317 = 19,
		M318 = 21,
		M325 = 23,
		M409 = 1,
		M411X = 3,
		M411Y = 4,
		M412X = 5,
		M412Y = 6,
		M413 = 7,
		M416 = 13,
		M418 = 15,
		M420X = 17,
		M420Y = 18,
		M422 = 19,
		M424 = 21,
		M433 = 23
	}

	/// <summary>
	/// Describes a zone by a centre point plus length and width, unlike DefineZone, which takes
	/// minimum and maximum corner coordinates.
	/// </summary>
	public struct AutoLoadZoneDefinition
	{
		public double BoundaryCenterXm;
		public double BoundaryCenterYm;
		public double ZoneLengthm;
		public double ZoneWidthm;
		public ALZONETYPE ZoneType;
		public ALZONEUNLOADMODE UnloadingMode;
		public double MaxXbotXSizem;
		public double MaxXbotYSizem;
		public double MaxSpeed;
		public double MaxAccel;
		public double MaxHeightm;
		public ALZONEDIRECTION Direction;
		public AUTOLOADINGXBOTTYPE LoadingXbotType;
	}

	public struct AutoLoadZoneStatus
	{
		public ALZONESTATE ZoneState;
		public int LoadedXBotID;
		public bool ReadyForNextXBot;
		public int XBotCount;
		public double UnloadingEntryXposm;
		public double UnloadingEntryYposm;
	}

	public struct AutoLoadZoneStatusReturn
	{
		public PMCRTN PmcRtn;
		public AutoLoadZoneStatus alZoneStatus;
	}

	/// <summary>
	/// The list is a reference, so copies of this struct share one list, and a default instance
	/// holds null.
	/// </summary>
	[ComVisible(true)]
	public struct AllXBotInfo
	{
		public PMCRTN PmcRtn;
		public List<XBotInfo> AllXbotInfoList;
	}

	/// <summary>
	/// Structure to store all flyway IDs.
	/// </summary>
	public struct FlywayIDs
	{
		/// <summary>
		/// Return according to <see cref="PMCRTN"/>.
		/// </summary>
		public PMCRTN PmcRtn;

		/// <summary>
		/// The amount of flyways.
		/// </summary>
		public int FlywayCount;

		/// <summary>
		/// The ID of all flyways.
		/// </summary>
		public int[] FlywayIDsArray;
	}

	[ComVisible(true)]
	public struct BayConfig
	{
		public int BayID;
		public double XPos;
		public double YPos;
	}

	[ComVisible(true)]
	public struct BayXbotId
	{
		public PMCRTN PmcRtn;
		public int BayId;
		public int XbotId;
	}

	public struct GetXIDScanLocationRtn
	{
		public PMCRTN PmcRtn;
		public double XPos;
		public double YPos;
	}

	public struct GetAllXBotScanStatusRtn
	{
		public PMCRTN PmcRtn;
		public List<XBotScanStatus> ScanStatuses;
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
	public struct ExtendedMotionStatusRtn
	{
		public PMCRTN PmcRtn;
		public EXTENDEDMOTIONPROCEDURE Procedure;
		public EXTENDEDMOTIONSTATE ProcedureState;
		public int ProcedureError;
	}

	/// <summary>
	/// XBotCount is stored apart from the two arrays; nothing here keeps it equal to their Length,
	/// and a default instance has both arrays null.
	/// </summary>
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

	/// <summary>
	/// A default instance holds DateTime.MinValue with DateTimeKind.Unspecified.
	/// </summary>
	[ComVisible(true)]
	public struct GetPMCTimeRtn
	{
		public PMCRTN PmcRtn;
		public DateTime PmcTime;
	}
	[ComVisible(true)]
	public struct GCodeRtn
	{
		public PMCRTN PmcRtn;
		public string GCodeText;
	}
	[ComVisible(true)]
	public struct GCodeIDRtn
	{
		public PMCRTN PmcRtn;
		public int GCodeCount;
		public int[] GCodeIDs;
	}
	/// <summary>
	/// One flag for each of X, Y, Z, Rx, Ry and Rz; a default instance has all six false.
	/// </summary>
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
	/// <summary>
	/// Implicit values: ABSOLUTE is 0, which is also the default, and RELATIVE is 1.
	/// </summary>
	[ComVisible(true)]
	public enum FORCEMODETYPE
	{
		ABSOLUTE,
		RELATIVE
	}
	/// <summary>
	/// Routing region sent with AutodriveOntoRails; NONE (0) is what the overloads without a region send.
	/// </summary>
	[ComVisible(true)]
	public enum ROUTINGREGIONTYPE
	{
		NONE = 0
	}

	/// <summary>
	/// The system commands interface.
	/// </summary>
	[ComVisible(true)]
	public interface ISystemCommands
	{
		// Control
		bool AutoSearchAndConnectToPMC();
		/// <summary>
		/// For COM clients the slot order of this interface follows declaration order, so inserting
		/// or reordering members changes the layout that existing COM clients were built against.
		/// </summary>
		bool ConnectToSpecificPMC(string ipAddress);
		TriState CheckTCPConnection();
		void DisconnectFromPMC();
		PMCRTN GainMastership();
		PMCRTN ReleaseMastership();
		TriState IsMaster();
		PMCSTATUS GetPMCStatus();
		TriState GetPMNetStatus();
		/// <summary>
		/// Optional-parameter defaults are compiled into each caller's call site, so changing a
		/// default here reaches a caller only after that caller is rebuilt; the same holds for
		/// FastActivation, SendXbotToStation and the other defaulted members.
		/// </summary>
		PMCRTN RebootPMC(int mode = 0);
		FlywayPhysicalStatus GetFlywayPhysicalStatus(int flywayID);
		BorderNewXbotRtn GetNewXbotsFromBorder();
		BorderStatusRtn GetBorderStatus(int borderID);
		GCodeIDRtn GetAllGCodeIDs();
		GCodeRtn ReadGCode(int gcodeID);
		PMCRTN SaveGCode(int gcodeID, string gcodeText);
		PMCRTN DeleteGCode(int gcodeID);
		PMCRTN ZoneControl(int zoneID, ZONEOPERATION zoneOp);
		PMCRTN FastActivation(int zoneID, int xbotID, XBOTTYPE xbotType, double xPos, double yPos, XBOTORIENTATION orientation, bool moverPlaced = false, double zPos = 0.0, bool atLoadingHeight = false);
		PMCRTN CancelFastActivation(int zoneID);
		FastActivationStatusReturn GetFastActivationStatus(int zoneID);
		/// <summary>
		/// The three arrays are passed separately, so the signature does not require them to have
		/// the same length.
		/// </summary>
		PMCRTN AddXBotsToZone(int zoneID, XBOTTYPE[] xbotTypes, double[] xPositionM, double[] yPositionM);
		PMCRTN RemoveXBotsFromZone(int zoneID);
		PMCRTN DefineZone(int zoneID, double minXM, double minYM, double maxXM, double maxYM);
		PMCRTN DefineIntersectionZone(int zoneID, double minXM, double minYM, double maxXM, double maxYM, int maxNumberOfXBot);
		PMCRTN DefineZLimitedIntersectionZone(int zoneID, double minXM, double minYM, double maxXM, double maxYM, double zLimitM, int maxNumberOfXBot);
		/// <summary>
		/// Takes separate maximum and minimum z limits where the overload above takes one zLimitM;
		/// C# picks between them by argument count, eight against seven. COM has no overloading, so
		/// the type library exporter gives later overloads decorated names.
		/// </summary>
		PMCRTN DefineZLimitedIntersectionZone(int zoneID, double minXM, double minYM, double maxXM, double maxYM, double zLimitMaxM, double zLimitMinM, int maxNumberOfXBot);
		PMCRTN OverrideZone(int zoneID, double velocityFactor, double accelFactor, ZONEOVERRIDEMODE mode = ZONEOVERRIDEMODE.RATIO);
		PMCRTN ZoneFenceControl(int zoneID, FENCEOPERATION fenceOp);
		ZoneStatusReturn GetZoneStatus(int zoneID);
		PMCRTN SavePMCConfigXMLFile(string path);
		PMCRTN EnterServiceMode();
		PMCRTN ExitServiceMode();
		PMCRTN SectorControl(int sectorID, SECTOROPERATION sectorOperation);
		PMCRTN SectorRecover(int sectorID);
		SectorStatusReturn GetSectorStatus(int sectorID);
		ReadExternalSignalRtn ReadExternalDigitalInput();
		PMCRTN WriteExternalDigitalOutput(bool signal);
		GetPMCTimeRtn GetPMCTime();
		PMCRTN SetPMCTime(DateTime time);
		PMCRTN ResetXbotIDs();
		PMCRTN DeleteLogInfo(LOGTYPE logType);
		PMCRTN SaveDesignFileToPC(int designID, string filePath);

		// Station/XBot Management
		PMCRTN SendXbotToStation(int cmdLabel, int xbotID, int stationID, int bayID = 0, bool waitForFreeBay = false, double xOffset = 0.0, double yOffset = 0.0, double rzOffset = 0.0, int routeID = 0);
		/// <summary>
		/// Adds speed and acceleration limits to the first overload; bayID has no default here
		/// because C# allows no required parameter after an optional one.
		/// </summary>
		PMCRTN SendXbotToStation(int cmdLabel, int xbotID, int stationID, int bayID, double finalSpeedMetersPs, double maxSpeedMetersPs, double maxAccelerationMetersPs2, bool waitForFreeBay = false, double xOffset = 0.0, double yOffset = 0.0, double rzOffset = 0.0, int routeID = 0);
		BayXbotId GetIdleXbotIdInBay(int stationID, int bayID);
		BayXbotId GetAnyXbotIdInBay(int stationID, int bayID);
		BayXbotId GetXbotIdInBay(int stationID, int bayID, XBOTSTATE[] filterStates);
		StationXbotIds GetIdleXbotIdsInStation(int stationID);
		StationXbotIds GetAnyXbotIdsInStation(int stationID);
		StationXbotIds GetXbotIdsInStation(int stationID, XBOTSTATE[] filterStates);
		AllStationXbotIds GetAnyXbotIdsInAllStations();
		AllStationXbotIds GetXbotIdsInAllStations(XBOTSTATE[] filterStates);
		TargetStation GetXbotTargetStation(int xbotID);
		/// <summary>
		/// Four overloads share this name, with or without a routing region and with or without
		/// speed and acceleration limits, chosen by the argument types given.
		/// </summary>
		PMCRTN AutodriveOntoRails(int[] xbotIDs);
		PMCRTN AutodriveOntoRails(int[] xbotIDs, double maxSpeed, double maxAccel);
		PMCRTN AutodriveOntoRails(int[] xbotIDs, ROUTINGREGIONTYPE regionType, int regionID);
		PMCRTN AutodriveOntoRails(int[] xbotIDs, ROUTINGREGIONTYPE regionType, int regionID, double maxSpeed, double maxAccel);
		/// <summary>
		/// Takes float speed and acceleration where AutodriveOntoRails takes double, so a double
		/// argument needs an explicit cast here.
		/// </summary>
		PMCRTN RecoverAccidentXbotToRail(int xbotID, float mvel, float macc);
		StationIDsRtn GetStationIDs();
		StationIDsMultiPMCRtn GetStationIDsMultiPMC();
		StationConfigRtn GetStationConfig(int stationID);
		XbotOnRailRtn CheckXbotOnRail(int xbotID);

		// Trajectory
		PMCRTN SetTrajectory(int trajectoryID, double timeInterval, TrajectoryAxesDefinition axesDefinition, string trajectory);

		// CZ
		PMCRTN SetGridTable(double xBottomLeft, double yBottomLeft, double xStep, double yStep, int xLen, int yLen, COMPENSATIONTYPE type, double[,,] data);
		PMCRTN CouplingCompensationControl(int xbotID, bool enable);

		// Debug
		HardwareErrorsRtn GetPMCErrorCode();

		// Flyway physical status
		FlywayIDs GetAllFailedFlyways();
		PMCRTN RecoverFailedFlyway(int flywayID);
		FlywaySerialNumberRtn GetFlywaySerialNumber(int flywayID);

	}
}
