using System;

using System.Runtime.InteropServices;

namespace IXTELIX
{
    /// <summary>
    /// This class is used to return the sector status along with the PMCRTN, the XBot count and the XBot IDs inside the sector and on its border.
    /// </summary>
    [ComVisible(true)]
    public class SectorStatusReturn
    {
        public PMCRTN PmcRtn;
        public SECTORSTATE SectorState;

        public Int32 XBotCount;
        public Int32[] XBotIDs;

        public Int32 XBotCountOnBorder;
        public Int32[] XBotIDsOnBorder;
    }
}
