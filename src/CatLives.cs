/*
 * Spins and bobs a collectible in place. When the player touches it, it shows a popup and advances
 * whichever stage manager the scene has: GameManager if one is found, otherwise Level2Manager.
 */
using UnityEngine;

public class CatLives : MonoBehaviour
{
    public ParticleSystem particles;
    public GameObject popup;
    GameManager gameManager;
    float timer;
    Vector3 basePos;
    bool level2;
    Level2Manager level2Manager;
    // Start is called before the first frame update
    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
        if (gameManager == null) {
            level2 = true;
            level2Manager = FindObjectOfType<Level2Manager>();
        }
        basePos = transform.position;
    }

    private void OnEnable()
    {
        particles.Play();
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y + Time.deltaTime*30, 0);
        transform.position = basePos + new Vector3(0, 0.05f * Mathf.Sin(timer / 2f), 0);
        // At timer 2π, sin(timer/2) is back to 0 after only its positive half. So the cat rises up
        // to 0.05, returns to basePos, and restarts without a jump.
        if (timer > 2f*Mathf.PI) {
            timer = 0;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player") {
            popup.SetActive(true);
            if (!level2) { gameManager.NextStage(); }
            else { level2Manager.NextStage(); }
        }
    }
}
