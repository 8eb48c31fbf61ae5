/*
 * Handles the network side of the updater. It finds servers by UDP broadcast on each active IPv4
 * interface and negotiates a TCP port by a UDP exchange. It keeps a single TCP connection
 * (ConnectedClient) for string request/reply and for file upload. Both the broadcast and direct-IP
 * paths end in ConnectToTcp plus an "InitialConnect" exchange that must return
 * "passthrough$AutoUpdate$ConnectedToServer". connectedServerEp marks a usable server:
 * ConnectToTcp sets it, it is reset to the NullIPEndPoint sentinel when the link is found broken,
 * and the send methods refuse to run while it holds the sentinel. Liveness is checked by a socket
 * peek and by ICMP ping to serverIpToPing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Net.NetworkInformation;
using System.IO;
using System.Security.Cryptography;

namespace BriviVia
{
    internal class TcpUdpClient
    {
        /// <summary>
        /// Every scan restarts here, and direct connects always use this port.
        /// </summary>
        internal const int DEFAULT_UDP_PORT = 6666;// for backwards compativility, the broadcast will always first try this port
        /// <summary>
        /// Created lazily by myUdpClient and used only by PingUpdateServer.
        /// </summary>
        private MyUdpClient _myUdpClient;
        /// <summary>
        /// Starts as Any:0. A valid broadcast reply replaces it with that socket's local endpoint,
        /// GetTcpClientPort overwrites its Port, and a completed handshake sets its Address to the
        /// TCP local address.
        /// </summary>
        private IPEndPoint ClientEp;
        private TcpClient ConnectedClient;
        /// <summary>
        /// Sentinel for "no server". connectedServerEp is reset to this same instance, which is why
        /// the send methods can compare with == by reference.
        /// </summary>
        private readonly IPEndPoint NullIPEndPoint;
        /// <summary>
        /// Returned by the port helpers when no port could be found or agreed.
        /// </summary>
        private readonly int NullPort;
        private int UdpPort;
        private IPEndPoint connectedServerEp;
        private string serverIpToPing;

        /// <summary>
        /// Request texts tried in list order by broadcastMesgToTry: this one first, then the one
        /// below.
        /// </summary>
        private const string newServerReconginzedMesg = "PMCUpdateClientRequest_PortRequired";
        private const string oldServerReconginzedMesg = "PMCUpdateClientRequest";

        private List<string> broadcastMesgToTry;

        /// <summary>
        /// Created once, bound using ClientEp as it is at first access; later changes to ClientEp
        /// do not affect the existing socket.
        /// </summary>
        private MyUdpClient myUdpClient
        {
            get
            {
                if (_myUdpClient == null) // client is ready to broradcast
                {
                    _myUdpClient = new MyUdpClient(ClientEp);
                    return _myUdpClient;
                }
                else return _myUdpClient;
            }
        }

        internal TcpUdpClient() : this(DEFAULT_UDP_PORT) { }

        /// <summary>
        /// connectedServerEp starts at the sentinel, so the send methods refuse to run until a TCP
        /// connection is made.
        /// </summary>
        internal TcpUdpClient(int udpPort)
        {
            broadcastMesgToTry = new List<string>() { newServerReconginzedMesg, oldServerReconginzedMesg };
            NullIPEndPoint = new IPEndPoint(IPAddress.None, 0);
            NullPort = -1;

            UdpPort = udpPort;
            ClientEp = new IPEndPoint(IPAddress.Any, 0);
            connectedServerEp = NullIPEndPoint;
            serverIpToPing = NullIPEndPoint.Address.ToString();
        }
        internal bool GetIsConnectionNull()
        {
            return ConnectedClient == null;
        }

        /// <summary>
        /// Treats a port as taken only when it is the remote port of an active TCP connection;
        /// local listeners are not checked.
        /// </summary>
        private bool isPortAvailable(int port) //TCP port
        {
            bool isAvailable = true;
            // Evaluate current system tcp connections. This is the same information provided
            // by the netstat command line application, just in .Net strongly-typed object
            // form.  We will look through the list, and if our port we would like to use
            // in our TcpClient is occupied, we will set isAvailable to false.
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            TcpConnectionInformation[] tcpConnInfoArray = ipGlobalProperties.GetActiveTcpConnections();

            foreach (TcpConnectionInformation tcpi in tcpConnInfoArray)
            {
                if (tcpi.RemoteEndPoint.Port == port)
                {
                    isAvailable = false;
                    break;
                }
            }
            return isAvailable;
        }

        /// <summary>
        /// Cycles UdpPort from DEFAULT_UDP_PORT through DEFAULT_UDP_PORT+searchDepth-1, counting
        /// one try each time it wraps back to the default. With maxTries 2 and searchDepth 3 it
        /// broadcasts on 6666, 6667, 6668, 6666, 6667 and 6668, then stops. A searchDepth of 0
        /// behaves like 1.
        /// </summary>
        internal List<IPEndPoint> ScanPmcByUdpBroadcastWithMaximumTries(int maxTries, int searchDepth, bool stopIfFoundOne = false, bool connectTcp = false)
        {
            int thistries = 0;
            List<IPEndPoint> updateServersFound = new List<IPEndPoint>();
            UdpPort = DEFAULT_UDP_PORT;
            bool continueSearching = true;
            while (continueSearching)
            {
                if (UdpPort == DEFAULT_UDP_PORT)
                {
                    if (thistries >= maxTries)
                        break;
                    thistries++;
                }

                // Without TCP only the older request text is broadcast. With TCP both are used,
                // and under stopIfFoundOne the second is skipped once something was found.
                if (!connectTcp)
                {
                    string mesg = oldServerReconginzedMesg; // default to search for old server
                    updateServersFound.AddRange(udpBroadcastFromSinglePortAllAdpaters(mesg, stopIfFoundOne, connectTcp));
                }
                else
                {
                    foreach (String mesg in broadcastMesgToTry) //try different message to connect to server with different version
                    {
                        if (!stopIfFoundOne)
                            updateServersFound.AddRange(udpBroadcastFromSinglePortAllAdpaters(mesg, stopIfFoundOne, connectTcp));
                        else if (updateServersFound.Count == 0)
                            updateServersFound.AddRange(udpBroadcastFromSinglePortAllAdpaters(mesg, stopIfFoundOne, connectTcp));
                    }
                }

                if (stopIfFoundOne && updateServersFound.Count > 0)
                    break;

                UdpPort++;
                if ((UdpPort - DEFAULT_UDP_PORT) >= searchDepth)
                    UdpPort = DEFAULT_UDP_PORT;
            }
            // IPEndPoint equality compares address and port, so a server that answers on several
            // adapters or to both texts is listed once.
            return updateServersFound.Distinct().ToList();
        }
        /// <summary>
        /// For every up, non-loopback interface and each IPv4 unicast address, binds a UDP socket
        /// to that address, broadcasts ClientMessage to the current UdpPort, and reads replies
        /// until a receive fails. Exceptions per address are swallowed, so one failing adapter does
        /// not stop the rest.
        /// </summary>
        internal List<IPEndPoint> udpBroadcastFromSinglePortAllAdpaters(string ClientMessage, bool stopIfFoundOne = false, bool connectTcp = false)
        {
            List<IPEndPoint> server_ConnectedTo = new List<IPEndPoint>();
            byte[] ClientRequestData = Encoding.ASCII.GetBytes(ClientMessage);

            foreach (NetworkInterface netInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                if ((netInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback) && (netInterface.OperationalStatus == OperationalStatus.Up))
                {
                    foreach (UnicastIPAddressInformation unicastIPAdd in netInterface.GetIPProperties().UnicastAddresses)
                    {
                        if (unicastIPAdd.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            try
                            {
                                IPEndPoint ep = new IPEndPoint(unicastIPAdd.Address, 0);
                                IPEndPoint ServerEp = new IPEndPoint(IPAddress.Broadcast, UdpPort);

                                using (MyUdpClient client = new MyUdpClient(ep))
                                {
                                    client.Send(ClientRequestData, ClientRequestData.Length, ServerEp);

                                    // The first reply gets five seconds; after any reply the wait
                                    // drops to half a second, so collection ends soon after the
                                    // last responder.
                                    client.Client.ReceiveTimeout = 5000;
                                    IPEndPoint localClientEp = new IPEndPoint(IPAddress.Any, 0); // local endpoint

                                    byte[] ServerResponseData;
                                    string ServerResponse;//'returnData'
                                    bool isValid = true;
                                    do
                                    {
                                        try
                                        {
                                            ServerResponseData = client.Receive(ref localClientEp);
                                            // A reply from the server recorded as connected clears
                                            // that record, so the send methods refuse it until
                                            // ConnectToTcp sets it again.
                                            if (localClientEp.Equals(connectedServerEp))
                                                connectedServerEp = NullIPEndPoint;

                                            ServerResponse = Encoding.ASCII.GetString(ServerResponseData);
                                            client.Client.ReceiveTimeout = 500;

                                            // Checked with Contains because the acknowledgement
                                            // may also carry an "available port:" suffix, parsed
                                            // below.
                                            if (ServerResponse.Contains("PMCUpdateServerAcknowledgement"))/*if a valid connection has been found*/
                                            {
                                                ClientEp = (IPEndPoint)client.Client.LocalEndPoint; //record available local port as it was a valid udp return

                                                bool isTcpConnected = false;
                                                if (connectTcp)
                                                {
                                                    // Uses the port announced in the reply if present,
                                                    // otherwise negotiates one over UDP starting from
                                                    // 6000.
                                                    int tcpListeningPort = ParsePortFromUdpMessage(ServerResponse);
                                                    if (tcpListeningPort == NullPort)
                                                        tcpListeningPort = GetTcpClientPort(localClientEp, 6000);
                                                    if (tcpListeningPort != NullPort)
                                                    {
                                                        // ConnectToTcp closes any earlier client, so when
                                                        // several servers connect, ConnectedClient keeps
                                                        // only the last.
                                                        if (ConnectToTcp(localClientEp, tcpListeningPort))
                                                        {
                                                            if (SendMessageThroughTcp("InitialConnect") == "passthrough$AutoUpdate$ConnectedToServer")
                                                            {
                                                                ClientEp.Address = ((IPEndPoint)ConnectedClient.Client.LocalEndPoint).Address;
                                                                isTcpConnected = true;
                                                            }
                                                            else
                                                                isTcpConnected = false;
                                                        }
                                                        else
                                                            isTcpConnected = false;
                                                    }
                                                    else
                                                        isTcpConnected = false;
                                                }

                                                // Without TCP every acknowledging responder is
                                                // listed; with TCP only those whose handshake
                                                // returned the expected string.
                                                if (!connectTcp)
                                                    server_ConnectedTo.Add(localClientEp);
                                                else
                                                {
                                                    if (isTcpConnected)
                                                        server_ConnectedTo.Add(localClientEp);
                                                }
                                                // Returns after the first acknowledgement even if
                                                // its TCP handshake failed, in which case the list
                                                // is empty.
                                                if (stopIfFoundOne)
                                                    return server_ConnectedTo;
                                            }
                                        }
                                        catch
                                        {
                                            isValid = false;
                                        }
                                    } while (isValid);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            return server_ConnectedTo;
        }
        /// <summary>
        /// Takes the text after "available port:" and one more character, then parses the rest as
        /// an integer. For "PMCUpdateServerAcknowledgement available port: 6001" it skips the space
        /// and yields 6001. Any trailing text makes TryParse fail, which sets 0, so NullPort is
        /// restored.
        /// </summary>
        private int ParsePortFromUdpMessage(string udpMesg)
        {
            int tcpPortFound = NullPort;
            string mesg = "available port:";
            if (udpMesg.Contains(mesg))//parse "availablePort: 6001" from udpMsg and figure out tcpListeningPort
            {
                int posOfColon = udpMesg.IndexOf(mesg) + mesg.Length + 1;
                if (!int.TryParse(udpMesg.Substring(posOfColon), out tcpPortFound))
                    tcpPortFound = NullPort;
            }
            return tcpPortFound;
        }

        /// <summary>
        /// The TcpClient(host, port) constructor connects synchronously and throws on failure, so
        /// errors reach the callers' catch blocks. On success the endpoint and the ping address are
        /// recorded.
        /// </summary>
        private bool ConnectToTcp(IPEndPoint serverEp, int listeningPort)
        {
            if (ConnectedClient != null)
                ConnectedClient.Close();
            ConnectedClient = new TcpClient(serverEp.Address.ToString(), listeningPort);
            if (ConnectedClient.Connected)
            {
                connectedServerEp = serverEp;
                serverIpToPing = connectedServerEp.Address.ToString();
                return true;
            }
            connectedServerEp = NullIPEndPoint;
            return false;
        }

        /// <summary>
        /// Sends each request text by unicast to the given IP on the default port and waits two
        /// seconds for a reply. Only a timeout or other exception moves on to the next text; any
        /// other mismatch, such as a reply from another address, returns false at once. An
        /// unparsable IP returns false.
        /// </summary>
        internal bool GetPortAndConnectToTCP(string updateServerIp)
        {
            int portToTry = DEFAULT_UDP_PORT;

            if (IPAddress.TryParse(updateServerIp, out IPAddress ipAddress))
            {
                foreach (string mesg in broadcastMesgToTry) //try different message to connect to server with different version
                {
                    try
                    {
                        byte[] ClientRequestData = Encoding.ASCII.GetBytes(mesg);

                        using (MyUdpClient client = new MyUdpClient())
                        {
                            IPEndPoint ServerEp = new IPEndPoint(ipAddress, portToTry);
                            client.Client.ReceiveTimeout = 2000;
                            client.Send(ClientRequestData, ClientRequestData.Length, ServerEp);

                            IPEndPoint returnServerEp = new IPEndPoint(IPAddress.Any, 0);
                            byte[] ServerResponseData = client.Receive(ref returnServerEp);
                            // Compares the target endpoint, not the reply's, with the recorded
                            // server.
                            if (ServerEp.Equals(connectedServerEp))
                                connectedServerEp = NullIPEndPoint;

                            if (returnServerEp.Address.ToString() != ServerEp.Address.ToString())
                                return false;
                            string ServerResponse = Encoding.Default.GetString(ServerResponseData);

                            if (ServerResponse.Contains("PMCUpdateServerAcknowledgement"))
                            {
                                int tcpListeningPort = ParsePortFromUdpMessage(ServerResponse);
                                if (tcpListeningPort == NullPort)
                                    tcpListeningPort = GetTcpClientPort(ServerEp, 6000);
                                if (tcpListeningPort != NullPort)
                                {
                                    if (ConnectToTcp(ServerEp, tcpListeningPort))
                                    {
                                        if (SendMessageThroughTcp("InitialConnect") == "passthrough$AutoUpdate$ConnectedToServer")
                                        {
                                            ClientEp.Address = ((IPEndPoint)ConnectedClient.Client.LocalEndPoint).Address;
                                            return true;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                    }
                    catch (Exception) { }
                }
                return false;
            }
            return false;
        }

        // ClientEp will contain the server's listening port for interprocess communction.
        internal int GetTcpClientPort(IPEndPoint updaterServerEp, int port)
        {
            IPEndPoint returnEp = NullIPEndPoint;

            IPEndPoint ServerEp = updaterServerEp;
            if (Equals(updaterServerEp, NullIPEndPoint))
                return NullPort;

            try
            {
                while (true)
                {
                    // A busy port is skipped by only one step per pass; the server's answer
                    // decides whether the next candidate is accepted.
                    if (!isPortAvailable(port))
                    {
                        port += 1;
                    }

                    using (MyUdpClient client = new MyUdpClient())
                    {
                        byte[] serverRequestData = Encoding.ASCII.GetBytes(port.ToString());
                        client.Send(serverRequestData, serverRequestData.Length, ServerEp);
                        // Records this socket's local port in ClientEp.Port.
                        ClientEp.Port = ((IPEndPoint)client.Client.LocalEndPoint).Port;

                        byte[] serverResponseData = new byte[0];
                        int i = 0;
                        // Up to 11 receives with a one-second pause after each, discarding
                        // datagrams from other senders.
                        do
                        {
                            client.Client.ReceiveTimeout = 2000; //collectedFileSizeInKbs server allocate 100Mb data each time, looks like the time need for the alloacaltion increases with the times expanding, need 3s so far   because server allocate data for each udp connection, it delays the ability to receive and process this request, then WF's tcp connection still have chance to come before the server actually processesed the request                        
                            serverResponseData = client.Receive(ref returnEp);
                            i++;
                            System.Threading.Thread.Sleep(1000);

                        } while (!ServerEp.Equals(returnEp) && i <= 10);

                        if (ServerEp.Equals(returnEp))
                        {
                            string returnMsg = Encoding.ASCII.GetString(serverResponseData);
                            System.Threading.Thread.Sleep(1000); //some times it gets port number not available in firt udp reply. but would be available in next reply

                            if (returnMsg == "Invalid port") //port has been allocated between last check and this call, retry
                            {
                                port += 1;
                                continue;
                            }
                            else if (returnMsg == "Port available")
                            {
                                return port;//will connect through the same port number as udp, tracking the port is too complex. The port number has to be constant due to UDP searching.
                            }
                            else
                            {
                                return NullPort;
                            }
                        }
                        else
                            return NullPort;
                    }
                }
            }
            catch (Exception)
            {
                return NullPort;
            }
        }

        //sends an empty command with 1 timeout to provide ping info.
        internal bool PingUpdateServer()
        {
            try
            {
                myUdpClient.Client.ReceiveTimeout = 1000;//take 1 second to try to connect to the already connected UpdateServer. should return 1 or 0 str
                IPEndPoint returnEp = new IPEndPoint(IPAddress.Any, 0);
                myUdpClient.Client.ReceiveBufferSize = 1;
                myUdpClient.Receive(ref returnEp);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A broken link also resets connectedServerEp to the sentinel, which blocks further sends
        /// until ConnectToTcp succeeds.
        /// </summary>
        public bool GetIsConnected()
        {
            bool IsTcpConnected = IsUpdateServerTcpConnected();
            if (!IsTcpConnected)//connection broken
            {
                connectedServerEp = NullIPEndPoint;
            }
            return IsTcpConnected;
        }

        /// <summary>
        /// Poll with SelectRead is true when data is waiting or the peer has closed. A zero-byte
        /// Peek means an orderly close, and Peek leaves any real data for the next Read; a reset
        /// throws and is reported as false.
        /// </summary>
        private bool IsUpdateServerTcpConnected()
        {
            try
            {
                if (ConnectedClient != null && ConnectedClient.Client != null && ConnectedClient.Client.Connected)
                {
                    /* pear the socket raise an exception if failed*/
                    if (ConnectedClient.Client.Poll(0, SelectMode.SelectRead))
                    {
                        byte[] buff = new byte[1];
                        if (ConnectedClient.Client.Receive(buff, SocketFlags.Peek) == 0)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Closes the socket with a zero timeout if still connected, then releases the client and
        /// clears the server record. Errors are ignored, so it can be called when nothing is
        /// connected.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                if (ConnectedClient != null)
                {
                    if (GetIsConnected())
                        ConnectedClient.Client.Close(0);
                    ConnectedClient.Close();
                    connectedServerEp = NullIPEndPoint;
                }
            }
            catch
            {
            }
        }

        internal string SendMessageThroughTcp(string message)
        {
            // A timeout of -1 means infinite, so a silent server blocks the caller indefinitely.
            return this.SendMessageThroughTcpWithTimeout(message, -1);
        }

        private string SendMessageThroughTcpWithTimeout(string message, int readWriteTimeoutInMilliseconds)
        {
            // Reference comparison against the sentinel instance.
            if (connectedServerEp == NullIPEndPoint)
                return "Null Server IpEndPint";

            // This command text is refused and returned as an explanatory string instead of being
            // sent.
            if ("StartReceivingFile" == message)
                return "StartReceivingFile should not be callled externally from client.";

            try
            {
                DateTime.Now.ToString();
                NetworkStream nwStream = ConnectedClient.GetStream();
                nwStream.ReadTimeout = readWriteTimeoutInMilliseconds;
                nwStream.WriteTimeout = readWriteTimeoutInMilliseconds;
                return ReadWriteStringToTcpServer(ConnectedClient, nwStream, message);
            }
            catch (Exception e)
            {
                // Failures come back as the exception message in place of a reply, so callers see
                // text that matches no protocol header.
                return e.Message;
            }
        }

        /// <summary>
        /// Does one Write, then one Read of up to ReceiveBufferSize bytes. The reply is exactly
        /// what that single Read returned, and an empty string if the peer has closed.
        /// </summary>
        private string ReadWriteStringToTcpServer(TcpClient client, NetworkStream nwStream, string message)
        {
            byte[] bytesToSend = System.Text.Encoding.ASCII.GetBytes(message);
            client.SendBufferSize = bytesToSend.Length;
            try
            {
                nwStream.Write(bytesToSend, 0, bytesToSend.Length);
                byte[] bytesToRead = new byte[client.ReceiveBufferSize];
                int bytesRead = nwStream.Read(bytesToRead, 0, client.ReceiveBufferSize);
                string ServerResponse = Encoding.ASCII.GetString(bytesToRead, 0, bytesRead);
                return ServerResponse;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Hashes the file, then announces
        /// "cmd$md5^&lt;hex&gt;$size^&lt;bytes&gt;$filename^&lt;name&gt;" and requires the server
        /// to echo that exact string back. It then streams the file in 1 MiB chunks and returns the
        /// server's single following reply. Local failures return "error$ResetAutoUpdate$..." text
        /// so the update loop's error branch reports them.
        /// </summary>
        internal string SendFileThroughTcp(string cmdName, string filePath)
        {
            if (connectedServerEp == NullIPEndPoint)
                return "Null Server IpEndPint";

            string ServerResponse;
            byte[] bytesToSend;
            NetworkStream nwStream;
            TcpClient client = ConnectedClient;//get the stream
            FileStream fileToSend = null;
            try
            {
                nwStream = client.GetStream();//get the stream_end

                //***********************************open the file in the path variable and read it byte by byte and send it to server*****/
                string md5 = checkMD5(filePath);
                fileToSend = new FileStream(filePath, FileMode.Open, FileAccess.Read);

                // For a 2,500,000-byte file this gives ceil(2.38) = 3 chunks: 1,048,576, then
                // 1,048,576, then the remaining 402,848.
                int transferTimesMB = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(fileToSend.Length) / Convert.ToDouble(1048576)));
                int totalCountRemain = (int)fileToSend.Length;
                int outCount = 0;

                string fileToSendName = System.IO.Path.GetFileName(filePath);
                // The extension check is case-sensitive and runs after hashing and opening; the
                // finally block closes the file on this return.
                if (System.IO.Path.GetExtension(filePath) != ".pmiu")
                {
                    return "error$ResetAutoUpdate$(Local error)Wrong file type. File must be .pmiu file.";
                }
                string cmdForFileSending = cmdName + "$md5^" + md5 + "$size^" + totalCountRemain.ToString() +
                    "$filename^" + fileToSendName;

                string responseString = ReadWriteStringToTcpServer(client, nwStream, cmdForFileSending);

                // Any reply other than the echo is passed back unchanged, so a server error aborts
                // the upload before any bytes are sent.
                if (responseString != cmdForFileSending)
                    return responseString;

                /*****************************************send file bytes*****************************/
                for (int i = 0; i < transferTimesMB; i++)
                {
                    // The last chunk leaves totalCountRemain unchanged, which is harmless because
                    // transferTimesMB already fixes the number of passes.
                    if (totalCountRemain > 1048576)
                    {
                        outCount = 1048576;
                        totalCountRemain -= outCount;
                    }
                    else
                        outCount = totalCountRemain;
                    bytesToSend = new byte[outCount];

                    //the file is bigger than 1M, so we send it step by step. 
                    //based on the new filesize and how many bytes we already read, we could set the number of bytes we need to read by outcount. the new count of bytes could less than or euqal to 1Mb
                    //and the buffer size is also the new count value, because we need to send all the bytes what we read from the socket to server.
                    fileToSend.Read(bytesToSend, 0, bytesToSend.Length);

                    nwStream.Write(bytesToSend, 0, outCount);
                }

                byte[] bytesToRead = new byte[client.ReceiveBufferSize];
                int bytesRead = nwStream.Read(bytesToRead, 0, client.ReceiveBufferSize);
                ServerResponse = Encoding.ASCII.GetString(bytesToRead, 0, bytesRead);

                fileToSend.Close();
            }

            catch (Exception)
            {
                return "error$ResetAutoUpdate$(Local error)File transfer failure.";
            }
            finally
            {
                if (fileToSend != null)
                    fileToSend.Close();
            }
            return ServerResponse;
        }
        /// <summary>
        /// Returns the MD5 digest as 32 lowercase hex characters without dashes.
        /// </summary>
        private string checkMD5(string filePath)
        {
            using (var md5 = MD5.Create())
            {
                using (var stream = File.OpenRead(filePath))
                {
                    return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
                }
            }
        }

        /// <summary>
        /// Sends one ICMP echo with a one-second timeout to the last connected server's address.
        /// Any failure or exception also closes the TCP session, so one failed ping ends it.
        /// </summary>
        internal bool GetServerCanBePing()
        {
            Ping PingSender = null;
            try
            {
                PingSender = new Ping();
                PingReply PingSenderReply = PingSender.Send(serverIpToPing, 1000);
                if (PingSenderReply.Status == IPStatus.Success)
                {
                    return true;
                }
                else
                {
                    Disconnect();
                    return false;
                }
            }
            catch (Exception)
            {
                Disconnect();
                return false;
            }
            finally
            {
                if (PingSender != null)
                    PingSender.Dispose();
            }
        }
    }
}
