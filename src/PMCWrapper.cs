/*
 * Turns raw controller reply bytes into plain result objects and maps command ids to readable
 * names. AmslPerfSamples.FromReply checks the return code and a version byte, then reads a 24-byte
 * header and the 36-byte sample records. Only when every declared record is present does it look
 * for an optional settle tail, whose entries are attached to the samples in order.
 * AmslConfigInfoRtn.FromReply reads fixed offsets through bounds-checked helpers, so a short reply
 * leaves its later fields at zero. The settings and results classes are plain holders that
 * DynamicPerfEval reads and returns.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace IXTELIX
{
    /// <summary>
    /// Performance test sample record (36 bytes on the wire)
    /// </summary>
    [ComVisible(true)]
    public class PerfSample
    {
        /// <summary> X position </summary>
        public float X;

        /// <summary> Y position </summary>
        public float Y;

        /// <summary> Z position </summary>
        public float Z;

        /// <summary> Rotation about X </summary>
        public float Rx;

        /// <summary> Rotation about Y </summary>
        public float Ry;

        /// <summary> Rotation about Z </summary>
        public float Rz;

        /// <summary> Controller timestamp (ms) </summary>
        public uint TimeMs;

        /// <summary> Xbot ID </summary>
        public int XbotID;

        /// <summary> Station ID </summary>
        public int StationID;

        /// <summary> Bay number </summary>
        public byte Bay;

        /// <summary>
        /// Option flags: 0x01 read failed, 0x02 late tick,
        /// 0x08 the settle window ran out without settling
        /// </summary>
        public byte Flags;

        /// <summary> Per-move settling record (set only when the reply
        /// carried a settle tail; null otherwise) </summary>
        public PerfSettling Settling;

        /// <summary>
        /// Each flag property tests one bit of Flags, so several can be true at once; for example,
        /// Flags 0x03 makes both ReadFailed and Late true.
        /// </summary>
        public bool ReadFailed => (Flags & 0x01) != 0;
        public bool Late => (Flags & 0x02) != 0;

        /// <summary>
        /// The settling window for this move ran out without settling.
        /// </summary>
        public bool NotSettled => (Flags & 0x08) != 0;

        /// <summary> Wire size of a PerfSample </summary>
        public const int WireSize = 36;
    }

    /// <summary>
    /// Perf samples reply wrapper
    /// </summary>
    [ComVisible(true)]
    public class AmslPerfSamples
    {
        /// <summary> Return code </summary>
        public PMCRTN PmcRtn;

        /// <summary> Controller timestamp at drain (ms) </summary>
        public uint NowMs;

        /// <summary> Station the records were captured on </summary>
        public int StationID;

        /// <summary> Number of overwritten samples </summary>
        public uint Overwritten;

        /// <summary> The reply values and samples </summary>
        public List<PerfSample> Samples = new List<PerfSample>();

        /// <summary>
        /// True when the reply carried the settle-extension tail.
        /// Records then carry <see cref="PerfSample.Settling"/>.
        /// </summary>
        public bool HasSettleTail;

        /// <summary> Tail block version (>= 1 when present) </summary>
        public int SettleTailVersion;

        /// <summary> Settling bound </summary>
        public float SettleWinRz;

        /// <summary> Ticks per settle window </summary>
        public uint SettleTicks;

        /// <summary> Diagnostic counters </summary>
        public uint SettleReadFailures;
        /// <summary>
        /// Read from the tail header together with SettleReadFailures; both stay zero when
        /// HasSettleTail is false.
        /// </summary>
        public uint SettleOverruns;

        /// <summary> Reply/tail header sizes </summary>
        public const int HeaderSize = 24;
        /// <summary>
        /// A tail is only examined when at least this many bytes follow the declared records,
        /// because its header fields are read up to tail offset 23.
        /// </summary>
        public const int SettleTailHeaderMinSize = 24;

        /// <summary>
        /// Parse a perf samples reply payload
        /// </summary>
        public static AmslPerfSamples FromReply(PMCRTN rtn, byte[] payload)
        {
            // Samples starts empty, so any early return yields the code and no records; a return
            // code other than the enum default is passed through without reading the payload.
            var reply = new AmslPerfSamples { PmcRtn = rtn };
            if (rtn != default(PMCRTN)) return reply;
            // A null or short payload, or one whose byte at offset 4 is not 2, is reported as
            // SYSTEMERROR instead of throwing.
            if (payload == null || payload.Length < HeaderSize || payload[4] != 2)
            {
                reply.PmcRtn = PMCRTN.SYSTEMERROR; // not a version-2 perf block
                return reply;
            }

            // Header fields are read in host byte order by BitConverter: NowMs at 0, StationID at
            // 8, the declared count at 12 and Overwritten at 16; bytes 5 to 7 and 20 to 23 are not
            // read.
            reply.NowMs = BitConverter.ToUInt32(payload, 0);
            reply.StationID = BitConverter.ToInt32(payload, 8);
            uint count = BitConverter.ToUInt32(payload, 12);
            reply.Overwritten = BitConverter.ToUInt32(payload, 16);
            // The declared count is kept before clamping so that the tail step can tell whether
            // every record arrived.
            long countRaw = count;

            // Example: a 142-byte payload leaves 118 bytes after the header, which holds 3 whole
            // records with 10 bytes over, so a declared count of 5 is cut to 3.
            long available = (payload.Length - HeaderSize) / PerfSample.WireSize;
            if (count > available) count = (uint)available; // discard the trailing partial record

            reply.Samples.Capacity = (int)count;
            for (int i = 0; i < count; i++)
            {
                // Record layout: six floats at offsets 0 to 20, TimeMs at 24, XbotID at 28, a
                // 16-bit station id at 32 widened to int, then the Bay and Flags bytes at 34 and
                // 35.
                int o = HeaderSize + i * PerfSample.WireSize;
                reply.Samples.Add(new PerfSample
                {
                    X        = BitConverter.ToSingle(payload, o),
                    Y        = BitConverter.ToSingle(payload, o + 4),
                    Z        = BitConverter.ToSingle(payload, o + 8),
                    Rx       = BitConverter.ToSingle(payload, o + 12),
                    Ry       = BitConverter.ToSingle(payload, o + 16),
                    Rz       = BitConverter.ToSingle(payload, o + 20),
                    TimeMs   = BitConverter.ToUInt32(payload, o + 24),
                    XbotID   = BitConverter.ToInt32(payload, o + 28),
                    StationID = BitConverter.ToInt16(payload, o + 32),
                    Bay      = payload[o + 34],
                    Flags    = payload[o + 35],
                });
            }

            // settle tail: when every declared record was present, the tail,
            // if any, sits immediately after the declared records.
            long tailOffset = HeaderSize + countRaw * PerfSample.WireSize;
            // A clamped count means the declared records do not all fit, so no tail can be located
            // and HasSettleTail stays false.
            if (count == countRaw && payload.Length >= tailOffset + SettleTailHeaderMinSize)
            {
                int t = (int)tailOffset;
                // The tail header holds version, header size, entry count and entry stride as
                // 16-bit values, followed by the window, tick count and two counters at offsets 8
                // to 20.
                ushort tailVer  = BitConverter.ToUInt16(payload, t);
                ushort tailSize = BitConverter.ToUInt16(payload, t + 2);
                ushort settleCnt = BitConverter.ToUInt16(payload, t + 4);
                ushort settleStride = BitConverter.ToUInt16(payload, t + 6);
                // The tail is ignored without error unless its version is at least 1, its declared
                // header covers the fields read, each entry is at least 12 bytes (9 are read), and
                // the whole header fits.
                if (tailVer >= 1 && tailSize >= SettleTailHeaderMinSize
                    && settleStride >= 12
                    && payload.Length >= t + tailSize)
                {
                    reply.HasSettleTail = true;
                    reply.SettleTailVersion = tailVer;
                    reply.SettleWinRz = BitConverter.ToSingle(payload, t + 8);
                    reply.SettleTicks = BitConverter.ToUInt32(payload, t + 12);
                    reply.SettleReadFailures = BitConverter.ToUInt32(payload, t + 16);
                    reply.SettleOverruns = BitConverter.ToUInt32(payload, t + 20);

                    // Entries start after the declared header size rather than after 24 bytes, so
                    // a longer header is skipped. Likewise, a stride above 12 skips the trailing
                    // bytes of each entry.
                    int settleAvail = (payload.Length - (t + tailSize)) / settleStride;
                    // Example: stride 12 with 25 bytes after the tail header gives 2 entries; the
                    // count is then also capped at the number of parsed samples.
                    if (settleCnt > settleAvail) settleCnt = (ushort)settleAvail;
                    if (settleCnt > reply.Samples.Count) settleCnt = (ushort)reply.Samples.Count;

                    // Entry i goes to sample i, so samples past the entry count keep a null
                    // Settling.
                    for (int i = 0; i < settleCnt; i++)
                    {
                        int s = t + tailSize + i * settleStride;
                        reply.Samples[i].Settling = new PerfSettling
                        {
                            SettlingMs = BitConverter.ToUInt32(payload, s),
                            MaxErrRz   = BitConverter.ToSingle(payload, s + 4),
                            Flags      = payload[s + 8],
                        };
                    }
                }
            }
            return reply;
        }
    }

    /// <summary>
    /// Save Config reply fields
    /// </summary>
    [ComVisible(true)]
    public class AmslSaveConfigRtn
    {
        /// <summary> Return code </summary>
        public PMCRTN PmcRtn;

        /// <summary> Human-readable error (empty on success) </summary>
        public string ErrMsg = string.Empty;

        /// <summary> Echoed design ID </summary>
        public int DesignID;

        /// <summary> Applied flag </summary>
        public bool Applied;

        /// <summary>
        /// Storage CRC32
        /// </summary>
        public uint Crc32;

        /// <summary>
        /// Save timestamp (UTC), or null when unavailable.
        /// </summary>
        public DateTime? SavedUtc;
    }

    /// <summary>
    /// Per-design stored-config record.
    /// </summary>
    [ComVisible(true)]
    public class AmslStoredConfigRtn
    {
        /// <summary> Return code </summary>
        public PMCRTN PmcRtn;

        /// <summary> Design this record belongs to </summary>
        public int DesignID;

        /// <summary> Integrity marker stored alongside the config </summary>
        public uint Crc32;

        /// <summary> Save timestamp (UTC), or null when unavailable.
        /// </summary>
        public DateTime? SavedUtc;

        /// <summary> Raw config blob </summary>
        public byte[] ConfigData = new byte[0];
    }

    /// <summary>
    /// Config Info reply.
    /// </summary>
    [ComVisible(true)]
    public class AmslConfigInfoRtn
    {
        /// <summary> Return code </summary>
        public PMCRTN PmcRtn;

        /// <summary> Echoed design ID
        /// </summary>
        public int DesignID;

        /// <summary> True when a stored copy exists for DesignID.
        /// </summary>
        public bool Stored;

        /// <summary> Stored entry size in bytes (valid when Stored is
        /// true).
        /// </summary>
        public uint StoredSize;

        /// <summary> Stored entry CRC32 (valid when Stored is true) </summary>
        public uint StoredCrc32;

        /// <summary> Stored entry save timestamp (UTC), or null when
        /// unavailable.
        /// </summary>
        public DateTime? StoredSavedUtc;

        /// <summary> Name of the user who last updated the stored
        /// entry - empty string when none was recorded.
        /// </summary>
        public string StoredBy = string.Empty;

        /// <summary> In-use config source
        /// </summary>
        public AMSLCONFIGSOURCE InUseSource;

        /// <summary> Design in use
        /// </summary>
        public int InUseDesignID;

        /// <summary> Size in bytes of the in-use config
        /// </summary>
        public uint InUseSize;
        public uint InUseCrc32;

        /// <summary> Whether the in-use config equals the stored one.
        /// </summary>
        public bool InUseMatchesStored;

        /// <summary> Mastership owner
        /// </summary>
        public AMSLMASTERSHIP MastershipOwner;

        /// <summary> Wire size of the reply block </summary>
        public const int ReplySize = 64;

        public static AmslConfigInfoRtn FromReply(PMCRTN pmcRtn, byte[] reply)
        {
            // A field whose 4 bytes run past the reply reads as zero. For example, a 20-byte reply
            // fills DesignID through StoredSavedUtc and leaves the rest at zero or default.
            int Int(int offset) { return offset + 4 > reply.Length ? 0 : BitConverter.ToInt32(reply, offset); }
            uint UInt(int offset) { return offset + 4 > reply.Length ? 0u : BitConverter.ToUInt32(reply, offset); }

            var ci = new AmslConfigInfoRtn { PmcRtn = pmcRtn };
            // The helpers dereference reply, so this check must run before their first call; a
            // null reply returns only the code.
            if (reply == null) return ci;
            ci.DesignID = Int(0);
            ci.Stored = Int(4) != 0;
            ci.StoredSize = UInt(8);
            ci.StoredCrc32 = UInt(12);
            ci.StoredSavedUtc = UnixSecondsToUtc(UInt(16));
            // The source and owner enums are cast from raw ints without a range check, so an
            // unknown value becomes an undefined enum member.
            ci.InUseSource = (AMSLCONFIGSOURCE)Int(20);
            ci.InUseDesignID = Int(24);
            ci.InUseSize = UInt(28);
            ci.InUseCrc32 = UInt(32);
            ci.InUseMatchesStored = Int(36) != 0;
            // StoredBy takes up to 16 ASCII bytes at offset 40, cut at the first NUL; a reply
            // ending exactly at 40 gives an empty string.
            if (reply.Length >= 40)
            {
                int nameBytes = Math.Min(16, reply.Length - 40);
                string asc = Encoding.ASCII.GetString(reply, 40, nameBytes);
                int nul = asc.IndexOf('\0');
                ci.StoredBy = nul >= 0 ? asc.Substring(0, nul) : asc;
            }
            ci.MastershipOwner = (AMSLMASTERSHIP)Int(56);
            return ci;
        }

        /// <summary>
        /// Zero means no timestamp. Any other value counts UTC seconds from the Unix epoch, so 3600
        /// gives one hour past the epoch.
        /// </summary>
        public static DateTime? UnixSecondsToUtc(uint seconds)
        {
            return seconds == 0 ? (DateTime?)null
                : new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds);
        }
    }

    internal class DiagnosticsHelper
    {
        /// <summary>
        /// AM4ACmdID is tried before TM4ACmdID, so a value defined in both resolves to the
        /// AM4ACmdID name; an undefined value falls back to its decimal number.
        /// </summary>
        internal static string ConvertCmdIDToDescription(uint ucmdID)
        {
            try
            {
                int enumValue = (int)ucmdID;

                // Enum.IsDefined throws when the value's type differs from the enum's underlying
                // type; the catch then returns the unsigned number.
                if (Enum.IsDefined(typeof(AM4ACmdID), enumValue))
                {
                    AM4ACmdID cmdID = (AM4ACmdID)enumValue;
                    return cmdID.ToString();
                }
                else if (Enum.IsDefined(typeof(TM4ACmdID), enumValue))
                {
                    TM4ACmdID cmdID = (TM4ACmdID)enumValue;
                    return cmdID.ToString();
                }
                else
                {
                    return enumValue.ToString();
                }
            }
            catch (Exception)
            {
                return ucmdID.ToString();
            }
        }

        /// <summary>
        /// Reinterprets the int as uint and forwards it, so both overloads give the same text for
        /// the same bit pattern.
        /// </summary>
        internal static string ConvertCmdIDToDescription(int cmdID)
        {
            try
            {
                uint ucmdID = (uint)cmdID;
                return ConvertCmdIDToDescription(ucmdID);
            }
            catch
            {
                return cmdID.ToString();
            }
        }
    }

    internal class DynamicMotionSettings
    {
        /// <summary>
        /// Only the first path's coordinates get defaults; the second set, used by the CGZ test
        /// type, stays zero until assigned.
        /// </summary>
        public DynamicMotionSettings()
        {
            StartingXm = 0.060;
            StartingYm = 0.120;
            EndingXm = 0.420;
            EndingYm = 0.120;
        }

        public double StartingXm { get; set; }

        public double StartingYm { get; set; }

        public double EndingXm { get; set; }

        public double EndingYm { get; set; }

        public double StartingXm2 { get; set; }

        public double StartingYm2 { get; set; }

        public double EndingXm2 { get; set; }

        public double EndingYm2 { get; set; }
    }

    internal class DynamicTestResults
    {
        /// <summary>
        /// The parameterless and single-argument forms leave PerformanceScore and StabilityScore at
        /// zero.
        /// </summary>
        public DynamicTestResults()
        {
            OverallScore = 0;
        }

        public DynamicTestResults(int overall)
        {
            OverallScore = overall;
        }

        public DynamicTestResults(int overall, int performance, int stability)
        {
            OverallScore = overall;
            PerformanceScore = performance;
            StabilityScore = stability;
        }

        public int OverallScore { get; set; }

        public int PerformanceScore { get; set; }

        public int StabilityScore { get; set; }
    }
}
