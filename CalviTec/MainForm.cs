/*
 * Lays out the main window, adds a panel built from the server and message controls, and grows or
 * shrinks the form by each change in that panel's size, measured against the last recorded size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalviTec.Devices.Xbee;

namespace CalviTec {

	public partial class MainForm : Form {
		private Size panelXbeeSize = Size.Empty;

		public MainForm() {
			InitializeComponent();
			InitPanelXbee();
			Control.CheckForIllegalCrossThreadCalls = false;
		}

		private void MainForm_Load(object sender, EventArgs e) {
			serverControl.MessageControl = messageControl;
		}

		private void InitPanelXbee() {
			panelXbee = new ControlPanel(serverControl, messageControl);
			panelXbee.Location = new System.Drawing.Point(1, 114);
			panelXbee.Name = "panelXbee";
			panelXbee.Size = new System.Drawing.Size(655, 122);
			panelXbee.TabIndex = 2;
			panelXbee.Resize += panelXbee_Resize;
			Controls.Add(panelXbee);
			panelXbeeSize = panelXbee.Size;
		}

		private void panelXbee_Resize(Object sender, EventArgs e) {
			// If the panel grows from 122 to 150 high, the form gains 28.
			Height += panelXbee.Height - panelXbeeSize.Height;
			Width += panelXbee.Width - panelXbeeSize.Width;
			panelXbeeSize = panelXbee.Size;
		}

	}

}
