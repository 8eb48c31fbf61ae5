/*
 * Public trace trigger contract exposing an event type and an ID, plus enums for trigger events
 * and reference-or-feedback signal selection.
 */
namespace IXTELIX.Trace
{
	public interface ITraceTrigger
	{
		TRACETRIGGEREVENT TrigType { get; }
        int ID { get; }
	}

    //Trigger types
    public enum TRACETRIGGEREVENT
	{
		SW_TRIGGER = 1,
		MOTION_START_TRIGGER = 2,
		MOTION_STOP_TRIGGER = 3,
		FIELDBUS_TRIGGER = 7
	};

    public enum SignalOption
    {
        Reference = 0,
        Feedback = 1
    };
}
