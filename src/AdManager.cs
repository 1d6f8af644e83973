/*
 * Wraps Google Mobile Ads rewarded video and interstitial ads for a Unity scene and relays the ad
 * lifecycle to game code through three events: loading, reward result, and skin reward. Start
 * initializes the SDK, takes the shared rewarded video object, requests the first ad and wires the
 * SDK callbacks, which OnDestroy removes again. Game code calls ShowEventedAd or
 * ShowSkinEventedAd; these attach the caller's callback only when an ad is ready and otherwise
 * start a new load and return false. The reward handler notifies subscribers and saves the game,
 * while the close handler requests the next ad, drops one skin subscriber and restores game speed.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

public delegate void AdEvent(bool successfullyWatchedAd);
public delegate void SkinAdEvent(int skinId);
public delegate void LoadingEvent();
public class AdManager : MonoBehaviour {

    public event SkinAdEvent skinAdEvent;
    public event AdEvent adEvent;
    public event LoadingEvent loadingEvent;
    private RewardBasedVideoAd rewardBasedVideo;
    private InterstitialAd interstitial;
    /// <summary>
    /// Set by AttachSkinEvent and passed to every skin subscriber when a reward arrives; each new
    /// attach overwrites it, so all subscribers get the most recently attached id.
    /// </summary>
    public int CurrentWatchingSkinId = 0; // При просмотре рекламы во время покупки скина, здесь будет храниться его id
    void Start () {
        string appId = "YOUR_ADMOB_APP_ID";
        MobileAds.Initialize(appId);
        // Get singleton reward based video ad reference.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;
        
        // This has to come after rewardBasedVideo is assigned, because RequestRewardedVideo loads
        // through that field.
        RequestRewardedVideo();
        // Called when an ad request has successfully loaded.
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
    }

    /// <summary>
    /// The rewarded video object is a shared singleton, so without these removals it would keep
    /// calling handlers on this destroyed component.
    /// </summary>
    private void OnDestroy () {
        rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening -= HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted -= HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;
    }

    /// <summary>
    /// This reports readiness of the rewarded video only, not the interstitial.
    /// </summary>
    public bool isLoaded () {
        return rewardBasedVideo.IsLoaded ();
    }

    public void RequestInterstitial () {
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        // An earlier interstitial is destroyed before it is replaced, shown or not.
        if (interstitial != null) {
            interstitial.Destroy();
        }
        // Each call creates a fresh instance, and the load handler is attached to that instance
        // only.
        interstitial = new InterstitialAd(adUnitId);
        // The interstitial load handler fires the rewarded video loading callbacks only once the
        // rewarded video is loaded.
        interstitial.OnAdLoaded += HandleRewardBasedVideoLoaded;
        AdRequest request = new AdRequest.Builder ().Build ();
        interstitial.LoadAd(request);
    }

    /// <summary>
    /// RequestInterstitial must have run first, since interstitial stays null until then; showing
    /// does not queue another load.
    /// </summary>
    public void ShowInterstitial () {
        if (interstitial.IsLoaded()) {
            Debug.Log("Ad is loaded, showing interstitial");
            interstitial.Show();
        } else {
            Debug.Log("Ad is not loaded, not showing Interstitial");
        }
    }

    /// <summary>
    /// A given callback stays in loadingEvent until DetachLoadingEvent removes it; passing the same
    /// callback twice adds two copies, so it then runs twice per load.
    /// </summary>
    public void RequestRewardedVideo (LoadingEvent callBackOnFinishedRequestLoading = null) {
        // load reward based video
        if (callBackOnFinishedRequestLoading != null) {
            this.loadingEvent += callBackOnFinishedRequestLoading;
        }
        string adUnitId = "YOUR_REWARDED_AD_UNIT_ID";
        AdRequest request = new AdRequest.Builder ().Build ();
        rewardBasedVideo.LoadAd(request, adUnitId);
    }

    /// <summary>
    /// The skin id is stored before subscribing so the reward handler sends it to this callback.
    /// </summary>
    public void AttachSkinEvent (SkinAdEvent eventToAttach, int SkinId) {
        this.CurrentWatchingSkinId = SkinId;
        this.skinAdEvent += eventToAttach;
    }

    public void DetachSkinEvent (SkinAdEvent eventToDetach) {
        this.skinAdEvent -= eventToDetach;

    }
    public void AttachEvent (AdEvent eventToAttach) {
        this.adEvent += eventToAttach;
    }

    public void DetachEvent (AdEvent eventToDetach) {
        this.adEvent -= eventToDetach;
    }
    /// <summary>
    /// Removing a delegate that is not subscribed leaves the event unchanged.
    /// </summary>
    public void DetachLoadingEvent (LoadingEvent eventToDetach) {
        if (this.loadingEvent != null) {
            this.loadingEvent -= eventToDetach;
        }
    }
    /// <summary>
    /// Returning true only means the ad was shown; the skin callback runs later from the reward
    /// handler. On false, the callback is not attached, and a new load is started.
    /// </summary>
    public bool ShowSkinEventedAd (SkinAdEvent eventToAttach, int skinId) {
        if (rewardBasedVideo.IsLoaded ()) {
            Debug.Log ("Ad is loaded, showing ad");
            this.AttachSkinEvent (eventToAttach, skinId);
            rewardBasedVideo.Show ();
            return true;
        }
        Debug.Log ("Ad is not loaded not showing ad");
        this.RequestRewardedVideo ();
        return false;
    }
    public bool ShowEventedAd (AdEvent eventToAttach) {

        if (rewardBasedVideo.IsLoaded ()) {
            // eventToAttach must not be null, since its method name is read here.
            Debug.Log ("Ad is loaded, showing ad, callback func : " + eventToAttach.Method.Name);
            this.AttachEvent (eventToAttach);
            // Если запущено не на эмуляторе или телефоне - пропустить полностью рекламу
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                rewardBasedVideo.Show ();
            else
                this.HandleRewardBasedVideoRewarded (this, new Reward ());
            // Off device the reward handler runs at once with an empty Reward, so the callback
            // gets true and the game is saved before this returns.
            return true;
        }
        Debug.Log ("Ad is not loaded not showing ad");
        this.RequestRewardedVideo ();
        return false;
    }

    #region RewardBasedVideo callback handlers

    /// <summary>
    /// Loading subscribers are not removed after firing, so they run again on every later
    /// successful load.
    /// </summary>
    public void HandleRewardBasedVideoLoaded (object sender, EventArgs args) {
        if (this.loadingEvent != null && this.rewardBasedVideo.IsLoaded ()) {
            this.loadingEvent ();
        }
        MonoBehaviour.print ("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad (object sender, AdFailedToLoadEventArgs args) {
        MonoBehaviour.print (
            "HandleRewardBasedVideoFailedToLoad event received with message: " +
            args.Message);
        // Attached adEvent subscribers learn of a failed load as false; no new request is made
        // here.
        if (this.adEvent != null) this.adEvent (false);
    }

    public void HandleRewardBasedVideoOpened (object sender, EventArgs args) {
        MonoBehaviour.print ("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted (object sender, EventArgs args) {
        MonoBehaviour.print ("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed (object sender, EventArgs args) {
        // A new ad is requested only if none is ready.
        if (!this.rewardBasedVideo.IsLoaded ())
            RequestRewardedVideo();
        MonoBehaviour.print ("HandleRewardBasedVideoClosed event received");
        if (this.skinAdEvent != null && this.skinAdEvent.GetInvocationList ().Length > 0) {
            Delegate[] delegates = this.skinAdEvent.GetInvocationList ();
            if (delegates != null) {
                Debug.Log (delegates);
                Debug.Log (delegates.Length);
                for (int i = 0; i < delegates.Length; i++) {
                    if (delegates[i] != null) {
                        Debug.Log (delegates[i]);

                    } else {
                        Debug.Log ("delegates[i] is null");
                    }
                }
            }
            // Only the first entry in the invocation list, the earliest skin subscriber still
            // attached, is removed; any later ones stay attached.
            this.skinAdEvent -= (SkinAdEvent) delegates[0];
        }
        // Attached adEvent subscribers receive false on every close, whether or not the reward
        // handler ran for this ad.
        if (this.adEvent != null) this.adEvent (false);
        // Game speed is reset to normal here as well as in the reward handler.
        Time.timeScale = 1f;

    }

    public void HandleRewardBasedVideoRewarded (object sender, Reward args) {
        // Type and amount are used only for the log message.
        string type = args.Type;
        double amount = args.Amount;
        // Skin subscribers are not detached here; one is removed later by the close handler.
        if (this.skinAdEvent != null) this.skinAdEvent (this.CurrentWatchingSkinId);
        if (this.adEvent != null) this.adEvent (true);
        MonoBehaviour.print (
            "HandleRewardBasedVideoRewarded event received for " +
            amount.ToString () + " " + type);
        // Saving comes after the callbacks, so anything they granted is included in the save.
        GameManager.Instance.SaveGame();
        Time.timeScale = 1f;
    }

    public void HandleRewardBasedVideoLeftApplication (object sender, EventArgs args) {
        MonoBehaviour.print ("HandleRewardBasedVideoLeftApplication event received");
    }

    #endregion
}
