using UnityEngine;

/// <summary>
/// Runs in the editor as well, so billboards line up in the Scene view. Needs a camera tagged
/// MainCamera.
/// </summary>
[ExecuteAlways]
public class FaceCamera : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        transform.rotation = Quaternion.LookRotation(Camera.main.transform.forward);
    }
}
