/*
 * Describes controller data in managed form through MarshalAs attributes. No struct here sets a
 * StructLayout, so each keeps the default sequential layout: field order fixes every byte offset,
 * and ByValArray with SizeConst inlines a fixed number of array elements. Several structs embed
 * others inline, so their sizes add up, and many carry explicit filler ints that hold later fields
 * at set offsets. A large enum lists command IDs in hex blocks, some padded with reserved members
 * and two closed by max markers. Three small enums give return codes, a tile index and a priority.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
namespace IXTELIX
{
	/// <summary>
	/// Mover position snapshot: a count pair followed by 250 inline TM4AMoverInfo slots. The array
	/// spans 250 slots whatever mover_number holds, so loops over info must stay below 250. Before
	/// marshaling to unmanaged memory, info must be allocated with exactly 250 elements, because
	/// the marshaler rejects an embedded array whose length differs from the declared one.
	/// </summary>
	internal struct TM4AAllMoverPos
	{
		/// <summary>
		/// The filler int sits between the count and the array, so removing it would move info four
		/// bytes earlier and shift every offset after it.
		/// </summary>
		public int mover_number;
		public int filler;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)]
		public TM4AMoverInfo[] info;
	}

	/// <summary>
	/// Same layout as TM4AAllMoverPos except that each slot is a TM4AMoverInfoEx, so the two
	/// structs are not interchangeable when the element sizes differ.
	/// </summary>
	internal struct TM4AAllMoverPosEx
	{
		public int mover_number;
		public int filler;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)]
		public TM4AMoverInfoEx[] info;
	}

	/// <summary>
	/// The three filler ints pad the header to 16 bytes ahead of the 500 inline calibration
	/// entries. nTables does not bound the array, which always holds 500 slots.
	/// </summary>
	internal struct TM4AAllUserCalibInfo
	{
		public int nTables;
		public int filler1;
		public int filler2;
		public int filler3;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 500)]
		public TM4AXbotRefCalibInfo[] calibData;
	}

	/// <summary>
	/// Serializable allows this struct to go through .NET serialization. The count and filler pair
	/// precedes 250 inline compensation tables.
	/// </summary>
	[Serializable]
	internal struct TM4AAllXbotCompData
	{
		public int numMovers;
		public int filler;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)]
		public TM4AXbotCompTable[] data;
	}

	/// <summary>
	/// Holds three parallel 100-float arrays: cmdPos, dX and dY. nData is a separate int, so code
	/// reading the arrays has to keep its index below both nData and 100, because no value above
	/// 100 is backed by the layout.
	/// </summary>
	internal struct TM4ACalibTable
	{
		public int tableID;
		public int axisID;
		public int filler;
		public int nData;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
		public float[] cmdPos;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
		public float[] dX;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
		public float[] dY;
	}

	/// <summary>
	/// head and buf have different capacities, 64 and 256, so an index valid for buf can overrun
	/// head. trajNum and filler form an 8-byte prefix ahead of them.
	/// </summary>
	internal struct TM4ACamConfig
	{
		public int trajNum;
		public int filler;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		public TM4ACamTrajHead[] head;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		public TM4ARefBuf[] buf;
	}

	/// <summary>
	/// Six four-byte fields (24 bytes) precede the 200-element label. Before marshaling, label must
	/// be allocated with exactly 200 elements.
	/// </summary>
	internal struct TM4ACamTrajHead
	{
		public int bufID;
		public float interval;
		public int len;
		public int trajID;
		public float vFactor;
		public float aFactor;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=200)]
		public char[] label;
	}

	/// <summary>
	/// Every command ID has an explicit hex value, so reordering or inserting members never
	/// renumbers the others. C# accepts duplicate enum values without complaint, so a new ID has to
	/// be checked against all existing ones by hand. The IDs fall into blocks starting at 0xA00,
	/// 0xF100, 0xF180, 0xFE00 and 0xFF00.
	/// </summary>
	internal enum TM4ACmdID
	{
		TMXI_FC_TM4A_GET_SIM_MODE = 0xA00,
		TMXI_FC_TM4A_RESET_TC = 0xA01,
		TMXI_FC_TM4A_REBOOT_PMC = 0xA02,
		TMXI_FC_TM4A_RESET_SW = 0xA03,
		TMXI_FC_TM4A_GET_PMC_STATUS = 0xA04,
		TMXI_FC_TM4A_GET_TMS_STATUS = 0xA05,
		TMXI_FC_TM4A_SET_MACHINE_CONSTANT = 0xA06,
		TMXI_FC_TM4A_GET_MACHINE_CONSTANT = 0xA07,
		TMXI_FC_TM4A_INITIALIZE_TMS = 0xA08,
		TMXI_FC_TM4A_SET_PMC_2_SERVICE = 0xA09,
		TMXI_FC_TM4A_TERMINATE_TMS = 0xA0A,
		TMXI_FC_TM4A_MASTERSHIP_CTRL = 0xA0B,
		TMXI_FC_TM4A_GET_PMC_VER = 0xA0C,
		TMXI_FC_TM4A_GET_ERR_CODE = 0xA0D,
		TMXI_FC_TM4A_CONFIG_ABSOLUTE_ID = 0xA0E,
		TMXI_FC_TM4A_GET_ABSOLUTE_ID = 0xA0F,
		TMXI_FC_TM4A_INI_XBOT_ORI = 0xA10,
		TMXI_FC_TM4A_FLW_STANDBY_CTRL = 0xA11,
		TMXI_FC_TM4A_RESET_CMD_EVENT = 0xA12,
		TMXI_FC_TM4A_GET_PMC_DYN_INFO = 0xA13,
		TMXI_FC_TM4A_SET_FACTORY_PARAMS = 0xA14,
		TMXI_FC_TM4A_GET_FACTORY_PARAMS = 0xA15,
		TMXI_FC_TM4A_GET_FLW_TEMP = 0xA16,
		TMXI_FC_TM4A_SET_USER_CALIB = 0xA17,
		TMXI_FC_TM4A_GET_USER_CALIB = 0xA18,
		TMXI_FC_TM4A_GET_WARNING_CODE = 0xA19,
		TMXI_FC_TM4A_GET_FLYWAY_ERR_CODE = 0xA1A,
		TMXI_FC_TM4A_GET_PMC_CTRL_SN = 0xA1B,
		TMXI_FC_TM4A_GET_FLW_SN = 0xA1C,
		TMXI_FC_TM4A_GET_ALL_MOVERS_POS_EX = 0xA1D,
		TMXI_FC_TM4A_GET_ALL_MOVERS_POS = 0xA1E,
		TMXI_FC_TM4A_GET_ALL_FLW_CONFIG = 0xA1F,

		TMXI_FC_TM4A_ZONE_DEFINE = 0xA20,
		TMXI_FC_TM4A_ZONE_CONTROL = 0xA21,
		TMXI_FC_TM4A_FENCE_CONTROL = 0xA22,
		TMXI_FC_TM4A_GET_ZONE_STATUS = 0xA23,
		TMXI_FC_TM4A_OVERRIDE_ZONE = 0xA24,
		TMXI_FC_TM4A_ADD_DYN_FENCE = 0xA25,
		TMXI_FC_TM4A_ZONE_SIM_CTRL = 0xA26,
		TMXI_FC_TM4A_ZONE_COL_CTRL = 0xA27,
		TMXI_FC_TM4A_RESET_DYN_FENCE = 0xA28,
		/// <summary>
		/// These reserved placeholders occupy 0xA29 and 0xA2A, so Enum.IsDefined returns true for
		/// both values.
		/// </summary>
		TMXI_FC_TM4A_ZONE_RESERVED5 = 0xA29,
		TMXI_FC_TM4A_ZONE_RESERVED6 = 0xA2A,

		TMXI_FC_TM4A_GET_PMC_BD_STATUS = 0xA2B,
		TMXI_FC_TM4A_GET_NEW_XBOT_INFO = 0xA2C,
		TMXI_FC_TM4A_BORDER_CTRL = 0xA2D,
		TMXI_FC_TM4A_GET_XBOT_LABEL = 0xA2E,
		TMXI_FC_TM4A_SET_XBOT_LABEL = 0xA2F,
		TMXI_FC_TM4A_GET_LOCAL_ID = 0xA30,
		TMXI_FC_TM4A_BORDER_RESERVED5 = 0xA31,
		TMXI_FC_TM4A_BORDER_RESERVED6 = 0xA32,

		TMXI_FC_TM4A_PROVINCE_CTRL = 0xA33,
		TMXI_FC_TM4A_PROVINCE_RECOVER = 0xA34,
		TMXI_FC_TM4A_GET_PROVINCE_STATUS = 0xA35,
		TMXI_FC_TM4A_PROVINCE_RESERVED3 = 0xA36,
		TMXI_FC_TM4A_PROVINCE_RESERVED4 = 0xA37,
		TMXI_FC_TM4A_PROVINCE_RESERVED5 = 0xA38,
		TMXI_FC_TM4A_PROVINCE_RESERVED6 = 0xA39,

		TMXI_FC_TM4A_DIAG_FLW_LINK = 0xA3A,
		TMXI_FC_TM4A_DIAG_HARDWARE = 0xA3B,
		TMXI_FC_TM4A_GET_DIAG_HARDWARE_INFO = 0xA3C,
		TMXI_FC_TM4A_GET_DIAG_FLW_LINK_INFO = 0xA3D,

		TMXI_FC_TM4A_XID_RESET_XIDS = 0xA3E,
		TMXI_FC_TM4A_XID_START_AUTO_SCAN = 0xA3F,
		TMXI_FC_TM4A_XID_CREATE_STATION = 0xA40,
		TMXI_FC_TM4A_XID_STATION_CTRL = 0xA41,
		TMXI_FC_TM4A_XID_GET_STATION_STATUS = 0xA42,
		TMXI_FC_TM4A_XID_GET_SCAN_LOC = 0xA43,
		TMXI_FC_TM4A_XID_MAN_SINGLE_SCAN = 0xA44,
		TMXI_FC_TM4A_XID_SET_FROM_KEY = 0xA45,
		TMXI_FC_TM4A_XID_GET_XBOT_SCAN_STATUS = 0xA46,
		TMXI_FC_TM4A_XID_GET_XBOT_RIFD = 0xA47,

		TMXI_FC_TM4A_GET_SYS_TIME = 0xA48,
		TMXI_FC_TM4A_SET_SYS_TIME = 0xA49,
		TMXI_FC_TM4A_TIME_RESERVED = 0xA4A,
		TMXI_FC_TM4A_TIME_RESERVED1 = 0xA4B,

		TMXI_FC_TM4A_XID_GET_AUTO_SCAN_STATUS = 0xA4C,
		TMXI_FC_TM4A_XID_RECOVER_AFTER_ERROR = 0xA4D,
		TMXI_FC_TM4A_XID_RESERVED2 = 0xA4E,
		TMXI_FC_TM4A_XID_RESERVED3 = 0xA4F,
		TMXI_FC_TM4A_XID_RESERVED4 = 0xA50,
		TMXI_FC_TM4A_XID_RESERVED5 = 0xA51,

		TMXI_FC_TM4A_COMP_CHECK_MOVER = 0xA52,
		TMXI_FC_TM4A_COMP_RESERVED1 = 0xA53,
		TMXI_FC_TM4A_COMP_RESERVED2 = 0xA54,
		TMXI_FC_TM4A_COMP_RESERVED3 = 0xA55,

		TMXI_FC_TM4A_MAGNETID_START_MANUAL_SCAN = 0xA56,
		TMXI_FC_TM4A_MAGNETID_GET_SCAN_LOC = 0xA57,
		TMXI_FC_TM4A_MAGNETID_GET_SCAN_RESULT = 0xA58,
		TMXI_FC_TM4A_MAGNETID_GET_SCAN_STATUS = 0xA59,
		TMXI_FC_TM4A_MAGNETID_VERIFY_XBOT_ID = 0xA5A,
		TMXI_FC_TM4A_MAGNETID_RESERVED3 = 0xA5B,
		TMXI_FC_TM4A_MAGNETID_RESERVED4 = 0xA5C,
		TMXI_FC_TM4A_MAGNETID_RESERVED5 = 0xA5D,

		TMXI_FC_TM4A_GET_FLW_ORIGIN = 0xA5E,
		TMXI_FC_TM4A_GET_ALL_PMC_BD_STATUS = 0xA5F,
		TMXI_FC_TM4A_BD_RESERVED1 = 0xA60,
		TMXI_FC_TM4A_BD_RESERVED2 = 0xA61,
		TMXI_FC_TM4A_BD_RESERVED3 = 0xA62,
		TMXI_FC_TM4A_BD_RESERVED4 = 0xA63,

		TMXI_FC_TM4A_RECOVER_ACC_FLYWAYS = 0xA64,
		TMXI_FC_TM4A_GET_ACC_FLYWAYS = 0xA65,
		TMXI_FC_TM4A_GET_ALL_ACC_ZONE_INFO = 0xA66,
		TMXI_FC_TM4A_ZM_RESERVED3 = 0xA67,
		TMXI_FC_TM4A_ZM_RESERVED4 = 0xA68,
		TMXI_FC_TM4A_ZM_RESERVED5 = 0xA69,

		/// <summary>
		/// This marker is one above the last member of the first block, 0xA69. The range from 0xA00
		/// up to but not including this value covers that block, and every ID from 0xF100 on lies
		/// above it.
		/// </summary>
		TMXI_MAX_EXTERNAL_COMMAND_ID = 0xA6A,
		/// <summary>
		/// Numbering jumps from 0xA6A to 0xF100, and no member takes a value in between.
		/// </summary>
		TMXI_FC_TM4A_GET_ZONE_STATE = 0xF100,
		TMXI_FC_TM4A_ZONE_DETECTION = 0xF101,
		TMXI_FC_TM4A_ACTIVATE_ZONE = 0xF102,
		TMXI_FC_TM4A_GET_ZONE_INFO = 0xF103,
		TMXI_FC_TM4A_GET_ZONE_STATUS_EX = 0xF104,
		TMXI_FC_TM4A_GET_MG_STATUS = 0xF105,
		TMXI_FC_TM4A_RESET_FATAL_ERR_CNT = 0xF106,
		TMXI_FC_TM4A_READ_FATAL_ERR_CNT = 0xF107,
		TMXI_FC_TM4A_SET_ZONE_DETECT_ID = 0xF108,

		TMXI_FC_TM4A_START_MOTION = 0xF109,
		TMXI_FC_TM4A_START_JOGGING = 0xF10A,
		TMXI_FC_TM4A_RESET_MOVER = 0xF10B,
		TMXI_FC_TM4A_LOOP_CONTROL = 0xF10C,
		TMXI_FC_TM4A_ACTIVATE_SELFTRACK = 0xF10D,
		TMXI_FC_TM4A_GET_MOVER_STATUS = 0xF10E,
		TMXI_FC_TM4A_GET_ARRAY_POS = 0xF10F,

		TMXI_FC_TM4A_DEFINE_TRACE = 0xF110,
		TMXI_FC_TM4A_GENERATE_SW_TRIGGER = 0xF111,
		TMXI_FC_TM4A_STOP_TRACE = 0xF112,
		TMXI_FC_TM4A_DEALLOCATE_TRACE = 0xF113,
		TMXI_FC_TM4A_STOP_AND_DEALLOCATE_ALL_TRACES = 0xF114,
		TMXI_FC_TM4A_GET_NBR_FREE_TRACE = 0xF115,
		TMXI_FC_TM4A_GET_TRACE = 0xF116,
		TMXI_FC_TM4A_CHECK_TRACE_STATE = 0xF117,

		TMXI_FC_TM4A_START_READ_ALL_HES = 0xF118,
		TMXI_FC_TM4A_GET_HES_BUF_STATUS = 0xF119,
		TMXI_FC_TM4A_GET_HES_FROM_TILE = 0xF11A,

		TMXI_FC_TM4A_ACTIVATE_EXT_HES = 0xF11B,
		TMXI_FC_TM4A_TRIGGER_TEST_FIFO = 0xF11C,
		TMXI_FC_TM4A_GET_DCTM_STATUS = 0xF11D,
		TMXI_FC_TM4A_GET_FLYWAY_INFO = 0xF11E,
		TMXI_FC_TM4A_GET_EXT_HES = 0xF11F,
		TMXI_FC_TM4A_GET_FLYWAY_VER = 0xF120,
		TMXI_FC_TM4A_GET_FLYWAY_STATUS = 0xF121,

		TMXI_FC_TM4A_CONFIG_TILE_INPUT = 0xF122,
		TMXI_FC_TM4A_READ_TILE_INPUT = 0xF123,
		TMXI_FC_TM4A_WRITE_TILE_OUTPUT = 0xF124,

		TMXI_FC_TM4A_CUR_MODE_CTRL = 0xF125,
		TMXI_FC_TM4A_OUTPUT_CURRENT = 0xF126,

		TMXI_FC_TM4A_START_CSC = 0xF127,
		TMXI_FC_TM4A_GET_CSC_STATUS = 0xF128,
		TMXI_FC_TM4A_GET_CSC_RESULT = 0xF129,

		TMXI_FC_TM4A_ACTIVATE_WFLASH = 0xF12A,
		TMXI_FC_TM4A_ACTIVATE_RFLASH = 0xF12B,
		TMXI_FC_TM4A_GET_FLASH_DATA = 0xF12C,

		TMXI_FC_TM4A_TRIGGER_AUTO_CALIB = 0xF12D,
		TMXI_FC_TM4A_GET_AITC_STATUS = 0xF12E,
		TMXI_FC_TM4A_REBOOT_FLYWAY = 0xF12F,

		TMXI_FC_TM4A_ACTIVATE_WFIRMW = 0xF130,
		TMXI_FC_TM4A_ACTIVATE_RFIRMW = 0xF131,
		TMXI_FC_TM4A_ACTIVATE_TCINFO = 0xF132,
		TMXI_FC_TM4A_GET_TCINFO_STATUS = 0xF133,
		TMXI_FC_TM4A_GET_TCINFO_DATA = 0xF134,

		TMXI_FC_TM4A_ACTIVATE_XIDRD = 0xF135,
		TMXI_FC_TM4A_GET_XIDRD_STATUS = 0xF136,
		TMXI_FC_TM4A_GET_XID_RESULT = 0xF137,

		TMXI_FC_TM4A_START_DSA = 0xF138,
		TMXI_FC_TM4A_STOP_DSA = 0xF139,
		TMXI_FC_TM4A_GET_DSA_STATUS = 0xF13A,
		TMXI_FC_TM4A_GET_DSA_RESULTS = 0xF13B,

		TMXI_FC_TM4A_TRIGGER_FLWSCAN = 0xF13C,

		TMXI_FC_TM4A_GET_FLW_COM_CNT = 0xF13D,
		TMXI_FC_TM4A_RESET_FLW_COM_CNT = 0xF13E,
		TMXI_FC_TM4A_GET_FIELD_BUS_SETTINGS = 0xF13F,
		TMXI_FC_TM4A_READ_CMD_LOG = 0xF140,
		TMXI_FC_TM4A_FIELDBUS_SIM_MODE = 0xF141,
		TMXI_FC_TM4A_FIELDBUS_SNAPSHOT_CTRL = 0xF142,

		TMXI_FC_TM4A_ROTATION_MODE_SWITCH = 0xF143,

		TMXI_FC_TM4A_GET_PMNET_COM_CNT = 0xF144,
		TMXI_FC_TM4A_GET_FDEBUG_INFO = 0xF145,
		TMXI_FC_TM4A_ACTIVATE_WFIRMW_WIDE = 0xF146,

		TMXI_FC_TM4A_FAST_ACTIVATION = 0xF147,
		TMXI_FC_TM4A_GET_FAST_ACTIVATION_STATUS = 0xF148,
		TMXI_FC_TM4A_COUPLING_COMP_CTRL = 0xF149,

		/// <summary>
		/// After 0xF149 the numbering skips to 0xF180, so this three-member block stands apart from
		/// the other 0xF1.. IDs.
		/// </summary>
		TMXI_FC_TM4A_MAGNETID_DIAG_START = 0xF180,
		TMXI_FC_TM4A_MAGNETID_DIAG_STATUS = 0xF181,
		TMXI_FC_TM4A_MAGNETID_DIAG_RESULT = 0xF182,

		/// <summary>
		/// This block runs from 0xFE00 through 0xFE20 without gaps.
		/// </summary>
		TMXI_FC_TM4A_LICENSE_CONTROL = 0xFE00,
		TMXI_FC_TM4A_GET_DNA_CODE = 0xFE01,
		TMXI_FC_TM4A_BLOCK_FIELD_BUS = 0xFE02,
		TMXI_FC_TM4A_CHECK_FB_STATUS = 0xFE03,
		TMXI_FC_TM4A_GET_TMS_ZSTATE = 0xFE04,
		TMXI_FC_TM4A_GET_ALL_MOVERS_INFO = 0xFE05,
		TMXI_FC_TM4A_CONFIG_CMD_EVENT = 0xFE06,
		TMXI_FC_TM4A_XBOT_ROT_OL = 0xFE07,
		TMXI_FC_TM4A_XBOT_FORCE_OL = 0xFE08,
		TMXI_FC_TM4A_PMC_PROG_CTRL = 0xFE09,
		TMXI_FC_TM4A_SET_ABSOLUTE_ID = 0xFE0A,
		TMXI_FC_TM4A_LOCK_XBOT_FEEDBACK = 0xFE0B,
		TMXI_FC_TM4A_SET_NC_MACHINE_CONSTANT = 0xFE0C,

		TMXI_FC_TM4A_SET_XBOT_EDOCUMENT = 0xFE0D,
		TMXI_FC_TM4A_SET_HIGH_PERF_COMP = 0xFE0E,
		TMXI_FC_TM4A_UPDATE_HIGH_PERF_COMP = 0xFE0F,
		TMXI_FC_TM4A_SET_CMD_EVENT = 0xFE10,
		TMXI_FC_TM4A_GET_SIGNATURE = 0xFE11,
		TMXI_FC_TM4A_GET_ERR_INFO = 0xFE12,
		TMXI_FC_TM4A_GET_FB_SNAPSHOT = 0xFE13,
		TMXI_FC_TM4A_GET_HES_FROM_ALL_FLW = 0xFE14,
		TMXI_FC_TM4A_GET_HES_FROM_ZONE = 0xFE15,

		TMXI_FC_TM4A_CONFIG_DFT_LVT_POS = 0xFE16,
		TMXI_FC_TM4A_UNKNOWN_XBOT_CTRL = 0xFE17,

		TMXI_FC_TM4A_SET_MOVER_COMP = 0xFE18,
		TMXI_FC_TM4A_UPDATE_MOVER_COMP = 0xFE19,
		TMXI_FC_TM4A_GET_MOVER_COMP = 0xFE1A,
		TMXI_FC_TM4A_RESERVED = 0xFE1B,
		TMXI_FC_TM4A_SET_XBOT_MLINK = 0xFE1C,
		TMXI_FC_TM4A_SET_GAP_COMP = 0xFE1D,
		TMXI_FC_TM4A_GET_XBOT_ID_SNAPSHOT = 0xFE1E,

		TMXI_FC_TM4A_SET_GRID_COMP = 0xFE1F,
		TMXI_FC_TM4A_GET_GRID_COMP = 0xFE20,

		/// <summary>
		/// The last block runs from 0xFF00 through 0xFF20. The lowercase hex digits in 0xFF0a to
		/// 0xFF0f equal their uppercase forms.
		/// </summary>
		TMXI_FC_TM4A_GET_LICENSE_INFO = 0xFF00,
		TMXI_FC_TM4A_SET_PMC_IP_ADDR = 0xFF01,
		TMXI_FC_TM4A_READ_ERR_LOG = 0xFF02,
		TMXI_FC_TM4A_CLEAR_ERR_LOG = 0xFF03,
		TMXI_FC_TM4A_UPDATE_LICENSE_FILE = 0xFF04,
		TMXI_FC_TM4A_BLOCK_APP_GATEWAY = 0xFF05,
		TMXI_FC_TM4A_READ_WARNING_LOG = 0xFF06,
		TMXI_FC_TM4A_ACTIVATE_TM4A_AM4A_PARAMETERS = 0xFF07,
		TMXI_FC_TM4A_READ_UCMCS_DES_FILE = 0xFF08,
		TMXI_FC_TM4A_READ_FCMCS_DES_FILE = 0xFF09,
		TMXI_FC_TM4A_CONFIG_PMC_IP = 0xFF0a,
		TMXI_FC_TM4A_READ_PMC_IP_INFO = 0xFF0b,
		TMXI_FC_TM4A_SET_UCMCS_XML = 0xFF0c,
		TMXI_FC_TM4A_GET_UCMCS_XML = 0xFF0d,
		TMXI_FC_TM4A_EDIT_TRAJ = 0xFF0e,
		TMXI_FC_TM4A_READ_TRAJ = 0xFF0f,
		TMXI_FC_TM4A_EDIT_CAM = 0xFF10,
		TMXI_FC_TM4A_READ_CAM = 0xFF11,
		TMXI_FC_TM4A_EDIT_GCODE = 0xFF12,
		TMXI_FC_TM4A_READ_GCODE = 0xFF13,
		TMXI_FC_TM4A_GET_GCODE_INFO = 0xFF14,
		TMXI_FC_TM4A_WRITE_HIGH_PERF_COMP = 0xFF15,
		TMXI_FC_TM4A_DELETE_HIGH_PERF_COMP = 0xFF16,
		TMXI_FC_TM4A_READ_HIGH_PERF_COMP = 0xFF17,
		TMXI_FC_TM4A_FIELDBUS_FRAME_UPDATE = 0xFF18,
		TMXI_FC_TM4A_GET_FIELDBUS_SNAPSHOT_STA = 0xFF19,
		TMXI_FC_TM4A_GET_WIRING_INFORMATION = 0xFF1A,
		TMXI_FC_TM4A_DELETE_SNAPSHOTS_ALL = 0xFF1B,
		TMXI_FC_TM4A_SET_HDMI_CONN_PATH = 0xFF1C,
		TMXI_FC_TM4A_GET_HDMI_CONN_PATH = 0xFF1D,
		TMXI_FC_TM4A_GET_CTRL_WORD = 0xFF1E,
		TMXI_FC_TM4A_SET_CTRL_WORD = 0xFF1F,
		TMXI_FC_TM4A_GET_FBUS_ROLLING_SNAPSHOT = 0xFF20,
		/// <summary>
		/// This marker is one above the last command, 0xFF20, so every member listed before it is
		/// below 0xFF21.
		/// </summary>
		TMXI_MAX_FUNCTION_COMMAND_ID = 0xFF21,
	}

	/// <summary>
	/// Log buffer of 3000 inline entries, each an 800-char TM4ACmdLogStr, so the array alone holds
	/// 3000 × 800 = 2,400,000 chars. nLog and index are separate ints placed ahead of it.
	/// </summary>
	internal struct TM4ACmdLogInfo
	{
		public int nLog;
		public int index;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3000)]
		public TM4ACmdLogStr[] info;
	}

	/// <summary>
	/// Wraps a single fixed 800-element char array, which lets it sit as the element type of
	/// another struct's ByValArray.
	/// </summary>
	internal struct TM4ACmdLogStr
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 800)]
		public char[] str;
	}

	/// <summary>
	/// Eight four-byte fields, 32 bytes in sequence, with ints and floats interleaved. Swapping an
	/// int field with a float field keeps the size but changes how those bytes are read.
	/// </summary>
	internal struct TM4ADSAInfo
	{
		public int type;
		public float efreq;
		public float eamp;
		public int mID;
		public int eaID;
		public int taID;
		public int isUpsampling;
		public int scount;
	}

	/// <summary>
	/// Six four-byte header fields (24 bytes) precede data. tSize and eSize are plain uints and do
	/// not bound data, which always spans 500000 elements.
	/// </summary>
	internal struct TM4AEditTrajInfo
	{
		public int mode;
		public int trajId;
		public float interval;
		public uint aDef;
		public uint tSize;
		public uint eSize;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 500000)]//500 * 1000 = 500KB
		public char[] data;
	}

	/// <summary>
	/// Offsets in sequence: type 0, isSync 4, nCycles 8, reserved 12, iface 16, dName 20 and IPAddr
	/// 24 to 40, for 40 bytes in all.
	/// </summary>
	internal struct TM4AFBUSConfig
	{
		public int type;
		public int isSync;
		public int nCycles;
		public int reserved;
		public int iface;
		public int dName;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public int[] IPAddr;
	}

	/// <summary>
	/// This variant drops nCycles and reserved, so iface moves to offset 8, dName to 12 and IPAddr
	/// to 16 through 32, for 32 bytes in all. Bytes laid out for one config therefore cannot be
	/// read through the other.
	/// </summary>
	internal struct TM4AFBUSConfigV113
	{
		public int type;
		public int isSync;
		public int iface;
		public int dName;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public int[] IPAddr;
	}

	/// <summary>
	/// cpuUsage takes 12 bytes and filler 4 more, which places the long freeMemkB at offset 16. Two
	/// 128000-element char[,] buffers follow it.
	/// </summary>
	internal struct TM4AFbRollingSnapshot
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
		public float[] cpuUsage;

		public int	filler;
		public long freeMemkB;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128000)]
		public char[,] fbDataIn;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128000)]
		public char[,] fbDataOut;
	}

	/// <summary>
	/// Size in sequence: 14 region pairs at 8 bytes each (112), three four-int arrays (48), snCW
	/// (4) and seven reserved uints (28), for 192 bytes in all.
	/// </summary>
	internal struct TM4AFlwCfgParamsExStruct
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
		public TM4AFlwPhysRegStruct[] region;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public int[] ccwCW;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public int[] directCW;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public int[] cwCW;
		public uint snCW;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
		public uint[] reserved;
	}

	/// <summary>
	/// Embeds both nested structs inline after offCW, giving 16 + 192 + 64 = 272 bytes. Any size
	/// change in either nested struct shifts this struct's layout too.
	/// </summary>
	internal struct TM4AFlwCtrlWordStruct
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public int[] offCW;
		public TM4AFlwCfgParamsExStruct nb;
		public TM4AFlwNeighborBdrDefStruct mover;
	}

	/// <summary>
	/// Four four-element uint arrays, 64 bytes in all. Each array needs exactly four elements
	/// before marshaling.
	/// </summary>
	internal struct TM4AFlwNeighborBdrDefStruct
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public uint[] bdrL;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public uint[] bdrB;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public uint[] bdrH;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public uint[] sCor;
	}

	/// <summary>
	/// Two ints, 8 bytes, repeated 14 times inline inside TM4AFlwCfgParamsExStruct.
	/// </summary>
	internal struct TM4AFlwPhysRegStruct
	{
		public int regSta;
		public int regCW;
	}

	/// <summary>
	/// Twelve uints, 48 bytes in all. serialNumH sits after FlwGNum rather than next to serialNum,
	/// and three fillers close the record.
	/// </summary>
	internal struct TM4AFlywayConfig
	{
		public uint serialNum;
		public uint FwverNum;
		public uint DataverNum;
		public uint FlwSeries;
		public uint FlwDOB;
		public uint FwGenNum;
		public uint CtrlSN;
		public uint FlwGNum;
		public uint serialNumH;
		public uint filler3;
		public uint filler4;
		public uint filler5;
	}

	/// <summary>
	/// An 8-byte count pair comes first, followed by two parallel 250-slot arrays, uint then int.
	/// Both arrays must be allocated with 250 elements before marshaling.
	/// </summary>
	internal struct TM4AGetAllMoverScanStatus
	{
		public int numXbots;
		public int filler1;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=250)]
		public uint[] scanStatus;// Xbot Scan Status
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=250)]
		public int[] xbotIDs;// Xbot IDs
	};

	/// <summary>
	/// A count pair comes first, followed by four 250-slot arrays of 1000 bytes each, 4008 bytes in
	/// all. filler2 is a full array, not a single pad.
	/// </summary>
	internal struct TM4AGetAllMoverScanXIDStruct
	{
		public int numXbots;
		public int filler1;
		[MarshalAs (UnmanagedType.ByValArray, SizeConst=250)]
		public int[] xbotIDs;
		[MarshalAs (UnmanagedType.ByValArray, SizeConst=250)]
		public uint[] rfidHigh;
		[MarshalAs (UnmanagedType.ByValArray, SizeConst=250)]
		public uint[] rfidLow;
		[MarshalAs (UnmanagedType.ByValArray, SizeConst=250)]
		public uint[] filler2;
	}

	/// <summary>
	/// One table holds 202500 floats inline, so 202500 × 4 = 810,000 bytes. Serializable lets it
	/// sit inside TM4AGridCompTable when that struct is serialized.
	/// </summary>
	[Serializable]
	internal struct TM4AGridCompData
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=202500)]
		public float[,] data;
	}

	/// <summary>
	/// Eight four-byte header fields (32 bytes) are followed by six inline TM4AGridCompData, which
	/// add 6 × 810,000 = 4,860,000 bytes of float data. xLen and yLen are plain ints and do not
	/// resize that fixed data.
	/// </summary>
	[Serializable]
	internal struct TM4AGridCompTable
	{
		public float xBottomLeft;
		public float yBottomLeft;
		public float intX;
		public float intY;
		public int xLen;
		public int yLen;
		public int type;
		public int filler;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=6)]
		public TM4AGridCompData[] comp;
	}

	/// <summary>
	/// Four ints come first, followed by the data (128) and reserved (4) arrays inline, giving 136
	/// ints or 544 bytes.
	/// </summary>
	internal struct TM4AHDMIConnParams
	{
		 //HDMI ID in each cluster
		public int flwID;

		//Indices for flyway on each cluster
		public int clusterID;
		//Always be 0. Currently we don't support flyway broadcasting
		// if only several HDMI connect in one cluster (maximum is 6  for 
		// each cluster, furthermore the broadcasting only support to 
		// some special value
		public int nodeID;
		public int stepNum;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
		//Always be flywayId+this value
		public int[] data;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public int[] reserved;

	};

	/// <summary>
	/// Eight four-byte fields, 32 bytes in all. Each entry of TM4AHPerfCompInfo is one of these.
	/// </summary>
	internal struct TM4AHPerfCompHead
	{
		public int xbotID;
		public int type;
		public int scanAxis;//Not useful now.
		public float pathLoc;
		public float startP;
		public float endP;
		public int tabIndex;
		public int filler;
	}

	/// <summary>
	/// Holds 500 heads of 32 bytes after an 8-byte prefix, so 8 + 16,000 = 16,008 bytes. nTab does
	/// not bound the fixed 500 slots.
	/// </summary>
	internal struct TM4AHPerfCompInfo
	{
		public int nTab;
		public int filler;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 500)]
		public TM4AHPerfCompHead[] info;
	}

	/// <summary>
	/// Four four-byte header fields precede a float[,] declared with SizeConst 3000. tLen is a
	/// plain int, so the fixed data size does not follow it.
	/// </summary>
	internal struct TM4AHPerfCompensation
	{
		public int scanAxis;
		public float startP;
		public int tLen;
		public float intv;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3000)]
		public float[,] data;
	}

	/// <summary>
	/// Two doubles come first (16 bytes), then four floats (16 bytes), for 32 bytes in all. The
	/// float filler sits between vel and mvel, placing mvel and macc at offsets 24 and 28.
	/// </summary>
	internal struct TM4AMLinearParams
	{
		public double posX;
		public double posY;
		public float vel;
		public float filler;
		public float mvel;
		public float macc;
	}

	/// <summary>
	/// pos holds exactly seven floats, and a shorter array cannot be marshaled into this layout.
	/// </summary>
	internal struct TM4AMacro6DOF
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=7)]
		public float[] pos;
	}

	/// <summary>
	/// Ten four-byte fields, 40 bytes in all. mMode, aDef and dir are ints ahead of six floats, and
	/// arcType is the trailing int.
	/// </summary>
	internal struct TM4AMacroArc
	{
		public int mMode;
		public int aDef;
		public int dir;
		public float endV;
		public float mvel;
		public float macc;
		public float ExorCx;
		public float EyorCy;
		public float RorA;
		public int arcType;
	}

	/// <summary>
	/// The only field is 200 inline TM4AMacroInfo entries, so the struct's size is 200 times that
	/// element's size.
	/// </summary>
	internal struct TM4AMacroBuffer
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]
		public TM4AMacroInfo[] info;
	}

	/// <summary>
	/// Return codes of the TM4A wrappers: 0 is the controller's success code, -1 a failed
	/// exchange, 8193 no mastership (as PMCRTN.NOMASTERSHIP).
	/// </summary>
	internal enum error_code
	{
		PMC_ER_SUCCESS = 0,
		PMC_ER_ERROR_UNDEFINED = -1,
		PMC_ER_ERROR_NO_AUTHORITY = 8193
	}

	/// <summary>
	/// Only 2 has a name, so casting 0 or 1 gives an undefined TILE_INDEX value.
	/// </summary>
	internal enum TILE_INDEX
	{
		FLYWAY_TILE_2 = 2
	}

	/// <summary>
	/// The only member equals 0, so default(REF_TARGET_PRIORITY) and a zeroed field both read as
	/// REF_TARGET_PRIORITY_NORMAL.
	/// </summary>
	internal enum REF_TARGET_PRIORITY
	{
		REF_TARGET_PRIORITY_NORMAL = 0
	}
}
