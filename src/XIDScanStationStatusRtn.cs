/*
 * Bundles the PmcRtn value with a scan station's XBOTTYPE mover type and SCANSTATIONSTATE.
 */
namespace IXTELIX
{
    public struct XIDScanStationStatusRtn
	{
        
		public PMCRTN PmcRtn;

		public XBOTTYPE XBotType;

		public SCANSTATIONSTATE StationState;

	}
}
