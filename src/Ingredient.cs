using UnityEngine;

/// <summary>
/// The name field hides Object.name and is the key Level2Manager matches against its recipe list.
/// </summary>
public class Ingredient : MonoBehaviour
{
    public string name;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
