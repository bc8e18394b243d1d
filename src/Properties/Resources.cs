using System.Drawing;

namespace TaskM.Properties {
	// The button's image, embedded as Properties/TaskManager.png: a plain placeholder for the missing art.
	internal class Resources {
		internal static Bitmap TaskManager {
			get { return new Bitmap(typeof(Resources), "TaskManager.png"); }
		}
	}
}
