using UnityEngine;

/// <summary>
/// Ping-pongs the scale between scaleAmounts[0] and scaleAmounts[1]; needs at least two entries.
/// </summary>
public class Pulse : MonoBehaviour
{

    public Vector2[] scaleAmounts;
    public float lerpTime;
    private float lerpTimer;
    private bool hasGrown = false;

    private RectTransform rect;

    // Use this for initialization
    void Start()
    {
        rect = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!hasGrown)
        {
            // The easing finishes after lerpTime seconds, just as the direction flips.
            rect.localScale = Vector2.Lerp(scaleAmounts[0], scaleAmounts[1], Mathf.SmoothStep(0, 1, lerpTimer / lerpTime));
        }
        else
        {
            rect.localScale = Vector2.Lerp(scaleAmounts[1], scaleAmounts[0], Mathf.SmoothStep(0, 1, lerpTimer / lerpTime));
        }

        lerpTimer += Time.deltaTime;

        // Only lerpTime decides when the direction flips.
        if (lerpTimer >= lerpTime)
        {
            lerpTimer = 0;
            hasGrown = !hasGrown;
        }
    }
}
