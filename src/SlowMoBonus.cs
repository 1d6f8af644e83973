using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlowMoBonus : MonoBehaviour {
    public int SlowMoFactor { get; private set; }
    
    public void Bonus(BlobBehaviour blob)
    {

    }

    /// <summary>
    /// Same ease-down, hold, ease-up pattern as BonusManager's slow motion but with a 0.02 base
    /// step. It destroys this object when it finishes.
    /// </summary>
    IEnumerator SlowMo(float seconds)
    {
        for (int i = 0; i < 3000; i++)
        {
            Time.timeScale -= Time.deltaTime;
            Time.fixedDeltaTime = Time.timeScale * 0.02f;
            // SlowMoFactor is an int, so 1 / SlowMoFactor is integer division and is 0 for any
            // factor above 1.
            if (Time.timeScale < 1 / SlowMoFactor)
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
