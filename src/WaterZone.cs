/*
 * Trigger area that calls TouchWater with hitValue on every physics step while a collider tagged
 * Blob stays inside, and StopSteam once it leaves; tagged colliders need a BlobBehaviour.
 */
using UnityEngine;


public class WaterZone : MonoBehaviour
    {

        private ParticleSystem particleComponent;
       
        public float hitValue = .01f;

        private void OnTriggerStay2D(Collider2D other)
        {
            if (other.CompareTag("Blob"))
            {
                other.GetComponent<BlobBehaviour>().TouchWater(hitValue);
            }
        }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Blob"))
        {
            other.GetComponent<BlobBehaviour>().StopSteam();
        }
    }}
