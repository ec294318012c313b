/*
 * Tilts the object to match the ground under it. Each physics step it casts a ray of length 1
 * along its local down against terrainMask, then turns its up axis toward the hit normal at up to
 * 100 degrees per second. Start adds a Rigidbody if the object has none.
 */
using UnityEngine;

public class SlopeRotation : MonoBehaviour
{
    public LayerMask terrainMask;
    Rigidbody rb;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        if (rb == null)
        {
            rb = gameObject.AddComponent<Rigidbody>();
        }
    }

    void FixedUpdate()
    {
        RaycastHit hit;
        if(Physics.Raycast(transform.position, -transform.up, out hit, 1f, terrainMask))
        {
            Vector3 surfaceNormal = hit.normal;

            Quaternion targetRotation = Quaternion.FromToRotation(transform.up, surfaceNormal) * transform.rotation;
            rb.MoveRotation(Quaternion.RotateTowards(transform.rotation, targetRotation, 100 * Time.fixedDeltaTime));
        }
    }
}
