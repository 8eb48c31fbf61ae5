/*
 * Declares fixed-layout structures for 6-DOF, axis, cam, circle, bay, auto-loading-zone, boundary
 * and mover data, along with the numeric AM4A command codes and small public option enums. The
 * structs have no methods and share no state. Each one spells out its byte layout through field
 * order, inline arrays sized with MarshalAs ByValArray, and explicit filler fields, so interop
 * marshalling sees fixed offsets. The command enum is split into numbered blocks. Each of its two
 * ranges ends in a marker equal to its last code plus one.
 */
using System;
using System.Runtime.InteropServices;
namespace IXTELIX { internal enum ACTIVATIONLEVEL {
	/// <summary>
	/// Numbering starts at 1, so default(ACTIVATIONLEVEL), whose value is 0, matches no named
	/// member.
	/// </summary>
	AUTOMATIC = 1,   
	DISCOVERY = 2,
    DISCOVERY_FINISH = 3,
	LANDED = 4,
}
/// <summary>
/// C# structs default to sequential layout, so with no StructLayout attribute this still marshals
/// as seven pos doubles followed by six doubles, 13 × 8 = 104 bytes.
/// </summary>
internal struct AM4A6DOFParams {
    /// <summary>
    /// The seven doubles are marshalled inline rather than as a pointer. In default(AM4A6DOFParams)
    /// the pos reference is null, so it needs a new double[7] before its elements can be set.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
	public double[] pos;
	/// <summary>
	/// macc sits at byte offset 56, right after the seven pos entries (7 × 8).
	/// </summary>
	public double macc;
	public double mvel;
	public double vz;
	public double vrx;
	public double vry;
	public double vrz;
}

/// <summary>
/// Holds the same 13 doubles in the same order as AM4A6DOFParams, so both are 104 bytes long. x to
/// rz line up with pos[0] to pos[5], and macc is at offset 56 in both. Every field is a double, so
/// the struct is blittable and needs no array marshalling.
/// </summary>
internal struct AM4A6DofParamsNonArray {
	public double x;
	public double y;
	public double z;
	public double rx;
	public double ry;
	public double rz;
	/// <summary>
	/// Takes the seventh slot, the one pos[6] holds in the array form, so macc and the later fields
	/// keep their offsets.
	/// </summary>
	public double filler;
	public double macc;
	public double mvel;
	public double vz;
	public double vrx;
	public double vry;
	public double vrz;
}

/// <summary>
/// nBdr and filler fill the first 8 bytes, and 500 AM4ARegionInfo records follow inline. The total
/// size therefore depends on the size of AM4ARegionInfo.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct AM4AAllBoundaryInfo{
	public int nBdr;
	/// <summary>
	/// Takes the 4 bytes after nBdr so the embedded array starts at offset 8.
	/// </summary>
	public int filler;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=500)]
	public AM4ARegionInfo[] bInfo;
}

/// <summary>
/// Follows the same pattern as AM4AAllBoundaryInfo: two 4-byte ints, then 250 inline AM4AMoverInfo
/// records starting at offset 8.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct AM4AAllMoverPos{
	public int mover_number;
	/// <summary>
	/// Pads the header to 8 bytes before the mover array.
	/// </summary>
	public int filler;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=250)]
	public AM4AMoverInfo[] info;
}

/// <summary>
/// After ZCenter come nine 4-byte fields (2 floats, 2 ints, 5 floats = 36 bytes) and six Int16
/// fields (12 bytes). That makes 48 bytes following ZCenter.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct AM4AAutoLoadingZoneParams{
	public PMCXYPos ZCenter; 
	public float ZLength; 
	public float ZWidth; 
	public int ZMode;
	public int ULMode;
	public float maxSizeX; 
	public float maxSizeY; 
	public float mvel; 
	public float macc; 
	public float mHeight;
	/// <summary>
	/// This Int16 and filler2 carry no data of their own. They take up 2 of the 12 bytes in the
	/// trailing Int16 group.
	/// </summary>
	public Int16 filler;
	public Int16 userXID;
	public Int16 xOrit; 
	public Int16 LoadDirection;
	public Int16 moverType;
	/// <summary>
	/// Brings the Int16 group to six members, 12 bytes, so the struct ends on a 4-byte boundary
	/// after the 4-byte fields before it.
	/// </summary>
	public Int16 filler2;
}

/// <summary>
/// Holds eight 4-byte fields, 32 bytes in total. EntryX and EntryY are floats, and the rest are
/// ints.
/// </summary>
[StructLayout(LayoutKind.Sequential)] internal struct AM4AAutoLoadingZoneStatus{
	public int state;
	public int xbotID;
	public int eSta;
	public int nXbots;
	public float EntryX; 
	public float EntryY; 
	public int xstate;
	/// <summary>
	/// Makes the field count even, so the struct size is a multiple of 8 (32 bytes).
	/// </summary>
	public int filler;
}

/// <summary>
/// The layout is tPos at 0, axisID at 8, then endV, mvel and macc at 12, 16 and 20. That gives 24
/// bytes with no gaps. Only the target position is a double; the limits are floats.
/// </summary>
[StructLayout( LayoutKind.Sequential )]
internal struct AM4AAxisP2PParams {
	public double tPos;
	public int axisID;
	public float endV;
	public float mvel;
	public float macc;
}

/// <summary>
/// Puts the double xPos at offset 8 and yPos at 16, for 24 bytes in total.
/// </summary>
[StructLayout( LayoutKind.Sequential )]
internal struct AM4ABayConfigStruct {
	public int bayID;
	public int filler;
	public double xPos;
	public double yPos;
}

/// <summary>
/// Four ints, 16 bytes. AM4ACamParamsBuf and AM4ACamParamsEx start with these same four fields in
/// the same order.
/// </summary>
[StructLayout( LayoutKind.Sequential )]
internal struct AM4ACamParams {
	public int slaveAID;
	public int trajID;
	public int masterXID;
	public int masterAID;
}

/// <summary>
/// Keeps the 16-byte AM4ACamParams prefix and adds four floats for offsets and scaling, giving 32
/// bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct AM4ACamParamsBuf {
	public int slaveAID;
	public int trajID;
	public int masterXID;
	public int masterAID;
	/// <summary>
	/// The floats start at offset 16, right after the four ints shared with AM4ACamParams.
	/// </summary>
	public float masterOffset;
	public float slaveOffset;
	public float masterScaling;
	public float slaveScaling;
}

/// <summary>
/// Repeats AM4ACamParamsBuf field for field and adds four ints at offsets 32 to 44, giving 48
/// bytes. Both shorter cam layouts are prefixes of this one.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct AM4ACamParamsEx {
	public int slaveAID;
	public int trajID;
	public int masterXID;
	public int masterAID;
	public float masterOffset;
	public float slaveOffset;
	public float masterScaling;
	public float slaveScaling;
	/// <summary>
	/// camMode starts at offset 32, where AM4ACamParamsBuf ends.
	/// </summary>
	public int camMode;
	public int startMode;
	public int mDir;
	public int reserved;
}

/// <summary>
/// The offsets are: three ints at 0 to 8, filler1 at 12, six doubles from 16 to 56, arcType at 64
/// and filler2 at 68. Total size is 72 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct AM4ACircleParams {
	public int  mMode;							//!< motion mode: circular/arc
	public int  aDef;							//!< angle definition: cw or ccw
	public int  dir;							//!< final direction of the motion
	/// <summary>
	/// Fills bytes 12 to 15 so endV, the first double, starts at offset 16.
	/// </summary>
	public int filler1;
	public double endV;							//!< end velocity in [mm/sec]
	public double mvel;							//!< max. velocity in [mm/sec]
	public double macc;							//!< max. acceleration in [mm/sec^2]
	public double  ExorCx;							//!< x coord. of the end/center pos,REQUIRED
	public double  EyorCy;							//!< y coord. of the end/center pos,REQUIRED
	public double RorA;							//!< radius/angle
	public int   arcType;						//!< arc type-minor/major when mMode is arc
	/// <summary>
	/// Pads the trailing int pair to 8 bytes, keeping the size at 72, a multiple of 8.
	/// </summary>
	public int filler2;
}

/// <summary>
/// External Command Codes
/// </summary>
internal enum AM4ACmdID { 
	/************************************************************
 * 
 * General Motion Commands 2817-2895
 * 
 ***********************************************************/
	AMXI_FC_AM4A_SET_MACHINE_CONSTANT = 2817,		//!< 0xB01
	/// <summary>
	/// Within a block, codes rise by 1. The trailing comment shows the same value in hex, for
	/// example 2818 = 0xB02.
	/// </summary>
	AMXI_FC_AM4A_GET_MACHINE_CONSTANT = 2818,		//!< 0xB02
	AMXI_FC_AM4A_CARRIER_INPUT_REQ= 2819,			//!< 0xB03
	AMXI_FC_AM4A_CARRIER_OUTPUT_REQ= 2820,		//!< 0xB04
	AMXI_FC_AM4A_RELEASE_WS= 2821,			//!< 0xB05
	AMXI_FC_AM4A_GET_WS_STATUS= 2822,			//!< 0xB06
	AMXI_FC_AM4A_ACTIVATE_TRAJECTORY = 2823,		//!< 0xB07
	AMXI_FC_AM4A_LINEAR_MOTION = 2824,			//!< 0xB08
	AMXI_FC_AM4A_SHORT_AXIS_MOTION = 2825,		//!< 0xB09
	AMXI_FC_AM4A_CIRCLE_MOVE= 2826,			//!< 0xB0A
	AMXI_FC_AM4A_STOP_CARRIER= 2827,			//!< 0xB0B
	AMXI_FC_AM4A_FB_STREAM_CONTROL = 2828,		//!< 0xB0C
	AMXI_FC_AM4A_LANDING_CONTROL = 2829,			//!< 0xB0D
	AMXI_FC_AM4A_REF_STREAM_CONTROL = 2830,		//!< 0xB0E
	AMXI_FC_AM4A_GET_CARRIER_STATUS = 2831,		//!< 0xB0F
	AMXI_FC_AM4A_6DOF_MOTION = 2832,			//!< 0xB10
	AMXI_FC_AM4A_FORCE_MODE_CONTROL = 2833,		//!< 0xB11
	AMXI_FC_AM4A_CAM_CONTROL= 2834,			//!< 0xB12
	AMXI_FC_AM4A_SYN_MOTION = 2835,			//!< 0xB13
	AMXI_FC_AM4A_ASYN_MOTION = 2836,			//!< 0xB14
	AMXI_FC_AM4A_MOTION_BUFFER_CTRL = 2837,		//!< 0xB15
	AMXI_FC_AM4A_XBOT_GROUP_CTRL = 2838,			//!< 0xB16
	AMXI_FC_AM4A_MOTION_MACRO_CTRL=2839,			//!< 0xB17
	AMXI_FC_AM4A_RUN_MACRO_MOTION = 2840,			//!< 0xB18
	AMXI_FC_AM4A_WAIT_UNTIL = 2841,			//!< 0xB19
	AMXI_FC_AM4A_JOGGING_CONTROL = 2842,			//!< 0xB1A
	AMXI_FC_AM4A_CONFIG_DIGITAL_OUTPUT = 2843,	//!< 0xB1B
	AMXI_FC_AM4A_CONFIG_DIGITAL_INPUT = 2844,		//!< 0xB1C
	AMXI_FC_AM4A_WRITE_XBOT_SETTINGS = 2845,		//!< 0xB1D
	AMXI_FC_AM4A_READ_XBOT_SETTINGS = 2846,		//!< 0xB1E
	AMXI_FC_AM4A_PLANET_MOTION_CTRL = 2847,		//!< 0xB1F
	AMXI_FC_AM4A_GET_XBOT_PAYLOAD = 2848,			//!< 0xB20
	AMXI_FC_AM4A_MOTION_INTERRUPT_CTRL =2849,		//!< 0xB21
	AMXI_FC_AM4A_MOBILITY_CONTROL =2850,			//!< 0xB22
	AMXI_FC_AM4A_6DOF_MOTION_VEL = 2851,			//!< 0xB23
	AMXI_FC_AM4A_DEFINE_STEREOTYPE =2852,			//!< 0xB24
	AMXI_FC_AM4A_READ_STEREOTYPE =2853,			//!< 0xB25
	AMXI_FC_AM4A_ASSIGN_STEREOTYPE_2_XBOT =2854,	//!< 0xB26
	AMXI_FC_AM4A_CAM_CONTROL_EX =2855,			//!< 0xB27
	AMXI_FC_AM4A_AUTO_DRIVING =2856,				//!< 0xB28
	AMXI_FC_AM4A_INJECT_NOISE_2_XBOT =2857,		//!< 0xB29
	AMXI_FC_AM4A_SET_MT_OVERRIDE =2858,			//!< 0xB2A
	AMXI_FC_AM4A_LINEAR_MOTION_CALIB =2859,		//!< 0xB2B
	AMXI_FC_AM4A_LINEAR_MOTION_AXIS =2860,		//!< 0xB2C
	AMXI_FC_AM4A_RUN_GCODE_MOTION =2861,			//!< 0xB2D
	AMXI_FC_AM4A_REMOVE_ACCIDENT_XBOT= 2862,		//!< 0xB2E
	AMXI_FC_AM4A_GET_ALL_ACCIDENT_XBOTS=2863,		//!< 0xB2F
	AMXI_FC_AM4A_GET_ACCIDENT_SITE=2864,			//!< 0xB30
	AMXI_FC_AM4A_ELLIPTICAL_MOTION=2865,			//!< 0xB31
	AMXI_FC_AM4A_FB_STREAM_CONTROL_EX 	= 2866,	//!< 0xB32
	AMXI_FC_AM4A_ROTARY_MOTION_P2P=2867,			//!< 0xB33
	AMXI_FC_AM4A_ROTARY_MOTION_SPIN=2868,		//!< 0xB34
	AMXI_FC_AM4A_GET_XBOT_PAYLOAD_EX=2869,		//!< 0xB35
	AMXI_FC_AM4A_SYNC_MOTION_BUFFER=2870,		//!< 0xB36
	AMXI_FC_AM4A_SET_JERK_LIMIT=2871,			//!< 0xB37
	AMXI_FC_AM4A_LINEAR_MOTION_HPERF=2872,		//!< 0xB38
	AMXI_FC_AM4A_VIRTUAL_XBOT_CTRL=2873,			//!< 0xB39
	AMXI_FC_AM4A_TARE_XBOT_PAYLOAD=2874,			//!< 0xB3A
	AMXI_FC_AM4A_SYN_6D_MOTION=2875,				//!< 0xB3B
	AMXI_FC_AM4A_READ_EXT_DI=2876,				//!< 0xB3C
	AMXI_FC_AM4A_WRITE_EXT_DO=2877,				//!< 0xB3D
	AMXI_FC_AM4A_6DOF_MOTION_COMP=2878,			//!< 0xB3E
	AMXI_FC_AM4A_LINEAR_MOTION_AXIS_COMP=2879,	//!< 0xB3F
	AMXI_FC_AM4A_FORCE_MODE_CONTROL_EX=2880,		//!< 0xB40
	AMXI_FC_AM4A_CONFIG_DIGITAL_INPUT_EX=2881,	//!< 0xB41
	AMXI_FC_AM4A_CAM_CONTROL_BF=2882,			//!< 0xB42
	AMXI_FC_AM4A_INJECT_DELAY_NOISE_2_XBOT=2883,	//!< 0xB43
	AMXI_FC_AM4A_GROUP_SINGLE_MOTION=2884,		//!< 0xB44
	AMXI_FC_AM4A_AUTO_DRIVING_W_OVRHNG=2885,		//!< 0xB45
	AMXI_FC_AM4A_GET_STAR_STATUS=2886,			//!< 0xB46
	AMXI_FC_AM4A_GET_STAR_ID=2887,				//!< 0xB47
	AMXI_FC_AM4A_STEREOTYPE_ADD_BOUNDARY=2888,	//!< 0xB48
	AMXI_FC_AM4A_STEREOTYPE_DELETE_BOUNDARY=2889,	//!< 0xB49
	AMXI_FC_AM4A_STEREOTYPE_READ_BOUNDARY=2890,	//!< 0xB4A
	AMXI_FC_AM4A_NBUF_AXIS_MOTION=2891,			//!< 0xB4B
	AMXI_FC_AM4A_ARC_W_HEADING =2892,				//!< 0xB4C
	AMXI_FC_AM4A_SET_POTENTIAL_WELL=2893,			//!< 0xB4D
	AMXI_FC_AM4A_SAT_LIMIT_CTRL=2894,				//!< 0xB4E

    /// <summary>
    /// 2895 (0xB4F) is the last general motion code. The next block starts at 3072.
    /// </summary>
    AMXI_FC_AM4A_MOVE_UNTIL =2895,				//!< 0xB4F

	/************************************************************
	* 
	* Queue Management Commands 3072-3077
	* 
	***********************************************************/
	AMXI_FC_AM4A_QUEUE_BUFFER_CTRL = 3072,			//!< 0xC00
	/// <summary>
	/// From 3072 (0xC00) up to 3167, the queue, auto loading zone, road, star wheel, function, IR,
	/// Studio-PMC, AMTS and AMSL blocks follow one another without gaps. For example, the queue
	/// block ends at 3077 and the auto loading zone block starts at 3078.
	/// </summary>
	AMXI_FC_AM4A_SEND_XBOT_TO_QUEUE = 3073,		//!< 0xC01
	AMXI_FC_AM4A_RELEASE_QUEUE_EXIT = 3074,		//!< 0xC02
	AMXI_FC_AM4A_GET_QUEUE_STATUS = 3075,			//!< 0xC03
	AMXI_FC_AM4A_GET_QUEUE_INFO = 3076,			//!< 0xC04
	AMXI_FC_AM4A_QUEUE_RESERVED1 = 3077,			//!< 0xC05
	
	/************************************************************
	* 
	* Auto Loading Zone Commands 3078-3083
	* 
	***********************************************************/
	AMXI_FC_AM4A_AUTO_LZONE_CTRL =3078,			//!< 0xC06
	AMXI_FC_AM4A_SEND_XBOT_TO_ALZONE =3079,		//!< 0xC07
	AMXI_FC_AM4A_RELEASE_ALZONE_EXIT = 3080,		//!< 0xC08
	AMXI_FC_AM4A_GET_ALZONE_STATUS = 3081,		//!< 0xC09
	AMXI_FC_AM4A_GET_ALZONE_INFO = 3082,			//!< 0xC0A
	AMXI_FC_AM4A_ALZONE_RESERVED1 = 3083,			//!< 0xC0B

	/************************************************************
	* 
	* Road Traffic Commands 3084-3090
	* 
	***********************************************************/
	AMXI_FC_AM4A_ROAD_TRAFFIC_CTRL = 3084,		//!< 0xC0C
	AMXI_FC_AM4A_CONFIG_ROAD_SPACE = 3085,		//!< 0xC0D
	AMXI_FC_AM4A_SEND_XBOT_TO_ROAD = 3086,		//!< 0xC0E
	AMXI_FC_AM4A_RELEASE_ROAD_EXIT = 3087,		//!< 0xC0F
	AMXI_FC_AM4A_GET_ROAD_SPACE_STATUS = 3088,	//!< 0xC10
	AMXI_FC_AM4A_GET_ROAD_INFO = 3089,			//!< 0xC11
	AMXI_FC_AM4A_ROAD_RESERVED1 = 3090,			//!< 0xC12
    /************************************************************
	* 
	* STAR Wheel Block 3091-3096
	* 
	***********************************************************/
	AMXI_FC_AM4A_STAR_WHEEL_CTRL =3091,			//!< 0xC13
	AMXI_FC_AM4A_GET_WHEEL_STATUS=3092,			//!< 0xC14
	AMXI_FC_AM4A_RELEASE_WHEEL_EXIT =3093,		//!< 0xC15
	AMXI_FC_AM4A_SEND_XBOT_TO_WHEEL=3094,		//!< 0xC16
	AMXI_FC_AM4A_GET_WHEEL_INFO =3095,			//!< 0xC17
	AMXI_FC_AM4A_WHEEL_RESERVED1=3096,			//!< 0xC18

	/************************************************************
	* 
	* PMC function management 3097-3102
	* 
	***********************************************************/
	AMXI_FC_AM4A_PMC_FUNC_CTRL=3097,				//!< 0xC19
	AMXI_FC_AM4A_RUN_PMC_FUNC=3098,				//!< 0xC1A
	AMXI_FC_AM4A_QUERY_FUNC_INFO=3099,			//!< 0xC1B
	AMXI_FC_AM4A_UNDO_FUNC_CMDS=3100,				//!< 0xC1C
	AMXI_FC_AM4A_PMC_FUNC_RESERVED1=3101,		//!< 0xC1D
	AMXI_FC_AM4A_PMC_FUNC_RESERVED2=3102,		//!< 0xC1E

	/************************************************************
	* 
	* IR block 3103-3106
	* 
	***********************************************************/
	AMXI_FC_AM4A_GET_IR_STATUS=3103,				//!< 0xC1F
	AMXI_FC_AM4A_IR_RESERVED1=3104,				//!< 0xC20
	AMXI_FC_AM4A_IR_RESERVED2=3105,				//!< 0xC21
	AMXI_FC_AM4A_IR_RESERVED3=3106,				//!< 0xC22

	/************************************************************
	* 
	* Studio-PMC communication block 3107-3109
	* 
	***********************************************************/
	AMXI_FC_AM4A_SAVE_DESIGN_TO_PMC=3107,			//!< 0xC23
	AMXI_FC_AM4A_GET_DESIGN_FROM_PMC=3108,		//!< 0xC24
	AMXI_FC_AM4A_ACTIVATE_DESIGN=3109,			//!< 0xC25

	/************************************************************
	* 
	* AMTS block 3110-3147
	* 
	***********************************************************/
	AMXI_FC_AM4A_AUTODRIVE_ONTO_RAILS = 3110,		//!< 0xC26
	AMXI_FC_AM4A_SEND_XBOT_TO_STATION = 3111,		//!< 0xC27
	AMXI_FC_AM4A_AMTS_RESERVED1 = 3112,			//!< 0xC28
	AMXI_FC_AM4A_AMTS_RESERVED2 = 3113,			//!< 0xC29
	AMXI_FC_AM4A_AMTS_RESERVED3 = 3114,			//!< 0xC2A
	AMXI_FC_AM4A_AMTS_RESERVED4 = 3115,			//!< 0xC2B
	AMXI_FC_AM4A_RECOVER_ACCIDENT_TO_RAIL = 3116,	//!< 0xC2C
	AMXI_FC_AM4A_GET_BAY_XBOT_ID =3117,			//!< 0xC2D
	AMXI_FC_AM4A_STATION_ARRIVAL_EVENT=3118,		//!< 0xC2E
	AMXI_FC_AM4A_GET_XBOT_TARGET_STATION=3119,	//!< 0xC2F
	AMXI_FC_AM4A_GET_STATION_XBOT_IDS=3120,		//!< 0xC30
	AMXI_FC_AM4A_GET_ALL_STATION_XBOT_IDS=3121,	//!< 0xC31
	AMXI_FC_AM4A_GET_STATION_IDS=3122,			//!< 0xC32
	AMXI_FC_AM4A_GET_MULTI_PMC_STATION_IDS=3123,	//!< 0xC33
	AMXI_FC_AM4A_GET_STATION_CONFIG=3124,			//!< 0xC34
	AMXI_FC_AM4A_IS_XBOT_ON_RAIL=3125,			//!< 0xC35
	AMXI_FC_AM4A_AMTS_RESERVED9 = 3126,			//!< 0xC36
	AMXI_FC_AM4A_AMTS_RESERVED10 = 3127,			//!< 0xC37
	AMXI_FC_AM4A_AMTS_RESERVED11 = 3128,			//!< 0xC38
	AMXI_FC_AM4A_AMTS_RESERVED12 = 3129,			//!< 0xC39
	AMXI_FC_AM4A_AMTS_RESERVED13 = 3130,			//!< 0xC3A
	AMXI_FC_AM4A_AMTS_RESERVED14 = 3131,			//!< 0xC3B
	AMXI_FC_AM4A_AMTS_RESERVED15 = 3132,			//!< 0xC3C
	AMXI_FC_AM4A_AMTS_RESERVED16 = 3133,			//!< 0xC3D
	AMXI_FC_AM4A_AMTS_RESERVED17 = 3134,			//!< 0xC3E
	AMXI_FC_AM4A_AMTS_RESERVED18 = 3135,			//!< 0xC3F
	AMXI_FC_AM4A_AMTS_RESERVED19 = 3136,			//!< 0xC40
	AMXI_FC_AM4A_AMTS_RESERVED20 = 3137,			//!< 0xC41
	AMXI_FC_AM4A_AMTS_RESERVED21 = 3138,			//!< 0xC42
	AMXI_FC_AM4A_AMTS_RESERVED22 = 3139,			//!< 0xC43
	AMXI_FC_AM4A_AMTS_RESERVED23 = 3140,			//!< 0xC44
	AMXI_FC_AM4A_AMTS_RESERVED24 = 3141,			//!< 0xC45
	AMXI_FC_AM4A_AMTS_RESERVED25 = 3142,			//!< 0xC46
	AMXI_FC_AM4A_AMTS_RESERVED26 = 3143,			//!< 0xC47
	AMXI_FC_AM4A_AMTS_RESERVED27 = 3144,			//!< 0xC48
	AMXI_FC_AM4A_AMTS_RESERVED28 = 3145,			//!< 0xC49
	AMXI_FC_AM4A_AMTS_RESERVED29 = 3146,			//!< 0xC4A
	AMXI_FC_AM4A_AMTS_RESERVED30 = 3147,			//!< 0xC4B

	/************************************************************
	* 
	* AMSL block 3148-3175
	* 
	***********************************************************/
	AMXI_FC_AM4A_AMSL_CONFIGURE = 3148,	//!< 0xC4C
	AMXI_FC_AM4A_AMSL_POWER = 3149,	//!< 0xC4D
	AMXI_FC_AM4A_AMSL_INITIALIZE = 3150,	//!< 0xC4E
	AMXI_FC_AM4A_AMSL_GET_INIT_STATE = 3151,	//!< 0xC4F
	AMXI_FC_AM4A_AMSL_STATION_CTRL = 3152,	//!< 0xC50
	AMXI_FC_AM4A_AMSL_GET_STATION_STATUS = 3153,	//!< 0xC51
	AMXI_FC_AM4A_AMSL_CLAIM_STATION_READY = 3154,	//!< 0xC52
	AMXI_FC_AM4A_AMSL_GET_STATION_XBOT_IDS = 3155,	//!< 0xC53
	AMXI_FC_AM4A_AMSL_SEND_TO_NEXT_STATION = 3156,	//!< 0xC54
	AMXI_FC_AM4A_AMSL_SET_STATION_STEREOTYPE = 3157,	//!< 0xC55
	AMXI_FC_AM4A_AMSL_SET_STATION_PART_ID = 3158,	//!< 0xC56
	AMXI_FC_AM4A_AMSL_GET_STATION_PART_ID = 3159,	//!< 0xC57
	AMXI_FC_AM4A_AMSL_SET_GLOBAL_ID = 3160,	//!< 0xC58
	AMXI_FC_AM4A_AMSL_ARE_XBOTS_LOADED = 3161,	//!< 0xC59
	AMXI_FC_AM4A_AMSL_START_WEIGHING = 3162,	//!< 0xC5A
	AMXI_FC_AM4A_AMSL_GET_WEIGHT_CHANGE = 3163,	//!< 0xC5B
	AMXI_FC_AM4A_AMSL_RECOVER_ACCIDENTS = 3164,	//!< 0xC5C
	AMXI_FC_AM4A_AMSL_GET_TOTAL_XBOT_COUNT = 3165,	//!< 0xC5D
	AMXI_FC_AM4A_AMSL_INIT_STATION_LEVITATION = 3166,	//!< 0xC5E
	AMXI_FC_AM4A_AMSL_GET_ALL_STATION_STATUS = 3167,	//!< 0xC5F
	/// <summary>
	/// 3168 and 3169 have no name. Casting either value to AM4ACmdID still compiles, but
	/// Enum.IsDefined reports it as undefined.
	/// </summary>
	AMXI_FC_AM4A_AMSL_SAVE_CONFIG_TO_PMC = 3170,	//!< 0xC62
	AMXI_FC_AM4A_AMSL_GET_CONFIG_FROM_PMC = 3171,	//!< 0xC63
	AMXI_FC_AM4A_AMSL_GET_CONFIG_INFO = 3172,	//!< 0xC64
	AMXI_FC_AM4A_AMSL_DELETE_CONFIG = 3173,	//!< 0xC65
	AMXI_FC_AM4A_AMSL_PERF_RESET_THROUGHPUT = 3174,	//!< 0xC66
	AMXI_FC_AM4A_AMSL_PERF_QUERY = 3175,	//!< 0xC67

	/************************************************************
	* 
	* Parts Management Block 3840-3849
	* 
	***********************************************************/
	AMXI_FC_AM4A_LOAD_PART_TO_XBOT	 = 3840,		//!< 0xF00
	/// <summary>
	/// Numbering jumps from 3175 to 3840 (0xF00) here, leaving the values between unnamed.
	/// </summary>
	AMXI_FC_AM4A_UNLOAD_PART_FROM_XBOT = 3841,	//!< 0xF01
	AMXI_FC_AM4A_LOAD_PART_TO_WS = 3842,			//!< 0xF02
	AMXI_FC_AM4A_UNLOAD_PART_FROM_WS = 3843,		//!< 0xF03
	AMXI_FC_AM4A_PART_RESERVED1 = 3844,			//!< 0xF04
	AMXI_FC_AM4A_PART_RESERVED2 = 3845,			//!< 0xF05
	AMXI_FC_AM4A_PART_RESERVED3 = 3846,			//!< 0xF06
	AMXI_FC_AM4A_PART_RESERVED4 = 3847,			//!< 0xF07
	AMXI_FC_AM4A_PART_RESERVED5 = 3848,			//!< 0xF08
	AMXI_FC_AM4A_PART_RESERVED6 = 3849,			//!< 0xF09

	/************************************************************
	* 
	* Linked Mover Block 3850-3857
	* 
	***********************************************************/
	AMXI_FC_AM4A_LINKED_MOVER_DEFINE = 3850,		//!< 0xF0A
	AMXI_FC_AM4A_LINKED_MOVER_CAM_EDIT = 3851,	//!< 0xF0B
	AMXI_FC_AM4A_LINKED_MOVER_ASSIGN = 3852,		//!< 0xF0C
	AMXI_FC_AM4A_LINKED_MOVER_GET_ALL_INST = 3853,//!< 0xF0D
	AMXI_FC_AM4A_LINKED_MOVER_RESERVED2 = 3854,	//!< 0xF0E
	AMXI_FC_AM4A_LINKED_MOVER_RESERVED3 = 3855,	//!< 0xF0F
	AMXI_FC_AM4A_LINKED_MOVER_RESERVED4 = 3856,	//!< 0xF10
	/// <summary>
	/// After this the only external code is 3858, and AMXI_MAX_EXTERNAL_COMMAND_ID is written as
	/// that code plus one, 3859. A new external code added after 3858 needs the marker's expression
	/// moved to it, or the marker will stop covering it.
	/// </summary>
	AMXI_FC_AM4A_LINKED_MOVER_RESERVED5 = 3857,	//!< 0xF11

	/************************************************************
	* 
	* Query Mover Position Block 3858-
	* 
	***********************************************************/
	AMXI_FC_AM4A_GET_SPACED_APART_MOVER_POS = 3858,	//!< 0xF12

    /************************************************************
	* 
	* marker for max value of external command id
	* 
	***********************************************************/
	AMXI_MAX_EXTERNAL_COMMAND_ID = (AMXI_FC_AM4A_GET_SPACED_APART_MOVER_POS + 1),


	/************************************************************
	 * 
	 * External/Internal Command Boundary 61440
	 * 
	 ***********************************************************/ 
	AMXI_FC_AM4A_UPDATE_XBOT_EDOC = 61440,			//!< 0xF000
	/// <summary>
	/// Internal codes start at 61440 (0xF000), far above the external marker. Any id from 3859 up
	/// to 61439 has no name.
	/// </summary>
	AMXI_FC_AM4A_READ_XBOT_EDOC = 61441,			//!< 0xF001
	AMXI_FC_AM4A_ACTIVATE_DEMO = 61442,			//!< 0xF002
	AMXI_FC_AM4A_GET_DEMO_INFO = 61443,			//!< 0xF003
	AMXI_FC_AM4A_GET_DB_STATUS = 61444,			//!< 0xF004
	AMXI_FC_AM4A_DOWNLOAD_TRAJ = 61445,			//!< 0xF005
	AMXI_FC_AM4A_START_TRAJ = 61446,				//!< 0xF006
	AMXI_FC_AM4A_STOP_TRAJ = 61447,				//!< 0xF007
	AMXI_FC_AM4A_PAUSE_TRAJ = 61448,				//!< 0xF008
	AMXI_FC_AM4A_RESUME_TRAJ = 61449,				//!< 0xF009
	AMXI_FC_AM4A_DEFINE_TRACE = 61450,			//!< 0xF00a
	AMXI_FC_AM4A_GENERATE_SW_TRIGGER = 61451,		//!< 0xF00b
	AMXI_FC_AM4A_STOP_TRACE = 61452,				//!< 0xF00c
	AMXI_FC_AM4A_DEALLOCATE_TRACE = 61453,		//!< 0xF00d
	AMXI_FC_AM4A_STOP_AND_DEALLOCATE_ALL_TRACES = 61454,	//!< 0xF00e
	AMXI_FC_AM4A_GET_NBR_FREE_TRACE= 61455,		//!< 0xF00f
	AMXI_FC_AM4A_GET_TRACE = 61456,				//!< 0xF010
	AMXI_FC_AM4A_CHECK_TRACE_STATE = 61457,		//!< 0xF011
	AMXI_FC_AM4A_INTERRUPT_MOTION = 61458,		//!< 0xF012
	AMXI_FC_AM4A_XBOT_LOCK_CTRL= 61459,			//!< 0xF013
	AMXI_FC_AM4A_GET_XBOT_LOCK= 61460,			//!< 0xF014
	AMXI_FC_AM4A_GET_XBOT_STATUS= 61461,			//!< 0xF015
	AMXI_FC_AM4A_NBUF_LINEAR_P2P= 61462,			//!< 0xF016
	AMXI_FC_AM4A_NBUF_SHORT_MOTION=61463,			//!< 0xF017
	AMXI_FC_AM4A_SET_ASYNC_INFO=61464,			//!< 0xF018
	AMXI_FC_AM4A_RESET_ASYNC_STATE=61465,			//!< 0xF019
	AMXI_FC_AM4A_ARRAY_MODE_CONTROL= 61466,		//!< 0xF01A
	AMXI_FC_AM4A_BOUNDARY_CONTROL= 61467,			//!< 0xF01B
	AMXI_FC_AM4A_GET_IR_VARS=61468,				//!< 0xF01C
	AMXI_FC_AM4A_ABORT_MOTION=61469,				//!< 0xF01D
	AMXI_FC_AM4A_SET_CONFIG_MACRO=61470,			//!< 0xF01E
	AMXI_FC_AM4A_ADD_CAM_TRAJ = 61471,			//!< 0xF01F
	AMXI_FC_AM4A_GET_ALL_XBOT_STATUS=61472,		//!< 0xF020
	AMXI_FC_AM4A_INJECT_TRACK_ERR_2_XBOT=61473,	//!< 0xF021
	AMXI_FC_AM4A_ADD_USER_INFO_2_XBOT=61474,		//!< 0xF022
	AMXI_FC_AM4A_READ_XBOT_MOTION_BUF=61475,		//!< 0xF023
	AMXI_FC_AM4A_GET_ALL_BOUNDARIES=61476,		//!< 0xF024
	AMXI_FC_AM4A_SET_XBOT_MLINK =61477,			//!< 0xF025
	AMXI_FC_AM4A_GET_XBOT_ACCIDENT_INFO =61478,	//!< 0xF026
	AMXI_FC_AM4A_DOWNLOAD_MEM_4_DEBUG = 61479,	//!< 0xF027
	AMXI_FC_AM4A_ZONE_ACTIVATION_STEP = 61480,	//!< 0xF028
	/// <summary>
	/// AMXI_MAX_FUNCTION_COMMAND_ID is defined as 61481 + 1 = 61482. A later internal code must
	/// move that expression too, or it will lie outside the marked range.
	/// </summary>
	AMXI_FC_AM4A_SECTOR_ACTIVATION_STEP = 61481,	//!< 0xF029

	/************************************************************
	 * 
	 * marker for max value of external/internal command id
	 * 
	 ***********************************************************/
	AMXI_MAX_FUNCTION_COMMAND_ID = (AMXI_FC_AM4A_SECTOR_ACTIVATION_STEP + 1),
}

	/// <summary>
	/// Unlike the other enums, this one is explicitly marked visible to COM clients. It is also
	/// public, while AM4ACmdID and the structs are internal to the assembly.
	/// </summary>
	[ComVisible(true)]
	public enum ACTIVATIONMODE {
		/// <summary>
		/// There is no member with value 1, so the named values are 0, 2 and 3. A cast of 1
		/// compiles but names nothing.
		/// </summary>
		AUTO_SCAN = 0,
        MANUAL_SCAN = 2,
		EXIT_DISCOVERY = 3,
	}

	/// <summary>
	/// POSITION is 0, so a field of this type that is never set reads as POSITION.
	/// </summary>
	public enum ALLXBOTSFEEDBACKOPTION {
		POSITION = 0,
		REFERENCE = 1,
	}

	/// <summary>
	/// AUTO is 0 and so is the default value. The four explicit directions are 1 to 4.
	/// </summary>
	public enum ALZONEDIRECTION 
	{
    	AUTO 		= 0,
    	POSITIVE_X 	= 1,
    	NEGATIVE_X 	= 2,
    	POSITIVE_Y 	= 3,
    	NEGATIVE_Y 	= 4

	}

	/// <summary>
	/// Values 0 to 3 name the create, delete, activate and deactivate operations. An uninitialised
	/// value means create.
	/// </summary>
	public enum ALZONEOPERATION 
	{
    	CREATE_AUTOLOAD_ZONE 	= 0,
    	DELETE_AUTOLOAD_ZONE 	= 1,
    	ACTIVATE_AUTOLOAD_ZONE 	= 2,
    	DEACTIVATE_AUTOLOAD_ZONE = 3

	}

	/// <summary>
	/// UNDEFINED is 0, so default(ALZONESTATE) reads as UNDEFINED.
	/// </summary>
	public enum ALZONESTATE 
	{
        UNDEFINED       = 0, 
        DEFINED         = 1,
        UNLOADING_ZONE  = 2,   
        LOADING_ZONE    = 3
	}

	/// <summary>
	/// UNLOAD_ZONE is 0, so a default value selects unloading.
	/// </summary>
	public enum ALZONETYPE 
	{
        UNLOAD_ZONE     = 0, 
        LOAD_ZONE       = 1
	}

	/// <summary>
	/// STOP_BEFORE_UNLOAD is 0, so an unset value selects that mode.
	/// </summary>
	public enum ALZONEUNLOADMODE { 
        STOP_BEFORE_UNLOAD = 0, 
        NONSTOP_UNLOAD = 1,  
        MANUAL_UNLOAD = 2
	}
}
