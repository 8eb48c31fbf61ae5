/*
 * Declares the COM-visible command contract for driving and querying xbots: activation,
 * levitation, linear, arc, rotary and six-axis motion, groups, macros, payload and weighing, force
 * mode, stereotypes, loading zones, recovery, jogging, noise injection and ID scanning. Most
 * members return a PMCRTN status directly, or a struct that pairs a PmcRtn field with the
 * command's data, such as MotionRtn with its travel time. Several commands come as overload chains
 * where each longer form adds parameters to the shorter one, and optional parameters supply
 * defaults so short calls stay valid. Obsolete members are kept for existing callers and only
 * raise compiler warnings.
 */
using System;
using System.Runtime.InteropServices;

namespace IXTELIX
{
    #region .Net Methods

    /// <summary>
    /// ComVisibleAttribute(true) exposes the interface to COM clients, which bind to members by
    /// declaration order and signature, so reordering or changing members changes what those
    /// clients call.
    /// </summary>
    [ComVisibleAttribute(true)]
    public interface IXBotCommands
    {
        /// <summary>
        /// Called with no argument, activation uses ACTIVATIONMODE.AUTO_SCAN.
        /// </summary>
        PMCRTN ActivateXBOTS(ACTIVATIONMODE mode = ACTIVATIONMODE.AUTO_SCAN);
        PMCRTN DeactivateXBOTS();
        /// <summary>
        /// The one-argument form takes no FEEDBACKOPTION; the next overload lets the caller choose
        /// the feedback type explicitly.
        /// </summary>
        XBotStatus GetXbotStatus(int xbotID);
        XBotStatus GetXbotStatus(int xbotID, FEEDBACKOPTION feedbackType);
        /// <summary>
        /// With no argument the feedback option is ALLXBOTSFEEDBACKOPTION.POSITION.
        /// </summary>
        AllXBotInfo GetAllXbotInfo(ALLXBOTSFEEDBACKOPTION feedbackOption = ALLXBOTSFEEDBACKOPTION.POSITION);

        /// <summary>
        /// Three overloads, each adding one parameter: the mode alone (LAND = 0, LEVITATE = 1),
        /// then a LEVITATIONSPEED, then a force value.
        /// </summary>
        PMCRTN LevitationCommand(int xbotID, LEVITATEOPTIONS levMode);
        PMCRTN LevitationCommand(int xbotID, LEVITATEOPTIONS levMode, LEVITATIONSPEED levSpeed);
        PMCRTN LevitationCommand(int xbotID, LEVITATEOPTIONS levMode, LEVITATIONSPEED levSpeed, double force);

        /// <summary>
        /// Command labels are ushort here and in most motion calls, uint in the single-axis and
        /// control-error calls, and int in the rotary calls, so a label above 65535 fits only the
        /// uint and int forms. pathType selects DIRECT, XTHENY or YTHENX, and cornerRadius defaults
        /// to 0.0.
        /// </summary>
        MotionRtn LinearMotionSI(ushort cmdLabel, int xbotID, POSITIONMODE positionMode, LINEARPATHTYPE pathType, double targetXmeters, double targetYmeters, double finalSpeedMetersPs, double maxSpeedMetersPs, double maxAccelerationMetersPs2, double cornerRadius = 0.0);
        MotionRtn LinearSingleAxisMotionSI(uint cmdLabel, int xbotID, POSITIONMODE positionMode, AXISNAMES axis, double targetPos, double finalSpeed, double maxSpeed, double maxAcceleration, bool hasPriority = false);
        /// <summary>
        /// Unlike the single-axis call above, this takes no final speed but adds ctrlErrThreshold.
        /// </summary>
        MotionRtn MoveUntilControlError(uint cmdLabel, int xbotID, POSITIONMODE positionMode, AXISNAMES axis, double targetPos, double maxSpeed, double maxAcceleration, double ctrlErrThreshold);

        MotionRtn ArcMotionMetersRadians(ushort cmdLabel, int xbotID, ARCMODE arcMode, ARCTYPE arcType, ARCDIRECTION arcDir, POSITIONMODE positionMode, double XMeters, double YMeters, double finalSpeedMetersPs, double maxSpeedMetersPs, double maxAccelerationMetersPs2, double radiusMeters, double angleRadians);
        /// <summary>
        /// The count is passed apart from the five arrays, and unlike the other motion calls this
        /// takes no command label.
        /// </summary>
        MotionRtn SyncMotionSI(int xbotCount, int[] xbotIDs, double[] targetsXMeters, double[] targetsYMeters, double[] finalSpeedsMetersPs, double[] maxSpeedsMetersPs, double[] maxAccelerationMetersPs2);

        /// <summary>
        /// The auto-driving forms add isOverhangAllowed (default false); the WithSpeed form also
        /// puts maxSpeed and maxAccel before the arrays and takes zoneID, which defaults to 0.
        /// </summary>
        PMCRTN AsyncMotionSI(int xbotCount, ASYNCOPTIONS mode, int[] xbotIDs, double[] targetsXMeters, double[] targetsYMeters);
        PMCRTN AutoDrivingMotionSI(int xbotCount, ASYNCOPTIONS mode, int[] xbotIDs, double[] targetsXMeters, double[] targetsYMeters, bool isOverhangAllowed = false);
        PMCRTN AutoDrivingMotionSIWithSpeed(int xbotCount, ASYNCOPTIONS mode, double maxSpeed, double maxAccel, int[] xbotIDs, double[] targetsXMeters, double[] targetsYMeters, int zoneID = 0, bool isOverhangAllowed = false);

        /// <summary>
        /// motionMacroOption is CLEARMACRO = 0x00, SAVEMACRO = 0x02 or QUERYSTATUS = 0x04; the
        /// return carries macroState and storedCommandsCount for the macro ID.
        /// </summary>
        MotionMacroReturn EditMotionMacro(MOTIONMACROOPTIONS motionMacroOption, int motionMacroID);
        PMCRTN RunMotionMacro(ushort cmdLabel, int motionMacroID, int xbotID);

        MotionRtn ShortAxesMotionSI(ushort cmdLabel, int xbotID, POSITIONMODE positionMode, double targetZmeters, double targetRXrads, double targetRYrads, double targetRZrads, double speedZmetersPs, double speedRXradsPs, double speedRYradsPs, double speedRZradsPs);
        /// <summary>
        /// This overload adds a SHORTAXESCENTERMODE and a centerX/centerY pair to the first form;
        /// centerMode selects XBOT_CENTER or USER_DEFINED_CENTER_XY.
        /// </summary>
        MotionRtn ShortAxesMotionSI(ushort cmdLabel, int xbotID, POSITIONMODE positionMode, SHORTAXESCENTERMODE centerMode, double centerX, double centerY, double targetZmeters, double targetRXrads, double targetRYrads, double targetRZrads, double speedZmetersPs, double speedRXradsPs, double speedRYradsPs, double speedRZradsPs);

        MotionRtn SixDofMotionSI(ushort cmdLabel, int xbotID, double targetXmeters, double targetYmeters, double targetZmeters, double targetRXrads, double targetRYrads, double targetRZrads);
        /// <summary>
        /// The longer overload adds separate speed limits for XY, Z and each rotation axis.
        /// </summary>
        MotionRtn SixDofMotionSI(ushort cmdLabel, int xbotID, double targetXmeters, double targetYmeters, double targetZmeters, double targetRXrads, double targetRYrads, double targetRZrads, double xyMaxSpeed, double xyMaxAccel, double zMaxSpeed, double rxMaxSpeed, double ryMaxSpeed, double rzMaxSpeed);

        PMCRTN StopMotion(int xbotID);

        /// <summary>
        /// bufferOption is BLOCKBUFFER, RELEASEBUFFER or CLEARBUFFER; the returned status gives
        /// isBufferBlocked, the buffered count and the first and last buffered command labels.
        /// </summary>
        MotionBufferReturn MotionBufferControl(int xbotID, MOTIONBUFFEROPTIONS bufferOption);

        GroupCtrlReturn GroupControl(GROUPOPTIONS groupOption, int groupID, int xbotCount, int[] xbotIDs);
        /// <summary>
        /// The second overload adds a GROUPBONDOPTIONS ahead of the xbot list; the single-purpose
        /// group calls below each act on one group ID.
        /// </summary>
        GroupCtrlReturn GroupControl(GROUPOPTIONS groupOption, int groupID, GROUPBONDOPTIONS bondOption, int xbotCount, int[] xbotIDs);
        PMCRTN BondXbotGroup(int groupID, bool isBond, GROUPBONDOPTIONS bondoptions);
        GroupCtrlReturn GetGroupStatus(int groupID);
        PMCRTN CreateXbotGroup(int groupID, int xbotCount, int[] xbotIDs);
        PMCRTN DeleteXbotGroup(int groupID);
        PMCRTN BlockXbotGroup(int groupID, bool isBlock);

        XBotIDs GetXBotIDS();
        PMCRTN TrajectoryActivation(ushort cmdLabel, int xbotCount, int[] xbotIDs, int[] trajectoryIDs);

        PMCRTN WaitUntil(ushort cmdLabel, int xbotID, TRIGGERSOURCE triggerSource, WaitUntilTriggerParams triggerParameters);

        PMCRTN WriteXBotPayloadSettings(int xbotID, XBotPayloadSettings payload);
        PMCRTN WriteXBotPayloadSettingsMultiple(int xbotCount, int[] xbotIDs, XBotPayloadSettings[] payloadSettings);
        PayloadRtn ReadXBotPayloadSettings(int xbotID);

        /// <summary>
        /// propertyCount is passed apart from the moverProperties array.
        /// </summary>
        PMCRTN SetMoverProperties(int propertyCount, MoverProperty[] moverProperties);
        /// <summary>
        /// The false flag makes use of this member a compiler warning, not an error.
        /// </summary>
        [Obsolete("This command is no longer supported, it may not function as intended.", false)]
        MoverPropertyReturn GetMoverProperties(int moverID, int startingPropertyID = 0);

        PMCRTN EditPlanetXbots(int sunXbotID, int planetXbotCount, int[] planetXbotIDs, PLANETOPTIONS action);
        /// <summary>
        /// Obsolete with only a message, so calling it raises a warning; the overload below takes
        /// the duration as a double.
        /// </summary>
        [Obsolete("Weighing without a specified time is a deprecated feature, please specify weighing time.")]
        PayloadWeighingReturn PayloadWeighingKg(int xbotID);
        PayloadWeighingReturn PayloadWeighingKg(int xbotID, double durationSecs);
        PMCRTN TareMover(int xbotID);
        /// <summary>
        /// The weighing time here is a float, and the call returns only a status; the weight comes
        /// back as WeightKG in GetXbotWeighing's return.
        /// </summary>
        PMCRTN StartXbotWeighing(int xbotID, float wTime);
        PayloadWeighingReturn GetXbotWeighing(int xbotID);

        PMCRTN MotionInterruptCommand(int xbotID, MOTIONINTERRUPTOPTIONS motionInterruptOption);

        PMCRTN CamControlCommand(ushort cmdLabel, CAMOPTIONS camCmdAction, int slaveXbotID, int axisCount, CamAxisDataClass[] camAxisData);
        PMCRTN CamControlAdvancedCommand(ushort cmdLabel, CAMOPTIONS camCmdAction, int slaveXbotID, int axisCount, CamAxisDataClassExtended[] camAxisData);

        /// <summary>
        /// The two overloads differ in the second parameter, FORCEMODEOPTION or ForceModeAxes; both
        /// default to FORCEMODETYPE.ABSOLUTE and bufferCommand false.
        /// </summary>
        PMCRTN SetXBotForceMode(int xbotID, FORCEMODEOPTION forceOption, XBotForceSetting forceInput, FORCEMODETYPE ForceModeType = FORCEMODETYPE.ABSOLUTE, bool bufferCommand = false);
        PMCRTN SetXBotForceMode(int xbotID, ForceModeAxes forceModeAxes, XBotForceSetting forceInput, FORCEMODETYPE ForceModeType = FORCEMODETYPE.ABSOLUTE, bool bufferCommand = false);
        PMCRTN ReleaseXBotForceMode(int xbotID);

        //Stereotype Management
        [Obsolete("MOVERTYPE enum is obsolete, please use XBOTTYPE instead.", false)]
        PMCRTN DefineMoverStereotype(MOVERTYPE moverType, int stereotypeID, MoverStereotypeData stereotypeData);
        /// <summary>
        /// XBOTTYPE overloads stand beside the obsolete MOVERTYPE ones so older calls still
        /// compile, with a warning.
        /// </summary>
        PMCRTN DefineMoverStereotype(XBOTTYPE moverType, int stereotypeID, MoverStereotypeData stereotypeData);

        [Obsolete("MOVERTYPE enum is obsolete, please use XBOTTYPE instead.", false)]
        MoverStereotypeDefinitionReturn ReadMoverStereotypeDefinition(MOVERTYPE moverType, int stereotypeID);
        MoverStereotypeDefinitionReturn ReadMoverStereotypeDefinition(XBOTTYPE moverType, int stereotypeID);

        /// <summary>
        /// Without an option, the stereotype is assigned with ASSIGNSTEREOTYPEOPTION.IMMEDIATE.
        /// </summary>
        PMCRTN AssignStereotypeToMover(int moverID, int stereotypeID, ASSIGNSTEREOTYPEOPTION option = ASSIGNSTEREOTYPEOPTION.IMMEDIATE);

        //Stereotype Boundaries Management
        PMCRTN AddStereotypeBoundary(XBOTTYPE moverType, int stereotypeID, StereotypeBoundaryData boundaryData);
        PMCRTN DeleteStereotypeBoundaries(XBOTTYPE moverType, int stereotypeID);

        /// <summary>
        /// The return holds NumberOfBoundaries plus a StereotypeData array that marshals as exactly
        /// two elements.
        /// </summary>
        MoverStereotypeBoundaryReturn ReadStereotypeBoundaries(XBOTTYPE moverType, int stereotypeID);

        //Auto Loading Zone Management
        PMCRTN AutoLoadingZoneControl(ALZONEOPERATION zoneOp, int zoneID, AutoLoadZoneDefinition zoneDefinition);
        /// <summary>
        /// nextXbotID and nextXbotOrientation default to 0 here and in SetAutoLoadingZoneEmpty.
        /// </summary>
        PMCRTN AutoLoadingZoneActivate(int zoneID, int nextXbotID = 0, int nextXbotOrientation = 0);
        PMCRTN AutoUnloadXBot(int xbotID, int autoUnloadZoneID);
        PMCRTN SetAutoLoadingZoneEmpty(int autoLoadingZoneID, int nextXbotID = 0, int nextXbotOrientation = 0);
        AutoLoadZoneStatusReturn GetAutoLoadingZoneStatus(int autoLoadingZoneID);

        XBotIDs GetAllAccidentXbots();

        /// <summary>
        /// Defaults are RECOVERXBOTMODE.RESUME and RECOVERXBOTOPTIONS.DEFAULT.
        /// </summary>
        PMCRTN RecoverAccidentXbot(int xbotID, RECOVERXBOTMODE mode = RECOVERXBOTMODE.RESUME, RECOVERXBOTOPTIONS option = RECOVERXBOTOPTIONS.DEFAULT);
        PMCRTN RunGCode(ushort cmdLabel, int xbotID, int gCodeID);
        PMCRTN CreateXbotTrackingFailure(int xbotID, TRACKINGFAILURETYPE errType);
        PMCRTN RemoveFailureXbot(int xbotID);

        /// <summary>
        /// mode is NO_ANGLE_WRAP = 0, WRAP_TO_2PI_CCW = 1 or WRAP_TO_2PI_CW = -1. This is the only
        /// motion call here whose positionMode is optional, defaulting to ABSOLUTE.
        /// </summary>
        MotionRtn RotaryMotionP2P(int cmdLabel, int xbotID, ROTATIONMODE mode, double targetRz, double targetRzVel, double targetRzAcc, POSITIONMODE positionMode = POSITIONMODE.ABSOLUTE);        
        MotionRtn RotaryMotionTimedSpin(int cmdLabel, int xbotID, double targetFinalRz, double targetRzVel, double targetRzAcc, double timeS);

        /// <summary>
        /// JERKLIMAXIS has X = 1, Z = 3, Rx = 4, Ry = 5 and Rz = 6, with no Y member.
        /// </summary>
        PMCRTN SetJerkLimit(int xbotID, JERKLIMAXIS axis, double jerkLim);
        PMCRTN SetVirtualXbotPosition(int vXbotID, SixDOFInfo positionSI);
        PMCRTN LongAxisJoggingControl(int XbotID, double XSpeed, double YSpeed, JOGGINGOPERATION operation);
        /// <summary>
        /// The long-axis form takes X and Y speeds together; this form takes one SHORTAXIS (Z = 3
        /// to RZ = 6), whose values match JERKLIMAXIS for those axes.
        /// </summary>
        PMCRTN ShortAxisJoggingControl(int XbotID, SHORTAXIS Axis, double Speed, JOGGINGOPERATION operation);
        PMCRTN LoadPartsToXbots(int[] xbotIDs, int[] partIDs);

        /// <summary>
        /// operation is NOISE_OFF = 0 or NOISE_ON = 1; unlike the sync and group calls, the noise
        /// arrays come without a separate count.
        /// </summary>
        PMCRTN InjectNoiseToXbot(int xbotID, NOISEOPERATION operation, NoiseDefinition[] noiseDefinitions, INJECTNOISEMODE mode);
        PMCRTN InjectNoiseWithDelayToXbot(int xbotID, NOISEOPERATION operation, NoiseWithDelayDefinition[] noiseWithDelayDefinitions, INJECTNOISEMODE mode);

        /// <summary>
        /// ZoneID defaults to 0 when omitted.
        /// </summary>
        PMCRTN AutoScanXID(int ZoneID = 0);
        GetXIDScanLocationRtn GetXIDScanLocation(int xbotID, XBOTORIENTATION orientation);
        PMCRTN ManualXIDScan(int xbotID, XBOTORIENTATION orientation);
        GetAllXBotScanStatusRtn GetAllXBotScanStatus();

    }

    #endregion

}
