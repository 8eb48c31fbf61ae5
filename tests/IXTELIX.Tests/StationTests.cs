using System;
using System.Text;
using IXTELIX;
using Xunit;

namespace IXTELIX.Tests
{
    public class StationTests : StandInTest
    {
        public StationTests(StandInFixture f) : base(f) { }

        [Fact]
        public void Groups()
        {
            // Group status reply, with the member count 2 in word 1 and member ids 5 and 6 after
            // it.
            standIn.SetReply(0xB16, 0, Body(1, 2, 5, 6));
            Assert.Equal(PMCRTN.ALLOK, pmc.GroupControl(GROUPOPTIONS.CREATEGROUP, 4, 2, new[] { 5, 6 }).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.CreateXbotGroup(4, 2, new[] { 5, 6 }));
            // Words reads the CreateXbotGroup request, the later of the two create calls, where
            // group 4, count 2 and the two member ids fill words 4 to 7.
            Assert.Equal(new[] { 0, 1, 0, 0, 4, 2, 5, 6 }, Words(0xB16)[0..8]);
            Assert.Equal(PMCRTN.ALLOK, pmc.BondXbotGroup(4, true, GROUPBONDOPTIONS.SIXDOF_COUPLED));
            Assert.Equal(PMCRTN.ALLOK, pmc.BlockXbotGroup(4, true));
            Assert.Equal(PMCRTN.ALLOK, pmc.DeleteXbotGroup(4));
            GroupCtrlReturn status = pmc.GetGroupStatus(4);
            Assert.Equal(PMCRTN.ALLOK, status.PmcRtn);
            Assert.Equal(2, status.groupInfo.groupMembersCount);
            Assert.Equal(new[] { 5, 6 }, status.groupInfo.groupMembersIDs[0..2]);
            // After the status query, the last 0xB16 request has 6 in word 0, and the six group
            // calls produced six requests in all.
            Assert.Equal(6, Words(0xB16)[0]);
            Assert.Equal(6, standIn.Received.Count);
        }

        [Fact]
        public void StationsAndRails()
        {
            // Station id reply, with count 3 in word 0 and the ids from word 2.
            standIn.SetReply(0xC32, 0, Body(3, 0, 10, 20, 30));
            Assert.Equal(PMCRTN.ALLOK, pmc.SendXbotToStation(1, 3, 2));
            // SendXbotToStation(1, 3, 2) sends 1, 2, 3, so the third argument goes before the
            // second.
            Assert.Equal(new[] { 1, 2, 3 }, Words(0xC27)[0..3]);
            Assert.Equal(PMCRTN.ALLOK, pmc.GetIdleXbotIdInBay(1, 1).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.GetAnyXbotIdInBay(1, 1).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.GetIdleXbotIdsInStation(1).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.GetAnyXbotIdsInAllStations().PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.GetXbotTargetStation(1).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.AutodriveOntoRails(new[] { 1, 2 }));
            Assert.Equal(PMCRTN.ALLOK, pmc.AutodriveOntoRails(new[] { 1, 2 }, ROUTINGREGIONTYPE.NONE, 0, 1, 2));
            Assert.Equal(PMCRTN.ALLOK, pmc.RecoverAccidentXbotToRail(1, 1, 2));
            StationIDsRtn ids = pmc.GetStationIDs();
            Assert.Equal(PMCRTN.ALLOK, ids.PmcRtn);
            Assert.Equal(new[] { 10, 20, 30 }, ids.StationIDs);
            Assert.Equal(PMCRTN.ALLOK, pmc.GetStationIDsMultiPMC().PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.GetStationConfig(1).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.CheckXbotOnRail(1).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.LoadPartsToXbots(new[] { 1, 2 }, new[] { 7, 8 }));
            // Both bay lookups share 0xC2D, both AutodriveOntoRails overloads share 0xC26, and
            // loading parts uses 0xF00.
            Assert.Equal(new[] { 0xC27, 0xC2D, 0xC2D, 0xC30, 0xC31, 0xC2F, 0xC26, 0xC26, 0xC2C, 0xC32, 0xC33, 0xC34, 0xC35, 0xF00 }, Sent());
        }

        [Fact]
        public void AutomatedStationLine()
        {
            // Line station status reply, read back below as state, type, four flags and a bay
            // count of 4.
            standIn.SetReply(0xC51, 0, Body(1, 3, 1, 0, 1, 0, 1, 4));
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslConfigure(new byte[] { 1, 2, 3 }));
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslConfigureFromStored().PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslSaveConfigToPMC(new byte[] { 1, 2, 3 }).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslGetConfigFromPMC().PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslGetConfigInfo().PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslDeleteConfig());
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslPower(true));
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslInitialize());
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslGetInitState().PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslStationControl(AMSLSTATIONCTRL.RESET, 2));
            AmslStationStatusRtn status = pmc.AmslGetStationStatus(2);
            Assert.Equal(PMCRTN.ALLOK, status.PmcRtn);
            Assert.Equal(AMSLSTATIONSTATE.ON, status.StationState);
            Assert.Equal(AMSLSTATIONTYPE.BORDER, status.StationType);
            Assert.True(status.IsActive && status.IsEmpty && status.IsOperationBusy && !status.IsSkipped);
            Assert.Equal(4, status.BayCount);
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslClaimStationReady(2).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslGetStationXbotIDs(2).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslSendToNextStation(2, 3));
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslSetStationStereotype(2, 1));
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslSetStationPartID(2, 9));
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslGetStationPartID(2).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslSetGlobalID(2, 5));
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslAreXbotsLoaded(2).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslStartWeighing(2));
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslGetWeightChange(2).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslRecoverAccidents());
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslGetTotalXbotCount().PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslInitStationLevitation(1, 2, 0, LEVITATEOPTIONS.LEVITATE, 0, 0, 0, 0, 0, 0));
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslGetAllStationStatus().PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.AmslPerfResetThroughput());
            // Perf reply, with byte 4 set to 1 for the throughput query, station 2 at byte 8 and
            // an unsigned count of 11 at byte 12.
            byte[] perf = Body();
            perf[4] = 1;
            BitConverter.GetBytes(2).CopyTo(perf, 8);
            BitConverter.GetBytes(11u).CopyTo(perf, 12);
            standIn.SetReply(0xC67, 0, perf);
            AmslPerfThroughput throughput = pmc.AmslPerfQueryThroughput();
            Assert.Equal(PMCRTN.ALLOK, throughput.PmcRtn);
            Assert.Equal(2, throughput.ThroughputStationID);
            Assert.Equal(11u, throughput.SinceResetCount);
            perf[4] = 2;
            standIn.SetReply(0xC67, 0, perf);
            // Both perf queries use 3175, so this call reads the re-primed reply with byte 4 set
            // to 2.
            AmslPerfSamples samples = pmc.AmslPerfQueryPerformance(2);
            Assert.Equal(PMCRTN.ALLOK, samples.PmcRtn);
            Assert.Equal(2, samples.StationID);
            // The performance query for station 2 sends exactly two words, both 2.
            Assert.Equal(new[] { 2, 2 }, Words(0xC67));
            // These ids are in decimal; 3148 twice covers both configure calls, and 3175 (0xC67)
            // twice covers both perf queries.
            Assert.Equal(new[] { 3148, 3148, 3170, 3171, 3172, 3173, 3149, 3150, 3151, 3152, 3153, 3154, 3155, 3156, 3157, 3158, 3159, 3160, 3161, 3162, 3163, 3164, 3165, 3166, 3167, 3174, 3175, 3175 }, Sent());
            // AmslStationControl(RESET, 2) sends four words, with 2 in the first two and zeros
            // after.
            Assert.Equal(new[] { 2, 2, 0, 0 }, Words(3152));
            // A 2000-character reply to the config info query must be read without throwing.
            standIn.SetReply(3172, 0, Encoding.ASCII.GetBytes(new string('x', 2000)));
            pmc.AmslGetConfigInfo();
            // Return code 7 passes through; the newline becomes Environment.NewLine and the
            // trailing NUL is dropped.
            standIn.SetReply(3148, 7, Encoding.ASCII.GetBytes("no bays\nline 7\0"));
            AmslConfigureRtn configure = pmc.AmslConfigureWithMessage(new byte[] { 1 });
            Assert.Equal((PMCRTN)7, configure.PmcRtn);
            Assert.Equal("no bays" + Environment.NewLine + "line 7", configure.ErrMsg);
            // Without a newline or NUL, the text comes back as sent.
            standIn.SetReply(3148, 7, Encoding.ASCII.GetBytes("no bays"));
            Assert.Equal("no bays", pmc.AmslConfigureWithMessage(new byte[] { 1 }).ErrMsg);
        }

        [Fact]
        public void StarWheels()
        {
            var sys = new SystemCommands();
            // Opens the connection that the unconnected PMAppCommands below sends through.
            Assert.True(sys.ConnectToSpecificPMC("127.0.0.1"));
            // Star wheel status reply, with state 2 in word 0 and exit xbot 9 in word 3.
            standIn.SetReply(0xC14, 0, Body(2, 1, 1, 9));
            var app = new PMAppCommands();
            var wheel = new StarWheelDefinition { DiscRadius = 0.2, VialLocations = new double[100], NumVials = 1, MasterXID = 4 };
            Assert.Equal(PMCRTN.ALLOK, app.CreateStarWheel(1, wheel));
            // DiscRadius 0.2 is expected as a double at byte 8 of the create request.
            Assert.Equal(0.2, BitConverter.ToDouble(Payload(0xC13), 8));
            Assert.Equal(PMCRTN.ALLOK, app.SendXbotToStarWheel(3, 1));
            Assert.Equal(PMCRTN.ALLOK, app.ReleaseStarWheelExit(1));
            StarWheelStatusRtn status = app.GetStarWheelStatus(1);
            Assert.Equal(PMCRTN.ALLOK, status.PmcRtn);
            Assert.Equal(2, status.WheelStatus.State);
            Assert.Equal(9, status.WheelStatus.ExitXID);
            Assert.Equal(PMCRTN.ALLOK, app.DeleteStarWheel(1));
            // Create and delete share 0xC13, so Words reads the delete request: two words, both 1.
            Assert.Equal(new[] { 1, 1 }, Words(0xC13));
            Assert.Equal(new[] { 0xC13, 0xC16, 0xC15, 0xC14, 0xC13 }, Sent());
            sys.DisconnectFromPMC();
        }
    }
}
