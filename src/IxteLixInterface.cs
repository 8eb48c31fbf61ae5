/*
 * Declares the command set a client uses to drive levitated carriers; the enums and plain data
 * structs passed into and returned from those commands stand in IXTELIXEnumerations.cs and IXTELIX.cs. Almost every command reports a PMCRTN
 * code, either directly or as the PmcRtn field of a return struct that adds data such as travel
 * time, buffer state, weight or station status. The interface holds no state of its own. Carriers,
 * groups, macros, stereotypes, loading zones, stations and designs are all addressed by integer
 * IDs, and those IDs are the only link between separate calls.
 */
using System;
using System.Runtime.InteropServices;

namespace IXTELIX
{
/// <summary>
/// Exposed to COM, which has no method overloading, so COM clients see overloads such as
/// GetXbotStatus, LevitationCommand, ShortAxesMotionSI and SixDofMotionSI under distinct exported
/// names, while managed callers choose overloads by argument types as usual.
/// </summary>
[ComVisible(true)]
public interface IXBotCommands
{
   /// <summary>
   /// Activates the xbots within the PMC, making the xbots go run their start up routine which detects the xbots currently on the track.
   /// </summary>
   PMCRTN ActivateXBOTS(ACTIVATIONMODE mode = ACTIVATIONMODE.AUTO_SCAN);
   /// <summary>
   /// Deactivates the xbots, removing all their commands and bringing them to a safe stop
   /// </summary>
   PMCRTN DeactivateXBOTS  ();
   /// <summary>
   /// Gets the status of a given xbot.
   /// </summary>
   /// <returns>The status of the xbot</returns>
   XBotStatus             GetXbotStatus         (      int        xbotID                                                        );
   /// <summary>
   /// Gets the status of a given xbot.
   /// </summary>
   /// <returns>The status of the xbot</returns>
   XBotStatus             GetXbotStatus         (      int        xbotID, FEEDBACKOPTION feedbackType                           );
   /// <summary>
   /// Gets the status of all xbots inside PMC.
   /// </summary>
   AllXBotInfo           GetAllXbotInfo        (      ALLXBOTSFEEDBACKOPTION feedbackOption = ALLXBOTSFEEDBACKOPTION.POSITION);
   /// <summary>
   /// Sends a command to a given xbot, to either land or levitate.
   /// </summary>
   PMCRTN LevitationCommand     (      int             xbotID    , LEVITATEOPTIONS levMode                                   );
   /// <summary>
   /// Takes an explicit LEVITATIONSPEED, where MobilityControl falls back to APPROX_400MS. The enum
   /// names suggest each step halves the duration, so value 3 reads as 1600 / 2^3 = 200 ms.
   /// </summary>
   PMCRTN LevitationCommand     (      int             xbotID    , LEVITATEOPTIONS levMode , LEVITATIONSPEED levSpeed        );
   /// <summary>
   /// Sends a command to a given xbot to either land or levitate at a given force, the lift force needs to  be above 340 N in an M3_15 XBot.
   /// </summary>
   PMCRTN LevitationCommand     (      int             xbotID, LEVITATEOPTIONS levMode, LEVITATIONSPEED levSpeed , double force   );
   /// <summary>
   /// Sends a command to a given xbot to either land or levitate at a given force (motion is non blocking and signals completion via events).
   /// </summary>
   PMCRTN LevitationCommandEx   (      int             xbotID    , LEVITATEOPTIONS levMode, int stereotypeID, ushort cmdLabel, LEVITATIONSPEED levSpeed, double timeoutSecs, double liftForceN = 0, double pressForceN = 0, double settleDelaySecs = 0);
   /// <summary>
   /// Gets the current status of an ongoing levitation command, can be used to poll levitation completion.
   /// </summary>
   /// <returns>Returns PMCRTNs NO_COMMAND, BUSY and STOPPED_WITH_ERROR, or  ExtendedMotionStatus ALLOK.
   /// MotionStatus field in ExtendedMotionStatusRtn is only valid as ALLOK.<returns>
   ExtendedMotionStatusRtn GetLevitationStatusEx(      int        xbotID       );
   /// <summary>
   /// Enab les or disable the motor on a given xbot.
   /// </summary>
   PMCRTN MobilityControl       (      int             xbotID, MOBILITYOPTIONS mobilityMode, LEVITATIONSPEED speed = LEVITATIONSPEED.APPROX_400MS);

   /// <summary>
   /// Commands a motion in SI units, takes the starting position of the mover, and moves it in a straight path to a given target,
   /// at the given speed, and excludes the pick up and delivery point.
   /// </summary>
   MotionRtn             LinearMotionSI        (
                        UInt16        cmdLabel             ,
                        int          xbotID               ,
                        POSITIONMODE positionMode         ,
                        LINEARPATHTYPE     pathType       ,
                        double       targetXmeters        ,
                        double       targetYmeters        ,
                        double       finalSpeedMetersPs   ,
                        double       maxSpeedMetersPs     ,
                        double       maxAccelerationMetersPs2,
                        double       cornerRadius = 0);
   /// <summary>
   /// Commands a coordinated x,y, and rz motion in SI units, takes the starting position of the mover, and moves it to a specified stop position
   /// at the given speed.
   /// </summary>
   MotionRtn             XYRzMotionSI        (
                        UInt16        cmdLabel             ,
                        int          xbotID               ,
                        POSITIONMODE positionMode         ,
                        double       targetXmeters        ,
                        double       targetYmeters        ,
                        double       targetRzRadians      ,
                        double       maxXYSpeedMetersPs   ,
                        double       maxXYAccelerationMetersPs2,
                        double       maxRzSpeedRadiansPs  ,
                        double       maxRzAccelerationRadiansPs2);
   /// <summary>
   /// Labels here are UInt32, while LinearMotionSI and most other motion calls take UInt16 and the
   /// rotary calls take int. A label of 70000 fits here, but an unchecked cast to UInt16 for
   /// another call wraps it to 70000 − 65536 = 4464.
   /// </summary>
   MotionRtn             LinearSingleAxisMotionSI(
                        UInt32       cmdLabel             ,
                        int          xbotID               ,
                        POSITIONMODE positionMode         ,
                        AXISNAMES          axis           ,
                        double       targetPos            ,
                        double       finalSpeed           ,
                        double       maxSpeed             ,
                        double       maxAcceleration      ,
                        bool         hasPriority = false  );
   /// <summary>
   /// Has exactly the same parameter list as LinearSingleAxisMotionSI, including the hasPriority
   /// default of false, so callers choose between the two by name alone. Both return the code and
   /// travel time in MotionRtn.
   /// </summary>
   MotionRtn             LinearSingleAxisMotionCompensatedSI(
                        UInt32       cmdLabel             ,
                        int          xbotID               ,
                        POSITIONMODE positionMode         ,
                        AXISNAMES          axis           ,
                        double       targetPos            ,
                        double       finalSpeed           ,
                        double       maxSpeed             ,
                        double       maxAcceleration      ,
                        bool         hasPriority = false  );

   /// <summary>
   /// Linearly moves one axis while simultaneously and independently monitoring a second axis. The motion completes when the control-error threshold is exceeded.
   /// </summary>
   /// <returns>Returns the dynamic PMCRTN and the kinematic travel time.</returns>
   MotionRtn             MoveUntilControlError(
                        UInt32       cmdLabel             ,
                        int          xbotID               ,
                        POSITIONMODE positionMode         ,
                        AXISNAMES    axis                 ,
                        double       targetPos            ,
                        double       maxSpeed             ,
                        double       maxAcceleration      ,
                        AXISNAMES    ctrlErrAxis          ,
                        double       ctrlErrThreshold     );


   /// <summary>
   /// Commands an arc motion  given a centre of rotation. the target coordinates shoudl be related to the arc radius and angle to avoid unwanted translation at the end of the motion
   /// </summary>
   MotionRtn             ArcMotionMetersRadians(
                        UInt16       cmdLabel             ,
                        int          xbotID               ,
                        ARCMODE      arcMode                 ,
                        ARCTYPE      arcType                 ,
                        ARCDIRECTION arcDir                  ,
                        POSITIONMODE positionMode            ,
                        double       XMeters                 ,
                        double       YMeters                 ,
                        double       finalSpeedMetersPs      ,
                        double       maxSpeedMetersPs        ,
                        double       maxAccelerationMetersPs2 ,
                        double       radiusMeters            ,
                        double       angleRadians            );
   /// <summary>
   /// Moves a group of xbots to a target position or positions.
   /// </summary>
   MotionRtn             SyncMotionSI          (
                        int          xbotCount            ,
                        int[]        xbotIDs              ,
                        double[]     targetsXMeters       ,
                        double[]     targetsYMeters       ,
                        double[]     finalSpeedsMetersPs  ,
                        double[]     maxSpeedsMetersPs    ,
                        double[]     maxAccelerationMetersPs2);
   /// <summary>
   /// Moves one or more Xbots to  a  position or positions based on a provided mode parameter
   /// </summary>
   PMCRTN AsyncMotionSI(
                        int          xbotCount            ,
                        ASYNCOPTIONS mode            ,
                        int[]        xbotIDs              ,
                        double[]     targetsXMeters       ,
                        double[]     targetsYMeters);

   /// <summary>
   /// Moves 1, or more Xbots to a destination, providing Real time collision detection and prevention, this command has overlap prevention
   /// property embedded which can be over written by setting isOverhangAllowed = True.
   /// </summary>
   /// <returns>Returns a PMCRTN.<returns>
   PMCRTN AutoDrivingMotionSI(
                           int          xbotCount            ,
                           ASYNCOPTIONS mode            ,
                           int[]        xbotIDs              ,
                           double[]     targetsXMeters       ,
                           double[]     targetsYMeters       ,
                           bool         isOverhangAllowed = false );

   /// <summary>
   /// Auto-drives motion of many xbots with a specified maximum speed and acceleration. This command has overlap protection enabled
   /// by default, the isOverhangAllowed parameter can be used to disable.
   /// </summary>
   /// <returns>PMCRTN code. PMCRTN.ALLOK on success. OUTOFTRACK might be returned if initial or final position is out of track boundary.<returns>
   PMCRTN AutoDrivingMotionSIWithSpeed(
                        int          xbotCount            ,
                        ASYNCOPTIONS mode            ,
                        double       maxSpeed             ,
                        double       maxAccel             ,
                        int[]        xbotIDs              ,
                        double[]     targetsXMeters       ,
                        double[]     targetsYMeters       ,
                        int          zoneID = 0,
                        bool         isOverhangAllowed = false );


   /// <summary>
   /// Takes only an option and an ID. The returned MotionMacroStatus carries the macro ID, a state
   /// as a plain int and a stored-command count, and it is the only view of a macro's contents
   /// offered here.
   /// </summary>
   MotionMacroReturn EditMotionMacro(
                        MOTIONMACROOPTIONS motionMacroOption,
                        int               motionMacroID
                        );

   /// <summary>
   /// Refers to the macro by the same motionMacroID used with EditMotionMacro and applies it to one
   /// xbot. It returns a bare PMCRTN with no travel time, unlike the calls that return MotionRtn.
   /// </summary>
   PMCRTN RunMotionMacro(
                        UInt16        cmdLabel             ,
                        int           motionMacroID         ,
                        int           xbotID               );

   /// <summary>
   /// Drives the four short axes z, rx, ry and rz with one speed per axis and no acceleration
   /// limits. positionMode decides whether the targets are absolute or relative.
   /// </summary>
   MotionRtn             ShortAxesMotionSI(
                        UInt16        cmdLabel             ,
                        int          xbotID               ,
                        POSITIONMODE positionMode         ,
                        double       targetZmeters        ,
                        double       targetRXrads         ,
                        double       targetRYrads         ,
                        double       targetRZrads         ,
                        double       speedZmetersPs       ,
                        double       speedRXradsPs        ,
                        double       speedRYradsPs        ,
                        double       speedRZradsPs        );

   /// <summary>
   /// Inserts a SHORTAXESCENTERMODE and a centre point in X and Y after positionMode. The remaining
   /// targets and speeds keep the same order as the previous overload.
   /// </summary>
   MotionRtn             ShortAxesMotionSI(
                        UInt16        cmdLabel             ,
                        int          xbotID               ,
                        POSITIONMODE positionMode         ,
                        SHORTAXESCENTERMODE centerMode    ,
                        double       centerX              ,
                        double       centerY              ,
                        double       targetZmeters        ,
                        double       targetRXrads         ,
                        double       targetRYrads         ,
                        double       targetRZrads         ,
                        double       speedZmetersPs       ,
                        double       speedRXradsPs        ,
                        double       speedRYradsPs        ,
                        double       speedRZradsPs        );

   /// <summary>
   /// Sets all six axes in one call with no speed or acceleration arguments and no position mode,
   /// unlike the single-axis and short-axis calls.
   /// </summary>
   MotionRtn             SixDofMotionSI(
                        UInt16        cmdLabel             ,
                        int          xbotID               ,
                        double       targetXmeters        ,
                        double       targetYmeters        ,
                        double       targetZmeters        ,
                        double       targetRXrads         ,
                        double       targetRYrads         ,
                        double       targetRZrads         );


   /// <summary>
   /// Appends limits after the six targets. Planar motion gets both a speed and an acceleration,
   /// while z, rx, ry and rz each get only a speed.
   /// </summary>
   MotionRtn             SixDofMotionSI(
                        UInt16        cmdLabel             ,
                        int          xbotID               ,
                        double       targetXmeters        ,
                        double       targetYmeters        ,
                        double       targetZmeters        ,
                        double       targetRXrads         ,
                        double       targetRYrads         ,
                        double       targetRZrads         ,
                        double       xyMaxSpeed           ,
                        double       xyMaxAccel           ,
                        double       zMaxSpeed            ,
                        double       rxMaxSpeed           ,
                        double       ryMaxSpeed           ,
                        double       rzMaxSpeed           );

   /// <summary>
   /// Takes only an xbot ID and returns a bare code. Queued motions are inspected and managed
   /// through MotionBufferControl.
   /// </summary>
   PMCRTN                StopMotion            (
                        int          xbotID               );
   /// <summary>
   /// Each MOTIONBUFFEROPTIONS value acts on one xbot's buffer. The returned MotionBufferStatus
   /// reports the blocked flag, the buffered count, and the first and last labels still queued.
   /// </summary>
   MotionBufferReturn    MotionBufferControl   (
                        int          xbotID               ,
                        MOTIONBUFFEROPTIONS bufferOption
                        );
   /// <summary>
   /// xbotCount is passed apart from xbotIDs, so nothing in the signature ties the count to the
   /// array length. Callers must keep the two consistent themselves.
   /// </summary>
   GroupCtrlReturn       GroupControl          (
                        GROUPOPTIONS groupOption          ,
                        int          groupID              ,
                        int          xbotCount            ,
                        int[]        xbotIDs              );
   /// <summary>
   /// Same as the previous overload, with a GROUPBONDOPTIONS argument inserted before the count.
   /// </summary>
   GroupCtrlReturn       GroupControl          (
                        GROUPOPTIONS groupOption          ,
                        int          groupID              ,
                        GROUPBONDOPTIONS  bondOption          ,
                        int          xbotCount            ,
                        int[]        xbotIDs              );
   /// <summary>
   /// Bonds or unbonds a group that already exists, identified by groupID alone. Its members are
   /// not passed again.
   /// </summary>
   PMCRTN                BondXbotGroup         (
                        int          groupID              ,
                        bool         isBond               ,
                        GROUPBONDOPTIONS bondoptions
                        );
   GroupCtrlReturn       GetGroupStatus        (
                        int          groupID              );
   /// <summary>
   /// CreateXbotGroup, DeleteXbotGroup and BlockXbotGroup return only a code. They use the same
   /// groupID key as GroupControl and GetGroupStatus, so a group created here can be queried there.
   /// </summary>
   PMCRTN                CreateXbotGroup       (
                        int          groupID              ,
                        int          xbotCount            ,
                        int[]        xbotIDs              );
   PMCRTN                DeleteXbotGroup       (
                        int          groupID              );
   PMCRTN                BlockXbotGroup        (
                        int          groupID              ,
                        bool         isBlock              );
   /// <summary>
   /// Returns the IDs in an XBotIDs record, the same record type that GetAllAccidentXbots returns.
   /// </summary>
   XBotIDs               GetXBotIDS            (            );

   /// <summary>
   /// Pairs xbotIDs with trajectoryIDs as two arrays plus one separate count, all under a single
   /// UInt16 label.
   /// </summary>
   PMCRTN                TrajectoryActivation  (
                        UInt16        cmdLabel             ,
                        int          xbotCount            ,
                        int[]        xbotIDs              ,
                        int[]        trajectoryIDs        );
   /// <summary>
   /// The trigger kind and its parameters travel as a TRIGGERSOURCE plus a WaitUntilTriggerParams
   /// record, labelled with a UInt16 like the planar motion calls.
   /// </summary>
   PMCRTN                WaitUntil             (
                        UInt16        cmdLabel             ,
                        int          xbotID               ,
                        TRIGGERSOURCE     triggerSource        ,
                        WaitUntilTriggerParams triggerParameters
                                                );
   PMCRTN                WriteXBotPayloadSettings(
                        int          xbotID               ,
                        XBotPayloadSettings payload  );

   /// <summary>
   /// Writes one settings record per xbot. As with groups, xbotCount travels separately from both
   /// arrays.
   /// </summary>
   PMCRTN                WriteXBotPayloadSettingsMultiple(
                        int          xbotCount            ,
                        int[]        xbotIDs              ,
                        XBotPayloadSettings[]    payloadSettings);



   /// <summary>
   /// Wraps the settings and the code in PayloadRtn. Because ALLOK is 0, a default-initialised
   /// PayloadRtn reads as success with default settings.
   /// </summary>
   PayloadRtn              ReadXBotPayloadSettings(
                        int          xbotID              );
   /// <summary>
   /// Write property data, such as mover weight, height and dimensions.
   /// </summary>
   PMCRTN                   SetMoverProperties(
                            int propertyCount,
                            MoverProperty[] moverProperties);
   /// <summary>
   /// Get mover property data, such as mover weight, height and dimensions.
   /// </summary>
   /// <returns>MoverPropertyReturn</returns>
   [Obsolete("This command is no longer supported, it may not function as intended.")]
   MoverPropertyReturn      GetMoverProperties(
                            int moverID,
                            int startingPropertyID = 0);
   /// <summary>
   /// Edits what xbots are considered to be planet xbots, XBots contained within the list of planets will
   /// ignore all incoming SI motion commands, but will still receive primitive commands.
   /// </summary>
   PMCRTN EditPlanetXbots       (
                               int sunXbotID,
                            int planetXbotCount,
                            int[] planetXbotIDs,
                            PLANETOPTIONS action);
   /// <summary>
   /// Instructs the system to start a weighing process on the XBot. Results shoudl not be read before specified weighing time below expires.
   /// </summary>
   /// <returns>A weighing return, detailing the weight the data is available from.</returns>
   [Obsolete("Weighing without a specified time is a deprecated feature, please specify weighing time.")]
   PayloadWeighingReturn    PayloadWeighingKg(
                            int xbotID);

   /// <summary>
   /// Weighing overload that is not marked obsolete. durationSecs sets the weighing time, and the
   /// weight comes back as a float next to the code.
   /// </summary>
   PayloadWeighingReturn    PayloadWeighingKg(
                            int xbotID, double durationSecs);

   /// <summary>
   /// Tares the Xbot (Sets weight returned by non-activating weighing commands to zero), subject to five minutes of 'no weighing' being run  perior to taring.
   /// </summary>
   PMCRTN                    TareMover(
                            int xbotID);
   /// <summary>
   /// Instructs the system to start a weighing process on the XBot (non blocking, signals completion via events).
   /// </summary>
   PMCRTN StartXbotWeighing(int xbotID, float wTime);

   /// <summary>
   /// Useful for getting the XBots weight once the weighing time has elapsed (see StartXbotWeighing and WeighingCompleteEvent).
   /// </summary>
   PayloadWeighingReturn GetXbotWeighing(int xbotID);

   /// <summary>
   /// Pauses or Resumes a motion a Xbot is currently running.
   /// </summary>
   PMCRTN MotionInterruptCommand(int xbotID, MOTIONINTERRUPTOPTIONS motionInterruptOption);

   /// <summary>
   /// Configures CAM slave motion Xbots, for single Slave mover, slaveXbotID can be set to any non zero value otherwise use the  same input for XBotCount
   /// </summary>
   PMCRTN CamControlCommand (
                            ushort cmdLabel,
                            CAMOPTIONS camCmdAction,
                            int slaveXbotID,
                            int axisCount,
                            CamAxisDataClass[] camAxisData
                            );

   /// <summary>
   /// CAM data setup with additional options
   /// </summary>

   PMCRTN CamControlAdvancedCommand (
                            ushort cmdLabel,
                            CAMOPTIONS  camCmdAction,
                            int   slaveXbotID,
                            int   axisCount,
                            CamAxisDataClassExtended[]  camAxisData
                            );


    /// <summary>
    /// Instructs an xbot to go into a force control mode. Xbot will apply a force applied at the center of
    /// the XBot if one of the forces is non-zero. For two dimensional forces the direction of force application will remain
    /// constant relative to the global coordinate system. After In force mode, Any new valid motion command will take
    /// the XBot out of this state.
    /// </summary>
    PMCRTN SetXBotForceMode(
        int                     xbotID,
        FORCEMODEOPTION         forceOption,
        XBotForceSetting        forceInput,
        FORCEMODETYPE           ForceModeType = FORCEMODETYPE.ABSOLUTE,
        bool                    bufferCommand = false);

    /// <summary>
    /// Instructs an xbot to go into a force control mode. Xbot will apply a force applied at the center of
    /// the XBot if one of the forces is non-zero. For two dimensional forces the direction of force application will remain
    /// constant relative to the global coordinate system. After In force mode, Any new valid motion command will take
    /// the XBot out of this state.
    /// </summary>
    PMCRTN SetXBotForceMode(
        int                     xbotID,
        ForceModeAxes           forceModeAxes,
        XBotForceSetting        forceInput,
        FORCEMODETYPE           ForceModeType = FORCEMODETYPE.ABSOLUTE,
        bool                    bufferCommand = false);
    /// <summary>
    /// Releases a force comitted with the SetXbotForceMode command, the XBot will be in position control after this command has been issued.
    /// </summary>
   PMCRTN ReleaseXBotForceMode(int xbotID);

    /// <summary>
    /// If the design file being used does not accurately describe a type of mover in use, define stereotype can be used to describe common limits across XBots of this type, In the future assigning xbots to run on a stereotype, can result in suboptimal motion.
    /// </summary>
    [Obsolete("MOVERTYPE enum is obsolete, please use XBOTTYPE instead.")]
    PMCRTN            DefineMoverStereotype(           MOVERTYPE           moverType,           int              stereotypeID,           MoverStereotypeData              stereotypeData);

    /// <summary>
    /// If the design file being used does not accurately describe a type of mover in use, define stereotype can be used to describe common limits across XBots of this type, In the future assigning xbots to run on a stereotype, can result in suboptimal motion.
    /// </summary>
    PMCRTN            DefineMoverStereotype(           XBOTTYPE            moverType,           int              stereotypeID,           MoverStereotypeData              stereotypeData);

    /// <summary>
    /// Read the stereotype definition (XBot limits) stored in PMC.
    /// </summary>
    [Obsolete("MOVERTYPE enum is obsolete, please use XBOTTYPE instead.")]
    MoverStereotypeDefinitionReturn                ReadMoverStereotypeDefinition(
                            MOVERTYPE moverType,
                            int stereotypeID);

    /// <summary>
    /// Read the stereotype definition (XBot limits) stored in PMC.
    /// </summary>
    MoverStereotypeDefinitionReturn                ReadMoverStereotypeDefinition(
                            XBOTTYPE moverType,
                            int stereotypeID);

    /// <summary>
    /// Assigns a Stereotype to a single mover overwriting the boundaries provided.
    /// </summary>
    PMCRTN            AssignStereotypeToMover(
                            int moverID,
                            int stereotypeID,
                            ASSIGNSTEREOTYPEOPTION option = ASSIGNSTEREOTYPEOPTION.IMMEDIATE
    );

    /// <summary>
    /// A boundary is always addressed by both XBOTTYPE and stereotypeID, and the same pair is used
    /// to delete and read boundaries.
    /// </summary>
    PMCRTN AddStereotypeBoundary(
                            XBOTTYPE moverType,
                            int stereotypeID,
                            StereotypeBoundaryData boundaryData);

    /// <summary>
    /// Removes every boundary of the stereotype at once. This interface offers no way to delete a
    /// single boundary.
    /// </summary>
    PMCRTN DeleteStereotypeBoundaries(
                            XBOTTYPE moverType,
                            int stereotypeID);
    /// <summary>
    /// The result carries NumberOfBoundaries and a boundary array that occupies exactly two slots
    /// in marshalled form.
    /// </summary>
    MoverStereotypeBoundaryReturn ReadStereotypeBoundaries(
                            XBOTTYPE moverType,
                            int stereotypeID);

/// <summary>
/// A single entry point for zone changes. ALZONEOPERATION picks the operation, and zoneDefinition
/// carries the zone's definition record.
/// </summary>
PMCRTN AutoLoadingZoneControl(
                                ALZONEOPERATION zoneOp,
                                int zoneID,
                                AutoLoadZoneDefinition zoneDefinition);

   /// <summary>
   /// nextXbotID and nextXbotOrientation default to 0, the same defaults SetAutoLoadingZoneEmpty
   /// uses.
   /// </summary>
   PMCRTN AutoLoadingZoneActivate(int zoneID, int nextXbotID = 0, int nextXbotOrientation = 0);
   /// <summary>
   /// Takes the xbot and the ID of the zone used to unload it.
   /// </summary>
   PMCRTN AutoUnloadXBot(int xbotID, int autoUnloadZoneID );
   PMCRTN SetAutoLoadingZoneEmpty(int autoLoadingZoneID, int nextXbotID = 0, int nextXbotOrientation = 0);
    /// <summary>
    /// Reads status by the same zone ID used for activation and emptying.
    /// </summary>
    AutoLoadZoneStatusReturn GetAutoLoadingZoneStatus(int autoLoadingZoneID);

   /// <summary>
   /// Returns the xbots in accident state. Each ID can then be passed to RecoverAccidentXbot.
   /// </summary>
   XBotIDs GetAllAccidentXbots();

   /// <summary>
   /// Defaults to RESUME mode and DEFAULT options, so a call with only an ID asks for a resume.
   /// </summary>
   PMCRTN RecoverAccidentXbot(int xbotID,
                                RECOVERXBOTMODE mode = RECOVERXBOTMODE.RESUME,
                                RECOVERXBOTOPTIONS option = RECOVERXBOTOPTIONS.DEFAULT);
   /// <summary>
   /// Runs a stored G-code program by gCodeID on one xbot under a ushort label.
   /// </summary>
   PMCRTN RunGCode(ushort cmdLabel, int xbotID, int gCodeID);
   /// <summary>
   /// Puts a tracking failure of the given type on one xbot. RemoveFailureXbot then takes only the
   /// xbot ID.
   /// </summary>
   PMCRTN CreateXbotTrackingFailure(int xbotID, TRACKINGFAILURETYPE errType);
   PMCRTN RemoveFailureXbot(int xbotID);

   /// <summary>
   /// cmdLabel is an int here, and positionMode comes last with an ABSOLUTE default, whereas in the
   /// linear calls it follows the xbot ID.
   /// </summary>
   MotionRtn RotaryMotionP2P(int cmdLabel,
                              int xbotID,
                              ROTATIONMODE mode,
                              double targetRz,
                              double targetRzVel,
                              double targetRzAcc,
                              POSITIONMODE positionMode
                              = POSITIONMODE.ABSOLUTE);

   /// <summary>
   /// Takes a final Rz, a speed, an acceleration and a duration in seconds. No position mode is
   /// offered.
   /// </summary>
   MotionRtn RotaryMotionTimedSpin(int cmdLabel,
                                   int xbotID,
                                   double targetFinalRz,
                                   double targetRzVel,
                                   double targetRzAcc,
                                   double timeS);

    /// <summary>
    /// JERKLIMAXIS defines no Y member and no value 2, so only X, Z, Rx, Ry and Rz can be limited
    /// through this enum.
    /// </summary>
    PMCRTN SetJerkLimit(
       int xbotID,
       JERKLIMAXIS axis,
       double jerkLim);

    /// <summary>
    /// Places a virtual xbot, addressed by vXbotID, at a full six-axis SixDOFInfo pose.
    /// </summary>
    PMCRTN SetVirtualXbotPosition(int vXbotID, SixDOFInfo positionSI);

    /// <summary>
    /// X and Y speeds are set together in one call. JOGGING_OFF or JOGGING_ON decides whether
    /// jogging is switched off or on.
    /// </summary>
    PMCRTN LongAxisJoggingControl(int XbotID,
                                double XSpeed,
                                double YSpeed,
                                JOGGINGOPERATION operation);

    /// <summary>
    /// Jogs one SHORTAXIS at a time at a single speed, using the same JOGGINGOPERATION switch.
    /// </summary>
    PMCRTN ShortAxisJoggingControl(int XbotID,
                                SHORTAXIS Axis,
                                double Speed,
                                JOGGINGOPERATION operation);

    /// <summary>
    /// Takes two arrays and no count argument, so the array lengths are all the call has to go on.
    /// </summary>
    PMCRTN LoadPartsToXbots(
                                int[] xbotIDs,
                                int[] partIDs);

    /// <summary>
    /// The noise definitions come as an array with no separate count. NOISEOPERATION switches noise
    /// on or off, and INJECTNOISEMODE selects the mode.
    /// </summary>
    PMCRTN InjectNoiseToXbot(
                                int xbotID,
                                NOISEOPERATION operation,
                                NoiseDefinition[] noiseDefinitions,
                                INJECTNOISEMODE mode);

    /// <summary>
    /// Uses NoiseWithDelayDefinition, which adds delaySec to the five fields of NoiseDefinition.
    /// The other arguments match InjectNoiseToXbot.
    /// </summary>
    PMCRTN InjectNoiseWithDelayToXbot(
                                int xbotID,
                                NOISEOPERATION operation,
                                NoiseWithDelayDefinition[] noiseWithDelayDefinitions,
                                INJECTNOISEMODE mode);

    /// <summary>
    /// ZoneID defaults to 0 when omitted.
    /// </summary>
    PMCRTN AutoScanXID(
                                int ZoneID = 0);
    /// <summary>
    /// Takes an xbot and an XBOTORIENTATION, the same pair ManualXIDScan takes.
    /// </summary>
    GetXIDScanLocationRtn GetXIDScanLocation(
                                int xbotID,
                                XBOTORIENTATION orientation);

    PMCRTN ManualXIDScan(
                                int xbotID,
                                XBOTORIENTATION orientation);

    /// <summary>
    /// Reports scan status for every xbot in one return record.
    /// </summary>
    GetAllXBotScanStatusRtn GetAllXBotScanStatus();
    /// <summary>
    /// Receives the configuration as raw bytes. startStationIdOverride defaults to 0.
    /// </summary>
    PMCRTN                    AmslConfigure(Byte[] configData, int startStationIdOverride = 0);

    /// <summary>
    /// Same inputs as AmslConfigure, but returns an AmslConfigureRtn record instead of a bare code.
    /// </summary>
    AmslConfigureRtn AmslConfigureWithMessage(Byte[] configData, int startStationIdOverride = 0);
    /// <summary>
    /// A single flag: true powers on, false powers off.
    /// </summary>
    PMCRTN AmslPower(bool powerOn);

    /// <summary>
    /// Every argument is optional. With none given, stationID is 0 and all three flags are false.
    /// </summary>
    PMCRTN AmslInitialize(int stationID = 0, bool tryResume = false, bool skipAutodriving = false, bool resetGlobalIdCounter = false);

    AmslInitStateRtn AmslGetInitState();

    /// <summary>
    /// AMSLSTATIONCTRL picks the action. substationID defaults to 0, as in the station queries that
    /// follow, and flag defaults to false.
    /// </summary>
    PMCRTN AmslStationControl(
            AMSLSTATIONCTRL ctrl, 
            int stationID, 
            int substationID = 0, 
            bool flag = false);

    AmslStationStatusRtn AmslGetStationStatus(
            int stationID, 
            int substationID = 0);

    AmslStationReadyRtn AmslClaimStationReady(
            int stationID, 
            int substationID = 0);

    AmslStationXbotIDsRtn AmslGetStationXbotIDs(
            int stationID, 
            int substationID = 0);

    /// <summary>
    /// waitForFreeBay defaults to false. The X and Y offsets in metres and the Rz offset in radians
    /// all default to zero.
    /// </summary>
    PMCRTN AmslSendToNextStation(
            int currStationID,
            int nextStationID,
            int currSubstationID = 0,
            bool waitForFreeBay = false,
            double xOffsetMeters = 0.0,
            double yOffsetMeters = 0.0,
            double rzOffsetRadians = 0.0);

    /// <summary>
    /// Stereotype and part ID setters, and the part ID getter, share the pattern of a required
    /// stationID with an optional substationID defaulting to 0.
    /// </summary>
    PMCRTN AmslSetStationStereotype(
            int stationID, 
            int stereotypeID, 
            int substationID = 0);

    PMCRTN AmslSetStationPartID(
            int stationID, 
            int partID, 
            int substationID = 0);

    AmslPartIDRtn AmslGetStationPartID(
            int stationID, 
            int substationID = 0);

    /// <summary>
    /// Takes no substation ID, unlike the other per-station setters.
    /// </summary>
    PMCRTN AmslSetGlobalID(
            int stationID, 
            int globalID);

    AmslXbotsLoadedRtn AmslAreXbotsLoaded(
            int stationID, 
            int substationID = 0);

    /// <summary>
    /// Starts weighing for a station. AmslGetWeightChange reads its result by the same station and
    /// substation pair.
    /// </summary>
    PMCRTN AmslStartWeighing(
            int stationID, 
            int substationID = 0);

    AmslWeightChangeRtn AmslGetWeightChange(
            int stationID, 
            int substationID = 0);

    PMCRTN AmslRecoverAccidents();

    AmslTotalXbotCountRtn AmslGetTotalXbotCount();

    /// <summary>
    /// The label is UInt32, and speedLevel is a plain int rather than LEVITATIONSPEED. The force
    /// and delay arguments mirror LevitationCommandEx, but here timeoutSecs comes after them
    /// instead of before.
    /// </summary>
    PMCRTN AmslInitStationLevitation(
            UInt32 cmdLabel,
            int stationID,
            int substationID,
            LEVITATEOPTIONS levitateOption,
            int stereotypeID,
            double liftForceN,
            double pressForceN,
            double settleDelaySecs,
            double timeoutSecs,
            int speedLevel);

    AmslAllStationStatusRtn AmslGetAllStationStatus();

    PMCRTN AmslPerfResetThroughput();

    AmslPerfThroughput AmslPerfQueryThroughput();

    /// <summary>
    /// stationID defaults to 0 when omitted.
    /// </summary>
    AmslPerfSamples AmslPerfQueryPerformance(int stationID = 0);

    /// <summary>
    /// Takes only the override argument, so the configuration data comes from what is stored rather
    /// than from the caller.
    /// </summary>
    AmslConfigureRtn AmslConfigureFromStored(int startStationIdOverride = 0);

    /// <summary>
    /// applyNow defaults to true, so a call without it both saves and applies the bytes under
    /// designID.
    /// </summary>
    AmslSaveConfigRtn AmslSaveConfigToPMC(Byte[] configData, int designID = 0, bool applyNow = true);

    /// <summary>
    /// designID defaults to 0 here, in AmslGetConfigInfo and in AmslDeleteConfig.
    /// </summary>
    AmslStoredConfigRtn AmslGetConfigFromPMC(int designID = 0);

    AmslConfigInfoRtn AmslGetConfigInfo(int designID = 0);

    PMCRTN AmslDeleteConfig(int designID = 0);

}


}
