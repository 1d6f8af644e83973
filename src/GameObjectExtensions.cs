/*
 * Adds a CompareTag overload that is true when the object's tag equals any given tag.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static bool CompareTag(this GameObject GO, params string[] tags)
    {
        for(int i = 0; i < tags.Length; i++)
        {
            if (GO.tag == tags[i])
                return true;
        }
        return false;
    }
}
