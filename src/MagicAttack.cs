/*
 * Runs a repeating 6-second attack from a chest. For 4 seconds it slides toward the player and
 * flickers its light; then it holds still, plays particles and sound at 4.5 s, and kills the
 * player at 5 s if within 90% of attackRadius. GameManager toggles active and resets timer and
 * played on restart.
 */
using UnityEngine;

public class MagicAttack : MonoBehaviour
{
    public float trackSpeed = 2;
    public float attackRadius = 1;
    public Transform player;
    public ParticleSystem particles;
    public bool active;
    public GameObject attack_indicator;
    public float timer;
    private bool attacked;
    public bool played;
    public Light chestLight;
    // Start is called before the first frame update
    void Start()
    {
        attack_indicator.transform.localScale = new Vector3(attackRadius, attack_indicator.transform.localScale.y, attackRadius);
    }
    
    // Update is called once per frame
    void Update()
    {
        if (active) { 
            
            timer += Time.deltaTime;
            
            if (timer < 4) { 
                transform.position = Vector3.Lerp(transform.position, new Vector3(player.position.x, 0.25f, player.transform.position.z), Time.deltaTime * trackSpeed);
                // sin(5t²) oscillates faster as the timer grows, so the flicker speeds up toward
                // the strike.
                chestLight.intensity = Mathf.Sin(5* timer*timer);
            }
            if (timer > 4) {
                chestLight.intensity = 1f;
            }
            if (timer > 4.5 && !played) {
                particles.Play(); 
                GetComponent<AudioSource>().Play(); 
                played = true;
            }
            // attacked limits the hit to one check per cycle. Both flags clear when the timer
            // wraps at 6.
            if (timer >= 5 && !attacked) { 
                if (Vector3.Distance(transform.position, player.transform.position) < attackRadius*0.9f){ 
                    player.GetComponent<PlayerMovement>().Death();
                }
                attacked = true;
            }
            if (timer >= 6) { 
                attacked = false; played = false;
                timer = 0;
            }
        }
        else { 
            chestLight.intensity = 0;
        }
    }
}
