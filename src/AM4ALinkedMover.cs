/*
 * Two linked-mover records: one holds up to four default XY positions, the other up to four cam
 * entries, and each array is marshaled inline at a fixed length of four.
 */
using System.Runtime.InteropServices;

namespace IXTELIX
{
    unsafe struct AM4ALinkedMoverDefineCam
    {
        public int linkID;
        public int numMovers;
        public int filler1;
        public int filler2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public PMCXYPos[] defaultPos;
    }

    unsafe struct AM4ALinkedMoverEditCam
    {
        public int linkID;
        public int mainAxesID;
        public double mainAxesOffset;
        public int numAxes;
        /// <summary>
        /// Pads after numAxes so that camData starts at offset 24.
        /// </summary>
        public int filler;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public AM4AMultiAxesCamData[] camData;
    }

}
