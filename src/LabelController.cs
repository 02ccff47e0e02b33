/*
 * Fills a UI Text or a 3D TextMesh with a value from LoadDataBase, chosen by the label's type,
 * whenever the object is enabled or Refresh is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class LabelController : MonoBehaviour {

    public LabelType type;
    public Text tLabel;
    public TextMesh tMesh;


    // Use this for initialization
    void OnEnable()
    {
        Refresh();
    }
    public void Refresh()
    {
        // Level labels write tLabel while name and score write tMesh, so only the field that
        // matches the type has to be assigned.
        switch (type)
        {
            default: break;

            case LabelType.CurrentLevel:
                tLabel.text = DataBase.LoadDataBase.Level.ToString();
                return;

            case LabelType.NextLevel:
                tLabel.text = (DataBase.LoadDataBase.Level+1).ToString();
                return;

            case LabelType.PlayerName:
                tMesh.text = DataBase.LoadDataBase.Name.ToString();
                return;

            case LabelType.PlayerScore:
                tMesh.text = DataBase.LoadDataBase.TopScore.ToString();
                return;

            // Reinitializes the database first, so the win or lose screen shows the level value
            // that was just stored.
            case LabelType.levelLabel_win:
                DataBase.LoadDataBase.initilize();
                tLabel.text = "Level " + DataBase.LoadDataBase.Level.ToString();
                return;

            case LabelType.levelLabel_lose:
                DataBase.LoadDataBase.initilize();
                tLabel.text = "Level " + DataBase.LoadDataBase.Level.ToString();
                return;
        }
    }
}

public enum LabelType { CurrentLevel, NextLevel, PlayerName, PlayerScore, levelLabel_win, levelLabel_lose }
