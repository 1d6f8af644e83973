using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the blocks of a level from the LevelManager, one above the other.
/// </summary>
public class BlockManager : MonoBehaviour
{
    public static BlockManager Instance;

    public LevelManager levelManager;
    public float blockHeight;

    void Awake()
    {
        Instance = this;
    }

    public void SpawnLevel(int level)
    {
        List<Block> blocks = levelManager.GetBlocks(level);
        if (blocks == null)
            return;

        for (int i = 0; i < blocks.Count; i++)
        {
            GameObject block = Instantiate(levelManager.GetBlockPrefab(blocks[i].index), transform);
            block.transform.localPosition = Vector3.up * blockHeight * i;
        }
    }
}
