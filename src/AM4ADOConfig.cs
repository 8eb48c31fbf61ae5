/*
 * Records for one output configuration, laid out for native calls. AM4ADOConfigParams wraps an
 * event record, and that record's data field is a union of four parameter shapes that share the
 * same bytes. Nothing in the union records which member was written last.
 */
using System;
using System.Runtime.InteropServices;
using System.Web;

namespace IXTELIX
{
    [Serializable]
    unsafe struct AM4ADOConfigCMDLParams
    {
        public int label;
        public int filler;
    }

    [Serializable]
    unsafe  struct AM4ADOConfigDISPParams
    {
        public int mode;
        /// <summary>
        /// With two ints in front, the three doubles start at offset 8, so the record is 32 bytes.
        /// </summary>
        public int filler;
        public double threshold;
        public double a;
        public double b;
    }

    [Serializable]
    unsafe struct AM4ADOConfigEventParams
    {
        public int xbotID;
        public int eventID;
        public int tCount;
        public int filler;
        public AM4ADOConfigEventUnion data;
    }

    /// <summary>
    /// All four members start at offset 0, so the union is as large as its largest member (DISP at
    /// 32 bytes), and writing one member overwrites the bytes of the others.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Explicit)]
    unsafe struct AM4ADOConfigEventUnion
    {
        [FieldOffset(0)]
        public AM4ADOConfigCMDLParams cmd;
        [FieldOffset(0)]
        public AM4ADOConfigDISPParams disp;
        [FieldOffset(0)]
        public AM4ADOConfigForceParams force;
        [FieldOffset(0)]
        public AM4ADOConfigZoneParams zone;
    }

    [Serializable]
    unsafe struct AM4ADOConfigForceParams
    {
        public int axisID;
        public int filler;
        public double threshold;
    }

    [Serializable]
    unsafe struct AM4ADOConfigParams
    {
        public int doID;
        public int filler;
        public AM4ADOConfigEventParams doC;
    }

    [Serializable]
    unsafe struct AM4ADOConfigZoneParams
    {
        public int zID;
        public int threshold;
    }
}
