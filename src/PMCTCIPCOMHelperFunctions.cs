/*
 * Declares COM-visible structs that hand COM clients either a status paired with its PMCRTN return
 * code or six payload boundary limits, plus an internal enum of connection outcomes.
 */
namespace IXTELIX
{
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    public struct StarWheelStatusRtn
    {
        public PMCRTN PmcRtn;
        public StarWheelStatus WheelStatus;
    }

    [ComVisible(true)]
    public struct StereotypeBoundaryData
    {
        public double payloadBoundaryMaximumX;
        public double payloadBoundaryMinimumX;
        public double payloadBoundaryMaximumY;
        public double payloadBoundaryMinimumY;
        public double payloadBoundaryMaximumZ;
        public double payloadBoundaryMinimumZ;
    }

    /// <summary>
    /// The members carry no explicit values, so they take 0 through 5 in order, CONNECTED first and
    /// EXCEPTION last.
    /// </summary>
    internal enum TCPRTN
    {
        CONNECTED,
        CONNECTIONAVAILABLE,
        NOCONNECTION,
        LOSTCONNECTION,
        UNKNOWN,
        EXCEPTION
    }
}
