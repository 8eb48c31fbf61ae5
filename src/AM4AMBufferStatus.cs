/*
 * isBlocked is a C# bool, which by default is marshaled as a 4-byte value.
 */
namespace IXTELIX
{
    unsafe struct AM4AMBufferStatus
    {
        public bool isBlocked;
        public int motionNum;
        public int nextLB;
        public int lastLB;

    }
}
