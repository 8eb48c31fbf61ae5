using System;
using IXTELIX;
using IXTELIX.Trace;
using Xunit;

namespace IXTELIX.Tests
{
    public class TraceTests : StandInTest
    {
        public TraceTests(StandInFixture f) : base(f) { }

        /// <summary>A trace with id 7 that is ready and holds the samples given (TM4A and AM4A ids).</summary>
        private void TraceReady(params double[] samples)
        {
            // The reply body is a 64-byte header followed by one 8-byte double per sample, so
            // three samples give 64 + 24 = 88 bytes, placed at offsets 64, 72 and 80.
            byte[] data = new byte[64 + samples.Length * 8];
            BitConverter.GetBytes(0.001).CopyTo(data, 0);
            BitConverter.GetBytes(1).CopyTo(data, 8);
            BitConverter.GetBytes(samples.Length).CopyTo(data, 20);
            for (int i = 0; i < samples.Length; i++) BitConverter.GetBytes(samples[i]).CopyTo(data, 64 + 8 * i);
            // The same replies are registered for both id families, so a trace started through
            // either one gets id 7, a state word of 1 and this data.
            foreach (var (define, state, get) in new[] { (0xF110, 0xF117, 0xF116), (0xF00A, 0xF011, 0xF010) })
            {
                standIn.SetReply((uint)define, 0, Body(7));
                standIn.SetReply((uint)state, 0, Body(1));
                standIn.SetReply((uint)get, 0, data);
            }
        }

        [Fact]
        public void PositionTraceWithSoftwareTrigger()
        {
            TraceReady(0.0, 0.5, 1.0);
            var traces = new TraceService(pmc);
            SingleTrace trace = traces.TracePosition(TraceAxis.X, SignalOption.Feedback, 1, 0.1, new SoftwareTrigger());
            int[] define = Words(0xF110);
            Assert.Equal(new[] { 7, 0, 0, 15 }, define[0..4]);
            Assert.Equal(1, define[12]);
            Assert.Equal(100, define[16]);
            Assert.Equal(PMCRTN.ALLOK, traces.GenerateSoftwareTrigger(1));
            Assert.True(trace.IsTraceReady);
            Assert.Equal(new[] { 0.0, 0.5, 1.0 }, trace.TraceDataArray);
            // Sent lists every received command id in order; 0xF117 and 0xF116 are the ids
            // TraceReady answers with state 1 and the samples.
            Assert.Equal(new[] { 0xA0C, 0xF110, 0xF111, 0xF117, 0xF116, 0xF112, 0xF113 }, Sent());
            Assert.Equal(new[] { 7 }, Words(0xF113));
            trace.Dispose();
            // Dispose ends by sending 0xF113 again, even though it was already sent once before.
            Assert.Equal(0xF113, Sent()[^1]);
        }

        [Fact]
        public void OtherTracesStopAndDeallocateAll()
        {
            TraceReady(2.0);
            var traces = new TraceService(pmc);
            traces.TraceForce(TraceAxis.Z, SignalOption.Reference, 2, 0.1, new MotionStartTrigger(2));
            Assert.Equal(1, Words(0xF110)[11]);
            traces.TracePositionError(TraceAxis.X, 2, 0.1, new SoftwareTrigger());
            traces.TraceFlywayPowerConsumption(3, 0.1, new SoftwareTrigger());
            SingleTrace state = traces.TraceXbotState(2, 0.1, new FieldbusTrigger(4));
            Assert.Equal(7, Words(0xF00A)[12]);
            Assert.Equal(PMCRTN.ALLOK, state.StopTrace());
            Assert.True(state.IsTraceReady);
            Assert.Equal(new[] { 2.0 }, state.TraceDataArray);
            Assert.Equal(PMCRTN.ALLOK, traces.StopAndDeallocateAllTraces());
            // StopAndDeallocateAllTraces ends with 0xF114 followed by 0xF00E, one id from each
            // family.
            Assert.Equal(new[] { 0xF114, 0xF00E }, Sent()[^2..]);
            Assert.Contains(0xF011, Sent());
            // The force, position-error and flyway-power traces each send 0xF110, while the
            // xbot-state trace uses 0xF00A, which gives the count of 3.
            Assert.Equal(3, standIn.Received.FindAll(f => f.Cmd == 0xF110).Count);
        }

        [Fact]
        public void ObsoleteStaticTraceHelper()
        {
            var system = new SystemCommands();
            // TraceHelper calls take no service instance, so the test connects through
            // SystemCommands to loopback first and disconnects at the end.
            Assert.True(system.ConnectToSpecificPMC("127.0.0.1"));
            TraceReady(3.0);
            SingleTrace trace = TraceHelper.TracePosition(TraceAxis.Y, SignalOption.Reference, 1, 0.1, new SoftwareTrigger());
            Assert.Equal(PMCRTN.ALLOK, TraceHelper.GenerateSoftwareTrigger(1));
            Assert.True(trace.IsTraceReady);
            Assert.Equal(new[] { 3.0 }, trace.TraceDataArray);
            Assert.Equal(PMCRTN.ALLOK, TraceHelper.StopAndDeallocateAllTraces());
            system.DisconnectFromPMC();
        }
    }
}
