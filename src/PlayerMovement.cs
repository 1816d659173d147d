/*
 * Reads movement, jump, dash and interact input each frame and turns it into camera-relative
 * direction, turn and speed values for the Animator. It also handles picking up and dropping
 * Pickup objects. A multi-ray ground check decides whether gravity is on, and FixedUpdate offsets
 * part of that gravity while airborne. Hazards call Death, which forwards to GameManager.GameOver.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerMovement : MonoBehaviour
{
    public Camera mainCamera;
    public bool forwardVec_isCameraUp = false;
    public bool forwardVec_isCameraRight = false;
    public bool forwardVec_isCameraForward = true;
    public bool rightVec_isCamerUp = false;
    public bool rightVec_isCameraRight = true;
    public bool rightVec_isCameraForward = false;
    private Collider playerCollider;
    public Rigidbody body;
    private Vector3 forwardVec = Vector3.zero;
    private Vector3 rightVec = Vector3.zero;
    private Vector2 moveInput = Vector2.zero;
    private Vector3 moveVector = Vector3.zero;
    private Animator animator;
    private Quaternion targetRotation;
    private float turn = 0;
    private float velocity = 0;
    public int canJump = 0;
    public bool canPickUp = false;
    public bool holding = false;
    private bool grounded;
    public Transform holdPoint;
    public GameObject pickupObject;
    public AudioSource audio;
    public AudioClip walkSound;
    /// <summary>
    /// Set by OnInteract and cleared at the end of every Update, so a press is only acted on in the
    /// frame that sees it.
    /// </summary>
    bool pressingInteract = false;

    public void OnInteract(InputValue val) { 
        pressingInteract = val.Get<float>() > 0.1f;
    }
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        playerCollider = GetComponent<Collider>();
        body = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        grounded = false;
        // Five rays start 0.1 above the pivot: at the center, ahead, behind, and at two front
        // corners. Each reaches 0.125, so ground up to 0.025 below the feet counts.
        Ray[] downRays = {new Ray(transform.position + new Vector3(0, 0.1f, 0), Vector3.down),
        new Ray(transform.position + new Vector3(0, 0.1f, 0) + transform.forward*0.2f, Vector3.down),
        new Ray(transform.position + new Vector3(0, 0.1f, 0) + transform.forward*-0.05f, Vector3.down),
        new Ray(transform.position + new Vector3(0, 0.1f, 0) + transform.right*0.1f + transform.forward*0.15f, Vector3.down),
        new Ray(transform.position + new Vector3(0, 0.1f, 0) + transform.right*-0.1f + transform.forward*0.15f, Vector3.down)
        };

        foreach (Ray ray in downRays)
        {
            RaycastHit[] hits = Physics.RaycastAll(ray, 0.125f);
            if (hits.Length > 0)
            {
                foreach (RaycastHit hit in hits)
                {
                    // The player's own collider and any triggers are skipped, so pickup zones and
                    // the body itself don't count as ground.
                    if (hit.collider != playerCollider && !hit.collider.isTrigger)
                    {
                        grounded = true;
                    }
                }
            }
        }


        // Gravity is off while grounded, and also when the collider is disabled.
        if (!grounded && (playerCollider.enabled)) {
            body.useGravity = true;
        }
        else { 
            body.useGravity = false;
        }

        moveInput = InputSystem.actions.FindAction("Move").ReadValue<Vector2>();

        if (forwardVec_isCameraUp) { forwardVec = mainCamera.transform.up; }
        if (forwardVec_isCameraRight) { forwardVec = mainCamera.transform.right; }
        // Flags are checked in order and later ones overwrite earlier ones, so when several are
        // set the forward-axis flag wins.
        if (forwardVec_isCameraForward) {  forwardVec = mainCamera.transform.forward; }

        if (rightVec_isCamerUp) { rightVec = mainCamera.transform.up; }
        if (rightVec_isCameraRight) { rightVec = mainCamera.transform.right; }
        if (rightVec_isCameraForward) {  rightVec = mainCamera.transform.forward; }

        // Each axis is flattened and normalized so camera pitch doesn't slow movement. An axis
        // pointing straight up normalizes to zero and contributes nothing.
        moveVector = moveInput.x * Vector3.Normalize(new Vector3(rightVec.x, 0, rightVec.z)) + moveInput.y * Vector3.Normalize(new Vector3(forwardVec.x, 0, forwardVec.z));

      
        if (moveVector.magnitude > 0.1f)
        { 
            animator.SetBool("isWalking", true);
        }
        else { 
            animator.SetBool("isWalking", false);
        }


        if (moveInput.magnitude > 0.1f)
        {
            targetRotation = Quaternion.LookRotation(new Vector3(moveVector.x, 0, moveVector.z));

            velocity = Mathf.Lerp(velocity, 0.5f, 20 * Time.deltaTime);
        }

        // turn is a smoothed signed yaw error fed to the Animator. Past 180 degrees, the target is
        // shifted by 360 to take the short way: target 350 and current 10 give 340, then -20.
        turn = Mathf.LerpAngle(turn, targetRotation.eulerAngles.y - transform.rotation.eulerAngles.y, Time.deltaTime * 8);
        if ((Mathf.Abs(targetRotation.eulerAngles.y - transform.rotation.eulerAngles.y)) > 180) { 
            turn = Mathf.LerpAngle(turn, (targetRotation.eulerAngles.y-360) - transform.rotation.eulerAngles.y, Time.deltaTime * 8);
        }
        // A turn sharper than 5 degrees zeroes the speed, so the character turns before walking.
        if (Mathf.Abs(turn) > 5)
        {
            velocity = 0;
        }

        animator.SetFloat("turn", turn);
       
        animator.SetFloat("velocity", velocity);


        // Dash while grounded sets canJump to 3, which drives jump3. Jump with canJump 1 or 2 sets
        // jump1 or jump2.
        if (InputSystem.actions.FindAction("Dash").ReadValue<float>() > 0.1f && grounded) {
            canJump = 3;
        }
        if (canJump == 3) { 
            animator.SetBool("jump3", true);
        }
        else { animator.SetBool("jump3", false); }

        if (canJump > 0 && InputSystem.actions.FindAction("Jump").ReadValue<float>() > 0.1f)
        {
            
            if (canJump == 1) {
                animator.SetBool("jump1", true);
            }
            else if (canJump == 2) { 
                animator.SetBool("jump2", true);
            }
        }
        else { 
            animator.SetBool("jump1", false);
            animator.SetBool("jump2", false);
        }


        

        // Below 0.15 vertical speed the Animator is told it is grounded regardless of the rays, so
        // small bumps don't trigger an airborne state.
        if (Mathf.Abs(body.velocity.y) > 0.15f)
        {
            animator.SetBool("grounded", grounded);
        }
        else
        {
            animator.SetBool("grounded", true);
        }



       
        // Interact toggles: it picks up when in range and empty-handed, otherwise it drops. target
        // is set before Hold because Hold parents the pickup to it.
        if (pressingInteract && (pickupObject != null) && pickupObject.TryGetComponent(out Pickup pickup))
        {
            if (canPickUp && !holding)
            {
                //set target
                pickup.held = true;
                pickup.target = holdPoint;
                pickup.Hold();
                pickupObject.GetComponent<PromptTrigger>().prompt.SetActive(false);
                pressingInteract = false;
                holding = true;
            }
            else if (holding)
            {
                //drop object
                pickup.held = false;
                pickup.target = null;
                pickup.Drop();
                pressingInteract = false;
                holding = false;
            }
        }
        pressingInteract = false;
    }

    void FixedUpdate()
    {
        if (body.useGravity)
        {
            // An upward force of 5 × mass offsets part of gravity. With Unity's default gravity of
            // 9.81, the net fall acceleration is about 4.81.
            body.AddForce(Vector3.up * 5 * body.mass);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.TryGetComponent<PromptTrigger>(out PromptTrigger trigger))
        {
            trigger.Enter(this);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.TryGetComponent<PromptTrigger>(out PromptTrigger trigger))
        {
            trigger.Leave(this);
        }
    }

    public void DisableCollision() {
        body.isKinematic = true;
        canJump = 0;
    }

    public void EnableCollision() {
        body.isKinematic = false;
        canJump = 0;
    }

    public void PlayWalk() {

        audio.clip = walkSound;
        audio.pitch = Random.Range(0.8f, 0.9f);
        audio.Play();
    
    }

    public void Death() { 
        FindObjectOfType<GameManager>().GameOver();
    }
}
