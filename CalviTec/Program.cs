/*
 * Runs a MainForm on the message loop in a single-threaded apartment.
 */
using System;
using System.Windows.Forms;

namespace CalviTec {
	static class Program {
		[STAThread]
		static void Main() {
			Application.Run(new MainForm());
		}
	}
}
