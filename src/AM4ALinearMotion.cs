/*
 * Buffer entry made of two int selectors followed inline by a five-double parameter block that
 * starts at offset 8.
 */
namespace IXTELIX
{
    unsafe struct AM4ALinearMotionBuffer
    {
        public int mode;
        public int type;
        public AM4ALinearParams info;
    }

    unsafe struct AM4ALinearParams
    {
        public double posX;
        public double posY;
        public double vel;
        public double mvel;
        public double macc;
    }
}
