/*
 * Marks a party member as a target with a blinking UI image. SetNewPos moves the image just below
 * the given position and restarts the pulse, Update fades it in and out once per second, and
 * HideIndicator turns the image off.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttackIndicator : MonoBehaviour
{
    public GameManager gameManager;
    public RectTransform rect;
    public Color indicatorColor;
    public bool activated;
    private Image image;
    private bool pulseOn;
    private float pulseTimer;

    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
        rect = GetComponent<RectTransform>();
        image = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        pulseTimer += Time.deltaTime;

        if(pulseOn)
        {
            // SmoothStep clamps the timer, so alpha eases from clear to full over one second; at
            // 0.5 s it is halfway.
            image.color = Color.Lerp(new Color(0f, 0f, 0f, 0f), indicatorColor, Mathf.SmoothStep(0f, 1f, pulseTimer));

            if (pulseTimer > 1f)
            {
                pulseTimer = 0f;
                pulseOn = !pulseOn;
            }
        }
        else
        {
            image.color = Color.Lerp(indicatorColor, new Color(0f, 0f, 0f, 0f), Mathf.SmoothStep(0f, 1f, pulseTimer));

            if (pulseTimer > 1f)
            {
                pulseTimer = 0f;
                pulseOn = !pulseOn;
            }
        }
    }

    public void SetNewPos(Vector3 targetPos)
    {
        activated = true;
        image.enabled = true;
        // The marker sits half a unit below the target, and z becomes 0 because a Vector2 is
        // assigned.
        rect.position = new Vector2(targetPos.x, targetPos.y - 0.5f);
        pulseTimer = 0f;
        pulseOn = true;
    }

    public void HideIndicator()
    {
        activated = false;
        image.enabled = false;
    }
}
