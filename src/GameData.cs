/*
 * Snapshot of the player's progress, filled from the GameManager singleton by CollectData and
 * marked Serializable so its public fields can be written out as one save record. CollectData
 * reads nearly every value from GameManager.Instance, so the manager must exist before it is
 * called. The only values not taken from the manager are the login month and day, which come from
 * the current clock. The chest open time is split into separate int fields rather than kept as one
 * date value.
 */
using System;

[Serializable]
public class GameData{
    public int Coins;
    public float HighScore;
    /// <summary>
    /// One entry per skin; CollectData takes this array and AdsSkinsWatched from the manager as
    /// they are, with no length check, so a null array stays null here.
    /// </summary>
    public bool[] OpenedSkins;
    public int SelectedSkinId;
    public int[] AdsSkinsWatched;
    /// <summary>
    /// The six lastChest fields hold the manager's lastChestOpenTime from year down to second, and
    /// stay 0 until CollectData runs.
    /// </summary>
    public int lastChestYear = 0;
    public int lastChestMonth = 0;
    public int lastChestDay = 0;
    public int lastChestHour = 0;
    public int lastChestMinute = 0;
    public int lastChestSecond = 0;
    /// <summary>
    /// Stamped from the clock in CollectData, so they record when the save was made; no year is
    /// kept.
    /// </summary>
    public int lastLoginMonth = 0;
    public int lastLoginDay = 0;
    public int selectedEnvironmentId;
    /// <summary>
    /// Filled from the manager's isDailyAdWatched() call rather than from a stored field.
    /// </summary>
    public bool DailyAdWatched;
    public int FlamesCollected;
    public int DrakesCollected;
    public int ChestsFound;
    public int totalPlayTimeSeconds;
    public int totalPlayTimeHours;
    public int totalPlayTimeMinutes;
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
    /// Copies the manager's current state into these fields, overwriting whatever a previous call
    /// or load left here.
    /// </summary>
    public void CollectData(){
        Coins=GameManager.Instance.Coins;
        HighScore=GameManager.Instance.HighScore;
        OpenedSkins=GameManager.Instance.OpenedSkins;
        SelectedSkinId = GameManager.Instance.SelectedSkinId;
        AdsSkinsWatched = GameManager.Instance.AdsSkinsWatched;
        lastChestYear = GameManager.Instance.lastChestOpenTime.Year;
        lastChestMonth = GameManager.Instance.lastChestOpenTime.Month;
        lastChestDay = GameManager.Instance.lastChestOpenTime.Day;
        lastChestHour = GameManager.Instance.lastChestOpenTime.Hour;
        lastChestMinute = GameManager.Instance.lastChestOpenTime.Minute;
        lastChestSecond = GameManager.Instance.lastChestOpenTime.Second;
        // Local device time at the moment of saving, not a value kept by the manager.
        lastLoginMonth = System.DateTime.Now.Month; 
        lastLoginDay = System.DateTime.Now.Day;
        selectedEnvironmentId = GameManager.Instance.selectedEnvironmentId;
        FlamesCollected = GameManager.Instance.FlamesCollected;
        DrakesCollected = GameManager.Instance.DrakesCollected;
        ChestsFound = GameManager.Instance.ChestsFound;
        PYRO1 = GameManager.Instance.PYRO1;
        PYRO2 = GameManager.Instance.PYRO2;
        PYRO3 = GameManager.Instance.PYRO3;
        PYRO4 = GameManager.Instance.PYRO4;
        DRAKE1 = GameManager.Instance.DRAKE1;
        DRAKE2 = GameManager.Instance.DRAKE2;
        DRAKE3 = GameManager.Instance.DRAKE3;
        DRAKE4 = GameManager.Instance.DRAKE4;
        METERS1 = GameManager.Instance.METERS1;
        METERS2 = GameManager.Instance.METERS2;
        METERS3 = GameManager.Instance.METERS3;
        METERS4 = GameManager.Instance.METERS4;
        CHEST1 = GameManager.Instance.CHEST1;
        CHEST2 = GameManager.Instance.CHEST2;
        CHEST3 = GameManager.Instance.CHEST3;
        GAME20 = GameManager.Instance.GAME20;
        SHARE = GameManager.Instance.SHARE;
        TWITTER = GameManager.Instance.TWITTER;
        YOUTUBE = GameManager.Instance.YOUTUBE;
        FACEBOOK = GameManager.Instance.FACEBOOK;
        GameSessions = GameManager.Instance.GameSessions;
        DailyAdWatched = GameManager.Instance.isDailyAdWatched();
        // Hours are the whole hours in total; Minutes and Seconds are 0–59.
        // A play time of 90 seconds saves as 0, 1, 30, and one of 25 hours as 25, 0, 0.
        totalPlayTimeHours = (int)GameManager.Instance.totalPlayTime.TotalHours;
        totalPlayTimeMinutes = GameManager.Instance.totalPlayTime.Minutes;
        totalPlayTimeSeconds = GameManager.Instance.totalPlayTime.Seconds;
        CurrentLevel = GameManager.Instance.CurrentLevel;
        lastCompleteLevel = GameManager.Instance.lastCompleteLevel;
        PreviouslyLoggedInVK = GameManager.Instance.PreviouslyLoggedInVK;
    }
}
