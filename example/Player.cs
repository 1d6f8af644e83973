// The player's and the physics' actions, as the host plays them on the scene: find an object, swipe, steer the
// blob onto an object, tap a button. The start and the tests both use them.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// The index-th active object of that name, from 0, in the order they were made; null, said, when there is none.
    /// </summary>
    public static GameObject Find(string name, int index = 0)
    {
        GameObject found = Engine.Objects.Where(o => o.name == name && o.activeInHierarchy).ElementAtOrDefault(index);
        if (found == null)
            Console.WriteLine($"no active {name} number {index}");
        return found;
    }

    /// <summary>
    /// Press, hold a few frames, release: the finger moves from the first point to the second.
    /// </summary>
    public static void Swipe(float x1, float y1, float x2, float y2)
    {
        Input.mousePosition = new Vector3(x1, y1);
        Input.touching = true;
        Engine.Frames(4);
        Input.mousePosition = new Vector3(x2, y2);
        Input.touching = false;
        Engine.Frame();
    }

    /// <summary>
    /// Steers the blob onto the object, keeping its velocity, until a physics step has run.
    /// </summary>
    public static void Touch(GameObject target)
    {
        Transform blob = GameManager.Instance.blob.transform;
        float stepTime = Time.fixedTime;
        while (Time.fixedTime == stepTime)
        {
            blob.position = target.transform.position;
            Engine.Frame();
        }
    }

    /// <summary>
    /// Taps the button, then one frame.
    /// </summary>
    public static void Click(GameObject button)
    {
        button.GetComponent<Button>().onClick.Invoke();
        Engine.Frame();
    }
}
