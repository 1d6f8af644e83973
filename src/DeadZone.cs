/*
 * Ends the game when the blob enters this trigger, then deactivates itself.
 */
using UnityEngine;

public class DeadZone : MonoBehaviour {
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("Blob"))
		{
			other.GetComponent<BlobBehaviour>().GameOver();
			gameObject.SetActive(false);
		}
	}
}
