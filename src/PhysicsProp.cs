/*
 * Keeps a prop frozen in place until the player or another prop bumps it, then hands it to
 * physics, so one push can knock over others. Bumps from the player also play a sound.
 */
using UnityEngine;

public class PhysicsProp : MonoBehaviour
{
    private Collider col;
    private Rigidbody rb;
    private AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        tag = "physicsProp";
        rb = GetComponent<Rigidbody>();
        col = GetComponent<Collider>();
        audioSource = GetComponent<AudioSource>();
        
        rb.freezeRotation = true;
        rb.isKinematic = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnCollisionEnter(Collision collision) { 
        if (collision.collider.tag == "Player" || collision.collider.tag == "physicsProp") { 
            rb.freezeRotation = false;
            rb.isKinematic = false;
        }
        if (collision.collider.tag == "Player") {
            if (!audioSource.isPlaying) {
                // A sound already playing is left to finish. Pitch varies by ±10% per hit.
                audioSource.pitch = Random.Range(0.9f, 1.1f);
                audioSource.Play();
            }
            
        }

    }
}
