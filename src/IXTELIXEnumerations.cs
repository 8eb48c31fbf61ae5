using System;
using System.Runtime.InteropServices;

namespace IXTELIX
{
    [ComVisibleAttribute(true)]
    public enum PMCRTN
    {
        SAVE_FILE_FAILED = -3,              /* General error in saving a config file         */
        EXCEPTION = -2,
        NONETWORK = -1,
        ALLOK = 0,
        SYSTEMERROR = 1,
        WRONGPMCSTATE = 8192,
        NOMASTERSHIP = 8193,
        MASTERSHIP_TIMEOUT = 8194,
        WRONG_GROUP_STATE = 8195,      /* Property of the group is not set properly     */
        WRONG_MACRO_STATE = 8196,      /* Property of the macro is not set properly     */
        WRONG_DIGITAL_IO_STATE = 8197, /* Property of the digital IO is not set properly */
        WRONG_FLYWAY_STATE = 8198,      /* Property of the flyway is not set properly    */
        NO_ROUTING_SOLUTION = 8200,    /* Routing issue probably caused by overhang     */
        COMMUNICATION_TIMEOUT = 8201,  /* Communication timeout                         */
        NO_LICENSE = 8202,				/* No License for specific parameter             */
        UNDEFINED_STEREOTYPE = 8203,	/* The specified stereotype type and ID is undefinded    */
        EVENT_ID_BUSY = 8204,			/*  The event node is busy or being used */
        EVENT_BUFFER_FULL = 8205,       /*  The Event buffer is already full  */
        CONFIG_BACKUP_FAILURE = 8207,   /* Failed to back-up (or overwrite) an existing PMC config file */
        CONFIG_READING_FAILURE = 8208,  /* Failed to read in a configuration definition from a PMC config file */
        FILE_OPEN_FAILURE = 8209,       /* Failed to open file of the output type specified */
        GCODE_SAVE_FAILURE = 8210,      /* Failed to save GCODE traces in simulation mode */
        INVALID_GCODE = 8211,           /* GCODE validation failure*/
        NO_SCANNING_SOLUTION = 8212,    /* Scanning is not possible due to motion curve or destination violations*/
        INTERNAL_COMMAND_ERROR = 8213,  /* Scanning is not possible due to severe server/module issues*/


        WRONGXBOTSTATE = 12288,         /* Property of the xBot is not set properly      */
        WRONGXBOTPOSITION = 12289,      /* Requested command is not possible due to xBot position constraints */
        XBOT_WEIGHING_TIMEOUT = 12290,  /* xBot cannot be weighed because its load is not stable*/
        WRONG_XBOT_TYPE = 12292,        /* Operation cannot be performed on selected xBot type */


        INVALIDPARAMS = 16384,          /* Mal-formed command parameter set              */
        INVALID_XML = 16385,            /* Design is not according to GRAPHML schema     */
        INVALID_WIRING = 16386,         /* Track network structure is not correct        */
        INVALID_DESIGN = 16387,         /* Track network structure is not correct        */


        WRONG_QUEUE_STATE = 20480,      /* Requested operation is not valid for queue state.  */
        WRONG_ZONE_STATE = 20481,      /* Requested operation is not valid for zone state.  */
        ZONE_NOT_AVAILABLE = 20482,      /* Requested operation is not performed because zone is not available.  */
        WRONG_AL_ZONE_STATE = 20483,      /* Requested operation is not valid for auto loading state.  */
        WRONG_TRAFFICROAD_STATE = 20484,   /* Requested trafficroad is not available for operation   */
        WRONG_STARWHEEL_STATE = 20485,      /* Requested starwheel is not available for operation   */
        FUNCTION_BUFFER_FULL = 20486,        /* Function buffer is full, no more functions can be called */
        RUN_FUNCTION_FAILURE = 20487,        /* Error in required function */
        WRONG_SECTOR_STATE = 20488,          /* Requested sector is not available for operation   */
        SECTOR_NOT_AVALIABLE = 20489,          /* Requested sector state is stable, another commands in progress   */

        TRACE_NOT_DEFINED = 24576,           /* Waypoint for specified track point do  not exist at all */
        INVALID_TRACE = 24577,				/* Specified track does not contain any waypoints */
        TRACE_NOT_READY = 24578,             /* Specified track does not contain waypoints and/or preplanned motions */


        DESIGN_NOT_ACTIVE = 28672,			/* No design is active, but the requested command is not supported */


        CODE_GENERATION_ONLY = 65534,  /* When REAL MODE is not selected and Generate Code is selected as an option  */
        INVALIDCOMMAND = 65535
    }

    [ComVisibleAttribute(true)]
    public enum PMCSTATUS
    {
        PMC_UNKNOWN = -1,
        PMC_BOOTING = 0,
        PMC_INACTIVE = 1,
        PMC_ACTIVATING = 2,
        PMC_DISCOVERY = 3,
        PMC_SERVICE = 4,
        PMC_FULLCTRL = 5,
        PMC_INTELLIGENTCTRL = 6,
        PMC_DEACTIVATING = 7,
        PMC_ERRORHANDLING = 8,
        PMC_ERROR = 9
    }

    [ComVisibleAttribute(true)]
    public enum LEVITATEOPTIONS
    {
        LAND,
        LEVITATE
    }

    [ComVisibleAttribute(true)]
    public enum LEVITATIONSPEED
    {
        APPROX_1600MS,
        APPROX_800MS,
        APPROX_400MS,
        APPROX_200MS,
        APPROX_100MS,
        APPROX_50MS
    }

    [ComVisibleAttribute(true)]
    public enum LINEARPATHTYPE
    {
        DIRECT,
        XTHENY,
        YTHENX
    }

    internal enum PMCSimMode
    {
        PMC_REAL_MODE,
        PMC_SIM_MODE_S,
        PMC_SMI_MODE_M,
        PMC_MAX_SIM_MODE
    }

    internal enum PMCXIDMode
    {
        PMC_REAL_TIME_ID_DFT,
        PMC_ABSOLUTE_ID_WO_ORI,
        PMC_ABSOLUTE_ID_W_ORI,

        PMC_REAL_TIME_ID_USER = 256,
        PMC_REAL_TIME_ID_LOGGING,

        PMC_MAX_XID_MODE
    }

    [ComVisibleAttribute(true)]
    public enum POSITIONMODE
    {
        ABSOLUTE,
        RELATIVE
    }

    public enum REGIONTYPE
    {
        INNER,
        FENCED
    }

    public enum LOGTYPE
    {
        ALL_LOG,
        WARNING_LOG,
        ERROR_LOG
    }

    public enum SHORTAXIS
    {
        Z = 3,
        RX = 4,
        RY = 5,
        RZ = 6
    }

    public enum JERKLIMAXIS
    {
        X = 1,
        Z = 3,
        Rx = 4,
        Ry = 5,
        Rz = 6
    }

    public enum JOGGINGOPERATION
    {
        JOGGING_OFF,
        JOGGING_ON
    }

    [ComVisibleAttribute(true)]
    public enum MOTIONINTERRUPTOPTIONS
    {
        RESUME,
        PAUSE
    }

    internal enum PMCAxisID
    {
        PMC_AXIS_X,
        PMC_AXIS_Y,
        PMC_AXIS_Z,
        PMC_AXIS_RX,
        PMC_AXIS_RY,
        PMC_AXIS_RZ,
        PMC_AXIS_LA,
        PMC_MAX_AXIS_ID
    }

    [ComVisibleAttribute(true)]
    public enum MOTIONBUFFEROPTIONS
    {
        BLOCKBUFFER,
        RELEASEBUFFER,
        CLEARBUFFER
    }

    [ComVisibleAttribute(true)]
    public enum MOTIONMACROOPTIONS
    {
        CLEARMACRO = 0x00,
        SAVEMACRO = 0x02,
        QUERYSTATUS = 0x04
    }

    [ComVisibleAttribute(true)]
    public enum MOVERPROPERTY
    {
        INVALIDPROPERTY = -1,
        MOVERTYPE_0,
        PAYLOADKG_1,
        CGHEIGHTM_2,
        XDIMENSIONM_3,
        RESERVED_4,
        YDIMENSIONM_5,
        RESERVED2_6,
        MAXACCELERATION_7
    }

    [ComVisibleAttribute(true)]
    public enum MOBILITYOPTIONS
    {
        DISABLE,
        LAND,
        LEVITATE
    }

    [ComVisibleAttribute(true)]
    public enum PLANETOPTIONS
    {
        REMOVEPLANETS,
        ADDPLANETS
    }

    [Obsolete("MOVERTYPE enum is obsolete, please use XBOTTYPE instead.", false)]
    public enum MOVERTYPE
    {
        M3_06 = 0,  /* Magnea 500g */
        RESERVED1,
        M3_08X,		/* Comet 2kg */
        M3_08Y,
        M3_09X,		/* Comet 2kgLevInc */
        M3_09Y,
        M3_10,		/* Meteor 1kg */
        RESERVED7,
        M3_11X,		/* Star 1250g */
        M3_11Y,
        RESERVED10,
        RESERVED11,
        M3_12,		/* Asteroid 8kg */
        RESERVED13,
        M3_13,		/* Planetoid 4kg */
        RESERVED15,
        M3_15X,		/* Orbiter3 4kg */
        M3_15Y,
        M3_17,		/* Pixie p22 3kg */
        RESERVED19,
        M3_18,		/* MiniZoom2 3kg */
        RESERVED21,
        M3_25,		/* Minotaur200 1kg */
        RESERVED23
    };

    public enum RECOVERXBOTMODE
    {
        RESUME,
        PAUSE,
        STOP
    }

    public enum RECOVERXBOTOPTIONS
    {
        DEFAULT,
        RESUME_PREV_SHORT_AXES
    }

    public enum ROTATIONMODE
    {
        NO_ANGLE_WRAP = 0,
        WRAP_TO_2PI_CCW = 1,
        WRAP_TO_2PI_CW = -1
    }

    public enum MOTIONDIRECTION
    {
        POSITIVE_X,
        NEGATIVE_X,
        POSITIVE_Y,
        NEGATIVE_Y
    }

    public enum QUEUEOPERATION
    {
        CREATE_QUEUE,
        DELETE_QUEUE
    }

    internal enum LOGGEDMOTIONTYPES
    {
        UNKNOWN = -1,
        REF_X,
        REF_Y,
        REF_Z,
        REF_RX,
        REF_RY,
        REF_RZ,
        FB_X,
        FB_Y,
        FB_Z,
        FB_RX,
        FB_RY,
        FB_RZ,
        REF_FX,
        REF_FY,
        REF_FZ,
        FB_FX,
        FB_FY,
        FB_FZ,
        FB_FRX,
        FB_FRY,
        FB_FRZ,
        ERR_X,
        ERR_Y,
        ERR_Z,
        ERR_RX,
        ERR_RY,
        ERR_RZ
    }


    /* Warning! The following enumeration must be selected carefully.  Preprocessing waitUntil macros  */
    /* will be affected                                                                                */
    [ComVisibleAttribute(true)]
    public enum POSITIONTRIGGERING
    {
        PT_NONE = 0x0000,
        PT_FEEDBACK = 0x0001,
        PT_LOOK_AHEAD_LOW = 0x0002,
        PT_LOOK_AHEAD_HIGH = 0x0004,
        PT_BUFFER_POINT = 0x0006,
        PT_VELOCITY_OPPOSING = 0x0100
    }
}
