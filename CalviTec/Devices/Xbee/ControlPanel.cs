/*
 * Gives a panel for XBee devices that reads framed packets from a serial port, parses each into a
 * DataDevice, and adds a ControlDevice tile the first time a device appears. Every parsed packet
 * is then passed to each registered tile through its xbeeEventHandler. Tiles live in controlHolder
 * under sequential integer keys and are shown in flowLayoutPanelDevice, whose size grows as rows
 * fill. The address mode and port-watch checkbox are pushed to every tile, and are saved to a
 * settings file on Dispose and reloaded on Load.
 */
namespace CalviTec.Devices.Xbee
{
	using System;
	using System.Windows.Forms;
	using System.Collections;
	using System.ComponentModel;
	using System.IO;
	using System.IO.Ports;
	
	/// <summary>
	/// Carries one parsed DataDevice from the serial read path to each tile's xbeeEventHandler.
	/// </summary>
	public class XbeeEventArgs : System.EventArgs
	{
		private DataDevice device;

		public XbeeEventArgs( DataDevice device )
		{
			this.device = device;
		}
		public DataDevice Device {
			get { return device; }
		}
	}

	/// <summary>
	/// XBee端末機器用のControlPanel.
	/// </summary>
	public class ControlPanel : ControlBase
	{
		#region 定数
		// 画面に最初に描画される際の待ち時間
		private const int START_WAIT = 1000;
		private const string STR_OPEN_PORT = "ポート{0}を開きました．";
		private const string STR_CLOSE_PORT = "ポート{0}を閉じました．";
		private const string STR_ERROR_DEVICETYPE = "デバイスの種類が不正です．";
		#endregion

		#region Component Designer生成コード
		private CalviTec.Devices.SerialPort.SerialPortControl serialPortControl1;
		private System.Windows.Forms.GroupBox groupBoxSetting;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBoxSettingAddress;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckBox checkBoxPortState;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelDevice;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Settings are written before the base disposal, while the combo box and checkbox
			// still hold their values.
			SaveSetting();
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.serialPortControl1 = new CalviTec.Devices.SerialPort.SerialPortControl();
			this.groupBoxSetting = new System.Windows.Forms.GroupBox();
			this.checkBoxPortState = new System.Windows.Forms.CheckBox();
			this.comboBoxSettingAddress = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.flowLayoutPanelDevice = new System.Windows.Forms.FlowLayoutPanel();
			this.groupBoxBase.SuspendLayout();
			this.groupBoxSetting.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxBase
			// 
			this.groupBoxBase.Controls.Add(this.groupBoxSetting);
			this.groupBoxBase.Controls.Add(this.serialPortControl1);
			this.groupBoxBase.Location = new System.Drawing.Point(3, 0);
			this.groupBoxBase.Size = new System.Drawing.Size(644, 102);
			this.groupBoxBase.Text = "ControlBase";
			// 
			// serialPortControl1
			// 
			this.serialPortControl1.Location = new System.Drawing.Point(6, 14);
			this.serialPortControl1.MessageControl = null;
			this.serialPortControl1.Name = "serialPortControl1";
			this.serialPortControl1.Size = new System.Drawing.Size(245, 80);
			this.serialPortControl1.TabIndex = 7;
			// 
			// groupBoxSetting
			// 
			this.groupBoxSetting.Controls.Add(this.checkBoxPortState);
			this.groupBoxSetting.Controls.Add(this.comboBoxSettingAddress);
			this.groupBoxSetting.Controls.Add(this.label1);
			this.groupBoxSetting.Location = new System.Drawing.Point(257, 15);
			this.groupBoxSetting.Name = "groupBoxSetting";
			this.groupBoxSetting.Size = new System.Drawing.Size(381, 77);
			this.groupBoxSetting.TabIndex = 8;
			this.groupBoxSetting.TabStop = false;
			this.groupBoxSetting.Text = "設定";
			// 
			// checkBoxPortState
			// 
			this.checkBoxPortState.AutoSize = true;
			this.checkBoxPortState.Location = new System.Drawing.Point(17, 48);
			this.checkBoxPortState.Name = "checkBoxPortState";
			this.checkBoxPortState.Size = new System.Drawing.Size(162, 16);
			this.checkBoxPortState.TabIndex = 2;
			this.checkBoxPortState.Text = "ポート設定の変更も監視する";
			this.checkBoxPortState.UseVisualStyleBackColor = true;
			this.checkBoxPortState.CheckedChanged += new System.EventHandler(this.checkBoxPortState_CheckedChanged);
			// 
			// comboBoxSettingAddress
			// 
			this.comboBoxSettingAddress.FormattingEnabled = true;
			this.comboBoxSettingAddress.Items.AddRange(new object[] {
            "シリアル番号",
            "ネットワークアドレス"});
			this.comboBoxSettingAddress.Location = new System.Drawing.Point(87, 18);
			this.comboBoxSettingAddress.Name = "comboBoxSettingAddress";
			this.comboBoxSettingAddress.Size = new System.Drawing.Size(162, 20);
			this.comboBoxSettingAddress.TabIndex = 1;
			this.comboBoxSettingAddress.SelectedIndexChanged += new System.EventHandler(this.comboBoxSettingAddress_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(14, 21);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(67, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "アドレス指定:";
			// 
			// flowLayoutPanelDevice
			// 
			this.flowLayoutPanelDevice.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.flowLayoutPanelDevice.Location = new System.Drawing.Point(9, 108);
			this.flowLayoutPanelDevice.Name = "flowLayoutPanelDevice";
			this.flowLayoutPanelDevice.Size = new System.Drawing.Size(638, 10);
			this.flowLayoutPanelDevice.TabIndex = 1;
			// 
			// ControlPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScroll = true;
			this.Controls.Add(this.flowLayoutPanelDevice);
			this.Name = "ControlPanel";
			this.Size = new System.Drawing.Size(656, 124);
			this.Load += new System.EventHandler(this.Panel_Load);
			this.Controls.SetChildIndex(this.flowLayoutPanelDevice, 0);
			this.Controls.SetChildIndex(this.groupBoxBase, 0);
			this.groupBoxBase.ResumeLayout(false);
			this.groupBoxSetting.ResumeLayout(false);
			this.groupBoxSetting.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region フィールド変数
		// 画面操作関連
		private int maxScreenHeight = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - 50;
		/// <summary>
		/// Working-area limits with a 50-pixel margin; the resize methods clamp the panel's Height
		/// and Width to these.
		/// </summary>
		private int maxScreenWidth = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - 50;
		/// <summary>
		/// Keys are 0, 1, 2… assigned from Count in AddControl, so the loops can index it as
		/// controlHolder[i].
		/// </summary>
		private Hashtable controlHolder;
		/// <summary>
		/// Handoff field: set by the public AddControl just before Invoke, then read by the private
		/// overload on the UI thread.
		/// </summary>
		private ControlDevice targetControl;
		public TCPServerControl serverControl;
		private int targetHeight;
		private int controlWidthSum;

		// 制御用フラグ
		public AddressModes addressMode = AddressModes.NetworkAddress;
		#endregion

		/// <summary>
		/// Values match the combo box item order, so index 0 is serial number and 1 is network
		/// address.
		/// </summary>
		public enum AddressModes
		{
			SerialNumber = 0,
			NetworkAddress,
		}

		/// <summary>
		/// Leaves controlHolder and serverControl unset; Panel_Load and the setting handlers use
		/// both.
		/// </summary>
		public ControlPanel()
		{
			InitializeComponent();
		}
		public ControlPanel( TCPServerControl server, MessageControl message ) : base( message )
		{
			InitializeComponent();
			serverControl = server;
			controlHolder = new Hashtable();
			// Must follow the creation of controlHolder, because setting SelectedIndex fires the
			// handler that loops over it.
			comboBoxSettingAddress.SelectedIndex = (int)addressMode;
		}
		// 読み込み時処理
		private void Panel_Load( object sender, System.EventArgs e )
		{
			// Loading first lets the restored combo and checkbox values take effect before any
			// packet can arrive and add a tile.
			LoadSetting();
			serverControl.AddReadHandler( new ServerEventHandler( OnServerReadEvent ) );

			// SerialPort raises DataReceived on a worker thread, which is why AddControl marshals
			// through Invoke.
			serialPortControl1.serialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler( OnDataReceived );
			serialPortControl1.MessageControl = MessageControl;
			serialPortControl1.SetTitle( "SerialPort" );
			serialPortControl1.LoadSetting();

			SetTitle( DataBase.Header );
		}


		#region ローカルモジュール群
		/// <summary>
		/// Xbee関連イベント発行
		/// </summary>
		/// <param name="device"></param>
		public void CreateXbeeEvent( DataDevice device )
		{
			XbeeEventArgs e = new XbeeEventArgs( device );
			foreach( ControlDevice control in controlHolder.Values )
			{
				if( control.xbeeEventHandler != null )
					control.xbeeEventHandler( this, e );
			}
		}

		/// <summary>
		/// シリアルポート からデータ受信時自動呼び出し
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnDataReceived( object sender, System.IO.Ports.SerialDataReceivedEventArgs e )
		{
			try {
				if( e.EventType == System.IO.Ports.SerialData.Chars ) {
					if( serialPortControl1.BytesToRead == 0 ) {
						return;
					}
					// Bytes before a start byte are read and dropped one per event until a frame
					// start is seen.
					byte startByte = serialPortControl1.ReadByte();
					if( startByte == DataDevice.START_BYTE ) {
						// データ長読み込み
						byte[] serialReadBuf = new byte[2];
						serialPortControl1.ReadBytes( ref serialReadBuf, 0);
						// ビッグエンディアンから変換
						serialReadBuf = Util.ReverseBytes( serialReadBuf );
						// The two length bytes are reordered before BitConverter reads them; for
						// bytes 0x00 0x05 the length is 5, so the next buffer holds 6 bytes (data
						// plus checksum).
						int commandLength = BitConverter.ToInt16(serialReadBuf, 0);
						// データ部分、チェックサム含む読み込み
						serialReadBuf = new byte[commandLength + 1];
						serialPortControl1.ReadBytes( ref serialReadBuf, 0);

						// 受け取るコマンド（response）の確認
						DataDevice device = DataDevice.Parse( serialReadBuf );
						// A null result means the payload was not a recognised response; nothing
						// is added or broadcast.
						if( device != null ) {
							if( !CheckControlExist( device ) ) {
								// 機器リストに見当たらない場合はパネルを追加
								AddControl( new ControlDevice( MessageControl, serverControl, device, addressMode ) );
							}
							// 登録済み機器へのイベントを通知
							CreateXbeeEvent( device );
						}
					}
				}
			} catch( Exception ex ) {
				PrintError( ex.ToString() );
			}
		}
		/// <summary>
		/// 機器台帳に登録済みか否かを確認
		/// </summary>
		/// <param name="device"></param>
		/// <returns></returns>
		private bool CheckControlExist( DataDevice device )
		{
			for( int i = 0 ; i < controlHolder.Count ; i++ ) {
				ControlDevice control = (ControlDevice)controlHolder[i];
				if( control.CheckAddress( device.SerialNumber, device.NetworkAddress ) ) {
					// 見つかった場合
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// サーバーソケットからの受信イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void OnServerReadEvent( object sender, ServerEventArgs e )
		{
		}

		// サーバーから全クライアントに送信
		// 他のアプリケーションから呼び出し用
		internal void WriteServerSockets( string[] args )
		{
			serverControl.WriteAllSockets( args );
		}

		//-----------------------------------------------------------------------
		// クリック / チェック / リスト選択ハンドラ
		//-----------------------------------------------------------------------
		// フレームワーク用 ////////////////////////////////////////////////////
		/// <summary>
		/// 機器台帳に機器タブを登録する．
		/// </summary>
		/// <param name="control">登録対象のタブ</param>
		public void AddControl( ControlDevice control )
		{
			try {
				bool duplicationFlag = false;
				foreach( ControlDevice eachControl in controlHolder.Values ) {
					// A device already in controlHolder is not added again; its tile is re-enabled
					// instead.
					if( control.CheckAddress( eachControl.Address ) ) {
						// 登録済み機器はアクティブにする
						// Device controls are added to flowLayoutPanelDevice, so they are looked
						// up there.
						int index = flowLayoutPanelDevice.Controls.IndexOf( eachControl );
						flowLayoutPanelDevice.Controls[index].Enabled = true;
						Refresh();
						// 登録終了
						duplicationFlag = true;
						break;
					}
				}
				if( !duplicationFlag ) {
					// The new key equals the old Count, keeping keys contiguous for the indexed
					// loops.
					controlHolder.Add( controlHolder.Count, control );
					// 未登録機器はタブを新規追加
					targetControl = control;
					// Runs the private overload on the control's UI thread, since this is reached
					// from the serial worker thread.
					Invoke( new EventHandler( AddControl ) );
				}
			} catch( Exception e ) {
				PrintError( e.Message );
			}
		}

		/// <summary>
		/// 機器台帳に登録
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void AddControl( object sender, EventArgs e )
		{
			// Tracks widths in controlWidthSum to decide whether a tile fits on the current row or
			// starts a new one.
			flowLayoutPanelDevice.SuspendLayout();
			// 追加終了
			flowLayoutPanelDevice.Controls.Add( targetControl );
			// パネル編集
			if( controlHolder.Count == 1 ) {
				// The first tile opens the first row, so the panel grows by one row height.
				ResizePanelHeight();
				controlWidthSum = targetControl.Width;
			}
			else if( controlWidthSum + targetControl.Width > maxScreenWidth ) {
				// Overflow past the screen width starts a new row; the panel is widened only when
				// this single tile is wider than it.
				ResizePanelHeight();
				if( targetControl.Width > flowLayoutPanelDevice.Width ) {
					ResizePanelWidth( targetControl.Width - flowLayoutPanelDevice.Width );
				}
				controlWidthSum = targetControl.Width;
			}
			else {
				// controlWidthSum > flowLayoutPanel.Width の式にならないように．(座標ずれ防止)
				if( controlWidthSum + targetControl.Width > flowLayoutPanelDevice.Width ) {
					// Example: panel width 638, row sum 600, tile 100 gives 700, which exceeds
					// 638, so the panel widens by 100 to 738 and the sum becomes 700.
					ResizePanelWidth( targetControl.Width );
				}
				controlWidthSum += targetControl.Width;
			}
			flowLayoutPanelDevice.ResumeLayout( true );
		}

		/// <summary>
		/// 画面に機器リストを整列する際のパネル高さ調整
		/// </summary>
		private void ResizePanelHeight()
		{
			// One row is the tile height plus 10 pixels of spacing; for an 80-pixel tile the panel
			// grows by 90.
			int resizeVolume = targetControl.Height + 10;
			// 最大値なければ拡張可能
			if( Height + Location.Y + resizeVolume <= maxScreenHeight ) {
				flowLayoutPanelDevice.Height += resizeVolume;
				Height += resizeVolume;
			}
			// 最大値あれば不可能
			else {
				flowLayoutPanelDevice.Height += resizeVolume;
				// Past the limit the inner panel still grows but the control stops at the screen
				// edge, and AutoScroll exposes the rest.
				Height = maxScreenHeight - Location.Y;
			}
		}

		/// <summary>
		/// 画面に機器リストを整列する際のパネル幅調整
		/// </summary>
		private void ResizePanelWidth( int targetWidth )
		{
			// 最大値なければ拡張可能
			if( Width + targetWidth + Location.X <= maxScreenWidth ) {
				flowLayoutPanelDevice.Width += targetWidth;
				Width += targetWidth;
			}
			// 最大値あれば不可能
			else {
				flowLayoutPanelDevice.Width += targetWidth;
				// Same clamping as ResizePanelHeight, but on the horizontal axis.
				Width = maxScreenWidth - Location.X;
			}
		}

		/// <summary>
		/// 設定内容のセーブ
		/// </summary>
		public void SaveSetting()
		{
			StreamWriter sw = null;
			string settingFile = GetSettingFile();
			try {
				sw = new StreamWriter( settingFile, false ); // false = 追記なしに設定
				// Writes one tab-separated line such as "1\tTrue", the format LoadSetting splits.
				sw.WriteLine( "{0}\t{1}", comboBoxSettingAddress.SelectedIndex, checkBoxPortState.Checked );
			} catch( Exception e ) {
				this.PrintMessage( e.Message );
			} finally {
				if( sw != null ) {
					sw.Close();
					sw = null;
				}
			}
		}
		/// <summary>
		/// 設定内容のロード
		/// </summary>
		public void LoadSetting()
		{
			StreamReader sr = null;
			string settingFile = GetSettingFile();
			try {
				// With no settings file, the constructor's defaults stay in place.
				if( !File.Exists( settingFile ) ) {
					return;
				}
				sr = new StreamReader( settingFile );
				string[] values = sr.ReadLine().Split( "\t".ToCharArray() );
				// Setting SelectedIndex fires comboBoxSettingAddress_SelectedIndexChanged, which
				// pushes the mode to any existing tiles.
				comboBoxSettingAddress.SelectedIndex = int.Parse( values[0] );
				checkBoxPortState.Checked = bool.Parse( values[1] );
			} catch( Exception e ) {
				PrintError( e.Message );
			} finally {
				if( sr != null ) {
					sr.Close();
					sr = null;
				}
			}
		}
		#endregion

		private void comboBoxSettingAddress_SelectedIndexChanged( object sender, System.EventArgs e )
		{
			// The cast relies on the combo item order matching the enum values.
			addressMode = (AddressModes)comboBoxSettingAddress.SelectedIndex;
			for( int i = 0 ; i < controlHolder.Count ; i++ ) {
				ControlDevice control = (ControlDevice)controlHolder[i];
				control.SetAddressMode( addressMode );
			}
		}

		private void checkBoxPortState_CheckedChanged( object sender, System.EventArgs e )
		{
			bool flag = checkBoxPortState.Checked;
			for( int i = 0 ; i < controlHolder.Count ; i++ ) {
				ControlDevice control = (ControlDevice)controlHolder[i];
				// Each tile gets the same flag, so all of them follow the checkbox together.
				control.SetUpdateStateFlag( flag );
			}
		}
	}
}
