/*
 * Sequential native layouts for trajectory, stereotype boundary and station configuration data,
 * each field placed in declaration order without runtime reordering.
 */
using System;
using System.Runtime.InteropServices;

namespace IXTELIX
{
    [StructLayout(LayoutKind.Sequential)]
    struct AM4ATrajectoryMotion
    {
        public int trajID;
        public int filler;
    
	}

    [StructLayout(LayoutKind.Sequential)]
    struct AM4AStereotypeBoundaryData
    {
        public float maxX;
        public float minX;
        public float maxY;
        public float minY;
        public float maxZ;
        public float minZ;
        public float reserved1;
        public float reserved2;
        public float reserved3;
        public float reserved4;
        public float reserved5;
        public float reserved6;
    };

    [StructLayout(LayoutKind.Sequential)]
    struct AM4AStationConfigStruct
    {
		public Int32 bayCount;
		public Int32 stationNameLen;
		public Int32 filler1;
		public Int32 filler2;
		/// <summary>
		/// With no CharSet set, the name marshals as a fixed 64-character ANSI buffer kept apart
		/// from stationNameLen; bayInfo must hold exactly 30 elements when marshaled to native
		/// memory.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public String stationName;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
		public AM4ABayConfigStruct[] bayInfo;
	}
}
