/*
 * Stream ID and axis ints, followed by X and Y offsets as doubles starting at offset 8.
 */
namespace IXTELIX
{
    unsafe struct AM4AStreamParams
    {
        public int stmID;
        public int stmAxis;
        public double offsetX;
        public double offsetY;
    }
}
