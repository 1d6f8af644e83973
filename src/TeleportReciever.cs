/*
 * Editor gizmo: a yellow wire sphere of radius 1 at the position plus OffsetPosition.
 */
using UnityEngine;

public class TeleportReciever : MonoBehaviour
{
    public Vector2 OffsetPosition;

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position + (Vector3)OffsetPosition, 1f);
    }

}
