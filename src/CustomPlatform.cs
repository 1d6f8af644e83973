/*
 * Gives a platform one of several behaviours picked by its PlatformType: swinging back and forth,
 * dropping after the blob lands, slowing the blob with drag, adding mass to it, or only showing an
 * ice or bounce decoration. SetPlatformBehaviour copies settings from another CustomPlatform,
 * records the start position, finds the solid collider and spawns child sprites, so it has to run
 * before Update or the trigger callbacks use those fields. The trigger enter and exit handlers
 * cache the blob and switch the per-type effects on or off. Update then runs the continuous effect
 * only while enableUpdate is set.
 */
using System.Linq;
using UnityEngine;

[RequireComponent (typeof (BoxCollider2D))]
public class CustomPlatform : MonoBehaviour
{
    public Vector2 positionOffset = Vector2.one;
    public float speed = 1f;
    public CustomPlatformClass customPlatformProps;

    public PlatformType platformType;
    public float delay;

    /// <summary>
    /// Centre of the movement, set in SetPlatformBehaviour; until then it stays zero, and
    /// OnDrawGizmos uses that to fall back to the current transform.
    /// </summary>
    private Vector2 originalPosition;
    
    /// <summary>
    /// Gates Update: moving sets it during setup, falling sets it on first contact and never clears
    /// it, and regenerateHp turns it on at enter and off at exit.
    /// </summary>
    private bool enableUpdate;
    private BlobBehaviour blob;
    private Collider2D collider;
    private SpriteRenderer objectSprite;

    void Update ()
    {
        if (enableUpdate)
        {
            switch (platformType)
            {
                case PlatformType.falling:
                    Falling ();
                    break;

                case PlatformType.moving:
                    Move (positionOffset);
                    break;

                case PlatformType.regenerateHp:
                    RegenerateHP ();
                    break;

                default:
                    break;
            }
        }
    }

    void OnTriggerEnter2D (Collider2D other)
    {
        if (other.CompareTag("Blob"))
        {
            // Cached so that Update's RegenerateHP and MakeSticky can reach the blob after the
            // trigger call returns.
            blob = other.GetComponent<BlobBehaviour> ();

            switch (platformType)
            {
                case PlatformType.falling:
                    enableUpdate = true;
                    break;

                case PlatformType.moving:
                    // Parenting makes the blob ride along as Move rewrites the platform position
                    // each frame; OnTriggerExit2D removes the parent again.
                    blob.transform.SetParent (transform);
                    break;

                case PlatformType.stick:
                    MakeSticky ();
                    break;

                case PlatformType.regenerateHp:
                    enableUpdate = true;
                    break;

                default:
                    break;
            }
        }
    }
    void OnTriggerExit2D (Collider2D other)
    {
        if (other.CompareTag("Blob"))
        {
            blob = other.GetComponent<BlobBehaviour> ();
            
            switch (platformType)
            {
                case PlatformType.moving:
                    blob.transform.SetParent (null);
                    break;

                case PlatformType.stick:
                    // Puts back the drag that MakeSticky raised to 50; the velocity it zeroed is
                    // not restored.
                    blob.rBody.drag = 0;
                    break;

                case PlatformType.regenerateHp:
                    enableUpdate = false;
                    break;

                default:
                    break;
            }
        }
    }

    public void SetPlatformBehaviour (CustomPlatform customPlatform)
    {
        objectSprite = GetComponent<SpriteRenderer> ();
        this.customPlatformProps = customPlatform.customPlatformProps;

        this.positionOffset = customPlatform.positionOffset;
        this.platformType = customPlatform.platformType;
        this.speed = customPlatform.speed;
        this.delay = customPlatform.delay;
        originalPosition = transform.position;

        // Takes the first non-trigger collider, which is the solid one that gets the stick
        // material, while trigger colliders detect the blob; if there is no non-trigger collider,
        // indexing the empty array throws.
        collider = GetComponents<Collider2D>().
            Where(collider => !collider.isTrigger).ToArray()[0];

        #region Setting platforms properties
        switch (this.platformType)
        {
            case PlatformType.moving:
                enableUpdate = true;
                break;

            case PlatformType.ice:
                SpawnCustomSprite(customPlatformProps.icePrefab, new Vector2(1.05f, 1.5f));
                break;

            case PlatformType.stick:

                collider.sharedMaterial = customPlatformProps.stickMaterial;
                SpawnCustomSprite(customPlatformProps.stickPrefab, Vector2.one);
                break;

            case PlatformType.bounce:
                SpawnCustomSprite(customPlatformProps.jumpPrefab, new Vector2(0.75f, 1f));
                break;

            case PlatformType.falling:
                SpawnHightlight(customPlatformProps.hightlightSprite, customPlatformProps.hightlightColor, true, false);
                AddSpriteMask(customPlatformProps.fallingMaskSprite);
                // Negated so the clamp in Falling stays at 0 until delay seconds of contact have
                // passed; with delay 0.5 it starts at -0.5, motion begins after 0.5 s and reaches
                // full speed after 1.5 s.
                delay = -delay;
                break;

            case PlatformType.regenerateHp:
                SpawnCustomSprite(customPlatformProps.regeneratePrefab, Vector2.one);
                break;
        }
        #endregion
    }

    #region Platform types methods
    void Move (Vector2 positionOffset)
    {
        // Oscillates between originalPosition plus and minus positionOffset; speed sets the
        // angular frequency and delay shifts the phase, so with speed 1 one full swing takes about
        // 6.28 s.
        transform.position = originalPosition + positionOffset * Mathf.Sin(Time.time * speed + delay);
    }

    void Falling ()
    {
        delay += Time.deltaTime;
        // Falls at speed × 5 units per second, scaled by the 0–1 ramp in delay, with no lower
        // limit on the drop.
        transform.position += Vector3.down * speed * 5 * Time.deltaTime * Mathf.Clamp(delay,0,1);
    }

    void MakeSticky()
    {
        // Velocity is zeroed first so the landing momentum is gone before the high drag takes
        // hold.
        blob.rBody.velocity = Vector2.zero;
        blob.rBody.drag = 50;
    }

    void RegenerateHP()
    {
        // Adds 0.01 × speed mass every frame the blob stays on, not scaled by deltaTime; speed 2
        // at 60 frames a second gives 1.2 per second.
        blob.AddMass(.01f * speed);
    }
    #endregion

    #region Spawning custom objects methods
    /// <summary>
    /// Adds a child sprite one sorting step above or below the platform; falling platforms place it
    /// behind and stretch it, in sliced mode, to the platform's size.
    /// </summary>
    void SpawnHightlight (Sprite sprite, Color color, bool tiled = true, bool isOver = true)
    {
        GameObject additionalSprite = new GameObject("Additional Sprite");
        additionalSprite.transform.SetParent(transform);
        additionalSprite.transform.localPosition = Vector3.zero;
        additionalSprite.transform.localRotation = Quaternion.identity;

        SpriteRenderer customObjectSprite = additionalSprite.AddComponent<SpriteRenderer>();
        customObjectSprite.sprite = sprite;
        customObjectSprite.color = color;

        customObjectSprite.sortingLayerID = objectSprite.sortingLayerID;

        if (isOver)
            customObjectSprite.sortingOrder = objectSprite.sortingOrder + 1;
        else
            customObjectSprite.sortingOrder = objectSprite.sortingOrder - 1;

        // The upward offset is applied only to objects tagged platform, compared
        // case-insensitively.
        if (tag.ToLower() == "platform")
        {
            additionalSprite.transform.Translate(Vector3.up * customPlatformProps.hightlightOffset);
        }

        if (tiled)
        {
            customObjectSprite.drawMode = SpriteDrawMode.Sliced;
            customObjectSprite.size = objectSprite.size;
        }
    }

    void AddSpriteMask(Sprite maskSprite)
    {
        // Hides the platform's own sprite where the mask sprite covers it.
        objectSprite.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
        SpriteMask sm = gameObject.AddComponent<SpriteMask>();
        sm.sprite = maskSprite;
    }

    /// <summary>
    /// A tiled prefab is widened only in x and keeps its own height, while a sliced prefab is
    /// scaled in both axes; a 4×1 platform with ice's (1.05, 1.5) sliced gives 4.2×1.5.
    /// </summary>
    void SpawnCustomSprite(GameObject customObject, Vector2 scaleFactor)
    {
        GameObject customObjectInstance = Instantiate(customObject, transform);
        customObjectInstance.transform.localPosition = Vector3.zero;

        SpriteRenderer customObjectSprite = customObjectInstance.GetComponent<SpriteRenderer>();
        if (customObjectSprite.drawMode == SpriteDrawMode.Tiled)
        {
            customObjectSprite.size = new Vector2(objectSprite.size.x * scaleFactor.x, customObjectSprite.size.y);
        }
        else if (customObjectSprite.drawMode == SpriteDrawMode.Sliced)
        {
            customObjectSprite.size = Vector2.Scale(objectSprite.size, scaleFactor);
        }
    }
    #endregion

    void OnDrawGizmos()
    {
        // Draws the movement range in the editor, with end ticks that are positionOffset rotated
        // by -90° and cut to a fifth of its length.
        if (platformType == PlatformType.moving)
        {
            Vector2 size = GetComponent<SpriteRenderer>().size;
            Gizmos.color = Color.green;
            if (originalPosition == Vector2.zero)
            {
                Gizmos.DrawLine(transform.position, (Vector2)transform.position + positionOffset);
                Gizmos.DrawLine(transform.position, (Vector2)transform.position - positionOffset);

                Gizmos.DrawRay((Vector2)transform.position + positionOffset, Quaternion.Euler(0,0,-90) * positionOffset / 5);
                Gizmos.DrawRay((Vector2)transform.position - positionOffset, Quaternion.Euler(0,0,-90) * positionOffset / 5);
            }
            else
            {
                Gizmos.DrawLine(originalPosition, originalPosition + positionOffset);
                Gizmos.DrawLine(originalPosition, originalPosition - positionOffset);

                Gizmos.DrawRay(originalPosition + positionOffset, Quaternion.Euler(0, 0, -90) * positionOffset / 5);
                Gizmos.DrawRay(originalPosition - positionOffset, Quaternion.Euler(0, 0, -90) * positionOffset / 5);
            }
        }
    }
}
