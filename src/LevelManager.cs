/*
 * Asset holding a catalogue of block prefabs and the level list. Levels store blocks as indexes
 * into AllBlocks plus fuel amounts. GetBlockIndex and AddBlockInList turn a prefab into an index,
 * and GetBlockPrefab turns it back. GetReward pays a level's reward unless it equals the given
 * last level.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu]
public class LevelManager : ScriptableObject
{
    public List<GameObject> AllBlocks;
    public List<Level> Levels;

    public List<Block> GetBlocks(int levelNumber)
    {
        // Returns null past the end, so callers must check.
        if(levelNumber < Levels.Count)
        {
            return Levels[levelNumber].blocks;
        }
        else
        {
            Debug.Log("Level number is out of range. Level count: " + Levels.Count);
            return null;
        }
    }
    public int GetReward(int levelNumber, int lastLevel)
    {
        // GetReward(3, 3) is 0, while GetReward(2, 3) is Levels[2].Reward.
        if(lastLevel == levelNumber)
        {
            return 0;
        }
        else
        {
            return Levels[levelNumber].Reward;
        }
    }
    /// <summary>
    /// Appends only if absent and returns the index either way, or -1 without AdaptiveBlock.
    /// </summary>
    public int AddBlockInList(GameObject block)
    {
        if(block.GetComponent<AdaptiveBlock>() == null)
        {
            Debug.LogError("This Game object is not have AdaptiveBlock component");
        }
        else
        {
            if (AllBlocks.Contains(block))
            {
                Debug.LogWarning("This block already exist in Block List. Index = " + AllBlocks.IndexOf(block));
            }
            else
            {
                AllBlocks.Add(block);
            }
                
            return AllBlocks.IndexOf(block);
        }
        return -1;
    }
    /// <summary>
    /// Unknown blocks are registered on lookup; null or non-AdaptiveBlock objects give -1.
    /// </summary>
    public int GetBlockIndex(GameObject block)
    {
        if(block == null || block.GetComponent<AdaptiveBlock>() == null)
        {
            Debug.LogError("This Game object is not have AdaptiveBlock component");
        }
        else
        {
            if (AllBlocks.Contains(block))
            {
                return AllBlocks.IndexOf(block);
            }
            else
            {
                return AddBlockInList(block);
            }
        }
        return -1;
    }
    public GameObject GetBlockPrefab(int index)
    {
        return AllBlocks[index];
    }
}
[System.Serializable]
public class Level
{
    public string Name;
    public List<Block> blocks = new List<Block>();
    public int Reward;
}
[System.Serializable]
public class Block
{
    public int index;
    public int fuelAmount;
}
