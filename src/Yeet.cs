using UnityEngine;

public class Yeet : MonoBehaviour
{
    public Vector3 direction;
    public float force;
    public Rigidbody player;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {

            // Impulse applies the whole push at once; its size scales with the direction vector's
            // length, so it need not be normalised.
            player.AddForce(direction * force, ForceMode.Impulse);
        }
    }

}
