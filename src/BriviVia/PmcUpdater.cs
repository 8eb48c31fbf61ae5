/*
 * Runs a controller firmware update over one shared TcpUdpClient. It first finds an updater by UDP
 * broadcast or reaches one by IP, then runs a loop that dispatches on each server reply. Each
 * reply is split on '$' into a header, a command to send back and a text. Outcomes are stored in
 * _pmcUpdateResult and _pmcUpdateResultDetail, which the public entry points read after the loop
 * returns. Progress text goes into BusyContent, which GetUpdateProgress returns, and UINotifier
 * events carry errors, warnings and questions to the UI. An update must follow a connection,
 * because the loop reconnects to currentlyConnectedServerIp.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
namespace BriviVia
{
    public class PmcUpdater
    {
        /// <summary>
        /// Last reply received from the updater; the loop dispatches on it through
        /// GlobalResponseArray and replaces it at the end of every pass.
        /// </summary>
        string GlobalResponse;
        /// <summary>
        /// Counted as one-second ticks by the connection timer, so a reconnect attempt gives up
        /// after about 45 seconds.
        /// </summary>
        const int CONNECTION_TIMEOUT_IN_SECOND = 45;

        string _updateFilePath;
        /// <summary>
        /// Package path that the "file" branch of the loop sends with SendFileThroughTcp.
        /// </summary>
        private string UpdateFilePath //progress box
        {
            get { return _updateFilePath; }
            set
            {
                if (_updateFilePath != value)
                {
                    _updateFilePath = value;
                }
            }
        }

        string _busyContent;
        /// <summary>
        /// Progress text that the loop and the connection timer overwrite at each step;
        /// GetUpdateProgress returns it.
        /// </summary>
        private string BusyContent //progress box
        {
            get { return _busyContent; }
            set
            {
                if (_busyContent != value)
                {
                    _busyContent = value;
                }
            }
        }

        /// <summary>
        /// Re-split on every access. For example, "passthrough$AutoUpdate$ConnectedToServer" gives
        /// [passthrough, AutoUpdate, ConnectedToServer]: index 0 is the header, 1 the command to
        /// send back and 2 the display text. A reply with fewer fields throws when indexed, which
        /// the loop turns into FAILED_EXCEPTION.
        /// </summary>
        private string[] GlobalResponseArray { get { return GlobalResponse.Split(new[] { '$' }); } }
        /// <summary>
        /// Headers are matched by comparing enum names through ToString, so these names must equal
        /// the server's header text exactly, including case.
        /// </summary>
        enum ClientHeader { passthrough, file, error, warning, msgbox, msgbox_okcancel, client_exitloop, retry_in_seconds }

        /// <summary>
        /// The single connection object shared by discovery, connection and the update loop; it
        /// owns the TCP client.
        /// </summary>
        TcpUdpClient updateServerConnection = new TcpUdpClient();
        /// <summary>
        /// Overwritten with the current IP at the start of every
        /// ConnectToSpecificUpdateServerMultiTryWithTimeout call; the post-reboot fallback
        /// reconnects to it.
        /// </summary>
        String previouslyConnectedServerIp = string.Empty;
        String currentlyConnectedServerIp = string.Empty;
        PmcUpdateResult _pmcUpdateResult = PmcUpdateResult.FAILED;
        String _pmcUpdateResultDetail = "";

        public PmcUpdater()
        {
            // updater initilisers if any
        }

        /// <summary>
        /// Broadcasts once, on the default UDP port only (maxTries 1, searchDepth 1), without
        /// opening TCP, and copies every responder into the out list. The out list is a fresh empty
        /// list when nothing answers.
        /// </summary>
        public UpdaterConnectionRtn ScanAllPmcUpdaters(out List<IPEndPoint> pmcUpdateList)
        {
            pmcUpdateList = new List<IPEndPoint>();
            List<IPEndPoint> udterServerConnectionList = updateServerConnection.ScanPmcByUdpBroadcastWithMaximumTries(1, 1);
            if (udterServerConnectionList.Count > 0)
            {
                foreach (IPEndPoint ep in udterServerConnectionList)
                    pmcUpdateList.Add(ep);
                return UpdaterConnectionRtn.CONNECTION_AVAILABLE;
            }
            else return UpdaterConnectionRtn.NO_CONNECTION;
        }

        /// <summary>
        /// Broadcasts with stopIfFoundOne and connectTcp, so the scan returns at most one endpoint
        /// and leaves the client TCP-connected to it. The endpoint's address is recorded for the
        /// later reconnects in the update loop.
        /// </summary>
        internal bool AutoSearchAndConnectToPmcUpdater()
        {
            List<IPEndPoint> foundUpdaters = updateServerConnection.ScanPmcByUdpBroadcastWithMaximumTries(1, 1, true, true);
            if (foundUpdaters.Count == 1) { currentlyConnectedServerIp = foundUpdaters[0].Address.ToString(); return true; } // found the updater
            else return false; // didn't find the updater
        }

        /// <summary>
        /// Returns at once if already connected to the same IP. Otherwise it stops and drops any
        /// existing session, waits, then performs the unicast UDP handshake and TCP connect.
        /// currentlyConnectedServerIp is set on success and cleared on failure or exception.
        /// </summary>
        public bool ConnectToSpecificPmcUpdater(string ipAddr)
        {
            try
            {
                if (currentlyConnectedServerIp == ipAddr && updateServerConnection.GetIsConnected())
                    return true;

                if (updateServerConnection.GetIsConnected())
                {
                    updateServerConnection.SendMessageThroughTcp("Stop");
                    updateServerConnection.Disconnect();
                }
                // This three-second pause runs on every attempt, so each retry in the multi-try
                // loop costs at least three seconds.
                System.Threading.Thread.Sleep(3000); //to allow user to connect through the ethernet before automatic update
                bool isSuccessfullyConnected = updateServerConnection.GetPortAndConnectToTCP(ipAddr);
                if (isSuccessfullyConnected)
                {
                    currentlyConnectedServerIp = ipAddr;
                }
                else
                {
                    currentlyConnectedServerIp = string.Empty;
                }
                return isSuccessfullyConnected;
            }
            catch (Exception) //if catch exception then server not found
            {
                currentlyConnectedServerIp = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Assumes a connection already exists, runs the whole message loop synchronously, then
        /// reports the result fields the loop assigned.
        /// </summary>
        public PmcUpdateResult UpdatePmcToEnd(string pmiuPackagePath, out string updateDetailedResult)
        {
            UpdateFilePath = pmiuPackagePath;
            TransferFileAndPerformUpdate();
            updateDetailedResult = _pmcUpdateResultDetail;
            return _pmcUpdateResult;
        }

        /// <summary>
        /// On a failed broadcast connect, returns FAILED_CONNECTION_DEAD and also stores it;
        /// detailedResult stays empty in that case.
        /// </summary>
        public PmcUpdateResult UpdatePmcWholeProcedure(string pmiuPackagePath, out string detailedResult)
        {
            detailedResult = "";
            if (!AutoSearchAndConnectToPmcUpdater())
            {
                return _pmcUpdateResult = PmcUpdateResult.FAILED_CONNECTION_DEAD;
            }

            UpdateFilePath = pmiuPackagePath;
            // The return value is not used; the field assigned during the loop is returned below.
            UpdatePmcToEnd(UpdateFilePath, out detailedResult);

            return _pmcUpdateResult;
        }

        internal string GetUpdateProgress()
        {
            return BusyContent;
        }

        public void DiconnectUpdater()
        {
            updateServerConnection.Disconnect();
        }

        internal void StartRestoringToPrevious()
        {
        }

        internal void StartRestoringToSelectedPackage(string packagePath)
        {
        }

        internal void StartRestoringToFactory()
        {
        }

        /// <summary>
        /// Catches exceptions raised outside the loop's own handler, such as from the initial
        /// connection step or the UI notifications that precede it.
        /// </summary>
        private void TransferFileAndPerformUpdate()
        {
            try
            {
                StartAutoMessagingEngineWithInitialMessageAsync("TriggerFileEvent");
            }
            catch (Exception e)
            {
                _pmcUpdateResult = PmcUpdateResult.FAILED_EXCEPTION;
                _pmcUpdateResultDetail = "Exceptions from PMC update" + e.Message;
            }
        }

        /// <summary>
        /// Runs synchronously on the calling thread until the server sends client_exitloop, an
        /// error or cancellation occurs, or ping fails. Every exit path assigns both result fields.
        /// </summary>
        private void StartAutoMessagingEngineWithInitialMessageAsync(string initialMessage)
        {
            // With forceReconnect false, this does nothing when the connection is alive and
            // answers ping.
            if (!ConnectToSpecificUpdateServerMultiTryWithTimeout(currentlyConnectedServerIp, false))
            {
                string mesg = $"Could not establish communications with the Motion Controller (PMC). The update has been cancelled.{Environment.NewLine}{Environment.NewLine}Please power cycle the PMC and try again. If the issue persists, please contact support@vendor.example.";
                UINotifier.UIUpdateWhenErrorsByEvent(mesg);
                _pmcUpdateResult = PmcUpdateResult.FAILED;
                _pmcUpdateResultDetail = mesg;
                return;
            }

            string restorationStatus = string.Empty;
            // If the send fails, the returned text (for example "Null Server IpEndPint") matches
            // no header, so the first pass ends in the final else branch with FAILED.
            GlobalResponse = updateServerConnection.SendMessageThroughTcp(initialMessage);
            try
            {
                // Each pass pings first. A failed ping also disconnects inside GetServerCanBePing,
                // and leaving the loop this way reaches the connection-lost result after the
                // catch.
                while (updateServerConnection.GetServerCanBePing()) //Update finished and Updater server is rebooted
                {
                    string responseFromServer = string.Empty;
                    // passthrough: shows the text, remembers it as the prefix for a later reboot
                    // countdown, echoes field 1 and displays field 2 of the reply.
                    if (GlobalResponseArray[0] == ClientHeader.passthrough.ToString())
                    {
                        BusyContent = GlobalResponseArray[2];
                        restorationStatus = GlobalResponseArray[2];

                        responseFromServer = updateServerConnection.SendMessageThroughTcp(GlobalResponseArray[1]);
                        Thread.Sleep(500);
                        BusyContent = responseFromServer.Split(new[] { '$' })[2];
                    }
                    else if (GlobalResponseArray[0] == ClientHeader.error.ToString()) //OK command is 'error$$errorMessage'
                    {
                        BusyContent = "error";
                        string errorMessage = GlobalResponseArray[2];
                        UINotifier.UIUpdateWhenErrorsByEvent(errorMessage);

                        responseFromServer = updateServerConnection.SendMessageThroughTcp(GlobalResponseArray[1]);
                        _pmcUpdateResult = PmcUpdateResult.FAILED;
                        _pmcUpdateResultDetail = errorMessage;
                        return;
                    }
                    else if (GlobalResponseArray[0] == ClientHeader.warning.ToString())
                    {
                        BusyContent = "warning message";

                        // Response starts as YES, so a handler that leaves it untouched lets the
                        // update continue.
                        InteractiveEventArgs iArgs = new InteractiveEventArgs() { Message = GlobalResponseArray[2], Response = UserResponse.YES };
                        UINotifier.UIUpdateWhenWarningsByEvent(iArgs);
                        if (iArgs.Response == UserResponse.YES)
                            responseFromServer = updateServerConnection.SendMessageThroughTcp(GlobalResponseArray[1]);
                        else
                        {
                            _pmcUpdateResult = PmcUpdateResult.CANCELLED;
                            _pmcUpdateResultDetail = "Update cancelled due to warning: " + GlobalResponseArray[2];
                            return;
                        }
                    }
                    else if (GlobalResponseArray[0] == ClientHeader.msgbox.ToString())
                    {
                        BusyContent = "message";
                        UINotifier.UIUpdateWhenErrorsByEvent(GlobalResponseArray[2]);
                        responseFromServer = updateServerConnection.SendMessageThroughTcp(GlobalResponseArray[1]);
                    }
                    else if (GlobalResponseArray[0] == "msgbox_okcancel")  //OKCancel command is 'msgbox_okcancel$$questionMessage'
                    {
                        BusyContent = "message";

                        InteractiveEventArgs iArgs = new InteractiveEventArgs() { Message = GlobalResponseArray[2], Response = UserResponse.YES };
                        UINotifier.UIUpdateWhenInteractiveMessageByEvent(iArgs);
                        if (iArgs.Response == UserResponse.YES)
                        {
                            responseFromServer = updateServerConnection.SendMessageThroughTcp(GlobalResponseArray[1]);

                            // After the user agrees, a reply without "passthrough" anywhere in it
                            // is treated as a timeout. The session is dropped with
                            // FAILED_CONNECTION_LOST, or with FAILED_CONNECTION_DEAD if checking
                            // the connection throws.
                            if (responseFromServer.IndexOf(ClientHeader.passthrough.ToString()) < 0)
                            {
                                UINotifier.UIUpdateWhenErrorsByEvent("The connection to the PMC has timed out, please try performing the update again.");
                                try
                                {
                                    if (updateServerConnection.GetIsConnected())
                                    {
                                        updateServerConnection.Disconnect();
                                        _pmcUpdateResultDetail = "The connection to the PMC has timed out, please try performing the update again.";
                                        _pmcUpdateResult = PmcUpdateResult.FAILED_CONNECTION_LOST;
                                    }
                                }
                                catch //once it's connected after update, connection will be lost, then stop-datagram's not acknowledged, lead to following exception
                                {
                                    UINotifier.UIUpdateWhenErrorsByEvent("Connection to the PMC could not be re-established, the program will now exit. Pleas restart the program and try again.");
                                    _pmcUpdateResultDetail = "Connection to the PMC could not be re-established, the program will now exit. Pleas restart the program and try again.";
                                    _pmcUpdateResult = PmcUpdateResult.FAILED_CONNECTION_DEAD;
                                }
                                return;
                            }
                        }
                        else
                        {
                            // User declined: the server is told "Stop" and the session is closed,
                            // ignoring any errors, before reporting CANCELLED.
                            try
                            {
                                if (updateServerConnection.GetIsConnected())
                                {
                                    updateServerConnection.SendMessageThroughTcp("Stop");
                                    updateServerConnection.Disconnect();
                                }
                            }
                            catch { }
                            _pmcUpdateResult = PmcUpdateResult.CANCELLED;
                            _pmcUpdateResultDetail = "Update cancelled: " + GlobalResponseArray[2];
                            return;
                        }
                    }
                    else if (GlobalResponseArray[0] == ClientHeader.file.ToString()) //provide file proccessig commands e.g. file$fileSizeInKb. then localServer tarts to receive updatefile
                    {
                        BusyContent = GlobalResponseArray[2];
                        responseFromServer = updateServerConnection.SendFileThroughTcp(GlobalResponseArray[1], UpdateFilePath); //User select a file updatePackageFileName to update
                    }
                    else if (GlobalResponseArray[0] == ClientHeader.client_exitloop.ToString())
                    {
                        _pmcUpdateResult = PmcUpdateResult.SUCCESSFUL;
                        _pmcUpdateResultDetail = GlobalResponseArray[2];
                        return;
                    }
                    else if (GlobalResponseArray[0] == ClientHeader.retry_in_seconds.ToString())
                    {
                        // Field 2 must be an integer count of seconds, or the parse throws into
                        // FAILED_EXCEPTION. With "30", the countdown shows
                        // restorationStatus+"30s", "29s" and so on. It breaks early once the TCP
                        // link or ping drops, which marks the start of the reboot.
                        int retryInSeconds = int.Parse(GlobalResponseArray[2]);
                        for (int i = 0; i < retryInSeconds; i++) //wait till server's reboot
                        {
                            BusyContent = restorationStatus + (retryInSeconds - i).ToString() + "s";
                            System.Threading.Thread.Sleep(1000);
                            if (!(updateServerConnection.GetIsConnected() && updateServerConnection.GetServerCanBePing()))
                                break;
                        }

                        // Entered only if ping is already failing; it waits up to the same number
                        // of seconds for the device to answer ping again.
                        if (!updateServerConnection.GetServerCanBePing())
                        {
                            for (int i = 0; i < retryInSeconds; i++) //wait till server's reboot
                            {
                                BusyContent = "Rebooting..." + (retryInSeconds - i).ToString() + "s";
                                System.Threading.Thread.Sleep(1000);
                                if (updateServerConnection.GetServerCanBePing())
                                {
                                    BusyContent = "Reboot completed";
                                    break;
                                }
                            }
                        }

                        // Forces a fresh connection to the current IP and raises the power-cycle
                        // event if that fails. The fallback then targets the IP the first call
                        // saved in previouslyConnectedServerIp at its start, without forcing.
                        if (!ConnectToSpecificUpdateServerMultiTryWithTimeout(currentlyConnectedServerIp, true, true))
                        {
                            if (!ConnectToSpecificUpdateServerMultiTryWithTimeout(previouslyConnectedServerIp, false))
                            {
                                string mesg = $"Update has been completed, but a manual power cycle of the PMC is required.{Environment.NewLine}{Environment.NewLine}Please power cycle the PMC to complete the update.{Environment.NewLine}{Environment.NewLine}The update program will now exit.";
                                UINotifier.UIUpdateWhenInformationByEvent(mesg);
                                _pmcUpdateResult = PmcUpdateResult.FAILED_POWERCYCLE_REQUIRED;
                                _pmcUpdateResultDetail = mesg;
                                return;
                            }
                        }

                        // GlobalResponse still holds the retry_in_seconds message, so field 1 of
                        // that message is sent. If there is no connection here, responseFromServer
                        // stays empty, and the next pass matches no header and ends as FAILED.
                        if (updateServerConnection.GetIsConnected())
                        {
                            BusyContent = "Validating Update...";
                            responseFromServer = updateServerConnection.SendMessageThroughTcp(GlobalResponseArray[1]); //send restoration status to updater and wait for response
                            var responses = responseFromServer.Split(new[] { '$' });
                            foreach (ClientHeader header in Enum.GetValues(typeof(ClientHeader)))
                            {
                                if (responses[0] == header.ToString())
                                    break;
                            }
                        }
                    }
                    else
                    {
                        _pmcUpdateResult = PmcUpdateResult.FAILED;
                        _pmcUpdateResultDetail = "Other update failure.";
                        return;
                    }
                    // The reply to this pass's command becomes the message dispatched on the next
                    // pass.
                    GlobalResponse = responseFromServer;
                }

            }
            catch (Exception e)
            {
                _pmcUpdateResult = PmcUpdateResult.FAILED_EXCEPTION;
                _pmcUpdateResultDetail = "Exceptions from PMC update" + e.Message;
                return;
            }

            // Reached only when the ping in the loop condition fails.
            UINotifier.UIUpdateWhenErrorsByEvent("Lost connection to PMC, update failed.");
            updateServerConnection?.Disconnect();
            _pmcUpdateResult = PmcUpdateResult.FAILED_CONNECTION_LOST;
            _pmcUpdateResultDetail = "Lost connection to PMC, update failed.";
            return;
        }

        /// <summary>
        /// Records the current IP as previous, then returns true without work if a pingable
        /// connection exists and reconnect is not forced. Otherwise a background task counts down
        /// CONNECTION_TIMEOUT_IN_SECOND seconds while this thread keeps calling
        /// ConnectToSpecificPmcUpdater. The two threads share updaterConnected and timeElaspedSec
        /// through the closure.
        /// </summary>
        internal bool ConnectToSpecificUpdateServerMultiTryWithTimeout(string targetIpAddr, bool showRebootHelp = false, bool forceReconnnect = false)
        {
            previouslyConnectedServerIp = currentlyConnectedServerIp;
            if (updateServerConnection.GetIsConnectionNull() || !updateServerConnection.GetIsConnected() || !updateServerConnection.GetServerCanBePing() || forceReconnnect)
            {
                BusyContent = "Connecting to PMC updater...";
                bool updaterConnected = false;
                int timeElaspedSec = 0;
                // On the first tick the display shows "Connecting to PMC...45s", then "44s" and so
                // on; the task ends after 45 ticks or on the tick after a connection succeeds.
                Task internalTimer = Task.Run(() => //need to set a timeout manually as builtin timer is not reliable
                {
                    while (timeElaspedSec < CONNECTION_TIMEOUT_IN_SECOND)
                    {
                        System.Threading.Thread.Sleep(1000);
                        BusyContent = "Connecting to PMC..." + (CONNECTION_TIMEOUT_IN_SECOND - timeElaspedSec).ToString() + "s";
                        timeElaspedSec++;
                        if (updaterConnected)
                            break;
                    }
                });
                while (!updaterConnected)
                {
                    updaterConnected = ConnectToSpecificPmcUpdater(targetIpAddr);
                    // The timer is only checked between attempts, and each attempt lasts at least
                    // three seconds, so the total can run past 45 seconds.
                    if (internalTimer.IsCompleted) //internal timer exits
                        break;
                }
                if (updaterConnected)
                {
                    // Waiting lets the timer finish its final tick first, so its countdown text
                    // cannot overwrite the "Connected" message set next.
                    internalTimer.Wait(); //wait for timer exclude the case that timer called exit.
                    BusyContent = "Connected to PMC Updater";
                    return true;
                }
                else
                {
                    if (showRebootHelp)
                        UINotifier.UIUpdateWhenPowerCycleRequiredByEvent();
                    return false;
                }
            }
            // An existing live connection leaves BusyContent unchanged.
            return true;
        }
    }
}
