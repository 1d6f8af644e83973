/* 
 * This script is responsible for chest animation at the end of the level
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// When OnChestReached fires, the chest disables its collider, schedules a magnet two seconds
/// later, bursts coins out and fades away.
/// </summary>
public class Chest : MonoBehaviour, IBonusObject
{
    private SpriteRenderer[] renderer;
    private ParticleSystem fire;

    public GameObject CoinPrefab;
    public GameObject SkinObject;
    public float SkinChance = 15f;
    public float AngleSpread = 30;
    
    public int AmountOfFramesDelayBetweenInstantiates = 2;
    /// <summary>
    /// Number of coins spawned; also the divisor that fades the fire emission.
    /// </summary>
    [Range(50f, 200f)]public float CoinAmount = 50f;

    private float OriginalParticlesAmount;

	void Start ()
    {
        renderer = GetComponentsInChildren<SpriteRenderer>();
        fire = GetComponent<ParticleSystem>();
        OriginalParticlesAmount = fire.emissionRate;
    }
	public void Bonus(BlobBehaviour blob)
    {
    }
    public void Bonus()
    {
        GameManager.Instance.onChestReached(OnChestReached);
    }
    void OnChestReached()
    {
        // Unsubscribes on the first call so the chest reacts only once.
        GameManager.Instance.interfaceReference.gameEvent -= OnChestReached;
        GameManager.Instance.INCREMENT_CHESTS_ACHIEVEMENT();
        GetComponent<Collider2D>().enabled = false;
        GameObject.FindObjectOfType<BonusManager>().DelayBonus("magnet", 2f);
        SpawnStuff();
    }
    [ContextMenu("TestSpawn")]
    void SpawnStuff()
    {
        StartCoroutine(SpawnStuffAnimation());
    }

    IEnumerator SpawnStuffAnimation()
    {
        for (int i = 0; i < CoinAmount; i++)
        {
            GameObject coin = Instantiate(CoinPrefab, transform.position, Quaternion.identity, transform.parent);

            // Each coin gets a light, weightless, rotation-locked body, and ChestCoin then damps
            // its launch speed.
            Rigidbody2D coinBody = coin.AddComponent<Rigidbody2D>();
            coinBody.mass = 0.1f;
            coinBody.gravityScale = 0;
            coinBody.freezeRotation = true;

            float angle = Random.Range(-AngleSpread, AngleSpread);
            // Straight up, rotated by up to AngleSpread degrees either way, at a speed of 3 to 5.
            Vector2 velocity = Quaternion.Euler(0, 0, angle) * new Vector2(0, Random.Range(3f, 5f));
            coinBody.velocity = velocity;
            coin.AddComponent<ChestCoin>();

            // Emission falls linearly with the coins spawned: with 50 coins, coin 25 leaves half
            // the original rate.
            fire.emissionRate = OriginalParticlesAmount - (i / CoinAmount * OriginalParticlesAmount);
            for (int j = 0; j < AmountOfFramesDelayBetweenInstantiates; j++)
                yield return new WaitForEndOfFrame();
        }
        
        // Fades every child sprite over 60 frames, lowering alpha by the frame delta each frame,
        // then destroys the chest.
        for (int i = 0; i < 60; i++)
        {
            for (int j = 0; j < renderer.Length; j++)
            {
                Color col = renderer[j].color;
                col.a -= Time.deltaTime;
                renderer[j].color = col;
            }
            yield return new WaitForEndOfFrame();
		}
        Destroy(gameObject);
    }
}
