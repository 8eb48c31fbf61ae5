namespace IXTELIX.Trace
{
    /// <summary>
    /// Provides a flexible interface for setting up traces for any XBot.
    /// </summary>
    /// <remarks>
    /// Instance members are not thread safe.
    /// </remarks>
    public class TraceService
    {
        private readonly PMCCommands _pmcCommands;

        /// <summary>
        /// Initializes a new instance of the <see cref="TraceService"/> class.
        /// </summary>
        /// <param name="pmcCommands">PMC commands.</param>
        public TraceService(PMCCommands pmcCommands)
        {
            _pmcCommands = pmcCommands ?? new PMCCommands(PMCXI.PmcxiStatic, TM4A.Tm4aStatic, AM4A.Am4aStatic);
        }

        #region -- Trace methods

        /// <summary>
        /// Makes a trace for an XBot PMC.
        /// </summary>
        /// <param name="Axis">The selected axis.</param>
        /// <param name="SignalOption">The selected signal.</param>
        /// <param name="XBotID">The ID of the XBot.</param>
        /// <param name="TraceDuration">The trace duration (in seconds).</param>
        /// <param name="StartTriggerEvent">The trigger that starts the trace.</param>
        /// <param name="pmcSamplingTime">The PMC sampling time (in seconds).</param>
        /// <returns>The single trace object.</returns>
        public SingleTrace TracePosition(TraceAxis Axis, SignalOption SignalOption, int XBotID, double TraceDuration, ITraceTrigger StartTriggerEvent, double pmcSamplingTime = 0.001)
        {
            switch (SignalOption)
            {
                case SignalOption.Reference:
                    switch (Axis)
                    {
                        case TraceAxis.X:
                            return new SingleTrace(TRACETYPE.ReferenceX, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                        case TraceAxis.Y:
                            return new SingleTrace(TRACETYPE.ReferenceY, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                        case TraceAxis.Z:
                            return new SingleTrace(TRACETYPE.ReferenceZ, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                        case TraceAxis.Rx:
                            return new SingleTrace(TRACETYPE.ReferenceRx, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                        case TraceAxis.Ry:
                            return new SingleTrace(TRACETYPE.ReferenceRy, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                        case TraceAxis.Rz:
                            return new SingleTrace(TRACETYPE.ReferenceRz, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                    }
                    break;
                case SignalOption.Feedback:
                    switch (Axis)
                    {
                        case TraceAxis.X:
                            return new SingleTrace(TRACETYPE.FeedbackX, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                        case TraceAxis.Y:
                            return new SingleTrace(TRACETYPE.FeedbackY, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                        case TraceAxis.Z:
                            return new SingleTrace(TRACETYPE.FeedbackZ, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                        case TraceAxis.Rx:
                            return new SingleTrace(TRACETYPE.FeedbackRx, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                        case TraceAxis.Ry:
                            return new SingleTrace(TRACETYPE.FeedbackRy, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                        case TraceAxis.Rz:
                            return new SingleTrace(TRACETYPE.FeedbackRz, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Traces an XBot's force.
        /// </summary>
        /// <param name="Axis">The selected axis.</param>
        /// <param name="SignalOption">The selected signal.</param>
        /// <param name="XBotID">The ID of the XBot.</param>
        /// <param name="TraceDuration">The trace duration (in seconds).</param>
        /// <param name="StartTriggerEvent">The trigger that starts the trace.</param>
        /// <param name="pmcSamplingTime">The PMC sampling time (in seconds).</param>
        /// <returns>The single trace object.</returns>
        public SingleTrace TraceForce(TraceAxis Axis, SignalOption SignalOption, int XBotID, double TraceDuration, ITraceTrigger StartTriggerEvent, double pmcSamplingTime = 0.001)
        {
            switch (SignalOption)
            {
                case SignalOption.Reference:
                    switch (Axis)
                    {
                        case TraceAxis.X:
                            return new SingleTrace(TRACETYPE.ReferenceForceX, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                        case TraceAxis.Y:
                            return new SingleTrace(TRACETYPE.ReferenceForceY, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                        case TraceAxis.Z:
                            return new SingleTrace(TRACETYPE.ReferenceForceZ, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                    }
                    break;
                case SignalOption.Feedback:
                    switch (Axis)
                    {
                        case TraceAxis.X:
                            return new SingleTrace(TRACETYPE.FeedbackForceX, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                        case TraceAxis.Y:
                            return new SingleTrace(TRACETYPE.FeedbackForceY, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                        case TraceAxis.Z:
                            return new SingleTrace(TRACETYPE.FeedbackForceZ, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                        case TraceAxis.Rx:
                            return new SingleTrace(TRACETYPE.FeedbackForceRx, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                        case TraceAxis.Ry:
                            return new SingleTrace(TRACETYPE.FeedbackForceRy, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                        case TraceAxis.Rz:
                            return new SingleTrace(TRACETYPE.FeedbackForceRz, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Traces an XBot's position error.
        /// </summary>
        /// <param name="Axis">The selected axis.</param>
        /// <param name="XBotID">The ID of the XBot.</param>
        /// <param name="TraceDuration">The trace duration (in seconds).</param>
        /// <param name="StartTriggerEvent">The trigger that starts the trace.</param>
        /// <param name="pmcSamplingTime">The PMC sampling time (in seconds).</param>
        /// <returns>The single trace object.</returns>
        public SingleTrace TracePositionError(TraceAxis Axis, int XBotID, double TraceDuration, ITraceTrigger StartTriggerEvent, double pmcSamplingTime = 0.001)
        {
            switch (Axis)
            {
                case TraceAxis.X:
                    return new SingleTrace(TRACETYPE.TrackingErrorX, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                case TraceAxis.Y:
                    return new SingleTrace(TRACETYPE.TrackingErrorY, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                case TraceAxis.Z:
                    return new SingleTrace(TRACETYPE.TrackingErrorZ, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                case TraceAxis.Rx:
                    return new SingleTrace(TRACETYPE.TrackingErrorRx, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                case TraceAxis.Ry:
                    return new SingleTrace(TRACETYPE.TrackingErrorRy, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
                case TraceAxis.Rz:
                    return new SingleTrace(TRACETYPE.TrackingErrorRz, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
            }
            return null;
        }

        /// <summary>
        /// Traces an XBot's state machine.
        /// </summary>
        /// <param name="XBotID">The ID of the XBot.</param>
        /// <param name="TraceDuration">The trace duration (in seconds).</param>
        /// <param name="StartTriggerEvent">The trigger that starts the trace.</param>
        /// <param name="pmcSamplingTime">The PMC sampling time (in seconds).</param>
        /// <returns>The single trace object.</returns>
        public SingleTrace TraceXbotState(int XBotID, double TraceDuration, ITraceTrigger StartTriggerEvent, double pmcSamplingTime = 0.001)
        {
            return new SingleTrace(TRACETYPE.XSTATE, XBotID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
        }

        /// <summary>
        /// Traces a flyway's power consumption.
        /// </summary>
        /// <param name="FlywayID">The ID of the flyway.</param>
        /// <param name="TraceDuration">The trace duration (in seconds).</param>
        /// <param name="StartTriggerEvent">The trigger that starts the trace.</param>
        /// <param name="pmcSamplingTime">The PMC sampling time (in seconds).</param>
        /// <returns>The single trace object.</returns>
        public SingleTrace TraceFlywayPowerConsumption(int FlywayID, double TraceDuration, ITraceTrigger StartTriggerEvent, double pmcSamplingTime = 0.001)
        {
            return new SingleTrace(TRACETYPE.PowerConsumption, FlywayID, TraceDuration, StartTriggerEvent, _pmcCommands, pmcSamplingTime);
        }

        #endregion -- Trace methods

        #region -- Trigger methods

        /// <summary>
        /// Generates a software (API) trace trigger.
        /// </summary>
        /// <param name="XBotID">The ID of the XBot.</param>
        public PMCRTN GenerateSoftwareTrigger(int XBotID)
        {
            try
            {
                return (PMCRTN)_pmcCommands.Tm4a.GenerateSWTrigger(XBotID);
            }
            catch
            {
                return PMCRTN.EXCEPTION;
            }
        }

        #endregion -- Trigger methods

        #region -- Flow methods

        /// <summary>
        /// Stops and deallocates all traces.
        /// </summary>
        public PMCRTN StopAndDeallocateAllTraces()
        {
            try
            {
                PMCRTN TM4ARC = (PMCRTN)_pmcCommands.Tm4a.StopAndDeallocateAllTraces();
                PMCRTN AM4ARC = (PMCRTN)_pmcCommands.Am4a.StopAndDeallocateAllTraces();
                if (TM4ARC != 0)
                    return TM4ARC;
                else
                    return AM4ARC;
            }
            catch
            {
                return PMCRTN.EXCEPTION;
            }
        }

        #endregion -- Flow methods
    }
}
