/*
 * Drives the main menu and the in-game panels. On load it hides the result and settings panels,
 * then lets the player cycle through the balls on offer and enables the start button only when the
 * chosen ball is unlocked at the saved level. It shows or hides the gameplay buttons as play
 * starts, pauses, resumes or ends, and calls GameManager to pause and resume. It writes the
 * GameState preference and, when the game starts, hands the selected ball's renderer to
 * PlayerHitController. The Escape key opens or closes the settings panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later copy destroys its own game object.
    /// </summary>
    public static MainMenu instance;

    public GameObject mainMenuHolder;
    public GameObject settingHolder;
    public GameObject rewardMeterHolder;
    public GameObject winHolder;
    public GameObject loseHolder;
    public GameObject exitHolder;

    public GameObject settingBtn;

    public GameObject[] buttonsList;
    public GameObject[] ballsList;
    public GameObject[] ballsList2;
    public GameObject ballsLock;

    public GameObject signoutHolder;

    public Text lockLevel;
    public Text GameScore;
    public Text GameLoseScore;

    private int currentBall;
    /// <summary>
    /// Earliest Time.time at which Escape may toggle the settings panel again.
    /// </summary>
    private float nextBack;

    [Header("google play items")]
    public GameObject signUpBtn;
    public GameObject signOutBtn;
    public RawImage ProfileImage;
    public GameObject ImageHolder;
    public TextMesh playerName;
    public TextMesh playerName2;
    public Button startGameButton;

    void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        // Runs on every instance, so the panels are hidden and the settings button shown before
        // Start picks the first ball.
        CloseAll();
    }

    public void CloseAll()
    {
        Debug.LogError("close all is run1");
        settingHolder.SetActive(false);
        winHolder.SetActive(false);
        loseHolder.SetActive(false);
        exitHolder.SetActive(false);
        settingBtn.SetActive(true);
    }
    // Use this for initialization
    void Start()
    {
        // Starting at -1 makes NextBall show index 0, the first ball.
        currentBall = -1;
        NextBall();
        PlayerPrefs.SetString("GameState", "MainMenu");
    }
    private void LateUpdate()
    {
        // GetKey is true on every frame the key is held, so nextBack limits the toggle to once per
        // 0.2 seconds and one press does not open and close the panel repeatedly.
        if (Input.GetKey(KeyCode.Escape))
        {
            if(nextBack>Time.time)
            {
                return;
            }
            nextBack = Time.time+0.2f;
            
            // With the panel open, Escape closes it through Setting, which saves the speed slider
            // and restores the menu flag, and then resumes; otherwise it opens the panel and
            // pauses.
            if (settingHolder.activeInHierarchy)
            {
                Setting.instance.OnExitSetting();
               GameManager. instance.GameResume();
            }
            else
            {
                settingHolder.SetActive(true);
                GameManager.instance.GamePused();
            }
            
        }
    }

    public void GameStarted()
    {
        PlayerPrefs.SetString("GameState", "GameBegin");
        GameManager.instance.IsMainMenu = false;
        // Indexes ballsList2 with currentBall, so that array must be at least as long as
        // ballsList; this renderer becomes the one whose material follows colour changes.
        PlayerHitController.instance.SetDefaultRenderer(ballsList2[currentBall].GetComponent<MeshRenderer>());
    }
    public void OpenSetting()
    {
        settingHolder.SetActive(true);
    }
    public void OpenGameOver()
    {
        winHolder.SetActive(false);
        loseHolder.SetActive(true);
    }
    public void OpenGameWin()
    {
        winHolder.SetActive(true);
        loseHolder.SetActive(false);
    }
    public void OpenExit()
    {
        winHolder.SetActive(false);
        loseHolder.SetActive(false);
    }
    public void ExitGame()
    {
        Application.Quit();
    }
    public void NextBall()
    {
        ShowBall(currentBall + 1);
    }
    public void PreviusBall()
    {
        ShowBall(currentBall - 1);
    }
    private void ShowBall(int index)
    {
        // Wraps in both directions: with 5 balls, -1 gives (-1 + 5) % 5 = 4 and 5 gives 0. Only
        // steps of one are passed in, so the sum stays non-negative.
        currentBall = (index + ballsList.Length) % ballsList.Length;
        for (int i = 0; i < ballsList.Length; i++)
        {
            ballsList[i].SetActive(i == currentBall);
            ballsList2[i].SetActive(i == currentBall);
        }
        // GetBallStatus gives the level this ball needs; a ball above the saved level shows the
        // lock with that level and cannot be started.
        int level = DataBase.LoadDataBase.GetBallStatus(currentBall);
        ballsLock.SetActive(level > DataBase.LoadDataBase.Level);
        lockLevel.text = level.ToString();
        startGameButton.interactable = level <= DataBase.LoadDataBase.Level;
        // Another ball waits for the start button again.
        GameManager.instance.IsMainMenu = true;
    }
    public void GamePlayStart()
    {
        Debug.Log("GamePlayStart");
        for (int i = 0; i < buttonsList.Length; i++)
        {
            buttonsList[i].SetActive(false);
        }
    }
    public void GamePlayEnd()
    {
        Debug.Log("GamePlayEnd");
        for (int i = 0; i < buttonsList.Length; i++)
        {
            buttonsList[i].SetActive(true);
        }
    }

    /// <summary>
    /// With isSetting true the gameplay buttons are left as they are, as ShowSignout does; with
    /// false they are shown for the pause screen.
    /// </summary>
    public void GamePused(bool isSetting)
    {
        Debug.Log("GamePused");
        GameManager.instance.GamePused();
        if (!isSetting)
        {
            for (int i = 0; i < buttonsList.Length; i++)
            {
                buttonsList[i].SetActive(true);
            }
        }
    }
    /// <summary>
    /// Mirrors GamePused: with false the buttons are hidden again as play continues.
    /// </summary>
    public void GameResume(bool isSetting)
    {
        Debug.Log("GameResume");
        GameManager.instance.GameResume();
        if (!isSetting)
        {
            for (int i = 0; i < buttonsList.Length; i++)
            {
                buttonsList[i].SetActive(false);
            }
        }
    }

    //google play services 
    public void SignOutPlayer()
    {
        GooglePlayGame.instance.SignOut();
    }
    public void SignInPlayer()
    {
        GooglePlayGame.instance.SignUp();
    }
    public void ShowMainMenuHolder()
    {
        mainMenuHolder.SetActive(true);
    }
    public void ShowSignout()
    {
        signoutHolder.SetActive(true);
        // Pauses with isSetting true so the gameplay buttons keep their state behind the sign-out
        // panel.
        GamePused(true);
    }
}
