/*
 * Boundary read result: a count, padding out to offset 16, and then two boundary entries inline.
 */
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
}
