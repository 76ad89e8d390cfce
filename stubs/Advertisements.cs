// Stand-in for Unity's ads service: a video is always ready and is watched to the end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool IsReady(string placementId) => true;

		public static void Show(string placementId, ShowOptions options)
		{
			Console.WriteLine("ad: the video " + placementId + " played to the end");
			options.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
