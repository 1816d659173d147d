/*
 * Lets an object be carried. The script sits on a child of the object, and Hold swaps the
 * hierarchy: the object becomes this transform's child at offset, and this transform is attached
 * to target. Drop undoes the swap and restores physics.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
    public bool held = false;
    public Transform target;
    Transform parent;
    public Vector3 offset;
    // Start is called before the first frame update
    void Start()
    {
        parent = transform.parent;
    }

    // Update is called once per frame
    void Update()
    {
       
        if (held) { 
            // Resets the world rotation each frame so the carried object doesn't turn with the
            // hold point.
            transform.rotation = Quaternion.Euler(Vector3.up);
        }
    }

    public void Hold() { 
        foreach (Collider col in parent.gameObject.GetComponents<Collider>()) {
            col.enabled = false;
        }
        foreach (Rigidbody rb in parent.gameObject.GetComponents<Rigidbody>())
        {
            rb.useGravity= false;
            rb.isKinematic = true;
        }
        //unparent

        transform.SetParent(null, true);
        // Detaching first is needed because the former parent cannot be made a child of its own
        // child.
        parent.SetParent(transform);
        parent.rotation = Quaternion.Euler(Vector3.up);
        parent.localPosition = offset;

        transform.SetParent(target);
        transform.localPosition = Vector3.zero;
    }

    public void Drop() 
    {
        //unparent
        transform.SetParent(null, true);
        parent.SetParent(null);

        transform.SetParent(parent);
        foreach (Collider col in parent.gameObject.GetComponents<Collider>())
        {
            col.enabled = true;
        }
        foreach (Rigidbody rb in parent.gameObject.GetComponents<Rigidbody>())
        {
            rb.useGravity = true;
            rb.isKinematic = false;
        }
    }
}
