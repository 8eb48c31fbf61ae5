/*
 * Two int selectors and six floats, the last of them a filler, for 32 bytes in all.
 */
namespace IXTELIX
{
    unsafe struct AM4ANoiseParams
    {
        public int axisID;
        public int type;
        public float amp;
        public float freq;
        public float phase;
        public float duration;
        public float delay;
        public float filler;
    }
}
