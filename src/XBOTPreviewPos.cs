/*
 * Holds one XBot's ID and planar position in meters, the record UIMessenger writes for the preview
 * viewer.
 */
namespace IXTELIX
{
    public class XBOTPreviewPos
    {
        public XBOTPreviewPos(int xbotID, double xPosMeters, double yPosMeters)
        {
            XbotID = xbotID;
            XPosMeters = xPosMeters;
            YPosMeters = yPosMeters;
        }

        /// <summary>
        /// The parameterless form sets all three properties to zero.
        /// </summary>
        public XBOTPreviewPos()
        {
            XbotID = 0;
            XPosMeters = 0.0;
            YPosMeters = 0.0;
        }

        public int XbotID { get; set; }
        public double XPosMeters { get; set; }
        public double YPosMeters { get; set; }
    }
}
