/*
 * Slows a launched coin by dividing its velocity by 1.1 each frame, then zeroes it and puts the
 * body to sleep once its speed drops below 0.1.
 */
using UnityEngine;

public class ChestCoin : MonoBehaviour 
{
    private Rigidbody2D coinBody;
    private bool Sleeping;

	void Start ()
    {
        coinBody = GetComponent<Rigidbody2D>();
	}

    void Update()
    {
        if (coinBody.velocity.magnitude < 0.1f && !Sleeping)
        {
            coinBody.velocity = Vector2.zero;
            Sleeping = true;
            coinBody.Sleep();
        }
        else if (!Sleeping)
            coinBody.velocity /= 1.1f;
    }
}
