using UnityEngine;

public class TestAnimScript : MonoBehaviour {

    private Animator anim;
    // Use this for initialization
    void Start () {
        anim = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {

        // Animator states named Attack and Hurt must exist in the controller.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            anim.StopPlayback();
            anim.Play("Attack");
        }
        if (Input.GetKeyDown(KeyCode.W))
        {
            anim.StopPlayback();
            anim.Play("Hurt");
        }
    }
}
