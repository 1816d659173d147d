/*
 * Runs the second level. Ingredients dropped into the cauldron trigger are ticked off a list, and
 * once the list is empty the cauldron gives way to a life whose pickup triggers the win. If the
 * player enters the same trigger, a death is counted after one second and the lose screen shows.
 * The count is kept in PlayerPrefs across reloads.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class Level2Manager : MonoBehaviour
{
    public GameObject winScreen;
    public GameObject loseScreen;
    public GameObject pauseMenu;
    public GameObject cauldron;
    public GameObject life;
    public List<string> ingredients = new List<string>();

    private bool paused;
    int deaths;
    public TextMeshProUGUI deathText;
    public AudioSource mainMusic; 

    // Start is called before the first frame update
    void Start()
    {
        deaths = PlayerPrefs.GetInt("deaths");
    }

    public void OnPause(InputValue val) { 
        if (!paused) {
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

    // Update is called once per frame
    void Update()
    {
        // Adding an entry after SpawnLife keeps the count above zero, so the swap happens once.
        // With the collider disabled, nothing removes that entry again.
        if (ingredients.Count == 0) {
            SpawnLife();
            ingredients.Add("fhzrleo");
        }
    }

    void OnTriggerEnter(Collider other) { 
        // Only names still on the list count, so extra copies of an ingredient are ignored.
        if (other.GetComponent<Ingredient>() && ingredients.Contains(other.GetComponent<Ingredient>().name)) {
            ingredients.Remove(other.GetComponent<Ingredient>().name);
            GetComponent<AudioSource>().Play();
        }
        if (other.tag == "Player") { 
            StartCoroutine(Delay());
        }
    }

    public void NextStage() {
        life.SetActive(false);
        StartCoroutine(Win());
    }

    public void SpawnLife() {
        cauldron.SetActive(false);
        life.SetActive(true);
        GetComponent<Collider>().enabled = false;
    }

    /// <summary>
    /// Saving on every death keeps the count when Reload restarts the scene and Start reads it
    /// back.
    /// </summary>
    public IEnumerator Delay() { 
        yield return new WaitForSeconds(1);
        deaths++;
        PlayerPrefs.SetInt("deaths", deaths);
        Die();
    }

    public void Die() {
        mainMusic.Pause();
        loseScreen.SetActive(true);
    }

    public void Reload() {
        SceneManager.LoadScene("Level2");
    }

    public void Leave() {
        SceneManager.LoadScene("Level1");
    }

    public IEnumerator Win()
    {
        yield return new WaitForSeconds(4);
        deathText.text = deaths.ToString();
        mainMusic.Pause();
        winScreen.SetActive(true);
    }
}
