using UnityEngine;

/// <summary>
/// Follows the target vertically within an offset band, stretches the background as it moves, and
/// serves as the static sound player.
/// </summary>
public class CameraControl : MonoBehaviour {

    private SpriteRenderer BackgroundRenderer;

    public static Transform target;                     //Reference to the transform of the game object your camera should follow
    /// <summary>
    /// Hides Component.transform; set in Awake so static code can move the camera.
    /// </summary>
    public static Transform transform;                  //Reference to the transform of the camera
    public float UpperOffset = 1.9f;                    //Offset of the camera above the follow object
    public float LowerOffset = -5f;                    //Offset of the camera below the follow object

    //sounds
    public static AudioClip[] SFX;                             //Place here your custom sounds. Pitch is 1.
    public AudioClip[] clips;                          //Use it to drag&drop audio clips into the inspector

    public static int currentPlayingNumber;            //audio clip that is playing at the moment
    public static AudioSource soundSource;             //source of sound (component)
    public static float DefaultSoundVolume;

    private float initialBgHeight;

    void Awake() 
    {
        BackgroundRenderer = GetComponentInChildren<SpriteRenderer>();
        // Nothing is followed until a target is assigned, and FixedUpdate skips while it is null.
        target = null;

        transform = GetComponent<Transform>();
        SFX = clips;
        soundSource = GetComponent<AudioSource>();
        DefaultSoundVolume = soundSource.volume;
        initialBgHeight = BackgroundRenderer.size.y;
    }
    void FixedUpdate()
    {
        if(target)
            CameraParallax();
    }

    void CameraParallax()
    {
        // Target moved above the band: the camera closes 12.5% of the gap per physics step.
        if (transform.position.y < target.position.y + UpperOffset)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, target.position.y + UpperOffset, transform.position.z), 0.125f);
            float changed = target.position.y-transform.position.y + UpperOffset;
            Vector2 newSize = BackgroundRenderer.size;
            newSize.y = Mathf.Lerp(newSize.y, newSize.y + changed, 0.125f);
            // Background height wraps back to its initial value once it grows more than 6 units
            // past it.
            if (newSize.y > (initialBgHeight + 6f))
            {
                newSize = new Vector2(newSize.x, initialBgHeight);
            }
            BackgroundRenderer.size = newSize;
            
        }
        else if (transform.position.y > target.position.y + LowerOffset)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, target.position.y + LowerOffset, transform.position.z), 0.125f);
            float changed = target.position.y - transform.position.y + LowerOffset;
            Vector2 newSize = BackgroundRenderer.size;
            newSize.y = Mathf.Lerp(newSize.y, newSize.y + changed, 0.125f);
            // Going down, the height wraps the other way, jumping to initial + 6 when it falls
            // below the initial height.
            if ((newSize.y) < initialBgHeight)
            {
                newSize = new Vector2(newSize.x, initialBgHeight + 6f);
            }
            BackgroundRenderer.size = newSize;
        }       

    }

    /// <summary>
    /// Sound 3 is not restarted while it is already playing. The other sounds can overlap as
    /// one-shots.
    /// </summary>
    public static void PlaySound(int soundNumber, float pitch = 1)
    {
        // Requires Awake to have run first, since SFX and soundSource are set there.
        if (soundNumber == 3 && currentPlayingNumber == 3 && soundSource.isPlaying)
            return;

        currentPlayingNumber = soundNumber;
        soundSource.pitch = pitch;
        soundSource.PlayOneShot(SFX[soundNumber]);
    }

    public void SetBackground(Sprite newSprite)
    {
        BackgroundRenderer.sprite = newSprite;
    }
}
