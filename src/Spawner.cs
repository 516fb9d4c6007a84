/*
 * Fills the scene once at startup with amountToSpawn pooled copies of randomly chosen prefabs.
 * Each copy is placed at a random point and is parented under objectToParentTo when that is set.
 */
using UnityEngine;

public class Spawner : MonoBehaviour {

    [SerializeField] GameObject[] prefabs;
    [SerializeField] GameObject objectToParentTo;
    [SerializeField] int amountToSpawn;
    int amountSpawned;

	// Use this for initialization
	void Start () {

        for (int i = 0; i < amountToSpawn; i++)
        {
            // The int overload of Random.Range excludes its upper bound, so num is always a valid
            // prefab index.
            int num = Random.Range(0, prefabs.Length);

            GameObject spawn = SimplePool.Spawn(prefabs[num], new Vector3(Random.Range(-25f, 25f), Random.Range(-25f, 25f), -1), Quaternion.identity);

            if (objectToParentTo)
            {
                spawn.transform.SetParent(objectToParentTo.transform);
            }
        }

    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
