using System;
using IXTELIX;
using Xunit;

namespace IXTELIX.Tests
{
    public class MotionTests : StandInTest
    {
        public MotionTests(StandInFixture f) : base(f) { }

        /// <summary>
        /// Two xbot ids shared by the multi-xbot tests, with X and Y targets of the same length, as
        /// the sync call requires.
        /// </summary>
        private static readonly int[] Two = { 1, 2 };
        private static readonly double[] Xs = { 0.1, 0.2 };
        private static readonly double[] Ys = { 0.3, 0.4 };

        [Fact]
        public void LevitationAndMobility()
        {
            standIn.SetReply(0xF16, 0, Body(3, 2));
            Assert.Equal(PMCRTN.ALLOK, pmc.LevitationCommand(3, LEVITATEOPTIONS.LAND));
            Assert.Equal(PMCRTN.ALLOK, pmc.LevitationCommand(3, LEVITATEOPTIONS.LEVITATE, LEVITATIONSPEED.APPROX_200MS));
            Assert.Equal(PMCRTN.ALLOK, pmc.LevitationCommand(3, LEVITATEOPTIONS.LEVITATE, LEVITATIONSPEED.APPROX_200MS, 5));
            Assert.Equal(PMCRTN.ALLOK, pmc.LevitationCommandEx(3, LEVITATEOPTIONS.LEVITATE, 0, 7, LEVITATIONSPEED.APPROX_400MS, 2));
            ExtendedMotionStatusRtn status = pmc.GetLevitationStatusEx(3);
            Assert.Equal(PMCRTN.ALLOK, status.PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.MobilityControl(3, MOBILITYOPTIONS.DISABLE));
            // All three LevitationCommand overloads use one id, while the Ex variant and its
            // status query each have their own.
            Assert.Equal(new[] { 0xB0D, 0xB0D, 0xB0D, 0xF15, 0xF16, 0xB22 }, Sent());
            // Words reads the last 0xB0D request, the overload with 5 as its final argument, and
            // the xbot id 3 sits in word 1.
            Assert.Equal(new[] { 1, 3, 1 }, Words(0xB0D)[0..3]);
            // DISABLE is expected as 0 in word 2 of the mobility request.
            Assert.Equal(new[] { 1, 3, 0 }, Words(0xB22)[0..3]);
        }

        [Fact]
        public void SingleXbotMotion()
        {
            // A default-length reply whose first eight bytes hold 1.25, which LinearMotionSI must
            // return as TravelTimeSecs.
            byte[] travel = Body();
            BitConverter.GetBytes(1.25).CopyTo(travel, 0);
            standIn.SetReply(0xB08, 0, travel);
            MotionRtn linear = pmc.LinearMotionSI(5, 1, POSITIONMODE.ABSOLUTE, LINEARPATHTYPE.DIRECT, 0.1, 0.2, 0, 1, 2);
            Assert.Equal(PMCRTN.ALLOK, linear.PmcRtn);
            Assert.Equal(1.25, linear.TravelTimeSecs);
            // The first two arguments, 5 and 1, lead the payload unchanged, followed by the codes
            // for ABSOLUTE and DIRECT.
            Assert.Equal(new[] { 5, 1, 1, 0 }, Words(0xB08)[0..4]);
            // The second target coordinate, 0.2, is expected as a double at byte 32, after the
            // integer header words.
            Assert.Equal(0.2, BitConverter.ToDouble(Payload(0xB08), 32));

            Assert.Equal(PMCRTN.ALLOK, pmc.XYRzMotionSI(5, 1, POSITIONMODE.ABSOLUTE, 0.1, 0.2, 0.3, 1, 2, 1, 2).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.LinearSingleAxisMotionSI(5, 1, POSITIONMODE.RELATIVE, AXISNAMES.Y_2, 0.1, 0, 1, 2).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.LinearSingleAxisMotionCompensatedSI(5, 1, POSITIONMODE.RELATIVE, AXISNAMES.Y_2, 0.1, 0, 1, 2).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.MoveUntilControlError(5, 1, POSITIONMODE.ABSOLUTE, AXISNAMES.X_1, 0.1, 1, 2, AXISNAMES.Z_3, 0.001).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.ArcMotionMetersRadians(5, 1, ARCMODE.TARGETRADIUS, ARCTYPE.MINORARC, ARCDIRECTION.CLOCKWISE, POSITIONMODE.ABSOLUTE, 0.1, 0.2, 0, 1, 2, 0.05, 0).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.ShortAxesMotionSI(5, 1, POSITIONMODE.ABSOLUTE, 0.001, 0, 0, 0.1, 0.01, 0.1, 0.1, 0.1).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.SixDofMotionSI(5, 1, 0.1, 0.2, 0.001, 0, 0, 0.1).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.RotaryMotionP2P(5, 1, ROTATIONMODE.NO_ANGLE_WRAP, 1, 1, 1).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.RotaryMotionTimedSpin(5, 1, 1, 1, 1, 2).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.LongAxisJoggingControl(1, 0.1, 0.1, JOGGINGOPERATION.JOGGING_ON));
            Assert.Equal(PMCRTN.ALLOK, pmc.ShortAxisJoggingControl(1, SHORTAXIS.Z, 0.1, JOGGINGOPERATION.JOGGING_ON));
            Assert.Equal(PMCRTN.ALLOK, pmc.StopMotion(3));
            Assert.Equal(PMCRTN.ALLOK, pmc.MotionInterruptCommand(1, MOTIONINTERRUPTOPTIONS.PAUSE));
            // The single-axis and compensated single-axis moves differ in id, while both jogging
            // controls share 0xB1A, which is why it appears twice.
            Assert.Equal(new[] { 0xB08, 0xB52, 0xB2C, 0xB3F, 0xB4F, 0xB0A, 0xB09, 0xB10, 0xB33, 0xB34, 0xB1A, 0xB1A, 0xB0B, 0xB21 }, Sent());
            // StopMotion sends exactly two words, the second being the xbot id 3.
            Assert.Equal(new[] { 1, 3 }, Words(0xB0B));
        }

        [Fact]
        public void MultiXbotMotion()
        {
            // Two xbots, with every array holding two entries to match the count.
            Assert.Equal(PMCRTN.ALLOK, pmc.SyncMotionSI(2, Two, Xs, Ys, new double[2], new[] { 1.0, 1 }, new[] { 2.0, 2 }).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.AsyncMotionSI(2, ASYNCOPTIONS.MOVEALL, Two, Xs, Ys));
            Assert.Equal(PMCRTN.ALLOK, pmc.AutoDrivingMotionSI(2, ASYNCOPTIONS.MOVEALL, Two, Xs, Ys));
            Assert.Equal(PMCRTN.ALLOK, pmc.AutoDrivingMotionSIWithSpeed(2, ASYNCOPTIONS.MOVEALL, 1, 2, Two, Xs, Ys));
            // AsyncMotionSI and AutoDrivingMotionSI share 0xB14; the auto-driving variant that
            // takes speeds uses 0xB28.
            Assert.Equal(new[] { 0xB13, 0xB14, 0xB14, 0xB28 }, Sent());
            Assert.Equal(new[] { 1, 2, 1, 2 }, Words(0xB13)[0..4]);
            // The last Y target, 0.4, is expected at byte 72 of the sync request.
            Assert.Equal(0.4, BitConverter.ToDouble(Payload(0xB13), 72));
            // A one-element array where two xbots need two entries is rejected with INVALIDPARAMS.
            Assert.Equal(PMCRTN.INVALIDPARAMS, pmc.SyncMotionSI(2, Two, Xs, Ys, new double[2], new[] { 1.0 }, new[] { 2.0, 2 }).PmcRtn);
        }

        [Fact]
        public void MotionBufferAndMacros()
        {
            standIn.SetReply(0xB15, 0, Body(0, 4));
            MotionBufferReturn buffer = pmc.MotionBufferControl(3, MOTIONBUFFEROPTIONS.CLEARBUFFER);
            Assert.Equal(PMCRTN.ALLOK, buffer.PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.EditMotionMacro(MOTIONMACROOPTIONS.SAVEMACRO, 130).PmcRtn);
            Assert.Equal(PMCRTN.ALLOK, pmc.RunMotionMacro(4, 130, 3));
            Assert.Equal(new[] { 0xB15, 0xB17, 0xB18 }, Sent());
            // The buffer request is exactly three words, with the xbot id 3 in the middle.
            Assert.Equal(new[] { 1, 3, 2 }, Words(0xB15));
            // SAVEMACRO is expected as 2 in word 0, with macro 130 in word 2.
            Assert.Equal(new[] { 2, 1, 130 }, Words(0xB17)[0..3]);
            // RunMotionMacro(4, 130, 3) sends four words: 4, then 1, then macro 130 and xbot 3.
            Assert.Equal(new[] { 4, 1, 130, 3 }, Words(0xB18));
        }

        [Fact]
        public void TrajectoriesAndWaitUntil()
        {
            var axes = new TrajectoryAxesDefinition { XAxis = true, YAxis = true };
            // The trajectory is passed as newline-separated text and goes out under 0xFF0E,
            // outside the 0xBxx range of the other motion calls.
            Assert.Equal(PMCRTN.ALLOK, pmc.SetTrajectory(1, 0.001, axes, "0.1,0.2\n0.2,0.3\n"));
            Assert.Equal(PMCRTN.ALLOK, pmc.TrajectoryActivation(1, 1, new[] { 3 }, new[] { 7 }));
            Assert.Equal(PMCRTN.ALLOK, pmc.WaitUntil(1, 3, TRIGGERSOURCE.TIME_DELAY, new WaitUntilTriggerParams { delaySecs = 1.5 }));
            Assert.Equal(new[] { 0xFF0E, 0xB07, 0xB19 }, Sent());
            // The activation request starts with the two leading arguments, then 1 and the xbot id
            // 3 from the one-element array.
            Assert.Equal(new[] { 1, 1, 1, 3 }, Words(0xB07)[0..4]);
            // The TIME_DELAY parameter 1.5 is expected as a double at byte 80 of the wait request.
            Assert.Equal(1.5, BitConverter.ToDouble(Payload(0xB19), 80));
        }

        [Fact]
        public void ForceMode()
        {
            Assert.Equal(PMCRTN.ALLOK, pmc.SetXBotForceMode(3, FORCEMODEOPTION.ZFORCE, new XBotForceSetting { Fz = 2.5 }));
            Assert.Equal(PMCRTN.ALLOK, pmc.ReleaseXBotForceMode(3));
            // Setting and releasing force mode share one id, so Words reads the release request
            // and Received[0] the setting request.
            Assert.Equal(new[] { 0xB11, 0xB11 }, Sent());
            // The release request carries 0 in word 0 and the xbot id 3 in word 1.
            Assert.Equal(new[] { 0, 3, 0 }, Words(0xB11)[0..3]);
            // Fz = 2.5 is expected as a double at byte 32 of the first, setting request.
            Assert.Equal(2.5, BitConverter.ToDouble(standIn.Received[0].Payload, 32));
        }

        [Fact]
        public void Cams()
        {
            Assert.Equal(PMCRTN.ALLOK, pmc.CamControlCommand(1, CAMOPTIONS.START_CAM, 2, 1, new[] { new CamAxisDataClass { MasterXID = 1 } }));
            Assert.Equal(PMCRTN.ALLOK, pmc.CamControlAdvancedCommand(1, CAMOPTIONS.START_CAM, 2, 1, new[] { new CamAxisDataClassExtended { MasterXID = 1 } }));
            Assert.Equal(new[] { 0xB12, 0xB27 }, Sent());
            Assert.Equal(new[] { 1, 1, 2, 1, 1, 0, 1, 128 }, Words(0xB12)[0..8]);
        }

        [Fact]
        public void PlanetsJerkVirtualXbotAndNoise()
        {
            Assert.Equal(PMCRTN.ALLOK, pmc.EditPlanetXbots(1, 1, new[] { 2 }, PLANETOPTIONS.ADDPLANETS));
            Assert.Equal(PMCRTN.ALLOK, pmc.SetJerkLimit(1, JERKLIMAXIS.X, 10));
            Assert.Equal(PMCRTN.ALLOK, pmc.SetVirtualXbotPosition(100, new SixDOFInfo { X = 0.1 }));
            Assert.Equal(PMCRTN.ALLOK, pmc.InjectNoiseToXbot(1, NOISEOPERATION.NOISE_ON, new[] { new NoiseDefinition { AxisID = AXISNAMES.Z_3, MagnitudeForce = 1 } }));
            Assert.Equal(PMCRTN.ALLOK, pmc.InjectNoiseWithDelayToXbot(1, NOISEOPERATION.NOISE_ON, new[] { new NoiseWithDelayDefinition { AxisID = AXISNAMES.Z_3, MagnitudeForce = 1 } }));
            // Each of the five calls has its own id, including the two noise calls with and
            // without delay.
            Assert.Equal(new[] { 0xB1F, 0xB37, 0xB39, 0xB29, 0xB43 }, Sent());
            Assert.Equal(new[] { 1, 1, 2 }, Words(0xB1F)[0..3]);
            // The jerk limit 10 is sent as a 32-bit float at byte 8, not as a double.
            Assert.Equal(10f, BitConverter.ToSingle(Payload(0xB37), 8));
            // Z_3 appears on the wire as 3 in word 4 of the noise request, in line with the
            // one-based axis rule.
            Assert.Equal(3, Words(0xB29)[4]);
        }
    }
}
