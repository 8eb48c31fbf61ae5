/*
 * Result types exposed to COM that pair a PMCRTN return code with mover-property or zone-status
 * data.
 */
using System;
using System.Runtime.InteropServices;

namespace IXTELIX
{
    [ComVisible(true)]
    public class MoverPropertyReturn
    {
        public PMCRTN PmcRtn;
        /// <summary>
        /// Tells how many of the eight MoverProperties slots hold valid data.
        /// </summary>
        public Int32 ValidPropertiesCount;    //up to 8
        public MoverProperty[] MoverProperties;        //Max Length = 8

        public MoverPropertyReturn()
        {
            // Always allocated with eight slots, which hold default values until filled.
            MoverProperties = new MoverProperty[8];
        }
    }


    /// <summary>
    /// result class to have Zone status...
    /// </summary>
    
    [ComVisible(true)]
    public class ZoneStatusReturn
    {
        public PMCRTN PmcRtn;
        public ZONESTATE ZoneState;

        public Int32 XBotCount;
        /// <summary>
        /// XBotIDs and XBotIDsOnBorder have no initializer, so they stay null until set.
        /// </summary>
        public Int32[] XBotIDs;

        public Int32 XBotCountOnBorder;
        public Int32[] XBotIDsOnBorder;

        public ZONEOVERRIDEMODE SpeedOverrideMode;
        public float SpeedOverrideRatio;
        public float AccelerationOverrideRatio;
        public Int32 IntersectionXbotLimit;

        public float MaxZHeightLimit;
        public double minXM;
        public double minYM;
        public double maxXM;
        public double maxYM;
    }

}
