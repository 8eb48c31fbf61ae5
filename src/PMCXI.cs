/*
 * Finds a controller by UDP broadcast to port 8888, keeps one TCP connection to it, and runs
 * framed request/reply commands over that connection. ConnectPMC(bool) discovers a port and
 * address when none is known. ConnectPMC(string,int) then installs a fresh TcpClient and
 * cancellation source under tcpLocker. Command wrappers fill DataBuffer under PMCXILock and call
 * SendAndReceivePMCCmd, which holds tcpLocker for the whole write and read, so commands never
 * interleave on the stream. ReadReply checks the reply header and body, and any mismatch, timeout
 * or error drops the connection so the next connect starts clean. State changes raise the gained
 * and lost events, and failures are written to Trace.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Threading;
using System.Security.Permissions;

namespace IXTELIX
{
    /// <summary>
    /// The TcpClient, both buffers and the connection flags are per-instance state that every
    /// command reuses. Command wrappers serialize on PMCXILock and the socket work on tcpLocker.
    /// </summary>
    sealed internal class PMCXI
    {
        public event System.EventHandler<string> EventPMCNotResponding
        {
            add
            {
            }
            remove
            {
            }
        }
        public const double RTSAMPLETIME = 0.001;
        public const double SMSAMPLETIME = 0.006;
        public const int TCPIPTIMEOUT = -1; //TCP/IP Timeout

        /// <summary>
        /// Zero together with an empty _serverIP means no controller address is known;
        /// ConnectPMC(bool) then broadcasts to find one, and the lost-connection paths reset both
        /// fields to this state.
        /// </summary>
        private int _serverPort = 0;

        /// <summary>
        /// Set when a connection that had been established is found lost, and cleared by the next
        /// successful connect. While set, ConnectPMC(bool) waits 5 s before each broadcast.
        /// </summary>
        public bool IsTCPCableDisconnected
        {
            get
            {
                return isCableDisconnected;
            }
        }
        /// <summary>
        /// Target for both the TCP connect and PingPMC. ConnectPMC(string,int) overwrites this and
        /// DEFAULTPORT with the endpoint it is given.
        /// </summary>
        private string DEFAULTREMOTEIP = "127.1.1.1";
        private int DEFAULTPORT = 11000;
        private string _serverIP = "";

        #region constant varieties
        /// <summary>
        /// None of these limits is read by the code in this class.
        /// </summary>
        public const int MAXWFSTEPS = 1000; //max workflow steps
        public const int MAXWSPSTEP = 4; //max number of WorkStation per step
        public const int MAXMOVER = 250; //max number of mover
        public const int MAXTILE = 200; //max num of allocated tiles per mover
        public const int MAXFOOTPRINT = 500; //max number of movement steps
        public const int MAXTRAFFICROAD = 1000; //max traffic roads
        public const int MAXQBNUM = 100; //max queueing blocks
        public const int MAXCARRIER = 32; //max number of carriers
        public const int MAXRMOVER = 200; //max robot movers
        public const int MAXWSNUM = 50; //max number of workstations
        public const int MAXRESTZONENUM = 10; //max number of resting zones
        public const int MAXXIDZONENUM = 200; //reserved
        public const int MAXSHORTAXES = 5;	//max shortaxis Thresholds
        public const int MAXDOF = 7; //Xbot DOF
        public const int MAXTCCTRLPARAMS = 384; //max number of TC control parameters
        public const int MAXTCCALIBPARAMS = 2048; //max number of TC calibration parameters
        public const int MAXTCFLASHBUFFER = 65536 + 4; //should be + TCTLVINFSIZE 
        public const int MAXTCINFOLEN = 16384;
        public const int MAXDSABUFFER = 4 * 5000;
        public const int MAXFBAXIS = 70;
        public const int MAXCTRLAXIS = 448;
        public const int MAXTRAJLEN = 1024; //TrajectorySize
        public const int MAXTRAJBUF = 1792;
        public const int MAXCAMTRAJBUF = 256;
        public const int MAXDEMOTRAJBUF = 112;
        public const int MAXMOVERSHAPE = 26;
        public const int MAXSYNXBOTNUM = 4;
        public const int MAXTRAJNUM = 64;		//pseudo number
        public const int MAXDEMOTRAJNUM = 4;    //pseudo number
        public const int MAXERRCODEBATCH = 7;
        public const int MAXTRJLABELSIZE = 200;
        public const int MAXGROUPNUM = 50;   // max group number
        public const int MAXMACRONUM = 64;	//max macros: total 14KB should fit in package size
        public const int MAXMACRODATASIZE = 128; //payload per macro: data + command headers and footers    
        public const int MAXMACROBUFFERSIZE = 200; // buffer size for reading (write buffer is MAXMACRODATASIZE + command header and footer)
        public const int MAXFLWCONFIGSTEPS = 128;
        public const int MAXPMCBORDERNUM = 12; //max border edges
        public const int MAXBORDEREDGENUM = 32; //max edges per border zip
        public const int MAXPMCPROVNUM = 50; //max provisional zones
        public const int MAXPROVEDGENUM = 22; //max edges per pro zip
        public const int MAXPROVCFGSTEPS = 16; //max steps for provisional config
        public const int MAXDOCONFIGNUM = 5; //max number of digital output groups
        public const int MAXDICONFIGNUM = 22; //max number of digital input groups
        public const int MAXDIGITALIO = 128;       // max Digital inputs and outputs
        public const int MAXEXTDIONUM = 32;
        public const int MAXXBOTSETTINGNUM = 14;  //max user setting parameters for movers
        public const int MAXMOVERPROPERTYCOUNT = 8; //max user specified properties
        public const int MAXSTMXBOTNUM = 8; //max XBOT numbers for StickMover
        public const int MAXTRACEBUF = 10 * 10000; //max trace size per channel
        public const int MAXTRACEBUFBG = 10 * 1000; //max trace size per channel
        public const int MAXFLWCONFIGWORDS = 32; //max words of configuration

        /// <summary>
        /// Written out as FIRMWPAGESPERPACKET times FIRMWPAGESIZE: 152044 × 32 = 4,865,408.
        /// </summary>
        public const int MAXFIRMWBUFSIZE = (152044 * 32); //max firmware word size
        public const int FIRMWPAGESIZE = 32; //firmware page
        public const int FIRMWPAGESPERPACKET = 152044; //Max firmware a signle packet can hold
        public const int MAXS4RSFIRMWPAGES = 589824;
        public const int MAXREGFIRMWPACKETS = 1;
        public const int MAXS4RSFIRMWPACKETS = 4;

        public const int FLWTYPEREGULAR = 0;
        public const int FLWTYPES4RS = 0x15;

        //Wide Firmware 
        public const int MAXWIDEFIRMWBUFSIZE = 4865376;
        /// <summary>
        /// MAXWIDEFIRMWBUFSIZE above is this capacity times the 32-word page: 152043 × 32 =
        /// 4,865,376, one page fewer than MAXFIRMWBUFSIZE.
        /// </summary>
        public const int WIDEPAGESPERPACKET = 152043; //WideFirmware capacity of a single packet
        public const int WIDESTATUSFLYWAYS = 16; //How many flyways we collect status from for a wide firmware programming operation.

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
        public const int MAXXBOTSINROAD = 64;
        public const int MAXSWVIALS = 100;
        #endregion

        /// <summary>
        /// Allocated once as rcvBuffer. A reply body may use everything except the 16-byte header,
        /// so a declared size above 10,999,984 bytes is rejected as ImplausibleSize.
        /// </summary>
        private const int RCVBUFFERSIZE = 11000000;   //TCP/IP read buffer size
        /// <summary>
        /// Wait limit for isTCPFree on the named mutex.
        /// </summary>
        private const int TCPTIMEOUTCOUNT = 60000;    //TCP/IP timeout in ms
        private const int LATEREPLYTHRESHOLD = 1000;
        /// <summary>
        /// Commands whose read timeout exceeds this 10 s limit skip the early ping check and always
        /// wait their full timeout.
        /// </summary>
        private const int LATEREPLYPINGMAXTIMEOUT = 10000;
        /// <summary>
        /// Each ping waits up to 1 s, and IsPMCUnreachable spaces its attempts at least this far
        /// apart.
        /// </summary>
        private const int PINGTIMEOUT = 1000;
        /// <summary>
        /// Two failed pings in a row are needed before a silent controller is declared unreachable,
        /// which costs at least 2 s.
        /// </summary>
        private const int UNREACHABLEPINGCOUNT = 2;
        private int _failedCommandCounter;
        /// <summary>
        /// Set by a successful TCP connect. A failure that finds it true clears the known address,
        /// marks the cable as disconnected and resets it.
        /// </summary>
        private bool previouslyConnected = false;
        private bool isCableDisconnected = false;
        /// <summary>
        /// Outgoing frame. The caller sizes it and writes the payload from offset 8.
        /// SendAndReceivePMCCmdCore then writes the command id at 0 and the payload size at 4, and
        /// sends CMDSize + 8 bytes.
        /// </summary>
        public byte[] DataBuffer;
        public IntPtr DataBufPtr;
        /// <summary>
        /// Reply buffer allocated on the first connect and reused by every command: a 16-byte
        /// header, then the body from offset 16. Its contents hold only until the next command
        /// overwrites them.
        /// </summary>
        public byte[] rcvBuffer;
        /// <summary>
        /// Holds the text of the most recent failure. The success path does not clear it.
        /// </summary>
        public string errMessage;
        private TcpClient _tcpClient;
        /// <summary>
        /// A named Mutex is visible to every process on the machine that opens the same name, so
        /// isTCPFree and ReleaseTCP coordinate across processes as well as threads.
        /// </summary>
        private Mutex criticalsection = new Mutex(false, "PMCXICriticalSection");
        /// <summary>
        /// CMDSENDOFFSET matches the 8-byte request header written at offsets 0 and 4.
        /// CMDRCVSTASIZE matches the 16-byte reply header that ReadReply reads before the body.
        /// </summary>
        public const int CMDSENDOFFSET = 8;
        public const int CMDRCVOFFSET = 8;
        public const int CMDRCVSTASIZE = 16;
        public const int CMDRCVXMLSTRLEN = 3000;
        /// <summary>
        /// Last state reported through the events. Every writer changes it only on a real
        /// transition and then calls ConnectionEventTrigger, so each event fires once per change.
        /// </summary>
        private bool _isConnected = false;
        /// <summary>
        /// True only when the controller answered a ping right after connecting; a null or false
        /// ping leaves it false. It gates the early unreachable check in SendAndReceivePMCCmdCore.
        /// </summary>
        private bool _isPingUsable = false;

        /// <summary>
        /// Outer lock, taken by command wrappers such as GetPMCVerNumber around filling DataBuffer
        /// and reading rcvBuffer. tcpLocker is taken inside it; this class never takes them in the
        /// opposite order.
        /// </summary>
        public object PMCXILock = new object();
        private ManualResetEvent connectDone = new ManualResetEvent(false);
        private ManualResetEvent receiveDone = new ManualResetEvent(false);
        /// <summary>
        /// Replaced on every ConnectPMC(string,int) and cancelled by DisconnectPMC. Until it is
        /// replaced, every cancellation check throws, so a reader on a dropped connection stops at
        /// its next check.
        /// </summary>
        private CancellationTokenSource communicationCancelationSource;
        /// <summary>
        /// Held for the whole send and read of a command and while a new TcpClient is swapped in,
        /// so a reconnect waits for any in-flight command to finish.
        /// </summary>
        private object tcpLocker = new object();
        /// <summary>
        /// Single shared instance, created when the type is first used.
        /// </summary>
        internal static readonly PMCXI PmcxiStatic = new PMCXI();

        /// <summary>
        /// While true, ConnectionEventTrigger raises no events, although _isConnected still
        /// changes.
        /// </summary>
        public bool IsUpdatingPmc = false;
        private readonly bool _isServerCompressionSupported;

        /// <summary>
        /// Starts with a live cancellation source, so cancellation checks pass before the first
        /// connect. rcvBuffer stays null until ConnectPMC(string,int) allocates it, and DataBuffer
        /// stays null until a caller assigns it.
        /// </summary>
        internal PMCXI()
        {
            communicationCancelationSource = new CancellationTokenSource();
            _failedCommandCounter = 0;
        }
        /// <summary>
        /// Returns at once if CheckPMCConnection still sees a live socket. Otherwise, when no
        /// address is known, it broadcasts for one, and isApp picks which of the two request
        /// strings is sent. With an address it connects over TCP. A false result does not say
        /// whether discovery or the connect failed.
        /// </summary>
        public bool ConnectPMC(bool isApp = true)
        {
            if (CheckPMCConnection())
                return true;
            try
            {
                if (_serverPort == 0 || _serverIP == "")
                {
                    if (IsTCPCableDisconnected)
                    {
                        // Once a loss has been recorded, this delay is paid on every discovery
                        // attempt until a connect succeeds.
                        Thread.Sleep(5000); // we should wait more time in case the IP has been reconfigured.                
                    }
                    string rtnString = SendMultiUDPBoardcast(isApp);
                    // An empty string means no interface got a reply within its 5 s window. The
                    // address stays cleared, so the next call broadcasts again.
                    if (rtnString == "")
                    {
                        _isConnected = false;
                        _serverIP = "";
                        _serverPort = 0;
                        return false;
                    }
                    else
                        if (rtnString.IndexOf("PMC Port is: ") != -1)
                        {
                            // The port is the text between the 13-character marker and " IP: ";
                            // for a reply "PMC Port is: 1234 IP: x" it is 1234. If " IP: " is
                            // missing, the computed length is negative, Substring throws, and the
                            // catch below returns false.
                            _serverPort = Convert.ToInt32(rtnString.Substring(rtnString.IndexOf("PMC Port is: ") + 13, rtnString.IndexOf(" IP: ") - rtnString.IndexOf("PMC Port is: ") - 13));
                            // The address is everything after the 5-character " IP: " to the end
                            // of the reply.
                            _serverIP = rtnString.Substring(rtnString.IndexOf(" IP: ") + 5, rtnString.Length - rtnString.IndexOf(" IP: ") - 5);
                        }
                }
                // The address was either just discovered or kept from an earlier discovery; only
                // the loss paths and ForceTCPReconnect clear it.
                if (_serverIP != "" && _serverPort > 0)
                {
                    if (ConnectPMC(_serverIP, _serverPort) == TCPRTN.CONNECTED)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                // Reached when the reply had no port marker. A connection that was reported as
                // gained is now reported as lost.
                if (_isConnected)
                {
                    _isConnected = false;
                    ConnectionEventTrigger();
                }
                return false;
            }
            catch (Exception ex)
            {
                if (_isConnected)
                {
                    _isConnected = false;
                    ConnectionEventTrigger();
                }
                errMessage = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Connects to an explicit endpoint and makes it the target for later pings and connects.
        /// Any existing client is closed first and the loss reported. A fresh TcpClient and
        /// cancellation source are then installed under tcpLocker. Returns CONNECTED, NOCONNECTION,
        /// or EXCEPTION when anything throws; on EXCEPTION no event is raised and _isConnected
        /// stays false.
        /// </summary>
        public TCPRTN ConnectPMC(string ipAddress, int portNumber)
        {
            try
            {
                SingleNetworkData sData = new SingleNetworkData();
                sData.IpAddress = ipAddress;
                sData.PortNumber = portNumber;
                DEFAULTREMOTEIP = ipAddress;
                DEFAULTPORT = portNumber;
                // Allocated once and never resized, so the same 11,000,000 bytes are reused across
                // reconnects.
                if (rcvBuffer == null)
                {
                    rcvBuffer = new byte[RCVBUFFERSIZE];
                }
                try
                {
                    // Closing the old client also cancels its token, which the block below
                    // replaces. Errors are ignored so that a broken old client cannot stop the new
                    // connect.
                    if (_isConnected || (_tcpClient != null && _tcpClient.Client != null))  //if the tcp client object is open resent connection first
                    {
                        if (DisconnectPMC() && _isConnected)
                        {
                            _isConnected = false;
                            ConnectionEventTrigger();
                        }
                    }
                }
                catch
                {
                    // ignored
                }

                // Taking tcpLocker waits for any command still reading on the old client, and the
                // new client and token are installed in the same locked step.
                lock (tcpLocker)
                {
                    _tcpClient = new TcpClient();
                    communicationCancelationSource = new CancellationTokenSource();
                    _isConnected = false;
                    _failedCommandCounter = 0;
                }

                // Keepalive is configured before Connect, so it applies from the moment the
                // connection is up.
                EnableFastKeepAlive(_tcpClient.Client);
                // TcpClient.Connect throws on refusal or timeout, which goes straight to the outer
                // catch and returns EXCEPTION. The loop below runs only if Connect returned
                // without being connected.
                _tcpClient.Connect(DEFAULTREMOTEIP, DEFAULTPORT);  //try to reconnect, if failed select return false.
                ////////////////////////////////////////////////////connect
                int cnt = 0;
                // Retries up to 11 times, one second apart, so this adds at most about 11 s before
                // NOCONNECTION.
                while (_tcpClient.Connected == false)
                {
                    Thread.Sleep(1000);
                    _tcpClient.Connect(DEFAULTREMOTEIP, DEFAULTPORT);
                    cnt++;
                    if (cnt > 10)
                    {
                        break; // no real connection made
                    }
                }

                if (_tcpClient.Connected)
                {
                    // A null result, meaning the ping could not be sent, counts as unusable; only
                    // a real reply enables the early unreachable check.
                    _isPingUsable = PingPMC(PINGTIMEOUT) == true; // the fallback only exists if the ping is answered
                    previouslyConnected = true;
                    isCableDisconnected = false;
                    if (_isConnected != true)
                    {
                        _isConnected = true;
                        ConnectionEventTrigger();
                    }
                    return TCPRTN.CONNECTED;
                }
                else
                {
                    if (_isConnected == true)
                    {
                        _isConnected = false;
                        ConnectionEventTrigger();
                    }
                    return TCPRTN.NOCONNECTION;
                }
            }
            catch (Exception)
            {
                return TCPRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// Builds the three 32-bit fields that KeepAliveValues takes: enabled = 1, first probe
        /// after 1000 ms idle, then a probe every 1000 ms. If IOControl rejects this control code
        /// on the current platform, the exception is swallowed and only the plain KeepAlive option
        /// set first stays in effect.
        /// </summary>
        private static void EnableFastKeepAlive(Socket socket)
        {
            try
            {
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
                byte[] keepAlive = new byte[12];
                BitConverter.GetBytes((uint)1).CopyTo(keepAlive, 0);       //on/off
                BitConverter.GetBytes((uint)1000).CopyTo(keepAlive, 4);    //idle time ms
                BitConverter.GetBytes((uint)1000).CopyTo(keepAlive, 8);    //probe interval ms
                socket.IOControl(IOControlCode.KeepAliveValues, keepAlive, null);
            }
            catch (Exception)
            {
                // A failure here only lengthens the time before the connection is declared lost.
            }
        }

        /// <summary>
        /// Returns true on a ping reply, false on any other status such as a timeout, and null when
        /// Ping itself throws. Callers treat null as "cannot tell", not as "unreachable".
        /// </summary>
        private bool? PingPMC(int timeoutMs)
        {
            try
            {
                using (Ping pinger = new Ping())
                {
                    // Pings DEFAULTREMOTEIP, the address of the last ConnectPMC(string,int) call.
                    return pinger.Send(DEFAULTREMOTEIP, timeoutMs).Status == IPStatus.Success;
                }
            }
            catch (Exception)
            {
                // The ping may not be allowed by the local security policy; when it fails the full
                // TCP/IP timeout is applied.
                return null;
            }
        }

        /// <summary>
        /// Returns true only when both pings return false. A successful ping or a null result
        /// returns false at once, so on a host where ping throws the controller is never declared
        /// unreachable. Each attempt fills a full second: a ping that fails after 200 ms is
        /// followed by an 800 ms sleep.
        /// </summary>
        private bool IsPMCUnreachable()
        {
            for (int attempt = 0; attempt < UNREACHABLEPINGCOUNT; attempt++)
            {
                Stopwatch sw = Stopwatch.StartNew();
                bool? reachable = PingPMC(PINGTIMEOUT);
                if (reachable != false)
                {
                    return false;
                }
                // A failed ping can also return at once, so wait out the remainder of the one second interval.
                int remaining = PINGTIMEOUT - (int)sw.ElapsedMilliseconds;
                if (remaining > 0)
                {
                    Thread.Sleep(remaining);
                }
            }
            return true;
        }

        /// <summary>
        /// Closes first, so a Read blocked on the stream fails, then cancels, so the next
        /// cancellation check in ReadExactly or the command throws. Returns false when _tcpClient
        /// is null, because the null dereference lands in the catch. It does not change
        /// _isConnected; callers report the loss themselves.
        /// </summary>
        public bool DisconnectPMC()
        {
            // Each close is traced with the calling methods and thread, so a drop can be traced to
            // whoever asked for it.
            Diag("Connection closed (local port " + LocalPortText() + ") by " + Callers());
            try
            {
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
        /// Asks one known address for its port by unicast UDP to port 8888 and waits up to 2 s for
        /// the answer. Returns -1 for an unparsable address, a reply without the port marker, a
        /// receive timeout (Receive throws) or any other error. It uses its own socket and never
        /// touches the instance connection.
        /// </summary>
        public static int GetPMCPortInfo(string iPAddress, bool isApp = true)
        {
            byte[] sendBuffer;
            if (isApp)
            {
                sendBuffer = Encoding.ASCII.GetBytes("pmihostpc");
            }
            else
            {
                sendBuffer = Encoding.ASCII.GetBytes("LantaViaTool");
            }
            try
            {
                using (UdpClient sender = new UdpClient())
                {
                    IPAddress pmcIPAddress;
                    if (IPAddress.TryParse(iPAddress, out pmcIPAddress))
                    {
                        IPEndPoint iPEndPoint = new IPEndPoint(pmcIPAddress, 8888);
                        sender.Client.ReceiveTimeout = 2000;
                        sender.Send(sendBuffer, sendBuffer.Length, iPEndPoint);

                        // Receive replaces iPEndPoint with the sender's endpoint, so an answer
                        // from any host is accepted.
                        byte[] receivedData = sender.Receive(ref iPEndPoint);

                        string rtnString = Encoding.ASCII.GetString(receivedData);
                        if (rtnString.IndexOf("PMC Port is: ") != -1)
                        {
                            // Same port parsing as ConnectPMC(bool): the text between the marker
                            // and " IP: ".
                            return Convert.ToInt32(rtnString.Substring(rtnString.IndexOf("PMC Port is: ") + 13, rtnString.IndexOf(" IP: ") - rtnString.IndexOf("PMC Port is: ") - 13));

                        }
                        else
                            return -1;
                    }
                    return -1;
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Tries each up IPv4 address of each interface in turn. For each it broadcasts from a
        /// socket bound to that address and waits up to 5 s for one reply. The first non-empty
        /// reply is returned and later interfaces are not tried. With three IPv4 addresses and no
        /// controller this takes about 15 s before returning the empty string.
        /// </summary>
        private string SendMultiUDPBoardcast(bool isApp)
        {
            byte[] sendBuffer;
            if (isApp)
            {
                sendBuffer = Encoding.ASCII.GetBytes("pmihostpc");
            }
            else
            {
                sendBuffer = Encoding.ASCII.GetBytes("LantaViaTool");
            }

            try
            {
                foreach (NetworkInterface Network_Interface in NetworkInterface.GetAllNetworkInterfaces())
                {
                    // Find IPv4 interfaces that are up
                    if (Network_Interface.OperationalStatus == OperationalStatus.Up)
                    {
                        foreach (UnicastIPAddressInformation IP_Address_Info in Network_Interface.GetIPProperties().UnicastAddresses)
                        {
                            if (IP_Address_Info.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            {
                                try
                                {
                                    // Use more specific socket - otherwise Windows does some magic that results in sending broadcast via random port
                                    // This results in delays because that port is blocked for several seconds afterwards
                                    // This also effected additional packets that were send to the PMC from the application (e.g. simple ping) because if
                                    // that packet was sent before the broadcast timed out then it was ignored. Basically things were getting stuck in the buffer
                                    IPEndPoint meEndPoint = new IPEndPoint(IP_Address_Info.Address, 0);
                                    // Limited broadcast to port 8888, the same port GetPMCPortInfo
                                    // sends to.
                                    IPEndPoint sendEndPoint = new IPEndPoint(IPAddress.Broadcast, 8888);

                                    using (MyUdpClient udpClient = new MyUdpClient(meEndPoint))
                                    {
                                        udpClient.Send(sendBuffer, sendBuffer.Length, sendEndPoint);

                                        // Set after Send, so it bounds only the Receive below.
                                        udpClient.Client.ReceiveTimeout = 5000;

                                        var anyIp = new IPEndPoint(IPAddress.Any, 0);
                                        byte[] receivedData;
                                        string rt;

                                        try
                                        {
                                            // Takes the first datagram from any sender and returns
                                            // its text without checking for the port marker;
                                            // ConnectPMC(bool) does that check.
                                            receivedData = udpClient.Receive(ref anyIp);
                                            rt = Encoding.ASCII.GetString(receivedData);
                                        }
                                        catch
                                        {
                                            rt = string.Empty;
                                        }
                                        if (rt != string.Empty)
                                        {
                                            return rt;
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

            }
            catch (Exception)
            {

            }
            return "";
        }

        /// <summary>
        /// Closes a live socket and forgets the address, so the next ConnectPMC(bool) rediscovers
        /// by broadcast. Clearing previouslyConnected means the next failure is not treated as a
        /// cable loss. No event is raised and _isConnected is left as it was.
        /// </summary>
        public void ForceTCPReconnect()
        {
            //if we previously lost connection, then _serverIP is null.  If the user hits "reconnect" we should try the normal connect sequence by setting this to null
            try
            {
                if ((_tcpClient != null) && _tcpClient.Connected)
                    DisconnectPMC();
            }
            catch
            {
                // ignored
            }

            _serverIP = "";
            _serverPort = 0;
            previouslyConnected = false;
        }

        /// <summary>
        /// A liveness test that never blocks: TryEnter without a timeout returns at once. If a
        /// command holds tcpLocker, the connection is assumed alive. Otherwise a socket that
        /// Poll(0, SelectRead) reports readable with no bytes available has been closed by the
        /// peer. The result updates _isConnected and, for a lost connection that had been
        /// established, clears the address and marks a cable loss.
        /// </summary>
        public bool CheckPMCConnection()
        {
            TCPRTN rtn = TCPRTN.EXCEPTION;
            bool BConnection;
            bool lockTaken = false;
            try
            {
                Monitor.TryEnter(tcpLocker, ref lockTaken);
                // Socket.Connected reflects only the last socket operation, which is why the Poll
                // test follows it.
                if (_tcpClient is { Client: not null } && _tcpClient.Client.Connected)
                {
                    if (!lockTaken)
                    {
                        BConnection = true; // command in flight; a blocking Send(0) here could steal its reply
                    }
                    else if (_tcpClient.Client.Poll(0, SelectMode.SelectRead) && _tcpClient.Client.Available == 0)
                    {
                        Diag("Connection check: the PMC closed the connection (local port " + LocalPortText() + ")");
                        BConnection = false;
                    }
                    else
                    {
                        BConnection = true;
                    }
                }
                else
                {
                    BConnection = false;

                }
            }
            catch (Exception ex)
            {
                // An exception here closes the client and replaces it with a new, unconnected
                // TcpClient. Later checks then fail the Connected test until
                // ConnectPMC(string,int) runs.
                BConnection = false;
                Diag($"Connection check failed with {ex.GetType().Name}: {ex.Message} (local port " + LocalPortText() + ")");
                try
                {
                    errMessage = ex.Message;
                    if (_tcpClient != null && _tcpClient.Client != null)
                    {
                        DisconnectPMC(); //close TCP/IP
                        _tcpClient = new TcpClient(); //create new TCP/IP
                    }
                }
                catch { }

            }
            finally
            {
                // TryEnter may not have taken the lock, and Monitor.Exit on a lock that is not
                // held throws.
                if (lockTaken)
                {
                    Monitor.Exit(tcpLocker);
                }
            }

            try
            {
                if (BConnection)
                {
                    rtn = TCPRTN.CONNECTED;
                    if (!_isConnected)
                    {
                        _isConnected = true;
                        ConnectionEventTrigger();
                    }
                }
                else
                {
                    rtn = TCPRTN.NOCONNECTION;
                    // The first failure after an established connection yields LOSTCONNECTION
                    // internally, but only the bool is returned, so callers see false in both
                    // cases.
                    if (previouslyConnected == true)
                    {
                        _serverIP = "";
                        _serverPort = 0;
                        isCableDisconnected = true;
                        rtn = TCPRTN.LOSTCONNECTION;
                    }
                    previouslyConnected = false;
                    if (_isConnected)
                    {
                        _isConnected = false;
                        ConnectionEventTrigger();
                    }
                }
            }
            catch (Exception ex) //no connection
            {
                errMessage = ex.Message;
                rtn = TCPRTN.EXCEPTION;
            }

            return rtn == TCPRTN.CONNECTED ? true : false;
        }
        /// <summary>
        /// Collects every controller that answers, across all up IPv4 addresses. On each interface
        /// it waits 3 s for the first datagram and 500 ms for each later one, stopping at the first
        /// timeout, and drops duplicate IPs. If three controllers answer quickly on one interface,
        /// the loop ends about 500 ms after the last reply. Returns CONNECTIONAVAILABLE when at
        /// least one controller was found.
        /// </summary>
        public TCPRTN ScanConnections(out NetworkDataList netDataList)
        {
            // Always sends the application request string; unlike discovery, there is no isApp
            // choice here.
            byte[] sendBuffer = Encoding.ASCII.GetBytes("pmihostpc");
            netDataList = new NetworkDataList();
            try
            {
                foreach (NetworkInterface Network_Interface in NetworkInterface.GetAllNetworkInterfaces())
                {
                    // Find IPv4 interfaces that are up
                    if (Network_Interface.OperationalStatus == OperationalStatus.Up)
                    {
                        foreach (UnicastIPAddressInformation IP_Address_Info in Network_Interface.GetIPProperties().UnicastAddresses)
                        {
                            if (IP_Address_Info.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                try
                                {
                                    // Use more specific socket - otherwise Windows does some magic that results in sending broadcast via random port
                                    // This results in delays because that port is blocked for several seconds afterwards
                                    // This also effected additional packets that were send to the PMC from the application (e.g. simple ping) because if
                                    // that packet was sent before the broadcast timed out then it was ignored. Basically things were getting stuck in the buffer
                                    IPEndPoint meEndPoint = new IPEndPoint(IP_Address_Info.Address, 0);
                                    IPEndPoint sendEndPoint = new IPEndPoint(IPAddress.Broadcast, 8888);

                                    using (MyUdpClient udpClient = new MyUdpClient(meEndPoint))
                                    {
                                        udpClient.Send(sendBuffer, sendBuffer.Length, sendEndPoint);

                                        udpClient.Client.ReceiveTimeout = 3000;

                                        var anyIp = new IPEndPoint(IPAddress.Any, 0);


                                        bool hasReceivedSth = true;
                                        do
                                        {
                                            try
                                            {
                                                byte[] receivedData = udpClient.Receive(ref anyIp);
                                                string rt = Encoding.ASCII.GetString(receivedData);
                                                // Datagrams without the marker are skipped, but they
                                                // still shorten the timeout to 500 ms.
                                                if (rt.IndexOf("PMC Port is: ") != -1)
                                                {
                                                    SingleNetworkData netData = new SingleNetworkData();
                                                    netData.IpAddress = rt.Substring(rt.IndexOf(" IP: ") + 5, rt.Length - rt.IndexOf(" IP: ") - 5);
                                                    netData.PortNumber = Convert.ToInt32(rt.Substring(rt.IndexOf("PMC Port is: ") + 13, rt.IndexOf(" IP: ") - rt.IndexOf("PMC Port is: ") - 13));
                                                    if (!netDataList.CheckIPAlreadyAdded(netData.IpAddress))
                                                        netDataList.Add(netData);

                                                }

                                                ////////change timeout for furture received
                                                udpClient.Client.ReceiveTimeout = 500;
                                            }
                                            catch
                                            {
                                                // Any Receive failure, including the timeout, ends
                                                // the loop for this interface; the list keeps what
                                                // was already found.
                                                hasReceivedSth = false;
                                            }
                                        } while (hasReceivedSth == true);

                                    }
                                }
                                catch (Exception)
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
                else
                {
                    return TCPRTN.NOCONNECTION;
                }
            }
            catch (Exception)
            {
                return TCPRTN.EXCEPTION;
            }
        }

        /// <summary>
        /// UDP client with broadcast allowed and DontRoute set, so datagrams go only to directly
        /// attached networks and not through a gateway.
        /// </summary>
        private class MyUdpClient : UdpClient
        {
            public MyUdpClient()
            {
                var client = base.Client;
                client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
                client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, 1);
            }

            /// <summary>
            /// Binding to the given local address makes the broadcast leave through that interface.
            /// </summary>
            public MyUdpClient(IPEndPoint ipLocalEndPoint) : base(ipLocalEndPoint)
            {
                var client = base.Client;
                client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
                client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, 1);
            }
        }

        /// <summary>
        /// Snapshot of one send, kept for the failure trace: the sizes, the time since the write
        /// and the timeouts actually used.
        /// </summary>
        internal sealed class SendContext
        {
            public SendContext(uint cmdId, uint requestSize, int bufferLength)
            {
                CmdId = cmdId;
                RequestSize = requestSize;
                BufferLength = bufferLength;
            }

            public uint CmdId { get; }
            public uint RequestSize { get; }
            /// <summary>
            /// Length of DataBuffer at send time, reported next to RequestSize to show how much of
            /// the buffer the frame used.
            /// </summary>
            public int BufferLength { get; }
            public Stopwatch SinceSend { get; set; }
            public int HeaderTimeoutMs { get; set; }
            public int BodyTimeoutMs { get; set; }
            /// <summary>
            /// True when the early ping check ran and the controller answered, so a later timeout
            /// means it was reachable but silent on TCP.
            /// </summary>
            public bool PingAnsweredWhileWaiting { get; set; }
        }

        // Records every command a PMC socket reader is currently waiting in, so that a call which gives up on the PMC
        // can be matched with what another thread is doing at the same moment.
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<long, InFlightCall> InFlightCalls = new System.Collections.Concurrent.ConcurrentDictionary<long, InFlightCall>();
        /// <summary>
        /// Incremented atomically to key InFlightCalls, so two calls for the same command id never
        /// overwrite each other's entry.
        /// </summary>
        private static long _inFlightSequence;

        /// <summary>
        /// One waiting command as seen by other threads: its id, thread, start time and current
        /// phase.
        /// </summary>
        internal sealed class InFlightCall
        {
            public InFlightCall(uint cmdId, int threadId)
            {
                CmdId = cmdId;
                ThreadId = threadId;
                SinceUtc = DateTime.UtcNow;
            }

            public uint CmdId { get; }
            public int ThreadId { get; }
            public DateTime SinceUtc { get; }
            /// <summary>
            /// Volatile because the owning thread writes it while DescribeCallsInFlight reads it on
            /// another thread. Phases run from waiting for the connection lock, to sending, to
            /// waiting for the reply.
            /// </summary>
            public volatile string State = "waiting for the connection lock";
            /// <summary>
            /// Local TCP port at send time, which ties the call to one particular connection; 0
            /// when it could not be read.
            /// </summary>
            public int LocalPort;
        }

        /// <summary>
        /// Registers the call before waiting on tcpLocker, so a call queued behind another shows as
        /// waiting for the connection lock. The finally block removes it whatever the outcome.
        /// Returns true only when a complete reply for this command is in rcvBuffer; the reply
        /// length comes from the reply header.
        /// </summary>
        public bool SendAndReceivePMCCmd(uint cmd_id, uint CMDSize, uint RCVSize = 0, bool requestCompressedReply = false, bool bCompressRequest = true)
        {
            InFlightCall call = new InFlightCall(cmd_id, Thread.CurrentThread.ManagedThreadId);
            long sequence = Interlocked.Increment(ref _inFlightSequence);
            InFlightCalls[sequence] = call;
            try
            {
                return SendAndReceivePMCCmdCore(cmd_id, CMDSize, RCVSize, requestCompressedReply, bCompressRequest, call);
            }
            finally
            {
                InFlightCall removed;
                InFlightCalls.TryRemove(sequence, out removed);
            }
        }

        /// <summary>
        /// Runs one command under tcpLocker: frames and writes DataBuffer, picks a read timeout,
        /// may ping the controller, then reads and checks the reply. Out-of-step replies go to
        /// AbandonStream. Exceptions drop the connection and clear the address. Cancellation only
        /// makes the call fail. When _isConnected is false, nothing is sent.
        /// </summary>
        private bool SendAndReceivePMCCmdCore(uint cmd_id, uint CMDSize, uint RCVSize, bool requestCompressedReply, bool bCompressRequest, InFlightCall call)
        {
            lock (tcpLocker)
            {
                call.State = "sending";
                try
                {
                    // These lookups can throw once the socket is disposed; the port is only used
                    // for diagnostics, so failures are ignored.
                    call.LocalPort = (_tcpClient?.Client?.LocalEndPoint as IPEndPoint)?.Port ?? 0;
                }
                catch
                {
                }
                SendContext sent = null;
                bool BConnection = true;
                if (_isConnected)
                {
                    try
                    {
                        //copy cmd id to +0
                        var tempBytes = BitConverter.GetBytes(cmd_id);
                        // Byte 2 of this word is later reused for request option flags, matching
                        // the options byte that ReadReply takes from reply headers.
                        Buffer.BlockCopy(tempBytes, 0, DataBuffer, 0, tempBytes.Length);

                        //copy cmd size to +4 for both commands
                        tempBytes = BitConverter.GetBytes(CMDSize);
                        Buffer.BlockCopy(tempBytes, 0, DataBuffer, 4, tempBytes.Length);

                        var stm = _tcpClient.GetStream();
                        // Fails fast when DisconnectPMC has already cancelled this connection.
                        communicationCancelationSource.Token.ThrowIfCancellationRequested();
                        if (stm.DataAvailable)
                        {
                            // Bytes are waiting before this command has even been sent, most often the tail of the reply to the previous
                            // command. Reading anyway would treat the old reply as this one and take the stream further out of step.
                            AbandonStream(cmd_id, "unexpected bytes waiting before the command was sent");
                            return false;
                        }
                        // Both compression steps happen only when server compression is supported
                        // and the caller allows it; otherwise requestCompressedReply has no
                        // effect.
                        if ((_isServerCompressionSupported) && bCompressRequest)
                        {
                            uint packSize = CMDSize + 8;
                            // Only frames larger than 10,000 bytes, header included, are
                            // compressed; smaller ones are sent as they are.
                            if (packSize > 10000)
                            {
                                byte[] tempPack = new byte[CMDSize + 8];
                                Array.Copy(DataBuffer, tempPack, CMDSize + 8);
                                // CMDSize becomes the result length minus 8 and is rewritten at
                                // offset 4; a 12,008-byte result, for example, is sent with
                                // CMDSize 12,000.
                                tempPack = (CompressionHelper.CompressWithOffset(tempPack, 8));
                                // Option byte 2 is set to 1 on a compressed request, replacing
                                // whatever that byte held.
                                if (tempPack.Length > 2)
                                    tempPack[2] = 1;
                                Array.Copy(tempPack, DataBuffer, tempPack.Length);
                                CMDSize = Convert.ToUInt32(tempPack.Length - 8);
                                Buffer.BlockCopy(BitConverter.GetBytes(CMDSize), 0, DataBuffer, 4, 4);
                            }
                            if (requestCompressedReply)
                            {
                                // Setting bit value 2 in option byte 2 requests a compressed
                                // reply; the reply's bit 0x4 is checked after the read.
                                DataBuffer[2] = (byte)(DataBuffer[2] | 2);
                            }
                        }

                        stm.WriteTimeout = 120_000; // it normally take less than 1 second to complete write
                        // Created before the write, so a write failure can still be described.
                        sent = new SendContext(cmd_id, CMDSize, DataBuffer.Length);
                        try
                        {
                            communicationCancelationSource.Token.ThrowIfCancellationRequested();
                            stm.Write(DataBuffer, 0, (int)CMDSize + 8);
                            // The stopwatch starts after the write completes, so msSinceSend
                            // measures only the wait for the reply.
                            sent.SinceSend = Stopwatch.StartNew();
                            call.State = "waiting for the reply";
                        }
                        catch
                        {
                            Diag("Failed to write data to stream within the time limit. Limit (ms) = " + stm.WriteTimeout + ". Failed Command = " + DiagnosticsHelper.ConvertCmdIDToDescription(cmd_id));
                            AbandonStream(cmd_id, "write failed", sent);
                            return false;
                        }

                        // The header and body reads start with the same budget; only the header
                        // budget shrinks when pings are spent.
                        int timeoutCount = GetTCPReadTimeout(cmd_id);
                        int headerTimeoutMs = timeoutCount;
                        int bodyTimeoutMs = timeoutCount;
                        sent.HeaderTimeoutMs = timeoutCount;
                        sent.BodyTimeoutMs = timeoutCount;

                        // Fallback: nothing has come back and the command is not a long one. Ask whether the PMC is still
                        // there before spending the whole timeout on this read, so an unreachable PMC costs seconds.
                        if (_isPingUsable && timeoutCount <= LATEREPLYPINGMAXTIMEOUT && !_tcpClient.Client.Poll(1_000_000, SelectMode.SelectRead))
                        {
                            // Reached only when Poll waited 1 s (1,000,000 µs) with no reply
                            // bytes, the ping answered at connect, and the command's timeout is 10
                            // s or less.
                            Stopwatch waited = Stopwatch.StartNew();
                            // The pings are paid for out of the same budget the host allowed for the command.
                            if (IsPMCUnreachable())
                            {
                                Diag("PMC did not reply to " + DiagnosticsHelper.ConvertCmdIDToDescription(cmd_id) + " or to ping, closing the connection");
                                // Thrown as a SocketException, so the general catch below drops
                                // the connection and clears the address.
                                throw new SocketException((int)SocketError.TimedOut);
                            }
                            // Time spent on pings is charged to the header budget, but the 1 s
                            // Poll is not, because the stopwatch starts after it. With a 10,000 ms
                            // budget and pings taking 150 ms, 9,850 ms remain. The floor of 1
                            // ensures ReadExactly still makes at least one read.
                            headerTimeoutMs = Math.Max(1, timeoutCount - (int)waited.ElapsedMilliseconds);
                            sent.PingAnsweredWhileWaiting = true;
                            sent.HeaderTimeoutMs = headerTimeoutMs;
                        }

                        // This is the last check before the read; the lambda given to ReadReply
                        // repeats it between partial reads.
                        communicationCancelationSource.Token.ThrowIfCancellationRequested();
                        ////16 is the header size in this application
                        ReplyReadOutcome outcome = ReadReply(
                                stm, rcvBuffer, cmd_id, headerTimeoutMs, bodyTimeoutMs, RCVBUFFERSIZE - 16,
                                () => communicationCancelationSource.Token.ThrowIfCancellationRequested(),
                                out int replySize, out byte replyOptions, out string outcomeDetail);
                        // Any outcome other than Ok means rcvBuffer may hold a partial or foreign
                        // reply, so the stream is dropped rather than read further.
                        if (outcome != ReplyReadOutcome.Ok)
                        {
                            AbandonStream(cmd_id, outcome + ": " + outcomeDetail, sent);
                            return false;
                        }

                        // A success resets the failure count and records the command for the
                        // previousOk field in later traces.
                        _failedCommandCounter = 0;
                        _lastOkCommandId = cmd_id;
                        _lastOkUtc = DateTime.UtcNow;
                        // Decompression runs only when this call asked for it and the reply's
                        // options byte has bit 0x4. That byte was captured before ReadReply zeroed
                        // it in the buffer.
                        if (requestCompressedReply && ((replyOptions & 0x4) == 0x4))
                        {
                            byte[] tempPack = new byte[16 + replySize];
                            Array.Copy(rcvBuffer, tempPack, tempPack.Length);
                            try
                            {
                                // The result length minus 16 is written as the body length at
                                // offsets 4 and 12. A body that expands to 4,000 bytes, for
                                // example, puts 4,000 at both offsets and leaves 4,016 bytes in
                                // rcvBuffer.
                                tempPack = CompressionHelper.DecompressWithOffset(tempPack, 16);
                                int tempSize = tempPack.Length - 16;
                                Buffer.BlockCopy(BitConverter.GetBytes(tempSize), 0, tempPack, 4, 4);
                                Buffer.BlockCopy(BitConverter.GetBytes(tempSize), 0, tempPack, 12, 4);
                                Buffer.BlockCopy(tempPack, 0, rcvBuffer, 0, tempPack.Length);
                            }
                            catch (Exception ex)
                            {
                                // On failure the compressed reply stays in rcvBuffer and the
                                // method returns false.
                                Diag("Failed to decompress data. " + ex.Message);
                                errMessage = "Failed to decompress data. " + ex.Message;
                                return false;
                            }
                        }

                        return true; //true means get the return value
                    }
                    catch (OperationCanceledException)
                    {
                        // DisconnectPMC cancels communicationCancelationSource to unblock a reader stuck on a hung connection.
                        // Recycling the still-faulted connection afterwards would undo that intentional close and wedge every caller waiting on the lock.
                        Diag("Command " + DiagnosticsHelper.ConvertCmdIDToDescription(cmd_id) + " cancelled: the connection was closed while it ran; " + DescribeSend(cmd_id, sent));
                        // Unlike the general catch, this path leaves _isConnected, the address and
                        // previouslyConnected untouched.
                        errMessage = "Operation is canceled.";
                        BConnection = false;
                    }
                    catch (Exception ex)
                    {
                        // Reached for write errors, the unreachable check, exceptions thrown
                        // outside ReadExactly's own catch, and any other failure.
                        Diag($"Command {DiagnosticsHelper.ConvertCmdIDToDescription(cmd_id)} failed with {ex.GetType().Name}: {ex.Message}; dropping the connection; {DescribeSend(cmd_id, sent)}");

                        errMessage = ex.Message;
                        // Clearing the address makes the next ConnectPMC(bool) rediscover by
                        // broadcast, and isCableDisconnected adds its 5 s wait before that.
                        if (previouslyConnected == true)
                        {
                            _serverIP = "";
                            _serverPort = 0;
                            isCableDisconnected = true;
                        }
                        previouslyConnected = false;
                        // This text replaces ex.Message for every exception type that reaches this
                        // catch.
                        errMessage = "TCP/IP connection timed out.";
                        if (_isConnected)
                        {
                            _isConnected = false;
                            ConnectionEventTrigger();
                        }
                        BConnection = false;
                        try //Close TCP/IP Connection and Reopen new TCP/IP
                        {
                            DisconnectPMC();
                        }
                        catch { }
                    }

                }
                else
                {
                    errMessage = "TCP/IP is not connected yet!";
                    if (_isConnected)
                    {
                        _isConnected = false;
                        ConnectionEventTrigger();
                    }
                    BConnection = false;
                }

                return BConnection;
            }
        }

        // Reads one reply stream relative to one command.
        //
        // Every read is bounded by an explicit elapsed-time limit, both in total and per partial read, taken from a
        // Stopwatch.
        //
        // A partial header is not retried: several headers can already be waiting behind it, and resuming at the next
        // byte would only read the tail end of an earlier reply, which is the out-of-step condition the caller abandons on.
        internal static ReplyReadOutcome ReadReply(Stream stm, byte[] rcvBuffer, uint cmdId, int headerTimeoutMs, int bodyTimeoutMs, int maxReplySize,
            Action throwIfCancelled, out int replySize, out byte replyOptions, out string detail)
        {
            replySize = 0;
            replyOptions = 0;
            detail = string.Empty;

            // The header is used as follows: command id in bytes 0–1, options in byte 2, body size
            // at offset 4. Receiving no bytes gives NoReply; 1 to 15 bytes gives HeaderCut.
            int contactMade = ReadExactly(stm, rcvBuffer, 0, 16, headerTimeoutMs, throwIfCancelled);
            if (contactMade < 16)
            {
                detail = contactMade == 0
                    ? string.Format("no reply within {0} ms", headerTimeoutMs)
                    : string.Format("{0} of 16 header bytes within {1} ms", contactMade, headerTimeoutMs);
                return contactMade == 0 ? ReplyReadOutcome.NoReply : ReplyReadOutcome.HeaderCut;
            }

            // Only the low 16 bits are compared, because the upper bytes of the request word can
            // carry option bits.
            ushort replyCmdId = BitConverter.ToUInt16(rcvBuffer, 0);
            replyOptions = rcvBuffer[2];
            replySize = BitConverter.ToInt32(rcvBuffer, 4);
            if (replyCmdId != (ushort)cmdId)
            {
                detail = string.Format("reply header for command 0x{0:X} (size {1}) while waiting for 0x{2:X}", replyCmdId, replySize, cmdId);
                return ReplyReadOutcome.ForeignReply;
            }
            // Rejects negative sizes and sizes that would overrun the buffer beyond the 16-byte
            // header.
            if (replySize < 0 || replySize > maxReplySize)
            {
                detail = string.Format("reply size {0} outside 0..{1}", replySize, maxReplySize);
                return ReplyReadOutcome.ImplausibleSize;
            }

            // The command id is written back to position 0 of the header as a full 32-bit value
            // once the header is known to belong to this command.
            Buffer.BlockCopy(BitConverter.GetBytes((int)replyCmdId), 0, rcvBuffer, 0, 4);

            // Writing the id back as a 32-bit value just above also zeroes the options byte at
            // offset 2, which is why replyOptions was read first. The body is read straight after
            // the header, at offset 16.
            int gotBody = ReadExactly(stm, rcvBuffer, 16, replySize, bodyTimeoutMs, throwIfCancelled);
            if (gotBody < replySize)
            {
                detail = string.Format("{0} of {1} body bytes within {2} ms", gotBody, replySize, bodyTimeoutMs);
                return ReplyReadOutcome.BodyCut;
            }
            return ReplyReadOutcome.Ok;
        }

        /// <summary>
        /// NoReply and HeaderCut separate silence from a partial header. ForeignReply and
        /// ImplausibleSize mean a complete header that did not fit this command. BodyCut means the
        /// body stopped short.
        /// </summary>
        internal enum ReplyReadOutcome
        {
            Ok,
            NoReply,
            HeaderCut,
            ForeignReply,
            ImplausibleSize,
            BodyCut,
        }

        // Reads exactly count bytes or stops at the deadline; returns how many arrived
        private static int ReadExactly(Stream stm, byte[] buffer, int offset, int count, int timeoutMs, Action throwIfCancelled)
        {
            // One stopwatch covers the whole count, so the deadline is a total, not a per-read
            // limit.
            Stopwatch timer = Stopwatch.StartNew();
            int filled = 0;
            while (filled < count)
            {
                if (throwIfCancelled != null)
                {
                    throwIfCancelled();
                }
                // Each read gets only what is left of the budget. With 5,000 ms in total and 10
                // bytes arriving after 3,200 ms, the next read gets a 1,800 ms ReadTimeout.
                int remaining = timeoutMs - (int)timer.ElapsedMilliseconds;
                if (remaining <= 0)
                {
                    break;
                }
                int got;
                try
                {
                    // For a stream that cannot time out, a single Read is not bounded by this
                    // deadline; the elapsed time is checked only between reads.
                    if (stm.CanTimeout)
                    {
                        stm.ReadTimeout = remaining;
                    }
                    got = stm.Read(buffer, offset + filled, count - filled);
                }
                catch (IOException)
                {
                    // The peer closed or the per-read deadline expired; whatever arrived is kept
                    break;
                }
                // Zero from Read means the peer closed the connection.
                if (got <= 0)
                {
                    break;
                }
                filled += got;
            }
            return filled;
        }

        /// <summary>
        /// Last successful command and its time, shown as previousOk in failure traces; MinValue
        /// means there has been none yet.
        /// </summary>
        private uint _lastOkCommandId;
        private DateTime _lastOkUtc = DateTime.MinValue;

        // Drops the connection after the reply stream went out of step; the next call reconnects.
        private void AbandonStream(uint cmd_id, string why, SendContext context = null)
        {
            Diag("Stream out of step after " + DiagnosticsHelper.ConvertCmdIDToDescription(cmd_id) + " (" + why + "); dropping the connection; " + DescribeSend(cmd_id, context));
            errMessage = "TCP/IP reply out of step; connection dropped.";
            // The address and previouslyConnected are left alone here; the next CheckPMCConnection
            // then finds the closed socket and records the loss.
            if (_isConnected)
            {
                _isConnected = false;
                ConnectionEventTrigger();
            }
            try
            {
                DisconnectPMC();
            }
            catch
            {
                // ignored
            }
        }

        // Everything needed to read a failure afterwards: which command, how far it got and what else is on the PMC at that moment.
        private string DescribeSend(uint cmd_id, SendContext context)
        {
            // -1 and "?" mark values that could not be read because the client is gone or
            // disposed.
            int bytesWaiting = -1;
            string localPort = "?";
            try
            {
                bytesWaiting = _tcpClient?.Available ?? -1;
                localPort = (_tcpClient?.Client?.LocalEndPoint as IPEndPoint)?.Port.ToString() ?? "?";
            }
            catch
            {
            }
            string previousOk = _lastOkUtc == DateTime.MinValue
                ? "none"
                : "0x" + _lastOkCommandId.ToString("X") + " " + (int)(DateTime.UtcNow - _lastOkUtc).TotalMilliseconds + " ms ago";
            // Fields drawn from SendContext read "-" when the failure came before a context
            // existed, and msSinceSend reads "-" when the write itself failed.
            return "cmd=0x" + cmd_id.ToString("X")
                + " msSinceSend=" + (context?.SinceSend != null ? ((int)context.SinceSend.ElapsedMilliseconds).ToString() : "-")
                + " headerTimeoutMs=" + (context != null ? context.HeaderTimeoutMs.ToString() : "-")
                + " bodyTimeoutMs=" + (context != null ? context.BodyTimeoutMs.ToString() : "-")
                + " pingAnsweredWhileWaiting=" + (context?.PingAnsweredWhileWaiting == true ? "1" : "0")
                + " bytesWaiting=" + bytesWaiting
                + " request=" + (context != null ? context.RequestSize + "+8 of buffer " + context.BufferLength : "-")
                + " previousOk=" + previousOk
                + " localPort=" + localPort
                + " thread=" + Thread.CurrentThread.ManagedThreadId;
        }

        // Describes the commands that have been waiting longer than the given time.
        internal static IReadOnlyList<string> DescribeCallsInFlight(TimeSpan olderThan)
        {
            // A single timestamp is used, so every age in the list is measured from the same
            // moment; the oldest calls come first.
            DateTime now = DateTime.UtcNow;
            return
                InFlightCalls.Values
                    .Where(c => now - c.SinceUtc >= olderThan)
                    .OrderBy(c => c.SinceUtc)
                    .Select(c => DiagnosticsHelper.ConvertCmdIDToDescription(c.CmdId) + " (0x" + c.CmdId.ToString("X") + ") "
                        + c.State + " for " + ((int)(now - c.SinceUtc).TotalMilliseconds) + " ms, thread " + c.ThreadId + ", local port " + c.LocalPort)
                    .ToList();
        }

        /// <summary>
        /// Local port of the current connection for trace lines, or "?" when there is no client or
        /// it is disposed.
        /// </summary>
        private string LocalPortText()
        {
            try
            {
                return (_tcpClient?.Client?.LocalEndPoint as IPEndPoint)?.Port.ToString() ?? "?";
            }
            catch
            {
                return "?";
            }
        }

        // Names the nearest callers and the thread, for the trace output.
        // Trace output reaches any attached listener; IXTELIX has no logging abstraction and ties itself to nothing.
        private static string Callers()
        {
            try
            {
                // Skipping two frames leaves out Callers and the method that called it, such as
                // DisconnectPMC, so the list starts at that method's caller. Up to five names are
                // joined with " < ", nearest first.
                var frames = new StackTrace(2, false).GetFrames() ?? new StackFrame[0];
                return string.Join(" < ", frames.Take(5).Select(f => f.GetMethod()).Where(m => m != null).Select(m => m.DeclaringType?.Name + "." + m.Name)) + ", thread " + Thread.CurrentThread.ManagedThreadId;
            }
            catch
            {
                return "?";
            }
        }

        internal static void Diag(string message)
        {
            // Written with the category IXTELIX, so listeners can filter on it.
            System.Diagnostics.Trace.WriteLine(message, "IXTELIX");
        }

        /// <summary>
        /// Returns the read budget in milliseconds for a command. TM4A ids are checked first, and
        /// any other id falls through to the AM4A list, with 10,000 ms as the default. The 120 s
        /// and 60 s groups exceed LATEREPLYPINGMAXTIMEOUT and never use the early ping check.
        /// AMXI_FC_AM4A_GET_TRACE gets 5,000 ms and an unlisted id gets 10,000 ms.
        /// </summary>
        private int GetTCPReadTimeout(uint cmd_id)
        {
            try
            {                
                switch ((TM4ACmdID)cmd_id)
                {
                    //Flash downloading
                    case TM4ACmdID.TMXI_FC_TM4A_SET_MACHINE_CONSTANT:
                    case TM4ACmdID.TMXI_FC_TM4A_GET_MACHINE_CONSTANT:
                        return 60 * 2 * 1000;//2min timeout for flash re./w operations
                    case TM4ACmdID.TMXI_FC_TM4A_REBOOT_PMC:
                    case TM4ACmdID.TMXI_FC_TM4A_GET_FACTORY_PARAMS://60sec
                    case TM4ACmdID.TMXI_FC_TM4A_GET_FLYWAY_INFO://60sec
                    case TM4ACmdID.TMXI_FC_TM4A_GET_EXT_HES://60sec
                    case TM4ACmdID.TMXI_FC_TM4A_GET_CSC_RESULT://60sec
                    case TM4ACmdID.TMXI_FC_TM4A_ACTIVATE_WFLASH://60sec
                    case TM4ACmdID.TMXI_FC_TM4A_ACTIVATE_RFLASH://60sec
                    case TM4ACmdID.TMXI_FC_TM4A_GET_FLASH_DATA:
                    case TM4ACmdID.TMXI_FC_TM4A_REBOOT_FLYWAY:
                    case TM4ACmdID.TMXI_FC_TM4A_ACTIVATE_WFIRMW:
                    case TM4ACmdID.TMXI_FC_TM4A_ACTIVATE_RFIRMW:
                    case TM4ACmdID.TMXI_FC_TM4A_GET_TCINFO_DATA:
                    case TM4ACmdID.TMXI_FC_TM4A_GET_DSA_RESULTS:
                    case TM4ACmdID.TMXI_FC_TM4A_ACTIVATE_WFIRMW_WIDE:
                    case TM4ACmdID.TMXI_FC_TM4A_SET_PMC_IP_ADDR:
                    case TM4ACmdID.TMXI_FC_TM4A_READ_ERR_LOG:
                    case TM4ACmdID.TMXI_FC_TM4A_UPDATE_LICENSE_FILE:
                    case TM4ACmdID.TMXI_FC_TM4A_READ_WARNING_LOG:
                    case TM4ACmdID.TMXI_FC_TM4A_ACTIVATE_TM4A_AM4A_PARAMETERS:
                    case TM4ACmdID.TMXI_FC_TM4A_READ_UCMCS_DES_FILE:
                    case TM4ACmdID.TMXI_FC_TM4A_READ_FCMCS_DES_FILE:
                    case TM4ACmdID.TMXI_FC_TM4A_CONFIG_PMC_IP:
                    case TM4ACmdID.TMXI_FC_TM4A_EDIT_TRAJ:
                        return 60000; //60 sec also for "reboot" command

                    case TM4ACmdID.TMXI_FC_TM4A_INITIALIZE_TMS:
                    case TM4ACmdID.TMXI_FC_TM4A_TERMINATE_TMS:
                    case TM4ACmdID.TMXI_FC_TM4A_GET_TRACE:
                        return 5000;
                    default:
                        // The same number is reinterpreted as an AM4A id; this is reached only
                        // when no TM4A case matched.
                        switch ((AM4ACmdID)cmd_id)
                        {
                            case AM4ACmdID.AMXI_FC_AM4A_GET_XBOT_PAYLOAD:
                            case AM4ACmdID.AMXI_FC_AM4A_GET_XBOT_PAYLOAD_EX:
                            case AM4ACmdID.AMXI_FC_AM4A_READ_XBOT_EDOC:
                            case AM4ACmdID.AMXI_FC_AM4A_GET_IR_VARS:
                                return 60000;
                            case AM4ACmdID.AMXI_FC_AM4A_ASYN_MOTION: //firmware update may append overall > 10 sec
                            case AM4ACmdID.AMXI_FC_AM4A_AUTO_DRIVING:
                                return 10000;
                            case AM4ACmdID.AMXI_FC_AM4A_GET_TRACE:
                                return 5000;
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
        /// <summary>
        /// Waits up to 60 s for the machine-wide mutex and returns whether it was acquired. A true
        /// result must be paired with ReleaseTCP on the same thread, because a Mutex is owned by
        /// the thread that acquired it. After false, ReleaseTCP must not be called.
        /// </summary>
        public bool isTCPFree()
        {
            return criticalsection.WaitOne(TCPTIMEOUTCOUNT);
        }

        /// <summary>
        /// Returns the remote endpoint text up to its first colon, or an empty string when there is
        /// no connected client or anything throws.
        /// </summary>
        internal string CurrIPAddress()
        {
            try
            {
                if (_tcpClient?.Client == null)
                {
                    return "";
                }

                if (_tcpClient?.Connected ?? false)
                {
                    string responseString = _tcpClient.Client.RemoteEndPoint.ToString();
                    int ind = responseString.IndexOf(":");
                    if (ind > 0)
                    {
                        responseString = responseString.Substring(0, ind);
                    }
                    return responseString;
                }
                return "";
            }
            catch (Exception)
            {
                return "";
            }
        }
        /// <summary>
        /// Releases the mutex taken by isTCPFree; calling it on a thread that does not own the
        /// mutex throws.
        /// </summary>
        public void ReleaseTCP()
        {
            criticalsection.ReleaseMutex();
        }

        /// <summary>
        /// Both events are raised on the thread that changed the state, which may be inside a
        /// command holding tcpLocker and PMCXILock, so handlers should not wait on other threads
        /// that need those locks.
        /// </summary>
        public event System.EventHandler<string> EventGainedNetworkConnection;
        public event System.EventHandler<string> EventLostNetworkConnection;

        private void ab()
        {
            communicationCancelationSource.Token.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Raises the event that matches the current _isConnected value, so callers must update the
        /// flag first; nothing is raised while IsUpdatingPmc is true.
        /// </summary>
        private void ConnectionEventTrigger()
        {
            if (_isConnected)
            {
                if (IsUpdatingPmc == false)
                    EventGainedNetworkConnection?.Invoke(this, "Gained Network Connection");
            }
            else
            {
                if (IsUpdatingPmc == false)
                    EventLostNetworkConnection?.Invoke(this, "Lost Network Connection");
            }
        }
        /// <summary>
        /// Sends GET_PMC_VER with an 8-byte zero payload and reads two 32-bit values from the
        /// reply body. Returns -1 when the command fails, otherwise the 32-bit value at reply
        /// offset 8.
        /// </summary>
        public int GetPMCVerNumber(out uint tmsVer, out uint pmVer)
        {
            int rtn = 0;
            uint cmdId;
            uint CMDSize = 0;
            uint RCVSize = 0;
            uint[] u = new uint[1];

            tmsVer = 0;
            pmVer = 0;

            lock (PMCXILock)
            {
                cmdId = (uint)TM4ACmdID.TMXI_FC_TM4A_GET_PMC_VER;
                CMDSize = 8;
                RCVSize = 20;
                // Sixteen bytes: the 8-byte header that the send fills in, then eight zero bytes
                // of payload. Replacing DataBuffer under PMCXILock keeps another wrapper from
                // swapping it before this send.
                DataBuffer = new byte[CMDSize + 8];
                if (SendAndReceivePMCCmd(cmdId, CMDSize, RCVSize))
                {

                    // Offset 8 of the reply header holds the value returned to the caller; the
                    // body values start at 0x10, right after the 16-byte header.
                    Buffer.BlockCopy(rcvBuffer, 8, u, 0, 4);//copy msgLength
                    rtn = (int)u[0];
                    Buffer.BlockCopy(rcvBuffer, 0x10, u, 0, 4);
                    tmsVer = u[0];
                    Buffer.BlockCopy(rcvBuffer, 0x14, u, 0, 4);
                    pmVer = u[0];
                }
                else
                {
                    rtn = -1;
                }
            }
            return rtn;
        }

        /// <summary>
        /// Sends the same command and request as the two-value overload and reads three more 32-bit
        /// values from the body at 0x18, 0x1C and 0x20, each only when the reply body reaches it;
        /// a value the body lacks stays 0.
        /// </summary>
        public int GetPMCVerNumber(out uint tmsVer, out uint pmVer, out uint commitHash, out uint buildConfig, out uint flags)
        {
            int rtn = 0;
            uint cmdId;
            uint CMDSize = 0;
            uint RCVSize = 0;
            uint[] u = new uint[1];

            tmsVer = 0;
            pmVer = 0;
            commitHash = 0;
            buildConfig = 0;
            flags = 0;

            lock (PMCXILock)
            {
                cmdId = (uint)TM4ACmdID.TMXI_FC_TM4A_GET_PMC_VER;
                CMDSize = 8;
                RCVSize = 20;
                DataBuffer = new byte[CMDSize + 8];
                if (SendAndReceivePMCCmd(cmdId, CMDSize, RCVSize))
                {

                    Buffer.BlockCopy(rcvBuffer, 8, u, 0, 4);//copy msgLength
                    rtn = (int)u[0];
                    Buffer.BlockCopy(rcvBuffer, 0x10, u, 0, 4);
                    tmsVer = u[0];
                    Buffer.BlockCopy(rcvBuffer, 0x14, u, 0, 4);
                    pmVer = u[0];
                    int bodyLen = BitConverter.ToInt32(rcvBuffer, 4);
                    if (bodyLen >= 12)
                    {
                        Buffer.BlockCopy(rcvBuffer, 0x18, u, 0, 4);
                        commitHash = u[0];
                    }
                    if (bodyLen >= 16)
                    {
                        Buffer.BlockCopy(rcvBuffer, 0x1C, u, 0, 4);
                        buildConfig = u[0];
                    }
                    if (bodyLen >= 20)
                    {
                        Buffer.BlockCopy(rcvBuffer, 0x20, u, 0, 4);
                        flags = u[0];
                    }
                }
                else
                {
                    rtn = -1;
                }
            }
            return rtn;
        }
    }
}
