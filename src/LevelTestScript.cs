/*
 * Level test controls. Typing a level number saves it to PlayerPrefs and to the database and
 * reloads scene 1; winning and losing reload the scene too.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class LevelTestScript : MonoBehaviour
{

    public Slider levelSelector;
    public Text label;
    public InputField levelNum;
    private int currentLevel;
    public static LevelTestScript instance;

    // Use this for initialization
    void Start()
    {
        if (PlayerPrefs.HasKey("testLevel"))
        {
            currentLevel = PlayerPrefs.GetInt("testLevel");
        }
        else
        {
            PlayerPrefs.SetInt("testLevel",0);
        }
    }
    public void OnUpdateNewLevel()
    {
     
        // int.Parse throws on empty or non-numeric text, before anything is saved.
        currentLevel = int.Parse( levelNum.text);
        PlayerPrefs.SetInt("testLevel", currentLevel);
      
        Time.timeScale = 1;
        DataBase.LoadDataBase.Level = currentLevel;
        DataBase.LoadDataBase.Save();
        SceneManager.LoadScene(1);
    }
    public void onSliderChange()
    {
        label.text = levelSelector.value.ToString();
    }
    public void GameWin()
    {
        // Only testLevel advances here. LevelLoader builds from the database level, which this
        // method does not change.
        currentLevel++;
        PlayerPrefs.SetInt("testLevel",currentLevel);
        Time.timeScale = 1;
        SceneManager.LoadScene(1);
    }
    public void GameOver()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(1);
    }
}
