/*
 * Builds SingleTrace requests and issues trace commands through two shared static handles. The
 * Trace* methods only choose a TRACETYPE from the axis and signal options, then pass the ID,
 * duration and start trigger straight into a SingleTrace. Unsupported combinations give null, so
 * callers must check the result. GenerateSoftwareTrigger and StopAndDeallocateAllTraces call the
 * tm4a and am4a handles, which the static constructor fills once before first use, and they turn
 * any exception into PMCRTN.EXCEPTION.
 */
using System;

namespace IXTELIX.Trace
{
    [Obsolete("This class is no longer supported. Use the TraceService class instead.")]
    public static class TraceHelper
    {
        private static readonly AM4A am4a;
        private static readonly TM4A tm4a;

        /// <summary>
        /// Caches the static instances so every call shares the same two handles; both fields are
        /// readonly, so nothing can reassign them after this point.
        /// </summary>
        static TraceHelper()
        {
            am4a = AM4A.Am4aStatic;
            tm4a = TM4A.Tm4aStatic;
        }

        /// <summary>
        /// Chooses the trace type in two steps, signal option first and axis second; for example,
        /// Feedback with Rz gives FeedbackRz. Any enum value outside the listed cases, at either
        /// step, returns null instead of a trace.
        /// </summary>
        public static SingleTrace TracePosition(TraceAxis Axis, SignalOption SignalOption, int XBotID, double TraceDuration, ITraceTrigger StartTriggerEvent)
        {
            switch (SignalOption)
            {
                case SignalOption.Reference:
                    switch (Axis)
                    {
                        case TraceAxis.X: return new SingleTrace(TRACETYPE.ReferenceX, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Y: return new SingleTrace(TRACETYPE.ReferenceY, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Z: return new SingleTrace(TRACETYPE.ReferenceZ, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Rx: return new SingleTrace(TRACETYPE.ReferenceRx, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Ry: return new SingleTrace(TRACETYPE.ReferenceRy, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Rz: return new SingleTrace(TRACETYPE.ReferenceRz, XBotID, TraceDuration, StartTriggerEvent);
                        default: return null;
                    }
                case SignalOption.Feedback:
                    switch (Axis)
                    {
                        case TraceAxis.X: return new SingleTrace(TRACETYPE.FeedbackX, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Y: return new SingleTrace(TRACETYPE.FeedbackY, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Z: return new SingleTrace(TRACETYPE.FeedbackZ, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Rx: return new SingleTrace(TRACETYPE.FeedbackRx, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Ry: return new SingleTrace(TRACETYPE.FeedbackRy, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Rz: return new SingleTrace(TRACETYPE.FeedbackRz, XBotID, TraceDuration, StartTriggerEvent);
                        default: return null;
                    }
                default: return null;
            }
        }

        /// <summary>
        /// Force traces are asymmetric: the Reference branch covers only X, Y and Z, so Reference
        /// with Rx, Ry or Rz returns null. Feedback covers all six axes; for example, Feedback with
        /// Ry gives FeedbackForceRy.
        /// </summary>
        public static SingleTrace TraceForce(TraceAxis Axis, SignalOption SignalOption, int XBotID, double TraceDuration, ITraceTrigger StartTriggerEvent)
        {
            switch (SignalOption)
            {
                case SignalOption.Reference:
                    switch (Axis)
                    {
                        case TraceAxis.X: return new SingleTrace(TRACETYPE.ReferenceForceX, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Y: return new SingleTrace(TRACETYPE.ReferenceForceY, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Z: return new SingleTrace(TRACETYPE.ReferenceForceZ, XBotID, TraceDuration, StartTriggerEvent);
                        default: return null;
                    }
                case SignalOption.Feedback:
                    switch (Axis)
                    {
                        case TraceAxis.X: return new SingleTrace(TRACETYPE.FeedbackForceX, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Y: return new SingleTrace(TRACETYPE.FeedbackForceY, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Z: return new SingleTrace(TRACETYPE.FeedbackForceZ, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Rx: return new SingleTrace(TRACETYPE.FeedbackForceRx, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Ry: return new SingleTrace(TRACETYPE.FeedbackForceRy, XBotID, TraceDuration, StartTriggerEvent);
                        case TraceAxis.Rz: return new SingleTrace(TRACETYPE.FeedbackForceRz, XBotID, TraceDuration, StartTriggerEvent);
                        default: return null;
                    }
                default: return null;
            }
        }

        /// <summary>
        /// Takes no signal option; each of the six axes maps to its own tracking-error type, e.g. Z
        /// gives TrackingErrorZ, and any other axis value returns null.
        /// </summary>
        public static SingleTrace TracePositionError(TraceAxis Axis, int XBotID, double TraceDuration, ITraceTrigger StartTriggerEvent)
        {
            switch (Axis)
            {
                case TraceAxis.X: return new SingleTrace(TRACETYPE.TrackingErrorX, XBotID, TraceDuration, StartTriggerEvent);
                case TraceAxis.Y: return new SingleTrace(TRACETYPE.TrackingErrorY, XBotID, TraceDuration, StartTriggerEvent);
                case TraceAxis.Z: return new SingleTrace(TRACETYPE.TrackingErrorZ, XBotID, TraceDuration, StartTriggerEvent);
                case TraceAxis.Rx: return new SingleTrace(TRACETYPE.TrackingErrorRx, XBotID, TraceDuration, StartTriggerEvent);
                case TraceAxis.Ry: return new SingleTrace(TRACETYPE.TrackingErrorRy, XBotID, TraceDuration, StartTriggerEvent);
                case TraceAxis.Rz: return new SingleTrace(TRACETYPE.TrackingErrorRz, XBotID, TraceDuration, StartTriggerEvent);
                default: return null;
            }
        }

        public static SingleTrace TraceXbotState(int XBotID, double TraceDuration, ITraceTrigger StartTriggerEvent)
        {
            return new SingleTrace(TRACETYPE.XSTATE, XBotID, TraceDuration, StartTriggerEvent);
        }

        /// <summary>
        /// The flyway ID goes into the same constructor slot that the other methods use for the
        /// XBot ID.
        /// </summary>
        public static SingleTrace TraceFlywayPowerConsumption(int FlywayID, double TraceDuration, ITraceTrigger StartTriggerEvent)
        {
            return new SingleTrace(TRACETYPE.PowerConsumption, FlywayID, TraceDuration, StartTriggerEvent);
        }

        /// <summary>
        /// Casts the handle's result code straight to PMCRTN; any exception thrown by the call is
        /// swallowed and reported as PMCRTN.EXCEPTION, so the caller cannot tell which failure
        /// occurred.
        /// </summary>
        public static PMCRTN GenerateSoftwareTrigger(int XBotID)
        {
            try
            {
                return (PMCRTN)tm4a.GenerateSWTrigger(XBotID);
            }
            catch
            {
                return PMCRTN.EXCEPTION;
            }
        }

        public static PMCRTN StopAndDeallocateAllTraces()
        {
            try
            {
                // If this call throws, am4a is never called and the method returns
                // PMCRTN.EXCEPTION.
                PMCRTN RetCode = (PMCRTN)tm4a.StopAndDeallocateAllTraces();
                // Runs even when the first call reported a failure, so both sets of traces are
                // always asked to stop whenever tm4a returns normally.
                PMCRTN RetCode2 = (PMCRTN)am4a.StopAndDeallocateAllTraces();
                // A failure from tm4a takes precedence; only when tm4a reports SUCCESS is the am4a
                // code returned, e.g. tm4a SUCCESS with am4a failing returns am4a's failure.
                if (RetCode != PMCRTN.SUCCESS)
                {
                    return RetCode;
                }
                else
                {
                    return RetCode2;
                }
            }
            catch
            {
                // An exception from am4a also lands here, hiding the fact that tm4a may already
                // have succeeded.
                return PMCRTN.EXCEPTION;
            }
        }
    }
}
