/*
 * Defines the start triggers that callers pass to the TraceHelper Trace* methods as
 * StartTriggerEvent. Each class reports a fixed TrigType and an ID read from its own state:
 * SoftwareTrigger always gives 0, the motion triggers give their XBotID, and FieldbusTrigger gives
 * its FBTriggerID.
 */
using Pmi.Common.Runtime.Language.TypeMaps;
using Pmi.Common.Runtime.Services;
using Pmi.Common.Runtime.Services.DynAttributes;
using Pmi.Mcs;
using Pmi.Mcs.Core;
using Pmi.Mcs.Runtime;
using Pmi.Mcs.Runtime.Builders;
using Pmi.Mcs.Runtime.Language;
using Pmi.Mcs.Simu.Infrastructure.Camera;
using Pmi.Mcs.Simu.Machine.PathPlanning;

namespace IXTELIX.Trace
{
    public class SoftwareTrigger : ITraceTrigger
    {
        public TRACETRIGGEREVENT TrigType
        {
            get { return TRACETRIGGEREVENT.SW_TRIGGER; }
        }

        public int ID
        {
            get { return 0; }
        }
    }

    public class MotionStartTrigger : ITraceTrigger
    {
        public TRACETRIGGEREVENT TrigType
        {
            get { return TRACETRIGGEREVENT.MOTION_START_TRIGGER; }
        }

        public int ID
        {
            get { return XBotID; }
        }

        /// <summary>
        /// ID reads this settable property on each access, so changing XBotID after construction
        /// changes the ID the trigger reports.
        /// </summary>
        public int XBotID { get; set; }
        public MotionStartTrigger(int xBotID) => XBotID = xBotID;
    }

    public class MotionStopTrigger : ITraceTrigger
    {
        public TRACETRIGGEREVENT TrigType
        {
            get { return TRACETRIGGEREVENT.MOTION_STOP_TRIGGER; }
        }

        public int ID
        {
            get { return XBotID; }
        }

        public int XBotID { get; set; }
        public MotionStopTrigger(int xBotID) => XBotID = xBotID;
    }

    public class FieldbusTrigger : ITraceTrigger
    {
        public TRACETRIGGEREVENT TrigType
        {
            get { return TRACETRIGGEREVENT.FIELDBUS_TRIGGER; }
        }

        public int ID
        {
            get { return FBTriggerID; }
        }

        /// <summary>
        /// The constructor argument is stored unchecked; any int, including zero or a negative
        /// value, becomes the ID.
        /// </summary>
        public int FBTriggerID { get; set; }
        public FieldbusTrigger(int fbTrigger) => FBTriggerID = fbTrigger;

    }
}
