/*
 * Declares the internal trace signal codes and tags each one with a DescriptionAttribute that
 * carries its display label, grouping the codes into numeric ranges by region. Also declares a
 * statistics struct of four doubles in sequential layout and a public enum of six axes. These
 * types only define values and hold no state.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;


namespace IXTELIX.Trace
{
	/// <summary>
	/// Internal C# trace definitions
	/// </summary>
    internal enum TRACETYPE
    {
        [Description("Flyway Power Consumption")]
        PowerConsumption = 0x4C,

        #region Error
        [Description("Error")]
        ERR_LINE = 0x0103,
        #endregion

        #region Tracking Error
        /// <summary>
        /// Six consecutive codes, 0x180 to 0x185, in X, Y, Z, Rx, Ry, Rz order, which is the same
        /// order as TraceAxis.
        /// </summary>
        [Description("Tracking Error in X Direction")]
        TrackingErrorX = 0x180,
        [Description("Tracking Error in Y Direction")]
        TrackingErrorY = 0x181,
        [Description("Tracking Error in Z Direction")]
        TrackingErrorZ = 0x182,
        [Description("Tracking Error in Rx Direction")]
        TrackingErrorRx = 0x183,
        [Description("Tracking Error in Ry Direction")]
        TrackingErrorRy = 0x184,
        [Description("Tracking Error in Rz Direction")]
        TrackingErrorRz = 0x185,
        #endregion

        #region Reference Position
        /// <summary>
        /// These codes are written in decimal, and 448 to 453 run consecutively in axis order.
        /// </summary>
        [Description("Reference Position in X Direction")]
        ReferenceX = 448, //0x1C0,
        [Description("Reference Position in Y Direction")]
        ReferenceY = 449, //0x1C1,
        [Description("Reference Position in Z Direction")]
        ReferenceZ = 450, //0x1C2,
        [Description("Reference Position in Rx Direction")]
        ReferenceRx = 451, //0x1C3,
        [Description("Reference Position in Ry Direction")]
        ReferenceRy = 452, //0x1C4,
        [Description("Reference Position in Rz Direction")]
        ReferenceRz = 453, //0x1C5,

        /// <summary>
        /// Also decimal, running from 463 to 468; 463 is 0x1CF, so comparing these codes with the
        /// hex groups requires converting between bases.
        /// </summary>
        [Description("Feedback Position in X Direction")]
        FeedbackX = 463,
        [Description("Feedback Position in Y Direction")]
        FeedbackY = 464,
        [Description("Feedback Position in Z Direction")]
        FeedbackZ = 465,
        [Description("Feedback Position in Rx Direction")]
        FeedbackRx = 466,
        [Description("Feedback Position in Ry Direction")]
        FeedbackRy = 467,
        [Description("Feedback Position in Rz Direction")]
        FeedbackRz = 468,
		#endregion

        #region REFERENCE_FORCE
        /// <summary>
        /// Lists only the X to Z force axes, 0x208 to 0x20A, whereas the feedback force group lists
        /// all six axes.
        /// </summary>
        [Description("Reference Force in X Direction")]
        ReferenceForceX = 0x208,
        [Description("Reference Force in Y Direction")]
        ReferenceForceY = 0x209,
        [Description("Reference Force in Z Direction")]
        ReferenceForceZ = 0x20A,
        #endregion

        #region Feedback Force
        /// <summary>
        /// Six consecutive codes, 0x217 to 0x21C, in axis order.
        /// </summary>
        [Description("Feedback Force in X Direction")]
        FeedbackForceX = 0x217,
        [Description("Feedback Force in Y Direction")]
        FeedbackForceY = 0x218,
        [Description("Feedback Force in Z Direction")]
        FeedbackForceZ = 0x219,
        [Description("Feedback Force in Rx Direction")]
        FeedbackForceRx = 0x21A,
        [Description("Feedback Force in Ry Direction")]
        FeedbackForceRy = 0x21B,
        [Description("Feedback Force in Rz Direction")]
        FeedbackForceRz = 0x21C,
        #endregion

        #region Rail State 

        [Description("Xbot State")]
        XSTATE = 0x04C0,
        [Description("")]
        CMDLB = 0x04C1,
        [Description("")]
        BLOCKED = 0x04C2,
        [Description("")]
        CONNECTED = 0x04C3,
        [Description("")]
        CONGID = 0x04C4,
        /// <summary>
        /// Velocity codes 0x04CC to 0x04D1 run in axis order; 0x04C5 to 0x04CB and 0x04D2 are not
        /// assigned in this enum.
        /// </summary>
        [Description("Reference Velocity in X Direction")]
        VELX = 0x04CC,
        [Description("Reference Velocity in Y Direction")]
        VELY = 0x04CD,
        [Description("Reference Velocity in Z Direction")]
        VELZ = 0x04CE,
        [Description("Reference Velocity in Rx Direction")]
        VELRX = 0x04CF,
        [Description("Reference Velocity in Ry Direction")]
        VELRY = 0x04D0,
        [Description("Reference Velocity in Rz Direction")]
        VELRZ = 0x04D1,
        [Description("")]
        LANDSTATE = 0x04D3,
        [Description("")]
        FMSTATE = 0x04D4,
        [Description("")]
        QSACCX = 0x04D5,
        [Description("")]
        QSACCY = 0x04D6,
        [Description("")]
        MOTYPE = 0x04D7,
        [Description("")]
        MERR = 0x04D8,
        [Description("")]
        HEARTBEAT = 0x04D9,
        [Description("")]
        OBSID = 0x04DA,
        [Description("")]
        OBSSTA = 0x04DB,
        [Description("")]
        ISSYNC = 0x04DC,
        [Description("")]
        SYNCID = 0x04DD,
        [Description("")]
        SYNCNUM = 0x04DE,

        #endregion

    };

    #region Structs

	/// <summary>
	/// Four doubles in sequential layout, 32 bytes in total; with no access modifier, this
	/// top-level struct is internal.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	struct TraceStatistic
	{
		public double Mean;
		public double Min;
		public double Max;
		public double Sigma3;
	}
    /// <summary>
    /// Members take the implicit values X = 0 through Rz = 5 in declaration order, matching the
    /// axis order of the six-member TRACETYPE groups.
    /// </summary>
    public enum TraceAxis
    {
        X, Y, Z, Rx, Ry, Rz
    };
    #endregion
}
