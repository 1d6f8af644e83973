using UnityEngine;

/// <summary>
/// The flying blob: jumps on gestures, picks up bonuses, loses mass in water and ends the game when it runs out.
/// </summary>
public class BlobBehaviour : MonoBehaviour
{
    public float jumpPower;

    [HideInInspector] public Rigidbody2D rBody;

    private BonusManager bonusManager;
    private ParticleSystem steam;
    private bool isImmortal;

    void Awake()
    {
        rBody = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        rBody.mass = GetComponent<BlobValues>().mass;
        steam = GetComponentInChildren<ParticleSystem>();
        bonusManager = FindObjectOfType<BonusManager>();
        GestureSystem.SubscribeForGestures(OnGesture);
    }

    void OnGesture(Gesture gesture)
    {
        bonusManager.StopRocket();
        rBody.velocity = gesture.Direction.normalized * jumpPower;
        CameraControl.PlaySound(3);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        IBonusObject bonusObject = other.GetComponent<IBonusObject>();
        if (bonusObject != null)
        {
            bonusObject.Bonus();
        }
        else if (GameObjectExtensions.CompareTag(other.gameObject, "Bonus", "Coin"))
        {
            bonusManager.ActivateBonus(other.name);
            other.gameObject.SetActive(false);
        }
    }

    public void SetImmortal(bool immortal)
    {
        isImmortal = immortal;
    }

    /// <summary>
    /// Mass is the blob's fuel: the game ends when it falls to zero.
    /// </summary>
    public void AddMass(float value)
    {
        rBody.mass += value;
        if (rBody.mass <= 0)
            GameOver();
    }

    public void TouchWater(float value)
    {
        AddMass(-value);
        steam.Play();
    }

    public void StopSteam()
    {
        steam.Stop();
    }

    public void GameOver()
    {
        if (!isImmortal)
            GameManager.Instance.GameOver();
    }
}
