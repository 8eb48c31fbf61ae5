using System;
using System.Collections.Generic;

namespace IXTELIX
{
    /// <summary>
    /// This class contains methods used to control PM App functionality used 
    /// in AMP.
    /// </summary>
    public class PMAppCommands
    {
        #region Private Members
        /// <summary>
        /// This member will hold the PM Controller command object. 
        /// </summary>
        private static readonly PMCCommands _pmcCommands;
        /// <summary>
        /// This member holds a TM4A interface object used by the command functions 
        /// in this class for traveling machine operations.
        /// </summary>
        private static TM4A Tm4a { get { return _pmcCommands.Tm4a; } }
        /// <summary>
        /// This member holds an AM4A interface object used by the command functions 
        /// in this class for application specific operations.
        /// </summary>
        private static AM4A Am4a { get { return _pmcCommands.Am4a; } }
        #endregion

        #region Static Constructor
        /// <summary>
        /// Static constructor that initializes the pm controller command object.
        /// </summary>
        static PMAppCommands()
        {
            _pmcCommands = new PMCCommands(PMCXI.PmcxiStatic,
                                           TM4A.Tm4aStatic,
                                           AM4A.Am4aStatic);
        }
        #endregion

        #region Zone Commands

        /// <summary>
        /// This function will tell the PMC to discover XBOTs in traveling zone.
        /// </summary>
        /// <param name="zoneID">
        /// <para>The ID of the zone to control.</para>
        /// </param>
        /// <returns>
        /// <para>PMCRTN == 0  : Command was successful.</para>
        /// <para>PMCRTN != 0 : Command to PMC was successful but the PMC could not execute.</para> 
        /// <para>PMCRTN == Exception : Command failed due to exception during the call to the PMC.</para>
        /// </returns>
        internal PMCRTN DiscoverXBOTsInZone(int zoneID)
        {
            try
            {
                return ZoneControl(zoneID, ZONEOPERATION.ACTIVATE_ZONE);

            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// This function is used to control the execution of traveling zones. 
        /// </summary>
        /// <param name="zoneID">
        ///     <para>The ID of the zone to control.</para>
        /// </param>
        /// <param name="zoneOp">
        ///     <para>An enumeration of type ZONEOPERATION which defines the zone operation to be 
        ///     performed.
        ///     The possible values are as follows:</para>
        ///     <para>CREATE_ZONE     : This is the initial command that is sent to the PMC to start a zone 
        ///                             command. This command instructs the PMC to begin allocating memory 
        ///                             for any XBOTs that should be controlled by this zone. Also, this 
        ///                             command transfers all of the settings, like the left, right, top, and
        ///                             bottom of the zone, as well as the direction, entrance and exit.</para>
        ///     <para>DELETE_ZONE     : This command is sent to the PMC to remove a zone.</para>
        ///     <para>ACTIVATE_ZONE   : This command will tell the PMC to discover XBOTs entering the zone.
        ///                             This command must be send after a CREATE_ZONE command to create the 
        ///                             zone and before a SEND_XBOT_TO_ZONE command is issued to send an 
        ///                             XBOT to this zone.</para>
        ///     <para>DEACTIVATE_ZONE : This command will tell the PMC to stop discovering new XBOTs entering 
        ///                             the zone.</para>
        ///     <para>SET_ZONE_EMPTY  : This command is sent to the PMC to tell it that the zone 
        ///                             exit is empty and the PMC can tell the last XBOT in traveling machine
        ///                             zone to exit.</para>
        /// </param>
        /// <returns>
        /// <para>PMCRTN == 0  : Command was successful.</para>
        /// <para>PMCRTN != 0 : Command to PMC was successful but the PMC could not execute.</para> 
        /// <para>PMCRTN == Exception : Command failed due to exception during the call to the PMC.</para>
        /// </returns>
        internal PMCRTN ZoneControl(int zoneID,
                                  ZONEOPERATION zoneOp)
        {
            try
            {
                return (PMCRTN)Tm4a.ZoneControl(zoneID, (int)zoneOp);
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// This function will ask the PMC to return information about the status of a traveling 
        /// zone. 
        /// </summary>
        /// <param name="zoneID">The ID of the zone that the zone status is requested for.</param>
        /// <returns>
        /// <para>A structure holding the status of the specified TM Zone. This structure 
        /// has the following members:</para>
        /// <para>PmcRtn    : The result of the call to the PMC.</para>
        /// <para>XBotCount : Variable holds the number of XBOTs in a zone.</para>
        /// <para>XBotIDs[] : Array holds the IDs of the XBOTs that are currently controlled by the TM Zone.</para>
        /// <para>ZoneState : State of the zone.</para>
        /// </returns>
        internal ZoneStatusReturn GetZoneStatus(int zoneID)
        {
            ZoneStatusReturn rtn = new ZoneStatusReturn();

            try
            {
                TM4AZoneStatus stat;

                rtn.PmcRtn = (PMCRTN)(Tm4a.GetZoneStatus(zoneID, out stat));

                if (rtn.PmcRtn == PMCRTN.ALLOK)
                {
                    rtn.XBotCount = stat.xNum;
                    rtn.ZoneState = (ZONESTATE)(stat.state);

                    rtn.XBotIDs = new int[stat.xNum];

                    for (int i = 0; i < stat.xNum; i++)
                    {
                        rtn.XBotIDs[i] = stat.xbotID[i];
                    }
                }
                else
                {
                    rtn.XBotCount = -1;
                    rtn.XBotIDs = new int[0];
                    rtn.ZoneState = ZONESTATE.UNKNOWN;
                }

                return rtn;
            }
            catch (Exception)
            {
                rtn.PmcRtn = PMCRTN.EXCEPTION;
                rtn.XBotCount = -1;
                rtn.XBotIDs = new int[0];
                rtn.ZoneState = ZONESTATE.UNKNOWN;
                return rtn;
            }
        }

        /// <summary>
        /// This function will tell the PMC to control fenses for the zone.
        /// </summary>
        /// <param name="zoneID">
        ///     <para>The ID of the zone to control.</para>
        /// </param>
        /// <param name="fenceOp">
        ///     <para>An enumeration of type FENCEOPERATION which defines the zone fence operation to be 
        ///     performed.
        ///     The possible values are as follows:</para>
        ///     <para>OPEN  : This command opens the zone fence to allow XBOTs 
        ///                   to exit the zone. This command is used to let an XBOT to exit the 
        ///                   a zone.</para>
        ///     <para>CLOSE : This command will close the exit fence to stop XBOTs from moving off the 
        ///                   zone</para>
        /// </param>
        /// <returns>
        /// <para>PMCRTN == 0  : Command was successful.</para>
        /// <para>PMCRTN != 0 : Command to PMC was successful but the PMC could not execute.</para> 
        /// <para>PMCRTN == Exception : Command failed due to exception during the call to the PMC.</para>
        /// </returns>
        internal PMCRTN ZoneFenceControl(int zoneID,
                                      FENCEOPERATION fenceOp)
        {
            try
            {
                return (PMCRTN)(Tm4a.ZoneFenceControl(zoneID, (int)fenceOp));
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }
        #endregion

        #region Queue Commands
        /// <summary>
        /// This function is used to command the PMC to perform an action to a dynamic array.
        /// </summary>
        /// <param name="queueOp">
        /// <para>An enumeration of type QUEUEOPERATION that defines the dynamic array command 
        /// to be performed. The possible values are as follows:</para>
        /// <para>CREATE_QUEUE : 
        /// This command will create a dynamic array and configure it 
        /// for a specified behavior.</para>
        /// <para>DELETE_QUEUE : 
        /// This command is used to delete a previously created queue.</para>  
        /// </param>
        /// <param name="queueID">
        /// The ID of the queue that this command should affect. 
        /// </param>
        /// <param name="queueDefinition">
        /// <para>A QueueDefinition object that defines the behavior of the dynamic array.</para>
        /// <para>The QueueDefinition class has the following members:</para>
        /// <para>AreaLeftXm:        : A double that defines the X coordinate of the left side of 
        ///                            the circulation area</para>
        /// <para>AreaRightXm:       : A double that defines the X coordinate of the right side of 
        ///                            the circulation area</para>
        /// <para>AreaTopYm:         : A double that defines the Y coordinate of the top of the 
        ///                            circulation area</para>
        /// <para>AreaBottomYm:      : A double that defines the Y coordinate of the bottom of the circulation 
        ///                            area</para>
        /// <para>EntryLocation:     : The PM6C switch/inductor location that XBOTs will enter this dynamic array.</para>
        /// <para>ExitLocation:      : The PM6C switch/inductor location of which an XBOT will appear 
        ///                            at the exit.</para>
        /// <para>MaxAccelInQueue:   : A double that defines the maximum acceleration an XBOT will try to 
        ///                            run the dynamic array when circulating. This operation will be 
        ///                            performed by all the XBOTs that get queued by this dynamic array.</para>
        /// <para>MaxSpeedInQueue:   : A double that defines the maximum speed an XBOT will try to run 
        ///                            the dynamic array when circulating. This operation will be 
        ///                            performed by all the XBOTs that get queued by this dynamic array.</para>
        /// <para>MaxXbotXSizem:     : A double value containing the maximum X dimension of the largest XBOT
        ///                            that will be travesing through this queue.</para>
        /// <para>MaxXbotYSizem:     : A double value containing the maximum Y dimension of the largest XBOT.</para>
        /// </param>
        /// <returns>
        /// PMCRTN : An enumeration value signifying the reason for command success/failure, 
        /// else where.
        /// </returns>
        internal PMCRTN QueueControl(QUEUEOPERATION queueOp,
                                 int queueID,
                                 QueueDefinition queueDefinition)
        {

            try
            {
                AM4AQueueBufferCtrl queueDef = new AM4AQueueBufferCtrl();

                if (queueOp == QUEUEOPERATION.CREATE_QUEUE)
                {
                    queueDef.bl.x = queueDefinition.AreaLeftXm;
                    queueDef.bl.y = queueDefinition.AreaBottomYm;
                    queueDef.tr.x = queueDefinition.AreaRightXm;
                    queueDef.tr.y = queueDefinition.AreaTopYm;
                    queueDef.macc = (float)queueDefinition.MaxAccelInQueue;
                    queueDef.mvel = (float)queueDefinition.MaxSpeedInQueue;
                    queueDef.maxSizeX = (float)queueDefinition.MaxXbotXSizem;
                    queueDef.maxSizeY = (float)queueDefinition.MaxXbotYSizem;
                    queueDef.qentry = (int)queueDefinition.EntryLocation;
                    queueDef.qexit = (int)queueDefinition.ExitLocation;
                }

                return (PMCRTN)(Am4a.QueueBufferControl((int)queueOp, queueID, queueDef));
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// This function will command the queue to get an XBOT from the incoming
        /// queue and place it in the outgoing queue.
        /// </summary>
        /// <param name="xbotID">
        /// The ID of the XBOT that should be removed from the incoming queue and 
        /// put in the outgoing queue.
        /// </param>
        /// <param name="queueID">
        /// The ID of the queue that the XBOT should be removed from.
        /// </param>
        /// <returns>
        /// PMCRTN : An enumeration value signifying the reason for command success/failure, 
        /// else where.
        /// </returns>
        internal PMCRTN GiveXBotToQueue(int xbotID,
                                    int queueID)
        {
            try
            {
                return (PMCRTN)(Am4a.SendXbotToQueue(xbotID, queueID));
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }
        /// <summary>
        /// This function will command the queue to release the XBOT at the exit.
        /// </summary>
        /// <param name="queueID">
        ///    The ID of the queue that the XBOT should be removed from.
        /// </param>
        /// <returns>
        /// PMCRTN : An enumeration value signifying the reason for command success/failure, 
        /// else where.
        /// </returns>
        internal PMCRTN SetQueueExitEmpty(int queueID)
        {
            try
            {
                return (PMCRTN)(Am4a.ReleaseQueueExit(queueID));
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// This function will ask the PMC to return information about the status of a 
        /// YBOT staging queue.
        /// </summary>
        /// <param name="queueID">
        /// The ID of the dynamic array that the queue status is requested for.
        /// </param>
        /// <returns>
        /// <para>A structure holding the result of the call to the PMC and the status of the 
        /// specified queue. The queue status has the following members:</para>
        /// <para>EntryReadyToReceiveXBot: : A boolean value that is true if the queue has removed or is in 
        ///                                  the process of removing an XBOT from the queue entry and false 
        ///                                  if the queue is currently serving an XBOT and is 
        ///                                  not ready for another one.</para>
        /// <para>XBotAvailableAtExit      : A boolean value that is true if the queue is holding an 
        ///                                  XBOT at the exit and false if the exit is empty.</para>
        /// <para>XBotIDAtExit             : An int containing the XBOT ID of the XBOT at the exit.</para>
        /// <para>QueueEntryXposm          : A double containing the X position of the queue entry location.</para>
        /// <para>QueueEntryYposm          : A double containing the Y position of the queue entry location.</para>
        /// </returns>
        internal QueueStatusReturn GetQueueStatus(Int32 queueID)
        {
            try
            {
                QueueStatusReturn retVal = new QueueStatusReturn();

                AM4AQueueStatus queueStatus;

                retVal.PmcRtn = (PMCRTN)(Am4a.GetQueueStatus(queueID, out queueStatus));

                retVal.queueStatus = new QueueStatus();

                if (retVal.PmcRtn == PMCRTN.ALLOK)
                {
                    if (queueStatus.inSta == 1)
                    {
                        retVal.queueStatus.EntryReadyToReceiveXBot = true;
                    }
                    else
                    {
                        retVal.queueStatus.EntryReadyToReceiveXBot = false;
                    }

                    if (queueStatus.outSta == 1)
                    {
                        retVal.queueStatus.XBotAvailableAtExit = true;
                    }
                    else
                    {
                        retVal.queueStatus.XBotAvailableAtExit = false;
                    }

                    retVal.queueStatus.XBotIDAtExit = queueStatus.xbotID;
                    retVal.queueStatus.QueueEntryXposm = queueStatus.EntryX;
                    retVal.queueStatus.QueueEntryYposm = queueStatus.EntryY;
                }

                return retVal;
            }
            catch (Exception)
            {
                QueueStatusReturn retVal = new QueueStatusReturn();
                retVal.PmcRtn = PMCRTN.EXCEPTION;
                retVal.queueStatus = new QueueStatus();
                return retVal;
            }
        }
        /// <summary>
        /// This function will ask the PMC to return information about the status of a 
        /// YBOT staging queue.
        /// </summary>
        /// <param name="queueID">
        /// The ID of the dynamic array that the queue staging information is requested 
        /// for.
        /// </param>
        /// <returns>
        /// A structure holding the result of the call to the PMC, the number of XBOTs currently 
        /// in the queue and the IDs of the queued XBOTs in their entry order.
        /// </returns>
        internal QueueInfoReturn GetQueueInfo(Int32 queueID)
        {
            try
            {
                QueueInfoReturn retValue = new QueueInfoReturn();

                AM4AQueueInfo queueInfo;

                retValue.PmcRtn = (PMCRTN)(Am4a.GetQueueInfo(queueID, out queueInfo));

                retValue.queueInfo = new QueueInfo();

                if (retValue.PmcRtn == PMCRTN.ALLOK)
                {
                    if (queueInfo.inSta == 1)
                    {
                        retValue.queueInfo.EntryReadyToReceiveXBot = true;
                    }
                    else
                    {
                        retValue.queueInfo.EntryReadyToReceiveXBot = false;
                    }
                    if (queueInfo.outSta == 1)
                    {
                        retValue.queueInfo.XBotAvailableAtExit = true;
                    }
                    else
                    {
                        retValue.queueInfo.XBotAvailableAtExit = false;
                    }

                    retValue.queueInfo.XBotCount = queueInfo.nXbots;

                    if (retValue.queueInfo.XBotCount > 0)
                    {
                        try
                        {
                            retValue.queueInfo.QueuedXBotsIDs = new Int32[retValue.queueInfo.XBotCount];

                            for (int i = 0; i < retValue.queueInfo.XBotCount; i++)
                            {
                                retValue.queueInfo.QueuedXBotsIDs[i] = queueInfo.xbotID[i];
                            }
                        }
                        catch
                        {
                            retValue.queueInfo.QueuedXBotsIDs = new Int32[0];
                            retValue.PmcRtn = PMCRTN.EXCEPTION;
                        }
                    }
                    else
                    {
                        retValue.queueInfo.QueuedXBotsIDs = new Int32[0];
                    }
                }

                return retValue;
            }
            catch (Exception)
            {
                return new QueueInfoReturn { PmcRtn = PMCRTN.EXCEPTION };
            }
        }
        #endregion

        #region AutoLoadZone Commands
        /// <summary>
        /// This function is used to control the execution of autoload zones. 
        /// </summary>
        /// <param name="zoneOp">
        ///     <para>An enumeration of type ALZONEOPERATION which defines the zone operation to be 
        ///     performed.
        ///     The possible values are as follows:</para>
        ///     <para>CREATE_AUTOLOAD_ZONE     : This is the initial command that is sent to the PMC to start a zone 
        ///                                      command. This command instructs the PMC to begin allocating memory 
        ///                                      for any XBOTs that should be controlled by this zone. Also, this 
        ///                                      command transfers all of the zone settings like ZoneType, Boundry,
        ///                                      UnloadingMode, Physical parameters etc.</para>
        ///     <para>DELETE_AUTOLOAD_ZONE     : This command is sent to the PMC to remove a zone.</para>
        ///     <para>DEACTIVATE_AUTOLOAD_ZONE : This command sdtops discovering new XBOTs entering 
        ///                                      the zone.</para>
        ///     <para>ACTIVATE_AUTOLOAD_ZONE   : This command tells the PMC to start discovering XBOTs entering the zone.
        ///                                      This command must be send after a CREATE_AUTOLOAD_ZONE command to create the 
        ///                                      zone.</para>     
        /// </param>
        /// <param name="zoneID">
        ///     <para>The ID of the zone to control.</para>
        /// </param>
        /// <param name="zoneDefinition">
        ///     <para>The settings of the zone, used by the CREATE_AUTOLOAD_ZONE operation.</para>
        /// </param>
        /// <returns>
        /// <para>PMCRTN == 0  : Command was successful.</para>
        /// <para>PMCRTN != 0 : Command to PMC was successful but the PMC could not execute.</para> 
        /// <para>PMCRTN == Exception : Command failed due to exception during the call to the PMC.</para>
        /// </returns>
        internal PMCRTN AutoLoadingZoneControl(ALZONEOPERATION zoneOp,
                                     int zoneID,
                                     AutoLoadZoneDefinition zoneDefinition)
        {
            try
            {
                AM4AAutoLoadingZoneParams zoneParams = new AM4AAutoLoadingZoneParams();

                switch (zoneOp)
                {
                    case ALZONEOPERATION.CREATE_AUTOLOAD_ZONE:

                        zoneParams.ZCenter.x = zoneDefinition.BoundaryCenterXm;
                        zoneParams.ZCenter.y = zoneDefinition.BoundaryCenterYm;
                        zoneParams.ZLength = (float)zoneDefinition.ZoneLengthm;
                        zoneParams.ZWidth = (float)zoneDefinition.ZoneWidthm;
                        zoneParams.macc = (float)zoneDefinition.MaxAccel;
                        zoneParams.mvel = (float)zoneDefinition.MaxSpeed;
                        zoneParams.maxSizeX = (float)zoneDefinition.MaxXbotXSizem;
                        zoneParams.maxSizeY = (float)zoneDefinition.MaxXbotYSizem;
                        zoneParams.ZMode = (int)zoneDefinition.ZoneType;
                        zoneParams.ULMode = (int)zoneDefinition.UnloadingMode;
                        zoneParams.mHeight = (float)zoneDefinition.MaxHeightm;
                        zoneParams.moverType = (short)zoneDefinition.LoadingXbotType;

                        return (PMCRTN)(Am4a.CreateAutoLoadingZone(zoneID, zoneParams));


                    case ALZONEOPERATION.DELETE_AUTOLOAD_ZONE:

                        return (PMCRTN)(Am4a.DeleteAutoLoadingZone(zoneID));


                    case ALZONEOPERATION.ACTIVATE_AUTOLOAD_ZONE:

                        return (PMCRTN)(Am4a.ActivateAutoLoadingZone(zoneID, 0, 0));


                    case ALZONEOPERATION.DEACTIVATE_AUTOLOAD_ZONE:

                        return (PMCRTN)(Am4a.DeactivateAutoLoadingZone(zoneID));

                    default:

                        return PMCRTN.EXCEPTION;
                }
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// This function tells the PMC to send an XBOT into an auto load zone to be unloaded.
        /// </summary>
        /// <param name="xbotID">The ID of the XBOT to unload.</param>
        /// <param name="autoUnloadZoneID">The ID of the auto load zone the XBOT should be unloaded into.</param>
        /// <returns>
        /// <para>PMCRTN == 0  : Command was successful.</para>
        /// <para>PMCRTN != 0 : Command to PMC was successful but the PMC could not execute.</para> 
        /// <para>PMCRTN == Exception : Command failed due to exception during the call to the PMC.</para>
        /// </returns>
        internal PMCRTN AutoUnloadXBot(int xbotID,
                                      int autoUnloadZoneID)
        {
            try
            {
                return (PMCRTN)(Am4a.SendXbotToAutoLZone(xbotID, autoUnloadZoneID));
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// This function tells the PMC to release the XBOT at the exit of auto loading zone.
        /// </summary>
        /// <param name="autoLoadingZoneID">The ID of the auto loading zone to release the exit XBOT of.</param>
        /// <returns>
        /// <para>PMCRTN == 0  : Command was successful.</para>
        /// <para>PMCRTN != 0 : Command to PMC was successful but the PMC could not execute.</para> 
        /// <para>PMCRTN == Exception : Command failed due to exception during the call to the PMC.</para>
        /// </returns>
        internal PMCRTN SetAutoLoadingZoneEmpty(int autoLoadingZoneID)
        {
            try
            {
                return (PMCRTN)(Am4a.ReleaseAutoLZoneExit(autoLoadingZoneID, 0, 0));
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// This function will command the PMC to return information about the status of an AML zone. 
        /// </summary>
        /// <param name="autoLoadingZoneID">The ID of the auto loading zone that the load zone staging 
        /// information is requested for.</param>
        /// <returns>
        /// A structure containing the current status of the AML zone.
        /// </returns>
        internal AutoLoadZoneStatusReturn GetAutoLoadingZoneStatus(int autoLoadingZoneID)
        {
            try
            {
                AutoLoadZoneStatusReturn retVal = new AutoLoadZoneStatusReturn();

                AM4AAutoLoadingZoneStatus stat;

                retVal.PmcRtn = (PMCRTN)(Am4a.GetAutoLZoneStatus(autoLoadingZoneID, out stat));

                retVal.alZoneStatus = new AutoLoadZoneStatus();

                if (retVal.PmcRtn == PMCRTN.ALLOK)
                {
                    if (stat.eSta == 1)
                    {
                        retVal.alZoneStatus.ReadyForNextXBot = true;
                    }
                    else
                    {
                        retVal.alZoneStatus.ReadyForNextXBot = false;
                    }

                    retVal.alZoneStatus.LoadedXBotID = stat.xbotID;
                    retVal.alZoneStatus.UnloadingEntryXposm = stat.EntryX;
                    retVal.alZoneStatus.UnloadingEntryYposm = stat.EntryY;
                    retVal.alZoneStatus.ZoneState = (ALZONESTATE)(stat.state);
                    retVal.alZoneStatus.XBotCount = stat.nXbots;
                }

                return retVal;
            }
            catch (Exception)
            {
                AutoLoadZoneStatusReturn retVal = new AutoLoadZoneStatusReturn();
                retVal.PmcRtn = PMCRTN.EXCEPTION;
                retVal.alZoneStatus = new AutoLoadZoneStatus();
                return retVal;
            }
        }
        #endregion

        #region Star Wheel Commands
        /// <summary>
        /// This function will initiate the creation of a star wheel on the PMC.
        /// This function will not complete if there is a call to SetOwner before 
        /// the completion of this call, or the PMC has not succesfully started 
        /// (if you call before the PMC has received a call to StartPMCP).
        /// </summary>
        /// <param name="wheelID">
        /// The ID of the star wheel to create.
        /// </param>
        /// <param name="wheelDefinition">
        /// <para>A class that contains the parameters that define a star wheel.</para>
        /// The class contains the following members:
        /// <para>discRadius; : A double that specifies the disk/circle raidus of the star wheel.</para>
        /// <para>maxDiscSpeed; : A double that defines the maximum speed of the star wheel rotation.</para>
        /// <para>maxAcc; : A double that defines the maximum acceleration of the star wheel acceleration.</para>
        /// <para>syncAngleBegin; : A double that specifies the angle from where to start XBOTs sync with star wheel.</para>
        /// <para>syncAngleEnd; : A double that specifies the angle where to end syncing XBOTs with the star wheel.</para>
        /// <para>discCenterX; : A double that specifies the X coordinate of the center of the star wheel disk/circle.</para>
        /// <para>discCenterY; : A double that specifies the Y coordinate of the center of the star wheel disk/circle.</para>
        /// <para>startLocationX; : A double that specifies the start X location from where to start sync'ing.</para>
        /// <para>startLocationY; : A double that specifies the start Y location from where to start sync'ing.</para>
        /// <para>endLocationX; : A double that specifies the end X location where to end the sync'ing.</para>
        /// <para>endLocationY; : A double that specifies the end Y location where to end the sync'ing.</para>
        /// <para>vialLocations; : An array of doubles having length map of 3x number of vials(x, y, angle)</para>
        /// <para>numVials; : Number of vials.</para>
        /// <para>direction; : An int containing the direction that the wheel should spin.</para>
        /// <para>masterXID; : An int containing the ID of the XBOT that is the owner of the wheel object.</para>
        /// </param>
        /// <returns>
        /// An enumeration value signifying the reason for command success/failure, 
        /// else where.
        /// </returns>
        public PMCRTN CreateStarWheel(Int32 wheelID,
                                          StarWheelDefinition wheelDefinition)
        {
            try
            {
                AM4AStarWheelParams wheelParams = new AM4AStarWheelParams();

                wheelParams.disc_radius = wheelDefinition.DiscRadius;
                wheelParams.max_disc_speed = wheelDefinition.MaxDiscSpeed;
                wheelParams.max_acc = wheelDefinition.MaxXbotAcc;
                wheelParams.sync_angle_begin = wheelDefinition.SyncAngleBegin;
                wheelParams.sync_angle_end = wheelDefinition.SyncAngleEnd;
                wheelParams.disc_center.x = wheelDefinition.DiscCenterX;
                wheelParams.disc_center.y = wheelDefinition.DiscCenterY;
                wheelParams.start_location.x = wheelDefinition.StartLocationX;
                wheelParams.start_location.y = wheelDefinition.StartLocationY;
                wheelParams.end_location.x = wheelDefinition.EndLocationX;
                wheelParams.end_location.y = wheelDefinition.EndLocationY;
                wheelParams.vial_locations = wheelDefinition.VialLocations;
                wheelParams.num_vials = wheelDefinition.NumVials;
                wheelParams.direction = wheelDefinition.Direction;
                wheelParams.master_XID = wheelDefinition.MasterXID;

                return (PMCRTN)(Am4a.CreateStarWheel((Int32)wheelID, wheelParams));
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// This function will initiate the deletion of a star wheel on the PMC.
        /// This function will not complete if there is a call to SetOwner before 
        /// the completion of this call, or the PMC has not succesfully started 
        /// (if you call before the PMC has received a call to StartPMCP).
        /// </summary>
        /// <param name="wheelID">
        /// The ID of the star wheel to delete on the PMC.
        /// </param>
        /// <returns>
        /// An enumeration value signifying the reason for command success/failure, 
        /// else where.
        /// </returns>
        public PMCRTN DeleteStarWheel(Int32 wheelID)
        {
            try
            {
                return (PMCRTN)(Am4a.DeleteStarWheel((Int32)wheelID));
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }
        /// <summary>
        /// This function will initiate the sending of an XBOT into a star wheel on 
        /// the PMC.
        /// </summary>
        /// <param name="xbotID">
        /// The ID of the XBOT to send into the wheel.
        /// </param>
        /// <param name="wheelID">
        /// The ID of the wheel to send the XBOT to.
        /// </param>
        /// <returns>
        /// An enumeration value signifying the reason for command success/failure, 
        /// else where.
        /// </returns>
        public PMCRTN SendXbotToStarWheel(Int32 xbotID,
                                              Int32 wheelID)
        {
            try
            {
                return (PMCRTN)(Am4a.SendXbotToStarWheel((Int32)xbotID, (Int32)wheelID));
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }
        /// <summary>
        /// This function will initiate the release an XBOT from a star wheel 
        /// on the PMC.
        /// </summary>
        /// <param name="wheelID">
        /// The ID of the wheel to release the XBOT from.
        /// </param>
        /// <returns>
        /// An enumeration value signifying the reason for command success/failure, 
        /// else where.
        /// </returns>
        public PMCRTN ReleaseStarWheelExit(Int32 wheelID)
        {
            try
            {
                return (PMCRTN)(Am4a.ReleaseStarWheelExit((Int32)wheelID));
            }
            catch (Exception)
            {
                return PMCRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// This function will command the PMC to return information about the current 
        /// status of the wheel.
        /// </summary>
        /// <param name="wheelID">
        /// An int containing the ID of the wheel that should be queried for status.
        /// </param>
        /// <returns>
        /// <para>A structure holding the result of the call to the PMC and a IXTELIX.StarWheelStatus 
        /// structure containing the status of the specified star wheel. This structure contains 
        /// the following members:</para> 
        /// <para>State : An int designating the state of the star wheel.</para>
        /// <para>StartLocationX : An double containing the X coordinate of the star wheel entry location.</para>
        /// <para>StartLocationY : An double containing the Y coordinate of the star wheel entry location.</para>
        /// <para>EndLocationX : An double containing the X coordinate of the star wheel exit location.</para>
        /// <para>EndLocationY : An double containing the Y coordinate of the star wheel exit location.</para>
        /// <para>EntranceStatus : An int containing the status of the star wheel entrance.</para>
        /// <para>ExitStatus : An int containing the status of the star wheel exit.</para>
        /// <para>ExitXID : An int containing the XBOT ID of the XBOT at the exit of the star wheel.</para>
        /// </returns>
        public StarWheelStatusRtn GetStarWheelStatus(Int32 wheelID)
        {
            try
            {
                StarWheelStatusRtn retVal = new StarWheelStatusRtn();
                AM4AStarWheelStatus wheelStatus;

                retVal.PmcRtn = (PMCRTN)(Am4a.GetStarWheelStatus(wheelID, out wheelStatus));
                retVal.WheelStatus = new StarWheelStatus();

                if (retVal.PmcRtn == PMCRTN.ALLOK)
                {
                    retVal.WheelStatus.State = wheelStatus.state;
                    retVal.WheelStatus.StartLocationX = wheelStatus.start_location.x;
                    retVal.WheelStatus.StartLocationY = wheelStatus.start_location.y;
                    retVal.WheelStatus.EndLocationX = wheelStatus.end_location.x;
                    retVal.WheelStatus.EndLocationY = wheelStatus.end_location.y;
                    retVal.WheelStatus.EntranceStatus = wheelStatus.entrance_status;
                    retVal.WheelStatus.ExitStatus = wheelStatus.exit_status;
                    retVal.WheelStatus.ExitXID = wheelStatus.exit_XID;
                }

                return retVal;
            }
            catch (Exception)
            {
                return new StarWheelStatusRtn { PmcRtn = PMCRTN.EXCEPTION };
            }


        }
        #endregion
    }
}
