// A stand-in for the Unity Ads service: no ad is shown. The placement is always ready, and Show
// hands the callback the result held here (Finished unless a test set another).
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
        public static ShowResult result = ShowResult.Finished;

        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            showOptions.resultCallback(result);
        }
    }
}
