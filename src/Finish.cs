/*
 * The first time the blob enters the trigger, this disables the trigger, shows both fanfares and
 * tells GameManager the level is finished.
 */
using System.Linq;
using UnityEngine;

public class Finish : MonoBehaviour {
	public GameObject FanfareLeft;
	public GameObject FanfareRight;
	
	private BoxCollider2D TriggerCollider;
	void Start ()
	{
	    // Takes the first trigger BoxCollider2D, so the object needs at least one.
	    TriggerCollider = (from col in GetComponents<BoxCollider2D>() where col.isTrigger select col).ToArray()[0];
	}
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Blob")
		{
			TriggerCollider.enabled = false;
			FanfareLeft.SetActive(true);
			FanfareRight.SetActive(true);
			GameManager.Instance.FinishLevel();
		}
    }
}
