using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades an Image from colors[0] to colors[1] over fadeTime seconds.
/// </summary>
public class Fade : MonoBehaviour {

    public float fadeTime;
    public Color[] colors;
    private float lerp;

    private Image image;

    /// <summary>
    /// Disable the fade, to be used with most panels
    /// </summary>
    private bool disable;

	// Use this for initialization
	void Start ()
    {
        if (GetComponent<Image>())
        {
            image = GetComponent<Image>();
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (disable == false)
        {
            // lerp reaches 1, the full colour, after fadeTime seconds. SmoothStep clamps above 1,
            // so the last frame sets colors[1].
            if (lerp < 1f)
            {
                lerp += Time.deltaTime / fadeTime;
                // Needs an Image on this object, because image stays unset otherwise.
                image.color = Color.Lerp(colors[0], colors[1], Mathf.SmoothStep(0f, 1f, lerp));
            }
        }      
    }
    /// <summary>
    /// Calling this disables the fade, to be used with most panels.
    /// </summary>
    public void CancleFade()
    {
        disable = true;
    }
}
