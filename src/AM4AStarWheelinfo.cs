/*
 * Star wheel snapshot: state and count, a fixed 100-slot vial location array, and then the wheel
 * center, rotation and radius.
 */
using System.Runtime.InteropServices;

namespace IXTELIX
{
    unsafe struct AM4AStarWheelInfo
    {
        public int state;
        public int num_vials;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)] //AM4A_STARWHEEL_MAXVIALS
        public double[] vial_locations;

        public PMCXYPos wheel_center;
        public double wheel_rz;
        public double wheel_radius;
    }
}
