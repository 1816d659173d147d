/*
 * Switches the tentacle's animator between its active and attack parameters from the active flag
 * and contacts with Player-tagged colliders. While active, it turns the tentacle toward the player
 * every frame.
 */
using UnityEngine;

public class Tentacle : MonoBehaviour
{
    public Transform player;

    public bool active;

    public Transform tentacle;

    public Animator animator;

    Quaternion initalRotation;
    // Start is called before the first frame update
    void Start()
    {
        initalRotation = transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        // Only the yaw changes: the look rotation points from the player to the tentacle and gets
        // a 90 degree offset. Slerp by deltaTime*3 then eases toward it each frame.
        if(active)
        {
            animator.SetBool("active", true);
            //lookat player
            tentacle.rotation = Quaternion.Slerp(tentacle.rotation, Quaternion.Euler(tentacle.eulerAngles.x, Quaternion.LookRotation(tentacle.position - player.position).eulerAngles.y + 90, tentacle.eulerAngles.z), Time.deltaTime * 3);
        }
        else
        {
            animator.SetBool("active", false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (active)
        {
            if (other.tag == "Player")
            {
                animator.SetBool("attack", true);
            }
        }
        else
        {
            animator.SetBool("active", false);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            // Attack is cleared on exit even when the tentacle is inactive.
            animator.SetBool("attack", false);
        }
    }

    public void PlaySound()
    {
        GetComponent<AudioSource>().Play();
    }
}
