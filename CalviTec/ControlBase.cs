using System;
using System.IO;
using System.Windows.Forms;

namespace CalviTec {
	/// <summary>
	/// Base of the CalviTec controls: a titled group box that the subclasses' designers fill, and
	/// printing to the MessageControl they share.
	/// </summary>
	public class ControlBase : UserControl {
		protected GroupBox groupBoxBase;
		private MessageControl messageControl;

		public ControlBase() {
			InitializeComponent();
		}

		public ControlBase(MessageControl message)
			: this() {
			messageControl = message;
		}

		public MessageControl MessageControl {
			get { return messageControl; }
			set { messageControl = value; }
		}

		public void SetTitle(string title) {
			groupBoxBase.Text = title;
		}

		public void PrintMessage(string message) {
			if (messageControl != null)
				messageControl.PrintMessage(message);
		}

		public void PrintError(string message) {
			if (messageControl != null)
				messageControl.PrintError(message);
		}

		/// <summary>
		/// One file per control in the "setting" folder, named by the control's type and name,
		/// e.g. "CalviTec.Devices.Xbee.ControlPanel_panelXbee.txt".
		/// </summary>
		public string GetSettingFile() {
			string directory = Application.StartupPath + "\\setting";
			if (!Directory.Exists(directory)) {
				Directory.CreateDirectory(directory);
			}
			return String.Format("{0}\\{1}_{2}.txt", directory, GetType().FullName, Name);
		}

		private void InitializeComponent() {
			this.groupBoxBase = new System.Windows.Forms.GroupBox();
			this.SuspendLayout();
			// 
			// groupBoxBase
			// 
			this.groupBoxBase.Location = new System.Drawing.Point(3, 0);
			this.groupBoxBase.Name = "groupBoxBase";
			this.groupBoxBase.Size = new System.Drawing.Size(200, 100);
			this.groupBoxBase.TabIndex = 0;
			this.groupBoxBase.TabStop = false;
			this.groupBoxBase.Text = "ControlBase";
			// 
			// ControlBase
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxBase);
			this.Name = "ControlBase";
			this.ResumeLayout(false);
		}
	}
}
