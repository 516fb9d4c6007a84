/*
 * Keeps one persistent audio player that plays both sound effects and music through a single
 * AudioSource, each gated by its own toggle. Update counts seconds and, every musicTime seconds,
 * asks the attached PlaySound component to play a random clip. ChangeMusicTrack swaps that
 * component's first clip and rearms the timer.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    [SerializeField]
    private float musicTimer;

    public bool disableSound;
    public bool disableMusic;
    public AudioClip[] musics;

    public float musicTime;

    private PlaySound playSound;
    private AudioSource audioSource;

    private void Awake()
    {
        // Starting two seconds short of musicTime makes the first track begin about two seconds
        // after load.
        musicTimer = musicTime - 2f;
    }

    // Start is called before the first frame update
    void Start()
    {
        // A second copy destroys itself here, after its own Awake has already run.
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
            audioSource = GetComponent<AudioSource>();
            playSound = GetComponent<PlaySound>();
            DontDestroyOnLoad(this.gameObject);
        }
    }

    public void PlaySoundClip(AudioClip soundClip)
    {
        if(!disableSound)
            audioSource.PlayOneShot(soundClip);
    }

    public void PlaySoundClip(AudioClip soundClip, float volume)
    {
        if (!disableSound)
            audioSource.PlayOneShot(soundClip, volume);
    }

    public void PlayMusic(AudioClip musicClip)
    {
        if (!disableMusic)
            audioSource.PlayOneShot(musicClip);
    }

    //Overload method with volume as parameter
    public void PlayMusic(AudioClip musicClip, float volume)
    {
        if (!disableMusic)
            audioSource.PlayOneShot(musicClip, volume);
    }

    public void ToggleSounds()
    {
        disableSound = !disableSound;
    }

    public void ToggleMusic()
    {
        disableMusic = !disableMusic;

        if (disableMusic == false)
        {
            // Reuses Awake to rearm the timer, so music resumes two seconds after being switched
            // back on.
            Awake();
        }
        else
        {
            audioSource.Stop();
        }
    }

    public void ChangeMusicTrack(int ID)
    {
        // Only the first entry is replaced; if there are more entries, PlaySound still picks among
        // them at random.
        playSound.soundsToPlay[0] = musics[ID];

        audioSource.Stop();
        musicTimer = musicTime - 2f;
    }

    // Update is called once per frame
    void Update()
    {
        if(!disableMusic)
        { 
            musicTimer += Time.deltaTime;

            if(musicTimer >= musicTime)
            {
                playSound.PlaySoundID();
                musicTimer = 0f;
            }
        }
    }
}
