using System.Runtime.InteropServices;

namespace IXTELIX
{
    unsafe struct AM4AReadStereotypeBoundaries
    {
        public int boundaryNum;
        public int filler;
        public long filler2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public AM4AStereotypeBoundaryData[] parameters;
    }

    unsafe struct AM4AStereotypeBoundaryData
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
    }
}
