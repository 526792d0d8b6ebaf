// Stand-in for the IGAWorks Android plug-in (namespace IgaworksUnityAOS, IgaworksUnityPluginAOS.Adpopcorn): a plain
// stand-in; the offerwall opens nothing and pays nothing. Openings are counted for tests.
using UnityEngine;

namespace IgaworksUnityAOS
{
	public static class IgaworksUnityPluginAOS
	{
		public static class Adpopcorn
		{
			/// <summary>How many times the offerwall was asked for.</summary>
			public static int OfferwallOpens;

			public static void openOfferwall()
			{
				OfferwallOpens++;
				Debug.Log("Adpopcorn.openOfferwall (stand-in: nothing opens)");
			}

			public static void Reset()
			{
				OfferwallOpens = 0;
			}
		}
	}
}
