using UnityEngine;

public class PlaySound : MonoBehaviour
{
    public AudioManager audioManager;
    public AudioClip[] soundsToPlay;
    public bool music;
    public float volume;

    // Start is called before the first frame update
    void Start()
    {
        audioManager = FindObjectOfType<AudioManager>();
    }

    /// <summary>
    /// Picks one clip at random from soundsToPlay; an empty array makes the index lookup throw. The
    /// music flag routes it through the music toggle instead of the sound toggle.
    /// </summary>
    public void PlaySoundID()
    {
        int randID = Random.Range(0, soundsToPlay.Length);

        if(music)
        {
            audioManager.PlayMusic(soundsToPlay[randID], volume);
        }
        else
        {
            audioManager.PlaySoundClip(soundsToPlay[randID], volume);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
