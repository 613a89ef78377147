// Stand-in (stubs/) for the XBee module: no device is here. It writes one API I/O-sample frame
// (type 0x92, checksum computed) built from what the user gives to the pseudo-terminal end that
// stands in for the module's side of the cable; XbeeServer opens the other end as its serial port.
//   mono stubs/XbeeModule.exe <pty> <64-bit serial, hex> <16-bit network address, hex> [D<n>=0|1]... [A<n>=<value>]...
// D<n> turns digital input DIOn (0-12) on with that value, A<n> analog input ADn (0-3).
using System;
using System.Collections.Generic;
using System.IO;

namespace CalviTec.Stubs {
	public static class XbeeModule {
		public static int Main(string[] args) {
			if (args.Length < 3) {
				Console.Error.WriteLine("usage: XbeeModule.exe <pty> <serial hex> <network hex> [D<n>=0|1]... [A<n>=<value>]...");
				return 2;
			}
			string[] frameArgs = new string[args.Length - 1];
			Array.Copy(args, 1, frameArgs, 0, frameArgs.Length);
			byte[] frame = BuildFrame(frameArgs);
			using (FileStream stream = new FileStream(args[0], FileMode.Open, FileAccess.Write)) {
				stream.Write(frame, 0, frame.Length);
			}
			Console.WriteLine(BitConverter.ToString(frame));
			return 0;
		}

		/// <summary>
		/// 7E, length (high first), frame data, checksum (FF minus the low byte of the data's sum).
		/// Frame data: 92, serial (8), network address (2), options, sample count, digital mask (2),
		/// analog mask (1), digital samples (2, only with a digital mask), one word per analog input.
		/// </summary>
		public static byte[] BuildFrame(params string[] args) {
			int digitalMask = 0, digitalSamples = 0, analogMask = 0;
			int[] analog = new int[4];
			for (int i = 2; i < args.Length; i++) {
				string[] input = args[i].Split('=');
				int channel = Int32.Parse(input[0].Substring(1));
				int value = Int32.Parse(input[1]);
				if (Char.ToUpper(input[0][0]) == 'D') {
					digitalMask |= 1 << channel;
					digitalSamples |= (value != 0 ? 1 : 0) << channel;
				}
				else {
					analogMask |= 1 << channel;
					analog[channel] = value;
				}
			}
			List<byte> data = new List<byte>();
			data.Add(0x92);
			AddBigEndian(data, Convert.ToInt64(args[0], 16), 8);
			AddBigEndian(data, Convert.ToInt64(args[1], 16), 2);
			data.Add(0x01);
			data.Add(0x01);
			AddBigEndian(data, digitalMask, 2);
			data.Add((byte)analogMask);
			if (digitalMask != 0) {
				AddBigEndian(data, digitalSamples, 2);
			}
			for (int channel = 0; channel < analog.Length; channel++) {
				if ((analogMask & (1 << channel)) != 0) {
					AddBigEndian(data, analog[channel], 2);
				}
			}
			int sum = 0;
			foreach (byte b in data) {
				sum += b;
			}
			List<byte> frame = new List<byte>();
			frame.Add(0x7E);
			AddBigEndian(frame, data.Count, 2);
			frame.AddRange(data);
			frame.Add((byte)(0xFF - (sum & 0xFF)));
			return frame.ToArray();
		}

		private static void AddBigEndian(List<byte> bytes, long value, int count) {
			for (int i = count - 1; i >= 0; i--) {
				bytes.Add((byte)(value >> (8 * i)));
			}
		}
	}
}
