using System;

namespace IXTELIX
{
    /// <summary>
    /// Cam class used to declare single CAM relationship
    /// </summary>
    [Serializable]  //member of this class can be serialized... serialize = convert object to byte array..
    public class CamAxisDataClass
    {
        /// <summary>
        /// Constructor with default values
        /// </summary>
        public CamAxisDataClass()
        {
            MasterAxisID = AXISNAMES.X_1;
            SlaveAxisID = AXISNAMES.X_1;
            CamID = 128;
        }

        public Int32 MasterXID { get; set; }
        public AXISNAMES MasterAxisID { get; set; }

        /// <summary>
        /// Since we will use XBotID plus 1-degree of freedom info to do CAM, so axis is enough to describe youur slave
        /// </summary>
        public AXISNAMES SlaveAxisID { get; set; }

        public Int32 CamID { get; set; }
    }


    /// <summary>
    /// Cam class used to declare single CAM relationship
    /// </summary>
    [Serializable]  //member of this class can be serialized... serialize = convert object to byte array..
    public class CamAxisDataClassExtended
    {
        /// <summary>
        /// Constructor with default values
        /// </summary>
        public CamAxisDataClassExtended()
        {
            MasterAxisID = AXISNAMES.X_1;
            SlaveAxisID = AXISNAMES.X_1;
            CamID = 128;

            CamMode = CAMMODE.AutoStart;

            MasterAxisScaling = 1;
            SlaveAxisScaling = 1;

            MasterAxisOffsetMode = POSITIONMODE.RELATIVE;
            SlaveAxisOffsetMode = POSITIONMODE.RELATIVE;
        }

        public Int32 MasterXID { get; set; }
        public AXISNAMES MasterAxisID { get; set; }

        /// <summary>
        /// Since we will use XBotID plus 1-degree of freedom info to do CAM, so axis is enough to describe youur slave
        /// </summary>
        public AXISNAMES SlaveAxisID { get; set; }

        public Int32 CamID { get; set; }

        public CAMMODE CamMode { get; set; }

        public float MasterAxisScaling { get; set; }

        public float SlaveAxisScaling { get; set; }

        /// <summary>
        /// Units in meter, master master axis has 8 wraps, which will correspond to 8*scaling = dispalcement of the axis
        /// </summary>
        public float MasterAxisOffsetM { get; set; }

        public POSITIONMODE MasterAxisOffsetMode { get; set; }

        /// <summary>
        /// Units in meter, master master axis has 8 wraps, which will correspond to 8*scaling = dispalcement of the axis
        /// </summary>
        public float SlaveAxisOffsetM { get; set; }

        public POSITIONMODE SlaveAxisOffsetMode { get; set; }




        public CAMRATCHETDIRECTION MasterAxisRatchetDirection { get; set; }
    }
}
