/*
 * Declares the interop structs that fix field order and inline array sizes through sequential or
 * explicit layout and MarshalAs attributes. Because fields are laid out in order, each field's
 * byte offset depends on every field before it, including the filler fields. Public enums and
 * structs carry trigger, mover, zone and status values, and most of them are marked ComVisible.
 * Alongside them are two interfaces, an int extension that tests single bits, and an
 * ArgumentException subtype that can record a mover index. None of these types holds shared state
 * or needs calls in a set order.
 */
using System;
using System.Runtime.InteropServices;
using IXTELIX.Trace;
using BriviVia;

namespace IXTELIX
{
    // small extension methods
    internal static class IntExtensions
    {
        /// <summary>
        /// Shifts bit n into the lowest position and tests whether the result is odd. For x = 6
        /// (binary 110), n = 1 gives 3 % 2 = 1, which is true, and n = 0 gives 6 % 2 = 0, which is
        /// false. The test is != 0 rather than == 1 because for negative x the arithmetic shift
        /// keeps the sign and % returns -1 for odd values, so x = -1, n = 31 still yields true. C#
        /// uses only the low five bits of n, so n = 32 tests bit 0.
        /// </summary>
        public static bool IsBit(this int x, int n)
        {
            return (x >> n) % 2 != 0;
        }
    }

    #region structs
    /// <summary>
    /// This struct has no StructLayout attribute, like the other plain structs here, so it gets
    /// sequential layout and its fields marshal in declaration order. SizeConst counts elements, so
    /// wiringInfo is 4 * 200 = 800 ints inline, and errMsg is a fixed buffer of 3000 characters
    /// into which a longer string is truncated.
    /// </summary>
    internal struct TM4AWiringInfoStruct
    {
	    public int errFlwID;
        public int filler2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4 * 200)] public int[,] wiringInfo;
	    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3000)] public string errMsg;
    }

    /// <summary>
    /// Each ByValArray field is an inline block of SizeConst elements, and the marshaler rejects a
    /// managed array shorter than that. Callers therefore allocate new int[250] for xbotID and
    /// xbotIDP before passing this struct to native code.
    /// </summary>
    internal struct TM4ASectorStatus
    {
	    public int state;
        public int xNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)] public int[] xbotID;
        /// <summary>
        /// Occupies four bytes between xbotID and xNumP; removing it would shift xNumP and xbotIDP
        /// to different native offsets.
        /// </summary>
        public int filler;
        public int xNumP;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)] public int[] xbotIDP;
    }

    /// <summary>
    /// Begins with the same fields as TM4ASectorStatus but uses 200-entry arrays and adds two
    /// trailing floats, so the two structs have different sizes and are not interchangeable.
    /// </summary>
    internal struct TM4AZoneStatusEx
    {
        public int state;
        public int xNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)] public int[] xbotID;
        public int filler;
        public int xNumP;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)] public int[] xbotIDP;
        public float vFactor;
        public float aFactor;
    }

    /// <summary>
    /// Holds four 250-entry arrays inline after two 4-byte fields, giving 8 + 4 * 250 * 4 + 4 =
    /// 4012 bytes. The value of numXbots does not change how many entries are marshaled.
    /// </summary>
    internal struct TM4ASetXIDFromKeyInput
    {
        public uint numXbots;
        public int filler1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)] public int[] rtID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)] public uint[] rLow;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)] public uint[] rHigh;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)] public int[] orient;
        public int filler2;
    }

    /// <summary>
    /// Its single 250-entry array matches the capacity of the arrays in TM4ASetXIDFromKeyInput.
    /// </summary>
    internal struct TM4ASetXIDFromKeyResult
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)] public int[] isExistingXbot;
        public int filler1;
        public int filler2;
    }

    internal struct TM4ASetPMCConfigXMLStruct
    {
        public int errFlwID;
        public int filler;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3000)] public string errMsg;
    }

    /// <summary>
    /// Unlike TM4AZoneStatusEx, its arrays hold 32 entries, and mode and filler are two shorts that
    /// together take four bytes, keeping xNumP at offset 140. Tracing the offsets, xbotIDP ends at
    /// 272 and the four 4-byte fields that follow end at 288, so cx starts on an 8-byte boundary
    /// with no padding and the struct totals 312 bytes.
    /// </summary>
    internal struct TM4AZoneStatus
    {
        public int state;
        public int xNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] public int[] xbotID;
        public short mode;
        public short filler;
        public int xNumP;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] public int[] xbotIDP;
        public float vFactor;
        public float aFactor;
        public int zlimit;
        public float hlimit;
        public double cx;
        public double cy;
        public float hDx;
        public float hDy;
    }

    /// <summary>
    /// Holds 1024 floats, which is 4096 bytes per buffer.
    /// </summary>
    internal struct TM4ARefBuf
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)] public float[] points;
    }
    /// <summary>
    /// axisID and bufID each hold seven entries inline. label holds 200 chars whose native width
    /// follows the struct's character set, one byte each under the default ANSI setting.
    /// </summary>
    internal struct TM4ATrajHead
    {
        public int axisNum;
        public int axisType;
        public int filler;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)] public int[] axisID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)] public int[] bufID;
        public float interval;
        public int len;
        public int trajID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)] public char[] label;
    }
    /// <summary>
    /// Embeds 64 TM4ATrajHead entries and 1792 TM4ARefBuf entries inline. The buffers alone come to
    /// 1792 * 1024 = 1,835,008 floats, or 7,340,032 bytes, and all of it is copied each time the
    /// struct is marshaled.
    /// </summary>
    internal struct TM4ATrajConfig
    {
        public int trajNum;
        public int filler;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public TM4ATrajHead[] head;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1792)]
        public TM4ARefBuf[] buf;
    }
    /// <summary>
    /// Shares its first six fields with TM4AMoverInfoEx and then adds more fields. xstatus and
    /// pType form one four-byte pair of shorts, and xbotLabel and filler1 form another, which keeps
    /// filler2 4-byte aligned.
    /// </summary>
    internal struct TM4AMoverInfo
    {
        public PMC7DOFPos pos;
        public int mType;
        public short slotID;
        public short xbotID;
        public int isScanned;
        public int orient;

        public short xstatus;
        public short pType;

        public ushort xbotLabel;
        public ushort filler1;
        public int filler2;

        public int filler3;

    }

    internal struct TM4AMoverInfoEx
    {
        public PMC7DOFPos pos;
        public int mType;
        public short slotID;
        public short xbotID;
        public int isScanned;
        public int orient;
    }

    /// <summary>
    /// Explicit layout places every member at offset 0, so the members overlap. The union is as
    /// large as its largest member, and writing one member overwrites the bytes of the others.
    /// Nothing in the union itself records which member currently holds valid data.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct TM4AMacroDataUnion
    {
        [FieldOffset(0)] public TM4AMacroLinear linear;
        [FieldOffset(0)] public TM4AMacroShort saxis;
        [FieldOffset(0)] public TM4AMacroArc arc;
        [FieldOffset(0)] public TM4AMacroTraj traj;
        [FieldOffset(0)] public TM4AMacro6DOF sixD;
        [FieldOffset(0)] public TM4AMacroMacro macro;
        [FieldOffset(0)] public TM4AMacroTrigger trig;
    }

    /// <summary>
    /// data is a raw inline block of 32 * 4 = 128 bytes, not a typed member.
    /// </summary>
    internal struct TM4AMacroInfo
    {
        public int type;
        public int label;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32 * 4)] public byte[] data;
    }

    internal struct TM4AMacroLinear
    {
        public int mode;
        public int type;
        public TM4AMLinearParams mInfo;
    }

    internal struct TM4AMacroMacro
    {
        public int reserved;
        public int macroID;
    }

    internal struct TM4AMacroShort
    {
        public int mode;
        public PMCShortAxisPos mPos;
        public PMCShortAxisPos mVel;
    }

    internal struct TM4AMacroTraj
    {
        public int isDemo;
        public int trajID;
    }

    internal struct TM4AMacroTrigger
    {
        public int type;
        public int count;
        public PMXIMacroUnion data;
    }

    internal struct TM4AMacroConfig
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)] public int[] enable;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)] public int[] num;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)] public TM4AMacroBuffer[] buffer;
    }

    internal struct TM4ATimeStruct
    {
        public int year;
        public int month;
        public int day;
        public int hour;
        public int minute;
        public int second;
    }

    /// <summary>
    /// The Serializable attribute lets runtime serializers copy this struct together with its
    /// arrays. offsets holds 6 floats. Each of the six two-dimensional tables marshals as 14 floats
    /// in total, because SizeConst counts elements, not rows, which gives 6 + 6 * 14 = 90 floats
    /// after the two uints.
    /// </summary>
    [Serializable]
    internal struct TM4AXbotCompTable
    {
        public uint xIDL;
        public uint xIDH;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public float[] offsets;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)] public float[,] xSin;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)] public float[,] xCos;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)] public float[,] ySin;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)] public float[,] yCos;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)] public float[,] rzSin;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)] public float[,] rzCos;
    }

    /// <summary>
    /// Embeds TMXIDiagnData by value as its first field, so its 40 bytes come before update_rate,
    /// which sits at offset 40.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]internal struct TMXITraceParams
    {
	    public TMXIDiagnData data_id;
	    public int update_rate;
	    public int start_trigger_mover_id;
	    public int start_trigger_event;
	    public int start_trigger_count;
        public int stop_trigger_mover_id;
	    public int stop_trigger_event;
	    public int post_trigger_len;
        public int contextID;
    }

    /// <summary>
    /// trace_buf is an inline array of 100000 doubles, or 800,000 bytes, and every marshal copies
    /// the whole buffer regardless of nbr_trace_values. The array starts at byte 64 (8 + 4 * 4 +
    /// 40), which is already 8-byte aligned.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]internal struct TMXITraceData
    {
	    public double sample_period;
	    public int trace_update_rate;
	    public int start_trigger_index;
	    public int stop_trigger_index;
	    public int nbr_trace_values;
        public TMXIDiagnData trace_data;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100000)] public double[] trace_buf;
    }

    /// <summary>
    /// Contains ten ints, 40 bytes in total. filler1 follows type and filler2 follows var3, so var1
    /// to var7 are not contiguous in memory.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]internal struct TMXIDiagnData
    {
	    public int type;
        public int filler1;
        public int var1;
        public int var2;
        public int var3;
        public int filler2;
        public int var4;
        public int var5;
        public int var6;
        public int var7;

    }

    /// <summary>
    /// Totals 288 bytes: four ints (16), the 12 ushorts of DNA (24), two uints (8), four licWord
    /// ints (16), two more uints (8) and 54 reserved ints (216). The DNA array ends at offset 40,
    /// which keeps sn 4-byte aligned.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]internal struct TM4APmcLicInfo
    {
        public int mFlw4R;
        public int mMover4R;
        public int mFlw4S;
        public int mMover4S;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)] public ushort[] DNA;
        public uint sn;
        public uint fw;
        public int licWord0;
        public int licWord1;
        public int licWord2;
        public int licWord3;
        public uint licExpDate;
        public uint licRcd;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 54)] public int[] licReserved;
    }

    [StructLayout(LayoutKind.Sequential)]internal struct TM4ATMSStatus
    {
        public int ccSta;
        public int searchedMNum;
        public int errorCode;
        public float power;
        public float maxCPUT;
        public float maxPAT;
        public float maxMT;
        public int PIOSta;
        public int ECATSta;
        public int xIDScanFlag;
    }

    [StructLayout(LayoutKind.Sequential)]internal struct TM4AUserCalibInfo
    {
        public int saveToDisk;
        public int option;
        public int filler1;
        public int filler2;
        public TM4AXbotRefCalibInfo info;
    }

    /// <summary>
    /// Holds, for a single entry, the rLow, rHigh and orient values that TM4ASetXIDFromKeyInput
    /// holds as 250-entry arrays.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]internal struct TM4AXIDInfoSingle
    {
        public int xbotID;
        public uint rLow;
        public uint rHigh;
        public int orient;
    }
    #endregion

    #region TriggerTypes

    /// <summary>
    /// ComVisible(true) exposes each trigger enum to COM clients. Because the values are set
    /// explicitly, reordering the members would not change their numbers.
    /// </summary>
    [ComVisible(true)]
    public enum TRIGGERSOURCE
    {
        TIME_DELAY = 0,
        EXTERNAL_DI = 1,
        FIELDBUS_DI = 2,
        CMD_LABEL = 3,
        DISPLACEMENT = 4
    };
    [ComVisible(true)]
    public enum TRIGGEREDGETYPE
    {
        RISING_EDGE = 0,
        FALLING_EDGE = 1,
        IS_ONE = 2,
        IS_ZERO = 3
    };
    [ComVisible(true)]
    public enum TRIGGERCMDTYPE
    {
        MOTION_COMMAND = 0,
        RUNMACRO_COMMAND = 1
    };
    [ComVisible(true)]
    public enum TRIGGERCMDLABELTYPE
    {
        CMD_START = 0,
        CMD_FINISH = 1,
        CMD_EXECUTING = 2
    };
    [ComVisible(true)]
    public enum TRIGGERDISPLACEMENTMODE
    {
        X_ONLY = 0,
        Y_ONLY = 1,
        AX_BY = 2
    };
    [ComVisible(true)]
    public enum TRIGGERDISPLACEMENTTYPE
    {
        GREATER_THAN = 0,
        LESS_THAN = 1,
        POSITIVE_CROSS = 2,
        NEGATIVE_CROSS = 3
    };
    [ComVisible(true)]
    public enum WAITUNTILSTARTOPTION
    {
        STARTATEXECUTION = 0,
        STARTATRECEIVED = 1,
        SPECIFYSTARTCONDITION = 2
    };

    /// <summary>
    /// Has no TRIGGERSOURCE or WAITUNTILSTARTOPTION field, so this struct on its own does not say
    /// which of its fields apply. triggerCmdLabel is a ushort, the same width as
    /// XBotStatus.cmdLabel.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public struct WaitUntilTriggerParams
    {
        public double delaySecs;
        public int externalOrFBInputChannelID;
        public TRIGGEREDGETYPE edgeType;
        public int triggerXbotID;
        public ushort triggerCmdLabel;
        public TRIGGERCMDTYPE triggerCmdType;
        public TRIGGERCMDLABELTYPE CmdLabelTriggerType;
        public TRIGGERDISPLACEMENTTYPE displacementTriggerType;
        public TRIGGERDISPLACEMENTMODE displacementTriggerMode;
        public double lineParamAx;
        public double lineParamBy;
        public double displacementThresholdMeters;
    }
#endregion

    #region Public types

    public enum TRACKINGFAILURETYPE
    {
        FATAL_TRACKING_ERR = 0,
        SELF_RECOVERABLE_ERR = 1
    };

    [ComVisible(true)]
    public struct TargetStation
    {
        public PMCRTN PmcRtn;
        public int StationId;
        public int BayId;
    }

    /// <summary>
    /// Holds seven independent flags. Under default struct marshaling each bool becomes a four-byte
    /// Win32 BOOL.
    /// </summary>
    public struct TrajectoryAxesDefinition
    {
        public bool XAxis;
        public bool YAxis;
        public bool ZAxis;
        public bool RxAxis;
        public bool RyAxis;
        public bool RzAxis;
        public bool DigitalInput;
    }

    /// <summary>
    /// The numbering does not follow bool conventions: TRUE is 0 and FALSE is -1. As a result,
    /// default(TriState) and any field left unset read as TRUE, and (int)TriState.TRUE != 0
    /// evaluates to false.
    /// </summary>
    [ComVisible(true)]
    public enum TriState
    {
        FALSE = -1,
        TRUE = 0,
        Unknown = 1
    };

    [ComVisible(true)]
    public enum XBOTORIENTATION
    {
        Deg_0 = 0,
        Deg_90 = 1,
        Deg_180 = 2,
        Deg_270 = 3
    };

    /// <summary>
    /// default(XBOTSTATE) is XBOT_UNDETECTED (0), and the two negative states sort below it.
    /// </summary>
    [ComVisible(true)]
    public enum XBOTSTATE
    {
        XBOT_PREVIEW = -2,
        XBOT_UNKNOWN = -1,
        XBOT_UNDETECTED = 0,
        XBOT_DISCOVERING = 1,
        XBOT_LANDED = 2,
        XBOT_IDLE = 3,
        XBOT_DISABLED = 4,
        XBOT_MOTION = 5,
        XBOT_WAIT = 6,
        XBOT_STOPPING = 7,
        XBOT_OBSTACLE_DETECTED = 8,
        XBOT_HOLDPOSITION = 9,
        XBOT_STOPPED = 10,
        XBOT_RESERVED = 11,
        XBOT_RESERVED1 = 12,
        XBOT_RESERVED2 = 13,
        XBOT_ERROR = 14,
        XBOT_UNINSTALLED = 15
    };

    /// <summary>
    /// Names share values in pairs; for example, M306 and M409 are both 0, and M325 and M433 are
    /// both 22. So M306 == M409 is true, and ToString on such a value may return either name.
    /// Numbers that are not listed, such as 1 or 7, print as plain digits when cast to this type.
    /// </summary>
    [ComVisible(true)]
    public enum XBOTTYPE
    {
        M306 = 0,
        M308X = 2,
        M308Y = 3,
        M309X = 4,
        M309Y = 5,
        M310 = 6,
        M311X = 8,
        M311Y = 9,
        M312 = 12,
        M313 = 14,
        M315X = 16,
        M315Y = 17,
        M317 = 18,
        M318 = 20,
        M325 = 22,
        M409 = 0,
        M411X = 2,
        M411Y = 3,
        M412X = 4,
        M412Y = 5,
        M413 = 6,
        M416 = 12,
        M418 = 14,
        M420X = 16,
        M420Y = 17,
        M422 = 18,
        M424 = 20,
        M433 = 22
    };

    [ComVisible(true)]
    public struct XBotForceSetting
    {
        public double Fx;
        public double Fy;
        public double Fz;
        public double Tx;
        public double Ty;
        public double Tz;
    }

    /// <summary>
    /// XBotIDsArray marshals as 32 inline entries regardless of XBotCount.
    /// </summary>
    [ComVisible(true)]
    public struct XBotIDs
    {
        public PMCRTN PmcRtn;
        public int XBotCount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] public int[] XBotIDsArray;
    }

    [ComVisible(true)]
    public struct XBotInfo
    {
        public double XPos;
        public double YPos;
        public double ZPos;
        public double RxPos;
        public double RyPos;
        public double RzPos;
        public XBOTSTATE XBotState;
        public int XbotID;
        public XBOTTYPE XbotType;
    }

    [ComVisible(true)]
    public struct XBotPayloadSettings
    {
        public double payloadkg;
        public double payloadCGHeightm;
        public double payloadDimensionXm;
        public double payloadDimensionYm;
    }

    public struct XBotScanStatus
    {
        public int XBotID;
        public bool IsScanned;
    }

    /// <summary>
    /// By default its bool fields marshal as four-byte values, and FeedbackPositionSI is an inline
    /// block of six doubles.
    /// </summary>
    [ComVisible(true)]
    public struct XBotStatus
    {
        public PMCRTN PmcRtn;
        public XBOTSTATE XBOTState;
        public ushort cmdLabel;
        public bool inForceMode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)] public double[] FeedbackPositionSI;
        public bool isConnectedToGroup;
        public int connectedGroupID;
        public bool isMotionBufferBlocked;
        public int bufferedMotionCount;
        public int stereotypeID;
        public XBOTTYPE moverType;
    }

    [ComVisible(true)]
    public struct XbotOnRailRtn
    {
        public PMCRTN PmcRtn;
        public bool OnRail;
    }

    /// <summary>
    /// UNFENCED is -1, so default(ZONEDEFINITION) is USER_ZONE.
    /// </summary>
    public enum ZONEDEFINITION
    {
        UNFENCED = -1,
        USER_ZONE = 0,
        AUTO_LOADING_ZONE = 1,
        SECTOR_ZONE = 2,
        XBOT_ACCIDENT_ZONE = 3,
        FLYWAY_ACCIDENT_ZONE = 4,
        DYNAMIC_FENCE = 5
    };

    public enum ZONEOPERATION
    {
        DEACTIVATE_ZONE = 0,
        ACTIVATE_ZONE = 1,
        ACTIVATE_DISCOVERY_ZONE = 2,
        EXIT_DISCOVERY_ZONE = 3
    };

    public enum ZONEOVERRIDEMODE
    {
        RATIO = 0,
        ABSOLUTE = 1
    };

    /// <summary>
    /// default(ZONESTATE) is UNDEFINED (0), not UNKNOWN.
    /// </summary>
    [ComVisible(true)]
    public enum ZONESTATE
    {
        UNKNOWN = -1,
        UNDEFINED = 0,
        ACTIVATED_UNFENCED = 1,
        DEACTIVATING = 2,
        LOADING_FENCED = 3,
        ACTIVATING = 4,
        ACTIVATED_FENCED = 5,
        ERROR = 6,
        LANDED = 7,
        LEVITATED = 8,
        DISCOVER = 9
    };
    #endregion

    #region Interface

    /// <summary>
    /// Supplies the current time through an instance, so each implementation decides what Now
    /// returns.
    /// </summary>
    public interface ICurrentTimeGetter    
	{
	    DateTime Now { get; }
	}

	public interface ISelectableXBot
	{
	    bool Selected { get; set; }
		uint HostID { get; }
	}
    #endregion

    #region Exception classes

    /// <summary>
    /// Derives from ArgumentException, so a catch block for ArgumentException also catches it.
    /// XBotIndex is set only by the two constructors that take an index; the other two leave it at
    /// 0, which looks the same as a real index of 0.
    /// </summary>
    [Serializable]
    public class MoverRefNotValidException : ArgumentException
    {
        public int XBotIndex { get; private set; }

        public MoverRefNotValidException()
            : base("Data error: PmcRtn.XbotIndex is not a valid mover reference")
        {
        }

        /// <summary>
        /// Builds the message from the index, so an index of 5 gives "Data error: PmcRtn.XbotIndex
        /// (5) is not a valid mover reference".
        /// </summary>
        public MoverRefNotValidException(int xbotIndex)
            : base("Data error: PmcRtn.XbotIndex (" + xbotIndex + ") is not a valid mover reference")
        {
            XBotIndex = xbotIndex;
        }

        public MoverRefNotValidException(string message)
            : base(message)
        {
        }

        public MoverRefNotValidException(int xbotIndex, string message)
            : base(message)
        {
            XBotIndex = xbotIndex;
        }
    }
    #endregion

}
