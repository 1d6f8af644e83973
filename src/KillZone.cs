using UnityEngine;

public class KillZone : MonoBehaviour
{
    public static GameObject SafePlatform;
    /// <summary>
    /// Static and shared: SpawnSafePlatform uses the position of whichever KillZone ran Start last.
    /// </summary>
    static new Transform transform;

    void Start(){
        transform=gameObject.transform;
    }

    public static void SpawnSafePlatform(){
        // The platform appears 3.92 units below that zone and is destroyed after 5 seconds.
        Destroy(Instantiate( SafePlatform, (Vector2)transform.position + new Vector2(0,-3.92f),Quaternion.identity),5);
    }
}
