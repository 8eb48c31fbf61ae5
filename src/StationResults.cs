using System;
using System.Linq;

using System.Runtime.InteropServices;

namespace IXTELIX
{
    /// <summary>
    /// Result call to return an array of Station IDs
    /// </summary>
    [ComVisible(true)]
    public class StationIDsRtn
    {
        public PMCRTN PmcRtn;
        public Int32[] StationIDs = new Int32[0];

        public StationIDsRtn() { }
        public StationIDsRtn(StationIDsRtn other)
        {
            PmcRtn = other.PmcRtn;
            StationIDs = new int[other.StationIDs.Length];
            Array.Copy(other.StationIDs, StationIDs, StationIDs.Length);
        }
    }
    /// <summary>
    /// Result call to return an array of Station IDs
    /// </summary>
    [ComVisible(true)]
    public class StationIDsMultiPMCRtn
    {
        public PMCRTN PmcRtn;
        public Int32[] StationIDs = new Int32[0];

        public StationIDsMultiPMCRtn() { }
        public StationIDsMultiPMCRtn(StationIDsMultiPMCRtn other)
        {
            PmcRtn = other.PmcRtn;
            StationIDs = new int[other.StationIDs.Length];
            Array.Copy(other.StationIDs, StationIDs, StationIDs.Length);
        }
    }

    /// <summary>
    /// Configs per station id
    /// </summary>
    [ComVisible(true)]
    public class StationConfigRtn
    {
        public PMCRTN PmcRtn;
        public Int32 StationID;
        public String StationName = string.Empty;
        public BayConfig[] BayConfig = new BayConfig[0];
        public StationConfigRtn() { }
        public StationConfigRtn(StationConfigRtn other)
        {
            PmcRtn = other.PmcRtn;
            StationID = other.StationID;
            StationName = other.StationName;
            BayConfig = new BayConfig[other.BayConfig.Length];
            Array.Copy(other.BayConfig, BayConfig, BayConfig.Length);
        }
    }

    // Xbot Ids per station id
    [ComVisible(true)]
    public class StationXbotIds
    {
        // PMC Return
        public PMCRTN PmcRtn;
        public Int32 StationId;

        // Full bay with xbot ids
        // Default to empty for now, set by function when need to update
        public BayXbotId[] BayXbotIds = new BayXbotId[0];

        // Unique array of xbotids
        public int[] XbotIds
        {
            get { return BayXbotIds.Select(x => x.XbotId).Where(x => x > 0).Distinct().ToArray(); }
        }

        public StationXbotIds() { }
        public StationXbotIds(StationXbotIds stationXbotIds)
        {
            PmcRtn = stationXbotIds.PmcRtn;
            StationId = stationXbotIds.StationId;
            BayXbotIds = new BayXbotId[stationXbotIds.BayXbotIds.Length];
            Array.Copy(stationXbotIds.BayXbotIds, BayXbotIds, stationXbotIds.BayXbotIds.Length);
        }
    }//public class StationXbotIds

    /// <summary>
    /// Return the array of all available station's xbot ids
    /// </summary>
    [ComVisible(true)]
    public class AllStationXbotIds
    {
        public PMCRTN PmcRtn;
        public StationXbotIds[] StationXbotIds = new StationXbotIds[0];

        public AllStationXbotIds() { }
        public AllStationXbotIds(AllStationXbotIds allStationXbotIds)
        {
            PmcRtn = allStationXbotIds.PmcRtn;
            StationXbotIds = new StationXbotIds[allStationXbotIds.StationXbotIds.Length];
            for (int i = 0; i < StationXbotIds.Length; i++)
            {
                StationXbotIds[i] = new StationXbotIds(allStationXbotIds.StationXbotIds[i]);
            }
        }
    }//public class AllStationXbotIds 

    public class AllBoundaryInfo
    {
        public PMCRTN PmcRtn;
        public RegionInfo[] BInfo = new RegionInfo[0];

        public AllBoundaryInfo(AllBoundaryInfo other)
        {
            PmcRtn = other.PmcRtn;
            BInfo = new RegionInfo[other.BInfo.Length];
            Array.Copy(other.BInfo, BInfo, other.BInfo.Length);
        }
        internal AllBoundaryInfo(PMCRTN pmcRtn, RegionInfo[] bInfo)
        {
            PmcRtn = pmcRtn;
            BInfo = bInfo;
        }
    }

    /// <summary>
    /// This structure represents critical hardware error codes read from the PMCController.
    /// </summary>
    public class HardwareErrorsRtn
    {
        public PMCRTN PmcRtn;
        public Int32[] ErrorCodes = new Int32[0];

        public HardwareErrorsRtn()
        {
        }

        public HardwareErrorsRtn(HardwareErrorsRtn other)
        {
            PmcRtn = other.PmcRtn;
            ErrorCodes = new int[other.ErrorCodes.Length];
            Array.Copy(other.ErrorCodes, ErrorCodes, other.ErrorCodes.Length);
        }

    };

}
