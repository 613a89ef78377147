using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Resources;
using System.Windows.Forms;
using CalviTec.Devices.Xbee;

namespace CalviTec {
	public partial class MainForm {
		private IContainer components;
		private SerialPort serialPort1;
		private MessageControl messageControl;
		private ControlPanel panelXbee;
		private TCPServerControl serverControl;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.components = new global::System.ComponentModel.Container();
			ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.serialPort1 = new global::System.IO.Ports.SerialPort(this.components);
			this.messageControl = new MessageControl();
			this.serverControl = new TCPServerControl();
			this.SuspendLayout();
			// 
			// serialPort1
			// 
			this.serialPort1.PortName = "COM4";
			// 
			// messageControl
			// 
			this.messageControl.Location = new System.Drawing.Point(328, 2);
			this.messageControl.Name = "messageControl";
			this.messageControl.Size = new System.Drawing.Size(312, 110);
			this.messageControl.TabIndex = 1;
			// 
			// serverControl
			// 
			this.serverControl.DelimiterArgs = ",";
			this.serverControl.DelimiterLine = "\r\n";
			this.serverControl.Location = new System.Drawing.Point(2, 2);
			this.serverControl.MessageControl = null;
			this.serverControl.Name = "serverControl";
			this.serverControl.Size = new System.Drawing.Size(330, 110);
			this.serverControl.TabIndex = 2;
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(659, 249);
			this.Controls.Add(this.serverControl);
			this.Controls.Add(this.messageControl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = " XbeeServer";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.ResumeLayout(false);
		}
	}
}
