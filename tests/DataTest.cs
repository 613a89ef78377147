using System;
using CalviTec.Devices.Xbee;
using CalviTec.Stubs;
using NUnit.Framework;

namespace CalviTec.Tests {
	[TestFixture]
	public class DataTest {
		// The frame data and checksum that ControlPanel hands to DataDevice.Parse: all after 7E and the length.
		public static byte[] FrameData(params string[] module) {
			byte[] frame = XbeeModule.BuildFrame(module);
			// Dropping three bytes removes the start byte and both length bytes, leaving the frame
			// type first and the checksum last.
			byte[] data = new byte[frame.Length - 3];
			Array.Copy(frame, 3, data, 0, data.Length);
			return data;
		}

		[Test]
		public void DeviceParseChecksFrameAndReadsAnalogAtItsOffset() {
			byte[] bad = FrameData("0013A20040A1B2C3", "1234", "D3=1");
			bad[bad.Length - 1]++;
			Assert.IsNull(DataDevice.Parse(bad), "bad checksum");
			byte[] other = FrameData("0013A20040A1B2C3", "1234", "D3=1");
			// Changing the type from 0x92 to 0x90 lowers the byte sum by 2. Raising the checksum
			// by 2 keeps it valid, so only the frame type can cause the null.
			other[0] = 0x90;
			other[other.Length - 1] += 2;
			Assert.IsNull(DataDevice.Parse(other), "frame type 0x90");

			DataDevice both = DataDevice.Parse(FrameData("0013A20040A1B2C3", "1234", "D3=1", "D4=0", "A1=513", "A3=7"));
			Assert.AreEqual(0x0013A20040A1B2C3, both.SerialNumber);
			Assert.AreEqual(0x1234, both.NetworkAddress);
			Assert.IsTrue(both.DigitalData[3]);
			Assert.IsFalse(both.DigitalData[4]);
			// Both expected arrays hold four entries, with 0 for the channels the frame did not
			// sample.
			CollectionAssert.AreEqual(new short[] { 0, 513, 0, 7 }, both.AnalogData);
			DataDevice analogOnly = DataDevice.Parse(FrameData("0013A20040A1B2C3", "1234", "A0=300", "A2=1023"));
			// A frame with no digital mask carries no digital sample word, and Parse is expected
			// to leave DigitalData null.
			Assert.IsNull(analogOnly.DigitalData);
			CollectionAssert.AreEqual(new short[] { 300, 0, 1023, 0 }, analogOnly.AnalogData);
		}

		[Test]
		public void ServerParseIsTheInverseOfToArray() {
			DataServer attach = DataServer.Parse(new DataServer("Dettach", "9ABC").ToArray());
			Assert.AreEqual("Dettach", attach.State);
			Assert.AreEqual("9ABC", attach.Address);
			DataServer input = DataServer.Parse(new DataServer("In", "9ABC", DataServer.Types.Analog, 2, 700).ToArray());
			Assert.AreEqual(new object[] { "In", "9ABC", "Analog", 2, 700 }, new object[] { input.State, input.Address, input.Type, input.Port, input.Data });

			Assert.IsNull(DataServer.Parse(new string[] { "Other", "Attach", "9ABC" }), "other header");
			Assert.IsNull(DataServer.Parse(new string[] { "Xbee", "Out", "9ABC" }), "other state");
			Assert.IsNull(DataServer.Parse(new string[] { "Xbee", "Attach" }), "missing address");
			Assert.IsNull(DataServer.Parse(new string[] { "Xbee", "In", "9ABC", "Digital", "3" }), "missing data");
			Assert.IsNull(DataServer.Parse(new string[] { "Xbee", "In", "9ABC", "Digital", "x", "1" }), "non-numeric port");
		}
	}
}
