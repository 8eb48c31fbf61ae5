namespace IXTELIX.Trace
{
    internal class MotionTrigger : ITraceTrigger
    {
        public TRACETRIGGEREVENT trigType { get { return TRACETRIGGEREVENT.MOTION_START_TRIGGER; } }
        public int XBotID { get; set; }
        public MotionTrigger(int xBotID)
        {
            XBotID = xBotID;
        }
    }
}
