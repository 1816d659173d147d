using System.Collections.Generic;
using UnityEngine;

public class CatSoundManager : MonoBehaviour
{
    public List<AudioClip> meows = new List<AudioClip>();
    private AudioSource audioPlayer;
    /// <summary>
    /// Plays a random clip with slightly varied pitch. meows must not be empty or the indexer
    /// throws.
    /// </summary>
    public void OnMeow()
    {
        // The int overload of Random.Range excludes the upper bound, so every index is valid.
        int rand = Random.Range(0,  meows.Count);
        audioPlayer.pitch = Random.Range(0.85f, 1.15f);
        audioPlayer.PlayOneShot(meows[rand]);
    }

    // Start is called before the first frame update
    void Start()
    {
        audioPlayer = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
