/*
 * Reverses byte order, of either a whole array or a copied slice, and returns a new array without
 * changing the input.
 */
using System;

namespace CalviTec.Devices.Xbee {
	public class Util {
		public static byte[] ReverseBytes(byte[] bytes) {
			byte[] reverse = new byte[bytes.Length];
			for (int i = 0; i < reverse.Length; i++) {
				reverse[i] = bytes[reverse.Length - 1 - i];
			}
			return reverse;
		}

		public static byte[] ReverseBytes(byte[] bytes, int startIndex, int length) {
			byte[] reverse = new byte[length];
			Array.Copy(bytes, startIndex, reverse, 0, length);
			return ReverseBytes(reverse);
		}
	}
}
