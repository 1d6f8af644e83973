/*
 * Eases timeScale below 1/SlowMoFactor, holds it for a real-time duration, eases back above 1,
 * resets to normal speed and destroys its own object. fixedDeltaTime is scaled along with
 * timeScale from a 0.02 base.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlowMoBonus : MonoBehaviour {
    /// <summary>
    /// With the default of 4, the ramp stops under 0.25; 1f keeps the division in floating point.
    /// </summary>
    public int SlowMoFactor { get; private set; } = 4;
    
    public void Bonus(BlobBehaviour blob)
    {

    }

    IEnumerator SlowMo(float seconds)
    {
        for (int i = 0; i < 3000; i++)
        {
            Time.timeScale -= Time.deltaTime;
            Time.fixedDeltaTime = Time.timeScale * 0.02f;
            if (Time.timeScale < 1f / SlowMoFactor)
                break;

            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSecondsRealtime(seconds);

        for (int i = 0; i < 3000; i++)
        {
            Time.timeScale += Time.deltaTime;
            Time.fixedDeltaTime = Time.timeScale * 0.02f;
            if (Time.timeScale > 1f)
                break;

            yield return new WaitForEndOfFrame();
        }

        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;

        Destroy(gameObject);
    }
}
