/*
 * Most tests change the kit, the level or what the player owns, call Launch, and check that the
 * values and the rebuilt objects come back. The rest check three things: how out-of-range kits and
 * levels are handled, the indexes the block registry gives, and a save file the test writes itself
 * under another assembly's name.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Environment kits, levels, and the save that a restart reads back.
/// </summary>
public class ProgressTests : SceneTest
{
    [Fact]
    public void KitSelectionChangesBackgroundWeatherAndNameAndIsSaved()
    {
        GameObject rain = Find("Rain(Clone)");
        Find<EnvironmentManager>().SelectEnvironmentKit(1);
        Engine.Frame();

        // The old Rain is checked through == null because the variable keeps its reference after
        // destruction. The new Snow is parented to the camera, and both the background sprite and
        // the name text switch to the Sky kit.
        Assert.True(rain == null);
        Assert.Equal(Camera.main.transform, Find("Snow(Clone)").transform.parent);
        Assert.Equal("Sky sky", Find("Background").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("Sky", Find("EnvironmentName").GetComponent<Text>().text);

        Touch("Finish");
        Launch();
        Assert.Equal("Sky", EnvironmentManager.currentEnvironment.kitName);
        // After Launch the level is rebuilt from the saved kit, with six Sky platforms.
        Assert.Equal(6, Count("SkyPlatform(Clone)"));
    }

    [Fact]
    public void OutOfRangeKitFallsBackToTheFirstAndOutOfRangeLevelBuildsNothing()
    {
        // Kit 7 is out of range, so the Stone kit and id 0 are used. SpawnLevel(2) is out of range
        // too and adds no objects.
        Find<EnvironmentManager>().SelectEnvironmentKit(7);
        Assert.Equal("Stone", EnvironmentManager.currentEnvironment.kitName);
        Assert.Equal(0, Game.selectedEnvironmentId);

        int objects = Engine.Objects.Count;
        BlockManager.Instance.SpawnLevel(2);
        Assert.Equal(objects, Engine.Objects.Count);
    }

    [Fact]
    public void LevelIsBuiltFromItsBlocksOneAboveTheOther()
    {
        // Blocks stack 10 apart in local y, all under the BlockManager.
        Assert.Equal(0, Find("PlatformsBlock(Clone)").transform.localPosition.y);
        Assert.Equal(10, Find("BonusBlock(Clone)").transform.localPosition.y);
        Assert.Equal(20, Find("GoalBlock(Clone)").transform.localPosition.y);
        Assert.Equal(BlockManager.Instance.transform, Find("GoalBlock(Clone)").transform.parent);
    }

    [Fact]
    public void LastLevelIsReplayedForNothingAndTheRegistryListsEachAdaptiveBlockOnce()
    {
        Touch("Finish");
        Launch();
        Touch("Finish");
        Launch();
        Touch("Finish");
        // Three finishes pay 500 each, 1500 in all, yet CurrentLevel stays at 1, so the last level
        // is played again.
        Assert.Equal(1500, Game.Coins);
        Assert.Equal(1, Game.CurrentLevel);

        LevelManager levels = BlockManager.Instance.levelManager;

        // Adding a block already listed gives back its index 1 without a second entry.
        // GetBlockIndex gives -1 for null and for an object without AdaptiveBlock. It appends a
        // new adaptive block, which takes index 3 and brings the count to 4.
        Assert.Equal(1, levels.AddBlockInList(levels.AllBlocks[1]));
        Assert.Equal(-1, levels.GetBlockIndex(new GameObject("plain")));
        Assert.Equal(-1, levels.GetBlockIndex(null));
        var block = new GameObject("new block");
        block.AddComponent<AdaptiveBlock>();
        Assert.Equal(3, levels.GetBlockIndex(block));
        Assert.Equal(4, levels.AllBlocks.Count);
    }

    [Fact]
    public void RestartKeepsCoinsSkinsLevelAndChests()
    {
        Touch("Chest");
        Touch("Finish");
        Launch();
        Assert.Equal(1, Game.ChestsFound);
        Assert.Equal(1, Game.CurrentLevel);
        // On level 1 the platforms block sits at local y 10, against 0 on level 0.
        Assert.Equal(10, Find("PlatformsBlock(Clone)").transform.localPosition.y);

        BlobManager.Instance.MakeAvilable(5, true);
        BlobManager.Instance.ActivateBlob(5);
        Engine.Frames(2);
        Touch("Coin");
        Launch();
        // The 503 is 500 from the finish plus 3 for the coin with skin 5. The coins, the skin's
        // availability and the chosen skin all survive Launch.
        Assert.Equal(503, Game.Coins);
        Assert.True(BlobManager.Instance.Blobs[5].GetComponent<BlobValues>().isAvilable);
        Assert.Equal("Blob 5(Clone)", Game.blob.name);
    }

    /// <summary>
    /// Names an assembly of another name and version, as an older build of the game would have.
    /// </summary>
    class OtherVersion : SerializationBinder
    {
        /// <summary>
        /// Writes the other assembly name for GameData only. A null assembly or type name keeps the
        /// formatter's own, so the type name and all other types are written as usual.
        /// </summary>
        public override void BindToName(Type type, out string assemblyName, out string typeName)
        {
            assemblyName = type == typeof(GameData) ? "Assembly-CSharp-Old, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null" : null;
            typeName = null;
        }

        /// <summary>
        /// Not used when writing. Returning null leaves type lookup to the formatter.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName) => null;
    }

    [Fact]
    public void SaveOfAnotherVersionIsReadBackAndYesterdaysDailyAdIsForgotten()
    {
        // Login month and day are set to yesterday's, so the saved DailyAdWatched flag belongs to
        // a past day and must read as not watched.
        DateTime yesterday = DateTime.Now.AddDays(-1);
        var data = new GameData
        {
            Coins = 777, OpenedSkins = new bool[36], AdsSkinsWatched = new int[36], CurrentLevel = 1,
            lastChestYear = 2025, lastChestMonth = 5, lastChestDay = 4, lastLoginMonth = yesterday.Month,
            lastLoginDay = yesterday.Day, DailyAdWatched = true, totalPlayTimeHours = 30,
            TWITTER = true, YOUTUBE = true, FACEBOOK = true
        };
        using (FileStream file = File.Create(Path.Combine(Application.persistentDataPath, "gamedata.dat")))
            new BinaryFormatter { Binder = new OtherVersion() }.Serialize(file, data);
        Launch();

        Assert.Equal(777, Game.Coins);
        Assert.Equal(1, Game.CurrentLevel);
        // The saved chest year, month and day fields combine into lastChestOpenTime.
        Assert.Equal(new DateTime(2025, 5, 4), Game.lastChestOpenTime);
        Assert.True(Game.totalPlayTime > TimeSpan.FromHours(30));
        Assert.False(Game.isDailyAdWatched());

        // A finish and a second Launch must keep the social flags and the play time that came from
        // the old save.
        Touch("Finish");
        Launch();
        Assert.True(Game.TWITTER && Game.YOUTUBE && Game.FACEBOOK);
        Assert.True(Game.totalPlayTime > TimeSpan.FromHours(30));
    }
}
