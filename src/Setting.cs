/*
 * Runs the settings panel. On enable it loads the rotation speed, shows the music, sound-effect
 * and vibration flags in their icons and forces GameManager into menu mode. OnExitSetting saves
 * the speed, passes it to TouchInPut, restores the earlier menu flag and hides the panel. Each
 * toggle flips one DataBase flag and saves it; the music and effects toggles also ask SoundManager
 * to refresh. MainMenu calls OnExitSetting when Escape is pressed with the panel open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Setting : MonoBehaviour
{

    public static Setting instance;
    public RectTransform menuHolder;
    public GameObject holder;
    public Slider rotationSpeedSlider;
    public Text label;
    public Animator anim;
    public GameObject senseBox;

    public Image musicImg;
    public Image sfxImg;
    public Image vibrationImg;


    public Sprite musicOnSprite;
    public Sprite musicOffSprite;

    public Sprite sfxOnSprite;
    public Sprite sfxOffSprite;

    public Sprite vibreOnSprite;
    public Sprite vibreOffSprite;

    private bool wasMainMenu;
    /// <summary>
    /// Cleared on each open; when true, closing sets Time.timeScale back to 1.
    /// </summary>
    private bool restoreTimeScale;

    private float nextAction;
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



    /// <summary>
    /// Saves a default of 2 the first time. IsMainMenu is stored in wasMainMenu and forced to true while
    /// the panel is open; OnExitSetting puts it back.
    /// </summary>
    void OnEnable()
    {
        float savedSpeed = 2;
        if (PlayerPrefs.HasKey("rotationSpeed"))
        {
            savedSpeed = PlayerPrefs.GetFloat("rotationSpeed");
        }
        else
        {
            PlayerPrefs.SetFloat("rotationSpeed", savedSpeed);
        }

        wasMainMenu = GameManager.instance.IsMainMenu;
        GameManager.instance.IsMainMenu = true;

        if (DataBase.LoadDataBase.Music)
        {
            musicImg.sprite = musicOnSprite;
        }
        else
        {
            musicImg.sprite = musicOffSprite;
        }

        if (DataBase.LoadDataBase.Sfx)
        {
            sfxImg.sprite = sfxOnSprite;
        }
        else
        {
            sfxImg.sprite = sfxOffSprite;
        }

        if (DataBase.LoadDataBase.Vibration)
        {
            vibrationImg.sprite = vibreOnSprite;
        }
        else
        {
            vibrationImg.sprite = vibreOffSprite;
        }
        restoreTimeScale = false;
        // Resets the panel height to 700 each time it opens and keeps its width.
        menuHolder.sizeDelta = new Vector2(menuHolder.sizeDelta.x, 700);
        rotationSpeedSlider.value = savedSpeed;
        // Shows two decimals, so a speed of 2 appears as 2.00.
        label.text = rotationSpeedSlider.value.ToString("F2");
    }

    public void OnExitSetting()
    {


        if (restoreTimeScale)
        {
            Time.timeScale = 1;
        }
        // The value is saved and applied before the holder hides, so the speed in effect is the
        // last one on the slider.
        PlayerPrefs.SetFloat("rotationSpeed", rotationSpeedSlider.value);
        TouchInPut.instance.rotationSpeed = rotationSpeedSlider.value;
        GameManager.instance.IsMainMenu = wasMainMenu;
        holder.SetActive(false);
    }
    public void onValueChange()
    {
        label.text = rotationSpeedSlider.value.ToString("F2");
    }

    IEnumerator autoClose()
    {
        yield return new WaitForSeconds(0.25F);
        holder.SetActive(false);
    }

    IEnumerator scaleTimeIn()
    {
        yield return new WaitForSeconds(0.25F);
        // WaitForSeconds counts scaled time, so the game freezes 0.25 seconds of game time after
        // the coroutine starts.
        Time.timeScale = 0;
    }
    public void MusicOnOff()
    {
        if(DataBase.LoadDataBase.Music)
        {
            musicImg.sprite = musicOffSprite;
            // In both branches initilize runs before the flag changes and Save runs after it;
            // SoundManager then applies the new music state.
            DataBase.LoadDataBase.initilize();
            DataBase.LoadDataBase.Music = false;
            DataBase.LoadDataBase.Save();
            SoundManager.instance.UpdateSoundStates();
        }
        else
        {
            musicImg.sprite = musicOnSprite;
            DataBase.LoadDataBase.initilize();
            DataBase.LoadDataBase.Music = true;
            DataBase.LoadDataBase.Save();
            SoundManager.instance.UpdateSoundStates();
        }
    }

    public void SFXOnOff()
    {
        if (DataBase.LoadDataBase.Sfx)
        {
            sfxImg.sprite = sfxOffSprite;
            DataBase.LoadDataBase.initilize();
            DataBase.LoadDataBase.Sfx = false;
            DataBase.LoadDataBase.Save();
            SoundManager.instance.UpdateSoundStates();
        }
        else
        {
            sfxImg.sprite = sfxOnSprite;
            DataBase.LoadDataBase.initilize();
            DataBase.LoadDataBase.Sfx = true;
            DataBase.LoadDataBase.Save();
            SoundManager.instance.UpdateSoundStates();
        }
    }

    public void VibrationOnOff()
    {
        if (DataBase.LoadDataBase.Vibration)
        {
            vibrationImg.sprite = vibreOffSprite;
            // Unlike the sound toggles, no SoundManager refresh follows, because
            // PlayerHitController reads this flag at each crash.
            DataBase.LoadDataBase.initilize();
            DataBase.LoadDataBase.Vibration = false;
            DataBase.LoadDataBase.Save();
           
        }
        else
        {
            vibrationImg.sprite = vibreOnSprite;
            DataBase.LoadDataBase.initilize();
            DataBase.LoadDataBase.Vibration = true;
            DataBase.LoadDataBase.Save();
         
        }
    }
    public void OpenCloseSensitiveBox()
    {
        // Closing the box refreshes the label from the slider.
        if (senseBox.activeInHierarchy)
        {
            onValueChange();
            senseBox.SetActive(false);
        }
        else
        {
            senseBox.SetActive(true);
        }
    }
    public void OnExitGame()
    {
        Application.Quit();
    }
}
