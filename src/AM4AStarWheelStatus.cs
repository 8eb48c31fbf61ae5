/*
 * Four int state and ID fields followed by start and end XY positions.
 */
namespace IXTELIX
{
    unsafe struct AM4AStarWheelStatus
    {
        public int state;
        public int entrance_status;
        public int exit_status;
        public int exit_XID;
        public PMCXYPos start_location;
        public PMCXYPos end_location;
    }
}
