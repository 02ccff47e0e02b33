/*
 * Plays sound effects for game events by picking a random clip from that event's array and playing
 * it on the AC source. The singleton is set in Start, so instance stays null until this
 * component's first frame. Each method swaps AC's clip, so a new effect cuts off one that is still
 * playing.
 */
using UnityEngine;

public class SoundSFX : MonoBehaviour
{
    public static SoundSFX instance;
    public AudioClip[] breakWallsSFX;

    public AudioClip[] breakMidleWallSFX;

    public AudioClip[] hitWallsSFX;

    public AudioClip[] crossObsticalsSFX;

    public AudioClip[] colorChangeSFX;

    public AudioClip[] finishLineSFX;

    public AudioClip[] beginGameSFX;

    public AudioClip[] SFXSweets;

    public AudioSource AC;
    public AudioSource AC2;


    // Start is called before the first frame update
    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Destroy takes effect at the end of the frame, so a duplicate still runs the rest of
            // Start.
            Destroy(gameObject);
        }
        if (AC == null)
        {
            AC = GetComponent<AudioSource>();
        }
        AC.loop = false;
    }

    public void BreakWall()
    {
        // Random.Range with integers excludes the maximum, so the index covers 0 to Length-1. An
        // empty array makes index 0 out of range.
        AC.clip = breakWallsSFX[Random.Range(0, breakWallsSFX.Length)];
        AC.Play();
    }

    public void SweetBreak()
    {
        AC.clip = SFXSweets[Random.Range(0, SFXSweets.Length)];
        AC.Play();
    }
    public void BreakWallMidle()
    {
        AC.clip = breakMidleWallSFX[Random.Range(0, breakMidleWallSFX.Length)];
        AC.Play();
    }
    public void HitWall()
    {
        AC.clip = hitWallsSFX[Random.Range(0, hitWallsSFX.Length)];
        AC.Play();
    }
    public void CrossWall()
    {
        AC.clip = crossObsticalsSFX[Random.Range(0, crossObsticalsSFX.Length)];
        AC.Play();
    }

    public void ColorChange()
    {
        AC.clip = colorChangeSFX[Random.Range(0, colorChangeSFX.Length)];
        AC.Play();
    }
    public void FinishGame()
    {
        AC.clip = finishLineSFX[Random.Range(0, finishLineSFX.Length)];
        AC.Play();
    }
    public void BeginGame()
    {
        AC.clip = beginGameSFX[Random.Range(0, beginGameSFX.Length)];
        AC.Play();
    }

}
