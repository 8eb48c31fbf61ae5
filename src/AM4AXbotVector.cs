/*
 * A 7-DOF position followed by X and Y velocities as floats.
 */
namespace IXTELIX
{
    unsafe struct AM4AXbotVector
    {
        public PMC7DOFPos pos;
        public float velX;
        public float velY;
    }

  
}
