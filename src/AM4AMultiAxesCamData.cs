/*
 * One cam entry; six ints place moverOffset at offset 24, for 32 bytes in all.
 */
namespace IXTELIX
{
    unsafe struct AM4AMultiAxesCamData
    {
        public int moverIndex;
        public int moverAxes;
        public int camID;
        public int filler1;
        public int filler2;
        public int filler3;
        public double moverOffset;

    }
}
