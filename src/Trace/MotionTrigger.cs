/*
 * Trace trigger of the motion-start type, keyed by the XBot ID given at construction.
 */
namespace IXTELIX.Trace
{
    internal class MotionTrigger : ITraceTrigger
    {
        public TRACETRIGGEREVENT TrigType { get { return TRACETRIGGEREVENT.MOTION_START_TRIGGER; } }
        public int XBotID { get; set; }
        /// <summary>
        /// Reads XBotID on each access, so later changes to XBotID show here too.
        /// </summary>
        public int ID => XBotID;
        public MotionTrigger(int xBotID)
        {
            XBotID = xBotID;
        }
    }
}
