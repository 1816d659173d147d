/*
 * Swings an axe down at a player who comes within range, raises it back, waits, and can then swing
 * again. A touch during the downswing kills the player through PlayerMovement.Death. GameManager
 * sets active to arm the axe for one stage, and the axe light grows brighter as the player gets
 * closer.
 */
using UnityEngine;

public class AxeAttack : MonoBehaviour
{
    public Transform player;
    /// <summary>
    /// Rest pose captured in Start. The raise returns here, and the re-arm check measures against
    /// it.
    /// </summary>
    private Quaternion originalRotation;
    public float detectionRadius = 10f;
    public float rotationSpeed = 72f;
    public float raiseSpeed = 2f;
    public Vector3 targetRotation = new Vector3 (90f, 0, 0);
    public float delayTime = 1f;
    private bool isReturning;
    private float delay;
    public Light axeLight;
    public bool active = false;
    private bool swooshed;


    // Start is called before the first frame update
    void Start()
    {
        originalRotation = transform.rotation;
    }

    // Update is called once per frame
    void Update()
        
    {
        if (active) 
        {
            float distance = Vector3.Distance(transform.position, player.transform.position);
        
            if (distance <= detectionRadius && !isReturning)
            {
                if (!swooshed)
                {
                    GetComponent<AudioSource>().Play();
                    swooshed = true;
                }
                // Quaternion.Lerp clamps t to 1, so with rotationSpeed 72 at 60 fps (t = 1.2) the
                // axe reaches the target pose in a single frame.
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(targetRotation), Time.deltaTime * rotationSpeed);
            }
            // Getting within half a degree of the target pose starts the return. isReturning also
            // blocks a new swing and makes the trigger harmless.
            if (Vector3.Distance(targetRotation, transform.rotation.eulerAngles) < 0.5f) { isReturning = true; }
            
            if (isReturning) {
                transform.rotation = Quaternion.Lerp(transform.rotation, originalRotation, Time.deltaTime * raiseSpeed);
            }
        
            // Once the axe is back at rest, delay accumulates. After delayTime seconds, swooshed
            // and isReturning clear, so the next approach swings and plays the sound again.
            if (Vector3.Distance(originalRotation.eulerAngles, transform.rotation.eulerAngles) < 0.5f) {
                delay += Time.deltaTime;
                if (delay > delayTime){
                    swooshed = false;
                    isReturning = false; 
                    delay = 0;
                }
            }
            if (distance < detectionRadius){
                axeLight.intensity = 15;
            }
            else { 
                // Fades with distance outside the radius: radius 10 and distance 20 give 2.5.
                // Exactly at the radius this branch gives 5, not 15.
                axeLight.intensity = (detectionRadius/distance)*5;
            }
            
        }
        else { 
            transform.rotation = Quaternion.Lerp(transform.rotation, originalRotation, Time.deltaTime * raiseSpeed);
            axeLight.intensity = 0;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, detectionRadius);
    }

    void OnTriggerEnter(Collider other) { 
        if (other.tag == "Player" && !isReturning) { 
            player.GetComponent<PlayerMovement>().Death();
        }
    }
}
