// Stand-in for DCON I/O modules on an RS-485 bus, reached over TCP: a device simulator that
// answers the commands DconDevice.Handle takes below from the state it keeps; not the modules' firmware.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DconModule
{
    /// <summary>
    /// One bus on 127.0.0.1:Port. Every TCP connection is a view of the same bus; the module whose
    /// address the command names answers, the others stay silent.
    /// </summary>
    public class DconBus : IDisposable
    {
        private readonly TcpListener listener;
        private readonly List<DconDevice> devices = new List<DconDevice>();
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private volatile bool stopped;

        public DconBus(int tcpPort, params string[] specs)
        {
            foreach (string spec in specs)
            {
                this.devices.Add(new DconDevice(spec));
            }
            this.listener = new TcpListener(IPAddress.Loopback, tcpPort);
            this.listener.Start();
            this.Port = ((IPEndPoint)this.listener.LocalEndpoint).Port;
            Thread thread = new Thread(this.AcceptLoop);
            thread.IsBackground = true;
            thread.Start();
        }

        public int Port { get; private set; }

        public IList<DconDevice> Devices
        {
            get { return this.devices; }
        }

        public DconDevice this[byte address]
        {
            get
            {
                lock (this.devices)
                {
                    return this.devices.Find(d => d.Address == address);
                }
            }
        }

        public void Dispose()
        {
            this.stopped = true;
            this.listener.Stop();
            lock (this.clients)
            {
                foreach (TcpClient client in this.clients)
                {
                    client.Close();
                }
                this.clients.Clear();
            }
        }

        private void AcceptLoop()
        {
            while (!this.stopped)
            {
                TcpClient client;
                try
                {
                    client = this.listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                lock (this.clients)
                {
                    this.clients.Add(client);
                }
                Thread thread = new Thread(() => this.Serve(client));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                StringBuilder line = new StringBuilder();
                int b;
                while ((b = stream.ReadByte()) >= 0)
                {
                    if (b != 0x0D)
                    {
                        if (b != 0x0A) line.Append((char)b);
                        continue;
                    }
                    int delay;
                    string answer = this.Handle(line.ToString(), out delay);
                    line.Length = 0;
                    if (answer == null) continue;
                    if (delay > 0) Thread.Sleep(delay);
                    byte[] data = Encoding.ASCII.GetBytes(answer + "\r");
                    stream.Write(data, 0, data.Length);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                lock (this.clients)
                {
                    this.clients.Remove(client);
                }
                client.Close();
            }
        }

        /// <summary>
        /// One command without its CR; returns the answer without CR, or null for no answer.
        /// </summary>
        private string Handle(string command, out int delay)
        {
            delay = 0;
            lock (this.devices)
            {
                if (command.StartsWith("~**"))
                {
                    if (command.Length == 3 || (command.Length == 5 && ChecksumOk(command)))
                    {
                        foreach (DconDevice device in this.devices) device.Feed();
                    }
                    return null;
                }
                byte address;
                if (command.Length < 3 || !byte.TryParse(command.Substring(1, 2), NumberStyles.AllowHexSpecifier,
                    CultureInfo.InvariantCulture, out address)) return null;
                DconDevice target = this.devices.Find(d => d.Address == address);
                if (target == null || target.Silent) return null;
                bool checksum = (target.FF & 0x40) != 0;
                if (checksum)
                {
                    if (command.Length < 5 || !ChecksumOk(command)) return null;
                    command = command.Substring(0, command.Length - 2);
                }
                string answer = target.Handle(command);
                delay = target.ResponseDelay;
                return checksum ? answer + Checksum(answer) : answer;
            }
        }

        private static string Checksum(string text)
        {
            int sum = 0;
            foreach (char c in text) sum += c;
            return (sum & 0xFF).ToString("X2");
        }

        private static bool ChecksumOk(string command)
        {
            return command.Length >= 2 &&
                command.Substring(command.Length - 2) == Checksum(command.Substring(0, command.Length - 2));
        }
    }

    /// <summary>
    /// One module's state. Readings: humidity 45 %, 25 °C, 300 lux, each plus its offset; °F and
    /// dew point derived. AI channels 0 humidity, 1 °C, 2 °F, 3 dew °C, 4 dew °F, 5 lux (DL120: lux
    /// on 0). Alarm limits are kept in engineering units.
    /// </summary>
    public class DconDevice
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public string Name;
        public int Protocol;
        public byte Address;
        public string Firmware;
        public byte TT;
        public byte CC = 0x06;
        public byte FF;
        public byte ResponseDelay;
        public int DI;
        public int DO;
        public double OffsetHumidity;
        public double OffsetTemperature;
        public double OffsetLux;
        public int[] AlarmMode = new int[6];
        public double[] AlarmHigh = { 80, 40, 104, 30, 86, 1000 };
        public double[] AlarmLow = { 20, 0, 32, 0, 32, 0 };
        public int[] AlarmHighCount = new int[6];
        public int[] AlarmLowCount = new int[6];
        public ushort PowerOn;
        public ushort Safe;
        public int BuzzerTime = 5;
        public byte BuzzerEnable;
        public Dictionary<string, string> WiFi = new Dictionary<string, string>();
        public string BleName;
        public bool LoggerRunning;
        public int LoggerPeriod = 10;
        public uint LoggerRecords;
        public DateTime LoggerStarted;
        public bool WdtEnabled;
        public byte WdtTimeout = 50;
        public bool WdtTimedOut;
        public DateTime WdtFed = DateTime.UtcNow;
        public byte CounterFormat;
        public byte[] CounterConfig = { 0x00, 0x01, 0x02, 0x03, 0x00, 0x01, 0x02, 0x03 };
        public DateTime[] CounterCleared = new DateTime[8];
        public volatile bool Silent;

        /// <summary>
        /// spec: AA=name[:protocol], e.g. 03=iSN301:2.
        /// </summary>
        public DconDevice(string spec)
        {
            string[] parts = spec.Split('=', ':');
            this.Address = byte.Parse(parts[0], NumberStyles.AllowHexSpecifier, Inv);
            this.Name = parts[1];
            this.Protocol = parts.Length > 2 ? int.Parse(parts[2], Inv) : 0;
            this.TT = (byte)(this.IsCounter ? 0x50 : this.IsDio ? 0x40 : 0x0E);
            this.Firmware = this.IsCounter ? "B1.03" : this.IsDio ? "A1.01" : "A1.02";
            this.BleName = this.Name;
            if (this.Name.Contains("DL120"))
            {
                this.AlarmHigh[0] = 1000;
                this.AlarmLow[0] = 0;
            }
            string[] wifi = { "MO", "1", "SS", this.Name, "CH", "6", "SE", "2", "PW0", "", "PW1", "12345",
                "PW2", "12345678", "IM", "0", "MP", "502", "DH", "1", "DS", "192.168.255.100",
                "IP", "192.168.255.1", "MK", "255.255.255.0", "GW", "192.168.255.254" };
            for (int i = 0; i < wifi.Length; i += 2) this.WiFi[wifi[i]] = wifi[i + 1];
            for (int i = 0; i < 8; i++) this.CounterCleared[i] = DateTime.UtcNow;
        }

        private bool IsCounter
        {
            get { return this.Name.Contains("8084"); }
        }

        private bool IsDio
        {
            get { return this.Name.StartsWith("TSL"); }
        }

        public int AiCount
        {
            get { return this.Name.Contains("DL120") ? 1 : this.Name == "DL10" ? 5 : 6; }
        }

        /// <summary>
        /// Unlike a real module, which reports what its sensors measure, these values never change
        /// unless an offset command changes them.
        /// </summary>
        public double Reading(int ch)
        {
            if (this.Name.Contains("DL120")) ch = 5;
            double h = 45 + this.OffsetHumidity;
            double t = 25 + this.OffsetTemperature;
            double g = Math.Log(Math.Max(h, 1) / 100) + 17.62 * t / (243.12 + t);
            double dew = 243.12 * g / (17.62 - g);
            switch (ch)
            {
                case 0: return h;
                case 1: return t;
                case 2: return t * 9 / 5 + 32;
                case 3: return dew;
                case 4: return dew * 9 / 5 + 32;
                default: return 300 + this.OffsetLux;
            }
        }

        /// <summary>
        /// A real counter module counts input pulses; here the count comes from the time since the
        /// last $AACn clear, at (ch + 1) per 100 ms, so channel 2 reads 30 one second after a
        /// clear.
        /// </summary>
        public uint Count(int ch)
        {
            return (uint)((DateTime.UtcNow - this.CounterCleared[ch]).TotalMilliseconds / 100 * (ch + 1));
        }

        /// <summary>
        /// No samples are stored: the record count is computed from elapsed time and the period (35
        /// s at a 10 s period adds 3), whereas a real logger counts records it has actually
        /// written.
        /// </summary>
        public uint Records()
        {
            if (!this.LoggerRunning) return this.LoggerRecords;
            double seconds = (DateTime.UtcNow - this.LoggerStarted).TotalSeconds;
            return this.LoggerRecords + (uint)(seconds / Math.Max(this.LoggerPeriod, 1));
        }

        /// <summary>
        /// Host OK (~**).
        /// </summary>
        public void Feed()
        {
            this.CheckWdt();
            this.WdtFed = DateTime.UtcNow;
        }

        /// <summary>
        /// The watchdog is checked only when this module handles a command or a ~** arrives. A
        /// lapse therefore sets the timeout flag and drives DO to the safe value at that moment,
        /// not when the time runs out as a real module's watchdog does.
        /// </summary>
        private void CheckWdt()
        {
            if (this.WdtEnabled && !this.WdtTimedOut &&
                (DateTime.UtcNow - this.WdtFed).TotalMilliseconds > this.WdtTimeout * 100)
            {
                this.WdtTimedOut = true;
                this.DO = this.Safe;
            }
        }

        private void EvaluateAlarms()
        {
            for (int ch = 0; ch < this.AiCount; ch++)
            {
                if (this.AlarmMode[ch] == 0) continue;
                double v = this.Reading(ch);
                this.AlarmHighCount[ch] = Next(this.AlarmHighCount[ch], v > this.AlarmHigh[ch], this.AlarmMode[ch]);
                this.AlarmLowCount[ch] = Next(this.AlarmLowCount[ch], v < this.AlarmLow[ch], this.AlarmMode[ch]);
            }
        }

        private static int Next(int count, bool active, int mode)
        {
            if (active) return Math.Min(count + 1, 255);
            return mode == 1 ? 0 : count;
        }

        private string Value(double v, bool integer)
        {
            string sign = v < 0 ? "-" : "+";
            v = Math.Abs(v);
            if (integer) return sign + Math.Round(v).ToString("00000", Inv);
            if (this.Protocol > 0) return sign + Math.Round(v * 100).ToString("00000", Inv);
            return sign + v.ToString("000.00", Inv);
        }

        private double ParseValue(string text)
        {
            double v = double.Parse(text, NumberStyles.Float, Inv);
            return this.Protocol > 0 ? v / 100 : v;
        }

        private static int Hex(string text)
        {
            return int.Parse(text, NumberStyles.AllowHexSpecifier, Inv);
        }

        private int Channel(char c)
        {
            int ch = Hex(c.ToString());
            if (ch >= this.AiCount) throw new FormatException();
            return ch;
        }

        private static string Offset(ref double offset, string value)
        {
            if (value.Length == 0) return (offset < 0 ? "-" : "+") + Math.Abs(offset).ToString("00.00", Inv);
            offset = double.Parse(value, NumberStyles.Float, Inv);
            return "";
        }

        /// <summary>
        /// One command addressed to this module, checksum removed; returns the answer.
        /// </summary>
        public string Handle(string command)
        {
            string aa = this.Address.ToString("X2");
            try
            {
                this.CheckWdt();
                string data = this.Dispatch(command[0], command.Substring(3));
                if (data == null) return "?" + aa;
                return command[0] == '#' || command[0] == '%' ? data : "!" + aa + data;
            }
            catch (Exception)
            {
                return "?" + aa;
            }
        }

        private string Dispatch(char kind, string b)
        {
            if (kind == '$')
            {
                if (b == "M") return this.Name;
                if (b == "F") return this.Firmware;
                if (b == "P") return this.Protocol.ToString(Inv);
                if (b == "2") return this.TT.ToString("X2") + this.CC.ToString("X2") + this.FF.ToString("X2");
                // DI reports only what the field holds, and no command here changes it, whereas a
                // real module reports its input lines.
                if (b == "6") return this.DO.ToString("X2") + this.DI.ToString("X2") + "00";
                if (b.Length == 2 && b[0] == 'C' && b[1] >= '0' && b[1] <= '7')
                {
                    this.CounterCleared[b[1] - '0'] = DateTime.UtcNow;
                    return "";
                }
            }
            else if (kind == '%' && b.Length == 8)
            {
                this.Address = (byte)Hex(b.Substring(0, 2));
                this.TT = (byte)Hex(b.Substring(2, 2));
                this.CC = (byte)Hex(b.Substring(4, 2));
                this.FF = (byte)Hex(b.Substring(6, 2));
                return "!" + this.Address.ToString("X2");
            }
            else if (kind == '#')
            {
                if (b.Length == 1 && this.IsCounter && b[0] >= '0' && b[0] <= '7')
                {
                    return ">" + this.Count(b[0] - '0').ToString("X8");
                }
                if (b.Length == 1 && !this.IsDio)
                {
                    int ch = this.Channel(b[0]);
                    this.EvaluateAlarms();
                    return ">" + this.Value(this.Reading(ch), ch == 5 || this.Name.Contains("DL120"));
                }
                if (b.Length == 4 && b.StartsWith("00"))
                {
                    this.DO = Hex(b.Substring(2));
                    return ">";
                }
            }
            else if (kind == '~')
            {
                return this.Tilde(b);
            }
            else if (kind == '@')
            {
                return this.At(b);
            }
            return null;
        }

        private string Tilde(string b)
        {
            string key = b.Length >= 2 ? b.Substring(0, 2) : b;
            string value = b.Length >= 2 ? b.Substring(2) : "";
            if (b == "0") return this.WdtTimedOut ? "04" : "00";
            if (b == "1")
            {
                this.WdtTimedOut = false;
                this.WdtFed = DateTime.UtcNow;
                return "";
            }
            if (b == "2") return (this.WdtEnabled ? "1" : "0") + this.WdtTimeout.ToString("X2");
            if (b.Length == 4 && b[0] == '3')
            {
                this.WdtEnabled = b[1] == '1';
                this.WdtTimeout = (byte)Hex(b.Substring(2));
                this.WdtFed = DateTime.UtcNow;
                return "";
            }
            if (key == "OH") return Offset(ref this.OffsetHumidity, value);
            if (key == "OT") return Offset(ref this.OffsetTemperature, value);
            if (key == "OL") return Offset(ref this.OffsetLux, value);
            if (key == "RD")
            {
                if (value.Length == 0) return this.ResponseDelay.ToString("X2");
                this.ResponseDelay = (byte)Hex(value);
                return "";
            }
            if (key == "PS")
            {
                if (value.Length == 0) return this.PowerOn.ToString("X4") + this.Safe.ToString("X4");
                if (value.Length != 8) return null;
                this.PowerOn = (ushort)Hex(value.Substring(0, 4));
                this.Safe = (ushort)Hex(value.Substring(4));
                return "";
            }
            if (key == "BZ")
            {
                if (value.Length == 0) return this.BuzzerTime.ToString("000", Inv);
                this.BuzzerTime = int.Parse(value, Inv);
                return "";
            }
            if (key == "BE")
            {
                if (value.Length == 0) return this.BuzzerEnable.ToString("X2");
                this.BuzzerEnable = (byte)Hex(value);
                return "";
            }
            if (key == "BN")
            {
                if (value.Length == 0) return this.BleName;
                this.BleName = value;
                return "";
            }
            if (key == "CC" && value.Length == 0)
            {
                StringBuilder s = new StringBuilder(this.CounterFormat.ToString("X2"));
                foreach (byte c in this.CounterConfig) s.Append(c.ToString("X2"));
                return s.ToString();
            }
            if (b.Length >= 3 && b[0] == 'W')
            {
                key = b.Substring(1, 2);
                if (key == "PW") key = b.Substring(1, 3);
                if (!this.WiFi.ContainsKey(key)) return null;
                value = b.Substring(1 + key.Length);
                if (value.Length == 0) return this.WiFi[key];
                this.WiFi[key] = value;
                return "";
            }
            return null;
        }

        private string At(string b)
        {
            if (b.Length == 5 && b.StartsWith("EA") && (b[2] == 'M' || b[2] == 'L') && b[3] == 'C')
            {
                int ch = this.Channel(b[4]);
                this.AlarmMode[ch] = b[2] == 'M' ? 1 : 2;
                this.AlarmHighCount[ch] = this.AlarmLowCount[ch] = 0;
                return "";
            }
            if (b.Length == 4 && b.StartsWith("DAC"))
            {
                int ch = this.Channel(b[3]);
                this.AlarmMode[ch] = this.AlarmHighCount[ch] = this.AlarmLowCount[ch] = 0;
                return "";
            }
            if (b.Length == 4 && b.StartsWith("RAC")) return this.AlarmMode[this.Channel(b[3])].ToString(Inv);
            if (b.Length > 3 && b.StartsWith("HI"))
            {
                this.AlarmHigh[this.Channel(b[2])] = this.ParseValue(b.Substring(3));
                return "";
            }
            if (b.Length > 3 && b.StartsWith("LO"))
            {
                this.AlarmLow[this.Channel(b[2])] = this.ParseValue(b.Substring(3));
                return "";
            }
            if (b.Length == 3 && b.StartsWith("RH")) return this.Value(this.AlarmHigh[this.Channel(b[2])], false);
            if (b.Length == 3 && b.StartsWith("RL")) return this.Value(this.AlarmLow[this.Channel(b[2])], false);
            if (b.Length == 4 && b.StartsWith("CA"))
            {
                int ch = this.Channel(b[3]);
                if (b[2] == '1') this.AlarmHighCount[ch] = 0;
                else this.AlarmLowCount[ch] = 0;
                return "";
            }
            if (b.Length == 6 && b.StartsWith("AC"))
            {
                int mask = Hex(b.Substring(2));
                this.EvaluateAlarms();
                StringBuilder s = new StringBuilder((this.FF & 3).ToString("X1") + "0");
                for (int ch = 0; ch < this.AiCount; ch++)
                {
                    if ((mask & (1 << ch)) == 0) continue;
                    s.Append(this.AlarmHighCount[ch].ToString("X2")).Append(this.AlarmLowCount[ch].ToString("X2"));
                }
                return s.ToString();
            }
            if (b == "DI")
            {
                this.EvaluateAlarms();
                bool alarmed = false;
                for (int ch = 0; ch < this.AiCount; ch++)
                {
                    if (this.AlarmHighCount[ch] > 0 || this.AlarmLowCount[ch] > 0) alarmed = true;
                }
                return (alarmed ? "1" : "0") + this.DO.ToString("X2") + this.DI.ToString("X2");
            }
            if (b.Length == 4 && b.StartsWith("DO"))
            {
                this.DO = Hex(b.Substring(2));
                return "";
            }
            if (b.Length == 4 && b.StartsWith("DC") && (b[3] == '0' || b[3] == '1'))
            {
                int bit = 1 << Hex(b.Substring(2, 1));
                this.DO = b[3] == '1' ? this.DO | bit : this.DO & ~bit;
                return "";
            }
            if (b == "DLS") return this.LoggerRunning ? "01" : "00";
            if (b.Length == 4 && b.StartsWith("DLC") && (b[3] == '0' || b[3] == '1'))
            {
                if (b[3] == '1' && !this.LoggerRunning)
                {
                    this.LoggerStarted = DateTime.UtcNow;
                    this.LoggerRunning = true;
                }
                else if (b[3] == '0' && this.LoggerRunning)
                {
                    this.LoggerRecords = this.Records();
                    this.LoggerRunning = false;
                }
                return "";
            }
            if (b == "DLP")
            {
                int p = this.LoggerPeriod;
                return (p / 3600).ToString("00", Inv) + (p / 60 % 60).ToString("00", Inv) + (p % 60).ToString("00", Inv);
            }
            if (b.Length == 9 && b.StartsWith("DLP"))
            {
                int h = int.Parse(b.Substring(3, 2), Inv);
                int m = int.Parse(b.Substring(5, 2), Inv);
                int s = int.Parse(b.Substring(7, 2), Inv);
                this.LoggerRecords = this.Records();
                this.LoggerStarted = DateTime.UtcNow;
                this.LoggerPeriod = h * 3600 + m * 60 + s;
                return "";
            }
            if (b == "DLN") return this.Records().ToString("X8");
            return null;
        }
    }
}
