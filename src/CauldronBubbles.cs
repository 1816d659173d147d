/*
 * Spawns bubble prefabs at random points in a horizontal disc of the given radius around center,
 * waiting a fresh random interval between spawns.
 */
using UnityEngine;

public class CauldronBubbles : MonoBehaviour
{
    public Transform center;
    public float radius = 1;
    public GameObject bubble;
    public float spawnSpeed = 1;
    public float spawnRand = 0.5f;
    private float timer;
    private float spawnTime;

    // Start is called before the first frame update
    void Start()
    {
        // The interval is drawn from spawnSpeed ± spawnRand. With the defaults 1 and 0.5, that is
        // 0.5 to 1.5 seconds.
        spawnTime = Random.Range(spawnSpeed - spawnRand, spawnSpeed + spawnRand);

    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        
        if (timer > spawnTime) {
            Vector2 randPos = Random.insideUnitCircle * radius;
            Instantiate(bubble, center.position + new Vector3(randPos.x, 0, randPos.y), Quaternion.identity);
            spawnTime = Random.Range(spawnSpeed - spawnRand, spawnSpeed + spawnRand);
            timer = 0;
        }
        
    }
}
