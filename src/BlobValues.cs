using UnityEngine;

/// <summary>
/// Shop data of one skin prefab.
/// </summary>
public class BlobValues : MonoBehaviour
{
    public enum OpenType
    {
        Ads,
        Coin,
        Money
    }

    public string blobName;
    public bool isAvilable;
    public OpenType openType;
    /// <summary>
    /// Coins to buy the skin; 1000000 + N means the reward of day N.
    /// </summary>
    public int cost;
    public float moneyCost;
    public int adsCount;
    public int CoinMultiplier;
    /// <summary>
    /// Start mass of the blob, shown as the fuel bar.
    /// </summary>
    public float mass;
}
