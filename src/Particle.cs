using UnityEngine;

public class Particle : MonoBehaviour {

    public float lifeTime;
    float timer;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        timer += Time.deltaTime;
        if (timer >= lifeTime)
        {
            // Reset so a pooled particle starts its next lifetime from zero.
            timer = 0;
            SimplePool.Despawn(this.gameObject);
        }
    }
}
