using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Fades the screen and music out, then loads the requested scene.
/// </summary>
public class LevelManager : MonoBehaviour {

    public PlayerData playerData;

    public AudioSource audioSource;

    /// <summary>
    /// The 'fade_panel'
    /// </summary>
    public Image fade;

    /// <summary>
    /// The two colors for the fade, should be the alpha of black
    /// </summary>
    public Color[] fadeColors;

    /// <summary>
    /// The scene to load
    /// </summary>
    string levelToLoad;

    /// <summary>
    /// Time passed for lerp-ing
    /// </summary>
    float fadeLerp;

    /// <summary>
    /// True, after LoadLevel has been called
    /// </summary>
    bool startFade;

    // Use this for initialization
    void Start ()
    {
        playerData = FindObjectOfType<PlayerData>();
        audioSource = FindObjectOfType<AudioManager>().GetComponent<AudioSource>();
        // Restores full volume, which the fade out lowers to 0.
        audioSource.volume = 1;
	}
	
	// Update is called once per frame
	void Update ()
    {
		if (startFade)
        {
            // fadeLerp counts seconds. SmoothStep clamps at 1, so picture and music finish fading
            // after one second. The scene loads once 2.5 seconds have passed.
            fadeLerp += Time.deltaTime;
            fade.color = Color.Lerp(fadeColors[0], fadeColors[1], Mathf.SmoothStep(0f, 1f, fadeLerp));
            audioSource.volume = Mathf.Lerp(1, 0, Mathf.SmoothStep(0f, 1f, fadeLerp));
        }

        if (fadeLerp >= 2.5f)
        {
            SceneManager.LoadScene(levelToLoad);
        }
    }

    /// <summary>
    /// Loads a scene and saves the player data.
    /// </summary>
    /// <param name="levelName"></param>
    public void LoadLevel(string levelName)
    {
        startFade = true;
        levelToLoad = levelName;

        // Saved when the fade starts, before any scene change.
        playerData.SaveData();
    }
}
