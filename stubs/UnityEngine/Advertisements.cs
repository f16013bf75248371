// Stand-in for the Unity Ads SDK: there is no ad network here. Initialize succeeds, Load loads
// and Show plays a loaded placement to the end at once, using it up; each prints what it did.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum UnityAdsInitializationError { UNKNOWN }
    public enum UnityAdsLoadError { UNKNOWN }
    public enum UnityAdsShowError { UNKNOWN }
    public enum UnityAdsShowCompletionState { SKIPPED, COMPLETED, UNKNOWN }

    public interface IUnityAdsInitializationListener
    {
        void OnInitializationComplete();
        void OnInitializationFailed(UnityAdsInitializationError error, string message);
    }

    public interface IUnityAdsLoadListener
    {
        void OnUnityAdsAdLoaded(string placementId);
        void OnUnityAdsFailedToLoad(string placementId, UnityAdsLoadError error, string message);
    }

    public interface IUnityAdsShowListener
    {
        void OnUnityAdsShowFailure(string placementId, UnityAdsShowError error, string message);
        void OnUnityAdsShowStart(string placementId);
        void OnUnityAdsShowClick(string placementId);
        void OnUnityAdsShowComplete(string placementId, UnityAdsShowCompletionState showCompletionState);
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        static readonly HashSet<string> loaded = new HashSet<string>();

        /// <summary>
        /// Completes at once, before returning, and never fails; Unity Ads reports initialization
        /// through the listener later.
        /// </summary>
        public static void Initialize(string gameId, bool testMode, IUnityAdsInitializationListener initializationListener)
        {
            isInitialized = true;
            Console.WriteLine("ads: initialized " + gameId);
            initializationListener.OnInitializationComplete();
        }

        public static void Load(string placementId, IUnityAdsLoadListener loadListener)
        {
            loaded.Add(placementId);
            Console.WriteLine("ads: loaded " + placementId);
            loadListener.OnUnityAdsAdLoaded(placementId);
        }

        /// <summary>
        /// A loaded placement reports start and complete at once, without playing anything or
        /// calling OnUnityAdsShowClick.
        /// </summary>
        public static void Show(string placementId, IUnityAdsShowListener showListener)
        {
            if (!loaded.Remove(placementId))
            {
                Console.WriteLine("ads: not loaded " + placementId);
                showListener.OnUnityAdsShowFailure(placementId, UnityAdsShowError.UNKNOWN, "not loaded");
                return;
            }
            Console.WriteLine("ads: showing " + placementId);
            showListener.OnUnityAdsShowStart(placementId);
            showListener.OnUnityAdsShowComplete(placementId, UnityAdsShowCompletionState.COMPLETED);
        }
    }
}
