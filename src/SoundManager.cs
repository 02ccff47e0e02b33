/*
 * Holds one shared SoundManager that sets the effect and music volumes from the Sfx and Music
 * flags in DataBase.LoadDataBase, and picks a music clip by level.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioListener listener;
    public AudioSource SFX;
    public AudioSource SFX2;
    public AudioSource music;

    public AudioClip[] MusicList;

    private void Awake()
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

    // Start is called before the first frame update
    void Start()
    {
        // initilize runs first so UpdateSoundStates reads the flags only after it.
        DataBase.LoadDataBase.initilize();
        UpdateSoundStates();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UpdateSoundStates()
    {
        if (!DataBase.LoadDataBase.Sfx)
        {
            SFX.volume = 0;
            SFX2.volume = 0;
        }
        else
        {
            SFX.volume = 0.65f;
            SFX2.volume = 0.65f;
        }

        if (!DataBase.LoadDataBase.Music)
        {
            // Turning music off only mutes the source without stopping playback.
            music.volume = 0;
        }
        else
        {
            music.volume = 0.35f;
            music.Play();
        }
    }


    public void UpdateMusic()
    {
        // Clips cycle by level: with three clips, level 5 plays index 2. MusicList must be
        // non-empty.
        music.clip = MusicList[(DataBase.LoadDataBase.Level) % MusicList.Length];
        music.Play();
    }
}
