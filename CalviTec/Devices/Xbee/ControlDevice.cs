/*
 * Shows one wireless module's 13 digital and 4 analog inputs on a WinForms panel and forwards
 * changes to TCP clients. The four-argument constructor maps the designer controls to
 * channel-indexed arrays, seeds them from a DataDevice and builds the hex address string. Module
 * events reach OnXbeeEvent through the public xbeeEventHandler delegate. When the address matches
 * and the panel is attached, UpdateState and UpdateData refresh the controls and send "In"
 * messages through the shared TCPServerControl. The detach button sends "Attach" or "Dettach".
 * Analog thresholds are kept in a per-module text file, read on Load and written on Dispose.
 */
namespace CalviTec.Devices.Xbee
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.IO;
	using System.Text.RegularExpressions;
	public class ControlDevice : ControlBase
	{
		/// <summary>
		/// Channel counts; every array and loop in this class is sized by these two, so
		/// DataDevice's enable and data arrays must have at least this many entries.
		/// </summary>
		private const int ANALOG_LENGTH = 4;
		private const int DIGITAL_LENGTH = 13;
		/// <summary>
		/// Hex form of the serial or network address, chosen by addressMode; CheckAddress compares
		/// against it and every outgoing server message carries it.
		/// </summary>
		private string address = "";
		private CheckBox[] checkBoxAnalogs = null;
		private CheckBox[] checkBoxDigitals = null;
		private NumericUpDown[] numericAnalogs = null;
		private NumericUpDown[] numericAnalogThresholds = null;
		private long serialNumber;
		private short networkAddress;
		private ControlPanel.AddressModes addressMode;
		/// <summary>
		/// Starts false, so input enabled states are not refreshed from events until
		/// SetUpdateStateFlag(true) is called.
		/// </summary>
		private bool updateStateFlag;
		/// <summary>
		/// The constructor attaches OnXbeeEvent, so whoever invokes this delegate delivers module
		/// events to this panel.
		/// </summary>
		public XbeeEventHandler xbeeEventHandler;
		private TCPServerControl serverControl = null;
		private IContainer components;
		private TextBox textBoxAddress;
		private Label label1;
		private GroupBox groupBoxDigital;
		private CheckBox checkBoxDigital8;
		private CheckBox checkBoxDigital7;
		private CheckBox checkBoxDigital6;
		private CheckBox checkBoxDigital5;
		private CheckBox checkBoxDigital4;
		private CheckBox checkBoxDigital3;
		private CheckBox checkBoxDigital2;
		private CheckBox checkBoxDigital1;
		private GroupBox groupBoxAnalog;
		private NumericUpDown numericUpDownAnalogThreshold1;
		private NumericUpDown numericUpDownAnalogThreshold4;
		private NumericUpDown numericUpDownAnalogThreshold3;
		private NumericUpDown numericUpDownAnalogThreshold2;
		private Label label15;
		private Label label14;
		private NumericUpDown numericUpDownAnalog1;
		private CheckBox checkBoxAnalog4;
		private NumericUpDown numericUpDownAnalog4;
		private CheckBox checkBoxAnalog3;
		private NumericUpDown numericUpDownAnalog3;
		private CheckBox checkBoxAnalog2;
		private NumericUpDown numericUpDownAnalog2;
		private CheckBox checkBoxAnalog1;
		private CheckBox checkBoxDigital12;
		private CheckBox checkBoxDigital11;
		private CheckBox checkBoxDigital9;
		private CheckBox checkBoxDigital10;
		private Button buttonDettach;
		private CheckBox checkBoxDigital13;
		/// <summary>
		/// Builds only the child controls; the arrays, device state, server link and address are
		/// set up by the other constructor.
		/// </summary>
		public ControlDevice()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Order matters: InitArray must run before InitState, which indexes the arrays. Both
		/// addresses and serverControl must be set before SetAddressMode, which formats the
		/// addresses and may send "Attach".
		/// </summary>
		public ControlDevice(MessageControl message,TCPServerControl server,DataDevice device,ControlPanel.AddressModes mode):
			base(message)
		{
			InitializeComponent();
			InitArray();
			InitState(device);
			serverControl = server;
			serverControl.AddReadHandler(new ServerEventHandler(OnServerReadEvent));
			addressMode = mode;
			serialNumber = device.SerialNumber;
			networkAddress = device.NetworkAddress;
			SetAddressMode(mode);
			xbeeEventHandler += new XbeeEventHandler(OnXbeeEvent);
		}
		/// <summary>
		/// The title always shows both hex addresses, whatever the mode: serial 13A200 and network
		/// address -2 give "13A200:FFFE".
		/// </summary>
		void ControlDevice_Load(object sender, EventArgs e)
		{
			LoadSetting();
			// Settings are loaded here and not in the constructor, because the serial number the
			// file name depends on is set only after InitializeComponent.
			SetTitle(serialNumber.ToString("X") + ":" + networkAddress.ToString("X"));
		}
		#region 初期化
		#region 配列初期化
		/// <summary>
		/// Array index i matches channel i on the module; the labels show numbering from 0.
		/// </summary>
		private void InitArray()
		{
			//アナログ
			numericAnalogs = new NumericUpDown[ANALOG_LENGTH];
			numericAnalogs[0] = numericUpDownAnalog1;
			numericAnalogs[1] = numericUpDownAnalog2;
			numericAnalogs[2] = numericUpDownAnalog3;
			numericAnalogs[3] = numericUpDownAnalog4;
			//アナログ閾値
			numericAnalogThresholds = new NumericUpDown[ANALOG_LENGTH];
			numericAnalogThresholds[0] = numericUpDownAnalogThreshold1;
			numericAnalogThresholds[1] = numericUpDownAnalogThreshold2;
			numericAnalogThresholds[2] = numericUpDownAnalogThreshold3;
			numericAnalogThresholds[3] = numericUpDownAnalogThreshold4;
			//アナログチェックボックス
			checkBoxAnalogs = new CheckBox[ANALOG_LENGTH];
			checkBoxAnalogs[0] = checkBoxAnalog1;
			checkBoxAnalogs[1] = checkBoxAnalog2;
			checkBoxAnalogs[2] = checkBoxAnalog3;
			checkBoxAnalogs[3] = checkBoxAnalog4;
			//デジタル
			checkBoxDigitals = new CheckBox[DIGITAL_LENGTH];
			checkBoxDigitals[0] = checkBoxDigital1;
			checkBoxDigitals[1] = checkBoxDigital2;
			checkBoxDigitals[2] = checkBoxDigital3;
			checkBoxDigitals[3] = checkBoxDigital4;
			checkBoxDigitals[4] = checkBoxDigital5;
			checkBoxDigitals[5] = checkBoxDigital6;
			checkBoxDigitals[6] = checkBoxDigital7;
			checkBoxDigitals[7] = checkBoxDigital8;
			checkBoxDigitals[8] = checkBoxDigital9;
			checkBoxDigitals[9] = checkBoxDigital10;
			checkBoxDigitals[10] = checkBoxDigital11;
			checkBoxDigitals[11] = checkBoxDigital12;
			checkBoxDigitals[12] = checkBoxDigital13;
		}
		#endregion
		#region 状態初期化
		/// <summary>
		/// Disabled channels keep the designer defaults (value 0, unchecked); only enabled ones
		/// take the device's data.
		/// </summary>
		private void InitState(DataDevice device)
		{
			for(int i=0;i<ANALOG_LENGTH;i++)
			{
				// The value, threshold and flag controls of one channel are always enabled
				// together.
				numericAnalogs[i].Enabled = numericAnalogThresholds[i].Enabled = checkBoxAnalogs[i].Enabled = device.AnalogEnables[i];
				if(device.AnalogData != null &&  device.AnalogEnables[i])
				{
					numericAnalogs[i].Value = device.AnalogData[i];
				}
			}
			for(int i=0;i<DIGITAL_LENGTH;i++)
			{
				checkBoxDigitals[i].Enabled = device.DigitalEnables[i];
				if(device.DigitalData != null && device.DigitalEnables[i])
				{
					checkBoxDigitals[i].Checked = device.DigitalData[i];
				}
			}
		}
		#endregion
		#endregion
		#region Xbeeイベント関係
		
		/// <summary>
		/// Events for other modules are dropped by the address check, which formats the incoming
		/// address in the current mode.
		/// </summary>
		public void OnXbeeEvent(object sender,XbeeEventArgs e)
		{
			if(CheckAddress(e.Device.SerialNumber,e.Device.NetworkAddress))
			{
				// A detached panel ignores module events, so nothing is sent to clients while it
				// is detached.
				if(GetEnabled())
				{
					// The enabled state of the inputs is refreshed only when the owner has turned
					// this on; data for inputs already enabled is processed either way.
					if(updateStateFlag)
					{
						UpdateState(e.Device);
					}
					UpdateData(e.Device);
				}
			}
		}
		#endregion
		#region フォーム更新
		/// <summary>
		/// Enabled is written only where it differs. Values are left alone, so a newly enabled
		/// analog channel keeps its old value until a reading passes its threshold.
		/// </summary>
		public void UpdateState(DataDevice device)
		{
			for(int i=0;i<ANALOG_LENGTH;i++)
			{
				if(numericAnalogs[i].Enabled != device.AnalogEnables[i])
				{
					numericAnalogs[i].Enabled = numericAnalogThresholds[i].Enabled = checkBoxAnalogs[i].Enabled = device.AnalogEnables[i];
				}
			}
			for(int i=0;i<DIGITAL_LENGTH;i++)
			{
				if(checkBoxDigitals[i].Enabled != device.DigitalEnables[i])
				{
					checkBoxDigitals[i].Enabled = device.DigitalEnables[i];
				}
			}
		}
		
		public void UpdateData(DataDevice device)
		{
			if(device.AnalogData != null)
			{
				for(int i=0;i<ANALOG_LENGTH;i++)
				{
					// An input is reported only when it moves strictly more than its threshold
					// from the shown value: with shown 500 and threshold 50, a reading of 551 is
					// sent but 550 is not. The shown value then becomes the new baseline, so slow
					// drift is reported once per step over the threshold.
					if(numericAnalogs[i].Enabled && Math.Abs(device.AnalogData[i] - (int)numericAnalogs[i].Value) > (int)numericAnalogThresholds[i].Value)
					{
						// The reading must lie within the control's range of 0 to 1024, set in
						// InitializeComponent, or NumericUpDown throws on assignment.
						numericAnalogs[i].Value = device.AnalogData[i];
						// Update repaints the control at once instead of waiting for the next
						// paint cycle.
						numericAnalogs[i].Update();
						checkBoxAnalogs[i].Checked = true;
						// The message carries the channel index i and the new value, and is tagged
						// with the address in the current mode.
						CreateServerEvent(new DataServer("In",address,DataServer.Types.Analog,i,device.AnalogData[i]));
					}
					else
					{
						// The analog check box only flags the update that crossed the threshold;
						// it is cleared on the next update that does not.
						if(checkBoxAnalogs[i].Checked)
						{
							checkBoxAnalogs[i].Checked = false;
						}
					}
				}
			}
			if(device.DigitalData != null)
			{
				for(int i=0;i<DIGITAL_LENGTH;i++)
				{
					// Disabled digital inputs are never reported, even if the module sends data
					// for them.
					if(checkBoxDigitals[i].Enabled && checkBoxDigitals[i].Checked != device.DigitalData[i])
					{
						checkBoxDigitals[i].Checked = device.DigitalData[i];
						checkBoxDigitals[i].Update();
						CreateServerEvent(new DataServer("In",address,DataServer.Types.Digital,i,device.DigitalData[i]));
					}
				}
			}
			// Lets the updated controls repaint while events arrive in quick succession; this can
			// also run other queued messages before returning.
			Application.DoEvents();
		}
		
		/// <summary>
		/// With no server attached, messages are silently dropped.
		/// </summary>
		private void CreateServerEvent(DataServer server)
		{
			if(serverControl != null)
			{
				serverControl.WriteAllSockets(server.ToArray());
			}
		}
		#endregion
		#region TCPServerイベント
		public void OnServerReadEvent(object sender, ServerEventArgs e)
		{
			
		}
		#endregion
		#region 設定
		#region アドレス設定
		/// <summary>
		/// Address mode values other than the two handled leave the previous address string
		/// unchanged.
		/// </summary>
		public void SetAddressMode(ControlPanel.AddressModes mode)
		{
			addressMode = mode;
			switch(addressMode)
			{
				case ControlPanel.AddressModes.SerialNumber:
					// "X" gives uppercase hex without padding. A short formats as 16-bit two's
					// complement, so network address -2 becomes "FFFE".
					address = serialNumber.ToString("X");
					break;
				case ControlPanel.AddressModes.NetworkAddress:
					address = networkAddress.ToString("X");
					break;
			}
			textBoxAddress.Text = address;
			// Clients are told of the attachment every time the address mode changes, so they
			// learn the address now in use; a detached panel tells them when it is attached again.
			if(GetEnabled())
			{
				CreateServerEvent(new DataServer("Attach",address));
			}
		}
		
		public void SetUpdateStateFlag(bool flag)
		{
			updateStateFlag = flag;
		}

		#endregion
		#region アドレスチェック
		/// <summary>
		/// Both addresses are formatted as uppercase hex with no padding, the same way
		/// SetAddressMode builds this panel's address, so the two strings are comparable.
		/// </summary>
		public bool CheckAddress(long serialNumber,short networkAddress)
		{
			// This local shadows the field; the string overload below compares it against the
			// field.
			string address = "";
			switch(addressMode)
			{
				case ControlPanel.AddressModes.SerialNumber:
					address = serialNumber.ToString("X");
					break;
				case ControlPanel.AddressModes.NetworkAddress:
					address = networkAddress.ToString("X");
					break;
			}
			return CheckAddress(address);
		}
		public string Address
		{
			get
			{
				return address;
			}
		}
		public bool CheckAddress(string address)
		{
			// The argument must match this panel's whole address, ignoring case. With address
			// "13A2", an incoming "3A" does not match.
			Match match = Regex.Match(this.address,"^" + Regex.Escape(address) + "$", RegexOptions.IgnoreCase);
			if(match.Success)
			{
				return true;
			}
			return false;
		}
		#endregion
		#region 実行状態
		/// <summary>
		/// The attached state lives only in groupBoxBase.Enabled, which SetEnabled and
		/// ButtonDettachClick also use; disabling it greys every input control inside.
		/// </summary>
		public bool GetEnabled()
		{
			return groupBoxBase.Enabled;
		}
		/// <summary>
		/// Changes only the state and the button image; clients are notified by ButtonDettachClick,
		/// not here.
		/// </summary>
		public void SetEnabled(bool flag)
		{
			if(!flag)
			{
				buttonDettach.Image = Properties.Resources.attach;
				groupBoxBase.Enabled = false;
			}
			else
			{
				groupBoxBase.Enabled = true;
				buttonDettach.Image = Properties.Resources.close;
			}
		}
		
		void ButtonDettachClick(object sender, EventArgs e)
		{
			// Toggles attach state, then tells clients which of the two states the panel is now
			// in.
			SetEnabled(!groupBoxBase.Enabled);
			if(groupBoxBase.Enabled)
			{
				CreateServerEvent(new DataServer("Attach",address));
			}
			else
			{
				CreateServerEvent(new DataServer("Dettach",address));
			}
		}
		#endregion
		#region 設定保存ファイル取得
		/// <summary>
		/// The serial number in the file name is decimal, unlike the hex address. For example, it
		/// produces "&lt;startup&gt;\setting\&lt;Header&gt;_1286656.txt".
		/// </summary>
		private string GetSettingFile()
		{
			// Creates the settings folder on first use, so saving does not fail on a fresh
			// install.
			string directory = Application.StartupPath + "\\setting";
			
			if(!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
			
			// One settings file per module, keyed by serial number, so the thresholds stay with
			// the module whichever address mode is in use.
			string path = String.Format("{0}\\{1}_{2}.txt",directory,DataBase.Header,serialNumber);
			
			return path;
		}
		#endregion
		#region 設定保存
		/// <summary>
		/// Overwrites the file with one line, each threshold followed by a tab, such as
		/// "50\t50\t50\t50\t". The trailing tab yields an empty fifth field, which LoadSetting
		/// never reads.
		/// </summary>
		public void SaveSetting()
		{
			StreamWriter writer = null;
			string path = GetSettingFile();
			try
			{
				writer = new StreamWriter(path,false);
				for(int i=0;i<numericAnalogThresholds.Length;i++)
				{
					writer.Write("{0}\t",numericAnalogThresholds[i].Value);
				}
				writer.WriteLine();
			}
			catch(IOException ex)
			{
				// I/O errors report the exception text; any other failure reports only the file
				// name.
				PrintError(ex.Message);
			}
			catch(Exception)
			{
				PrintError("Saving " + Path.GetFileName(path));
			}
			finally
			{
				if(writer != null)
				{
					writer.Close();
					writer = null;
				}
			}
		}
		#endregion
		#region 設定取得
		/// <summary>
		/// With no file, the thresholds stay at the designer default of 50.
		/// </summary>
		public void LoadSetting()
		{
			StreamReader reader = null;
			string path = GetSettingFile();
			try
			{
				if(File.Exists(path))
				{
					reader = new StreamReader(path);
					// Only the first line is read. It needs at least one tab-separated field per
					// threshold; a shorter line or a missing value throws, the generic catch
					// reports it, and the thresholds already set are kept.
					string[] datas = reader.ReadLine().Split("\t".ToCharArray());
					for(int i=0;i<numericAnalogThresholds.Length;i++)
					{
						// A parsed value outside 0 to 1024 throws at assignment, and the generic
						// catch reports it. An empty file makes ReadLine return null, which ends
						// there too.
						numericAnalogThresholds[i].Value = Int32.Parse(datas[i]);
					}
				}
			}
			catch(IOException ex)
			{
				// I/O errors here go to PrintMessage, not PrintError as in SaveSetting.
				PrintMessage(ex.Message);
			}
			catch(Exception)
			{
				PrintError("Loading " + Path.GetFileName(path));
			}
			finally
			{
				if(reader != null)
				{
					reader.Close();
					reader = null;
				}
			}
		}
		#endregion
		protected override void Dispose(bool disposing)
		{
			// Thresholds are written on every dispose, before the child controls are released, so
			// the values still shown are what gets saved.
			SaveSetting();
			
			if(disposing && components != null)
			{
				components.Dispose();
			}
			
			base.Dispose(disposing);
		}
		#endregion
		/// <summary>
		/// All input check boxes and analog controls start disabled until InitState enables them.
		/// Value and threshold boxes range from 0 to 1024, with thresholds defaulting to 50. Check
		/// box captions are one lower than their field names, and checkBoxDigital10 is hidden.
		/// buttonDettach is added to this control rather than to groupBoxBase, so it stays
		/// clickable while the panel is detached.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBoxDigital = new System.Windows.Forms.GroupBox();
			this.checkBoxDigital13 = new System.Windows.Forms.CheckBox();
			this.checkBoxDigital12 = new System.Windows.Forms.CheckBox();
			this.checkBoxDigital11 = new System.Windows.Forms.CheckBox();
			this.checkBoxDigital10 = new System.Windows.Forms.CheckBox();
			this.checkBoxDigital9 = new System.Windows.Forms.CheckBox();
			this.checkBoxDigital8 = new System.Windows.Forms.CheckBox();
			this.checkBoxDigital7 = new System.Windows.Forms.CheckBox();
			this.checkBoxDigital6 = new System.Windows.Forms.CheckBox();
			this.checkBoxDigital5 = new System.Windows.Forms.CheckBox();
			this.checkBoxDigital4 = new System.Windows.Forms.CheckBox();
			this.checkBoxDigital3 = new System.Windows.Forms.CheckBox();
			this.checkBoxDigital2 = new System.Windows.Forms.CheckBox();
			this.checkBoxDigital1 = new System.Windows.Forms.CheckBox();
			this.groupBoxAnalog = new System.Windows.Forms.GroupBox();
			this.numericUpDownAnalogThreshold1 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownAnalogThreshold4 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownAnalogThreshold3 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownAnalogThreshold2 = new System.Windows.Forms.NumericUpDown();
			this.label15 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.numericUpDownAnalog1 = new System.Windows.Forms.NumericUpDown();
			this.checkBoxAnalog4 = new System.Windows.Forms.CheckBox();
			this.numericUpDownAnalog4 = new System.Windows.Forms.NumericUpDown();
			this.checkBoxAnalog3 = new System.Windows.Forms.CheckBox();
			this.numericUpDownAnalog3 = new System.Windows.Forms.NumericUpDown();
			this.checkBoxAnalog2 = new System.Windows.Forms.CheckBox();
			this.numericUpDownAnalog2 = new System.Windows.Forms.NumericUpDown();
			this.checkBoxAnalog1 = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxAddress = new System.Windows.Forms.TextBox();
			this.buttonDettach = new System.Windows.Forms.Button();
			this.groupBoxBase.SuspendLayout();
			this.groupBoxDigital.SuspendLayout();
			this.groupBoxAnalog.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAnalogThreshold1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAnalogThreshold4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAnalogThreshold3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAnalogThreshold2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAnalog1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAnalog4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAnalog3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAnalog2)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxBase
			// 
			this.groupBoxBase.Controls.Add(this.textBoxAddress);
			this.groupBoxBase.Controls.Add(this.label1);
			this.groupBoxBase.Controls.Add(this.groupBoxDigital);
			this.groupBoxBase.Controls.Add(this.groupBoxAnalog);
			this.groupBoxBase.Size = new System.Drawing.Size(551, 106);
			this.groupBoxBase.Text = "ControlBase";
			// 
			// groupBoxDigital
			// 
			this.groupBoxDigital.Controls.Add(this.checkBoxDigital13);
			this.groupBoxDigital.Controls.Add(this.checkBoxDigital12);
			this.groupBoxDigital.Controls.Add(this.checkBoxDigital11);
			this.groupBoxDigital.Controls.Add(this.checkBoxDigital10);
			this.groupBoxDigital.Controls.Add(this.checkBoxDigital9);
			this.groupBoxDigital.Controls.Add(this.checkBoxDigital8);
			this.groupBoxDigital.Controls.Add(this.checkBoxDigital7);
			this.groupBoxDigital.Controls.Add(this.checkBoxDigital6);
			this.groupBoxDigital.Controls.Add(this.checkBoxDigital5);
			this.groupBoxDigital.Controls.Add(this.checkBoxDigital4);
			this.groupBoxDigital.Controls.Add(this.checkBoxDigital3);
			this.groupBoxDigital.Controls.Add(this.checkBoxDigital2);
			this.groupBoxDigital.Controls.Add(this.checkBoxDigital1);
			this.groupBoxDigital.Location = new System.Drawing.Point(2, 36);
			this.groupBoxDigital.Name = "groupBoxDigital";
			this.groupBoxDigital.Size = new System.Drawing.Size(272, 60);
			this.groupBoxDigital.TabIndex = 7;
			this.groupBoxDigital.TabStop = false;
			this.groupBoxDigital.Text = "デジタル入力";
			// 
			// checkBoxDigital13
			// 
			this.checkBoxDigital13.AutoSize = true;
			this.checkBoxDigital13.Enabled = false;
			this.checkBoxDigital13.Location = new System.Drawing.Point(144, 37);
			this.checkBoxDigital13.Name = "checkBoxDigital13";
			this.checkBoxDigital13.Size = new System.Drawing.Size(36, 16);
			this.checkBoxDigital13.TabIndex = 49;
			this.checkBoxDigital13.TabStop = false;
			this.checkBoxDigital13.Text = "12";
			// 
			// checkBoxDigital12
			// 
			this.checkBoxDigital12.AutoSize = true;
			this.checkBoxDigital12.Enabled = false;
			this.checkBoxDigital12.Location = new System.Drawing.Point(112, 37);
			this.checkBoxDigital12.Name = "checkBoxDigital12";
			this.checkBoxDigital12.Size = new System.Drawing.Size(36, 16);
			this.checkBoxDigital12.TabIndex = 47;
			this.checkBoxDigital12.TabStop = false;
			this.checkBoxDigital12.Text = "11";
			// 
			// checkBoxDigital11
			// 
			this.checkBoxDigital11.Enabled = false;
			this.checkBoxDigital11.Location = new System.Drawing.Point(78, 37);
			this.checkBoxDigital11.Name = "checkBoxDigital11";
			this.checkBoxDigital11.Size = new System.Drawing.Size(40, 17);
			this.checkBoxDigital11.TabIndex = 46;
			this.checkBoxDigital11.TabStop = false;
			this.checkBoxDigital11.Text = "10";
			// 
			// checkBoxDigital10
			// 
			this.checkBoxDigital10.Enabled = false;
			this.checkBoxDigital10.Location = new System.Drawing.Point(45, 37);
			this.checkBoxDigital10.Name = "checkBoxDigital10";
			this.checkBoxDigital10.Size = new System.Drawing.Size(36, 16);
			this.checkBoxDigital10.TabIndex = 48;
			this.checkBoxDigital10.TabStop = false;
			this.checkBoxDigital10.Text = "9";
			this.checkBoxDigital10.Visible = false;
			// 
			// checkBoxDigital9
			// 
			this.checkBoxDigital9.Enabled = false;
			this.checkBoxDigital9.Location = new System.Drawing.Point(8, 37);
			this.checkBoxDigital9.Name = "checkBoxDigital9";
			this.checkBoxDigital9.Size = new System.Drawing.Size(36, 16);
			this.checkBoxDigital9.TabIndex = 45;
			this.checkBoxDigital9.TabStop = false;
			this.checkBoxDigital9.Text = "8";
			// 
			// checkBoxDigital8
			// 
			this.checkBoxDigital8.Enabled = false;
			this.checkBoxDigital8.Location = new System.Drawing.Point(240, 16);
			this.checkBoxDigital8.Name = "checkBoxDigital8";
			this.checkBoxDigital8.Size = new System.Drawing.Size(28, 16);
			this.checkBoxDigital8.TabIndex = 44;
			this.checkBoxDigital8.TabStop = false;
			this.checkBoxDigital8.Text = "7";
			// 
			// checkBoxDigital7
			// 
			this.checkBoxDigital7.Enabled = false;
			this.checkBoxDigital7.Location = new System.Drawing.Point(208, 16);
			this.checkBoxDigital7.Name = "checkBoxDigital7";
			this.checkBoxDigital7.Size = new System.Drawing.Size(28, 16);
			this.checkBoxDigital7.TabIndex = 43;
			this.checkBoxDigital7.TabStop = false;
			this.checkBoxDigital7.Text = "6";
			// 
			// checkBoxDigital6
			// 
			this.checkBoxDigital6.Enabled = false;
			this.checkBoxDigital6.Location = new System.Drawing.Point(176, 16);
			this.checkBoxDigital6.Name = "checkBoxDigital6";
			this.checkBoxDigital6.Size = new System.Drawing.Size(28, 16);
			this.checkBoxDigital6.TabIndex = 42;
			this.checkBoxDigital6.TabStop = false;
			this.checkBoxDigital6.Text = "5";
			// 
			// checkBoxDigital5
			// 
			this.checkBoxDigital5.Enabled = false;
			this.checkBoxDigital5.Location = new System.Drawing.Point(144, 16);
			this.checkBoxDigital5.Name = "checkBoxDigital5";
			this.checkBoxDigital5.Size = new System.Drawing.Size(28, 16);
			this.checkBoxDigital5.TabIndex = 41;
			this.checkBoxDigital5.TabStop = false;
			this.checkBoxDigital5.Text = "4";
			// 
			// checkBoxDigital4
			// 
			this.checkBoxDigital4.Enabled = false;
			this.checkBoxDigital4.Location = new System.Drawing.Point(112, 16);
			this.checkBoxDigital4.Name = "checkBoxDigital4";
			this.checkBoxDigital4.Size = new System.Drawing.Size(28, 16);
			this.checkBoxDigital4.TabIndex = 40;
			this.checkBoxDigital4.TabStop = false;
			this.checkBoxDigital4.Text = "3";
			// 
			// checkBoxDigital3
			// 
			this.checkBoxDigital3.Enabled = false;
			this.checkBoxDigital3.Location = new System.Drawing.Point(78, 16);
			this.checkBoxDigital3.Name = "checkBoxDigital3";
			this.checkBoxDigital3.Size = new System.Drawing.Size(28, 16);
			this.checkBoxDigital3.TabIndex = 39;
			this.checkBoxDigital3.TabStop = false;
			this.checkBoxDigital3.Text = "2";
			// 
			// checkBoxDigital2
			// 
			this.checkBoxDigital2.Enabled = false;
			this.checkBoxDigital2.Location = new System.Drawing.Point(45, 16);
			this.checkBoxDigital2.Name = "checkBoxDigital2";
			this.checkBoxDigital2.Size = new System.Drawing.Size(28, 16);
			this.checkBoxDigital2.TabIndex = 2;
			this.checkBoxDigital2.TabStop = false;
			this.checkBoxDigital2.Text = "1";
			// 
			// checkBoxDigital1
			// 
			this.checkBoxDigital1.Enabled = false;
			this.checkBoxDigital1.Location = new System.Drawing.Point(8, 16);
			this.checkBoxDigital1.Name = "checkBoxDigital1";
			this.checkBoxDigital1.Size = new System.Drawing.Size(36, 16);
			this.checkBoxDigital1.TabIndex = 1;
			this.checkBoxDigital1.TabStop = false;
			this.checkBoxDigital1.Text = "0";
			// 
			// groupBoxAnalog
			// 
			this.groupBoxAnalog.Controls.Add(this.numericUpDownAnalogThreshold1);
			this.groupBoxAnalog.Controls.Add(this.numericUpDownAnalogThreshold4);
			this.groupBoxAnalog.Controls.Add(this.numericUpDownAnalogThreshold3);
			this.groupBoxAnalog.Controls.Add(this.numericUpDownAnalogThreshold2);
			this.groupBoxAnalog.Controls.Add(this.label15);
			this.groupBoxAnalog.Controls.Add(this.label14);
			this.groupBoxAnalog.Controls.Add(this.numericUpDownAnalog1);
			this.groupBoxAnalog.Controls.Add(this.checkBoxAnalog4);
			this.groupBoxAnalog.Controls.Add(this.numericUpDownAnalog4);
			this.groupBoxAnalog.Controls.Add(this.checkBoxAnalog3);
			this.groupBoxAnalog.Controls.Add(this.numericUpDownAnalog3);
			this.groupBoxAnalog.Controls.Add(this.checkBoxAnalog2);
			this.groupBoxAnalog.Controls.Add(this.numericUpDownAnalog2);
			this.groupBoxAnalog.Controls.Add(this.checkBoxAnalog1);
			this.groupBoxAnalog.Location = new System.Drawing.Point(284, 14);
			this.groupBoxAnalog.Name = "groupBoxAnalog";
			this.groupBoxAnalog.Size = new System.Drawing.Size(255, 82);
			this.groupBoxAnalog.TabIndex = 6;
			this.groupBoxAnalog.TabStop = false;
			this.groupBoxAnalog.Text = "アナログ入力";
			// 
			// numericUpDownAnalogThreshold1
			// 
			this.numericUpDownAnalogThreshold1.Location = new System.Drawing.Point(56, 53);
			this.numericUpDownAnalogThreshold1.Maximum = new decimal(new int[] {
			1024,
			0,
			0,
			0});
			this.numericUpDownAnalogThreshold1.Name = "numericUpDownAnalogThreshold1";
			this.numericUpDownAnalogThreshold1.Size = new System.Drawing.Size(40, 19);
			this.numericUpDownAnalogThreshold1.TabIndex = 9;
			this.numericUpDownAnalogThreshold1.Value = new decimal(new int[] {
			50,
			0,
			0,
			0});
			// 
			// numericUpDownAnalogThreshold4
			// 
			this.numericUpDownAnalogThreshold4.Location = new System.Drawing.Point(200, 53);
			this.numericUpDownAnalogThreshold4.Maximum = new decimal(new int[] {
			1024,
			0,
			0,
			0});
			this.numericUpDownAnalogThreshold4.Name = "numericUpDownAnalogThreshold4";
			this.numericUpDownAnalogThreshold4.Size = new System.Drawing.Size(40, 19);
			this.numericUpDownAnalogThreshold4.TabIndex = 12;
			this.numericUpDownAnalogThreshold4.Value = new decimal(new int[] {
			50,
			0,
			0,
			0});
			// 
			// numericUpDownAnalogThreshold3
			// 
			this.numericUpDownAnalogThreshold3.Location = new System.Drawing.Point(152, 53);
			this.numericUpDownAnalogThreshold3.Maximum = new decimal(new int[] {
			1024,
			0,
			0,
			0});
			this.numericUpDownAnalogThreshold3.Name = "numericUpDownAnalogThreshold3";
			this.numericUpDownAnalogThreshold3.Size = new System.Drawing.Size(40, 19);
			this.numericUpDownAnalogThreshold3.TabIndex = 11;
			this.numericUpDownAnalogThreshold3.Value = new decimal(new int[] {
			50,
			0,
			0,
			0});
			// 
			// numericUpDownAnalogThreshold2
			// 
			this.numericUpDownAnalogThreshold2.Location = new System.Drawing.Point(104, 53);
			this.numericUpDownAnalogThreshold2.Maximum = new decimal(new int[] {
			1024,
			0,
			0,
			0});
			this.numericUpDownAnalogThreshold2.Name = "numericUpDownAnalogThreshold2";
			this.numericUpDownAnalogThreshold2.Size = new System.Drawing.Size(40, 19);
			this.numericUpDownAnalogThreshold2.TabIndex = 10;
			this.numericUpDownAnalogThreshold2.Value = new decimal(new int[] {
			50,
			0,
			0,
			0});
			// 
			// label15
			// 
			this.label15.Location = new System.Drawing.Point(8, 29);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(40, 16);
			this.label15.TabIndex = 38;
			this.label15.Text = "値:";
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(8, 53);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(32, 16);
			this.label14.TabIndex = 37;
			this.label14.Text = "閾値:";
			// 
			// numericUpDownAnalog1
			// 
			this.numericUpDownAnalog1.Location = new System.Drawing.Point(48, 29);
			this.numericUpDownAnalog1.Maximum = new decimal(new int[] {
			1024,
			0,
			0,
			0});
			this.numericUpDownAnalog1.Name = "numericUpDownAnalog1";
			this.numericUpDownAnalog1.ReadOnly = true;
			this.numericUpDownAnalog1.Size = new System.Drawing.Size(48, 19);
			this.numericUpDownAnalog1.TabIndex = 1;
			// 
			// checkBoxAnalog4
			// 
			this.checkBoxAnalog4.Enabled = false;
			this.checkBoxAnalog4.Location = new System.Drawing.Point(192, 13);
			this.checkBoxAnalog4.Name = "checkBoxAnalog4";
			this.checkBoxAnalog4.Size = new System.Drawing.Size(48, 16);
			this.checkBoxAnalog4.TabIndex = 28;
			this.checkBoxAnalog4.TabStop = false;
			this.checkBoxAnalog4.Text = "ch3";
			// 
			// numericUpDownAnalog4
			// 
			this.numericUpDownAnalog4.Location = new System.Drawing.Point(192, 29);
			this.numericUpDownAnalog4.Maximum = new decimal(new int[] {
			1024,
			0,
			0,
			0});
			this.numericUpDownAnalog4.Name = "numericUpDownAnalog4";
			this.numericUpDownAnalog4.ReadOnly = true;
			this.numericUpDownAnalog4.Size = new System.Drawing.Size(48, 19);
			this.numericUpDownAnalog4.TabIndex = 4;
			// 
			// checkBoxAnalog3
			// 
			this.checkBoxAnalog3.Enabled = false;
			this.checkBoxAnalog3.Location = new System.Drawing.Point(144, 13);
			this.checkBoxAnalog3.Name = "checkBoxAnalog3";
			this.checkBoxAnalog3.Size = new System.Drawing.Size(48, 16);
			this.checkBoxAnalog3.TabIndex = 26;
			this.checkBoxAnalog3.TabStop = false;
			this.checkBoxAnalog3.Text = "ch2";
			// 
			// numericUpDownAnalog3
			// 
			this.numericUpDownAnalog3.Location = new System.Drawing.Point(144, 29);
			this.numericUpDownAnalog3.Maximum = new decimal(new int[] {
			1024,
			0,
			0,
			0});
			this.numericUpDownAnalog3.Name = "numericUpDownAnalog3";
			this.numericUpDownAnalog3.ReadOnly = true;
			this.numericUpDownAnalog3.Size = new System.Drawing.Size(48, 19);
			this.numericUpDownAnalog3.TabIndex = 3;
			// 
			// checkBoxAnalog2
			// 
			this.checkBoxAnalog2.Enabled = false;
			this.checkBoxAnalog2.Location = new System.Drawing.Point(96, 13);
			this.checkBoxAnalog2.Name = "checkBoxAnalog2";
			this.checkBoxAnalog2.Size = new System.Drawing.Size(48, 16);
			this.checkBoxAnalog2.TabIndex = 24;
			this.checkBoxAnalog2.TabStop = false;
			this.checkBoxAnalog2.Text = "ch1";
			// 
			// numericUpDownAnalog2
			// 
			this.numericUpDownAnalog2.Location = new System.Drawing.Point(96, 29);
			this.numericUpDownAnalog2.Maximum = new decimal(new int[] {
			1024,
			0,
			0,
			0});
			this.numericUpDownAnalog2.Name = "numericUpDownAnalog2";
			this.numericUpDownAnalog2.ReadOnly = true;
			this.numericUpDownAnalog2.Size = new System.Drawing.Size(48, 19);
			this.numericUpDownAnalog2.TabIndex = 2;
			// 
			// checkBoxAnalog1
			// 
			this.checkBoxAnalog1.Enabled = false;
			this.checkBoxAnalog1.Location = new System.Drawing.Point(48, 13);
			this.checkBoxAnalog1.Name = "checkBoxAnalog1";
			this.checkBoxAnalog1.Size = new System.Drawing.Size(48, 16);
			this.checkBoxAnalog1.TabIndex = 22;
			this.checkBoxAnalog1.TabStop = false;
			this.checkBoxAnalog1.Text = "ch0";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 17);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(43, 12);
			this.label1.TabIndex = 8;
			this.label1.Text = "アドレス:";
			// 
			// textBoxAddress
			// 
			this.textBoxAddress.Location = new System.Drawing.Point(57, 15);
			this.textBoxAddress.Name = "textBoxAddress";
			this.textBoxAddress.ReadOnly = true;
			this.textBoxAddress.Size = new System.Drawing.Size(181, 19);
			this.textBoxAddress.TabIndex = 9;
			// 
			// buttonDettach
			// 
			this.buttonDettach.Image = global::CalviTec.Devices.Xbee.Properties.Resources.close;
			this.buttonDettach.Location = new System.Drawing.Point(538, 0);
			this.buttonDettach.Name = "buttonDettach";
			this.buttonDettach.Size = new System.Drawing.Size(24, 23);
			this.buttonDettach.TabIndex = 39;
			this.buttonDettach.UseVisualStyleBackColor = true;
			this.buttonDettach.Click += new System.EventHandler(this.ButtonDettachClick);
			// 
			// ControlDevice
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonDettach);
			this.Name = "ControlDevice";
			this.Size = new System.Drawing.Size(563, 115);
			this.Load += new System.EventHandler(this.ControlDevice_Load);
			this.Controls.SetChildIndex(this.groupBoxBase, 0);
			this.Controls.SetChildIndex(this.buttonDettach, 0);
			this.groupBoxBase.ResumeLayout(false);
			this.groupBoxBase.PerformLayout();
			this.groupBoxDigital.ResumeLayout(false);
			this.groupBoxDigital.PerformLayout();
			this.groupBoxAnalog.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAnalogThreshold1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAnalogThreshold4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAnalogThreshold3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAnalogThreshold2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAnalog1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAnalog4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAnalog3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownAnalog2)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
