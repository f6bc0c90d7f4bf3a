// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad is ready once initialized; shows are counted.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		static bool initialized;
		public static int shownCount;

		public static void Initialize(string gameId, bool testMode = false) => initialized = true;
		public static bool IsReady() => initialized;

		public static void Show()
		{
			if (initialized) shownCount++;
		}
	}
}
