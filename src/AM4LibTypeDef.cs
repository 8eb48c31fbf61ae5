/*
 * Declares internal sequential layouts that mirror native library structures for stream, XY-Rz,
 * trigger, mover status, motion buffer and mover configuration data, followed by the option enums
 * used across the library. Field order and size define the native memory image, so inserting,
 * removing or retyping a field shifts every later offset. Fixed-length arrays carry ByValArray
 * sizes that a managed array must match exactly when marshaled to native memory. Most enums use
 * implicit numbering, so their values depend on member order.
 */
using System;
using System.Runtime.InteropServices;

namespace IXTELIX
{
	/// <summary>
	/// The two ints fill the first 8 bytes, so both doubles start on an 8-byte boundary without
	/// padding, giving 24 bytes in all.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct AM4AStreamParams
	{
		public int stmID;   /* X | Y STREAM */
		public int stmAxis;
		public double offsetX;
		public double offsetY;
	}
	[StructLayout(LayoutKind.Sequential)]
	internal struct AM4AXYRzParams
	{
		public double posX;                   /* Position-X*/
		public double posY;                   /* Position-Y*/
		public double targetRz;                 /* Position-Rz*/
		public double xyVel;
		public double xyAccel;
		public double rzVel;
		public double rzAccel;
	}

	
	/// <summary>
	/// The payload follows the two ints at offset 8; the total size depends on PMXIMacroUnion.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential)]
	internal struct AM4ATrigEventParams
	{
		public int type;        /* 0 - absolute, 1 - relative */
		public int count;
		public PMXIMacroUnion data;
	}
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct AM4AXBOTStatus
	{
		public int cmdLabel;
		public int regSta;
		public int XBOTSta;
		public int FMSta;
		/// <summary>
		/// Seven doubles sit inline from byte 16, after the four leading ints; a managed array of
		/// any other length fails to marshal to native memory.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
		public double[] FBPos;
		public int isBlocked;
		public int motionNum;
		public int isConnected;             /* Connection */
		public int ConGID;                  /* Connected Group ID */
		public int isPlanet;
		public int starXID;
		public int isPaused;
		public int isLocked;
		public int stID;
		public int mType;
		public int motionType;
		public int filler;
	}
	/// <summary>
	/// Matches AM4AXBOTStatus up to mType, but names the field before mType stereotypeID and ends
	/// without motionType and filler. That makes it 112 bytes against 120, so neither struct can be
	/// marshaled in place of the other.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct AM4AXBOTStatusEx
	{
		public int cmdLabel;
		public int regSta;
		public int XBOTSta;
		public int FMSta;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
		public double[] FBPos;
		public int isBlocked;
		public int motionNum;
		public int isConnected;                 /* Connection */
		public int ConGID;                      /* Connected Group ID */
		public int isPlanet;
		public int starXID;
		public int isPaused;
		public int isLocked;
		public int stereotypeID;
		public int mType;
	}
	[StructLayout(LayoutKind.Sequential)]
	internal struct AM4AXbotVector
	{
		public PMC7DOFPos pos;
		public float velX;          /* X Velocity*/
		public float velY;          /* Y Velocity*/
	}
	/// <summary>
	/// numCommands is stored apart from the fixed 21-slot cmdBuffer; the layout does not bound it
	/// to 21.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct AM4AXbotMotionBuffStruct
	{
		public Int32 numCommands;
		public Int32 filler;
		public AM4AXbotVector startVector;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
		public AM4AMotionInfoBuffer[] cmdBuffer;
	}
	/// <summary>
	/// Nine 250-element arrays of 4-byte values sit between two Int32 fields, so the struct takes 4
	/// + 9 times 1000 + 4 = 9008 bytes. configXNum is stored apart from the arrays, which marshal
	/// 250 slots each.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct AM4AXBOTEDoc
	{
		public Int32 configXNum;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)]
		public UInt32[] xIDL;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)]
		public UInt32[] xIDH;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)]
		public Int32[] AID;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)]
		public Int32[] mType;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)]
		public float[] xSize;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)]
		public float[] ySize;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)]
		public float[] xWeight;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)]
		public float[] mAcc;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)]
		public float[] Hcg;
		public Int32 filler;
	}
	/// <summary>
	/// Appends 250 more Int32 values after the embedded AM4AXBOTEDoc: 9008 + 1000 = 10008 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct AM4AXBOTEDocRead
	{
		public AM4AXBOTEDoc edoc;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)]
		public Int32[] isActive;
	}

	/*------------------------ENUM TYPE--------------------------------*/
	public enum COMPENSATIONTYPE
	{
		SENSING_COMP = 0,
		FORCE_COMP = 1
	}
	public enum INJECTNOISEMODE
	{
		FORCE,
		POSITION
	}
	public enum AREASELECTION
	{
		BOTTOM_LEFT = 0,
		TOP_LEFT = 1,
		TOP_RIGHT = 2,
		BOTTOM_RIGHT = 3
	}
	
	[Serializable]
	[ComVisible(true)]
	public enum AXISNAMES
	{
		NoAxis_0, X_1, Y_2, Z_3, RX_4, RY_5, RZ_6
	}
	
	
	[ComVisible(true)]
	public enum ARCTYPE
	{
		MINORARC, MAJORARC
	}
	[ComVisible(true)]
	public enum ARCDIRECTION
	{
		CLOCKWISE, COUNTERCLOCKWISE
	}
	[ComVisible(true)]
	public enum ARCMODE
	{
		TARGETRADIUS, CENTERANGLE
	}
	/// <summary>
	/// Implicit values run from IDLE = 0 to FAILED = 5; inserting a member renumbers every member
	/// after it.
	/// </summary>
	[ComVisible(true)]
	public enum FASTACTIVATIONSTATE
	{
		IDLE,
		ARMED,
		DETECTED,
		ACTIVATING,
		READY,
		FAILED
	}

	[ComVisible(true)]
	public enum FASTACTIVATIONFAILREASON
	{
		NONE,
		POSE,
		OTHER_XBOT_IN_ZONE,
		ACTIVATION,
		CANCELLED
	}
	/// <summary>
	/// Implicit numbering resumes after TARGET = 5, giving POSITION 0, FORCE 1, REFERENCE 2, TARGET
	/// 5 and REF_VELOCITY 6, with 3 and 4 unnamed.
	/// </summary>
	[ComVisible(true)]
	public enum FEEDBACKOPTION
	{
		POSITION, FORCE, REFERENCE, TARGET = 5, REF_VELOCITY
	}
	
	/// <summary>
	/// Numbering starts at 1, so XYANDRZFORCE is 11 and the default value 0 has no name.
	/// </summary>
	[ComVisible(true)]
	public enum FORCEMODEOPTION
	{
		ZFORCE = 1,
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
	
	public enum FENCEOPERATION
	{
		REMOVE_FENCE = 0,
		BUILD_FENCE = 1
	}
	[ComVisible(true)]
	public enum GROUPBONDOPTIONS
	{
		SIXDOF_DECOUPLED,
		SIXDOF_COUPLED
	}
	[ComVisible(true)]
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
	
	[ComVisible(true)]
	public enum ASYNCOPTIONS
	{
		MOVEALL,
		MOVEALL_UNLABELED
	}
	[ComVisible(true)]
	public enum CAMOPTIONS
	{
		STOP_CAM,
		START_CAM
	}

	public enum CAMRATCHETDIRECTION
	{
		BOTH_DIRECTIONS = 0
	}
	public enum CAMMODE
	{
		AutoStart,
		Cyclic,
		SingleStart
	}

	internal enum CLUSTERSEARCHMETHOD
	{
		BREADTH_FIRST,
		LEFT_THEN_UP,
		UP_THEN_LEFT,
		RIGHT_THEN_DOWN,
		DOWN_THEN_RIGHT
	}
	
	internal enum DynamicMotionDirection
	{
		X, Y
	}

	internal enum DynamicTestType
	{
		GENERAL,
		CGXY,
		CGZ
	}

	public enum ASSIGNSTEREOTYPEOPTION
	{
		IMMEDIATE = 0, SENDTOBUFFER = 1
	}

	/* Only use when setting single net info */
	internal interface ISingleNetInfo
	{
		int PortNumber { get; set; }
		string IpAddress { get; set; }
	};

	[ComVisible(true)]
	public enum AMSLSTATIONSTATE
	{
		OFF,
		ON,
		ERROR,
		SKIPPED
	}
	[ComVisible(true)]
	public enum AMSLMASTERSHIP
	{
		NONE = 0,
		FIELDBUS = 1,
		OTHER_HOST = 2,
		CALLER = 3
	}
	/// <summary>
	/// Only START_UP is fixed at 0; SHUT_DOWN, RESET and SKIP take 1, 2 and 3 from their order.
	/// </summary>
	[ComVisible(true)]
	public enum AMSLSTATIONCTRL
	{
		START_UP = 0,
		SHUT_DOWN,
		RESET,
		SKIP
	}
	[ComVisible(true)]
	public enum EXTENDEDMOTIONSTATE
	{
		NOT_REQUESTED = 0,
		ACCEPTED = 1,
		IN_PROGRESS = 2,
		FINISHED = 3,
		FAILED = 4
	}
	[ComVisible(true)]
	public enum EXTENDEDMOTIONPROCEDURE
	{
		NONE = 0,
		EXTENDED_LANDING,
		EXTENDED_LEVITATION
	}
	
	[ComVisible(true)]
	public enum AMSLSTATIONTYPE
	{
		DEFAULT = 0,
		LOADING,
		RSVD_UNLOADING,
		BORDER,
		SCANNING
	}
	[ComVisible(true)]
	public enum AMSLINITSTATE
	{
		NOT_INITIALIZED = 0,
		INITIALIZED,
		INITIALIZING
	}
	[ComVisible(true)]
	public enum AMSLCONFIGSOURCE
	{
		NONE = 0,
		HOST,
		STORED
	}
	/// <summary>
	/// Station status as AmslGetStationStatus reads it, one 4-byte reply word per field.
	/// </summary>
	internal struct AM4AAmslStationStatus
	{
		public int stationState;
		public int stationType;
		public bool isActive;
		public bool isSkipped;
		public bool isEmpty;
		public bool isQueueFull;
		public bool isOperationBusy;
		public int bayCount;
	}
	[ComVisible(true)]
	public enum BORDERSTATUS
	{
		DISCONNECTED,
		NOTREADY,
		READY
	};

	/// <summary>
	/// Unlike the internal layouts above, this struct is public and carries a PMCRTN, as
	/// GetFlywaySerialNumber on the command interface returns it.
	/// </summary>
	[ComVisible(true)]
	public struct FlywaySerialNumberRtn
	{
		public PMCRTN PmcRtn;
		public UInt32 SerialNumberLow;
		public UInt32 SerialNumberHigh;
	}
}
