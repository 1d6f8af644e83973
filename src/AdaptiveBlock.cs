using UnityEngine;

/// <summary>
/// On every level block: swaps the block's template platforms and walls for the current environment kit's.
/// </summary>
public class AdaptiveBlock : MonoBehaviour
{
    void Start()
    {
        EnvironmentKit kit = EnvironmentManager.currentEnvironment;

        foreach (CustomPlatform template in GetComponentsInChildren<CustomPlatform>())
        {
            Replace(template.gameObject, kit.platform).GetComponent<CustomPlatform>().SetPlatformBehaviour(template);
        }

        foreach (Transform child in GetComponentsInChildren<Transform>())
        {
            if (child.CompareTag("Wall"))
                Replace(child.gameObject, kit.wall);
        }
    }

    /// <summary>
    /// Puts an instance of the prefab at the template's place and sprite size, and destroys the template.
    /// </summary>
    GameObject Replace(GameObject template, GameObject prefab)
    {
        GameObject instance = Instantiate(prefab, template.transform.position, template.transform.rotation, template.transform.parent);
        instance.GetComponent<SpriteRenderer>().size = template.GetComponent<SpriteRenderer>().size;
        Destroy(template);
        return instance;
    }
}
