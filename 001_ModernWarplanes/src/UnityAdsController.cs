/*
 * Wraps Unity Ads as a scene-persistent singleton: Awake initializes the SDK with a
 * platform-specific game id, ShowAd maps a placement enum to its string alias and shows the ad
 * when ready, and HandleShowResult routes the outcome to one of three stored callbacks.
 * PushNotificationsTracker.inAds is set while an ad is shown and cleared when its result arrives.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using PushNotifications;
using DraviBex.UI;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsController : MonoBehaviour {
    public enum Placements {
        RewardedVideo,
        Video,
        suggestedAds,
    }

    static UnityAdsController _instance;
    public static UnityAdsController Instance { get { return _instance; } }

    Action _completedCallback;
    Action _faildedCallback;
    Action _skippedCallback;

    const string ANDROID_ID = "YOUR_ANDROID_GAME_ID";
    const string IOS_ID = "YOUR_IOS_GAME_ID";

    readonly Dictionary<Placements, string> _placementsAliases = new Dictionary<Placements, string>() {
        {Placements.RewardedVideo, "rewardedVideo"},
        {Placements.Video, "video"},
        {Placements.suggestedAds, "suggestedAds"},
    };

    void Awake() {
        // A second instance removes only this component, leaving its GameObject in place, and the
        // first stays as Instance.
        if (_instance) {
            Debug.LogWarning("[" + GetType() + "] instance already exist.", this);
            Destroy(this);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);

        // Every non-Android platform, the editor included, gets the iOS id.
        var id = Application.platform == RuntimePlatform.Android ? ANDROID_ID : IOS_ID;

        if (Advertisement.isSupported) {
            Advertisement.Initialize(id, Debug.isDebugBuild);
        } else {
            Debug.LogWarning("[" + GetType() + "] Using unsupported platform.", this);
        }
    }

    public bool ShowAd(Placements placement, Action onCompleted = null, Action onFailed = null, Action onSkipped = null) {
        var placementString = GetPlacement(placement);

        // Cleared first so a failed or not-ready call cannot leave an earlier ad's callbacks to
        // fire; only one set is kept, so a new show replaces any pending ones.
        _completedCallback = null;
        _faildedCallback = null;
        _skippedCallback = null;

        if (!Advertisement.isInitialized) {
            Debug.LogError("[" + GetType() + "] Not initialized. Check that prefab placed on the scene and initialized properly.", this);
            // Returns false without the message box that the not-ready case shows.
            return false;
        }

        if (Advertisement.IsReady(placementString)) {
            PushNotificationsTracker.inAds = true;
            _completedCallback = onCompleted;
            _faildedCallback = onFailed;
            _skippedCallback = onSkipped;

            var options = new ShowOptions { resultCallback = HandleShowResult };

            Advertisement.Show(placementString, options);

            return true;
        }

        // Tells the player no ad is ready; the OK button's action is empty.
        GenericMessageBoxScreen.Show(new GenericMessageBoxDef {
            AutoHide = true,
            ButtonAAction = () => {
            },
            ButtonALabel = ScriptLocalization.Get("OK"),
            Caption = ScriptLocalization.Get("WARNING"),
            Description = ScriptLocalization.Get("AdsNotReady")
        });

        return false;
    }

    public string GetPlacement(Placements placement) {
        // Every enum value has an alias in the dictionary; a value added to Placements without one
        // would throw KeyNotFoundException here.
        return _placementsAliases[placement];
    }

    private void HandleShowResult(ShowResult result) {
        PushNotificationsTracker.inAds = false;
        switch (result) {
            case ShowResult.Failed:
                if (_faildedCallback != null) {
                    _faildedCallback();
                }
                break;
            case ShowResult.Skipped:
                if (_skippedCallback != null) {
                    _skippedCallback();
                }
                break;
            case ShowResult.Finished:
                if (_completedCallback != null) {
                    _completedCallback();
                }
                break;
        }
    }
}
