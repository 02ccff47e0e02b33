// Plain stand-in for the ad network's client that AdsController drives: shows no ads, answers each request at once.
using UnityEngine;

public class AdmobController : MonoBehaviour
{
    public static AdmobController instance;

    private bool rewardedLoaded;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void Initilize()
    {
        Debug.Log("Ads: initialized");
    }

    public void RequestBanner()
    {
        AdsController.instance.BannerIsReady();
    }

    public void RequestInterstitial(bool a, bool isPreload)
    {
        if (!isPreload)
        {
            AdsController.instance.InterstitialIsReady();
        }
    }

    public void ShowInterstitial()
    {
        Debug.Log("Ads: interstitial shown");
    }

    public void RequestRewardBasedVideo(bool a)
    {
        rewardedLoaded = true;
    }

    public bool isRewardedAdsReady()
    {
        return rewardedLoaded;
    }

    /// <summary>
    /// A loaded ad is played to the end at once; with none loaded the request fails.
    /// </summary>
    public void ShowRewardBasedVideo()
    {
        if (!rewardedLoaded)
        {
            AdsController.instance.RewardedAdsFailds();
            return;
        }
        rewardedLoaded = false;
        AdsController.instance.CloseAdsLoading();
        AdsController.instance.RewardedIsWatched();
        AdsController.instance.AdsClosed();
    }
}
