/*
 * Defines the result and data types the library hands back to callers. Most reply types pair a
 * PMCRTN status with their data and start their arrays empty rather than null. Many offer a copy
 * constructor that builds new arrays, so the copy can be changed without touching the source.
 * AmslPerfThroughput.FromReply is the one parser here: it reads a station status reply into a
 * fixed header, a clamped list of dwell entries and an optional tail of transit entries, each
 * entry read by ReadStat. PerfSettling decodes its status bits from one flags byte.
 */
using System;


using System.Net.Sockets;


using System.Net.NetworkInformation;

using System.Timers;



using System.Collections.Generic;

using System.Net.Security;


using System.Linq.Expressions;


using System.Linq;

using System.Runtime.InteropServices;



namespace IXTELIX

{
    /// <summary>
    /// ComVisible exposes the type to COM clients as well as to .NET callers.
    /// </summary>
    [ComVisibleAttribute(true)]

    public class MoverPropertyReturn

    {

        public PMCRTN PmcRtn;

        public int ValidPropertiesCount;

        public MoverProperty[] MoverProperties;

        public MoverPropertyReturn()

        {

            // The array is created with 8 slots, and this type never resizes it.
            this.MoverProperties = new MoverProperty[8];

        }

    }



    /// <summary>

    /// PMC Library Fast Activation Status Return

    /// </summary>

    [ComVisibleAttribute(true)]

    public class FastActivationStatusReturn

    {

        public PMCRTN PmcRtn;

        public FASTACTIVATIONSTATE State;

        public int XbotID;

        public FASTACTIVATIONFAILREASON FailReason;

    }

    /// <summary>

    /// PMC Library Zone Status Return

    /// </summary>

    [ComVisibleAttribute(true)]

    public class ZoneStatusReturn

    {

        public PMCRTN PmcRtn;

        public ZONESTATE ZoneState;

        public int XBotCount;

        /// <summary>
        /// XBotIDs and XBotIDsOnBorder have no initial value and stay null until set.
        /// </summary>
        public int[] XBotIDs;

        public int XBotCountOnBorder;

        public int[] XBotIDsOnBorder;

        public ZONEOVERRIDEMODE SpeedOverrideMode;

        public float SpeedOverrideRatio;

        public float AccelerationOverrideRatio;

        public int IntersectionXbotLimit;

        public float MaxZHeightLimit;

        public double minXM;

        public double minYM;

        public double maxXM;

        public double maxYM;

    }



    [ComVisibleAttribute(true)]

    public class GroupCtrlReturn

    {

        public PMCRTN PmcRtn;

        public GroupInformation groupInfo;

        public GroupCtrlReturn()

        {

            // groupInfo is created up front, so it is never null on a new instance, though its
            // groupMembersIDs array stays null until set.
            groupInfo = new GroupInformation();

        }

    }

    [ComVisibleAttribute(true)]

    public class GroupInformation

    {

        public int groupID;

        public int groupStatus;

        public int groupMembersCount;

        public int[] groupMembersIDs;

    }

    [Serializable]

    public class CamAxisDataClass

    {

        /// <summary>
        /// Defaults: both axes X_1, CamID 128 and MasterXID 0.
        /// </summary>
        public CamAxisDataClass()

        {

            // init master axis

            MasterAxisID = AXISNAMES.X_1;



            // init slave axis

            SlaveAxisID = AXISNAMES.X_1;



            // init camid

            CamID = 128;

        }



        // cam master xid id

        public int MasterXID { get; set; }



        // cam master axis id

        public AXISNAMES MasterAxisID { get; set; }



        // cam slave axis id

        public AXISNAMES SlaveAxisID { get; set; }



        // cam id

        public int CamID { get; set; }

    }



    [Serializable]

    public class CamAxisDataClassExtended

    {

        /// <summary>
        /// Same defaults as CamAxisDataClass, plus AutoStart mode, scaling 1 on both axes, RELATIVE
        /// offset modes and zero offsets. MasterAxisRatchetDirection keeps its enum's zero value.
        /// </summary>
        public CamAxisDataClassExtended()

        {

            // init master axis

            MasterAxisID = AXISNAMES.X_1;



            // init slave axis

            SlaveAxisID = AXISNAMES.X_1;



            // init camid

            CamID = 128;



            // init cam mode

            CamMode = CAMMODE.AutoStart;



            // init axis scaling

            MasterAxisScaling = 1;

            SlaveAxisScaling = 1;



            // init axis offsets

            MasterAxisOffsetMode = POSITIONMODE.RELATIVE;

            SlaveAxisOffsetMode = POSITIONMODE.RELATIVE;

        }



        // cam master xid id

        public int MasterXID { get; set; }



        // cam master axis id

        public AXISNAMES MasterAxisID { get; set; }



        // cam slave axis id

        public AXISNAMES SlaveAxisID { get; set; }



        // cam id

        public int CamID { get; set; }



        // cam mode

        public CAMMODE CamMode { get; set; }

        

        // master axis scaling

        public float MasterAxisScaling { get; set; }



        // slave axis scaling

        public float SlaveAxisScaling { get; set; }



        // master axis offset

        public float MasterAxisOffsetM { get; set; }

        

        // master axis offset mode

        public POSITIONMODE MasterAxisOffsetMode { get; set; }



        // slave axis offset

        public float SlaveAxisOffsetM { get; set; }

        

        // slave axis offset mode

        public POSITIONMODE SlaveAxisOffsetMode { get; set; }



        // cam ratchet mode

        public CAMRATCHETDIRECTION MasterAxisRatchetDirection { get; set; }

    }



    // Queue info return

    public class QueueInfoReturn

    {

        public PMCRTN PmcRtn;

        public QueueInfo queueInfo;

        public QueueInfoReturn()

        {

            // queueInfo is created with an empty, non-null ID array, so a fresh return can be read
            // without null checks.
            this.queueInfo = new QueueInfo();

        }

    }



    // Queue info return

    public class QueueInfo

    {

        // init public variables

        public bool EntryReadyToReceiveXBot;

        public bool XBotAvailableAtExit;

        public int XBotCount;

        public int[] QueuedXBotsIDs;



        // Constructor

        public QueueInfo()

        {

            this.QueuedXBotsIDs = new int[0];

        }

    }



    /// <summary>

    /// PMC Library Sector Status Return

    /// </summary>

    [ComVisibleAttribute(true)]

    public class SectorStatusReturn

    {

        public PMCRTN PmcRtn;

        public SECTORSTATE SectorState;

        public int XBotCount;

        public int[] XBotIDs;

        public int XBotCountOnBorder;

        public int[] XBotIDsOnBorder;

    }

    /// <summary>

    /// PMC Library Station Mobile Axis TCP Object

    /// </summary>

    [ComVisibleAttribute(true)]

    public class StationXbotIds

    {

        //PMC Return Status

        public PMCRTN PmcRtn;

        /// <summary>
        /// Starts empty so XbotIds can be read on a new instance without a null check.
        /// </summary>
        public BayXbotId[] BayXbotIds = new BayXbotId[0];

        public int StationId;



        public StationXbotIds()

        { }



        /// <summary>
        /// Copies the status and station ID, and copies the bay array into a new array of the same
        /// length; the source array must not be null.
        /// </summary>
        public StationXbotIds(StationXbotIds stationXbotIds)

        {

            PmcRtn = stationXbotIds.PmcRtn;

            StationId = stationXbotIds.StationId;

            BayXbotIds = new BayXbotId[stationXbotIds.BayXbotIds.Length];

            Array.Copy(stationXbotIds.BayXbotIds, BayXbotIds, stationXbotIds.BayXbotIds.Length);

        }

        /// <summary>
        /// Recomputed on every read: it takes each bay's XbotId, drops 0 and negatives, and removes
        /// repeats in first-seen order. Bays holding 5, 0, 5 and 3 give [5, 3].
        /// </summary>
        public int[] XbotIds { get => BayXbotIds.Select(x => x.XbotId).Where(x => x > 0).Distinct().ToArray(); }

    }



    /// <summary>

    /// PMC Library Station Mobile Axis TCP Object

    /// </summary>

    [ComVisibleAttribute(true)]

    public class AllStationXbotIds

    {

        //PMC Return Status

        public PMCRTN PmcRtn;

        /// <summary>
        /// Starts empty so a new instance holds no stations rather than null.
        /// </summary>
        public StationXbotIds[] StationXbotIds = new StationXbotIds[0];



        public AllStationXbotIds()

        { }



        public AllStationXbotIds(AllStationXbotIds allStationXbotIds)

        {

            PmcRtn = allStationXbotIds.PmcRtn;

            StationXbotIds = new StationXbotIds[allStationXbotIds.StationXbotIds.Length];

            for (int i = 0; i < StationXbotIds.Length; i++)

            {

                // Each station goes through its own copy constructor, so every bay array is copied
                // too; a null entry in the source throws.
                StationXbotIds[i] = new StationXbotIds(allStationXbotIds.StationXbotIds[i]);

            }

        }

    }

    [ComVisibleAttribute(true)]

    public class StationIDsRtn

    {

        public PMCRTN PmcRtn;

        public int[] StationIDs = new int[0];

        public StationIDsRtn() 

        { }

        public StationIDsRtn(StationIDsRtn other)

        {

            PmcRtn = other.PmcRtn;

            StationIDs = new int[other.StationIDs.Length];

            // The copy length is the new array's length, which equals the source length.
            Array.Copy(other.StationIDs, StationIDs, StationIDs.Length);

        }

    }

    [ComVisibleAttribute(true)]

    public class StationIDsMultiPMCRtn

    {

        public PMCRTN PmcRtn;

        //multi-pmc

        public int[] StationIDs = new int[0];

        public StationIDsMultiPMCRtn()

        { }

        public StationIDsMultiPMCRtn(StationIDsMultiPMCRtn other)

        {

            PmcRtn = other.PmcRtn;

            StationIDs = new int[other.StationIDs.Length];

            Array.Copy(other.StationIDs, StationIDs, StationIDs.Length);

        }

    }



    [ComVisibleAttribute(true)]

    public class StationConfigRtn

    {

        public PMCRTN PmcRtn;

        public int StationID;

        public string StationName = string.Empty;

        public BayConfig[] BayConfig = new BayConfig[0];

        public StationConfigRtn()

        {}

        public StationConfigRtn(StationConfigRtn other)

        {

            PmcRtn = other.PmcRtn;

            StationID = other.StationID;

            StationName = other.StationName;

            BayConfig = new BayConfig[other.BayConfig.Length];

            Array.Copy(other.BayConfig, BayConfig, BayConfig.Length);

        }

    }

    public class AllBoundaryInfo

    {

        public PMCRTN PmcRtn;

        public RegionInfo[] BInfo = new RegionInfo[0];

        /// <summary>
        /// This type has no parameterless constructor. The public one copies the region array,
        /// while the internal one below keeps the caller's array as is.
        /// </summary>
        public AllBoundaryInfo(AllBoundaryInfo other)

        {

            PmcRtn = other.PmcRtn;

            BInfo = new RegionInfo[other.BInfo.Length];

            Array.Copy(other.BInfo, BInfo, other.BInfo.Length);

        }

        internal AllBoundaryInfo(PMCRTN pmcRtn, RegionInfo[] bInfo)

        {

            PmcRtn = pmcRtn;

            // The array is stored without copying, so later changes the caller makes to it show
            // through.
            BInfo = bInfo;

        }

    }



    public class HardwareErrorsRtn

    {

        public PMCRTN PmcRtn;

        public int[] ErrorCodes = new int[0];

        public HardwareErrorsRtn()

        { }

        public HardwareErrorsRtn(HardwareErrorsRtn other)

        {

            PmcRtn = other.PmcRtn;

            ErrorCodes = new int[other.ErrorCodes.Length];

            Array.Copy(other.ErrorCodes, ErrorCodes, other.ErrorCodes.Length);

        }

    }



    #region ---------- AMSL return types ----------

    [ComVisibleAttribute(true)]

    public class AmslConfigureRtn

    {

        public PMCRTN PmcRtn;

        public string ErrMsg = string.Empty;

    }

    [ComVisibleAttribute(true)]

    public class AmslStationXbotIDsRtn

    {

        public PMCRTN PmcRtn;

        public int[] XbotIDs = new int[0];

        public AmslStationXbotIDsRtn()

        { }

        public AmslStationXbotIDsRtn(AmslStationXbotIDsRtn other)

        {

            PmcRtn = other.PmcRtn;

            XbotIDs = new int[other.XbotIDs.Length];

            Array.Copy(other.XbotIDs, XbotIDs, XbotIDs.Length);

        }

    }

    [ComVisibleAttribute(true)]

    public class AmslXbotsLoadedRtn

    {

        public PMCRTN PmcRtn;

        public bool[] IsLoaded = new bool[0];

        public AmslXbotsLoadedRtn()

        { }

        public AmslXbotsLoadedRtn(AmslXbotsLoadedRtn other)

        {

            PmcRtn = other.PmcRtn;

            IsLoaded = new bool[other.IsLoaded.Length];

            Array.Copy(other.IsLoaded, IsLoaded, IsLoaded.Length);

        }

    }

    [ComVisibleAttribute(true)]

    public class AmslWeightChangeRtn

    {

        public PMCRTN PmcRtn;

        public double[] WeightKg = new double[0];

        public AmslWeightChangeRtn()

        { }

        public AmslWeightChangeRtn(AmslWeightChangeRtn other)

        {

            PmcRtn = other.PmcRtn;

            WeightKg = new double[other.WeightKg.Length];

            Array.Copy(other.WeightKg, WeightKg, WeightKg.Length);

        }

    }

    [ComVisibleAttribute(true)]

    public class AmslAllStationStatusRtn

    {

        public PMCRTN PmcRtn;

        public AmslStationSnapshot[] Stations = new AmslStationSnapshot[0];

        /// <summary>True when not all stations were returned.</summary>
        public bool Truncated;



        public AmslAllStationStatusRtn()

        { }

        public AmslAllStationStatusRtn(AmslAllStationStatusRtn other)

        {

            // Truncated is copied along with the status, so a copy still reports a partial station
            // list.
            PmcRtn = other.PmcRtn;

            Truncated = other.Truncated;

            Stations = new AmslStationSnapshot[other.Stations.Length];

            Array.Copy(other.Stations, Stations, Stations.Length);

        }

    }



    /// <summary>One station's accumulated dwell stats.</summary>

    [ComVisibleAttribute(true)]

    public class DwellStat

    {

        public int StationID;

        public int LastXbot;

        public uint Visits;

        public uint MeanMs;

        public uint MinMs;

        public uint MaxMs;

        public uint LastMs;

        /// <summary>
        /// Size of one entry on the wire: two 16-bit IDs (4 bytes) plus five 32-bit counters (20
        /// bytes) gives 24, matching the offsets ReadStat uses.
        /// </summary>
        public const int WireSize = 24;

    }



    /// <summary>Throughput statistics parsed from a station status reply.</summary>

    [ComVisibleAttribute(true)]

    public class AmslPerfThroughput

    {

        public PMCRTN PmcRtn;

        public uint NowMs;

        public bool StationAuto;

        public int ThroughputStationID;

        public uint SinceResetCount;

        public uint SinceResetMs;

        public uint MeanIntervalMs;

        public uint LastExitAgeMs;

        public uint DroppedSamples;

        public uint ReadCount;

        public uint ReadMaxUs;

        public uint ReadLastUs;

        /// <summary>
        /// Dwell and Transit start empty, so a failed or short reply yields empty lists rather than
        /// null.
        /// </summary>
        public List<DwellStat> Dwell = new List<DwellStat>();

        /// <summary>Transit stats read from the optional tail of the reply.</summary>

        public List<DwellStat> Transit = new List<DwellStat>();



        /// <summary>Voided-sample count read from the tail header.</summary>
        public uint VoidedSamples;



        /// <summary>Voided-transit count read from the tail header.</summary>
        public uint VoidedTransits;



        /// <summary>True when the reply carried a valid tail after the dwell stats.</summary>
        public bool HasTail;
        /// <summary>
        /// TailVersion and the voided counts stay 0 when HasTail is false.
        /// </summary>
        public int TailVersion;

        /// <summary>
        /// The fixed header holds a 4-byte time, two single bytes, a 16-bit entry count, a 32-bit
        /// station ID and eight 32-bit counters: 4 + 1 + 1 + 2 + 4 + 32 = 44.
        /// </summary>
        public const int HeaderSize = 44;

        /// <summary>
        /// The smallest tail header that holds all four 16-bit fields and both 32-bit voided
        /// counts: 4 × 2 + 2 × 4 = 16.
        /// </summary>
        public const int TailHeaderMinSize = 16;

        /// <summary>Parses the reply: a 44-byte header, the dwell stats and an optional tail whose
        /// header holds u16 version, u16 header size, u16 transit count, u16 entry size,
        /// u32 voided samples and u32 voided transits, followed by the transit stats.</summary>

        public static AmslPerfThroughput FromReply(PMCRTN rtn, byte[] payload)

        {
            var t = new AmslPerfThroughput { PmcRtn = rtn };

            // A failed command returns at once with its own code and every field at its default.
            if (rtn != PMCRTN.ALLOK)

                return t;

            // The reply must be at least 44 bytes long with byte 4 equal to 1; otherwise the
            // result is marked SYSTEMERROR with empty lists.
            if (payload == null || payload.Length < HeaderSize || payload[4] != 1)

            {

                t.PmcRtn = PMCRTN.SYSTEMERROR; // firmware predates the extension

                return t;

            }

            // Values are read with BitConverter, so in the machine's own byte order, at fixed
            // offsets 0 to 40.
            t.NowMs = BitConverter.ToUInt32(payload, 0);

            // Any nonzero byte 5 counts as true, not only 1.
            t.StationAuto = payload[5] != 0;

            int n = BitConverter.ToUInt16(payload, 6);

            t.ThroughputStationID = BitConverter.ToInt32(payload, 8);

            t.SinceResetCount = BitConverter.ToUInt32(payload, 12);

            t.SinceResetMs = BitConverter.ToUInt32(payload, 16);

            t.MeanIntervalMs = BitConverter.ToUInt32(payload, 20);

            t.LastExitAgeMs = BitConverter.ToUInt32(payload, 24);

            t.DroppedSamples = BitConverter.ToUInt32(payload, 28);

            t.ReadCount = BitConverter.ToUInt32(payload, 32);

            t.ReadMaxUs = BitConverter.ToUInt32(payload, 36);

            t.ReadLastUs = BitConverter.ToUInt32(payload, 40);

            // The declared count is kept because the tail position depends on it even when fewer
            // entries are read.
            int declared = n;

            // Only whole 24-byte entries count. For example, a 100-byte reply declaring 3 entries
            // has (100 - 44) / 24 = 2 whole entries, so 2 are read. The tail check below then
            // fails because n no longer equals declared.
            int avail = (payload.Length - HeaderSize) / DwellStat.WireSize;

            if (n > avail)

                n = avail; // clamp to the bytes present — never over-read

            for (int j = 0; j < n; j++)

                t.Dwell.Add(ReadStat(payload, HeaderSize + j * DwellStat.WireSize));

            // The tail starts right after all declared entries. With 2 declared entries it starts
            // at 44 + 48 = 92, and a reply of at least 108 bytes has room for its 16-byte minimum
            // header.
            int tailOff = HeaderSize + declared * DwellStat.WireSize;

            if (n == declared && payload.Length >= tailOff + TailHeaderMinSize)

            {

                int tailVersion = BitConverter.ToUInt16(payload, tailOff);

                int tailHeaderSize = BitConverter.ToUInt16(payload, tailOff + 2);

                int tl = BitConverter.ToUInt16(payload, tailOff + 4);

                int wireSize = BitConverter.ToUInt16(payload, tailOff + 6);

                // The tail is used only when its version is at least 1, its header size at least
                // 16 and its entry size at least 24, and the whole declared header fits. The
                // entry-size floor also keeps the division below from ever dividing by zero.
                if (tailVersion >= 1 && tailHeaderSize >= TailHeaderMinSize && wireSize >= DwellStat.WireSize &&

                    payload.Length >= tailOff + tailHeaderSize)

                {

                    t.HasTail = true;

                    t.TailVersion = tailVersion;

                    t.VoidedSamples = BitConverter.ToUInt32(payload, tailOff + 8);

                    t.VoidedTransits = BitConverter.ToUInt32(payload, tailOff + 12);

                    // Transit entries begin after the tail's declared header size, so a header
                    // longer than 16 bytes is skipped over rather than misread.
                    int trOff = tailOff + tailHeaderSize;

                    // An entry larger than 24 bytes is stepped over in full while ReadStat reads
                    // only its first 24 bytes. For example, a 132-byte reply with the tail at 92
                    // and a 16-byte header has (132 - 108) / 24 = 1 whole entry, so a declared
                    // transit count of 3 is cut to 1.
                    int avail2 = (payload.Length - trOff) / wireSize;

                    if (tl > avail2)

                        tl = avail2;

                    for (int j = 0; j < tl; j++)

                        t.Transit.Add(ReadStat(payload, trOff + j * wireSize));

                }

            }

            return t;

        }



        /// <summary>
        /// Reads one 24-byte entry at offset o. StationID and LastXbot are signed 16-bit values
        /// widened to int, followed by Visits, MeanMs, MinMs, MaxMs and LastMs as unsigned 32-bit
        /// values at o + 4 through o + 20.
        /// </summary>
        private static DwellStat ReadStat(byte[] payload, int o) => new DwellStat

        {

            StationID = BitConverter.ToInt16(payload, o),

            LastXbot = BitConverter.ToInt16(payload, o + 2),

            Visits = BitConverter.ToUInt32(payload, o + 4),

            MeanMs = BitConverter.ToUInt32(payload, o + 8),

            MinMs = BitConverter.ToUInt32(payload, o + 12),

            MaxMs = BitConverter.ToUInt32(payload, o + 16),

            LastMs = BitConverter.ToUInt32(payload, o + 20)

        };

    }

    #endregion

    /// <summary>Settling config/status.</summary>
    [ComVisibleAttribute(true)]
    public class PerfSettling
    {
        public uint SettlingMs;
        public float MaxErrRz;
        /// <summary>0x01 not_settled, 0x02 no_sample</summary>
        public byte Flags;

        public const int WireSize = 12;

        /// <summary>
        /// Each flag is one bit of Flags, so both can be true at once: Flags 0x03 sets NotSettled
        /// and NoSample, while 0x02 sets only NoSample.
        /// </summary>
        public bool NotSettled => (Flags & 0x01) != 0;
        public bool NoSample => (Flags & 0x02) != 0;
    }
}
