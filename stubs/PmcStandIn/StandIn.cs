/*
 * A plain stand-in for the planar motion controller (PMC), not a model of it. It lets the library
 * run on a machine without the device and shows what the library sent:
 *  - UDP 8888 answers the discovery datagrams with "PMC Port is: <TcpPort> IP: <Ip>".
 *  - TCP <TcpPort> reads framed requests (u32 cmd, u32 payload length, payload), logs one line for
 *    each and answers with the 16-byte reply header and a body: return code 0 and a zero body,
 *    unless a reply was set for that command id (SetReply, or a file given to the program).
 *  - UDP 6666 and TCP <UpdaterTcpPort> speak the firmware updater's messages, receive the update
 *    file and check its MD5.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace PmcStandIn
{
    /// <summary>
    /// Start binds the two UDP sockets and two TCP listeners, then runs each receive or accept loop
    /// on its own background thread, and every accepted TCP client is served on a further thread.
    /// The reply table and the log of received requests are shared by these threads and are locked
    /// on each access; replies are looked up by the low 16 bits of the command id. Dispose sets the
    /// stopping flag and disposes every socket and client it has recorded, which ends the blocked
    /// Receive, AcceptTcpClient and Read calls so the loops return.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        public const int DiscoveryPort = 8888;
        public const int UpdaterUdpPort = 6666;
        /// <summary>Body length of a default reply, so reads past the header see zeros.</summary>
        public const int DefaultBodyLength = 1024;

        public string Ip { get; set; } = "127.0.0.1";
        public int TcpPort { get; set; } = 11000;
        public int UpdaterTcpPort { get; set; } = 6001;
        /// <summary>Address the TCP listeners bind to; the UDP sockets take 0.0.0.0 to hear broadcasts.</summary>
        public IPAddress Bind { get; set; } = IPAddress.Loopback;
        public Action<string> Log { get; set; } = Console.WriteLine;

        private readonly Dictionary<ushort, (int Rc, byte[] Body)> replies = new Dictionary<ushort, (int, byte[])>();
        private readonly List<(uint Cmd, byte[] Payload)> received = new List<(uint, byte[])>();
        private readonly List<IDisposable> open = new List<IDisposable>();
        private volatile bool stopping;

        public void SetReply(uint cmd, int rc, byte[] body = null)
        {
            lock (replies) replies[(ushort)cmd] = (rc, body ?? new byte[DefaultBodyLength]);
        }

        public void ClearReplies()
        {
            lock (replies) replies.Clear();
        }

        /// <summary>Lines "cmd rc [body hex]", cmd in hex (0x...) or decimal; '#' starts a comment.</summary>
        public void LoadReplies(string path)
        {
            foreach (string raw in File.ReadAllLines(path))
            {
                string[] f = raw.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length < 2) continue;
                SetReply(ParseUInt(f[0]), int.Parse(f[1], CultureInfo.InvariantCulture), f.Length > 2 ? Convert.FromHexString(f[2]) : null);
            }
        }

        private static uint ParseUInt(string s)
        {
            return s.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? uint.Parse(s.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)
                : uint.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>Every request received so far, in order.</summary>
        public List<(uint Cmd, byte[] Payload)> Received
        {
            get { lock (received) return received.ToList(); }
        }

        public void ClearReceived()
        {
            lock (received) received.Clear();
        }

        public void Start()
        {
            UdpClient discovery = Udp(DiscoveryPort);
            UdpClient updater = Udp(UpdaterUdpPort);
            TcpListener commands = Listen(TcpPort);
            TcpListener updates = Listen(UpdaterTcpPort);
            Run(() => AnswerUdp(discovery, m => m == "pmihostpc" || m == "LantaViaTool", () => "PMC Port is: " + TcpPort + " IP: " + Ip));
            Run(() => AnswerUdp(updater, m => m == "PMCUpdateClientRequest_PortRequired" || m == "PMCUpdateClientRequest", () => "PMCUpdateServerAcknowledgement available port: " + UpdaterTcpPort));
            Run(() => Accept(commands, ServeCommands));
            Run(() => Accept(updates, ServeUpdater));
            Log($"stand-in: discovery udp {DiscoveryPort}, commands tcp {Bind}:{TcpPort}, updater udp {UpdaterUdpPort} tcp {UpdaterTcpPort}, advertised ip {Ip}");
        }

        private UdpClient Udp(int port)
        {
            var udp = new UdpClient(new IPEndPoint(IPAddress.Any, port));
            open.Add(udp);
            return udp;
        }

        private TcpListener Listen(int port)
        {
            var listener = new TcpListener(Bind, port);
            listener.Start();
            open.Add(listener);
            return listener;
        }

        private static void Run(ThreadStart body)
        {
            new Thread(body) { IsBackground = true }.Start();
        }

        private void AnswerUdp(UdpClient udp, Func<string, bool> isRequest, Func<string> answer)
        {
            while (!stopping)
            {
                try
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    string message = Encoding.ASCII.GetString(udp.Receive(ref from));
                    if (!isRequest(message)) continue;
                    byte[] reply = Encoding.ASCII.GetBytes(answer());
                    udp.Send(reply, reply.Length, from);
                    Log($"udp {((IPEndPoint)udp.Client.LocalEndPoint).Port}: '{message}' from {from}");
                }
                catch (Exception) when (!stopping) { }
                catch (Exception) { return; }
            }
        }

        private void Accept(TcpListener listener, Action<NetworkStream> serve)
        {
            while (!stopping)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                lock (open) open.Add(client);
                Run(() =>
                {
                    using (client)
                    {
                        try { serve(client.GetStream()); }
                        catch (Exception) { }
                    }
                });
            }
        }

        private void ServeCommands(NetworkStream stream)
        {
            byte[] head = new byte[8];
            while (ReadAll(stream, head, 8))
            {
                uint cmd = BitConverter.ToUInt32(head, 0);
                byte[] payload = new byte[BitConverter.ToUInt32(head, 4)];
                if (!ReadAll(stream, payload, payload.Length)) return;
                lock (received) received.Add((cmd, payload));
                int words = Math.Min(payload.Length / 4, 64);
                string text = string.Join(" ", Enumerable.Range(0, words).Select(i => BitConverter.ToInt32(payload, i * 4)));
                Log($"cmd 0x{cmd & 0xFFFF:X4} len {payload.Length}: {text}{(payload.Length / 4 > words ? " ..." : "")}");

                (int Rc, byte[] Body) reply;
                lock (replies)
                    if (!replies.TryGetValue((ushort)cmd, out reply)) reply = (0, new byte[DefaultBodyLength]);
                byte[] frame = new byte[16 + reply.Body.Length];
                BitConverter.GetBytes((ushort)cmd).CopyTo(frame, 0);
                BitConverter.GetBytes(reply.Body.Length).CopyTo(frame, 4);
                BitConverter.GetBytes(reply.Rc).CopyTo(frame, 8);
                BitConverter.GetBytes(reply.Body.Length).CopyTo(frame, 12);
                reply.Body.CopyTo(frame, 16);
                stream.Write(frame, 0, frame.Length);
            }
        }

        private void ServeUpdater(NetworkStream stream)
        {
            byte[] buffer = new byte[65536];
            int n;
            while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                string message = Encoding.ASCII.GetString(buffer, 0, n);
                Log($"updater: '{message}'");
                string reply;
                if (message == "InitialConnect") reply = "passthrough$AutoUpdate$ConnectedToServer";
                else if (message == "TriggerFileEvent") reply = "file$StartReceivingFile$Receiving update file";
                else if (message.StartsWith("StartReceivingFile$")) reply = ReceiveFile(stream, message);
                else if (message == "Install") reply = "client_exitloop$$Update successful";
                else reply = "passthrough$$"; // Stop, ResetAutoUpdate
                byte[] bytes = Encoding.ASCII.GetBytes(reply);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>Echoes the announcement, reads the file and checks its MD5.</summary>
        private string ReceiveFile(NetworkStream stream, string announcement)
        {
            var fields = announcement.Split('$').Skip(1).Select(f => f.Split('^')).ToDictionary(f => f[0], f => f[1]);
            byte[] echo = Encoding.ASCII.GetBytes(announcement);
            stream.Write(echo, 0, echo.Length);
            byte[] file = new byte[int.Parse(fields["size"], CultureInfo.InvariantCulture)];
            if (!ReadAll(stream, file, file.Length)) return "error$ResetAutoUpdate$Update file is incomplete";
            string md5 = Convert.ToHexString(MD5.HashData(file)).ToLowerInvariant();
            bool intact = md5 == fields["md5"];
            Log($"updater: received {fields["filename"]}, {file.Length} bytes, md5 {(intact ? "ok" : "wrong")}");
            return intact ? "passthrough$Install$Installing update" : "error$ResetAutoUpdate$Update file is corrupt";
        }

        private static bool ReadAll(Stream stream, byte[] buffer, int count)
        {
            int got = 0;
            while (got < count)
            {
                int n = stream.Read(buffer, got, count - got);
                if (n <= 0) return false;
                got += n;
            }
            return true;
        }

        public void Dispose()
        {
            stopping = true;
            lock (open)
                foreach (IDisposable d in open)
                    try { d.Dispose(); } catch (Exception) { }
        }
    }
}
