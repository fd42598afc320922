using System.Linq;
using System.Windows.Forms;
using DconModule;
using LANNOTRA;
using Xunit;

namespace Tests
{
    public class WiFiTests
    {
        // The control's text boxes and combos, in the order they were added.
        static string Fields(Control c)
        {
            return string.Join("|", c.Controls.Cast<Control>().Where(f => f is TextBox || f is ComboBox).Select(f => f.Text));
        }

        static void Fill(Control c, params string[] v)
        {
            int i = 0;
            foreach (Control f in c.Controls)
            {
                ComboBox cbo = f as ComboBox;
                if (cbo != null) cbo.SelectedIndex = cbo.Items.IndexOf(v[i++]);
                else if (f is TextBox) f.Text = v[i++];
            }
        }

        [Fact]
        public void LoadWriteReadBackAndSilentModule()
        {
            using (DconBus bus = new DconBus(0, "05=CL201WF:2"))
            {
                CIO io = Ui.Io(bus, 5, "CL201WF");
                wifiConfig w = new wifiConfig(io, false);
                w.LoadConfig();
                Assert.Equal("502|192.168.255.254|255.255.255.0|192.168.255.1|Static IP|CL201WF|6|192.168.255.100|On|12345678|WPA|AP", Fields(w));

                string written = "40000|10.0.0.254|255.0.0.0|10.0.0.1|DHCP|Lab|11|10.0.0.100|Off|abcde|WEP|Station";
                Fill(w, written.Split('|'));
                Assert.Equal(0, w.UpdateWiFiConfig());
                wifiConfig back = new wifiConfig(io, false);
                back.LoadConfig();
                Assert.Equal(written, Fields(back));
                Assert.Equal("abcde", bus[5].WiFi["PW1"]);

                // An empty port throws before anything is written; an earlier failed write (the
                // password of no chosen encryption) is reported though the later ones succeed.
                Fill(back, "|2|3|4|Static IP|5|1|6|On|7|Open|AP".Split('|'));
                Assert.Throws<System.FormatException>(() => back.UpdateWiFiConfig());
                Assert.Equal("0", bus[5].WiFi["MO"]);
                Fill(back, "1|2|3|4|Static IP|5|1|6|On|7||AP".Split('|'));
                Assert.Equal(-2, back.UpdateWiFiConfig());

                Fill(back, "1|2|3|4|Static IP|5|1|6|On|7|Open|AP".Split('|'));
                io.isOffline = true;
                Assert.Equal(-4, back.UpdateWiFiConfig());
                io.isOffline = false;
                bus[5].Silent = true;
                back.LoadConfig();
                Assert.Equal("1|2|3|4|Static IP|5|1|6|On|7|Open|AP", Fields(back));
            }
        }
    }
}
