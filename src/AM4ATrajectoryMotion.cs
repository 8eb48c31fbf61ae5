/*
 * A trajectory ID padded to 8 bytes by one filler int.
 */
namespace IXTELIX
{
    unsafe struct AM4ATrajectoryMotion
    {
        public int trajID;
        public int filler; 
    }
}
