using UnityEngine;

public class Slide : MonoBehaviour {

    /// <summary>
    /// Only the position of each Rect is used. SlideOut moves from [0] to [1], and GameOver and
    /// WinGame call it to show their panels, so [0] is the hidden spot and [1] the shown one.
    /// </summary>
    public Rect[] SlidePos;
    private float slideLerp;
    private bool slideIn;
    private bool slide;

    RectTransform rect;


	// Use this for initialization
	void Start () {
        rect = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {

        if(slideIn && slide)
        {
            // At 1.5 per second a slide takes about 0.67 seconds.
            slideLerp += Time.deltaTime * 1.5f;

            rect.localPosition = Vector2.Lerp(SlidePos[1].position, SlidePos[0].position, Mathf.SmoothStep(0,1,slideLerp));

            if(slideLerp >= 1)
            {
                slide = false;
            }
        }
        if(!slideIn && slide)
        {
            slideLerp += Time.deltaTime * 1.5f;

            rect.localPosition = Vector2.Lerp(SlidePos[0].position, SlidePos[1].position, Mathf.SmoothStep(0, 1, slideLerp));

            if (slideLerp >= 1)
            {
                slide = false;
            }
        }
	}

    /// <summary>
    /// Restarts from SlidePos[1] even mid-slide, since slideLerp resets to 0.
    /// </summary>
    public void SlideIn()
    {
        slideIn = true;
        slide = true;
        slideLerp = 0;
    }

    public void SlideOut()
    {
        slideIn = false;
        slide = true;
        slideLerp = 0;
    }
}
