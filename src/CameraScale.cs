using UnityEngine;

public class CameraScale : MonoBehaviour
{
    public GameObject[] attackBars;
    public Rect[] attackBarPositions;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // On screens twice as tall as wide or taller, the view is enlarged and the attack bars
        // moved.
        if(Camera.main.aspect <= .5f)
        {
            // Checking the size first makes the adjustment run once rather than every frame.
            if (Camera.main.orthographicSize != 7.5f)
            {
                Camera.main.orthographicSize = 7.5f;
                transform.position = new Vector3(transform.position.x, -.25f, -10f);

                for(int i = 0; i < attackBars.Length; i++)
                {
                    // attackBarPositions must have at least as many entries as attackBars; only
                    // each Rect's position is used.
                    attackBars[i].transform.localPosition = attackBarPositions[i].position;
                }
            }
        }
        
    }
}
