/*
 * Motion buffer snapshot: a command count, a start vector, and then a fixed 21-entry command array
 * marshaled inline.
 */
using System.Runtime.InteropServices;

namespace IXTELIX
{
    unsafe struct AM4AXbotMotionBuffStruct
    {
        public int numCommands;
        public int filler;
        public AM4AXbotVector startVector;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21 )] 
        public AM4AMotionInfoBuffer[] cmdBuffer;
        
    }
}
