/*
 * Shows the player's progress between beginPoint and endPoint as a fill, a slider and a percent,
 * plus a marker for the last game's percent. init must run after endPoint is assigned, because
 * Update does nothing until init sets isActive.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelMeter : MonoBehaviour {
    
    public Text percent;

    public Slider levelMeter;

    public Image LevelMeterFG;

    public RectTransform lastRecordPointer;

    public Text lastRecordLabel;

    public float maxWidth;

    public Transform beginPoint;
    public Transform endPoint;

    public Transform Player;


    
    

    private float Distance;

    private float begin;
    private float end;

    private bool isActive;

    public void init()
    {

        // A negative player z is used to shift the slider range. For example, a player at -5 with
        // points at 0 and 200 gives a range of 5 to 205.
        playerPosFixer = Player.position.z;
        if (playerPosFixer < 0)
        {
            playerPosFixer = Mathf.Abs(playerPosFixer);
        }
        else
        {
            playerPosFixer = 0;
        }

        levelMeter.minValue = beginPoint.position.z + playerPosFixer;
        levelMeter.maxValue = endPoint.position.z + playerPosFixer;
        
        begin = beginPoint.position.z;
        end = endPoint.position.z;

        Distance = end - begin;

        isActive = true;

        DataBase.LoadDataBase.initilize();
        float lastPercent = DataBase.LoadDataBase.LastGamePercent;

        lastRecordLabel.text = lastPercent.ToString("F0") + "%";

        // Maps 0 to 100% onto a bar centered at zero, so width 400 and 75% give x 100.
        float pos = (lastPercent*maxWidth/100)-(maxWidth/2f);

        lastRecordPointer.localPosition = new Vector3(pos, lastRecordPointer.localPosition.y, lastRecordPointer.localPosition.z);
    }

    float playerPosFixer;
    // Update is called once per frame
    void Update () {
        if (isActive)
        {
            // Progress is measured from beginPoint.
            LevelMeterFG.fillAmount = (Player.position.z - begin) / Distance;
            levelMeter.value = Player.position.z + playerPosFixer;

            percent.text = ((levelMeter.value - levelMeter.minValue)*100f/Distance).ToString("F2")+" % ";
        }
    }

}
