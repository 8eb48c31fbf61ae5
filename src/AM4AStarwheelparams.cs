/*
 * Star wheel setup record: disc radius and limits, sync angles, three XY positions, a fixed
 * 100-slot vial array, and then four ints. The trailing filler rounds that int tail up to 16
 * bytes.
 */
using System.Runtime.InteropServices;

namespace IXTELIX
{
    unsafe struct AM4AStarWheelParams
    {
        public double disc_radius;
        public double max_disc_speed;
        public double max_acc;
        public double sync_angle_begin;
        public double sync_angle_end;
        public PMCXYPos disc_center;
        public PMCXYPos start_location;
        public PMCXYPos end_location;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)] //AM4A_STARWHEEL_MAXVIALS
        public double[] vial_locations;

        public int num_vials;
        public int direction;
        public int master_XID;
        public int filler;
    }
}
