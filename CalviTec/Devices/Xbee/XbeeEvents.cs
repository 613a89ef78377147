/*
 * Declares the handler signature for events that carry XbeeEventArgs.
 */
namespace CalviTec.Devices.Xbee {
	public delegate void XbeeEventHandler(object sender, XbeeEventArgs e);
}
