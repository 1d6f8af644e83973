/*
 * Holds the skin prefabs and switches the blob between them. On wake it sizes the saved skin
 * arrays and opens the saved skins. On Start, and whenever asked, it spawns the chosen skin and
 * points GameManager, BonusManager and the camera at it.
 */
using UnityEngine;

/// <summary>
/// Holds the skin prefabs in the shop's order and spawns the selected one.
/// </summary>
public class BlobManager : MonoBehaviour
{
    public static BlobManager Instance;

    public GameObject[] Blobs;

    private GameObject spawnedBlob;

    void Awake()
    {
        // Array.Resize on a null array makes a new one, so a new game gets 36 false entries.
        Instance = this;
        System.Array.Resize(ref GameManager.Instance.OpenedSkins, Blobs.Length);
        System.Array.Resize(ref GameManager.Instance.AdsSkinsWatched, Blobs.Length);

        for (int i = 0; i < Blobs.Length; i++)
        {
            if (GameManager.Instance.OpenedSkins[i])
                Blobs[i].GetComponent<BlobValues>().isAvilable = true;
        }
    }

    void Start()
    {
        // Spawns the skin saved as selected.
        ActivateBlob(GameManager.Instance.SelectedSkinId);
    }

    public void ActivateBlob(int id)
    {
        GameManager.Instance.SelectedSkinId = id;
        if (spawnedBlob != null)
            Destroy(spawnedBlob);
        // Handlers of the old blob are dropped; the new blob subscribes again in its own Start.
        GestureSystem.ClearGestureEventHandlers();

        // Spawned at this manager's position, not rotated.
        spawnedBlob = Instantiate(Blobs[id], transform.position, Quaternion.identity);
        GameManager.Instance.blob = spawnedBlob.GetComponent<BlobValues>();
        FindObjectOfType<BonusManager>().AppendBlob(spawnedBlob);
        CameraControl.target = spawnedBlob.transform;
    }

    public void MakeAvilable(int id, bool isAvilable)
    {
        Blobs[id].GetComponent<BlobValues>().isAvilable = isAvilable;
        // Every change is saved at once.
        GameManager.Instance.OpenedSkins[id] = isAvilable;
        GameManager.Instance.SaveGame();
    }

    /// <summary>
    /// Counts one more ad watched for the skin and returns how many are still needed.
    /// </summary>
    public int ShowAds(int id)
    {
        GameManager.Instance.AdsSkinsWatched[id]++;
        // For id 7, with adsCount 2, the first call returns 1 and the second 0.
        return Blobs[id].GetComponent<BlobValues>().adsCount - GameManager.Instance.AdsSkinsWatched[id];
    }

    public void UnlockBundleSkins(int[] ids)
    {
        SkinManager skinManager = FindObjectOfType<SkinManager>();
        foreach (int id in ids)
        {
            MakeAvilable(id, true);
            // Repaints only when a shop exists.
            if (skinManager != null)
                skinManager.RepaintButton(id);
        }
    }
}
