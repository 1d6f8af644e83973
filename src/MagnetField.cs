/*
 * Pulls coin objects inside its trigger toward its centre, faster the closer they are, using
 * power, which Magnet sets before enabling the field. On entry, a coin whose parent lacks
 * AdaptiveBlock is moved up to its grandparent.
 */
using UnityEngine;

public class MagnetField : MonoBehaviour
{

    [HideInInspector] public float power = 3f;
    private float radius;
    private float relativeDistance;

    void Start()
    {
        radius =  transform.GetComponent<CircleCollider2D>().radius;
    }

    private void Magnetize(Transform target)
    {
        if (target.gameObject.activeSelf)
        {
            // Distance as a fraction of the radius: a coin at half the radius with power 1 moves
            // 2×deltaTime of the way per step.
            relativeDistance = Vector3.Distance(target.position, transform.position) / radius;
            target.position = Vector3.Lerp(target.position, transform.position, Time.deltaTime * power / relativeDistance);
        }
    }


    void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.name.ToLower().Contains("coin"))
            return;

        if (!other.transform.parent.GetComponent<AdaptiveBlock>())
        {
            other.transform.SetParent(other.transform.parent.parent);
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (!other.name.ToLower().Contains("coin"))
            return;

        Magnetize(other.transform);
    }
}
