// Stand-in for the BC21 ad library (namespace com.adgather): a plain stand-in; no ads are shown.
// It records the start and the end requests for tests.
using UnityEngine;

namespace com.adgather
{
	public static class BC21ADLib
	{
		public enum Domain { _7DAY }
		public enum Orientation { portrait, landscape }

		/// <summary>True once Init ran; the domain and orientation it was given.</summary>
		public static bool Inited;
		public static Domain InitDomain;
		public static Orientation InitOrientation;
		/// <summary>How many times the game asked for the end-of-session ad.</summary>
		public static int EndRequests;

		public static void Init(Domain domain, Orientation orientation, Vector2 screenSize, bool option1, bool option2)
		{
			Inited = true;
			InitDomain = domain;
			InitOrientation = orientation;
			Debug.Log("BC21ADLib.Init " + domain + " " + orientation);
		}

		/// <summary>Asks for the end-of-session ad: recorded only, nothing is shown and the app does not quit.</summary>
		public static void ReqADEnd()
		{
			EndRequests++;
			Debug.Log("BC21ADLib.ReqADEnd");
		}

		public static void Reset()
		{
			Inited = false;
			InitDomain = Domain._7DAY;
			InitOrientation = Orientation.portrait;
			EndRequests = 0;
		}
	}
}
