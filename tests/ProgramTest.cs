/*
 * Drives a whole MainForm end to end. Socat links two pseudo-terminals, so frames written to one
 * reach the form's serial port on the other. A LineClient connected to the form's server records
 * every line the program sends. One form, server, panel and client are shared by all tests, so
 * each test uses its own device addresses and compares against counts taken before it acts. Lines
 * in the form's message box signal that a port opened or a client connected or left.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CalviTec.Devices.Xbee;
using CalviTec.Stubs;
using NUnit.Framework;

namespace CalviTec.Tests {
	/// <summary>
	/// The program as Program opens it: a MainForm whose server listens with a client connected,
	/// and whose serial port is opened on the module stand-in's pseudo-terminal (socat).
	/// </summary>
	[TestFixture]
	public class ProgramTest {
		private string ptyDirectory;
		private Process socat;
		private MainForm form;
		private TCPServerControl server;
		private ControlPanel panel;
		private LineClient client;
		private int port;

		[TestFixtureSetUp]
		public void StartProgram() {
			string settings = Application.StartupPath + "\\setting";
			if (Directory.Exists(settings)) {
				// Settings saved by an earlier run are removed so the form starts from its
				// defaults.
				Directory.Delete(settings, true);
			}
			ptyDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(ptyDirectory);
			socat = Process.Start("socat", String.Format("pty,link={0}/server,raw,echo=0 pty,link={0}/module,raw,echo=0", ptyDirectory));
			Assert.IsTrue(WaitFor(() => File.Exists(ptyDirectory + "/module")));

			form = new MainForm();
			form.Show();
			server = Find<TCPServerControl>(form, "serverControl");
			panel = Find<ControlPanel>(form, "panelXbee");
			// Binding port 0 on loopback lets the system pick a free port, which is released just
			// before the server listens on it.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			port = ((IPEndPoint)free.LocalEndpoint).Port;
			Find<NumericUpDown>(server, "numericUpDownPort").Value = port;
			free.Stop();
			Find<Button>(server, "buttonListen").PerformClick();
			client = Connect();
			Find<ComboBox>(panel, "comboBoxPortName").Text = ptyDirectory + "/server";
			Find<Button>(panel, "buttonOpen").PerformClick();
			// Finding the open message confirms Open succeeded; a failure would print an error
			// line instead.
			Assert.IsTrue(WaitFor(() => Messages().Contains("/serverを開きました")), Messages());
		}

		[TestFixtureTearDown]
		public void StopProgram() {
			client.Dispose();
			form.Dispose();
			socat.Kill();
			Directory.Delete(ptyDirectory, true);
		}

		[Test]
		public void MainWindowOpensWithServerMessagesAndXbeePanel() {
			Assert.IsInstanceOf<MessageControl>(Find<Control>(form, "messageControl"));
			Assert.IsNotNull(form.Icon);
			Assert.AreEqual("Xbee", panel.Controls["groupBoxBase"].Text);
			Assert.AreEqual("SerialPort", Find<Control>(panel, "serialPortControl1").Controls["groupBoxBase"].Text);
		}

		#region TCPServerControl
		[Test]
		public void ServerSendsEveryLineToAllClientsAndHandsOnWhatTheySend() {
			using (LineClient second = Connect()) {
				Build("0013A20040000001", "101", "D0=1");
				Assert.IsTrue(client.WaitLine("Xbee,Attach,101"));
				Assert.IsTrue(second.WaitLine("Xbee,Attach,101"));

				string[] args = null;
				server.AddReadHandler(delegate(object sender, ServerEventArgs e) { args = e.Args; });
				// The line goes out in two pieces to check that Read joins text across reads
				// before splitting at CRLF.
				second.Send("Xbee,In,101,Digi");
				second.Send("tal,3,1\r\n");
				Assert.IsTrue(WaitFor(() => args != null));
				CollectionAssert.AreEqual(new string[] { "Xbee", "In", "101", "Digital", "3", "1" }, args);
			}
		}

		[Test]
		public void ClientThatWentAwayIsDroppedAndTheOthersStillGetLines() {
			int dropped = Count(Messages(), "が切断しました");
			// Connecting and closing at once ends the server's read for that client, which removes
			// it and prints a disconnect line.
			Connect().Dispose();
			Assert.IsTrue(WaitFor(() => Count(Messages(), "が切断しました") > dropped));
			server.WriteAllSockets(new string[] { "Xbee", "Attach", "102" });
			Assert.IsTrue(client.WaitLine("Xbee,Attach,102"));
		}
		#endregion

		#region SerialPortControl and ControlPanel
		[Test]
		public void FramesBecomePanelsAndLinesForTheClients() {
			int devices = DeviceCount();
			SendFrame("0013A20040000010", "110", "D3=0", "A0=100");
			Assert.IsTrue(client.WaitLine("Xbee,Attach,110"));
			Assert.IsTrue(WaitFor(() => DeviceCount() == devices + 1));
			SendFrame("0013A20040000010", "110", "D3=1", "A0=200");
			Assert.IsTrue(client.WaitLine("Xbee,In,110,Digital,3,1"));
			Assert.IsTrue(client.WaitLine("Xbee,In,110,Analog,0,200"));
			SendFrame("0013A20040000011", "111", "D0=1");
			Assert.IsTrue(client.WaitLine("Xbee,Attach,111"));
			Assert.IsTrue(WaitFor(() => DeviceCount() == devices + 2));
		}

		[Test]
		public void AnalogInputIsSentOnlyWhenItMovesMoreThanItsThreshold() {
			ControlDevice device = Build("0013A20040000020", "120", "A1=500");
			// The device starts at 500. The test expects 550 to stay unsent and 601, further from
			// 500, to be sent.
			device.UpdateData(DataDevice.Parse(DataTest.FrameData("0013A20040000020", "120", "A1=550")));
			device.UpdateData(DataDevice.Parse(DataTest.FrameData("0013A20040000020", "120", "A1=601")));
			Assert.IsTrue(client.WaitLine("Xbee,In,120,Analog,1,601"));
			Assert.IsFalse(client.Has("Xbee,In,120,Analog,1,550"));
		}

		[Test]
		public void DetachedPanelSendsDettachAndIgnoresFramesUntilAttached() {
			SendFrame("0013A20040000030", "130", "D2=0");
			Assert.IsTrue(WaitFor(() => Device("130") != null));
			Button detach = Find<Button>(Device("130"), "buttonDettach");
			detach.PerformClick();
			Assert.IsTrue(client.WaitLine("Xbee,Dettach,130"));
			// Both frames go out while 130 is detached. The Attach line for 131 shows the frames
			// were read before 130 is attached again.
			SendFrame("0013A20040000030", "130", "D2=1");
			SendFrame("0013A20040000031", "131", "D2=1");
			Assert.IsTrue(client.WaitLine("Xbee,Attach,131"));
			detach.PerformClick();
			Assert.IsTrue(client.WaitLine("Xbee,Attach,130"));
			Assert.IsFalse(client.Has("Xbee,In,130,Digital,2,1"));
			SendFrame("0013A20040000030", "130", "D2=1");
			Assert.IsTrue(client.WaitLine("Xbee,In,130,Digital,2,1"));
		}

		[Test]
		public void AddressModeChangeSendsAttachWithTheOtherAddress() {
			SendFrame("0013A20040000040", "140", "D1=0");
			Assert.IsTrue(client.WaitLine("Xbee,Attach,140"));
			ComboBox mode = Find<ComboBox>(panel, "comboBoxSettingAddress");
			mode.SelectedIndex = (int)ControlPanel.AddressModes.SerialNumber;
			mode.SelectedIndex = (int)ControlPanel.AddressModes.NetworkAddress;
			// The awaited Attach line carries the serial number in hex without its leading zeros.
			Assert.IsTrue(client.WaitLine("Xbee,Attach,13A20040000040"));
			SendFrame("0013A20040000040", "140", "D1=1");
			Assert.IsTrue(client.WaitLine("Xbee,In,140,Digital,1,1"));
		}

		[Test]
		public void ThresholdsAndPanelSettingsComeBackAfterARestart() {
			using (Form host = new Form()) {
				host.Controls.Add(Build("0013A20040000050", "150", "A0=10"));
				host.Show();
				Find<NumericUpDown>(host, "numericUpDownAnalogThreshold1").Value = 77;
			}
			using (MainForm before = new MainForm()) {
				before.Show();
				Find<ComboBox>(before, "comboBoxSettingAddress").SelectedIndex = 0;
				Find<CheckBox>(before, "checkBoxPortState").Checked = true;
				Find<ComboBox>(before, "comboBoxPortName").Text = "/dev/ttyXBEE";
				// Index 2 of the baud list is 38400, which the next form must show.
				// SerialPortControl.Dispose writes the port name and rate when this form is
				// disposed.
				Find<ComboBox>(before, "comboBoxBaudRate").SelectedIndex = 2;
			}
			using (Form host = new Form()) {
				host.Controls.Add(Build("0013A20040000050", "150", "A0=10"));
				host.Show();
				Assert.AreEqual(77, Find<NumericUpDown>(host, "numericUpDownAnalogThreshold1").Value);
			}
			using (MainForm after = new MainForm()) {
				after.Show();
				Assert.AreEqual(0, Find<ComboBox>(after, "comboBoxSettingAddress").SelectedIndex);
				Assert.IsTrue(Find<CheckBox>(after, "checkBoxPortState").Checked);
				Assert.AreEqual("/dev/ttyXBEE", Find<ComboBox>(after, "comboBoxPortName").Text);
				Assert.AreEqual("38400", Find<ComboBox>(after, "comboBoxBaudRate").Text);
			}
		}
		#endregion

		#region Faults
		[Test]
		public void ModuleAt9ABCIsAddressed9ABC() {
			SendFrame("0013A20040000060", "9ABC", "D1=0");
			Assert.IsTrue(client.WaitLine("Xbee,Attach,9ABC"));
			Assert.IsTrue(WaitFor(() => Device("9ABC") != null));
			// The title is the serial number in hex without leading zeros, a colon, then the
			// network address.
			Assert.AreEqual("13A20040000060:9ABC", Device("9ABC").Controls["groupBoxBase"].Text);
		}

		[Test]
		public void AddressMatchesOnlyAsAWhole() {
			int devices = DeviceCount();
			// 1ABD and ABD share a suffix. The test expects two new panels and no input line for
			// 1ABD, so each address keeps its own device.
			SendFrame("0013A20040000070", "1ABD", "D0=0");
			SendFrame("0013A20040000071", "ABD", "D0=0");
			SendFrame("0013A20040000071", "ABD", "D0=1");
			SendFrame("0013A20040000070", "1ABD", "D0=0");
			Assert.IsTrue(client.WaitLine("Xbee,In,ABD,Digital,0,1"));
			Assert.IsTrue(WaitFor(() => DeviceCount() == devices + 2));
			Assert.IsFalse(client.Has("Xbee,In,1ABD,Digital,0,1"));
		}

		[Test]
		public void AddControlReactivatesTheRegisteredPanel() {
			SendFrame("0013A20040000080", "180", "D0=0");
			Assert.IsTrue(WaitFor(() => Device("180") != null));
			int devices = DeviceCount();
			Device("180").Enabled = false;
			// A second device with a registered address must re-enable the existing panel rather
			// than add one.
			panel.AddControl(Build("0013A20040000080", "180", "D0=0"));
			Assert.IsTrue(Device("180").Enabled);
			Assert.AreEqual(devices, DeviceCount());
		}
		#endregion

		#region 補助
		private static T Find<T>(Control parent, string name) where T : Control {
			// Searches all descendants and takes the first match, throwing if nothing has that
			// name.
			return (T)parent.Controls.Find(name, true)[0];
		}

		private static bool WaitFor(Func<bool> condition) {
			// Up to 1000 rounds of 10 ms, about ten seconds. Events are pumped each round, so
			// lines handed over by other threads reach the UI.
			for (int i = 0; i < 1000 && !condition(); i++) {
				Application.DoEvents();
				Thread.Sleep(10);
			}
			return condition();
		}

		private string Messages() {
			return Find<TextBox>(form, "textBoxMessage").Text;
		}

		private static int Count(string text, string part) {
			// Splitting gives one piece more than the number of occurrences. For example,
			// "a,X,b,X" split on "X" gives three pieces, so the count is 2.
			return text.Split(new string[] { part }, StringSplitOptions.None).Length - 1;
		}

		private LineClient Connect() {
			int connected = Count(Messages(), "が接続しました");
			LineClient connection = new LineClient(port);
			// Waiting for the connect line means the server has added this client before the test
			// sends anything.
			Assert.IsTrue(WaitFor(() => Count(Messages(), "が接続しました") > connected));
			return connection;
		}

		private void SendFrame(params string[] module) {
			byte[] frame = XbeeModule.BuildFrame(module);
			// Writing to the module end delivers the frame to the form's serial port at the server
			// end.
			using (FileStream stream = new FileStream(ptyDirectory + "/module", FileMode.Open, FileAccess.Write)) {
				stream.Write(frame, 0, frame.Length);
			}
		}

		private int DeviceCount() {
			return Find<FlowLayoutPanel>(panel, "flowLayoutPanelDevice").Controls.Count;
		}

		private ControlDevice Device(string address) {
			foreach (ControlDevice device in Find<FlowLayoutPanel>(panel, "flowLayoutPanelDevice").Controls) {
				if (device.Address == address) {
					return device;
				}
			}
			return null;
		}

		private ControlDevice Build(params string[] module) {
			// Builds a device control outside the panel. It prints to the form's messages and
			// sends through the form's server in network-address mode.
			return new ControlDevice(Find<MessageControl>(form, "messageControl"), server, DataDevice.Parse(DataTest.FrameData(module)), ControlPanel.AddressModes.NetworkAddress);
		}

		/// <summary>
		/// A TCP client of the server that keeps all it receives.
		/// </summary>
		private class LineClient : IDisposable {
			private TcpClient tcp;
			private StringBuilder received = new StringBuilder();

			public LineClient(int port) {
				tcp = new TcpClient("127.0.0.1", port);
				Thread thread = new Thread(Read);
				thread.IsBackground = true;
				thread.Start();
			}

			private void Read() {
				byte[] buffer = new byte[1024];
				int count;
				try {
					while ((count = tcp.GetStream().Read(buffer, 0, buffer.Length)) > 0) {
						lock (received) {
							// Everything received is kept, including lines from earlier tests, so
							// a line can be found long after it arrived.
							received.Append(Encoding.UTF8.GetString(buffer, 0, count));
						}
					}
				}
				catch (Exception) {
				}
			}

			public bool Has(string line) {
				lock (received) {
					// The CRLF must follow, so a line for address 101 does not match one for 1010.
					return received.ToString().Contains(line + "\r\n");
				}
			}

			public bool WaitLine(string line) {
				return WaitFor(() => Has(line));
			}

			public void Send(string text) {
				byte[] bytes = Encoding.UTF8.GetBytes(text);
				tcp.GetStream().Write(bytes, 0, bytes.Length);
			}

			public void Dispose() {
				tcp.Close();
			}
		}
		#endregion
	}
}
