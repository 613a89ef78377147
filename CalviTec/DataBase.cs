using CalviTec.Devices.Xbee;

namespace CalviTec {
	/// <summary>
	/// Base of the data sent to the server's clients. Header is the first field of every line and
	/// names the device family; it reads "Xbee" before any data is built.
	/// </summary>
	public class DataBase {
		public static string Header = DataServer.HeaderXbee;

		public DataBase() {
		}

		public DataBase(string header) {
			Header = header;
		}
	}
}
