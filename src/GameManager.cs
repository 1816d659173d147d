/*
 * Drives the first level as a stage sequence: main menu at stage 0, tutorial at 1, then three
 * collectible lives that each arm a different hazard, and at 5 a win that loads Level2. NextStage
 * advances one stage per collected life. Stage2 with restart also rebuilds stage 2 after GameOver.
 * The death count is saved to PlayerPrefs on disable for Level2Manager to read.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public PlayerMovement player;
    public List<GameObject> lives = new List<GameObject>();
    public GameObject mainMenu;
    public GameObject deathMenu;
    public GameObject HUD;
    public GameObject tutorial;
    public TextMeshProUGUI livesCollected;
    public GameObject pauseMenu;
    private bool paused;
    private int deaths;
    public int stage;
    public Tentacle tentacle;
    public MagicAttack chestAttack;
    public AxeAttack axeAttack;
    public AudioSource mainMusic;
    public AudioSource deathMusic;
    public GameObject winMenu;
    public GameObject deathCounter;
    private bool changedKin;

    // Start is called before the first frame update
    void Start()
    {
        Application.targetFrameRate = 60;
    }

    // Update is called once per frame
    void Update()
    {
        // On stage 0 this re-shows the menu and hides the player every frame, until Stage1 sets
        // stage to 1.
        if (stage == 0) {
            mainMenu.SetActive(true);
            player.gameObject.SetActive(false);
            mainMusic.UnPause();
            
        }
        // Second half of the restart step in Stage2. The body was made non-kinematic so its
        // velocity could be zeroed, and it becomes kinematic again one frame later.
        if (changedKin) { 
            player.body.isKinematic = true;
            changedKin = false;
        }

    }

    public void OnPause(InputValue val) {
        // Opening the pause menu needs a started game, but closing it works whenever paused. With
        // timeScale 0, Time.deltaTime is 0, so timer-driven motion halts.
        if (stage > 0 && !paused) {
            pauseMenu.SetActive(true);
            paused = true;
            Time.timeScale = 0;
        }
        else if (paused) {
            pauseMenu.SetActive(false);
            paused = false;
            Time.timeScale = 1;
        }
    }

    public void Stage1 () {
        stage = 1;
        mainMenu.SetActive(false);
        player.gameObject.SetActive(true);
        tutorial.SetActive(true);
    }

    /// <summary>
    /// The restart path counts the death and undoes what GameOver and the chest cycle left behind:
    /// music, menus, player position and velocity, and lives 1 and 2. Both paths then arm the
    /// tentacle and chest and show life 0.
    /// </summary>
    public void Stage2(bool restart = false) { 
        if (restart) {
            deaths++;
            deathCounter.GetComponent<TextMeshProUGUI>().text = deaths.ToString();
            mainMusic.UnPause();
            deathMusic.Stop();
            tentacle.active = true;
            chestAttack.transform.localPosition += new Vector3(0, -2, 0);
            chestAttack.timer = 0;
            chestAttack.played = false;
            deathMenu.SetActive(false);
            player.gameObject.SetActive(true);
            livesCollected.text = 0.ToString();
            player.transform.position = new Vector3(-2.0976164f, 0.28f, -2.8891902f);
            if (player.body.isKinematic)
            {
                player.body.isKinematic = false;
                changedKin = true;
                player.body.velocity = Vector3.zero;
            }
            else { player.body.velocity = Vector3.zero; }
            // lives needs at least three entries. Indices 0, 1 and 2 are the lives shown in stages
            // 2, 3 and 4.
            lives[1].SetActive(false);
            lives[2].SetActive(false);

        }


        tentacle.active = true;
        HUD.SetActive(true);
        lives[0].SetActive(true);
        stage = 2; 
        chestAttack.active = true;
        axeAttack.active = false;
    }

    public void Stage3()
    {
        lives[0].SetActive(false);
        lives[1].SetActive(true);
        stage = 3;
        chestAttack.active = false;
        chestAttack.transform.position = Vector3.zero;
        axeAttack.active = true;
    }

    public void Stage4() {
        stage = 4;
        axeAttack.active = false;
        lives[1].SetActive(false);
        lives[2].SetActive(true);

    }

    public void Stage5() {
        stage = 5;
        lives[2].SetActive(false);
        tentacle.active = false;
        StartCoroutine(Win());
    }

    /// <summary>
    /// Each call moves exactly one stage and, from stage 2 on, writes the count of lives collected.
    /// At stage 5 or above it does nothing.
    /// </summary>
    public void NextStage() { 
        if (stage == 0) { 
            Stage1();
        }
        else if (stage == 1) { 
            Stage2();
        }
        else if (stage == 2) {
            livesCollected.text = 1.ToString();
            Stage3();
        }
        else if (stage == 3)
        {
            livesCollected.text = 2.ToString();
            Stage4();
        }
        else if (stage == 4)
        {
            livesCollected.text = 3.ToString();
            Stage5();
        }
    }

    public void GameOver() {
        chestAttack.active = false;
        mainMusic.Pause();
        player.gameObject.SetActive(false);
        deathMenu.gameObject.SetActive(true);
    }

    public void Quit() { 
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void Leave()
    {
        Application.Quit();
    }

    public void Restart() {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    IEnumerator Win() {
        yield return new WaitForSeconds(5);
        // Started by Stage5, so Level2 loads 5 seconds after the last life is collected.
        SceneManager.LoadScene("Level2");
        mainMusic.Pause();
    }

    private void OnDisable()
    {
        // Level2Manager.Start reads this key to continue the death count.
        PlayerPrefs.SetInt("deaths", deaths);
    }
}
