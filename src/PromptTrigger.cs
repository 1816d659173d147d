/*
 * Gives the player jump or pick-up permission and shows a prompt object only while the player
 * faces roughly the same way as this trigger. Enter compares the two forward vectors and writes
 * canJump, canPickUp and pickupObject on the player. Leave clears them again, and OnDrawGizmos
 * draws the facing direction in the editor.
 */
using UnityEngine;

public class PromptTrigger : MonoBehaviour
{
    public bool jumpPrompt1 = true;
    public bool jumpPrompt2 = false;
    public bool jumpPrompt3 = false;
    public bool pickUpPrompt = false;

    /// <summary>
    /// Largest allowed angle in degrees between the player's and the trigger's forward vectors.
    /// Vector3.Angle never exceeds 180, so any value of 180 or more accepts every facing.
    /// </summary>
    public float angleRange = 45;

    public bool enablePromptText = true;
    public GameObject prompt;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnDrawGizmos()
    {
        Collider col = GetComponent<Collider>();
        if (angleRange < 360)
        {
            Gizmos.DrawRay(transform.position, transform.forward * 0.25f);
        }
        else
        {
            Gizmos.DrawWireSphere(transform.position, col.bounds.extents.magnitude / 1.6666f);
        }
    }

    public void Enter(PlayerMovement player)
    {
        // With angleRange 45, a player turned 30 degrees away gets the prompt, while at 60 degrees
        // the else branch clears it.
        if(Vector3.Angle(player.transform.forward, transform.forward) <= angleRange)
        {
            if (jumpPrompt1)
            {
                player.canJump = 1;
            }
            if (jumpPrompt2)
            {
                player.canJump = 2;
            }
            // This is checked last, so if jumpPrompt1 or jumpPrompt2 already set canJump, it stays
            // at 1 or 2.
            if (jumpPrompt3 && player.canJump == 0)
            {
                player.canJump = 3;
            }
            if (pickUpPrompt && !player.holding)
            {
                player.canPickUp = true;
                player.pickupObject = gameObject;
            }
            if (enablePromptText)
            {
                prompt.SetActive(true);
            }
        }
        else
        {
            if (jumpPrompt1 || jumpPrompt2 || jumpPrompt3)
            {
                player.canJump = 0;
            }
            if (pickUpPrompt && !player.holding)
            {
                player.canPickUp = false;
                player.pickupObject = null;
            }
            if (enablePromptText)
            {
                prompt.SetActive(false);
            }
        }
    }

    public void Leave(PlayerMovement player)
    {
        if (jumpPrompt1 || jumpPrompt2 || jumpPrompt3)
        {
            player.canJump = 0;
        }
        if(pickUpPrompt)
        {
            player.canPickUp = false;
            // While the player is holding something, pickupObject is left as it is and only
            // canPickUp is cleared.
            if(!player.holding)
            {
                player.pickupObject = null;
            }
        }
        if (enablePromptText)
        {
            prompt.SetActive(false);
        }
    }
}
