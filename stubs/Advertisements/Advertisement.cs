// Stand-in for Unity Ads (not the real SDK): logs each ad and reports it watched to the end.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported = true;
        public static bool isInitialized;
        public static List<string> Shown = new List<string>();

        public static void Initialize(string gameId)
        {
            isInitialized = true;
            Debug.Log("Unity Ads: initialized " + gameId);
        }

        public static bool IsReady(string placement)
        {
            return isInitialized;
        }

        /// <summary>
        /// In this stub, Show reports Finished at once and shows nothing; the real SDK reports the
        /// result only after the ad closes.
        /// </summary>
        public static void Show(string placement, ShowOptions options)
        {
            Shown.Add(placement);
            Debug.Log("Unity Ads: showing " + placement);
            options.resultCallback(ShowResult.Finished);
        }

        public static void Reset()
        {
            isInitialized = false;
            Shown.Clear();
        }
    }
}
