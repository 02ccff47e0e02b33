/*
 * A loading screen that steps the background through colors. It moves to scene 1 once
 * FireBaseIsDone, GooglePlayIsDone and AdmobIsDone have each been called, or when forceCloseTime
 * seconds have passed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    public static Loading instance;
    public Color[] colors;
    public float nextColorChange;
    public float colorChangeSpeed;
    public float forceCloseTime;
    public Image BG;


    private float forceClose;
    private Color targetColor;
    private int index;

    int loadedPhases;

    /// <summary>
    /// Each flag is set by its own done callback, and the order of the callbacks does not matter.
    /// </summary>
    bool firebase = false;
    bool google = false;
    bool admob = false;
    bool isSceneLoaded = false;

    void Start()
    {
        instance = this;
        index = UnityEngine.Random.Range(0, colors.Length);
        targetColor = colors[index];
        nextColorChange = Time.time + colorChangeSpeed;
        forceClose = Time.time + forceCloseTime;
    }

    void Update()
    {

        if (nextColorChange < Time.time)
        {
            // The color jumps straight to the next entry and wraps to 0; colorChangeSpeed is the
            // time between steps in seconds.
            index++;
            if (index >= colors.Length)
                index = 0;

            targetColor = colors[index];
            nextColorChange = Time.time + colorChangeSpeed;
        }
        BG.color = targetColor;

        // This fires whether or not the three callbacks have reported.
        if (forceClose < Time.time)
        {
            SceneManager.LoadScene(1);
        }
    }

    public void LoadingIsDone()
    {
    }

    public void FireBaseIsDone()
    {
        firebase = true;
        Debug.LogWarning("firebase is done");
        PhaseLoadCheck();
    }

    public void GooglePlayIsDone()
    {
        google = true;
        Debug.LogWarning("googleplay is done");
        PhaseLoadCheck();
    }
    public void AdmobIsDone()
    {
        admob = true;
        Debug.LogWarning("admob is done");
        PhaseLoadCheck();
    }

    private void PhaseLoadCheck()
    {
        //if all phases reports done, load the game scene once
        if (firebase && admob && google && !isSceneLoaded)
        {
            // The flag stops a later report from loading the scene a second time.
            isSceneLoaded = true;
            SceneManager.LoadScene(1);
        }
    }

}
