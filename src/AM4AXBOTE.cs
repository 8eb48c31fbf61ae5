using System.Linq;
using System.Runtime.InteropServices;

using FlowControlME.Common;

namespace IXTELIX
{
    unsafe struct AM4AXBOTEDoc
    {
        public int configXNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)] 
        public uint[] xIDL; //[uint(AM4A_MAX_XBOTS)]; /* low word of X-bot ID */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)] 
        public uint[] xIDH; //[uint(AM4A_MAX_XBOTS)]; /* high word of X-bot ID */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)] 
        public int[] AID; //[int(AM4A_MAX_XBOTS)]; /* xBot ID as appears on nodestar's silk */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)] 
        public int[] mType; //[int(AM4A_MAX_XBOTS)]; /* xBot stereotype */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)] 
        public float[] xSize; //[float(AM4A_MAX_XBOTS)]; /* length */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)] 
        public float[] ySize; //[float(AM4A_MAX_XBOTS)]; /* width */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)] 
        public float[] xWeight; //[float(AM4A_MAX_XBOTS)]; /* weight kg*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)] 
        public float[] mAcc; //[float(AM4A_MAX_XBOTS)]; /* Maximum acceleration [m/sec**2]*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)] 
        public float[] Hcg; //[float(AM4A_MAX_XBOTS)]; /* Height of CoG from mover bottom [m]*/
        public int filler;
    }

    unsafe struct AM4AXBOTEDocRead
    {
        public AM4AXBOTEDoc edoc;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 250)]
        public int[] isActive; //[int(AM4A_MAX_XBOTS)]; /* indicates if the motor was actively used since last read or reset */
    }
}
