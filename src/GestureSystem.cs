/*
 * Turns a press, hold and release of the primary mouse button into a Gesture and broadcasts it
 * through a static event. Update stores the start position on press, adds frame time while held,
 * and on release builds the gesture from the end position and elapsed time. Because the event is
 * static, subscribers outlive any one instance until ClearGestureEventHandlers removes them.
 */
using UnityEngine;
public delegate void GestureEvent (Gesture gest);
/// <summary>
/// Direction is release minus press position in screen pixels, and Length is its magnitude; a press
/// at (100,200) released at (400,600) gives Direction (300,400) and Length 500.
/// </summary>
public class Gesture {
    public float TouchTime;
    public Vector2 Direction;
    public Vector2 TouchesPosition;
    public float Length;
    public Gesture (Vector2 dir, Vector2 touchPos, float length, float tTime) {
        this.Length = length;
        this.Direction = dir;
        this.TouchesPosition = touchPos;
        this.TouchTime = tTime;
    }
}
public class GestureSystem : MonoBehaviour {
    public enum GestureType { Swipe, Shrink, Expand }
    public static event GestureEvent lastRecognizedGesture;
    private Vector2 currentGestureStarting;
    private Vector2 currentGestureEnding;
    private float currentTouchTime;
    public static void ClearGestureEventHandlers () {
        if (GestureSystem.lastRecognizedGesture != null) {
            var evtList = GestureSystem.lastRecognizedGesture.GetInvocationList ();
            for (int i = 0; i < evtList.Length; i++) {
                // remove handlers already subscribed to this event
                Debug.Log ("Cleared gesture event from " + evtList[i].Method.Name);
                // The loop runs over a snapshot of the invocation list, so removing entries does
                // not change what it iterates.
                GestureSystem.lastRecognizedGesture -= (GestureEvent) evtList[i];
            }
        }

    }

    public static void SubscribeForGestures (GestureEvent gest) {
        // Subscribe to par of gestures
        GestureSystem.lastRecognizedGesture += gest;
        Debug.Log ("Subscribed " + gest.Method.Name + " to gesture handling");
    }
    // Update is called once per frame
    void Update () {
        // Gesture
        if (Input.GetMouseButtonDown (0)) {
            this.currentGestureStarting = Input.mousePosition;
            this.currentTouchTime = 0f;
        } else if (Input.GetMouseButton (0)) {
            // The press frame and the release frame add no time, so TouchTime covers only the
            // frames in between.
            this.currentTouchTime += Time.deltaTime;
        } else if (Input.GetMouseButtonUp (0)) {
            this.currentGestureEnding = Input.mousePosition;
            Vector2 dir = this.currentGestureEnding - this.currentGestureStarting;
            Gesture gest = new Gesture (dir, this.currentGestureEnding, dir.magnitude, this.currentTouchTime);
            Debug.Log ("Made a gesture " + gest);
            if (GestureSystem.lastRecognizedGesture != null) {
                Debug.Log ("Firing gesture event");
                GestureSystem.lastRecognizedGesture (gest);
            }
        }
    }
}
