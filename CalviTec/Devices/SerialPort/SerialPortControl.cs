/*
 * Lets the user pick a serial port and baud rate, opens or closes it from one button, and reads
 * its bytes for the owning control. The port is a PollingSerialPort. Its background thread raises
 * DataReceived while bytes wait, so the owner's handler runs on that thread and reads through
 * BytesToRead, ReadByte and ReadBytes. The port name and rate live in the per-control setting
 * file. The owner must call LoadSetting to restore them, and Dispose writes them back.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace CalviTec.Devices.SerialPort {
	/// <summary>
	/// Opens and closes a serial port chosen by the user, and reads from it for the owner.
	/// </summary>
	public class SerialPortControl : ControlBase {
		#region 定数
		private const string STR_OPEN_PORT = "ポート{0}を開きました．";
		private const string STR_CLOSE_PORT = "ポート{0}を閉じました．";
		private const string STR_BUTTON_OPEN = "開く";
		private const string STR_BUTTON_CLOSE = "閉じる";
		#endregion

		#region Component Designer生成コード
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelPortName;
		private System.Windows.Forms.ComboBox comboBoxPortName;
		private System.Windows.Forms.Label labelBaudRate;
		private System.Windows.Forms.ComboBox comboBoxBaudRate;
		private System.Windows.Forms.Button buttonOpen;
		/// <summary>
		/// Public so the owner can subscribe to its DataReceived. Subscribing through a plain
		/// SerialPort reference would reach the hidden base event, which this class never raises.
		/// </summary>
		public PollingSerialPort serialPort;

		protected override void Dispose(bool disposing) {
			if (disposing) {
				SaveSetting();
				serialPort.Dispose();
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.labelPortName = new System.Windows.Forms.Label();
			this.comboBoxPortName = new System.Windows.Forms.ComboBox();
			this.labelBaudRate = new System.Windows.Forms.Label();
			this.comboBoxBaudRate = new System.Windows.Forms.ComboBox();
			this.buttonOpen = new System.Windows.Forms.Button();
			this.serialPort = new PollingSerialPort();
			this.groupBoxBase.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxBase
			// 
			this.groupBoxBase.Controls.Add(this.labelPortName);
			this.groupBoxBase.Controls.Add(this.comboBoxPortName);
			this.groupBoxBase.Controls.Add(this.labelBaudRate);
			this.groupBoxBase.Controls.Add(this.comboBoxBaudRate);
			this.groupBoxBase.Controls.Add(this.buttonOpen);
			this.groupBoxBase.Location = new System.Drawing.Point(0, 0);
			this.groupBoxBase.Size = new System.Drawing.Size(245, 80);
			this.groupBoxBase.Text = "ControlBase";
			// 
			// labelPortName
			// 
			this.labelPortName.AutoSize = true;
			this.labelPortName.Location = new System.Drawing.Point(8, 21);
			this.labelPortName.Name = "labelPortName";
			this.labelPortName.Size = new System.Drawing.Size(40, 12);
			this.labelPortName.TabIndex = 0;
			this.labelPortName.Text = "ポート:";
			// 
			// comboBoxPortName
			// 
			this.comboBoxPortName.Location = new System.Drawing.Point(80, 18);
			this.comboBoxPortName.Name = "comboBoxPortName";
			this.comboBoxPortName.Size = new System.Drawing.Size(155, 20);
			this.comboBoxPortName.TabIndex = 1;
			// 
			// labelBaudRate
			// 
			this.labelBaudRate.AutoSize = true;
			this.labelBaudRate.Location = new System.Drawing.Point(8, 50);
			this.labelBaudRate.Name = "labelBaudRate";
			this.labelBaudRate.Size = new System.Drawing.Size(64, 12);
			this.labelBaudRate.TabIndex = 2;
			this.labelBaudRate.Text = "ボーレート:";
			// 
			// comboBoxBaudRate
			// 
			this.comboBoxBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxBaudRate.Items.AddRange(new object[] {
			"9600",
			"19200",
			"38400",
			"57600",
			"115200"});
			this.comboBoxBaudRate.Location = new System.Drawing.Point(80, 47);
			this.comboBoxBaudRate.Name = "comboBoxBaudRate";
			this.comboBoxBaudRate.Size = new System.Drawing.Size(80, 20);
			this.comboBoxBaudRate.TabIndex = 3;
			// 
			// buttonOpen
			// 
			this.buttonOpen.Location = new System.Drawing.Point(170, 45);
			this.buttonOpen.Name = "buttonOpen";
			this.buttonOpen.Size = new System.Drawing.Size(65, 23);
			this.buttonOpen.TabIndex = 4;
			this.buttonOpen.Text = STR_BUTTON_OPEN;
			this.buttonOpen.UseVisualStyleBackColor = true;
			this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
			// 
			// SerialPortControl
			// 
			this.Name = "SerialPortControl";
			this.Size = new System.Drawing.Size(245, 80);
			this.groupBoxBase.ResumeLayout(false);
			this.groupBoxBase.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		public SerialPortControl() {
			InitializeComponent();
			comboBoxPortName.Items.AddRange(System.IO.Ports.SerialPort.GetPortNames());
			if (comboBoxPortName.Items.Count > 0) {
				comboBoxPortName.SelectedIndex = 0;
			}
			// No saved setting is read here. The rate starts at 9600 and the port at the first
			// name found, or stays empty when the system lists no ports.
			comboBoxBaudRate.SelectedIndex = 0;
		}

		#region 読み込み
		public int BytesToRead {
			get { return serialPort.BytesToRead; }
		}

		public byte ReadByte() {
			return (byte)serialPort.ReadByte();
		}

		/// <summary>
		/// Fills buffer from offset to its end, waiting for the bytes that have not come yet.
		/// </summary>
		public void ReadBytes(ref byte[] buffer, int offset) {
			// Read may return fewer bytes than asked, so the offset advances by each count until
			// the buffer is full. With offset 2 and a 10-byte buffer, reads of 5 and then 3 finish
			// it.
			while (offset < buffer.Length) {
				offset += serialPort.Read(buffer, offset, buffer.Length - offset);
			}
		}
		#endregion

		#region ポート開閉
		private void buttonOpen_Click(object sender, EventArgs e) {
			if (serialPort.IsOpen) {
				serialPort.Close();
				PrintMessage(String.Format(STR_CLOSE_PORT, serialPort.PortName));
			}
			else {
				try {
					serialPort.PortName = comboBoxPortName.Text;
					serialPort.BaudRate = Int32.Parse(comboBoxBaudRate.Text);
					serialPort.Open();
					PrintMessage(String.Format(STR_OPEN_PORT, serialPort.PortName));
				}
				catch (Exception ex) {
					PrintError(ex.Message);
				}
			}
			// Runs after either branch, so a failed Open leaves the choices editable and the
			// button still offering to open.
			comboBoxPortName.Enabled = comboBoxBaudRate.Enabled = !serialPort.IsOpen;
			buttonOpen.Text = serialPort.IsOpen ? STR_BUTTON_CLOSE : STR_BUTTON_OPEN;
		}
		#endregion

		#region 設定
		/// <summary>
		/// One tab separated line, port name then baud rate, for example "/dev/ttyUSB0\t9600".
		/// </summary>
		public void SaveSetting() {
			try {
				File.WriteAllText(GetSettingFile(), comboBoxPortName.Text + "\t" + comboBoxBaudRate.Text + Environment.NewLine);
			}
			catch (Exception e) {
				PrintError(e.Message);
			}
		}

		public void LoadSetting() {
			try {
				string settingFile = GetSettingFile();
				if (!File.Exists(settingFile)) {
					return;
				}
				// Only the first line counts. An empty file throws here, and a line without a tab
				// throws below after the port name is already set; either is printed as an error.
				string[] values = File.ReadAllLines(settingFile)[0].Split('\t');
				comboBoxPortName.Text = values[0];
				comboBoxBaudRate.SelectedItem = values[1];
			}
			catch (Exception e) {
				PrintError(e.Message);
			}
		}
		#endregion

		#region 受信通知
		/// <summary>
		/// A serial port that raises DataReceived (SerialData.Chars) itself while bytes are waiting,
		/// since Mono's SerialPort never raises it.
		/// </summary>
		public class PollingSerialPort : System.IO.Ports.SerialPort {
			private const int POLL_INTERVAL = 10;
			private Thread pollThread;

			public new event SerialDataReceivedEventHandler DataReceived;

			public new void Open() {
				base.Open();
				pollThread = new Thread(Poll);
				pollThread.IsBackground = true;
				pollThread.Start();
			}

			private void Poll() {
				// These args have no public constructor, so one instance is made through the
				// non-public one and reused for every raise.
				SerialDataReceivedEventArgs args = (SerialDataReceivedEventArgs)Activator.CreateInstance(typeof(SerialDataReceivedEventArgs), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { SerialData.Chars }, null);
				try {
					// Opening again starts a new thread and replaces pollThread, so an older
					// thread ends at its next check.
					while (IsOpen && pollThread == Thread.CurrentThread) {
						SerialDataReceivedEventHandler handler = DataReceived;
						// While bytes wait, the handler is called again without sleeping, so it
						// must consume them.
						if (handler != null && BytesToRead > 0) {
							handler(this, args);
						}
						else {
							Thread.Sleep(POLL_INTERVAL);
						}
					}
				}
				catch (InvalidOperationException) {
					// The port was closed while it was polled.
				}
			}
		}
		#endregion
	}
}
