// Stand-ins for Unity's analytics and video-ad services (UnityEngine.Analytics, UnityEngine.Advertisements),
// and a UnityEngine.Purchasing namespace with no public member, so that its using compiles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent (string customEventName, IDictionary<string, object> eventData)
		{
			Engine.Say ("analytics " + customEventName + " " + string.Join (", ", eventData.Select (p => p.Key + "=" + p.Value)));
		}
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public	Action<ShowResult>	resultCallback;
	}

	/// <summary>Video ads: only the "rewardedVideo" placement is ready; the viewer ends the ad that shows.</summary>
	public static class Advertisement
	{
		public	static	bool	isShowing;
		static	ShowOptions	showing;

		public static bool IsReady (string placementId)
		{
			return placementId == "rewardedVideo";
		}

		public static void Show (string placementId, ShowOptions options)
		{
			showing = options;
			isShowing = true;
			Engine.Say ("video ad " + placementId + " showing");
		}

		/// <summary>The viewer ends the video that shows, with that result.</summary>
		public static void End (ShowResult result)
		{
			if (!isShowing)
				return;
			isShowing = false;
			Engine.Say ("video ad " + result);
			showing.resultCallback (result);
		}
	}
}

namespace UnityEngine.Purchasing
{
	/// <summary>A namespace with no type is not kept in the assembly; this keeps it.</summary>
	class Namespace
	{
	}
}
