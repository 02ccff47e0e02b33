/*
 * Routes banner, interstitial and rewarded ad calls to AdmobController.instance according to two
 * provider flags, and passes rewarded-ad outcomes on to GameLoseChance.instance. Banner and
 * interstitial calls return early while DataBase.LoadDataBase.Ads is true. setUnityDefault and
 * setAdmobDefault pick the provider and then run Initilize, which also starts loading a rewarded
 * ad. rewardsAdsStatus ties RequestRewarded, RewardedIsWatched and AdsClosed together, so that
 * closing an unfinished rewarded ad counts as a failure.
 */
using UnityEngine;

public class AdsController : MonoBehaviour
{

    /// <summary>
    /// Set by the first instance to wake; any later copy destroys its whole GameObject.
    /// </summary>
    public static AdsController instance;

    public bool admobStatus;
    public bool unityAdsStatus;

    /// <summary>
    /// Cleared when a rewarded ad is requested and set once it is watched; AdsClosed reads it to
    /// tell a finished ad from an abandoned one.
    /// </summary>
    bool rewardsAdsStatus = false;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
    
    void Start () {
        DataBase.LoadDataBase.initilize();
    }

    /// <summary>
    /// Reached only through setUnityDefault and setAdmobDefault, after they have set the flags, so
    /// a rewarded ad starts loading as soon as a provider is chosen.
    /// </summary>
    void Initilize() {

        if (admobStatus)
        {
            AdmobController.instance.Initilize();
        }
        else if (unityAdsStatus)
        {
            AdmobController.instance.Initilize();
        }
        
        RequestRewarded();
    }

    #region Ads

    //BANNER
    public void RequestBanner()
    {
        if(DataBase.LoadDataBase.Ads)
        {
            return;
        }

        Debug.LogWarning("RequestBanner");
        if (admobStatus)
        {
            AdmobController.instance.RequestBanner();
        }
        else if (unityAdsStatus)
        {
            AdmobController.instance.Initilize();
        }
        
    }

    public void BannerIsReady()
    {
        if(DataBase.LoadDataBase.Ads)
        {
            return;
        }
    }

    //INTERSTITIAL
    public void RequestInterstitial(bool isPreload)
    {
        if(DataBase.LoadDataBase.Ads)
        {
            return;
        }

        if (admobStatus)
        {
            Debug.LogWarning("RequestInterstitial");
            AdmobController.instance.RequestInterstitial(false, isPreload);
        }
    }

    /// <summary>
    /// Despite its name, this shows the interstitial straight away instead of only reporting
    /// whether one is ready.
    /// </summary>
    public void InterstitialIsReady()
    {
        if(DataBase.LoadDataBase.Ads)
        {
            return;
        }

        Debug.LogWarning("InterstitialIsReady");
        if (admobStatus)
        {
            AdmobController.instance.ShowInterstitial();
        }
    }

    //VIDEO AD REWARD
    public void RequestRewarded()
    {
        Debug.LogWarning("RequestRewarded");
        if (admobStatus)
        {
            rewardsAdsStatus = false;
            AdmobController.instance.RequestRewardBasedVideo(false);
        }
        // This is a separate if rather than else-if, but the two setters never leave both flags
        // true, so only one request is made.
        if (unityAdsStatus)
        {
            rewardsAdsStatus = false;
            AdmobController.instance.RequestRewardBasedVideo(false);
        }
    }

    public void RewardedIsReady()
    {
        Debug.LogWarning("RewardedIsReady");
        if (admobStatus)
        {
            AdmobController.instance.ShowRewardBasedVideo();
        }
    }

    public void RewardedAdsFailds()
    {
        Debug.LogWarning("RewardedAdsFailds");
        GameLoseChance.instance.watchAdsFailed();
    }

    public void RewardedIsWatched()
    {
        rewardsAdsStatus = true;
        Debug.LogWarning("RewardedIsWatched");
        GameLoseChance.instance.WatchCompleted();
    }

    #endregion

    /// <summary>
    /// Example: closed before RewardedIsWatched runs, the flag is still false and watchAdsFailed is
    /// called; closed after it, nothing happens.
    /// </summary>
    public void AdsClosed()
    {
        if (!rewardsAdsStatus)
        {
            GameLoseChance.instance.watchAdsFailed();
        }
    }

    public void setUnityDefault() {
        Debug.LogWarning("setUnityDefault");
        unityAdsStatus = true;
        admobStatus = false;
        Initilize();
    }

    public void setAdmobDefault() {
        Debug.LogWarning("setAdmobDefault");
        unityAdsStatus = false;
        admobStatus = true;
        Initilize();
    }

    public void CloseAdsLoading() {
        GameLoseChance.instance.HideLoading();
    }
    
    /// <summary>
    /// Returns false whenever admobStatus is false, without asking AdmobController.
    /// </summary>
    public bool IsRewardedAdsReady() {
        return admobStatus && AdmobController.instance.isRewardedAdsReady();
    }
}
