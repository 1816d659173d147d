using UnityEngine;
using UnityEngine.Rendering.Universal;

public class CameraTrack : MonoBehaviour
{
    public Transform player;
    public UnityEngine.Rendering.VolumeProfile profile;
    private DepthOfField doF;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Looked up every frame so focus follows the player even if the profile's override is
        // added later.
        if (profile.TryGet<DepthOfField>(out doF)) {
            doF.focusDistance.Override(Vector3.Distance(transform.position, player.position));
        }
    }
}
