/*
 * Bundles the PmcRtn value with the new station's id and the bottom-left and top-right corners of
 * its rectangle.
 */
namespace IXTELIX
{
    public struct CreateScanStationRtn
	{

		public PMCRTN PmcRtn;
		public int StationID;
		public double BottomLeftX;
		public double BottomLeftY;
		public double TopRightX;
		public double TopRightY;

	}
}
