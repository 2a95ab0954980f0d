/*
 * Pairs a display label with a playback rate in frames per second and offers a shared list of six
 * rates.
 */
using System.Collections.Generic;

namespace IRToolPro.BasicViews {
	/// <summary>A playback rate offered in StreamFileView's rate list.</summary>
	public class StreamFpsInfo {
		public string Name { get; private set; }
		public double Fps { get; private set; }

		public StreamFpsInfo(string name, double fps) {
			this.Name=name;
			this.Fps=fps;
		}

		/// <summary>
		/// Ordered by rate, from 1 to 50.
		/// </summary>
		public static List<StreamFpsInfo> Infos=new List<StreamFpsInfo> {
			new StreamFpsInfo("1Hz", 1), new StreamFpsInfo("5Hz", 5), new StreamFpsInfo("10Hz", 10),
			new StreamFpsInfo("25Hz", 25), new StreamFpsInfo("30Hz", 30), new StreamFpsInfo("50Hz", 50),
		};
	}
}
