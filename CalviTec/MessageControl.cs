using System;
using System.Windows.Forms;

namespace CalviTec {
	/// <summary>
	/// Shows the lines the controls print, newest at the bottom and in view. The serial port's and
	/// the sockets' threads print too, so lines are handed to the UI thread.
	/// </summary>
	public class MessageControl : UserControl {
		private const string STR_ERROR = "エラー: {0}";

		private TextBox textBoxMessage;

		public MessageControl() {
			InitializeComponent();
		}

		public void PrintMessage(string message) {
			AddLine(message);
		}

		public void PrintError(string message) {
			AddLine(String.Format(STR_ERROR, message));
		}

		private void AddLine(string line) {
			if (InvokeRequired) {
				BeginInvoke(new Action<string>(AddLine), line);
				return;
			}
			textBoxMessage.AppendText(line + Environment.NewLine);
		}

		private void InitializeComponent() {
			this.textBoxMessage = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// textBoxMessage
			// 
			this.textBoxMessage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxMessage.Multiline = true;
			this.textBoxMessage.Name = "textBoxMessage";
			this.textBoxMessage.ReadOnly = true;
			this.textBoxMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxMessage.TabIndex = 0;
			// 
			// MessageControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.textBoxMessage);
			this.Name = "MessageControl";
			this.Size = new System.Drawing.Size(312, 110);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
