using UnityEngine;

/// <summary>
/// Second-chance dialog after a hit: watch an ad, use a heart, or give up.
/// </summary>
public class GameLoseChance : MonoBehaviour
{
    public static GameLoseChance instance;
    public GameObject holder;
    public GameObject loading;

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

    public void Open()
    {
        holder.SetActive(true);
        loading.SetActive(false);
    }

    public void WatchAds()
    {
        loading.SetActive(true);
        AdsController.instance.RewardedIsReady();
    }

    public void UseHeart()
    {
        if (HeartsController.instance.UseHeart())
        {
            Continue();
        }
    }

    public void NoThanks()
    {
        holder.SetActive(false);
        GameManager.instance.GameOver(PlayerController.instance.transform.position, true);
    }

    /// <summary>
    /// The ad did not play or was not watched to the end; the other choices stay open.
    /// </summary>
    public void watchAdsFailed()
    {
        loading.SetActive(false);
    }

    public void WatchCompleted()
    {
        Continue();
    }

    public void HideLoading()
    {
        loading.SetActive(false);
    }

    private void Continue()
    {
        holder.SetActive(false);
        loading.SetActive(false);
        PlayerController.instance.Continue();
        PlayerHitController.instance.Continue();
        PlayerController.instance.SetPlayerUnhitForBegin();
    }
}
