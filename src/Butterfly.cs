/*
 * Drifts a sprite around by pushing its Rigidbody2D along a heading that wanders slightly at
 * random intervals. It flips the sprite to face its horizontal heading and wraps it to the
 * opposite side when it strays past 26 units.
 */
using UnityEngine;

public class Butterfly : MonoBehaviour
{
    [SerializeField]
    private float moveSpeed;

    private Vector2 randDir;

    private float randDirTimer;
    private float randDirTime;

    private SpriteRenderer sr;

    private Rigidbody2D rb2d;

    private bool flipped;

    // Start is called before the first frame update
    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
        sr = GetComponent<SpriteRenderer>();

        randDir = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        // The first change of heading comes after 2.5 to 7.5 seconds; later ones come every 0.1 to
        // 0.5 seconds.
        randDirTime = 5f + Random.Range(-2.5f, 2.5f);
    }

    // Update is called once per frame
    void Update()
    {
        randDirTimer += Time.deltaTime;

        if(randDirTimer > randDirTime)
        {
            // Each component moves by at most 0.25 and is then clamped to [-1, 1], so the heading
            // changes gradually.
            randDir = new Vector2(Random.Range(randDir.x - 0.25f, randDir.x + 0.25f), Random.Range(randDir.y - 0.25f, randDir.y + 0.25f));
            randDir = new Vector2(Mathf.Clamp(randDir.x, -1f, 1f), Mathf.Clamp(randDir.y, -1f, 1f));

            randDirTime = 0.25f + Random.Range(-0.15f, 0.25f);
            randDirTimer = 0f;
        }

        rb2d.AddForce(randDir * moveSpeed);

        // Tracking flipped means flipX is written only when the sign of the heading changes.
        if(randDir.x > 0f && flipped)
        {
            sr.flipX = false;
            flipped = false;
        }
        else if(randDir.x < 0f && !flipped)
        {
            sr.flipX = true;
            flipped = true;
        }

        if (transform.localPosition.x > 26f)
        {
            // Mirrors across the origin and steps one unit inward, so x = 26.3 becomes -25.3; z is
            // forced to -1.
            transform.localPosition = new Vector3(-transform.localPosition.x + 1f, transform.localPosition.y, -1f);
        }
        else if (transform.localPosition.x < -26f)
        {
            transform.localPosition = new Vector3(-transform.localPosition.x - 1f, transform.localPosition.y, -1f);
        }

        if (transform.localPosition.y > 26f)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, -transform.localPosition.y + 1f, -1f);
        }
        else if (transform.localPosition.y < -26f)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, -transform.localPosition.y - 1f, -1f);
        }
    }
}
