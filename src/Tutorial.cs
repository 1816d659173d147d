/*
 * Runs the opening tutorial as a timed sequence inside Update. A guide panel slides in and out,
 * moving the stick starts a five-second timer, and then a dash prompt shows until the player
 * dashes or nine seconds pass. Finishing advances the GameManager stage, enables the jumps objects
 * and disables this tutorial.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    public PlayerMovement player;
    GameManager gameManager;
    
    private bool moved;

    public GameObject prompt1;
    public GameObject prompt2;
    public GameObject playerGuide;
    public RectTransform guideRect;
    public List<GameObject> jumps = new List<GameObject>();
    /// <summary>
    /// waitTimer times the guide animation, and waitTimer2 only starts counting after the player
    /// moves.
    /// </summary>
    private float waitTimer;
    private float waitTimer2;
    private bool next;
    private bool next1;
    // Start is called before the first frame update
    void OnEnable()
    {
        gameManager = FindObjectOfType<GameManager>();

        prompt1.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        if(!next)
        {
            waitTimer += Time.deltaTime;

            playerGuide.SetActive(true);
            if (waitTimer < 2)
            {
                // Lerp by deltaTime*5 eases rather than moving linearly: at 60 fps each frame
                // covers about 8% of the remaining distance. From 2 to 3 seconds the panel holds
                // still.
                guideRect.anchoredPosition = new Vector3(0, Mathf.Lerp(guideRect.anchoredPosition.y, 0, Time.deltaTime * 5), 0);
            }
            else if (waitTimer > 3 && waitTimer < 4)
            {
                guideRect.anchoredPosition = new Vector3(0, Mathf.Lerp(guideRect.anchoredPosition.y, -1000, Time.deltaTime * 5), 0);
            }
            if (waitTimer > 4)
            {
                next = true;
            }
        }
        if(next)
        {
            // Stick input with a magnitude of 0.3 or less does not count as moving.
            if (InputSystem.actions.FindAction("Move").ReadValue<Vector2>().magnitude > 0.3f)
            {
                playerGuide.SetActive(false);
                next1 = true;
            }
        }
        if(next1)
        {
            waitTimer2 += Time.deltaTime;
        }
        if(waitTimer2 > 5)
        {
            prompt2.SetActive(true);
            prompt1.SetActive(false);
            // After 9 seconds this passes even without a dash, so the tutorial still ends.
            if(InputSystem.actions.FindAction("Dash").ReadValue<float>() > 0.1f || waitTimer2 > 9f)
            {   
                prompt2.SetActive(false);
                gameManager.NextStage();
                foreach (GameObject obj in jumps)
                {
                    obj.SetActive(true);
                }
                gameObject.SetActive(false);
            }
        }

    }
}
