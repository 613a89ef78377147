/*
 * Runs a TCP listener on the port from the panel and keeps every connected client in one list. It
 * broadcasts lines built from string arrays to all clients and splits the text each client sends
 * into field arrays for the registered handlers. One background thread accepts clients, and one
 * more per client reads. The clients list is also the lock for both the list and the handler
 * delegate. Text is UTF-8, cut into lines at DelimiterLine and into fields at DelimiterArgs, which
 * default to CRLF and comma.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace CalviTec {
	/// <summary>
	/// Signature for handlers that receive the args of a line a client sent.
	/// </summary>
	public delegate void ServerEventHandler(object sender, ServerEventArgs e);

	/// <summary>
	/// Carries one received line's fields in order, as Read split them.
	/// </summary>
	public class ServerEventArgs : EventArgs {
		private string[] args;

		public ServerEventArgs(string[] args) {
			this.args = args;
		}

		public string[] Args {
			get { return args; }
		}
	}

	/// <summary>
	/// The program's TCP server: listens on all local addresses, sends every line to all clients
	/// and hands the lines the clients send to the read handlers.
	/// </summary>
	public class TCPServerControl : ControlBase {
		#region 定数
		private const string STR_START = "ポート{0}で待ち受けを開始しました．";
		private const string STR_STOP = "待ち受けを停止しました．";
		private const string STR_CONNECT = "{0}が接続しました．";
		private const string STR_DISCONNECT = "{0}が切断しました．";
		private const string STR_BUTTON_START = "待ち受け開始";
		private const string STR_BUTTON_STOP = "待ち受け停止";
		#endregion

		#region Component Designer生成コード
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelPort;
		private System.Windows.Forms.NumericUpDown numericUpDownPort;
		private System.Windows.Forms.Button buttonListen;

		protected override void Dispose(bool disposing) {
			if (disposing) {
				Stop();
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.labelPort = new System.Windows.Forms.Label();
			this.numericUpDownPort = new System.Windows.Forms.NumericUpDown();
			this.buttonListen = new System.Windows.Forms.Button();
			this.groupBoxBase.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownPort)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxBase
			// 
			this.groupBoxBase.Controls.Add(this.labelPort);
			this.groupBoxBase.Controls.Add(this.numericUpDownPort);
			this.groupBoxBase.Controls.Add(this.buttonListen);
			this.groupBoxBase.Size = new System.Drawing.Size(320, 104);
			this.groupBoxBase.Text = "TCPServer";
			// 
			// labelPort
			// 
			this.labelPort.AutoSize = true;
			this.labelPort.Location = new System.Drawing.Point(14, 30);
			this.labelPort.Name = "labelPort";
			this.labelPort.Size = new System.Drawing.Size(67, 12);
			this.labelPort.TabIndex = 0;
			this.labelPort.Text = "ポート番号:";
			// 
			// numericUpDownPort
			// 
			this.numericUpDownPort.Location = new System.Drawing.Point(87, 27);
			this.numericUpDownPort.Maximum = new decimal(new int[] {
			65535,
			0,
			0,
			0});
			this.numericUpDownPort.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.numericUpDownPort.Name = "numericUpDownPort";
			this.numericUpDownPort.Size = new System.Drawing.Size(80, 19);
			this.numericUpDownPort.TabIndex = 1;
			this.numericUpDownPort.Value = new decimal(new int[] {
			10000,
			0,
			0,
			0});
			// 
			// buttonListen
			// 
			this.buttonListen.Location = new System.Drawing.Point(180, 25);
			this.buttonListen.Name = "buttonListen";
			this.buttonListen.Size = new System.Drawing.Size(120, 23);
			this.buttonListen.TabIndex = 2;
			this.buttonListen.Text = STR_BUTTON_START;
			this.buttonListen.UseVisualStyleBackColor = true;
			this.buttonListen.Click += new System.EventHandler(this.buttonListen_Click);
			// 
			// TCPServerControl
			// 
			this.Name = "TCPServerControl";
			this.Size = new System.Drawing.Size(330, 110);
			this.groupBoxBase.ResumeLayout(false);
			this.groupBoxBase.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownPort)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region フィールド変数
		private string delimiterArgs = ",";
		private string delimiterLine = "\r\n";
		private TcpListener listener = null;
		private List<TcpClient> clients = new List<TcpClient>();
		/// <summary>
		/// Combined under the clients lock. Read copies it to a local before calling, so a handler
		/// added meanwhile does not race the call.
		/// </summary>
		private ServerEventHandler readHandlers = null;
		#endregion

		public TCPServerControl() {
			InitializeComponent();
		}

		public string DelimiterArgs {
			get { return delimiterArgs; }
			set { delimiterArgs = value; }
		}

		public string DelimiterLine {
			get { return delimiterLine; }
			set { delimiterLine = value; }
		}

		public void AddReadHandler(ServerEventHandler handler) {
			lock (clients) {
				readHandlers += handler;
			}
		}

		/// <summary>
		/// Sends args joined by DelimiterArgs and ended by DelimiterLine to every client, e.g.
		/// "Xbee,In,9ABC,Digital,3,1\r\n". A client whose send fails is dropped.
		/// </summary>
		public void WriteAllSockets(string[] args) {
			byte[] bytes = Encoding.UTF8.GetBytes(String.Join(delimiterArgs, args) + delimiterLine);
			TcpClient[] targets;
			lock (clients) {
				// The list is copied under the lock and written to outside it, because a failing
				// client goes to RemoveClient, which takes the lock itself.
				targets = clients.ToArray();
			}
			foreach (TcpClient client in targets) {
				try {
					client.GetStream().Write(bytes, 0, bytes.Length);
				}
				catch (Exception e) {
					PrintError(e.Message);
					RemoveClient(client);
				}
			}
		}

		#region 待ち受け
		private void buttonListen_Click(object sender, EventArgs e) {
			if (listener == null) {
				Start();
			}
			else {
				Stop();
			}
		}

		private void Start() {
			try {
				listener = new TcpListener(IPAddress.Any, (int)numericUpDownPort.Value);
				listener.Start();
			}
			catch (Exception e) {
				listener = null;
				PrintError(e.Message);
				return;
			}
			Thread thread = new Thread(Accept);
			thread.IsBackground = true;
			// The listener is handed to the thread as its state, so Accept keeps its own reference
			// after Stop sets the field to null.
			thread.Start(listener);
			numericUpDownPort.Enabled = false;
			buttonListen.Text = STR_BUTTON_STOP;
			PrintMessage(String.Format(STR_START, numericUpDownPort.Value));
		}

		private void Stop() {
			if (listener == null) {
				return;
			}
			// Stopping the listener makes the blocked AcceptTcpClient throw, which ends the accept
			// thread.
			listener.Stop();
			listener = null;
			TcpClient[] targets;
			lock (clients) {
				targets = clients.ToArray();
			}
			foreach (TcpClient client in targets) {
				RemoveClient(client);
			}
			numericUpDownPort.Enabled = true;
			buttonListen.Text = STR_BUTTON_START;
			PrintMessage(STR_STOP);
		}

		private void Accept(object state) {
			TcpListener acceptor = (TcpListener)state;
			try {
				while (true) {
					TcpClient client = acceptor.AcceptTcpClient();
					lock (clients) {
						clients.Add(client);
					}
					PrintMessage(String.Format(STR_CONNECT, client.Client.RemoteEndPoint));
					Thread thread = new Thread(Read);
					thread.IsBackground = true;
					thread.Start(client);
				}
			}
			catch (Exception) {
				// Stop closes the listener, which ends the wait for the next client.
			}
		}

		/// <summary>
		/// Cuts what a client sends into lines at DelimiterLine and each line into args at
		/// DelimiterArgs, and hands the args to every read handler.
		/// </summary>
		private void Read(object state) {
			TcpClient client = (TcpClient)state;
			// One Decoder per connection holds back a UTF-8 character whose bytes arrive in two
			// reads until both halves are in.
			Decoder decoder = Encoding.UTF8.GetDecoder();
			byte[] buffer = new byte[1024];
			char[] chars = new char[buffer.Length];
			string received = "";
			try {
				NetworkStream stream = client.GetStream();
				int count;
				while ((count = stream.Read(buffer, 0, buffer.Length)) > 0) {
					received += new string(chars, 0, decoder.GetChars(buffer, 0, count, chars, 0));
					int end;
					// Text after the last delimiter waits in received for the next read.
					// "Xbee,In,101,Digi" followed by "tal,3,1\r\n" yields one line of six fields,
					// and an empty line yields a single empty field.
					while ((end = received.IndexOf(delimiterLine)) >= 0) {
						string[] args = received.Substring(0, end).Split(new string[] { delimiterArgs }, StringSplitOptions.None);
						received = received.Substring(end + delimiterLine.Length);
						ServerEventHandler handlers = readHandlers;
						if (handlers != null) {
							// Handlers run on this client's reading thread, not on the UI thread.
							handlers(this, new ServerEventArgs(args));
						}
					}
				}
			}
			catch (Exception) {
				// A connection that fails is dropped like one the client closed.
			}
			// Reached after Read returns 0 when the client closes, or after an error, so each
			// connection ends by being removed.
			RemoveClient(client);
		}

		private void RemoveClient(TcpClient client) {
			lock (clients) {
				// Only the caller that actually removes the client closes it and prints, so Read,
				// WriteAllSockets and Stop racing on one client disconnect it once.
				if (!clients.Remove(client)) {
					return;
				}
			}
			string endPoint = "";
			try {
				// The endpoint lookup can throw on a socket that is already gone. The message then
				// shows an empty name.
				endPoint = client.Client.RemoteEndPoint.ToString();
			}
			catch (Exception) {
			}
			client.Close();
			PrintMessage(String.Format(STR_DISCONNECT, endPoint));
		}
		#endregion
	}
}
