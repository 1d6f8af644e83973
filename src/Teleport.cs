/*
 * Trigger that moves Player- or Blob-tagged bodies to the reciever transform, keeping their speed
 * but pointing it along the reciever's right axis. Gizmos show both ends as arrows.
 */
using UnityEngine;

public class Teleport : MonoBehaviour {

    public Transform reciever;
    public float VelocityTurnAngle;

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawRay(transform.position, transform.right);
        // Arrowheads: two half-length rays turned by 120 degrees either way from the tip.
        Gizmos.DrawRay(transform.position + transform.right, Quaternion.Euler(0, 0, 120) * transform.right/2);
        Gizmos.DrawRay(transform.position + transform.right, Quaternion.Euler(0, 0, -120) * transform.right/2);
        if (reciever == null) { return; }
        Gizmos.color = Color.red;
        Gizmos.DrawRay(reciever.position, reciever.right);
        Gizmos.DrawRay(reciever.position + reciever.right, Quaternion.Euler(0, 0, 120) * reciever.right / 2);
        Gizmos.DrawRay(reciever.position + reciever.right, Quaternion.Euler(0, 0, -120) * reciever.right / 2);

        // Both directions lie in the XY plane, so the cross product points along z, with length
        // the sine of the angle between them.
        Vector3 cross = Vector3.Cross(-transform.right, reciever.right);

        Gizmos.color = Color.yellow;
        Gizmos.DrawRay(transform.position, cross);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag=="Player"||other.tag=="Blob"){
            SendThisBlob(other.transform);
        }
    }

    void SendThisBlob(Transform blobchik){
        if(reciever==null){return;}

        blobchik.SetPositionAndRotation(reciever.position,blobchik.rotation);

        // The body must have a Rigidbody2D. Only the speed survives: a velocity of (3, 4) becomes
        // (0, 5) when the reciever's right points up.
        float speed = blobchik.GetComponent<Rigidbody2D>().velocity.magnitude;

        Vector2 dir = reciever.right;

        blobchik.GetComponent<Rigidbody2D>().velocity = dir * speed;
    }

}
