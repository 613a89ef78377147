/*
 * Carries one server message as a string array. ToArray lays out the header, state and address,
 * and adds type, port and data for the "In" state. Parse reads the same layout back and rebuilds
 * the object.
 */
using System;

namespace CalviTec.Devices.Xbee {
	public class DataServer : DataBase {
		public class Types {
			public const string Analog = "Analog";
			public const string Digital = "Digital";
		}

		public const string HeaderXbee = "Xbee";

		private string state;
		private string address;
		private string type;
		private int port;
		private int data;

		// TO Server
		public DataServer(string state, string address, string type, int port, int data)
			: base(HeaderXbee) {
			this.state = state;
			this.address = address;

			this.type = type;
			this.port = port;

			this.data = data;
		}

		// TO Server
		public DataServer(string state, string address, string type, int port, bool data)
			: base(HeaderXbee) {
			this.state = state;
			this.address = address;

			this.type = type;
			this.port = port;

			// A digital level travels as the integer 1 or 0.
			if (data)
				this.data = 1;
			else
				this.data = 0;
		}

		// TO Server
		public DataServer(string state, string address) {
			// Type stays null and port and data stay 0; the Attach and Dettach layouts never read
			// them.
			this.state = state;
			this.address = address;
		}

		public string State {
			get { return state; }
		}

		public string Address {
			get { return address; }
		}

		public string Type {
			get { return type; }
		}

		public int Port {
			get { return port; }
		}

		public int Data {
			get { return data; }
		}

		// TO Server
		public string[] ToArray() {
			string[] args = null;
			// Only the Attach, Dettach and In states produce an array; any other state returns
			// null.
			switch (State) {
				case "Attach":
				case "Dettach":
					// Attach and Dettach send three fields: header, state and address.
					args = new string[] {
					DataBase.Header,
					State,
					Address,
				};
					break;
				case "In":
					// In sends six fields, with port and data written as decimal text.
					args = new string[] {
					DataBase.Header,
					State,
					Address,
					Type,
					Port.ToString(),
					Data.ToString(),
				};
					break;
				default:
					break;
			}

			return args;
		}

		// FROM Server
		public static DataServer Parse(string[] args) {
			DataServer result = null;

			try {
				// An empty or null array, or missing or non-numeric fields, throw and yield null.
				if (args[0] != DataBase.Header)
					return null;
				// The inverse of ToArray.
				switch (args[1]) {
					case "Attach":
					case "Dettach":
						result = new DataServer(args[1], args[2]);
						break;
					case "In":
						result = new DataServer(args[1], args[2], args[3], int.Parse(args[4]), int.Parse(args[5]));
						break;
					// An unknown state leaves result null.
					default:
						break;
				}
			}
			catch (Exception) {
				return null;
			}

			return result;
		}
	}
}
