/* Stand-in for the Unity Ads service: always ready; it counts the ads shown. */
namespace UnityEngine.Advertisements {
	static public class Advertisement {
		static public int shown;
		/// <summary>
		/// This stub is always ready, while Unity Ads is ready only once an ad has loaded.
		/// </summary>
		static public bool IsReady () => true;
		static public void Show () { shown++; }
	}
}
