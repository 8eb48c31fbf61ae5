/*
 * Checks rules that cut across PMCCommands. Calls made without a connection return NONETWORK or
 * unknown defaults and send nothing. Controller return codes pass through while the link stays up,
 * and axis enums are one-based on the wire. A trace that cannot be defined surfaces as an
 * exception, and a reply header naming another command drops the connection.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using IXTELIX;
using IXTELIX.Trace;
using Xunit;

namespace IXTELIX.Tests
{
    public class RuleTests : StandInTest
    {
        public RuleTests(StandInFixture f) : base(f) { }

        [Fact]
        public void CallsWithoutConnectionReportNoNetwork()
        {
            // A fresh instance whose connect to the string "no address" fails, so every following
            // call runs with no link.
            var idle = new PMCCommands();
            Assert.False(idle.ConnectToSpecificPMC("no address"));
            Assert.Equal(TriState.FALSE, idle.CheckTCPConnection());
            Assert.Equal(PMCRTN.NONETWORK, idle.GainMastership());
            Assert.Equal(TriState.Unknown, idle.IsMaster());
            Assert.Equal(PMCSTATUS.PMC_UNKNOWN, idle.GetPMCStatus());
            Assert.Equal(PMCRTN.NONETWORK, idle.LinearMotionSI(1, 1, POSITIONMODE.ABSOLUTE, LINEARPATHTYPE.DIRECT, 0.1, 0.1, 0, 1, 1).PmcRtn);
            XBotIDs ids = idle.GetXBotIDS();
            // Without a link, the id query reports count -1 and a null array, not an empty one.
            Assert.Equal(-1, ids.XBotCount);
            Assert.Null(ids.XBotIDsArray);
            Assert.Empty(standIn.Received);
        }

        [Fact]
        public void ControllerReturnCodesPassThrough()
        {
            // The non-zero return codes primed here are expected back unchanged, and the
            // connection must survive them.
            standIn.SetReply(0xA0B, (int)PMCRTN.NOMASTERSHIP);
            standIn.SetReply(0xB0F, (int)PMCRTN.WRONGPMCSTATE, Body(3, 0, 3));
            standIn.SetReply(0xA05, 5, Body((int)PMCSTATUS.PMC_FULLCTRL));
            Assert.Equal(PMCRTN.NOMASTERSHIP, pmc.GainMastership());
            // With an error code on 0xA0B, IsMaster gives Unknown rather than FALSE.
            Assert.Equal(TriState.Unknown, pmc.IsMaster());
            XBotStatus status = pmc.GetXbotStatus(9);
            Assert.Equal(PMCRTN.WRONGPMCSTATE, status.PmcRtn);
            // The error reply still carries a body, yet all six feedback positions come back zero.
            Assert.Equal(new double[6], status.FeedbackPositionSI);
            // Return code 5 makes the status Unknown even though the body names PMC_FULLCTRL.
            Assert.Equal(PMCSTATUS.PMC_UNKNOWN, pmc.GetPMCStatus());
            Assert.Equal(TriState.TRUE, pmc.CheckTCPConnection());
        }

        [Fact]
        public void AxisNamesAreOneBasedOnTheWire()
        {
            pmc.LinearSingleAxisMotionSI(1, 1, POSITIONMODE.ABSOLUTE, AXISNAMES.X_1, 0.1, 0, 1, 2);
            // X_1 is sent as 1 in word 8 of the single-axis request.
            Assert.Equal(1, Words(0xB2C)[8]);
            pmc.MoveUntilControlError(1, 1, POSITIONMODE.ABSOLUTE, AXISNAMES.Y_2, 0.1, 1, 2, AXISNAMES.RZ_6, 0.001);
            int[] words = Words(0xB4F);
            Assert.Equal(2, words[8]);
            // The moved axis Y_2 goes into word 8 as 2, and the error axis RZ_6 into word 14 as 6.
            Assert.Equal(6, words[14]);
        }

        [Fact]
        public void TraceThatCannotBeDefinedThrowsAndUnreadyTraceHasNoData()
        {
            var traces = new TraceService(pmc);
            standIn.SetReply(0xF110, (int)PMCRTN.TRACE_NOT_DEFINED);
            // TRACE_NOT_DEFINED on 0xF110 makes TracePosition throw a plain Exception carrying
            // this message.
            Exception full = Assert.Throws<Exception>(() => traces.TracePosition(TraceAxis.X, SignalOption.Feedback, 1, 0.1, new SoftwareTrigger()));
            Assert.Contains("All traces are currently in use", full.Message);
            standIn.SetReply(0xF110, 0, Body(2));
            SingleTrace trace = traces.TracePosition(TraceAxis.X, SignalOption.Feedback, 1, 0.1, new SoftwareTrigger());
            Assert.False(trace.IsTraceReady);
            Assert.Null(trace.TraceDataArray);
            // A trace that is not ready yields no data and sends no 0xF116 request.
            Assert.DoesNotContain(0xF116, Sent());
        }

        /// <summary>A controller at another port that answers every request with the header of another command.</summary>
        [Fact]
        public async Task ReplyForAnotherCommandDropsTheConnection()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int advertised = standIn.TcpPort;
            standIn.TcpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            var wrong = new PMCCommands();
            try
            {
                Task serve = Task.Run(() =>
                {
                    using TcpClient client = listener.AcceptTcpClient();
                    var stream = client.GetStream();
                    byte[] request = new byte[16];
                    // Reads one 16-byte request and answers with a 16-byte header naming 0xA0C
                    // instead of the 0xA0B mastership command.
                    stream.ReadExactly(request, 0, 16);
                    byte[] reply = new byte[16];
                    BitConverter.GetBytes(0xA0C).CopyTo(reply, 0);
                    stream.Write(reply, 0, 16);
                    // Blocks until the client closes the socket, which the test expects to happen
                    // after the mismatch.
                    stream.ReadByte();
                });
                Assert.True(wrong.ConnectToSpecificPMC("127.0.0.1"));
                Assert.Equal(PMCRTN.NONETWORK, wrong.GainMastership());
                Assert.Equal(TriState.FALSE, wrong.CheckTCPConnection());
                // Bounds the wait, so a client that never closes fails the test instead of hanging
                // it.
                await serve.WaitAsync(TimeSpan.FromSeconds(5));
            }
            finally
            {
                standIn.TcpPort = advertised;
                listener.Stop();
            }
        }
    }
}
