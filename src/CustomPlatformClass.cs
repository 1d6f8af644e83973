/*
 * Editor-created asset with shared platform settings: physics materials for ice, sticky and bouncy
 * surfaces, highlight look, falling mask sprite and platform variant prefabs.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlatformProperties", menuName = "Custom/PlatformProperties", order = 1)]
public class CustomPlatformClass : ScriptableObject
{

    public PhysicsMaterial2D iceMaterial;
    public PhysicsMaterial2D stickMaterial;
    public PhysicsMaterial2D bounceMaterial;

    public Sprite hightlightSprite;
    public Color hightlightColor = Color.red;
    public float hightlightOffset;

    public Sprite fallingMaskSprite;

    public GameObject jumpPrefab;
    public GameObject icePrefab;
    public GameObject stickPrefab;
    public GameObject regeneratePrefab;
}
