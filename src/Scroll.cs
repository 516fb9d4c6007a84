/*
 * Loops a sprite through scroll, fade out, jump back and fade in. It moves from lerpPos[0] to
 * lerpPos[1] over scrollTime seconds, then fades itself and its direct children from fadeColors[0]
 * to fadeColors[1]. It then snaps back to lerpPos[0], fades back to fadeColors[0] and starts
 * scrolling again. The fade and resetPos flags select the phase.
 */
using UnityEngine;

public class Scroll : MonoBehaviour
{
    public Vector2[] lerpPos;
    public Color[] fadeColors;
    public float scrollTime;
    private bool fade = false;
    private bool resetPos = false;
    private float scrollTimer;
    private float fadeLerp;

    private SpriteRenderer sr;

    // Use this for initialization
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if(!fade)
        {
            // Dividing by scrollTime makes the timer reach 1 after scrollTime seconds, for example
            // 0.25 per second when scrollTime is 4. It is paused during both fades.
            scrollTimer += Time.deltaTime / scrollTime;
        }

        // Lerp clamps the timer at 1, so the position lands exactly on lerpPos[1], this test fails
        // and the fade phase begins.
        if ((Vector2)transform.position != lerpPos[1] && !fade)
        {
            transform.position = Vector2.Lerp(lerpPos[0], lerpPos[1], scrollTimer);
        }
        else
        {
            fade = true;
        }

        if(fade && !resetPos)
        {
            // The fade advances by raw deltaTime, so each fade takes about one second whatever
            // scrollTime is.
            fadeLerp += Time.deltaTime;
            sr.color = Color.Lerp(fadeColors[0], fadeColors[1], fadeLerp);

            for (int i = 0; i < transform.childCount; i++)
            {
                SpriteRenderer temp = transform.GetChild(i).GetComponent<SpriteRenderer>();
                temp.color = Color.Lerp(fadeColors[0], fadeColors[1], fadeLerp);
            }

            if (fadeLerp >= 1)
            {
                // The timers reset only after the jump, so the fade-in phase starts from zero.
                ResetPos();
                scrollTimer = 0;
                fadeLerp = 0;
            }
        }
        else if(fade && resetPos)
        {
            fadeLerp += Time.deltaTime;
            sr.color = Color.Lerp(fadeColors[1], fadeColors[0], fadeLerp);

            for (int i = 0; i < transform.childCount; i++)
            {
                SpriteRenderer temp = transform.GetChild(i).GetComponent<SpriteRenderer>();
                temp.color = Color.Lerp(fadeColors[1], fadeColors[0], fadeLerp);
            }

            if (fadeLerp >= 1)
            {
                fadeLerp = 0;
                fade = false;
                resetPos = false;
            }
        }
    }

    void ResetPos()
    {
        transform.position = lerpPos[0];
        resetPos = true;
    }
}
