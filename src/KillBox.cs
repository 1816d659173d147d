using UnityEngine;

/// <summary>
/// Kills the player on contact. The player reference is assigned in the inspector.
/// </summary>
public class KillBox : MonoBehaviour
{
    public PlayerMovement player;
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
        if (other.tag == "Player") { 
            player.Death();
        }
    }
}
