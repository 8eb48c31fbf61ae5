using System;
using IXTELIX;
using Xunit;

namespace IXTELIX.Tests
{
    public class ConnectionTests : StandInTest
    {
        public ConnectionTests(StandInFixture f) : base(f) { }

        [Fact]
        public void ConnectCheckAndDisconnect()
        {
            Assert.Equal(TriState.TRUE, pmc.CheckTCPConnection());
            var other = new PMCCommands();
            Assert.True(other.AutoSearchAndConnectToPMC());
            Assert.Equal(PMCRTN.ALLOK, other.GainMastership());
            // Connecting the second instance records no request, so only its mastership call
            // appears.
            Assert.Equal(new[] { 0xA0B }, Sent());
            Assert.Empty(PMCCommands.CallsInFlight(TimeSpan.Zero));
            other.DisconnectFromPMC();
            Assert.Equal(TriState.FALSE, other.CheckTCPConnection());
        }
    }
}
