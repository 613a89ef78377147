using System.Drawing;
using System.Resources;

namespace CalviTec.Devices.Xbee.Properties {
	/// <summary>
	/// The images of Resources.resx (blank placeholders for the detach button's art).
	/// </summary>
	internal class Resources {
		private static ResourceManager resourceManager = new ResourceManager("CalviTec.Devices.Xbee.Properties.Resources", typeof(Resources).Assembly);

		internal static Bitmap attach {
			get { return (Bitmap)resourceManager.GetObject("attach"); }
		}

		internal static Bitmap close {
			get { return (Bitmap)resourceManager.GetObject("close"); }
		}
	}
}
