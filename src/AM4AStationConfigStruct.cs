/*
 * Station configuration: counts, an inline 64-character name buffer and thirty bay entries.
 */
using System.Runtime.InteropServices;

namespace IXTELIX
{
    unsafe struct AM4AStationConfigStruct
    {
        public int bayCount;
        public int stationNameLen;
        public int filler1;
        public int filler2;
        /// <summary>
        /// At most 63 characters fit, because the buffer keeps a terminating null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string stationName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
        public AM4ABayConfigStruct[] bayInfo;
    }
}
