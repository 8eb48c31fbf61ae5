/*
 * Maintains the host's TCP link to a controller and runs one request/reply command at a time over
 * it. When no endpoint is cached, ConnectPMC broadcasts a fixed ASCII payload on UDP port 8888
 * from every active IPv4 address and parses a reply of the form "PMC Port is: <port> IP: <ip>";
 * ScanConnections gathers every such reply instead of the first. Requests carry an 8-byte header
 * (command id, payload length) in DataBuffer, and replies arrive in rcvBuffer behind a 16-byte
 * header; tcpLocker makes each exchange exclusive. The cached endpoint, previouslyConnected and
 * _isConnected are shared by the connect, poll and send paths. Every change of _isConnected goes
 * through ConnectionEventTrigger, which on gain fetches versions with a command of its own and
 * raises the gained or lost event.
 */
using System;
using System.Net;
using System.Threading;
using System.Net.Sockets;
using System.Text;
using System.Net.NetworkInformation;

namespace IXTELIX
{
    internal sealed class PMCXI
    {
        public const double RTSAMPLETIME = 0.001;
        public const double SMSAMPLETIME = 0.006;
        public const int TCPIPTIMEOUT = -1;

        public const int MAXWFSTEPS = 1000;
        public const int MAXWSPSTEP = 4;
        public const int MAXMOVER = 250;
        public const int MAXTILE = 200;
        public const int MAXFOOTPRINT = 500;
        public const int MAXTRAFFICROAD = 1000;

        public const int MAXQBNUM = 100;
        public const int MAXCARRIER = 32;
        public const int MAXRMOVER = 200;
        public const int MAXWSNUM = 50;
        public const int MAXRESTZONENUM = 10;
        public const int MAXXIDZONENUM = 200;

        public const int MAXSHORTAXES = 5;
        public const int MAXDOF = 7;


        public const int MAXTCCTRLPARAMS = 384;
        public const int MAXTCCALIBPARAMS = 2048;
        public const int MAXTCFLASHBUFFER = 65540; //8*8192 + 4
        public const int MAXTCINFOLEN = 16384;

        public const int MAXDSABUFFER = 20000;

        public const int MAXFBAXIS = 70;
        public const int MAXCTRLAXIS = 448;
        public const int MAXTRAJLEN = 1024;
        public const int MAXTRAJBUF = 1792;
        public const int MAXCAMTRAJBUF = 256;
        public const int MAXDEMOTRAJBUF = 112;
        public const int MAXMOVERSHAPE = 26;
        public const int MAXSYNXBOTNUM = 4;
        public const int MAXTRAJNUM = 64;
        public const int MAXDEMOTRAJNUM = 4;
        public const int MAXERRCODEBATCH = 7;
        public const int MAXTRJLABELSIZE = 200;
        public const int MAXGROUPNUM = 50;

        public const int MAXMACRONUM = 64;
        public const int MAXMACRODATASIZE = 128;
        public const int MAXMACROBUFFERSIZE = 200;

        public const int MAXFLWCONFIGSTEPS = 128;

        public const int MAXPMCBORDERNUM = 12;
        public const int MAXBORDEREDGENUM = 32;

        public const int MAXPMCPROVNUM = 50;
        public const int MAXPROVEDGENUM = 22;    //for planar
        public const int MAXPROVCFGSTEPS = 16;       //for move to lz after reconfiguration


        public const int MAXDOCONFIGNUM = 5;
        public const int MAXDICONFIGNUM = 22;
        public const int MAXDIGITALIO = 128;
        public const int MAXEXTDIONUM = 32;

        public const int MAXXBOTSETTINGNUM = 14;
        public const int MAXMOVERPROPERTYCOUNT = 8;

        public const int MAXSTMXBOTNUM = 8;

        public const int MAXTRACEBUF = 100000;
        public const int MAXTRACEBUFBG = 10000;
        public const int MAXFLWCONFIGWORDS = 32;
        public const int MAXFIRMWBUFSIZE = 4865408;

        public const int MAXLANEMOVERS = 128;
        public const int MAXROADMOVERS = 128;
        public const int PMUCSizeV113 = 10034680;
        public const int PMFCSizeV113 = 469248;
        public const int MAXUCALIBTBSIZE = 100;
        public const int MAXUCALIBTBNUM = 10;
        public const int MAXCONFIGXMLSIZE = 500000;
        public const int MAXDESIGNFILESIZE = 500000;
        public const int MAXBDREGIONNUM = 500;
        public const int MAXCOMPENSATIONPTS = 1500;
        public const int MAXUSERCOMPTABLES = 500;
        public const int MAXMOVERSINLINK = 4;
        public const int MAXDEBUGMEMSIZE = 2621440;
        internal const int AM4A_MAX_RT_BUF_SIZE = 21;

        public const int MAXSTATIONNAMELEN = 64;
        public const int MAXBAYSPERSTATION = 30;
        public const int MAXROADENTRANCES = 32;
        public const int MAXROADEXITS = 32;
        public const int MAXROADBUFFERS = 32;
        public const int MAXXBOTSINROAD= 64;
        public const int MAXSWVIALS = 100;

        ////AM commands data
        private const int RCVBUFFERSIZE = 11000000;
        /// <summary>
        /// Milliseconds, used both as the read timeout restored after each reply header and as the
        /// wait limit in isTCPFree; it is also the threshold separating long-timeout commands from
        /// those whose timeouts are counted as failures.
        /// </summary>
        private const int TCPTIMEOUTCOUNT = 60000;
        /// <summary>
        /// A request's payload starts 8 bytes into DataBuffer, after the command id word and length
        /// word that SendAndReceivePMCCmd writes there.
        /// </summary>
        public const int CMDSENDOFFSET = 8;
        public const int CMDRCVOFFSET = 8;
        /// <summary>
        /// Matches the 16 header bytes read before each reply body; the body then starts at
        /// rcvBuffer[16].
        /// </summary>
        public const int CMDRCVSTASIZE = 16;
        public const int CMDRCVXMLSTRLEN = 3000;
        ///<summary>
        ///TCP communication settings
        ///</summary>
        private int _serverPort = 0;

        //State variable from last TCP data exchange.
        //Used to detect the first connection.
        private bool previouslyConnected = false;

        //This variable is true if the controller cable is unplugged while connected to the TCP.
        private bool isCableDisconnected = false;

        //State variable from last TCP data exchange. Used to hold the TCP connection state
        //and generate event messages as necessary.
        private bool _isConnected = false;

        /// <summary>
        /// While true, ConnectionEventTrigger still refreshes the version state but raises neither
        /// the gained nor the lost event.
        /// </summary>
        public bool IsUpdatingPmc;

        /// <summary>
        /// Set when a link that had been established is found broken, either by CheckPMCConnection
        /// or by an exception during an exchange, and cleared by a successful connect; while set,
        /// ConnectPMC() waits 5 s before rediscovering.
        /// </summary>
        public bool IsTCPCableDisconnected
        {
            get { return this.isCableDisconnected; }
        }

        /// <summary>
        /// Overwritten by every ConnectPMC(ip, port) call and used as the actual target of
        /// TcpClient.Connect.
        /// </summary>
        private string DEFAULTREMOTEIP = "127.1.1.1";
        private int DEFAULTPORT = 11000;

        /// <summary>
        /// An empty IP or a zero port means the endpoint is unknown, which makes ConnectPMC() run
        /// UDP discovery; the loss paths clear both values for that reason.
        /// </summary>
        private string _serverIP = "";

        ///<summary>
        ///TCP variable lock
        ///</summary>
        private Mutex criticalsection = new Mutex(false, "PMCXICriticalSection");
        
        /// <summary>
        /// Outgoing request: bytes 0-3 hold the command id, bytes 4-7 the payload length, and the
        /// payload follows from byte 8; callers allocate and fill it before sending.
        /// </summary>
        public byte[] DataBuffer;
        /// <summary>
        /// Reallocated at 11,000,000 bytes on every ConnectPMC(ip, port) call; after a successful
        /// exchange it holds the reply header followed by the body.
        /// </summary>
        public byte[] rcvBuffer;
        public IntPtr DataBufPtr;

        /// <summary>
        /// Last error text from the connect, poll and send paths; later failures overwrite it.
        /// </summary>
        public string errMessage;

        private TcpClient _tcpClient;
        /// <summary>
        /// Counts consecutive exchanges whose header read timed out with nothing received under a
        /// short timeout; at 3 the link is declared lost, and any completed header loop resets it.
        /// </summary>
        private int _failedCommandCounter = 0;

        // Thread signal.
        private ManualResetEvent connectDone = new ManualResetEvent(false);
        private ManualResetEvent receiveDone = new ManualResetEvent(false);

        /// <summary>
        /// DisconnectPMC cancels this source, and SendAndReceivePMCCmd checks it between steps, so
        /// an exchange in progress ends with "Operation is canceled."; each connect installs a new
        /// source.
        /// </summary>
        private CancellationTokenSource communicationCancelationSource;

        /// <summary>
        /// Shared instance used across the library.
        /// </summary>
        internal static readonly PMCXI PmcxiStatic = new PMCXI();

        /// <summary>
        /// GetPMCVerNumber holds this lock around building DataBuffer and sending it; tcpLocker,
        /// taken inside SendAndReceivePMCCmd and when the client is replaced, guards the socket
        /// itself.
        /// </summary>
        public object PMCXILock = new Object();
        private object tcpLocker = new object();

        internal PMCXI()
        {
            // Compression starts off, so requests go out uncompressed until something enables it.
            PMLibCompatibility.IsServerCompressionSupported = false;
            
                // Replaced on every connect; this first source only matters if DisconnectPMC is
                // called before any connect.
                communicationCancelationSource = new CancellationTokenSource();
            _failedCommandCounter = 0;
        }

        ///<summary>
        ///Connect TCP
        ///</summary>
        public bool ConnectPMC(bool isApp=true)
        {
            // An existing socket that passes the liveness poll is reused as is; the poll itself
            // may raise a gained or lost event.
            if (CheckPMCConnection() == true)
            {
                return true;
            }
            
            try
            {
                // Discovery runs only when the cached endpoint is cleared, which happens at
                // startup, after ForceTCPReconnect, or after a detected loss.
                if (_serverPort == 0 || _serverIP == "")
                {
                    if (this.IsTCPCableDisconnected == true)
                    {
                        //Wait 5 for the controller to get out of error state after it is plugged back in 
                        System.Threading.Thread.Sleep(5000);
                    }
                    // isApp selects which of two fixed payloads is broadcast; an empty result
                    // means no address received any reply within 5 s.
                    string UDPreply = SendMultiUDPBoardcast(isApp);
                    if (UDPreply == "")
                    {
                        _isConnected = false;
                        _serverIP = "";
                        _serverPort = 0;
                        return false;
                    }
                    if (UDPreply.IndexOf("PMC Port is: ") != -1)
                    {
                        // For a reply "PMC Port is: 1234 IP: <ip>", the port text starts 13
                        // characters after the marker (the marker's length) and ends at " IP: ",
                        // giving 1234; the IP is everything after the 5-character " IP: ". Text
                        // that does not convert throws and ends in the catch below.
                        _serverPort = Convert.ToInt32(UDPreply.Substring(UDPreply.IndexOf("PMC Port is: ") + 13, UDPreply.IndexOf(" IP: ") - UDPreply.IndexOf("PMC Port is: ") - 13));
                        _serverIP = UDPreply.Substring(UDPreply.IndexOf(" IP: ") + 5, UDPreply.Length - UDPreply.IndexOf(" IP: ") - 5);
                    }
                }
                // A reply without the marker leaves the endpoint empty, so the else branch reports
                // failure.
                if (_serverIP != "" && _serverPort > 0)
                {
                    // Only CONNECTED counts as success; NOCONNECTION and EXCEPTION both return
                    // false.
                    TCPRTN tcpReturn = ConnectPMC(_serverIP,_serverPort );
                    if (tcpReturn == TCPRTN.CONNECTED)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    // Reports the loss only if the link had been marked as up, so repeated
                    // failures do not fire repeated events.
                    if (_isConnected == true)
                    {
                        _isConnected = false;
                        this.ConnectionEventTrigger();
                    }
                    return false;
                }
            }
            catch (Exception err)
            {
                if (_isConnected == true)
                {
                    _isConnected = false;
                    this.ConnectionEventTrigger();
                }
                
                errMessage = err.Message;
                return false;
            }
        }

        /// <summary >
        /// Connect the TCP/IP connection to PMC.
        /// </summary>
        public TCPRTN ConnectPMC(string ipAddress, int portNumber)
        {
            try
            {
                SingleNetworkData networkData = new SingleNetworkData();
                networkData.IpAddress = ipAddress;
                networkData.PortNumber = portNumber;

                // Remembers the target so the retry loop below and any later use connect to the
                // same endpoint.
                this.DEFAULTREMOTEIP = ipAddress;
                this.DEFAULTPORT = portNumber;
                // A fresh receive buffer per connection; callers keep no reply data across a
                // reconnect.
                rcvBuffer = new byte[RCVBUFFERSIZE];


                try
                {
                    // Any previous client is torn down first; DisconnectPMC also cancels the old
                    // token, so an exchange still running on it fails instead of using the old
                    // socket. Errors here are ignored so the new connect still runs.
                    if (this._isConnected == true || (this._tcpClient != null && this._tcpClient.Client != null))
                    {
                        if (DisconnectPMC() == true)
                        {
                            _isConnected = false;
                            this.ConnectionEventTrigger();
                        }
                    }
                }
                catch { }

                // Swapping the client and token under tcpLocker makes the swap wait for any
                // exchange that holds the lock.
                lock (tcpLocker)
                {
                    
                    _tcpClient = new TcpClient();
                    communicationCancelationSource = new CancellationTokenSource();
                    _isConnected = false;
                }
                // Connect is synchronous and throws when the endpoint refuses or cannot be
                // reached, which the outer catch turns into EXCEPTION; the loop below only runs if
                // it returns with Connected still false.
                _tcpClient.Connect(DEFAULTREMOTEIP, DEFAULTPORT);
                int retryConnectionCounter = 0;
                // Retries once per second; the counter breaks after the eleventh extra attempt, so
                // the loop lasts about 11 s at most.
                while (!_tcpClient.Connected)
                {
                    Thread.Sleep(1000);
                    _tcpClient.Connect(DEFAULTREMOTEIP, DEFAULTPORT);
                    retryConnectionCounter++;
                    if (retryConnectionCounter > 10) break;
                }
                
                if (_tcpClient.Connected == true)
                {
                    // Marks that a later loss should clear the cached endpoint and set the cable
                    // flag.
                    this.previouslyConnected = true;
                    this.isCableDisconnected = false;
                    if (_isConnected != true)
                    {
                        // The event fires only on a false-to-true transition; on gain the handler
                        // sends a version command over this new socket.
                        _isConnected = true;
                        this.ConnectionEventTrigger();
                    }
                    return TCPRTN.CONNECTED;
                }
                else
                {
                    if (_isConnected == true)
                    {
                        _isConnected = false;
                        this.ConnectionEventTrigger();
                    }
                    return TCPRTN.NOCONNECTION;
                }
            }
            catch (Exception)
            {
                return TCPRTN.EXCEPTION;
            }
        }

        /// <summary >
        /// Disconnect the TCP/IP connection to PMC.
        /// </summary>
        public bool DisconnectPMC()
        {
            try
            {
                // Close comes before Cancel; if Close throws, for example when no client was ever
                // created, the token is not cancelled and false is returned.
                _tcpClient.Close();
                communicationCancelationSource.Cancel();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Asks one known address, rather than the broadcast address, for its command port on UDP
        /// 8888 and waits up to 2 s for the answer. Returns the parsed port, or -1 for an
        /// unparsable address, a reply without the marker, a timeout or a conversion error.
        /// </summary>
        public static int GetPMCPortInfo(string iPAddress, bool isApp=true)
        {
            byte[] boardcastData;
            if (isApp)
            {
                // The same two payloads as the broadcast discovery, chosen by isApp.
                boardcastData = Encoding.ASCII.GetBytes("pmihostpc");
            }
            else
            {
                boardcastData = Encoding.ASCII.GetBytes("LantaViaTool");
            }

            try
            {
                using (UdpClient udpClient = new UdpClient())
                {
                    IPAddress ipAddr;
                    if (IPAddress.TryParse(iPAddress, out ipAddr))
                    {
                        IPEndPoint ipEndPoint = new IPEndPoint(ipAddr, 8888);
                        udpClient.Client.ReceiveTimeout = 2000;
                        udpClient.Send(boardcastData, boardcastData.Length, ipEndPoint);
                        Byte[] receiveBytes = udpClient.Receive(ref ipEndPoint);
                        string returnData = Encoding.ASCII.GetString(receiveBytes);
                        if (returnData.IndexOf("PMC Port is: ") != -1)
                        {
                            return Convert.ToInt32(returnData.Substring(returnData.IndexOf("PMC Port is: ") + 13, returnData.IndexOf(" IP: ") - returnData.IndexOf("PMC Port is: ") - 13));
                        }
                        return -1;
                    }
                    return -1;
                }
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Broadcasts from each IPv4 unicast address of every interface that is up and returns the
        /// first non-empty reply from any sender, without checking it for the port marker. Each
        /// address can take up to 5 s, so several silent interfaces add their timeouts together;
        /// errors on one address are swallowed and the next address is tried.
        /// </summary>
        private string SendMultiUDPBoardcast(bool isApp)
        {
            byte[] boardcastData;
            if (isApp)
            {
                boardcastData = Encoding.ASCII.GetBytes("pmihostpc");
            }
            else
            {
                boardcastData = Encoding.ASCII.GetBytes("LantaViaTool");
            }

            try
            {
                foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (networkInterface.OperationalStatus == OperationalStatus.Up)
                    {
                        foreach (UnicastIPAddressInformation ip in networkInterface.GetIPProperties().UnicastAddresses)
                        {
                            if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            {
                                try
                                {
                                    // Binding to the interface's own address with an ephemeral
                                    // port makes the broadcast go out from that interface and the
                                    // reply come back to the same socket.
                                    IPEndPoint localAdd = new IPEndPoint(ip.Address, 0);
                                    IPEndPoint ipEndPoint = new IPEndPoint(System.Net.IPAddress.Broadcast, 8888);

                                    using (MyUdpClient udpClient = new MyUdpClient(localAdd))
                                    {
                                        udpClient.Send(boardcastData, boardcastData.Length, ipEndPoint);
                                        // Set after sending but before the receive, so the wait
                                        // for a reply is bounded at 5 s.
                                        udpClient.Client.ReceiveTimeout = 5000;
                                        IPEndPoint RemoteIpEndPoint = new IPEndPoint(IPAddress.Any, 0);
                                        Byte[] receiveBytes;
                                        string returnData;
                                        try
                                        {
                                            receiveBytes = udpClient.Receive(ref RemoteIpEndPoint);
                                            returnData = Encoding.ASCII.GetString(receiveBytes);
                                        }
                                        catch
                                        {
                                            // A timeout or receive error counts as no reply, and
                                            // the loop moves on to the next address.
                                            returnData = "";
                                        }
                                        if (returnData != "")
                                        {
                                            return returnData;
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
                return "";
            }
            catch (Exception )
            {
                return "";
            }
        }

        ///<summary>
        ///Force TCP reconnect
        ///</summary>
        public void ForceTCPReconnect()
        {
            // Closes the socket only when it is connected; errors are ignored because the cached
            // state is reset below either way.
            try
            {
                if (_tcpClient != null && _tcpClient.Connected)
                {
                    DisconnectPMC();
                }
            }
            catch
            { }
            // Clearing the endpoint forces the next ConnectPMC() to run discovery; clearing
            // previouslyConnected stops the next poll from reporting this as a cable loss.
            // _isConnected is left unchanged here.
            _serverIP = "";
            _serverPort = 0;
            previouslyConnected = false;
        }

        /// <summary >
        /// Check ethernet connection to poll the PMC to see if it is still connected.
        /// </summary>
        public bool CheckPMCConnection()
        {
            TCPRTN returnVal = TCPRTN.EXCEPTION;
            bool conn = false;

            try
            {
                // Poll with SelectRead and a zero wait returns true when data is waiting or when
                // the peer has closed; a one-byte Peek tells the two apart, returning 0 only on
                // close, and leaves any waiting reply bytes in the stream.
                if (_tcpClient != null && _tcpClient.Client != null && _tcpClient.Client.Connected)
                {
                    if (_tcpClient.Client.Poll(0, System.Net.Sockets.SelectMode.SelectRead))
                    {
                        byte[] buff = new byte[1];
                        if (_tcpClient.Client.Receive(buff, System.Net.Sockets.SocketFlags.Peek) == 0)
                        {
                            // Client disconnected
                            conn = false;
                        }
                        else
                        {
                            conn = true;
                        }
                    }
                    else
                        conn = true;
                }
                else
                {
                    conn = false;
                }
            }
            catch (Exception conError_code)
            {
                // Client disconnected
                conn = false;
                // After a socket error the client is closed and replaced by an unconnected one, so
                // later checks find Connected false without touching the failed socket.
                try
                {
                    this.errMessage = conError_code.Message;
                    if (this._tcpClient != null && this._tcpClient.Client != null)
                    {
                        DisconnectPMC();
                        this._tcpClient = new TcpClient();
                    }
                }
                catch{;}
            }
            try
            {
                if (conn == true)
                {
                    returnVal = TCPRTN.CONNECTED;
                    if (_isConnected != true)
                    {
                        _isConnected = true;
                        // A false-to-true transition fires the event, whose handler sends a
                        // version command over this socket.
                        this.ConnectionEventTrigger();
                    }
                }
                else
                {
                    returnVal = TCPRTN.NOCONNECTION;
                    // A loss after a successful connect clears the cached endpoint and sets the
                    // cable flag, so the next ConnectPMC() waits and rediscovers; LOSTCONNECTION
                    // is only internal, since the method returns true for CONNECTED alone.
                    if (previouslyConnected == true)
                    {
                        _serverIP = "";
                        _serverPort = 0;
                        isCableDisconnected = true;
                        returnVal = TCPRTN.LOSTCONNECTION;
                    }
                    // Cleared so that only the first poll after a loss is treated as a loss of an
                    // established link.
                    previouslyConnected = false;
                    if (_isConnected == true)
                    {
                        _isConnected = false;
                        this.ConnectionEventTrigger();
                    }
                }
            }
            catch (Exception Ex)
            {
                this.errMessage = Ex.Message;
                returnVal = TCPRTN.EXCEPTION;
            }

            if (returnVal == TCPRTN.CONNECTED)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Collects every controller that answers the broadcast on each active IPv4 address, not
        /// just the first. Returns CONNECTIONAVAILABLE when at least one was found, NOCONNECTION
        /// when none were, and EXCEPTION only when listing the interfaces fails.
        /// </summary>
        public TCPRTN ScanConnections(out NetworkDataList netDataList)
        {

            byte[] boardcastData = Encoding.ASCII.GetBytes("pmihostpc");
            netDataList = new NetworkDataList();
            try
            {
                foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (networkInterface.OperationalStatus == OperationalStatus.Up)
                    {
                        foreach (UnicastIPAddressInformation ip in networkInterface.GetIPProperties().UnicastAddresses)
                        {
                            if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            {
                                try
                                {
                                    IPEndPoint localAdd = new IPEndPoint(ip.Address, 0);
                                    IPEndPoint ipEndPoint = new IPEndPoint(System.Net.IPAddress.Broadcast, 8888);

                                    using (MyUdpClient udpClient = new MyUdpClient(localAdd))
                                    {
                                        udpClient.Send(boardcastData, boardcastData.Length, ipEndPoint);
                                        // The first reply on each address may take up to 3 s;
                                        // after any reply the wait drops to 500 ms, so the loop
                                        // ends half a second after the last controller answers.
                                        udpClient.Client.ReceiveTimeout = 3000;
                                        IPEndPoint RemoteIpEndPoint = new IPEndPoint(IPAddress.Any, 0);
                                        Byte[] receiveBytes;
                                        string returnData;
                                        bool isreceiveDataContinue = true;
                                        do
                                        {
                                            try 
                                            { 
                                                receiveBytes = udpClient.Receive(ref RemoteIpEndPoint);
                                                returnData = Encoding.ASCII.GetString(receiveBytes);
                                                if (returnData.IndexOf("PMC Port is: ") != -1)
                                                {
                                                    SingleNetworkData networkData = new SingleNetworkData();
                                                    // Same parsing as ConnectPMC(); a reply that fails
                                                    // to convert throws, which ends the receive loop for
                                                    // this address and drops any later replies to it.
                                                    networkData.IpAddress = returnData.Substring(returnData.IndexOf(" IP: ") + 5, returnData.Length - returnData.IndexOf(" IP: ") - 5);
                                                    networkData.PortNumber = Convert.ToInt32(returnData.Substring(returnData.IndexOf("PMC Port is: ") + 13, returnData.IndexOf(" IP: ") - returnData.IndexOf("PMC Port is: ") - 13));
                                                    // The same controller can answer on several
                                                    // interfaces, so entries are kept unique by IP; the
                                                    // first port seen for an IP is the one kept.
                                                    if (!netDataList.CheckIPAlreadyAdded(networkData.IpAddress))
                                                    {
                                                        netDataList.Add(networkData);
                                                    }
                                                }
                                                udpClient.Client.ReceiveTimeout = 500;
                                            }
                                            catch
                                            {
                                                isreceiveDataContinue = false;
                                            }
                                        } while (isreceiveDataContinue);
                                    }
                                }
                                catch (Exception )
                                {
                                }
                            }
                        }
                    }
                }

                if (netDataList.Count > 0)
                {
                    return TCPRTN.CONNECTIONAVAILABLE;
                }
                return TCPRTN.NOCONNECTION;
            }
            catch (Exception )
            {
                return TCPRTN.EXCEPTION;
            }
        }

        /// <summary >
        /// Send a command and receive a response via PMC TCP communication.
        /// </summary>
        /// <param name="cmd_id">Command number</param>
        /// <param name="CMDSize">Size of DataBuffer in bytes not counting the 8 byte cmdsndstruct used in xidComm.TxBuf</param>
        /// <param name="RCVSize">Expected size of response buffer in bytes not counting the 9 byte cmdrcvstruct</param>   
        public bool SendAndReceivePMCCmd(uint cmd_id, uint CMDSize, uint RCVSize, bool requestCompressedReply = false, bool bCompressRequest = true)
        {
            // The whole exchange, from clearing stale input to reading the full reply, runs under
            // tcpLocker, so replies cannot interleave between threads; the lock is reentrant,
            // which lets the version query from ConnectionEventTrigger send while it is held.
            lock (tcpLocker)
            {
                Boolean retval = true;
                // Refuses to send unless a connect or poll has marked the link as up.
                if (_isConnected == true)
                {
                    try
                    {
                        // The command id goes into bytes 0-3 and the payload length into bytes 4-7
                        // of DataBuffer, in host byte order, overwriting whatever the caller left
                        // there.
                        byte[] ba = System.BitConverter.GetBytes(cmd_id);
                        System.Buffer.BlockCopy(ba, 0, DataBuffer, 0, ba.Length);

                        ba = System.BitConverter.GetBytes(CMDSize);
                        System.Buffer.BlockCopy(ba, 0, DataBuffer, 4, ba.Length);

                        NetworkStream stream = _tcpClient.GetStream();

                        communicationCancelationSource.Token.ThrowIfCancellationRequested();

                        // Discards bytes left over from an earlier exchange so the header read
                        // next belongs to this command; one Read takes whatever is already
                        // available.
                        if (stream.DataAvailable)
                        {
                            stream.Read(rcvBuffer, 0, RCVBUFFERSIZE); 
                        }

                        // Applies only when the server has been marked as supporting compression
                        // and the caller has not turned it off for this request.
                        if (PMLibCompatibility.IsServerCompressionSupported && bCompressRequest)
                        {
                            //compress data only if it's large enough
                            if (CMDSize + 8 > 10000)
                            {
                                // Compresses a copy that keeps the 8-byte header intact, sets byte
                                // 2 to 1 to flag a compressed request, and writes the new length
                                // back into bytes 4-7. For example, CMDSize 20000 gives 20008
                                // bytes; if that compresses to 5008, CMDSize becomes 5000.
                                byte[] sendData = new byte[CMDSize + 8];
                                Array.Copy(DataBuffer, sendData, CMDSize + 8);
                                sendData = CompressionHelper.CompressWithOffset(sendData, 8);
                                if (sendData.Length > 2)
                                {
                                    sendData[2] = 1;
                                }

                                Array.Copy(sendData, DataBuffer, sendData.Length);
                                CMDSize = System.Convert.ToUInt32(sendData.Length - 8);
                                System.Buffer.BlockCopy(BitConverter.GetBytes(CMDSize), 0, DataBuffer, 4, 4);

                            }
                            

                            if (requestCompressedReply)
                            {
                                // Bit 0x2 in byte 2 asks for a compressed reply; byte 2 lies in
                                // the upper half of the command id word, and the reply id is read
                                // back from bytes 0-1 only.
                                DataBuffer[2] = (byte)(DataBuffer[2] | (byte)0x2);
                            }
                        }

                        // Writes may block up to 2 minutes; a failed write returns false without
                        // changing the connection state.
                        stream.WriteTimeout = 120000;
                        try
                        {
                            communicationCancelationSource.Token.ThrowIfCancellationRequested();
                            stream.Write(DataBuffer, 0, (int)CMDSize + (int)8);
                        }
                        catch
                        {
                            return false;
                        }
                        
                        // Each read loop stops after 600 Read calls even if incomplete, which
                        // bounds how long a trickling or closed peer can hold the lock.
                        int TotalRead = 0;
                        int Rscnt = 0;
                        int MaxRetryCount = 600;
                        
                        // get header
                        stream.ReadTimeout = GetTCPReadTimeout(cmd_id);
                        // Reads until the 16-byte header is complete, pausing 5 ms after each
                        // partial read; each Read can block for the per-command timeout from
                        // GetTCPReadTimeout.
                        do
                        {
                            try
                            {
                                communicationCancelationSource.Token.ThrowIfCancellationRequested();
                                TotalRead += stream.Read(rcvBuffer, TotalRead, 16 - TotalRead);
                                     
                                Rscnt++;
                                if (TotalRead < 16)
                                {
                                    System.Threading.Thread.Sleep(5);
                                }
                            }
                            catch (OperationCanceledException)
                            {
                                throw;
                            }
                            catch
                            {
                                // A header that is partly read means the stream is out of step, so
                                // the rest is drained and the call fails without touching the
                                // failure count.
                                if (TotalRead > 0)
                                {
                                    try
                                    {
                                        stream.ReadTimeout = TCPTIMEOUTCOUNT;
                                        if (stream.DataAvailable)
                                        {
                                            stream.Read(rcvBuffer, 0, RCVBUFFERSIZE); 
                                        }
                                    }
                                    catch
                                    { }
                                    return false;
                                }
                                else if (stream.ReadTimeout < TCPTIMEOUTCOUNT)
                                {
                                    this._failedCommandCounter++;
                                }

                                if (this._failedCommandCounter >= 3)
                                {
                                    this._isConnected = false;
                                    this.ConnectionEventTrigger();
                                }
                                return false;
                            }
                        } while (TotalRead < 16 && Rscnt < MaxRetryCount);
                        // A complete header loop means the controller is responding, so the
                        // failure count restarts; the body is then read with the 60 s timeout.
                        this._failedCommandCounter = 0;
                        stream.ReadTimeout = TCPTIMEOUTCOUNT;
                        // A header still short after 600 reads is treated as a failure, and
                        // whatever arrived is drained.
                        if (TotalRead == 16)
                        {
                            // Byte 2 of the reply header carries flags; bit 0x4 marks a compressed
                            // body.
                            byte messageType = rcvBuffer[2];

                            // The id is taken from bytes 0-1 only and written back as a full
                            // 4-byte int, which also clears the flag byte before callers read the
                            // header.
                            int retID = System.BitConverter.ToUInt16(rcvBuffer, 0);
                            System.Buffer.BlockCopy(System.BitConverter.GetBytes(retID), 0, rcvBuffer, 0, 4);

                            int[] retdataFieldSize = new int[1];
                            
                            // Bytes 4-7 give the body length in bytes, not counting the 16-byte
                            // header.
                            System.Buffer.BlockCopy(rcvBuffer, 4, retdataFieldSize, 0, 4);
                            int rcvLen = retdataFieldSize[0];

                            TotalRead = 0;
                            Rscnt = 0;

                            // The body must fit into rcvBuffer after the header; a larger declared
                            // length is drained and reported as failure.
                            if (rcvLen < (RCVBUFFERSIZE - 16))
                            {
                                // get the rest data
                                do
                                {
                                    try
                                    {
                                        communicationCancelationSource.Token.ThrowIfCancellationRequested();
                                        // The body is appended from offset 16, with the same 5 ms
                                        // pause and 600-read limit as the header.
                                        TotalRead += stream.Read(rcvBuffer, 16 + TotalRead, rcvLen - TotalRead);
                                        Rscnt++;
                                        if (TotalRead < rcvLen)
                                        {
                                            System.Threading.Thread.Sleep(5);
                                        }
                                    }
                                    catch (OperationCanceledException)
                                    {
                                        throw;
                                    }
                                    catch
                                    {
                                        // Any failure while reading the body drains what is
                                        // available and fails the call; only cancellation passes
                                        // through to the outer handler.
                                        if (stream.DataAvailable)
                                        {
                                            stream.Read(rcvBuffer, 0, RCVBUFFERSIZE); 
                                        }
                                        return false;
                                    }
                                } while (TotalRead < rcvLen && Rscnt < MaxRetryCount);

                                // Success needs the full body and a reply id equal to the command
                                // sent; anything else is treated as an out-of-step stream.
                                if (TotalRead >= rcvLen && retID == cmd_id)
                                {
                                    // A compressed body is expanded only when the caller asked for
                                    // compression and the reply is flagged as compressed.
                                    if (requestCompressedReply && ((messageType & 0x4) == 0x4))
                                    {
                                        byte[] temp = new byte[16 + rcvLen];
                                        Array.Copy(rcvBuffer, temp, temp.Length);
                                        try
                                        {
                                            // The body after the 16-byte header is expanded, and
                                            // its new length is written to both bytes 4-7 and
                                            // 12-15. For example, a 3000-byte body that expands to
                                            // 40000 bytes sets both words to 40000. If
                                            // decompression throws, rcvBuffer keeps the compressed
                                            // bytes and the call still returns true.
                                            temp = CompressionHelper.DecompressWithOffset(temp, 16);
                                            int dataLength = temp.Length - 16;

                                            System.Buffer.BlockCopy(BitConverter.GetBytes(dataLength), 0, temp, 4, 4);
                                            System.Buffer.BlockCopy(BitConverter.GetBytes(dataLength), 0, temp, 12, 4);

                                            System.Buffer.BlockCopy(temp, 0, rcvBuffer, 0, temp.Length);
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine("Failed to decompress data. " + ex);
                                        }

                                    }
                                   

                                    return true;
                                }
                                else
                                {
                                    // Unread bytes are dropped so the next exchange starts with a
                                    // clean stream.
                                    communicationCancelationSource.Token.ThrowIfCancellationRequested();
                                    if (stream.DataAvailable)
                                    {
                                        stream.Read(rcvBuffer, 0, RCVBUFFERSIZE); 
                                    }
                                    return false;
                                }
                            }
                            else
                            {
                                communicationCancelationSource.Token.ThrowIfCancellationRequested();
                                if (stream.DataAvailable)
                                {
                                    stream.Read(rcvBuffer, 0, RCVBUFFERSIZE); 
                                }
                                return false;
                            }
                        }
                        else
                        {
                            communicationCancelationSource.Token.ThrowIfCancellationRequested();
                            if (stream.DataAvailable)
                            {
                                stream.Read(rcvBuffer, 0, RCVBUFFERSIZE); 
                            }
                            return false;
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // A cancellation comes from DisconnectPMC on another thread; the
                        // connection state is left to whatever code did the disconnecting.
                        errMessage = "Operation is canceled.";
                        retval = false;
                    }
                    catch (Exception queryex)
                    {
                        // Any other exception is treated as a broken link: the endpoint is cleared
                        // if it had been established, listeners are told, and the socket is
                        // closed. The exception text is then replaced by a fixed timeout message.
                        errMessage = queryex.Message;
                        if (previouslyConnected == true)
                        {
                            _serverIP = "";
                            _serverPort = 0;
                            isCableDisconnected = true;
                        }
                        previouslyConnected = false;
                        errMessage = "TCP/IP connection timed out.";
                        if (_isConnected == true)
                        {
                            _isConnected = false;
                            this.ConnectionEventTrigger();
                        }
                        retval = false;

                        try
                        {
                            DisconnectPMC();
                        }
                        catch
                        { ;}
                    }
                }
                else
                {
                    // The loss event is raised here only if _isConnected changed to true in the
                    // meantime.
                    errMessage = "TCP/IP is not connected yet!";
                    if (_isConnected == true)
                    {
                        _isConnected = false;
                        this.ConnectionEventTrigger();
                    }
                    retval = false;
                }
                return retval;
            }
        }

        /// <summary>
        /// Returns the header read timeout in milliseconds for a command id: 5000, 10000, 60000 or
        /// 120000. The id is matched against the TM4A ids first and then against the AM4A ids, so
        /// an id listed in the TM4A set always gets the TM4A timeout; any other id gets 10000.
        /// </summary>
        private int GetTCPReadTimeout(uint cmd_id)
        {
            try
            {
                switch ((TM4ACmdID)(int)cmd_id)
                {
                    case TM4ACmdID.TMXI_FC_TM4A_INITIALIZE_TMS:
                    case TM4ACmdID.TMXI_FC_TM4A_TERMINATE_TMS:
                    case TM4ACmdID.TMXI_FC_TM4A_GET_TRACE:
                        return 5000;
                    case TM4ACmdID.TMXI_FC_TM4A_SET_MACHINE_CONSTANT:
                    case TM4ACmdID.TMXI_FC_TM4A_GET_MACHINE_CONSTANT:
                        return 120000;//2min
                    case TM4ACmdID.TMXI_FC_TM4A_REBOOT_PMC:
                    case TM4ACmdID.TMXI_FC_TM4A_GET_FACTORY_PARAMS:
                    case TM4ACmdID.TMXI_FC_TM4A_GET_FLYWAY_INFO:
                    case TM4ACmdID.TMXI_FC_TM4A_GET_EXT_HES:
                    case TM4ACmdID.TMXI_FC_TM4A_GET_CSC_RESULT:
                    case TM4ACmdID.TMXI_FC_TM4A_ACTIVATE_WFLASH:
                    case TM4ACmdID.TMXI_FC_TM4A_ACTIVATE_RFLASH:
                    case TM4ACmdID.TMXI_FC_TM4A_GET_FLASH_DATA:
                    case TM4ACmdID.TMXI_FC_TM4A_REBOOT_FLYWAY:
                    case TM4ACmdID.TMXI_FC_TM4A_ACTIVATE_WFIRMW:
                    case TM4ACmdID.TMXI_FC_TM4A_ACTIVATE_RFIRMW:
                    case TM4ACmdID.TMXI_FC_TM4A_GET_TCINFO_DATA:
                    case TM4ACmdID.TMXI_FC_TM4A_GET_DSA_RESULTS:
                    case TM4ACmdID.TMXI_FC_TM4A_SET_PMC_IP_ADDR:
                    case TM4ACmdID.TMXI_FC_TM4A_READ_ERR_LOG:
                    case TM4ACmdID.TMXI_FC_TM4A_UPDATE_LICENSE_FILE:
                    case TM4ACmdID.TMXI_FC_TM4A_READ_WARNING_LOG:
                    case TM4ACmdID.TMXI_FC_TM4A_ACTIVATE_TM4A_AM4A_PARAMETERS:
                    case TM4ACmdID.TMXI_FC_TM4A_READ_UCMCS_DES_FILE:
                    case TM4ACmdID.TMXI_FC_TM4A_READ_FCMCS_DES_FILE:
                    case TM4ACmdID.TMXI_FC_TM4A_CONFIG_PMC_IP:
                    case TM4ACmdID.TMXI_FC_TM4A_EDIT_TRAJ:
                        return 60000;
                    default:
                        switch ((AM4ACmdID)(int)cmd_id)
                        {
                            case AM4ACmdID.AMXI_FC_AM4A_ASYN_MOTION:
                            case AM4ACmdID.AMXI_FC_AM4A_AUTO_DRIVING:
                                return 10000;
                            case AM4ACmdID.AMXI_FC_AM4A_GET_TRACE:
                                return 5000;
                            case AM4ACmdID.AMXI_FC_AM4A_GET_XBOT_PAYLOAD:
                            case AM4ACmdID.AMXI_FC_AM4A_GET_XBOT_PAYLOAD_EX:
                            case AM4ACmdID.AMXI_FC_AM4A_READ_XBOT_EDOC:
                            case AM4ACmdID.AMXI_FC_AM4A_GET_IR_VARS:
                                return 60000;
                            default:
                                return 10000;
                        }
                }
            }
            catch
            {
                return 60000;
            }
        }

        public bool isTCPFree()
        {
            // Waits up to 60 s on a named system mutex, which any process opening the same name
            // shares. A true result means the calling thread now owns it and must call ReleaseTCP
            // from that same thread.
            return this.criticalsection.WaitOne(TCPTIMEOUTCOUNT);
        }

        /// <summary >
        /// Get IP address of the connected PMC.
        /// </summary>
        internal string CurrIPAddress()
        {
            try
            {
                // An empty string means no client exists or it is not connected; any failure
                // reading the endpoint also yields an empty string.
                if (_tcpClient?.Client == null)
                {
                    return "";
                }
                if (_tcpClient?.Connected ?? false)
                {
                    string ipAddr = _tcpClient.Client.RemoteEndPoint.ToString();
                    // Need to get rid of the port number element
                    int indx = ipAddr.IndexOf(":");
                    // For a remote endpoint shown as "<address>:11000", everything from the first
                    // colon on is removed, leaving the address text.
                    if (indx > 0)
                    {
                        ipAddr = ipAddr.Substring(0, indx);
                    }
                    return ipAddr;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception )
            {
                return "";
            }

        }

        public void ReleaseTCP()
        {
            // Mutex ownership belongs to a thread, so ReleaseMutex throws if the calling thread
            // does not hold the mutex through isTCPFree.
            criticalsection.ReleaseMutex();
        }

        /// <summary>
        /// Called after each change of _isConnected. On gain it turns compression off and records
        /// the controller and server versions from a version command, or zeros when that command
        /// fails; on loss it resets the shared compatibility values. In both cases the public event
        /// fires only when no update is in progress.
        /// </summary>
        private void ConnectionEventTrigger()
        {
            if (_isConnected)
            {
                PMLibCompatibility.IsServerCompressionSupported = false;
                uint tmsVer;
                uint pmVer;
                // The command runs on the connection just marked as up, so events raised while
                // connecting arrive after the versions are already recorded.
                if (GetPMCVerNumber(out tmsVer, out pmVer) == 0)
                {
                    PMLibCompatibility.PMCVersion = (int)tmsVer;
                    PMLibCompatibility.ServerVersion = (int)pmVer;
                }
                else
                {
                    PMLibCompatibility.PMCVersion = 0;
                    PMLibCompatibility.ServerVersion = 0;
                }
                if (!IsUpdatingPmc)
                {
                    EventGainedNetworkConnection?.Invoke(this, "Gained Network Connection");
                }
            }
            else
            {
                PMLibCompatibility.LostConnectionResetValues();
                if (!IsUpdatingPmc)
                {
                    EventLostNetworkConnection?.Invoke(this, "Lost Network Connection");
                }
            }
        }

        /// <summary>
        /// Sends the version command with an 8-byte zero payload and returns the status word from
        /// rcvBuffer[8..11], or -1 when the exchange fails; on success the two versions are read
        /// from offsets 16 and 20. DataBuffer is replaced with a new 16-byte array, so anything a
        /// caller had placed there is gone.
        /// </summary>
        public int GetPMCVerNumber(out uint tmsVer, out uint pmVer)
        {
            int response = 0;
            uint cmd_id;
            uint tx_datalen;
            uint rx_datalen;
            uint[] temp = new uint[1];
            tmsVer = 0;
            pmVer = 0;

            // Holding PMCXILock keeps other users of this lock from rebuilding DataBuffer between
            // its allocation here and the send.
            lock (this.PMCXILock)
            {
                cmd_id = (uint)TM4ACmdID.TMXI_FC_TM4A_GET_VERSION;
                tx_datalen = 8;
                rx_datalen = 20;
                DataBuffer = new byte[tx_datalen + 8];//add 8 bytes header

                if (this.SendAndReceivePMCCmd(cmd_id, tx_datalen, rx_datalen))
                {
                    System.Buffer.BlockCopy(rcvBuffer, 8, temp, 0, 4);
                    response = (int)temp[0]; 

                    System.Buffer.BlockCopy(rcvBuffer, 16, temp, 0, 4);
                    tmsVer = temp[0];

                    System.Buffer.BlockCopy(rcvBuffer, 20, temp, 0, 4);
                    pmVer = temp[0];

                }
                else
                {
                    response = -1;
                }
            }
            return response;
        }
        #region Events
        public event EventHandler<string> EventGainedNetworkConnection;

        public event EventHandler<string> EventLostNetworkConnection;

        public event EventHandler<string> EventPMCNotResponding
        {
            add {; }
            remove {; }
        }
        #endregion

        /// <summary>
        /// A UDP client with broadcast enabled and DontRoute set, so discovery datagrams go only to
        /// directly attached networks and never through a gateway.
        /// </summary>
        private class MyUdpClient : UdpClient
        {
            public MyUdpClient()
            {
                var sock = Client;
                sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
                sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, 1);
            }

            /// <summary>
            /// The bound form lets each discovery pass send from, and receive on, one chosen
            /// interface address.
            /// </summary>
            public MyUdpClient(IPEndPoint ipLocalEndPoint)
                : base(ipLocalEndPoint)
            {
                var sock = Client;
                sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
                sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, 1);
            }
        }
    }
}
