/*
 * Describes recordings of controller signals and manages their life cycle on the controller.
 * Trigger classes supply an event type and an ID that SingleTrace copies into its parameter block.
 * SingleTrace decodes its TRACETYPE into a signal group and index, picks the AM4A or TM4A side and
 * defines the trace there in its constructor. It then polls for completion, fetches the samples,
 * and stops and deallocates the controller slot once. TraceHelper maps axis and signal choices to
 * TRACETYPE values and creates SingleTrace instances with the static AM4A and TM4A objects.
 */
using System;
using System.Linq;
namespace IXTELIX.Trace
{

    #region Triggers

    /// <summary>
    /// Software Trigger
    /// </summary>
    public class SoftwareTrigger : ITraceTrigger
    {
        /// <summary>
        /// Type of the Trace (Software Trigger)
        /// </summary>
        public TRACETRIGGEREVENT TrigType { get { return TRACETRIGGEREVENT.SW_TRIGGER; } }//SW Trigger

        /// <summary>
        /// ID of the Trace (Software Trigger -> 0)
        /// </summary>
        public int ID { get { return 0; } }

    }

    /// <summary>
    /// Motion Start Trigger
    /// </summary>
    public class MotionStartTrigger : ITraceTrigger
    {
        /// <summary>
        /// X-Bot ID
        /// </summary>
        public int XBotID { get; set; }//X-Bot ID

        /// <summary>
        /// Type of the Trace (Motion Start Trigger)
        /// </summary>
        public TRACETRIGGEREVENT TrigType { get { return TRACETRIGGEREVENT.MOTION_START_TRIGGER; } }//Motion Start Trigger

        /// <summary>
        /// ID of the Trace (X-Bot-ID)
        /// </summary>
        public int ID { get { return XBotID; } }//For Motion Start Trigger the ID is set to X-Bot ID

        /// <summary>
        /// A Custom Type to define Motion Start Trigger
        /// </summary>
        /// <param name="xBotID">X-Bot ID</param>

        public MotionStartTrigger(int xBotID)
        {
            // The ID is one-based here; SingleTrace subtracts one and clamps at zero when it
            // builds trigger parameters, so XBot 1 reaches the controller as 0.
            this.XBotID = xBotID;
        }


    }

    /// <summary>
    /// Motion Stop Trigger
    /// </summary>
    public class MotionStopTrigger : ITraceTrigger
    {
        /// <summary>
        /// X-Bot ID
        /// </summary>
        public int XBotID { get; set; }//X-Bot ID

        /// <summary>
        /// Type of the Trace (Motion Stop Trigger)
        /// </summary>
        public TRACETRIGGEREVENT TrigType { get { return TRACETRIGGEREVENT.MOTION_STOP_TRIGGER; } }//Motion Stop Trigger

        /// <summary>
        /// ID of the Trace (X-Bot-ID)
        /// </summary>
        public int ID { get { return XBotID; } }//For Motion Stop Trigger the ID is set to X-Bot ID


        /// <summary>
        /// A Custom Type to define Motion Stop Trigger
        /// </summary>
        /// <param name="xBotID">X-Bot ID</param>
        public MotionStopTrigger(int xBotID)
        {
            this.XBotID = xBotID;
        }

    }

    /// <summary>
    /// Fieldbus Trigger
    /// </summary>
    public class FieldbusTrigger : ITraceTrigger
    {
        /// <summary>
        /// Fieldbus Trigger ID
        /// </summary>
        public int FBTriggerID { get; set; }//Fieldbus Trigger ID

        /// <summary>
        /// Type of the Trace (Fieldbus Trigger)
        /// </summary>
        public TRACETRIGGEREVENT TrigType { get { return TRACETRIGGEREVENT.FIELDBUS_TRIGGER; } }//Fieldbus Trigger

        /// <summary>
        /// ID of the Trace (Fieldbus Trigger)
        /// </summary>
        public int ID { get { return FBTriggerID; } }  //For Fieldbus Trigger the ID is set to Fieldbus Trigger

        /// <summary>
        /// A Custom Type to define Fieldbus Trigger
        /// </summary>
        /// <param name="fbTrigger">Fieldbus Trigger</param>
        public FieldbusTrigger(int fbTrigger)
        {
            // Stored as given; AssignTraceParams subtracts one from it as well, so fieldbus
            // trigger 3 is sent as 2, while 0 stays 0.
            this.FBTriggerID = fbTrigger;
        }

    }

    #endregion

    #region Trace Management

    /// <summary>
    /// Single Trace Infomation
    /// </summary>
    public class SingleTrace : IDisposable
    {
        /// <summary>
        /// Which controller side the trace is defined on; AssignTraceParams sets it from the signal
        /// group, and every controller call in this class switches on it.
        /// </summary>
        private enum DOMAIN { AM4A = 0, TM4A = 1 };
        /// <summary>
        /// Signal groups decoded from bits 6 to 11 of a TRACETYPE. Groups up to LocalInformation
        /// are served by TM4A and groups from RegionControL on by AM4A; because of the explicit
        /// values 6 and 16, decoded values 5 and 9 to 15 match no case in AssignTraceParams.
        /// </summary>
        private enum SignalTypeEnum
        {
            ControlCenter, MoverManagement, MoverControl, TrajectoryGeneration, TrajectorySwitch, TrajectoryDoubleBuffer = 6,
            GlobalInformation, LocalInformation, RegionControL = 16, GroupManagement, MacroManagement, XBOTManagement
        };
        //Private member variables
        /// <summary>
        /// Offset of the AM4A Signal Types
        /// </summary>
        private const int TRACETYPESHIFT = 16;
        /// <summary>
        /// Once true it stays true: IsTraceReady stops querying the controller after the first
        /// ready state with a successful data fetch.
        /// </summary>
        private bool isTraceReady;
        /// <summary>
        /// True until a constructor has defined the trace; afterwards set only after both stop and
        /// deallocate return ALLOK, so a failed attempt is retried on the next Dispose or readiness check.
        /// </summary>
        private bool isTraceDeallocated = true;
        /// <summary>
        /// Low six bits of the TRACETYPE, the signal index within its group.
        /// </summary>
        private int traceTypeIndex;
        /// <summary>
        /// Controller samples per stored value, computed by AssignTraceParams from the duration.
        /// </summary>
        private int updateRate;
        private double[] traceDataArray;
        private DOMAIN domain;
        private TRACETYPE traceType;
        private SignalTypeEnum signalType;
        /// <summary>
        /// Last buffer fetched from the controller; it is read through TraceData only after
        /// readiness is confirmed.
        /// </summary>
        private TMXITraceData traceData;
        /// <summary>
        /// Parameter block rebuilt by AssignTraceParams whenever TraceType changes, and passed to
        /// DefineTrace in the constructor.
        /// </summary>
        private TMXITraceParams TraceParams;
        private readonly AM4A am4a;
        private readonly TM4A tm4a;
        /// <summary>
        /// Slot number returned by DefineTrace; every later stop, state, fetch and deallocate call
        /// uses it.
        /// </summary>
        private readonly int traceID;
        private readonly int moverOrFlywayID;
        private readonly double traceDurationSec;
        private readonly ITraceTrigger traceStartTrigger;
        private readonly ITraceTrigger traceStopTrigger;
        /// <summary>
        /// Both constructors overwrite this initial value; the first uses its argument when that
        /// argument is positive.
        /// </summary>
        private readonly double lorretorSamplingTimeSec = 0.001;//LORRETOR Sampling Frequency in Seconds (0.001sec)




        /// <summary>
        /// Constructor for a Single Trace Element 
        /// </summary>
        /// <param name="parameter">Trace Type</param>
        /// <param name="xbotOrFlywayID">Mover-ID or Flyway-ID</param>
        /// <param name="traceDurationSecond">Duration of the Trace in Seconds</param>
        /// <param name="startTriggerEvent">
        /// Start Trigger Event (MotionStartTrigger(),FieldbusTrigger() or SoftwareTrigger())
        /// </param>
        /// <param name="lorretorCommands">PMCCommands instance (If Null -> AM4A.Am4aStatic, TM4A.Tm4aStatic</param>
        /// <param name="lorretorSamplingTime">LORRETOR Sample Time (If 0 -> 0.001 sec</param>
        internal SingleTrace(TRACETYPE parameter, int xbotOrFlywayID, double traceDurationSecond, ITraceTrigger startTriggerEvent, PMCCommands lorretorCommands = null, double lorretorSamplingTime = 0.001)
        {
            // The command objects must be assigned before TraceType is set, because its setter
            // reads the controller version through tm4a.
            tm4a = ((lorretorCommands != null) && (lorretorCommands.Tm4a != null)) ? lorretorCommands.Tm4a : TM4A.Tm4aStatic;
            am4a = ((lorretorCommands != null) && (lorretorCommands.Am4a != null)) ? lorretorCommands.Am4a : AM4A.Am4aStatic;
            this.moverOrFlywayID = xbotOrFlywayID;
            // Duration, sampling time and triggers must be set before TraceType, since its setter
            // calls AssignTraceParams, which reads all of them to build TraceParams and to pick
            // the domain used by the switch below.
            this.traceDurationSec = traceDurationSecond;
            // A zero or negative sampling time falls back to 1 ms.
            lorretorSamplingTimeSec = lorretorSamplingTime > 0.0 ? lorretorSamplingTime : 0.001;
            this.traceStartTrigger = startTriggerEvent;
            this.traceStopTrigger = null;
            this.TraceType = parameter;
            PMCRTN tmp_result = PMCRTN.ALLOK;
            // domain holds the value AssignTraceParams chose during the TraceType assignment
            // above.
            switch (domain)
            {
                case DOMAIN.AM4A:

                    // DefineTrace fills traceID through its out parameter, which is how the
                    // readonly field gets its slot number.
                    tmp_result = (PMCRTN)am4a.DefineTrace(TraceParams, out traceID);
                    // TRACE_NOT_DEFINED is reported as all trace slots being in use; any other
                    // non-ALLOK code throws with that code in the message, so no instance is
                    // returned in either case.
                    if (tmp_result == PMCRTN.TRACE_NOT_DEFINED)
                        throw new Exception("All traces are currently in use. Please deallocate them before creating a new trace.");
                    else if (tmp_result != PMCRTN.ALLOK)
                        throw new Exception(string.Format("Couldn't Define the Trace. LORRETOR Return: {0}", tmp_result));
                    break;
                case DOMAIN.TM4A:
                    tmp_result = (PMCRTN)tm4a.DefineTrace(TraceParams, out traceID);
                    if (tmp_result == PMCRTN.TRACE_NOT_DEFINED)
                        throw new Exception("All traces are currently in use. Please deallocate them before creating a new trace.");
                    else if (tmp_result != PMCRTN.ALLOK)
                        throw new Exception(string.Format("Couldn't Define the Trace. LORRETOR Return: {0}", tmp_result));
                    break;
            }
            this.isTraceDeallocated = false;
        }

        /// <summary>
        /// Constructor for a Single Trace Element (With Motion Start - Stop Trigger)
        /// </summary>
        /// <param name="parameter">Trace Type</param>
        /// <param name="xbotOrFlywayID">Mover-ID or Flyway-ID</param>
        /// <param name="startTriggerEvent">Start Trigger Event (MotionStartTrigger())</param>
        /// <param name="endTriggerEvent">Stop Trigger Event (MotionStopTrigger())</param>
        /// <param name="lorretorCommands">PMCCommands instance (If Null -> AM4A.Am4aStatic, TM4A.Tm4aStatic</param>
        internal SingleTrace(TRACETYPE parameter, int xbotOrFlywayID, ITraceTrigger startTriggerEvent, ITraceTrigger endTriggerEvent, PMCCommands lorretorCommands = null)
        {
            tm4a = ((lorretorCommands != null) && (lorretorCommands.Tm4a != null)) ? lorretorCommands.Tm4a : TM4A.Tm4aStatic;
            am4a = ((lorretorCommands != null) && (lorretorCommands.Am4a != null)) ? lorretorCommands.Am4a : AM4A.Am4aStatic;
            this.moverOrFlywayID = xbotOrFlywayID;
            // With a zero duration, AssignTraceParams sets post-trigger length 0 and update rate
            // 1, leaving the stop trigger to end recording; the sampling time is fixed at 1 ms.
            this.traceDurationSec = 0.0;
            lorretorSamplingTimeSec = 0.001;
            this.traceStartTrigger = startTriggerEvent;
            this.traceStopTrigger = endTriggerEvent;
            this.TraceType = parameter;
            PMCRTN tmp_result = PMCRTN.ALLOK;
            switch (domain)
            {
                case DOMAIN.AM4A:
                    tmp_result = (PMCRTN)am4a.DefineTrace(TraceParams, out traceID);
                    if (tmp_result == PMCRTN.TRACE_NOT_DEFINED)
                        throw new Exception("All traces are currently in use. Please deallocate them before creating a new trace.");
                    else if (tmp_result != PMCRTN.ALLOK)
                        throw new Exception(string.Format("Couldn't Define the Trace. LORRETOR Return: {0}", tmp_result));
                    break;
                case DOMAIN.TM4A:
                    tmp_result = (PMCRTN)tm4a.DefineTrace(TraceParams, out traceID);
                    if (tmp_result == PMCRTN.TRACE_NOT_DEFINED)
                        throw new Exception("All traces are currently in use. Please deallocate them before creating a new trace");
                    else if (tmp_result != PMCRTN.ALLOK)
                        throw new Exception(string.Format("Couldn't Define the Trace. LORRETOR Return: {0}", tmp_result));
                    break;
            }
            this.isTraceDeallocated = false;
        }


        /// <summary>
        /// Destructor for a Single Trace Element 
        /// </summary>
        ~SingleTrace()
        {
            // Runs the same stop-and-deallocate path as Dispose, so a trace that is never disposed
            // still tries to free its controller slot when it is collected.
            Dispose();
        }
        /// <summary>
        /// Type of the Trace
        /// </summary>
        internal TRACETYPE TraceType
        {
            get { return traceType; }
            private set
            {
                // Decoding and parameter rebuilding happen only when the value changes.
                if (traceType != value)
                {
                    traceType = value;
                    // Example: a TRACETYPE value of 133 gives group (133 >> 6) & 63 = 2,
                    // MoverControl, and index 133 & 63 = 5.
                    signalType = (SignalTypeEnum)(((int)value >> 6) & 0x3F);
                    traceTypeIndex = (int)(value) & 0x3F;
                    tm4a.GetPMCVerNumber(out uint ver);
                    // For PowerConsumption on a controller reporting version 11678 or later, the
                    // group is forced to TrajectorySwitch instead of the decoded one, which puts
                    // it in context 0 on the TM4A side.
                    if (value == TRACETYPE.PowerConsumption && ver >= 11678)
                        signalType = SignalTypeEnum.TrajectorySwitch;
                    // Called last, so that TraceParams reflects any overridden group.
                    AssignTraceParams();
                }
            }
        }
        /// <summary>
        /// Sampling Rate of the Trace
        /// </summary>
        internal int UpdateRate
        {
            get { return updateRate; }
            private set { updateRate = value; }
        }
        /// <summary>
        /// Sampling Time of the Trace
        /// </summary>
        internal double SamplingTimeMilliSec
        {
            // Milliseconds between stored samples; for example, update rate 2 at 1 ms gives 2 ms.
            get { return (UpdateRate * LORRETORSamplingTimeMilliSec); }
        }
        /// <summary>
        /// Stop Trigger Event of the Trace
        /// </summary>
        internal ITraceTrigger TraceStopTrigger
        {
            get { return traceStopTrigger; }
        }
        /// <summary>
        /// ID of the Trace
        /// </summary>
        internal int TraceID
        {
            get { return traceID; }
        }
        /// <summary>
        /// Trace Data of the Trace
        /// </summary>
        internal TMXITraceData TraceData
        {
            get
            {
                // Reading the property runs the readiness check, which may fetch data and
                // deallocate the trace as a side effect.
                if (!IsTraceReady)
                    throw new Exception("The Data is not Ready");
                return traceData;
            }
            set
            {
                // Compares buffer references, so assigning data with the same buffer object leaves
                // the cached array untouched; otherwise only the first nbr_trace_values entries
                // are copied into TraceDataArray.
                if (traceData.trace_buf != value.trace_buf)
                {
                    traceData = value;
                    TraceDataArray = value.trace_buf.Take(value.nbr_trace_values).ToArray();
                }
            }
        }
        /// <summary>
        /// LORRETOR Sampling Time in Milliseconds
        /// </summary>
        private double LORRETORSamplingTimeMilliSec
        {
            get { return lorretorSamplingTimeSec * 1000.0; }
        }

        /// <summary>
        /// Function to fill the Trace Parameters from the Trace Type, Duration and Triggers
        /// </summary>
        private void AssignTraceParams()
        {
            TraceParams = new TMXITraceParams();
            // Truncated to whole milliseconds.
            int durationMilliSec = (int)(TraceDurationSec * 1000.0);
            TraceParams.data_id.type = (int)signalType;
            // Groups up to TrajectoryGeneration use context 1 and keep the stored sample count
            // near 10000 at most; later groups use context 0 and near 100000. Example: 20 s at 1
            // ms gives ceil(20000 / 1 / 10000) = 2 in the first case and ceil(0.2) = 1 in the
            // second.
            if (signalType <= SignalTypeEnum.TrajectoryGeneration)
            {
                TraceParams.contextID = 1;
                UpdateRate = (int)Math.Ceiling(durationMilliSec / LORRETORSamplingTimeMilliSec / 10000.0);
            }
            else
            {
                TraceParams.contextID = 0;
                UpdateRate = (int)Math.Ceiling(durationMilliSec / LORRETORSamplingTimeMilliSec / 100000.0);
            }

            switch (signalType)
            {
                case SignalTypeEnum.ControlCenter:
                case SignalTypeEnum.MoverManagement:
                case SignalTypeEnum.MoverControl:
                case SignalTypeEnum.TrajectoryGeneration:
                case SignalTypeEnum.TrajectorySwitch:
                case SignalTypeEnum.TrajectoryDoubleBuffer:
                case SignalTypeEnum.GlobalInformation:
                case SignalTypeEnum.LocalInformation:
                    // Mover and flyway IDs are one-based for callers and zero-based on the
                    // controller. TM4A groups put the ID in var1 and the index in var2; AM4A
                    // groups move both one slot along.
                    TraceParams.data_id.var1 = MoverID - 1;
                    TraceParams.data_id.var2 = traceTypeIndex;
                    domain = DOMAIN.TM4A;
                    break;
                case SignalTypeEnum.RegionControL:
                case SignalTypeEnum.GroupManagement:
                case SignalTypeEnum.MacroManagement:
                case SignalTypeEnum.XBOTManagement:
                    domain = DOMAIN.AM4A;
                    TraceParams.data_id.var2 = MoverID - 1;
                    TraceParams.data_id.var3 = traceTypeIndex;
                    // AM4A numbers its groups from zero, so RegionControL (16) becomes 0 and
                    // XBOTManagement (19) becomes 3.
                    TraceParams.data_id.type -= TRACETYPESHIFT;
                    break;
            }

            // A zero duration means no post-trigger window, so recording then depends on the stop
            // trigger; UpdateRate, computed as 0, is set to 1.
            if (durationMilliSec == 0)
            {
                TraceParams.post_trigger_len = 0;
                UpdateRate = 1;
                TraceParams.update_rate = UpdateRate;
            }
            else
            {
                TraceParams.update_rate = UpdateRate;
                // Number of stored samples after the start trigger: with 20 s and update rate 2 at
                // 1 ms, ceil(20000 / 2) = 10000.
                TraceParams.post_trigger_len = (int)Math.Ceiling(durationMilliSec / SamplingTimeMilliSec);
            }

            // TraceStartTrigger must not be null, because its type and ID are read here.
            TraceParams.start_trigger_event = (int)TraceStartTrigger.TrigType;
            // Clamping keeps the software trigger's ID 0 at 0 instead of -1.
            TraceParams.start_trigger_mover_id = Math.Max(0, TraceStartTrigger.ID - 1);
            TraceParams.start_trigger_count = 1;
            if (TraceStopTrigger != null)
            {
                TraceParams.stop_trigger_mover_id = Math.Max(0, TraceStopTrigger.ID - 1);
                TraceParams.stop_trigger_event = (int)TraceStopTrigger.TrigType;
            }
            else
            {
                // Without a stop trigger, both stop fields are zero.
                TraceParams.stop_trigger_mover_id = 0;
                TraceParams.stop_trigger_event = 0;
            }
        }

        /// <summary>
        /// Function to Get Statistic information of the Trace
        /// </summary>
        /// <returns></returns>
        internal TraceStatistic GetTraceStatistic()
        {
            // Checks the cached flag rather than IsTraceReady, so it throws unless an earlier
            // readiness check has already fetched the data; the TraceData read below re-enters the
            // check but returns the cached buffer.
            if (!isTraceReady)
                throw new Exception("The Trace is not Ready");
            double mean = 0.0;
            double min = double.MaxValue;
            double max = double.MinValue;
            int numberOfValues = TraceData.nbr_trace_values;

            // A single pass collects the sum, minimum and maximum.
            for (int i = 0; i < numberOfValues; i++)
            {
                mean += traceData.trace_buf[i];
                if (min > traceData.trace_buf[i])
                    min = traceData.trace_buf[i];
                if (max < traceData.trace_buf[i])
                    max = traceData.trace_buf[i];
            }
            // With zero values, the mean becomes NaN, and min and max keep their starting
            // extremes.
            mean /= traceData.nbr_trace_values;
            double temp = 0.0;
            for (int i = 0; i < traceData.nbr_trace_values; i++)
                temp += Math.Pow(traceData.trace_buf[i] - mean, 2);

            // Population standard deviation (divided by n) times three. Example: values 1, 2 and 3
            // give mean 2, variance 2 / 3, sigma about 0.816 and Sigma3 about 2.449.
            double threesigma = 3 * Math.Sqrt(temp / traceData.nbr_trace_values);

            return new TraceStatistic() { Max = max, Min = min, Mean = mean, Sigma3 = threesigma };

        }

        /// <summary>
        /// Function to Stop the Trace
        /// </summary>
        /// <returns>LORRETOR-Return</returns>
        public PMCRTN StopTrace()
        {
            // Returns the controller's code unchanged; EXCEPTION is returned only for a domain
            // value outside the enum.
            switch (domain)
            {
                case DOMAIN.AM4A:
                    return (PMCRTN)am4a.StopTrace(TraceID);
                case DOMAIN.TM4A:
                    return (PMCRTN)tm4a.StopTrace(TraceID);
                default:
                    return PMCRTN.EXCEPTION;
            }
        }

        private void StopAndDeallocateTrace()
        {
            if (!isTraceDeallocated)
            {
                // If stopping fails, deallocation is not attempted and the flag stays false.
                if (StopTrace() == PMCRTN.ALLOK)
                {
                    PMCRTN m4a_ret = PMCRTN.ALLOK;
                    switch (domain)
                    {
                        case DOMAIN.AM4A:
                            m4a_ret = (PMCRTN)am4a.DeallocateTrace(TraceID);
                            break;
                        case DOMAIN.TM4A:
                            m4a_ret = (PMCRTN)tm4a.DeallocateTrace(TraceID);
                            break;
                    }
                    // The flag is set only on success, so repeated Dispose calls or finalization
                    // retry a failed deallocation and skip one that has finished.
                    if (m4a_ret == PMCRTN.ALLOK)
                        this.isTraceDeallocated = true;
                }
            }

        }
        #region IDisposable Support

        /// <summary>
        /// Function to free the resources (trace)
        /// </summary>
        public void Dispose()
        {
            StopAndDeallocateTrace();
        }

        /// <summary>
        /// State of the Trace (Read Only)
        /// </summary>
        public bool IsTraceReady
        {
            get
            {
                // The controller is queried only while the trace is not yet ready; once ready, the
                // flag stays true and no further state or data calls are made.
                if (!isTraceReady)
                {
                    switch (domain)
                    {
                        case DOMAIN.AM4A:
                            am4a.ReadTraceState(TraceID, out isTraceReady);
                            break;
                        case DOMAIN.TM4A:
                            tm4a.ReadTraceState(TraceID, out isTraceReady);
                            break;
                    }


                    if (isTraceReady)
                    {

                        TMXITraceData traceData;
                        switch (domain)
                        {
                            case DOMAIN.AM4A:
                                // A failed fetch resets the flag, so the next read polls the state
                                // again.
                                if (am4a.GetTrace(TraceID, out traceData) != (int)PMCRTN.ALLOK)
                                    isTraceReady = false;
                                else
                                    TraceData = traceData;
                                break;
                            case DOMAIN.TM4A:
                                if (tm4a.GetTrace(TraceID, out traceData) != (int)PMCRTN.ALLOK)
                                    isTraceReady = false;
                                else
                                    TraceData = traceData;
                                break;
                        }
                    }
                }
                if (isTraceReady)
                {
                    // Runs on every read that returns true; after the first successful
                    // deallocation it does nothing, so the slot is freed as soon as data has been
                    // fetched.
                    StopAndDeallocateTrace();
                }
                return isTraceReady;
            }
        }

        /// <summary>
        /// Array of Double (Trace Signals)
        /// </summary>
        public double[] TraceDataArray
        {
            get { return traceDataArray; }
            set { traceDataArray = value; }
        }

        /// <summary>
        /// X-Bot-ID (Set in Constructor)
        /// </summary>
        public int MoverID
        {
            // The mover or flyway ID as passed in, one-based.
            get { return moverOrFlywayID; }
        }

        /// <summary>
        /// Start Trigger Event of the Trace
        /// </summary>
        public ITraceTrigger TraceStartTrigger
        {
            get { return traceStartTrigger; }
        }

        /// <summary>
        /// Trace Duration in Seconds
        /// </summary>
        public double TraceDurationSec
        {
            get { return traceDurationSec; }
        }
        #endregion

    }
    #endregion
    /// <summary>
    /// Helper class to ease the LORRETOR Trace functions.
    /// </summary>
    [Obsolete("This class is no longer supported. Use the TraceService class instead.")]
    public static class TraceHelper
    {
        private static readonly AM4A am4a;
        private static readonly TM4A tm4a;

        /// <summary>
        /// Binds to the shared static command objects, so traces created here never use a
        /// PMCCommands instance.
        /// </summary>
        static TraceHelper()
        {
            am4a = AM4A.Am4aStatic;
            tm4a = TM4A.Tm4aStatic;
        }



        /// <summary>
        /// Function to create Position Trace
        /// </summary>
        /// <param name="Axis">Trace Axis</param>
        /// <param name="SignalOption">Type of the Signal to Trace</param>
        /// <param name="XBotID">X-Bot ID</param>
        /// <param name="TraceDuration">Trace Duration in Seconds</param>
        /// <param name="StartTriggerEvent">The Event to trigger the start of Trace.(MotionStartTrigger,Softwate Trigger or Fieldbus Trigger)</param>
        /// <returns>A Trace Instance (Null is invalid)</returns>
        public static SingleTrace TracePosition(TraceAxis Axis, SignalOption SignalOption, int XBotID, double TraceDuration, ITraceTrigger StartTriggerEvent)
        {

            // Only the six axes with Reference or Feedback are mapped; any other option or axis
            // returns null rather than throwing, while controller errors from the constructor
            // still throw.
            switch (SignalOption)
            {
                case SignalOption.Reference:
                    switch (Axis)
                    {
                        case TraceAxis.X:
                            return new SingleTrace(TRACETYPE.ReferenceX, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Y:
                            return new SingleTrace(TRACETYPE.ReferenceY, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Z:
                            return new SingleTrace(TRACETYPE.ReferenceZ, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Rx:
                            return new SingleTrace(TRACETYPE.ReferenceRx, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Ry:
                            return new SingleTrace(TRACETYPE.ReferenceRy, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Rz:
                            return new SingleTrace(TRACETYPE.ReferenceRz, XBotID, TraceDuration, StartTriggerEvent);
                        default:
                            return null;
                    }
                case SignalOption.Feedback:
                    switch (Axis)
                    {
                        case TraceAxis.X:
                            return new SingleTrace(TRACETYPE.FeedbackX, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Y:
                            return new SingleTrace(TRACETYPE.FeedbackY, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Z:
                            return new SingleTrace(TRACETYPE.FeedbackZ, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Rx:
                            return new SingleTrace(TRACETYPE.FeedbackRx, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Ry:
                            return new SingleTrace(TRACETYPE.FeedbackRy, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Rz:
                            return new SingleTrace(TRACETYPE.FeedbackRz, XBotID, TraceDuration, StartTriggerEvent);
                        default:
                            return null;
                    }
                default:
                    return null;
            }




        }

        /// <summary>
        /// Function to create Force Trace
        /// </summary>
        /// <param name="Axis">Trace Axis</param>
        /// <param name="SignalOption">Type of the Signal to Trace</param>
        /// <param name="XBotID">X-Bot ID</param>
        /// <param name="TraceDuration">Trace Duration in Seconds</param>
        /// <param name="StartTriggerEvent">The Event to trigger the start of Trace.(MotionStartTrigger,Softwate Trigger or Fieldbus Trigger)</param>
        /// <returns>A Trace Instance (Null is invalid)</returns>        
        public static SingleTrace TraceForce(TraceAxis Axis, SignalOption SignalOption, int XBotID, double TraceDuration, ITraceTrigger StartTriggerEvent)
        {
            switch (SignalOption)
            {
                case SignalOption.Reference:
                    // Reference force exists only for X, Y and Z; Rx, Ry and Rz return null here
                    // but are mapped for Feedback.
                    switch (Axis)
                    {
                        case TraceAxis.X:
                            return new SingleTrace(TRACETYPE.ReferenceForceX, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Y:
                            return new SingleTrace(TRACETYPE.ReferenceForceY, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Z:
                            return new SingleTrace(TRACETYPE.ReferenceForceZ, XBotID, TraceDuration, StartTriggerEvent);
                        default:
                            return null;
                    }
                case SignalOption.Feedback:
                    switch (Axis)
                    {
                        case TraceAxis.X:
                            return new SingleTrace(TRACETYPE.FeedbackForceX, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Y:
                            return new SingleTrace(TRACETYPE.FeedbackForceY, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Z:
                            return new SingleTrace(TRACETYPE.FeedbackForceZ, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Rx:
                            return new SingleTrace(TRACETYPE.FeedbackForceRx, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Ry:
                            return new SingleTrace(TRACETYPE.FeedbackForceRy, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Rz:
                            return new SingleTrace(TRACETYPE.FeedbackForceRz, XBotID, TraceDuration, StartTriggerEvent);
                        default:
                            return null;
                    }
                default:
                    return null;
            }


        }

        /// <summary>
        /// Function to create Position-Tracking-Error Trace
        /// </summary>
        /// <param name="Axis">Trace Axis</param>
        /// <param name="XBotID">X-Bot ID</param>
        /// <param name="TraceDuration">Trace Duration in Seconds</param>
        /// <param name="StartTriggerEvent">The Event to trigger the start of Trace.(MotionStartTrigger,Softwate Trigger or Fieldbus Trigger)</param>
        /// <returns>A Trace Instance (Null is invalid)</returns>
        public static SingleTrace TracePositionError(TraceAxis Axis, int XBotID, double TraceDuration, ITraceTrigger StartTriggerEvent)
        {
            switch (Axis)
            {
                case TraceAxis.X:
                    return new SingleTrace(TRACETYPE.TrackingErrorX, XBotID, TraceDuration, StartTriggerEvent);
                case TraceAxis.Y:
                    return new SingleTrace(TRACETYPE.TrackingErrorY, XBotID, TraceDuration, StartTriggerEvent);
                case TraceAxis.Z:
                    return new SingleTrace(TRACETYPE.TrackingErrorZ, XBotID, TraceDuration, StartTriggerEvent);
                case TraceAxis.Rx:
                    return new SingleTrace(TRACETYPE.TrackingErrorRx, XBotID, TraceDuration, StartTriggerEvent);
                case TraceAxis.Ry:
                    return new SingleTrace(TRACETYPE.TrackingErrorRy, XBotID, TraceDuration, StartTriggerEvent);
                case TraceAxis.Rz:
                    return new SingleTrace(TRACETYPE.TrackingErrorRz, XBotID, TraceDuration, StartTriggerEvent);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Function to create Xbot State Trace
        /// </summary>
        /// <param name="XBotID">X-Bot ID</param>
        /// <param name="TraceDuration">Trace Duration in Seconds</param>
        /// <param name="StartTriggerEvent">The Event to trigger the start of Trace.(MotionStartTrigger,Softwate Trigger or Fieldbus Trigger)</param>
        /// <returns>A Trace Instance (Null is invalid)</returns>
        public static SingleTrace TraceXbotState(int XBotID, double TraceDuration, ITraceTrigger StartTriggerEvent)
        {
            // Like every helper here, this uses the duration-based constructor, so the trace
            // records a fixed window after the start trigger and has no stop trigger.
            return new SingleTrace(TRACETYPE.XSTATE, XBotID, TraceDuration, StartTriggerEvent);
        }

        /// <summary>
        /// Function to create Flyway Power-Consumption Trace
        /// </summary>
        /// <param name="FlywayID">Flyway ID</param>
        /// <param name="TraceDuration">Trace Duration in Seconds</param>
        /// <param name="StartTriggerEvent">The Event to trigger the start of Trace.(MotionStartTrigger,Softwate Trigger or Fieldbus Trigger)</param>
        /// <returns>A Trace Instance (Null is invalid)</returns>
        public static SingleTrace TraceFlywayPowerConsumption(int FlywayID, double TraceDuration, ITraceTrigger StartTriggerEvent)
        {
            // The flyway ID fills the same one-based ID slot used for movers; the TraceType setter
            // may regroup PowerConsumption depending on the controller version.
            return new SingleTrace(TRACETYPE.PowerConsumption, FlywayID, TraceDuration, StartTriggerEvent);
        }



        /// <summary>
        /// Function to generate a SW Trigger
        /// </summary>
        /// <param name="XBotID">X-Bot ID</param>
        /// <returns>LORRETOR-Return</returns>
        public static PMCRTN GenerateSoftwareTrigger(int XBotID)
        {
            try
            {
                // The ID is passed unchanged, unlike trace parameters, where IDs are reduced by
                // one; any thrown exception becomes EXCEPTION.
                return (PMCRTN)tm4a.GenerateSWTrigger(XBotID);
            }
            catch
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// Function to Stop and Deallocate All Traces
        /// </summary>
        /// <returns>LORRETOR-Return</returns>
        public static PMCRTN StopAndDeallocateAllTraces()
        {
            try
            {
                // The AM4A call runs even when TM4A fails, and a TM4A failure is reported in
                // preference to the AM4A result.
                PMCRTN tm4a_result = (PMCRTN)tm4a.StopAndDeallocateAllTraces();
                PMCRTN am4a_result = (PMCRTN)am4a.StopAndDeallocateAllTraces();
                if (tm4a_result != PMCRTN.ALLOK)
                    return tm4a_result;
                return am4a_result;
            }
            catch
            {
                return PMCRTN.EXCEPTION;
            }

        }

    }
}
