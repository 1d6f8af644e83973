/*
 * Keeps the player's progress and the course of each run. On wake it loads the save before other
 * components wake, and on Start it chooses the environment and then spawns the current level.
 * Money, level completion and game over each save right away through BinaryFormatter to one file.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Player progress and the course of a run: money, achievements, level, target height, game over, save and load.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and read by other components during their own Awake and Start.
    /// </summary>
    public static GameManager Instance;

    public MainInterfaceManager interfaceReference;
    public GameObject safePlatform;
    public float targetHeight;
    public float targetStep;

    /// <summary>
    /// Values of the spawned blob.
    /// </summary>
    public BlobValues blob;

    /// <summary>
    /// Restored from GameData in LoadGame.
    /// </summary>
    public int Coins;
    public float HighScore;
    public bool[] OpenedSkins;
    public int SelectedSkinId;
    public int[] AdsSkinsWatched;
    public DateTime lastChestOpenTime;
    public int selectedEnvironmentId;
    public bool DailyAdWatched;
    public int FlamesCollected;
    public int DrakesCollected;
    public int ChestsFound;
    public TimeSpan totalPlayTime;
    public bool PYRO1;
    public bool PYRO2;
    public bool PYRO3;
    public bool PYRO4;
    public bool DRAKE1;
    public bool DRAKE2;
    public bool DRAKE3;
    public bool DRAKE4;
    public bool CHEST1;
    public bool CHEST2;
    public bool CHEST3;
    public bool METERS1;
    public bool METERS2;
    public bool METERS3;
    public bool METERS4;
    public bool GAME20;
    public bool SHARE;
    public bool TWITTER;
    public bool YOUTUBE;
    public bool FACEBOOK;
    public int GameSessions;
    public int CurrentLevel;
    public int lastCompleteLevel;
    public bool PreviouslyLoggedInVK;

    /// <summary>
    /// Coins picked up in this run.
    /// </summary>
    public int perTryCoins;

    private static string SavePath
    {
        // One file under persistentDataPath, which the host points at a temporary folder of its
        // own for each process.
        get { return Path.Combine(Application.persistentDataPath, "gamedata.dat"); }
    }

    void Awake()
    {
        Instance = this;
        // Loads first, so OpenedSkins and SelectedSkinId are ready when BlobManager wakes.
        LoadGame();
        KillZone.SafePlatform = safePlatform;
    }

    void Start()
    {
        EnvironmentManager environmentManager = FindObjectOfType<EnvironmentManager>();
        environmentManager.GetSceneStuff();
        // The kit is chosen before the level spawns, because each block's AdaptiveBlock.Start
        // reads the current environment.
        environmentManager.SelectEnvironmentKit(selectedEnvironmentId);
        BlockManager.Instance.SpawnLevel(CurrentLevel);
        KillZone.SpawnSafePlatform();
    }

    void Update()
    {
        // Unscaled time, so a changed time scale does not change the play time counted.
        totalPlayTime += TimeSpan.FromSeconds(Time.unscaledDeltaTime);
    }

    public void AddMoney(int amount)
    {
        Coins += amount;
        // Each payment is written to disk at once.
        SaveGame();
    }

    /// <summary>
    /// False, and nothing spent, when the coins are short.
    /// </summary>
    public bool SpendMoney(int amount)
    {
        if (Coins < amount)
            return false;

        Coins -= amount;
        SaveGame();
        return true;
    }

    public void AddPerTryCoin()
    {
        perTryCoins++;
    }

    public void INCREMENT_PYRO_ACHIEVEMENT()
    {
        FlamesCollected++;
    }

    public void INCREMENT_CHESTS_ACHIEVEMENT()
    {
        ChestsFound++;
    }

    public bool isDailyAdWatched()
    {
        return DailyAdWatched;
    }

    public void onChestReached(MainInterfaceManager.GameEvent callback)
    {
        interfaceReference.gameEvent += callback;
    }

    /// <summary>
    /// Pays the level's reward, moves on to the next level (the last one is replayed) and opens a chest reached on the way.
    /// </summary>
    public void FinishLevel()
    {
        LevelManager levelManager = BlockManager.Instance.levelManager;
        // GetReward receives both the level just played and the last one completed, to choose the
        // reward.
        AddMoney(levelManager.GetReward(CurrentLevel, lastCompleteLevel));
        lastCompleteLevel = CurrentLevel;
        // With two levels, finishing level 1 leaves CurrentLevel at 1, because 1 + 1 is not below
        // 2.
        if (CurrentLevel + 1 < levelManager.Levels.Count)
            CurrentLevel++;
        // Runs whatever callbacks onChestReached subscribed to the interface's game event.
        interfaceReference.RaiseGameEvent();
        SaveGame();
    }

    public float GetTargetHeight()
    {
        return targetHeight;
    }

    public void SetNextTarget(float height)
    {
        targetHeight = height + targetStep;
    }

    /// <summary>
    /// Once a run: a second call changes nothing.
    /// </summary>
    public void GameOver()
    {
        // The screen is off while a run goes on, so the first call acts and the rest return here.
        if (interfaceReference.gameOverScreen.activeSelf)
            return;

        // Keeps the highest height the blob ever reached.
        HighScore = Mathf.Max(HighScore, blob.transform.position.y);
        FindObjectOfType<BonusManager>().StopAll();
        // Dropping the gesture handlers stops the blob from jumping after game over.
        GestureSystem.ClearGestureEventHandlers();
        GameSessions++;
        SaveGame();
        interfaceReference.gameOverScreen.SetActive(true);
    }

    public void SaveGame()
    {
        GameData data = new GameData();
        data.CollectData();

        BinaryFormatter formatter = new BinaryFormatter();
        // File.Create replaces an existing save.
        using (FileStream file = File.Create(SavePath))
        {
            formatter.Serialize(file, data);
        }
    }

    /// <summary>
    /// Without a save file the game is new, and level 0 still pays its reward.
    /// </summary>
    public void LoadGame()
    {
        if (!File.Exists(SavePath))
        {
            // With -1 as the last completed level, level 0 counts as not completed yet.
            lastCompleteLevel = -1;
            return;
        }

        BinaryFormatter formatter = new BinaryFormatter();
        formatter.Binder = new VersionDeserializationBinder();
        GameData data;
        using (FileStream file = File.Open(SavePath, FileMode.Open))
        {
            data = (GameData)formatter.Deserialize(file);
        }

        Coins = data.Coins;
        HighScore = data.HighScore;
        OpenedSkins = data.OpenedSkins;
        SelectedSkinId = data.SelectedSkinId;
        AdsSkinsWatched = data.AdsSkinsWatched;
        // The chest time is stored as separate parts and rebuilt here.
        lastChestOpenTime = new DateTime(data.lastChestYear, data.lastChestMonth, data.lastChestDay,
            data.lastChestHour, data.lastChestMinute, data.lastChestSecond);
        selectedEnvironmentId = data.selectedEnvironmentId;
        // Kept only when the last login fell on today's month and day: a flag saved on the 3rd and
        // loaded on the 4th becomes false.
        DailyAdWatched = data.DailyAdWatched && data.lastLoginMonth == DateTime.Now.Month && data.lastLoginDay == DateTime.Now.Day;
        FlamesCollected = data.FlamesCollected;
        DrakesCollected = data.DrakesCollected;
        ChestsFound = data.ChestsFound;
        // Rebuilt from hours, minutes and seconds.
        totalPlayTime = new TimeSpan(data.totalPlayTimeHours, data.totalPlayTimeMinutes, data.totalPlayTimeSeconds);
        PYRO1 = data.PYRO1;
        PYRO2 = data.PYRO2;
        PYRO3 = data.PYRO3;
        PYRO4 = data.PYRO4;
        DRAKE1 = data.DRAKE1;
        DRAKE2 = data.DRAKE2;
        DRAKE3 = data.DRAKE3;
        DRAKE4 = data.DRAKE4;
        CHEST1 = data.CHEST1;
        CHEST2 = data.CHEST2;
        CHEST3 = data.CHEST3;
        METERS1 = data.METERS1;
        METERS2 = data.METERS2;
        METERS3 = data.METERS3;
        METERS4 = data.METERS4;
        GAME20 = data.GAME20;
        SHARE = data.SHARE;
        TWITTER = data.TWITTER;
        YOUTUBE = data.YOUTUBE;
        FACEBOOK = data.FACEBOOK;
        GameSessions = data.GameSessions;
        CurrentLevel = data.CurrentLevel;
        lastCompleteLevel = data.lastCompleteLevel;
        PreviouslyLoggedInVK = data.PreviouslyLoggedInVK;
    }
}
