using UnityEngine;

/// <summary>
/// Grows from zero toward a random size and destroys itself once it is about that size.
/// </summary>
public class Bubble : MonoBehaviour
{
    public float maxScale = 0.1f;
    public float scaleRand = 0.05f;
    public float popSpeed = 0.8f;
    public float popRand = 0.5f;

    private float popScale;
    // Start is called before the first frame update
    void Start()
    {
        transform.localScale = Vector3.zero;
        // With the defaults the target scale lies between 0.05 and 0.15.
        popScale = Random.Range(maxScale - scaleRand, scaleRand + maxScale);
    }

    // Update is called once per frame
    void Update()
    {
        transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * popScale, Time.deltaTime * popSpeed);
       
            if (Mathf.Abs(transform.localScale.x - popScale) < 0.01f)
            {
                Destroy(gameObject);
            }
        
    }
}
