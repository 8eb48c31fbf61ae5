/*
 * Pairs an xbot ID with a mode as two consecutive ints.
 */
namespace IXTELIX
{
    unsafe struct AM4AFbStreamParams
    {
        public int xbotID;
        public int mode;
    }
}
