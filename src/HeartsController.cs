using DataBase;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single instance per scene; a second copy destroys its whole GameObject in Awake.
/// </summary>
public class HeartsController : MonoBehaviour
{

    public static HeartsController instance;
    public Text remainedHearts;
    public Text remainedTime;
    public Text remainedTime2;
    public Image fill;
    public GameObject showShop;

    private DateTime nextItemTime;
    private DateTime now;

    private bool showTimer;
    private TimeSpan difference;

    private int heartLevel;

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

    // Use this for initialization
    void Start()
    {
        // Hearts are rechecked against stored time before the label and timer are read, so
        // refilled hearts show at once.
        LoadDataBase.RecheckHearts();
        NextHeartCheck();
    }

    // Update is called once per frame
    void Update()
    {
        if (showTimer)
        {
            now = DateTime.Now;

            // While the stored refill time is still ahead, count down; once it passes, refill and
            // reload the next time.
            if (nextItemTime > now)
            {
                //calculate and show the timer
                difference = nextItemTime - now;
                showTimer = true;


                //use remained time
                remainedTime.text = difference.Hours.ToString("00") + " : " + difference.Minutes.ToString("00") + " : " + difference.Seconds.ToString("00");
                // show remianed time: this will used for showing timer on shop menu
                remainedTime2.text = difference.Hours.ToString("00") + " : " + difference.Minutes.ToString("00") + " : " + difference.Seconds.ToString("00");


                // Seconds are dropped, so the fill moves in whole-minute steps; e.g. 1h 15m 40s
                // gives 75 minutes.
                float minutes = difference.Hours * 60 + difference.Minutes;


                //change fill image from 0 to 1 by remained time

                if (heartLevel == 3)
                {
                    // Fill rises as the wait shrinks: with 120 minutes per heart, 30 minutes left
                    // gives 1 - 30/120 = 0.75.
                    fill.fillAmount = 1f - (minutes / 120f);//2*60 min =120
                    return;
                }
                if (heartLevel == 5)
                {
                    fill.fillAmount = 1f - (minutes / 90f);//1*60 +30 min =90
                    return;
                }
                if (heartLevel == 10)
                {
                    fill.fillAmount = 1f - (minutes / 60f);//1*60 =60
                    return;
                }
                if (heartLevel == 15)
                {
                    fill.fillAmount = 1f - (minutes / 30f);//30
                    return;
                }

            }
            else
            {
                // if time is overdue, renew hearts level and time
                showTimer = false;
                // Refill first so NextHeartCheck reads the new count and the next due time.
                LoadDataBase.RecheckHearts();
                NextHeartCheck();
                remainedTime.text = "";
                remainedTime2.text = "00:00:00";
            }
        }
    }

    /// <summary>
    /// update hearts.
    /// </summary>
    public void UpdateHearts()
    {
        NextHeartCheck();
    }


    private void NextHeartCheck()
    {
        LoadDataBase.initilize();
        remainedHearts.text = LoadDataBase.GetRemainedHearts().ToString();
        string nextTime = LoadDataBase.NextHeartTime();
        //heart level is the number of hearts the player can have: 3, 5, 10 or 15
        heartLevel = LoadDataBase.GetHeartsLevel();

        // "nothing" is the stored marker for no pending refill, so the countdown stops.
        if (nextTime == "nothing")
        {
            showTimer = false;
            return;
        }

        try
        {
            // The stored time is the Int64 from DateTime.ToBinary, kept as a string; a value that
            // does not parse leaves the timer state unchanged.
            nextItemTime = DateTime.FromBinary(Convert.ToInt64(nextTime));
            showTimer = true;
        }
        catch
        {
            Debug.Log("errrrrroooooorrrrrr date time");
        }

    }

    /// <summary>
    /// 1-use a remained hearts
    /// 2-update Gui
    /// 3-update the next local notification
    /// </summary>
    /// <returns></returns>
    public bool UseHeart()
    {
        // With no hearts left the shop opens instead and the play is refused.
        if (LoadDataBase.GetRemainedHearts() > 0)
        {
            bool result = LoadDataBase.UseHeart();
            UpdateHearts();
            // Notifications are rebuilt after each use so the full-lives reminder matches the new
            // heart count.
            LocalNotification.instance.SetNotifications();

            return result;
        }
        else
        {
            showShop.SetActive(true);
            return false;
        }
    }

    //re cheack the hearts and remaied heart time
    public void Recheck()
    {
        NextHeartCheck();
    }



    void LocalNotificationSend()
    {

    }

}
