/*
 * Wraps Unity Ads for Android: Init starts the SDK, and its listener calls LoadOneAd once
 * initialization completes, which loads all three placements. One shared flag, theAdReady, is set
 * by any successful load and gates ShowAdsByType. Showing clears the flag and hands the caller's
 * callback to AdsCallBack, which reports the outcome as a bool. When no callback is given, Acf is
 * used so a reload follows the show. When nothing is ready, the callback gets false at once.
 */
using UnityEngine;
using UnityEngine.Advertisements;
public enum AdsType
{
    Inter,//插屏的 无法跳过，无回调
    Video,//视频的 可跳过 有回调
    Banner//banner广告
}
public class PlayerAdsData
{
    /// <summary>
    /// Placement ids indexed by the AdsType value (Inter 0, Video 1, Banner 2), so the enum order
    /// must match this array.
    /// </summary>
    private string[] adsPathList = new string[]
    {
        "Interstitial_Android",
        "Rewarded_Android",
        "Banner_Android"
    };
    private string myGameIdAndroid = "YOUR_UNITY_ADS_GAME_ID";
    private bool testMode=false;
    /// <summary>
    /// One flag for every placement, set by AdsLoadListener and cleared by ShowAdsByType.
    /// </summary>
    public bool theAdReady = false;
    /// <summary>
    /// Default show callback: ignores the result and starts loading again, since the flag was
    /// cleared before the show.
    /// </summary>
    private void Acf(bool play)
    {
        LoadOneAd();
    }
    public void Init()
    {

        Advertisement.Initialize(myGameIdAndroid,testMode, new AdsInitializeListener(this));
      Debug.Log("安卓实例化完毕");
    }

    public void ReadyAllAds()
    {
    }
    public void LoadOneAd()
    {
        if (Advertisement.isInitialized)
        {
            // Skips loading while the flag says an ad is already loaded.
            if (!theAdReady)
            {
                Debug.Log("加载公告");
                // Every placement is loaded, so whichever type is shown next has been loaded.
                foreach (string path in adsPathList)
                {
                    Advertisement.Load(path, new AdsLoadListener(this));
                }
               
            }
        }
    }
    public void ShowAdsByType(AdsType adsType,System.Action<bool> callBack=null)
    {
        // Readiness ignores adsType, since LoadOneAd loads every placement together.
        if (IsReadyByType(adsType))//如果时准备时期
        {
            //显示，删除准备标志符
            theAdReady = false;
            if (callBack==null)
            {
                // With Acf, the end of any show (complete, skipped, unknown or failed) triggers a
                // reload. With a caller-supplied callback, nothing here reloads.
                callBack = Acf;
            }
            // Example: AdsType.Video casts to 1 and shows "Rewarded_Android".
            Advertisement.Show(adsPathList[(int)adsType], new AdsCallBack(callBack));
        }
        else
        {


            if (callBack != null)
            {
                // Not ready: the caller hears false immediately and no ad is shown.
                callBack.Invoke(false);
            }
        }
    }

    public bool IsReadyByType(AdsType adsType)//是否过了准备时期
    {
        return Advertisement.isInitialized&&theAdReady;
        
    }
    
}
public class AdsInitializeListener : IUnityAdsInitializationListener
{
    PlayerAdsData belong;
    public AdsInitializeListener(PlayerAdsData ads)
    {
        belong = ads;
    }

    public void OnInitializationComplete()
    {
        // Loading is started here because LoadOneAd does nothing until Advertisement.isInitialized
        // is true.
        belong.LoadOneAd();
        Debug.Log("广告初始化成功 " );

    }
    public void OnInitializationFailed(UnityAdsInitializationError error, string message)
    {
        Debug.Log("广告初始化失败 " + error.ToString() + " " + message);
    }
}
public class AdsLoadListener : IUnityAdsLoadListener
{
    PlayerAdsData belong;
    public AdsLoadListener(PlayerAdsData ads)
    {
        belong = ads;
    }
    public void OnUnityAdsAdLoaded(string placementId)
    {
        // The first of the three loads to succeed sets the flag.
        belong.theAdReady = true;
    }

    public void OnUnityAdsFailedToLoad(string placementId, UnityAdsLoadError error, string message)
    {
        Debug.Log("广告加载失败 " + error.ToString() + " " + message);
    }
}
public class AdsCallBack : IUnityAdsShowListener
{
    System.Action<bool> _callBack;
    public AdsCallBack(System.Action<bool> callBack)
    {
        _callBack = callBack;
    }

    void SetBack(string content, bool state)
    {
        Debug.Log(content);
        // The null check lets AdsCallBack be built without a callback.
        if (_callBack!=null)
        {
            _callBack(state);
        }
    }
    public void OnUnityAdsShowClick(string placementId)
    {
        // A click is no result; the show's end answers the caller once.
        Debug.Log("OnUnityAdsShowClick");
    }

    public void OnUnityAdsShowComplete(string placementId, UnityAdsShowCompletionState showCompletionState)
    {
        HandleShoResult(showCompletionState);
    }

    public void OnUnityAdsShowFailure(string placementId, UnityAdsShowError error, string message)
    {
        SetBack("OnUnityAdsShowFailure", false);
    }

    public void OnUnityAdsShowStart(string placementId)
    {
    }
    /// <summary>
    /// Only COMPLETED counts as success; for example, a skipped video gives false.
    /// </summary>
    void HandleShoResult(UnityAdsShowCompletionState result)
    {
        switch (result)
        {
            case UnityAdsShowCompletionState.COMPLETED:
                SetBack("COMPLETED", true);
                break;
            case UnityAdsShowCompletionState.SKIPPED:
                SetBack("SKIPPED", false);
                break;
            case UnityAdsShowCompletionState.UNKNOWN:
                SetBack("UNKNOWN", false);
                break;
        }
    }


}
