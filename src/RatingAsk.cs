/*
 * Shows a rate-the-app window on fixed levels unless the player has already rated or declined. The
 * choice is kept in the Rating preference: rated and nothanks make StartRateUs destroy the
 * component. A stored later, or no value, lets CheckForAsk open the window and pause the game when
 * the saved level equals one of the three ask levels. Each button closes the window and resumes
 * the game.
 */
using UnityEngine;

public class RatingAsk : MonoBehaviour
{
    public int askLevel=12;
    public int askLevel2 = 18;
    public int askLevel3 = 30;
    public static RatingAsk instance;
    public GameObject windowsHolder;

    public float beginAskDelay=5;
    /// <summary>
    /// Stops a second window from opening while one is shown; Later clears it.
    /// </summary>
    private bool isAskingInProgress;
    private bool isRated;
    private const string AndroidRatingURI = "http://play.google.com/store/apps/details?id=com.example.colorball";
    private const string iOSRatingURI = "itms://itunes.apple.com/us/app/color-ball/idYOUR_APP_ID?ls=1&mt=8";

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


    public void StartRateUs()
    {
        Debug.LogError("Start is run 2");
        if (PlayerPrefs.HasKey("Rating"))
        {
            // A stored value other than rated, nothanks or later still reaches CheckForAsk, with
            // isRated left at its default false.
            if (PlayerPrefs.GetString("Rating") == "rated"||PlayerPrefs.GetString("Rating") == "nothanks")
            {
                isRated = true;
                Destroy(gameObject, 0f);
                return;
            }
            else if (PlayerPrefs.GetString("Rating") == "later")
            {
                isRated = false;
                Debug.LogError("Start is run 3");
              
            }
        }
        else
        {
            isRated = false;
                }
        CheckForAsk();
    }
    public void CheckForAsk()
    {
        DataBase.LoadDataBase.initilize();
        int lv = DataBase.LoadDataBase.Level;
        // Matches exactly: with the defaults 12, 18 and 30, level 13 never asks.
        if ((lv == askLevel || lv == askLevel2 || lv == askLevel3))
        {
            if (!isRated)
            {
                Debug.LogError("Start is run 4");
                
                if (!isAskingInProgress)
                {
                    isAskingInProgress = true;
                    Debug.LogError("Start is run 5");
                    windowsHolder.SetActive(true);
                    Debug.LogError("Start is run 6");
                    GameManager.instance.GamePused();
                }

            }
        }
    }
    public  void OpenRating()
    {
        Application.OpenURL(AndroidRatingURI);
        // Storing rated makes StartRateUs remove the component on its next run.
        PlayerPrefs.SetString("Rating", "rated");
        windowsHolder.SetActive(false);
        GameManager.instance.GameResume();
    }
    public  void noThanks()
    {
        PlayerPrefs.SetString("Rating", "nothanks");
        windowsHolder.SetActive(false);
        Destroy(gameObject, 0f);
        GameManager.instance.GameResume();
    }
    public void Later()
    {

        isAskingInProgress = false;
        int lv = DataBase.LoadDataBase.Level;
        // Writes later only when no choice is stored yet, so it cannot overwrite rated or
        // nothanks.
        if (!PlayerPrefs.HasKey("Rating"))
        {
            PlayerPrefs.SetString("Rating", "later");
        }
        windowsHolder.SetActive(false);
        GameManager.instance.GameResume();

    }
}
