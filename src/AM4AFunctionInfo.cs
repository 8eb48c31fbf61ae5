/*
 * Four int counts and flags followed by six reserved ints, marshaled inline as one 40-byte block.
 */
using System.Runtime.InteropServices;

namespace IXTELIX
{
    unsafe struct AM4AFunctionInfo
    {
        public int funcID;
        public int numCmds;
        public int numXbots;
        public int isEnabled;
        [MarshalAs(UnmanagedType.ByValArray,SizeConst = 6) ]
        public int[] reserved;
    }
}
