/*
 * Short-axis buffer entry: two int modes followed by a parameter block of eleven doubles.
 */
namespace IXTELIX
{
    unsafe struct AM4ASaxisMotionBuffer
    {
        //AM4ASaxisBuffer_t
        public int mode;
        public int rmode;
        /// <summary>
        /// Starts at offset 8, directly after the two ints.
        /// </summary>
        public AM4AShortAxisParams info;
    }

    unsafe struct AM4AShortAxisParams
    {
        /* if qmode != 1, the x,y job parameters are ignored) */
        public double pz;
        public double prx;
        public double pry;
        public double prz;
        public double vz;
        public double vrx;
        public double vry;
        public double vrz;
        public double rcx;
        public double rcy;
        public double rcz;
    }
}
