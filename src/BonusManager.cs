/*
 * Applies pickups to the player blob by name. Coins and mass take effect at once, while slow
 * motion, rocket, magnet and trail each run as a timed coroutine. AppendBlob must run first to
 * cache the blob, its trail and a hidden magnet field child. activeCoroutines keeps one slot per
 * BonusType, so picking up a running effect again restarts its timer instead of stacking it, and
 * each coroutine clears its own slot when it ends. StopAll resets time scale, the blob's collider
 * and immortality, and stops every tracked coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BonusManager : MonoBehaviour {

    public GameObject[] bonusList;

    /// <summary>
    /// Indexed by (int)BonusType, so its length of 4 matches the four enum members; a new BonusType
    /// needs a larger array.
    /// </summary>
    public Coroutine[] activeCoroutines = new Coroutine[4];
    public enum BonusType
    {
        Trail,
        Slowmo,
        Rocket,
        Magnet
    }

    private BlobBehaviour blob;

    public float MassAmount = 1f;
    public float SlowMoDuration = 5f;
    public float SlowMoFactor = 4f;
    public float rocketPower = 7f;
    public float RocketDuration = 3f;
    /// <summary>
    /// Seconds the rocket must fly before StopRocket is allowed to end it early.
    /// </summary>
    public float compulsoryRocketTime = 0.8f;

    public float magnetDuration = 5f;
    public float magnetPower = 1f;
    public GameObject magnetFieldPrefab;
    public GameObject CoinParticlePrefab;
    private MagnetField magnetField;

    //trail
    private TrailRenderer trail;
    /// <summary>
    /// TurnOnBonusTrail grows the trail up to this captured length, then shrinks it to zero.
    /// </summary>
    private float startTrailTime;

    /// <summary>
    /// Set false when a rocket starts and true once compulsoryRocketTime has passed; StopRocket
    /// checks it.
    /// </summary>
    private bool mayStopRocket = false;

    public float randomPitch = 0.2f;

    public void AppendBlob(GameObject spawnedBlob)
    {
        blob = spawnedBlob.GetComponent<BlobBehaviour>();
        trail = blob.GetComponentInChildren<TrailRenderer>();
        startTrailTime = spawnedBlob.GetComponent<TrailRenderer>().time;

        if (magnetFieldPrefab)
        {
            // Parented to the blob at its centre and left inactive until Magnet enables it.
            magnetField = Instantiate(magnetFieldPrefab, spawnedBlob.transform).GetComponent<MagnetField>();
            magnetField.transform.localPosition = Vector3.zero;
            magnetField.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Matching is a case-insensitive substring test. Mass and coin return early without sound 4,
    /// while one name can start several timed effects: "rocket" starts both Rocket and Magnet.
    /// </summary>
    public void ActivateBonus(string bonusName)
    {
        if (bonusName.ToLower().Contains("massbonus"))
        {
            MassBonus();
            return;
        }
        if (bonusName.ToLower().Contains("coin"))
        {
            Coin();
            return;
        }
        if (bonusName.ToLower().Contains("slowmo"))
        {
            SlowMo();
        }
        if (bonusName.ToLower().Contains("rocket"))
        {
            Rocket();
            Magnet(magnetPower);
        }
        if (bonusName.ToLower().Contains("magnet"))
        {
            Magnet(magnetPower);
        }
        CameraControl.PlaySound(4);
    }

    public void DelayBonus(string bonusName, float secondsDelay)
    {
        StartCoroutine(LaunchBonusAfterSeconds(secondsDelay, bonusName));
    }

    public void StopAll()
    {
        if (blob != null)
        {
            blob.GetComponent<CircleCollider2D>().isTrigger = false;
            blob.enabled = true;
            blob.SetImmortal(false);
           
            magnetField.gameObject.SetActive(false);
        }

        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.015f;

        for (int i = 0; i < activeCoroutines.Length; i++)
        {
            if (activeCoroutines[i] != null)
            {
                StopCoroutine(activeCoroutines[i]);
                activeCoroutines[i] = null;
            }
        }
        Debug.Log("Stop ALL");
    }

    /// <summary>
    /// Stops any coroutine already in this type's slot before starting the new one, so a repeated
    /// pickup restarts the full duration.
    /// </summary>
    void CheckCoroutine(IEnumerator enumerator, BonusType type)
    {
        if (activeCoroutines[(int)type] != null)
        {
            StopCoroutine(activeCoroutines[(int)type]);
        }
        activeCoroutines[(int)type] = StartCoroutine(enumerator);
    }
    void ClearCoroutine(BonusType type)
    {
        StopCoroutine(activeCoroutines[(int)type]);
        activeCoroutines[(int)type] = null;
    }
    #region bonus effects
    public void TurnOnTrail(float seconds)
    {
        CheckCoroutine(TurnOnBonusTrail(seconds), BonusType.Trail);
    }

    void Coin()
    {
        GameManager.Instance.AddMoney(GameManager.Instance.blob.CoinMultiplier);
        GameManager.Instance.AddPerTryCoin();
        float l_randomPitch = Random.Range(0.75f, 1.1f);
        CameraControl.PlaySound(1, l_randomPitch);
    }

    void MassBonus()
    {
        GameManager.Instance.INCREMENT_PYRO_ACHIEVEMENT();
        blob.AddMass(MassAmount);
        CameraControl.PlaySound(0);
    }

    void SlowMo()
    {
        TurnOnTrail(SlowMoDuration);
        CheckCoroutine(SlowMo(SlowMoDuration), BonusType.Slowmo);
        CameraControl.PlaySound(0, 0.5f);
    }

    void Rocket()
    {
        TurnOnTrail(RocketDuration);
        CheckCoroutine(Rocket(RocketDuration), BonusType.Rocket);
        blob.SetImmortal(true);
    }

    /// <summary>
    /// Returns false during the compulsory phase. Afterwards it returns true and, if a rocket is
    /// still running, restores the solid collider and mortality and frees the rocket slot.
    /// </summary>
    public bool StopRocket()
    {
        if (mayStopRocket)
        {
            if (activeCoroutines[(int)BonusType.Rocket] != null)
            {
                blob.GetComponent<CircleCollider2D>().isTrigger = false;
                blob.SetImmortal(false);
                ClearCoroutine(BonusType.Rocket);
            }
            return true;
        }
        return false;
           
    }


    void Magnet(float power)
    {
        magnetField.power = power;
        magnetField.gameObject.SetActive(true);
        CheckCoroutine(MagnetEffect(magnetDuration), BonusType.Magnet);
    }
    #endregion

    #region bonus coroutines
    IEnumerator MagnetEffect(float seconds)
    {
        // Real-time wait, so slow motion does not stretch the magnet duration.
        yield return new WaitForSecondsRealtime(seconds);
        if (magnetField)
        {
            magnetField.gameObject.SetActive(false);
        }
        ClearCoroutine(BonusType.Magnet);
    }
    IEnumerator SlowMo(float seconds)
    {
        // Lowers timeScale by the frame delta each frame until it drops below 1/SlowMoFactor,
        // which is 0.25 with the default of 4. fixedDeltaTime follows timeScale so physics steps
        // shrink in proportion, and the 3000 cap bounds the loop.
        for (int i = 0; i < 3000; i++)
        {
            Time.timeScale -= Time.deltaTime;
            Time.fixedDeltaTime = Time.timeScale * 0.015f;
            if (Time.timeScale < 1 / SlowMoFactor)
                break;

            yield return new WaitForEndOfFrame();
        }

        // Holds the slowed speed for real seconds, unaffected by the low timeScale.
        yield return new WaitForSecondsRealtime(seconds);

        for (int i = 0; i < 3000; i++)
        {
            Time.timeScale += Time.deltaTime;
            Time.fixedDeltaTime = Time.timeScale * 0.015f;
            if (Time.timeScale > 1f)
                break;

            yield return new WaitForEndOfFrame();
        }

        // The ramp stops just above 1, so speed and the 0.015 step are set back exactly.
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.015f;

        ClearCoroutine(BonusType.Slowmo);
    }


    IEnumerator Rocket(float seconds)
    {
        mayStopRocket = false;

        float elapsedTime = 0;
        // As a trigger, the blob passes through objects while flying.
        blob.GetComponent<CircleCollider2D>().isTrigger = true;
        blob.GetComponent<Rigidbody2D>().velocity = new Vector2(0, rocketPower);

        elapsedTime = 0;

        while (elapsedTime < seconds)
        {
            if (!mayStopRocket && elapsedTime > compulsoryRocketTime)
            {
                mayStopRocket = true;
            }

            // Velocity is set again every frame so gravity and collisions cannot slow the climb.
            blob.GetComponent<Rigidbody2D>().velocity = new Vector2(0, rocketPower);
            yield return new WaitForEndOfFrame();
            elapsedTime += Time.deltaTime;
        }
        // With the defaults of 3 s and 0.8 s, mayStopRocket is true by now, so StopRocket ends the
        // effect.
        StopRocket();
    }


    IEnumerator TurnOnBonusTrail(float seconds)
    {
        if (blob != null)
        {
            // increase or decrease trail duration according to current trail duration
            if (trail.time < startTrailTime)
                trail.time = 0;
            trail.enabled = true;
            // If the trail was shorter than startTrailTime it starts from zero, otherwise it keeps
            // its length. It then grows by the frame delta until it passes startTrailTime.
            for (int i = 0; i < 3000; i++)
            {
                trail.time += Time.deltaTime;
                if (trail.time > startTrailTime)
                    break;

                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSecondsRealtime(seconds);

            for (int i = 0; i < 3000; i++)
            {
                trail.time -= Time.deltaTime;
                if (trail.time <= 0)
                    break;

                yield return new WaitForEndOfFrame();
            }
            Debug.Log("Trail End");
            trail.enabled = false;
        }
        // Runs even when no blob is attached, so the slot is always freed.
        ClearCoroutine(BonusType.Trail);
    }

    IEnumerator LaunchBonusAfterSeconds(float seconds, string bonusName)
    {
        // Scaled wait, so slow motion lengthens this delay, unlike the real-time waits above.
        yield return new WaitForSeconds(seconds);
        ActivateBonus(bonusName);
    }
    #endregion
}
