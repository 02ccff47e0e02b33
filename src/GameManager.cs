using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Run state: the level's colours, the score, start, pause, second chance, game over and win.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public MaterialPicker materialPicker;
    public LevelMeter levelMeter;

    public bool IsMainMenu = true;
    public bool touchState = true;

    // Wall material and its paired player material.
    private Material[] currentColor;
    private int score;
    private bool isStarted;
    private bool isPaused;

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

    void Start()
    {
        AdsController.instance.setAdmobDefault();
        AdsController.instance.RequestBanner();
    }

    /// <summary>
    /// Picks another unlocked pair than the current one, when more than one is unlocked.
    /// </summary>
    public void newMainColor()
    {
        int level = DataBase.LoadDataBase.Level;
        int unlocked = 0;
        while (unlocked < materialPicker.wallMaterial.Length && materialPicker.unlockLevel[unlocked] <= level)
        {
            unlocked++;
        }
        Material[] picked = materialPicker.GetMaterial(level);
        while (currentColor != null && picked[0] == currentColor[0] && unlocked > 1)
        {
            picked = materialPicker.GetMaterial(level);
        }
        currentColor = picked;
    }

    public Material getCurrentMaterial()
    {
        return currentColor[0];
    }

    public Material getPlayerColor()
    {
        return currentColor[1];
    }

    public Material getPlayerColor(string name)
    {
        return materialPicker.playerMaterial[System.Array.FindIndex(materialPicker.wallMaterial, m => m.name == name)];
    }

    /// <summary>
    /// count wall materials other than current, cycling through the others when there are fewer.
    /// </summary>
    public Material[] otherColor(int count, Material current)
    {
        List<Material> others = new List<Material>(materialPicker.wallMaterial);
        others.Remove(current);
        Material[] result = new Material[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = others[i % others.Count];
        }
        return result;
    }

    public void ObsticalDestroy(int points)
    {
        score += points;
        MainMenu.instance.GameScore.text = score.ToString();
    }

    public void GameStart(Vector3 position)
    {
        MainMenu.instance.mainMenuHolder.SetActive(false);
        MainMenu.instance.GamePlayStart();
        SoundSFX.instance.BeginGame();
        isStarted = true;
    }

    /// <summary>
    /// Not final: the second-chance dialog opens. Final: the lose panel, percent and top score saved.
    /// </summary>
    public void GameOver(Vector3 position, bool isFinal)
    {
        if (!isFinal)
        {
            GameLoseChance.instance.Open();
            return;
        }
        MainMenu.instance.OpenGameOver();
        MainMenu.instance.GamePlayEnd();
        MainMenu.instance.GameLoseScore.text = score.ToString();
        DataBase.LoadDataBase.LastGamePercent = (levelMeter.levelMeter.value - levelMeter.levelMeter.minValue) * 100 / (levelMeter.levelMeter.maxValue - levelMeter.levelMeter.minValue);
        if (score > DataBase.LoadDataBase.TopScore)
        {
            DataBase.LoadDataBase.TopScore = score;
        }
        DataBase.LoadDataBase.Save();
        AdsController.instance.RequestInterstitial(false);
    }

    public void GameEnd(Vector3 position)
    {
        DataBase.LoadDataBase.Level++;
        DataBase.LoadDataBase.LastGamePercent = 0;
        if (score > DataBase.LoadDataBase.TopScore)
        {
            DataBase.LoadDataBase.TopScore = score;
        }
        DataBase.LoadDataBase.Save();
        MainMenu.instance.OpenGameWin();
        MainMenu.instance.GamePlayEnd();
        if (RatingAsk.instance != null)
        {
            RatingAsk.instance.StartRateUs();
        }
        if (DataBase.LoadDataBase.SignedIn)
        {
            DataBase.LoadDataBase.SaveToCloud();
        }
        AdsController.instance.RequestInterstitial(false);
    }

    /// <summary>
    /// Only a running ball is stopped (started, and touchState not cleared by a hit or the end line).
    /// </summary>
    public void GamePused()
    {
        if (isStarted && touchState)
        {
            isPaused = true;
            PlayerController.instance.PusePlayer();
        }
    }

    public void GameResume()
    {
        if (isPaused)
        {
            isPaused = false;
            PlayerController.instance.ResumPlayer();
        }
    }
}
