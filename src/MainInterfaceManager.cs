using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The interface object, beside SkinManager, StoreManager and AdManager.
/// </summary>
public class MainInterfaceManager : MonoBehaviour
{
    public delegate void GameEvent();
    /// <summary>
    /// Raised when the level is finished; a reached chest opens on it.
    /// </summary>
    public event GameEvent gameEvent;

    public TutorialManager tutorialManager;
    public Text environmentName;
    public GameObject gameOverScreen;

    public void RaiseGameEvent()
    {
        if (gameEvent != null)
            gameEvent();
    }

    public void RefreshEnvironmentScreen(EnvironmentKit kit)
    {
        environmentName.text = kit.kitName;
    }

    public void InstantiateWatchAdsTutorial()
    {
        Instantiate(tutorialManager.WatchAdsTutorial, transform);
    }

    public void PlayButtonSound()
    {
        CameraControl.PlaySound(2);
    }

    /// <summary>
    /// Daily ad button: 1000 coins once a day.
    /// </summary>
    public void WatchDailyAd()
    {
        if (GameManager.Instance.isDailyAdWatched())
            return;

        GetComponent<AdManager>().ShowEventedAd(OnDailyAdWatched);
    }

    void OnDailyAdWatched(bool successfullyWatchedAd)
    {
        GetComponent<AdManager>().DetachEvent(OnDailyAdWatched);
        if (successfullyWatchedAd)
        {
            GameManager.Instance.AddMoney(1000);
            GameManager.Instance.DailyAdWatched = true;
        }
    }
}
