using UnityEngine;

/// <summary>
/// Slides the panel in for one second, holds it, then slides it down after upTime.
/// </summary>
public class Popup : MonoBehaviour
{
    RectTransform guideRect;
    float waitTimer;
    public float upTime = 3;

    // Start is called before the first frame update
    void Start()
    {
        guideRect = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        waitTimer += Time.deltaTime;

        if (waitTimer < 1) {
            // Lerps toward 0 at rate 5 per second, so it eases in rather than stopping exactly.
            guideRect.anchoredPosition = new Vector3(0, Mathf.Lerp(guideRect.anchoredPosition.y, 0, Time.deltaTime * 5), 0);
        }
        else if (waitTimer > upTime)
        {
            // Moves toward -1000, which is far enough below to hide it. The panel is never
            // disabled.
            guideRect.anchoredPosition = new Vector3(0, Mathf.Lerp(guideRect.anchoredPosition.y, -1000, Time.deltaTime * 5), 0);
        }
    }
}
