/*
 * On a Blob entering, sets GameManager's next target from its target height, then disables itself.
 */
using UnityEngine;

public class PitStopTrigger : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Blob")
        {
            GameManager.Instance.SetNextTarget(GameManager.Instance.GetTargetHeight());
            gameObject.SetActive(false);
        }
    }
}
