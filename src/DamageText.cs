/*
 * A pooled floating damage number that fades out over 1.25 seconds and then returns itself to the
 * pool.
 */
using UnityEngine;
using TMPro;

public class DamageText : MonoBehaviour
{
    private TextMeshPro text;
    private float timer;
    private bool fade;

    // Start is called before the first frame update
    void Start()
    {
        fade = true;
        timer = 1f;
        text = GetComponent<TextMeshPro>();
    }

    // Update is called once per frame
    void Update()
    {
        if(fade)
        {
            timer -= (Time.deltaTime / 1.25f);
            text.color = new Color(text.color.r, text.color.g, text.color.b, timer);
        }

        if(timer <= 0f)
        {
            fade = false;

            SimplePool.Despawn(this.gameObject);
        }
    }

    public void UpdateText(string newText)
    {
        text.SetText(newText);
    }

    private void OnEnable()
    {
        // Rerunning Start on each enable resets the alpha timer to 1, so a reused text fades from
        // full again.
        Start();
    }
}
