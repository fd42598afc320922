using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;
using IOModule;

namespace LANNOTRA
{
    /// <summary>
    /// One module's connection. The port is a serial port name (COM1, /dev/ttyUSB0) or host:port
    /// for a TCP link; modules on the same port share one open link, as they share one bus.
    /// </summary>
    public class CIO
    {
        public ModuleInfo module = new ModuleInfo();
        public string port = "COM1";
        public int baudRate = 9600;
        public byte address = 0;
        public bool checksum = false;
        public int useProtocol = 0;
        public int wantSetProtocol = 0;
        public bool isOffline = false;
        public bool isRemote = false;
        public int ifDebug = 0;
        public byte TT = 0;
        public byte CC = 0;
        public byte FF = 0;
        public int slotLocate = 0;

        private const int timeout = 500;
        private static readonly Dictionary<string, Link> links = new Dictionary<string, Link>();
        private readonly List<CmdDebug> serviceCmd = new List<CmdDebug>();

        /// <summary>
        /// Sends command with its checksum (when on) and CR, and reads the answer up to CR.
        /// Returns 0, -1 no answer in time, -2 the module answered "?", -3 a bad checksum or
        /// frame, -4 offline or the port cannot be opened.
        /// </summary>
        public short Send(ref CmdDebug cmd, string command, ref string response)
        {
            if (cmd == null) cmd = new CmdDebug("");
            cmd.command = command;
            response = string.Empty;
            if (isOffline)
            {
                cmd.response = response;
                cmd.status = -4;
                return -4;
            }
            short status;
            bool answered = !command.StartsWith("~**");
            Link link = GetLink();
            if (link == null)
            {
                status = -4;
                EventCenter.RaiseConfig(2, cmd.name, port + " cannot be opened");
            }
            else
            {
                lock (link)
                {
                    status = link.Exchange(checksum ? command + Sum(command) : command, answered, ref response);
                }
                if (status == -1 && !link.IsOpen) Drop(link);
                if (status == 0 && answered && checksum)
                {
                    if (response.Length < 3 || Sum(response.Substring(0, response.Length - 2)) != response.Substring(response.Length - 2).ToUpperInvariant()) status = -3;
                    else response = response.Substring(0, response.Length - 2);
                }
                if (status == 0 && answered)
                {
                    if (response.StartsWith("?")) status = -2;
                    else if (!response.StartsWith("!") && !response.StartsWith(">")) status = -3;
                }
                EventCenter.RaiseConfig(0, cmd.name, command + " ==> " + response);
            }
            cmd.response = response;
            cmd.status = status;
            if (Utility.LogProtocol)
            {
                CmdDebug kept = new CmdDebug(cmd.name);
                kept.command = command;
                kept.response = response;
                kept.status = status;
                serviceCmd.Add(kept);
            }
            return status;
        }

        /// <summary>
        /// Writes the kept command exchanges to path/fileName as CSV lines: id,name,command,response.
        /// </summary>
        public void SaveServiceCmd(string path, string fileName, string id)
        {
            Directory.CreateDirectory(path);
            StringBuilder csv = new StringBuilder();
            foreach (CmdDebug cmd in serviceCmd)
            {
                csv.AppendLine(id + "," + cmd.name + "," + cmd.command + "," + cmd.response);
            }
            File.WriteAllText(Path.Combine(path, fileName), csv.ToString());
        }

        private static string Sum(string text)
        {
            int sum = 0;
            foreach (char c in text) sum += c;
            return (sum & 0xFF).ToString("X2");
        }

        private Link GetLink()
        {
            lock (links)
            {
                Link link;
                if (links.TryGetValue(port, out link) && link.IsOpen && link.Matches(baudRate, CC)) return link;
                if (link != null) link.Close();
                links.Remove(port);
                try
                {
                    link = new Link(port, baudRate, CC);
                }
                catch (Exception)
                {
                    return null;
                }
                links[port] = link;
                return link;
            }
        }

        private void Drop(Link link)
        {
            lock (links)
            {
                link.Close();
                if (links.ContainsKey(port) && links[port] == link) links.Remove(port);
            }
        }

        /// <summary>
        /// An open serial port or TCP connection.
        /// </summary>
        private class Link
        {
            private SerialPort serial;
            private Socket socket;
            private int baudRate;
            private byte parity;

            public Link(string port, int baudRate, byte cc)
            {
                this.baudRate = baudRate;
                parity = (byte)(cc >> 6);
                int colon = port.LastIndexOf(':');
                if (colon > 0 && !port.StartsWith("/"))
                {
                    socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    socket.NoDelay = true;
                    socket.Connect(port.Substring(0, colon), int.Parse(port.Substring(colon + 1)));
                }
                else
                {
                    serial = new SerialPort(port, baudRate, parity == 1 ? Parity.Even : parity == 2 ? Parity.Odd : Parity.None, 8, StopBits.One);
                    serial.ReadTimeout = timeout;
                    serial.Open();
                }
            }

            public bool IsOpen
            {
                get { return socket != null ? socket.Connected : serial.IsOpen; }
            }

            public bool Matches(int baudRate, byte cc)
            {
                return socket != null || (this.baudRate == baudRate && parity == (byte)(cc >> 6));
            }

            public short Exchange(string frame, bool answered, ref string response)
            {
                byte[] data = Encoding.ASCII.GetBytes(frame + "\r");
                StringBuilder answer = new StringBuilder();
                try
                {
                    if (socket != null)
                    {
                        byte[] one = new byte[1];
                        while (socket.Available > 0) socket.Receive(new byte[socket.Available]);
                        socket.Send(data);
                        if (!answered) return 0;
                        DateTime deadline = DateTime.Now.AddMilliseconds(timeout);
                        while (true)
                        {
                            int left = (int)(deadline - DateTime.Now).TotalMilliseconds;
                            if (left <= 0 || !socket.Poll(left * 1000, SelectMode.SelectRead)) return -1;
                            if (socket.Receive(one) == 0)
                            {
                                socket.Close();
                                return -1;
                            }
                            if (one[0] == '\r') break;
                            answer.Append((char)one[0]);
                        }
                    }
                    else
                    {
                        serial.DiscardInBuffer();
                        serial.Write(data, 0, data.Length);
                        if (!answered) return 0;
                        int c;
                        while ((c = serial.ReadByte()) != '\r') answer.Append((char)c);
                    }
                }
                catch (TimeoutException)
                {
                    return -1;
                }
                catch (Exception)
                {
                    Close();
                    return -1;
                }
                response = answer.ToString();
                return 0;
            }

            public void Close()
            {
                if (socket != null) socket.Close();
                if (serial != null) serial.Close();
            }
        }
    }
}
