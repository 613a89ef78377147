/*
 * Decodes a received frame into a device snapshot. Parse checks the checksum and frame type, then
 * reads the serial number and network address. It expands the enable masks into flag arrays and
 * reads the samples at offsets that depend on which masks are set. A malformed or short array
 * yields null instead of an exception.
 */
using System;

namespace CalviTec.Devices.Xbee {
	public class DataDevice {
		public const byte START_BYTE = 0x7E;

		private long serialNumber;
		private short networkAddress;

		private bool[] digitalEnables;
		private bool[] analogEnables;

		private bool[] digitalData;
		private short[] analogData;

		public DataDevice(long serialNumber, short networkAddress, bool[] digitalEnables, bool[] analogEnables, bool[] digitalData, short[] analogData) {
			this.serialNumber = serialNumber;
			this.networkAddress = networkAddress;

			this.digitalEnables = digitalEnables;
			this.analogEnables = analogEnables;

			this.digitalData = digitalData;
			this.analogData = analogData;
		}

		public long SerialNumber {
			get { return serialNumber; }
		}

		public short NetworkAddress {
			get { return networkAddress; }
		}

		public bool[] DigitalEnables {
			get { return digitalEnables; }
		}

		public bool[] AnalogEnables {
			get { return analogEnables; }
		}

		public bool[] DigitalData {
			get { return digitalData; }
		}

		public short[] AnalogData {
			get { return analogData; }
		}

		private static int CountFlags(bool[] flags) {
			int counter = 0;
			foreach (bool flag in flags) {
				if (flag) counter++;
			}

			return counter;
		}

		/// <summary>
		/// Bits are taken least-significant first: bit j of byte i lands at index i*8+j, so {0x05,
		/// 0x01} sets indices 0, 2 and 8.
		/// </summary>
		private static bool[] BytesToBool(byte[] bytes) {
			bool[] flags = new bool[bytes.Length * 8];
			int index = 0;

			for (int i = 0; i < bytes.Length; i++) {
				for (int j = 0; j < 8; j++) {
					index = i * 8 + j;
					if ((bytes[i] & (1 << j)) != 0) {
						flags[index] = true;
					}
					else {
						flags[index] = false;
					}
				}
			}

			return flags;
		}

		/// <summary>
		/// The frame passes when the low byte of the sum of every byte in the array is 0xFF; for
		/// example, a total of 0x2FF passes.
		/// </summary>
		private static bool CalcCheckSum(byte[] bytes) {
			int sum = 0;
			foreach (byte b in bytes) {
				sum = sum + b;
			}
			if ((sum & 0x000000FF) == 0xFF)
				return true;
			else
				return false;
		}

		public static DataDevice Parse(byte[] bytes) {
			DataDevice result = null;
			try {
				if (!CalcCheckSum(bytes))
					return null;

				int digitalCount;
				int analogCount;

				byte frameType = bytes[0];
				if (frameType != 0x92) {
					return null;
				}
				// Multi-byte fields arrive most significant byte first, and reversing them lets
				// BitConverter read them on a little-endian host.
				long serial = BitConverter.ToInt64(Util.ReverseBytes(bytes, 1, 8), 0);
				short net = BitConverter.ToInt16(Util.ReverseBytes(bytes, 9, 2), 0);
				//Receive options and sample count (not supported)

				bool[] digitalEnables = BytesToBool(new byte[2] { bytes[14], bytes[13] });
				// The digital mask above maps byte 14 to flags 0–7 and byte 13 to flags 8–15; of
				// these eight analog flags, only the first four are read below.
				bool[] analogEnables = BytesToBool(new byte[1] { bytes[15] });

				digitalCount = CountFlags(digitalEnables);
				analogCount = CountFlags(analogEnables);

				bool[] digitalData;
				if (digitalCount > 0) {
					digitalData = BytesToBool(new byte[2] { bytes[17], bytes[16] });
				}
				else {
					digitalData = null;
				}
				short[] analogData;
				if (analogCount > 0) {
					analogData = new short[4];
					int offset;
					// With analog flags 0 and 2 set and digital data present, channel 0 reads
					// bytes 18–19, channel 2 reads bytes 20–21, and channels 1 and 3 stay 0.
					if (digitalCount > 0)
						offset = 18;
					else
						offset = 16;

					for (int i = 0; i < analogData.Length; i++) {
						if (analogEnables[i]) {
							analogData[i] = BitConverter.ToInt16(Util.ReverseBytes(bytes, offset, 2), 0);
							offset += 2;
						}
						else
							analogData[i] = 0;
					}
				}
				else {
					analogData = null;
				}
				result = new DataDevice(serial, net, digitalEnables, analogEnables, digitalData, analogData);
			}
			catch (Exception) {
				// Null input and arrays too short for the reads above both throw here.
				result = null;
			}

			return result;
		}
	}
}
