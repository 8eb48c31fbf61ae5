/*
 * Defines the data types passed to and from the controller commands: internal structs with
 * sequential or explicit layout that mirror native memory, and public structs and enums for
 * positions, star wheels, regions, queues, noise, motion buffers, macros, stereotypes, payloads,
 * weighing and scanning. Return structs pair a PMCRTN in PmcRtn with the requested data, so one
 * value carries both the status and the result. Field order and enum values fix the binary and
 * numeric form the data takes across interop, so reordering members changes what is sent.
 */
using System;
using System.Runtime.InteropServices;

namespace IXTELIX
{
    #region Data Structures

    /// <summary>
    /// With default packing, x sits at 0, y at 8, z at 16, rx at 20, ry at 24, rz at 28 and la at
    /// 32, for 40 bytes. The middle four axes are float, so double values stored here lose
    /// precision.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PMC7DOFPos
    {
        public double x;
        public double y;
        public float z;
        public float rx;
        public float ry;
        public float rz;
        public double la;
    }
    /// <summary>
    /// Same first six fields and offsets as PMC7DOFPos without la, for 32 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PMC6DOFPos
    {
        public double x;
        public double y;
        public float z;
        public float rx;
        public float ry;
        public float rz;
    }

    /// <summary>
    /// All six axes are double here, unlike the float axes in the internal 6- and 7-DOF structs.
    /// </summary>
    public struct SixDOFInfo
    {
        public double X;
        public double Y;
        public double Z;
        public double Rx;
        public double Ry;
        public double Rz;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct PMCXYPos
    {
        public double x;
        public double y;
    }
    /// <summary>
    /// All four short axes are double, unlike the float short axes in PMC6DOFPos.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct PMCShortAxisPos
    {
        public double z;
        public double rx;
        public double ry;
        public double rz;
    }

    /// <summary>
    /// Each field sets its own byte offset, so the field groups overlap and writing one group
    /// overwrites the bytes of the others; the 8-byte delay_time covers every int pair at 0 and 4.
    /// The furthest field, b at 32, makes the struct 40 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    [Serializable()]
    internal struct PMXIMacroUnion
    {
        [FieldOffsetAttribute(00)]
        public double delay_time;
        [FieldOffsetAttribute(00)]
        public int chID;
        [FieldOffsetAttribute(04)]
        public int exType;
        [FieldOffsetAttribute(00)]
        public int cmdxID;
        [FieldOffsetAttribute(04)]
        public int cmdType;
        [FieldOffsetAttribute(08)]
        public int cmdLB;
        [FieldOffsetAttribute(12)]
        public int lType;
        [FieldOffsetAttribute(00)]
        public int dispxID;
        [FieldOffsetAttribute(04)]
        public int dispMode;
        [FieldOffsetAttribute(08)]
        public int dispType;
        /// <summary>
        /// filler names the four bytes at 12 in the group that runs on to threshold, a and b; the
        /// same bytes are lType and ctrlErrThreshold in other groups.
        /// </summary>
        [FieldOffsetAttribute(12)]
        public int filler;
        [FieldOffsetAttribute(16)]
        public double threshold;
        [FieldOffsetAttribute(24)]
        public double a;
        [FieldOffsetAttribute(32)]
        public double b;
        [FieldOffsetAttribute(00)]
        public int mXID;
        [FieldOffsetAttribute(04)]
        public int mType;
        [FieldOffsetAttribute(00)]
        public int fID;
        [FieldOffsetAttribute(04)]
        public int fType;
        [FieldOffsetAttribute(00)]
        public int zID;
        [FieldOffsetAttribute(04)]
        public int zType;
        [FieldOffsetAttribute(08)]
        public int zTH;
        [FieldOffsetAttribute(00)]
        public int ctrlErrAxisID;
        [FieldOffsetAttribute(04)]
        public int ctrlErrType;
        [FieldOffsetAttribute(08)]
        public int ctrlErrDir;
        /// <summary>
        /// A float at 12, so it shares bytes with lType and filler; reading those ints after
        /// writing this yields its bit pattern, not a converted number.
        /// </summary>
        [FieldOffsetAttribute(12)]
        public float ctrlErrThreshold;
    }

    /// <summary>
    /// With sequential layout, State at 0 is followed by 4 bytes of padding, the four doubles take
    /// 8 to 40, the three ints take 40 to 52, and the struct pads to 56.
    /// </summary>
    [ComVisible(true)]
    [StructLayout(LayoutKind.Sequential)]
    public struct StarWheelStatus
    {
        public int State;
        public double StartLocationX;
        public double StartLocationY;
        public double EndLocationX;
        public double EndLocationY;
        public int EntranceStatus;
        public int ExitStatus;
        public int ExitXID;
    };

    /// <summary>
    /// This struct has no layout attribute and holds VialLocations as an array reference; NumVials
    /// is a separate field.
    /// </summary>
    public struct StarWheelDefinition
    {
        public double DiscRadius;
        public double MaxDiscSpeed;
        public double MaxXbotAcc;

        public double SyncAngleBegin;
        public double SyncAngleEnd;

        public double DiscCenterX;
        public double DiscCenterY;

        public double StartLocationX;
        public double StartLocationY;

        public double EndLocationX;
        public double EndLocationY;

        public double[] VialLocations;
        public int NumVials;

        public int Direction;

        public int MasterXID;
    }

    /// <summary>
    /// Values are implicit: DEACTIVATE_SECTOR = 0, ACTIVATE_SECTOR = 1, ACTIVATE_DISCOVERY_SECTOR =
    /// 2, EXIT_DISCOVERY_SECTOR = 3, so inserting a member shifts every later value.
    /// </summary>
    public enum SECTOROPERATION
    {
        DEACTIVATE_SECTOR,
        ACTIVATE_SECTOR,
        ACTIVATE_DISCOVERY_SECTOR,
        EXIT_DISCOVERY_SECTOR
    }

    /// <summary>
    /// Each value is explicit, so the members can be reordered without changing their numbers;
    /// UNKNOWN is -1.
    /// </summary>
    public enum SECTORSTATE : int
    {
        UNKNOWN = -1,
        NOT_DEFINED = 0,
        DISCONNECTED = 1,
        INACTIVE_FENCED = 2,
        DEACTIVATING = 3,
        STOPPING = 4,
        ACTIVATING = 5,
        ACTIVATED_FENCED = 6,
        OPERATION = 7,
        LANDED = 8,
        LEVITATED = 9,
        DISCOVER = 10,
    };

    /// <summary>
    /// The corner coordinates are Single, unlike the double area bounds in QueueDefinition.
    /// </summary>
    public struct RegionInfo
    {
        public REGIONTYPE Type;
        public int Status;
        public int ZoneID;
        public ZONEDEFINITION ZDef;
        public Single XBtmLeft;
        public Single YBtmLeft;
        public Single XTopRight;
        public Single YTopRight;
    };

    public struct QueueDefinition
    {
        public double AreaLeftXm;
        public double AreaBottomYm;
        public double AreaRightXm;
        public double AreaTopYm;
        public AREASELECTION EntryLocation;
        public AREASELECTION ExitLocation;
        public double MaxXbotXSizem;
        public double MaxXbotYSizem;
        public double MaxSpeedInQueue;
        public double MaxAccelInQueue;
    };

    public struct QueueStatus
    {
        public bool EntryReadyToReceiveXBot;
        public bool XBotAvailableAtExit;
        public int XBotIDAtExit;
        public double QueueEntryXposm;
        public double QueueEntryYposm;
    };

    public struct QueueStatusReturn
    {
        public PMCRTN PmcRtn;
        public QueueStatus queueStatus;
    };

    public enum NOISETYPE
    {
        SINUSOIDAL_WAVE,
        WHITE_NOISE
    };

    public enum NOISEMODE
    {
        NO_DELAY_NOISE,
        DELAY_NOISE
    };

    public enum NOISEOPERATION
    {
        NOISE_OFF,
        NOISE_ON
    }

    public struct NoiseDefinition
    {
        public AXISNAMES AxisID;
        public double MagnitudeForce;
        public double FrequencyHz;
        public double PhaseRadians;
        public double DurationSec;
    };

    /// <summary>
    /// Same fields as NoiseDefinition plus delaySec.
    /// </summary>
    public struct NoiseWithDelayDefinition
    {
        public AXISNAMES AxisID;
        public double MagnitudeForce;
        public double FrequencyHz;
        public double PhaseRadians;
        public double DurationSec;
        public double delaySec;
    };

    /// <summary>
    /// Pairs the status with TravelTimeSecs, a double.
    /// </summary>
    [ComVisible(true)]
    public struct MotionRtn
    {
        public PMCRTN PmcRtn;
        public double TravelTimeSecs;
    }

    [ComVisible(true)]
    public struct MotionBufferStatus
    {
        public bool isBufferBlocked;
        public int bufferedMotionCount;
        public int firstBufferedMotionCmdLabel;
        public int lastBufferedMotionCmdLabel;
        public int xbotID;
    }

    [ComVisible(true)]
    public struct MotionBufferReturn
    {
        public PMCRTN PmcRtn;
        public MotionBufferStatus motionBufferStatus;
    }

    [ComVisible(true)]
    public struct MotionMacroStatus
    {
        public int macroID;
        public int macroState;
        public int storedCommandsCount;
    }

    [ComVisible(true)]
    public struct MotionMacroReturn
    {
        public PMCRTN PmcRtn;
        public MotionMacroStatus motionMacroStatus;
    }

    [ComVisible(true)]
    public struct MoverProperty
    {
        public int moverID;
        public MOVERPROPERTY propertyID;
        public double propertyValue;
    }

    [ComVisible(true)]
    public struct MoverStereotypeData
    {
        public int performanceLevel;
        public double payloadkg;
        public double payloadPositiveXmFromXBOTCenter;
        public double payloadNegativeXmFromXBOTCenter;
        public double payloadPositiveYmFromXBOTCenter;
        public double payloadNegativeYmFromXBOTCenter;
        public double payloadCGXm;
        public double payloadCGYm;
        public double payloadCGZm;
        public double emergencyDeceleration;
    }

    [ComVisible(true)]
    public struct MoverStereotypeDefinitionReturn
    {
        public PMCRTN PmcRtn;
        public MoverStereotypeData StereotypeData;
    }

    /// <summary>
    /// The array is declared here but sized by the marshalling attribute below.
    /// </summary>
    [ComVisible(true)]
    public struct MoverStereotypeBoundaryReturn
    {
        public PMCRTN PmcRtn;
        public int NumberOfBoundaries;
        /// <summary>
        /// When marshalled, StereotypeData is laid inline as exactly two StereotypeBoundaryData
        /// elements rather than a pointer; NumberOfBoundaries is carried separately.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public StereotypeBoundaryData[] StereotypeData;
    }

    [ComVisible(true)]
    public struct PayloadRtn
    {
        public PMCRTN PmcRtn;
        public XBotPayloadSettings PayloadSettings;
    }

    [ComVisible(true)]
    public struct PayloadWeighingReturn
    {
        public PMCRTN PmcRtn;
        /// <summary>
        /// WeightKG is a float, unlike the double duration passed to PayloadWeighingKg.
        /// </summary>
        public float WeightKG;
    }

    [ComVisible(true)]
    public struct ReadAssignedStereotypeReturn
    {
        public PMCRTN PmcRtn;
        public int AssignedStereotypeID;
    }

    [ComVisible(true)]
    public struct ReadExternalSignalRtn
    {
        public PMCRTN PmcRtn;
        public bool Signal;
    }

    [ComVisible(true)]
    public enum SHORTAXESCENTERMODE
    {
        XBOT_CENTER,
        USER_DEFINED_CENTER_XY
    }

    /// <summary>
    /// Values are implicit, NONE = 0 through REDUCE_87_5 = 3.
    /// </summary>
    public enum SATLIMITLEVEL
    {
        NONE,
        REDUCE_50,
        REDUCE_75,
        REDUCE_87_5
    }

    public enum SATLIMITMODE
    {
        ALL_AXES,
        IN_PLANE,
        OUT_OF_PLANE
    }

    [ComVisible(true)]
    public enum SCANSTATIONSTATE
    {
        IDLE,
        BUSY,
        DONE,
        ERROR
    }

    #endregion
}
