/*
 * Exercises the system-level calls of PMCCommands. These cover mastership, controller state and
 * activation, zones and fast activation, sectors and flyways, and stereotypes and payloads. They
 * also cover status and error readout, accidents, auto-loading zones, G-code, XID scans,
 * compensation, I/O, time, logs and file download, plus facade classes that share one link. Each
 * test primes replies for the queries it decodes, then checks the received id order, int32 words
 * and fixed-offset values of the last request with an id, and the fields parsed from replies.
 */
using System;
using System.IO;
using System.Text;
using IXTELIX;
using Xunit;

namespace IXTELIX.Tests
{
    public class SystemTests : StandInTest
    {
        public SystemTests(StandInFixture f) : base(f) { }

        [Fact]
        public void Mastership()
        {
            // With nothing primed for 0xA0B, the gain returns ALLOK and IsMaster reads FALSE; the
            // Body(1) reply below turns it TRUE.
            Assert.Equal(PMCRTN.ALLOK, pmc.GainMastership());
            Assert.Equal(TriState.FALSE, pmc.IsMaster());
            standIn.SetReply(0xA0B, 0, Body(1));
            Assert.Equal(TriState.TRUE, pmc.IsMaster());
            Assert.Equal(PMCRTN.ALLOK, pmc.ReleaseMastership());
            // Gain, both IsMaster queries and release all use 0xA0B.
            Assert.Equal(new[] { 0xA0B, 0xA0B, 0xA0B, 0xA0B }, Sent());
            // The last request, the release, is two zero words, while the first, the gain, has 1
            // in word 0.
            Assert.Equal(new[] { 0, 0 }, Words(0xA0B));
            Assert.Equal(1, BitConverter.ToInt32(standIn.Received[0].Payload, 0));
        }

        [Fact]
        public void SystemStateAndActivation()
        {
            standIn.SetReply(0xA05, 0, Body((int)PMCSTATUS.PMC_FULLCTRL));
            Assert.Equal(PMCSTATUS.PMC_FULLCTRL, pmc.GetPMCStatus());
            Assert.Equal(PMCRTN.ALLOK, pmc.ActivateXBOTS(ACTIVATIONMODE.MANUAL_SCAN));
            // MANUAL_SCAN is sent as the single word 2.
            Assert.Equal(new[] { 2 }, Words(0xA08));
            Assert.Equal(PMCRTN.ALLOK, pmc.DeactivateXBOTS());
            Assert.Equal(PMCRTN.ALLOK, pmc.EnterServiceMode());
            Assert.Equal(PMCRTN.ALLOK, pmc.ExitServiceMode());
            Assert.Equal(PMCRTN.ALLOK, pmc.RebootPMC());
            // GetPMNetStatus is expected to send 0xA05 again, the same id that GetPMCStatus uses.
            Assert.NotEqual(TriState.Unknown, pmc.GetPMNetStatus());
            // Entering and leaving service mode share 0xA09.
            Assert.Equal(new[] { 0xA05, 0xA08, 0xA0A, 0xA09, 0xA09, 0xA02, 0xA05 }, Sent());
        }

        [Fact]
        public void ZonesAndFastActivation()
        {
            // Zone status reply, with count 2 in word 1 and ids 7 and 8 after it, read back as
            // XBotIDs.
            byte[] zone = Body(5, 2, 7, 8);
            standIn.SetReply(0xA23, 0, zone);
            // Fast activation status reply, with READY and xbot 3.
            standIn.SetReply(0xF148, 0, Body((int)FASTACTIVATIONSTATE.READY, 3, 0));
            Assert.Equal(PMCRTN.ALLOK, pmc.DefineZone(1, 0, 0, 0.24, 0.24));
            Assert.Equal(PMCRTN.ALLOK, pmc.DefineIntersectionZone(1, 0, 0, 0.24, 0.24, 2));
            Assert.Equal(PMCRTN.ALLOK, pmc.DefineZLimitedIntersectionZone(1, 0, 0, 0.24, 0.24, 0.005, 2));
            Assert.Equal(PMCRTN.ALLOK, pmc.DefineZLimitedIntersectionZone(4, 0, 0, 0.24, 0.24, 0.005, 0.001, 2));
            // The four zone definitions share 0xA20. The last one packs zone 4 into the low 16
            // bits and its final argument 2 into the high 16 bits: 4 + 2 × 65536 = 131076.
            Assert.Equal(4 + 2 * 65536, Words(0xA20)[0]);
            // The two z limits of that overload, 0.005 and 0.001, sit as doubles at bytes 40 and
            // 48.
            Assert.Equal(0.005, BitConverter.ToDouble(Payload(0xA20), 40));
            Assert.Equal(0.001, BitConverter.ToDouble(Payload(0xA20), 48));
            Assert.Equal(PMCRTN.ALLOK, pmc.ZoneControl(1, ZONEOPERATION.ACTIVATE_ZONE));
            Assert.Equal(PMCRTN.ALLOK, pmc.ZoneFenceControl(1, FENCEOPERATION.BUILD_FENCE));
            Assert.Equal(PMCRTN.ALLOK, pmc.OverrideZone(1, 0.5, 0.5));
            // Thirty-two entries, with only the last Y set to 0.5.
            double[] y = new double[32];
            y[31] = 0.5;
            Assert.Equal(PMCRTN.ALLOK, pmc.AddXBotsToZone(1, new XBOTTYPE[32], new double[32], y));
            // The 32-entry request is 400 bytes long, and its last four bytes hold Y[31] as a
            // 32-bit float.
            Assert.Equal(400, Payload(0xA26).Length);
            Assert.Equal(0.5f, BitConverter.ToSingle(Payload(0xA26), 396));
            Assert.Equal(PMCRTN.ALLOK, pmc.RemoveXBotsFromZone(1));
            ZoneStatusReturn status = pmc.GetZoneStatus(1);
            Assert.Equal(ZONESTATE.ACTIVATED_FENCED, status.ZoneState);
            Assert.Equal(new[] { 7, 8 }, status.XBotIDs);
            Assert.Equal(PMCRTN.ALLOK, pmc.FastActivation(2, 3, XBOTTYPE.M306, 0.06, 0.07, XBOTORIENTATION.Deg_90, true));
            // FastActivation puts its first argument 2 in word 0 and the xbot id 3 in word 3.
            Assert.Equal(new[] { 2, 1, 0, 3, 1, 2 }, Words(0xF147)[0..6]);
            // The second coordinate, 0.07, is a double at byte 32.
            Assert.Equal(0.07, BitConverter.ToDouble(Payload(0xF147), 32));
            Assert.Equal(PMCRTN.ALLOK, pmc.CancelFastActivation(2));
            // Cancelling reuses 0xF147, with only the first argument set and zeros in words 1 to
            // 5.
            Assert.Equal(new[] { 2, 0, 0, 0, 0, 0 }, Words(0xF147)[0..6]);
            FastActivationStatusReturn fast = pmc.GetFastActivationStatus(2);
            Assert.Equal(PMCRTN.ALLOK, fast.PmcRtn);
            Assert.Equal(FASTACTIVATIONSTATE.READY, fast.State);
            Assert.Equal(3, fast.XbotID);
            // Zone control, fence control and override each have their own id, while adding and
            // removing xbots share 0xA26.
            Assert.Equal(new[] { 0xA20, 0xA20, 0xA20, 0xA20, 0xA21, 0xA22, 0xA24, 0xA26, 0xA26, 0xA23, 0xF147, 0xF147, 0xF148 }, Sent());
        }

        [Fact]
        public void SectorsBordersAndFlyways()
        {
            standIn.SetReply(0xA65, 0, Body(2, 4, 9));
            Assert.Equal(PMCRTN.ALLOK, pmc.SectorControl(1, SECTOROPERATION.ACTIVATE_SECTOR));
            Assert.Equal(PMCRTN.ALLOK, pmc.SectorRecover(1));
            Assert.Equal(PMCRTN.ALLOK, pmc.GetSectorStatus(1).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.GetNewXbotsFromBorder().PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.GetBorderStatus(1).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.GetFlywayPhysicalStatus(1).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.GetFlywaySerialNumber(1).PmcRtn);
            FlywayIDs failed = pmc.GetAllFailedFlyways();
            Assert.Equal(PMCRTN.ALLOK, failed.PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.RecoverFailedFlyway(4));
            Assert.Equal(new[] { 0xA33, 0xA34, 0xA35, 0xA2C, 0xA2B, 0xA16, 0xA1C, 0xA65, 0xA64 }, Sent());
            // SectorControl(1, ACTIVATE_SECTOR) sends exactly two words, both 1.
            Assert.Equal(new[] { 1, 1 }, Words(0xA33));
        }

        [Fact]
        public void StereotypesPayloadAndWeighing()
        {
            Assert.Equal(PMCRTN.ALLOK, pmc.DefineMoverStereotype(XBOTTYPE.M306, 1, new MoverStereotypeData { payloadkg = 1.5 }));
            Assert.Equal(PMCRTN.ALLOK, pmc.ReadMoverStereotypeDefinition(XBOTTYPE.M306, 1).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.AssignStereotypeToMover(3, 1));
            Assert.Equal(PMCRTN.ALLOK, pmc.AddStereotypeBoundary(XBOTTYPE.M306, 1, new StereotypeBoundaryData { payloadBoundaryMaximumX = 0.1 }));
            Assert.Equal(PMCRTN.ALLOK, pmc.DeleteStereotypeBoundaries(XBOTTYPE.M306, 1));
            Assert.Equal(PMCRTN.ALLOK, pmc.ReadStereotypeBoundaries(XBOTTYPE.M306, 1).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.WriteXBotPayloadSettings(3, new XBotPayloadSettings { payloadkg = 1 }));
            Assert.Equal(4, Words(0xB1D)[0]);
            Assert.Equal(PMCRTN.ALLOK, pmc.ReadXBotPayloadSettings(3).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.SetMoverProperties(1, new[] { new MoverProperty { moverID = 3, propertyID = MOVERPROPERTY.PAYLOADKG_1, propertyValue = 1 } }));
            Assert.Equal(PMCRTN.ALLOK, pmc.GetMoverProperties(3).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.PayloadWeighingKg(3).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.TareMover(3));
            Assert.Equal(PMCRTN.ALLOK, pmc.StartXbotWeighing(3, 1));
            Assert.Equal(PMCRTN.ALLOK, pmc.GetXbotWeighing(3).PmcRtn);
            // Payload settings and mover properties both write through 0xB1D and read through
            // 0xB1E, and both weighing calls share 0xB35.
            Assert.Equal(new[] { 0xB24, 0xB25, 0xB26, 0xB48, 0xB49, 0xB4A, 0xB1D, 0xB1E, 0xB1D, 0xB1E, 0xB20, 0xB3A, 0xB35, 0xB35 }, Sent());
            // AssignStereotypeToMover(3, 1) sends its two arguments in order and nothing else.
            Assert.Equal(new[] { 3, 1 }, Words(0xB26));
        }

        [Fact]
        public void StatusAndErrorReadout()
        {
            // Xbot status reply, with label 9 in word 0, the state and a 1 in words 2 and 3, and X
            // feedback 0.18 as a double at byte 16.
            byte[] status = Body(9, 0, (int)XBOTSTATE.XBOT_IDLE, 1);
            BitConverter.GetBytes(0.18).CopyTo(status, 16);
            standIn.SetReply(0xB0F, 0, status);
            // Id list and error code replies, each a count followed by the values.
            standIn.SetReply(0xA0F, 0, Body(2, 4, 6));
            standIn.SetReply(0xA0D, 0, Body(2, 1001, 1002));
            XBotStatus xbot = pmc.GetXbotStatus(4);
            Assert.Equal(PMCRTN.ALLOK, xbot.PmcRtn);
            Assert.Equal(XBOTSTATE.XBOT_IDLE, xbot.XBOTState);
            Assert.Equal(9, xbot.cmdLabel);
            Assert.True(xbot.inForceMode);
            Assert.Equal(0.18, xbot.FeedbackPositionSI[0]);
            // The FORCE feedback overload reuses 0xB0F.
            Assert.Equal(PMCRTN.ALLOK, pmc.GetXbotStatus(4, FEEDBACKOPTION.FORCE).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.GetAllXbotInfo().PmcRtn);
            XBotIDs ids = pmc.GetXBotIDS();
            Assert.Equal(new[] { 4, 6 }, ids.XBotIDsArray);
            HardwareErrorsRtn errors = pmc.GetPMCErrorCode();
            Assert.Equal(PMCRTN.ALLOK, errors.PmcRtn);
            Assert.Equal(new[] { 1001, 1002 }, errors.ErrorCodes[0..2]);
            Assert.Equal(new[] { 0xB0F, 0xB0F, 0xA1E, 0xA0F, 0xA0D }, Sent());
            // The xbot id 4 sits in word 1 of the status request.
            Assert.Equal(4, Words(0xB0F)[1]);
        }

        [Fact]
        public void AccidentsAndTrackingFailures()
        {
            // Accident reply with count 1, a zero word, then xbot 5 in word 2.
            standIn.SetReply(0xB2F, 0, Body(1, 0, 5));
            XBotIDs accidents = pmc.GetAllAccidentXbots();
            Assert.Equal(PMCRTN.ALLOK, accidents.PmcRtn);
            Assert.Equal(1, accidents.XBotCount);
            Assert.Equal(5, accidents.XBotIDsArray[0]);
            Assert.Equal(PMCRTN.ALLOK, pmc.RecoverAccidentXbot(5, RECOVERXBOTMODE.PAUSE));
            Assert.Equal(PMCRTN.ALLOK, pmc.CreateXbotTrackingFailure(5, TRACKINGFAILURETYPE.SELF_RECOVERABLE_ERR));
            Assert.Equal(PMCRTN.ALLOK, pmc.RemoveFailureXbot(5));
            Assert.Equal(new[] { 0xB2F, 0xB2E, 0xF021, 0xF10B }, Sent());
            // RecoverAccidentXbot puts the xbot id 5 in word 0.
            Assert.Equal(5, Words(0xB2E)[0]);
        }

        [Fact]
        public void AutoLoadingZones()
        {
            // Auto-loading zone status reply, with LoadedXBotID 6 taken from word 1 and the ready
            // flag from the words after it.
            standIn.SetReply(0xC09, 0, Body(3, 6, 1, 1));
            var definition = new AutoLoadZoneDefinition { ZoneLengthm = 0.24, ZoneWidthm = 0.12 };
            Assert.Equal(PMCRTN.ALLOK, pmc.AutoLoadingZoneControl(ALZONEOPERATION.CREATE_AUTOLOAD_ZONE, 2, definition));
            Assert.Equal(PMCRTN.ALLOK, pmc.AutoLoadingZoneActivate(2));
            Assert.Equal(PMCRTN.ALLOK, pmc.AutoUnloadXBot(6, 2));
            Assert.Equal(PMCRTN.ALLOK, pmc.SetAutoLoadingZoneEmpty(2));
            AutoLoadZoneStatusReturn status = pmc.GetAutoLoadingZoneStatus(2);
            Assert.Equal(PMCRTN.ALLOK, status.PmcRtn);
            Assert.True(status.alZoneStatus.ReadyForNextXBot);
            Assert.Equal(6, status.alZoneStatus.LoadedXBotID);
            // Creating and activating a zone share 0xC06.
            Assert.Equal(new[] { 0xC06, 0xC06, 0xC07, 0xC08, 0xC09 }, Sent());
            // AutoUnloadXBot(6, 2) sends its two arguments in order.
            Assert.Equal(new[] { 6, 2 }, Words(0xC07));
        }

        [Fact]
        public void GCode()
        {
            byte[] text = Encoding.ASCII.GetBytes("G01 X1");
            // G-code reply, with the text length in word 0, a zero word, then the ASCII text from
            // byte 8.
            byte[] reply = Body(text.Length, 0);
            text.CopyTo(reply, 8);
            standIn.SetReply(0xFF13, 0, reply);
            Assert.Equal(PMCRTN.ALLOK, pmc.SaveGCode(3, "G01 X10 Y10\n"));
            Assert.Equal("G01 X1", pmc.ReadGCode(3).GCodeText);
            Assert.Equal(PMCRTN.ALLOK, pmc.GetAllGCodeIDs().PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.DeleteGCode(3));
            Assert.Equal(PMCRTN.ALLOK, pmc.RunGCode(1, 4, 3));
            // Saving and deleting G-code share 0xFF12.
            Assert.Equal(new[] { 0xFF12, 0xFF13, 0xFF14, 0xFF12, 0xB2D }, Sent());
            // Received[0] is the save request, whose payload carries the G-code text as ASCII.
            Assert.Contains("G01 X10 Y10", Encoding.ASCII.GetString(standIn.Received[0].Payload));
        }

        [Fact]
        public void XidScan()
        {
            Assert.Equal(PMCRTN.ALLOK, pmc.AutoScanXID(2));
            Assert.Equal(PMCRTN.ALLOK, pmc.GetXIDScanLocation(1, XBOTORIENTATION.Deg_0).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.ManualXIDScan(1, XBOTORIENTATION.Deg_180));
            Assert.Equal(PMCRTN.ALLOK, pmc.GetAllXBotScanStatus().PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.ResetXbotIDs());
            Assert.Equal(new[] { 0xA3F, 0xA43, 0xA44, 0xA46, 0xA3E }, Sent());
            // Deg_180 is sent as 2, after the first argument 1.
            Assert.Equal(new[] { 1, 2 }, Words(0xA44)[0..2]);
        }

        [Fact]
        public void Compensation()
        {
            double[,,] data = new double[6, 2, 2];
            data[2, 1, 1] = 0.5;
            Assert.Equal(PMCRTN.ALLOK, pmc.SetGridTable(0, 0, 0.1, 0.1, 2, 2, COMPENSATIONTYPE.FORCE_COMP, data));
            Assert.Equal(PMCRTN.ALLOK, pmc.CouplingCompensationControl(3, true));
            // The coupling compensation request is xbot 3, with true sent as 1.
            Assert.Equal(new[] { 3, 1 }, Words(0xF149));
            Assert.Equal(0xF149, Sent()[^1]);
        }

        [Fact]
        public void IoTimeLogsAndFiles()
        {
            // An input reply of 1 reads back as Signal true.
            standIn.SetReply(0xB3C, 0, Body(1));
            // PMC time reply as six words: year, month, day, hour, minute, second.
            standIn.SetReply(0xA48, 0, Body(2026, 12, 18, 12, 30, 15));
            standIn.SetReply(0xFF0D, 0, Body(3, 0, 0x3E613C));
            Assert.True(pmc.ReadExternalDigitalInput().Signal);
            Assert.Equal(PMCRTN.ALLOK, pmc.WriteExternalDigitalOutput(true));
            Assert.Equal(new DateTime(2026, 12, 18, 12, 30, 15), pmc.GetPMCTime().PmcTime);
            Assert.Equal(PMCRTN.ALLOK, pmc.SetPMCTime(new DateTime(2026, 12, 18, 12, 0, 0)));
            // SetPMCTime puts the year in word 0.
            Assert.Equal(2026, Words(0xA49)[0]);
            Assert.Equal(PMCRTN.ALLOK, pmc.DeleteLogInfo(LOGTYPE.ERROR_LOG));
            string dir = Path.Combine(Path.GetTempPath(), "ixtelix-" + Guid.NewGuid());
            // The target directory does not exist yet, so SavePMCConfigXMLFile must create it
            // before writing.
            Assert.Equal(PMCRTN.ALLOK, pmc.SavePMCConfigXMLFile(Path.Combine(dir, "config.xml")));
            // The written file is expected to hold exactly this text.
            Assert.Equal("<a>", File.ReadAllText(Path.Combine(dir, "config.xml")));
            Assert.Equal(PMCRTN.ALLOK, pmc.SaveDesignFileToPC(1, Path.Combine(dir, "design.bin")));
            Assert.True(File.Exists(Path.Combine(dir, "design.bin")));
            Directory.Delete(dir, true);
            // DeleteLogInfo uses 0xFF03, the config file download 0xFF0D and the design file
            // download 0xC24.
            Assert.Equal(new[] { 0xB3C, 0xB3D, 0xA48, 0xA49, 0xFF03, 0xFF0D, 0xC24 }, Sent());
            // A bare file name with no directory part must also work; the file is written relative
            // to the working directory and then deleted.
            string bare = "ixtelix-" + Guid.NewGuid() + ".bin";
            Assert.Equal(PMCRTN.ALLOK, pmc.SaveDesignFileToPC(1, bare));
            File.Delete(bare);
        }

        [Fact]
        public void ObsoleteFacadesShareOneConnection()
        {
            // Only the SystemCommands instance connects, and the XBotCommands instance sends over
            // that link.
            var system = new SystemCommands();
            Assert.True(system.ConnectToSpecificPMC("127.0.0.1"));
            var xbots = new XBotCommands();
            Assert.Equal(PMCRTN.ALLOK, system.GainMastership());
            Assert.Equal(PMCRTN.ALLOK, xbots.LevitationCommand(2, LEVITATEOPTIONS.LEVITATE));
            Assert.Equal(new[] { 0xA0B, 0xB0D }, Sent());
            // Disconnecting through XBotCommands closes the link that the SystemCommands instance
            // reports on.
            xbots.DisconnectFromPMC();
            Assert.Equal(TriState.FALSE, system.CheckTCPConnection());
        }
    }
}
