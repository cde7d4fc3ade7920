/*
 * Gathers static helpers for the game's screens: reading JSON from Resources into serializable
 * classes, the app list kept in MyApps.json, the review prompt, opening fixed web and store links,
 * and a check that blocks play without internet. The methods share no state; each reads only its
 * constants and platform values.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Util {

    #region Constant Property
    private const string jsonExtension = ".json";
    private const string myAppsFileName = "MyApps.json";
    private const string storeDetailsUrl = "https://play.google.com/store/apps/details?id=";
    private const string twitterUrl = "http://appstudio.example/twitter";
    private const string termsUrl = "http://appstudio.example/terms_android";
    private const string moreAppsUrl = "http://appstudio.example/apps_android";
    private const string noInternetMessage = "Please connect to the internet to play.";
    #endregion

    #region Data
    // Reads the TextAsset named fileName (without its .json extension) from Resources; null when absent.
    public static T LoadJson<T>(string fileName) {
        string resourceName = fileName;
        // Resources.Load takes a name without its extension, so a trailing ".json" in any letter
        // case is cut off: "MyApps.json" becomes "MyApps".
        if (resourceName.EndsWith(jsonExtension, System.StringComparison.OrdinalIgnoreCase)) {
            resourceName = resourceName.Substring(0, resourceName.Length - jsonExtension.Length);
        }

        var textAsset = Resources.Load<TextAsset>(resourceName);
        if (textAsset == null) {
            Debug.Log("Cannot find data: " + fileName);
            return default(T);
        }
        return JsonUtility.FromJson<T>(textAsset.text);
    }

    public static List<MyApp> GetMyApps() {
        var master = LoadJson<MyAppMaster>(myAppsFileName);
        // A missing file or a file with no Apps array both give an empty list, so callers can loop
        // over the result without a null check.
        if (master == null || master.Apps == null) {
            return new List<MyApp>();
        }
        return master.Apps.ToList();
    }
    #endregion

    #region Review
    public static void PromptReview() {
        // The prompt is skipped only while the id string saved under RatePopup.kDidGotoWriteReview
        // equals the running Application.version, so a new version asks again.
        if (SaveManager.LoadIdString(RatePopup.kDidGotoWriteReview) == Application.version) {
            return;
        }
        RatePopup.Show();
    }

    public static void WriteReview() {
        Application.OpenURL(storeDetailsUrl + Application.identifier);
    }
    #endregion

    #region Links
    public static void OnFollowTwitter() {
        Application.OpenURL(twitterUrl);
    }

    public static void OnTermsAndCondition() {
        Application.OpenURL(termsUrl);
    }

    public static void OnMoreApp() {
        Application.OpenURL(moreAppsUrl);
    }
    #endregion

    #region Requirement
    public static bool DidMeetRequirementToPlay() {
        // Any reachability other than NotReachable counts as online; only a missing connection
        // shows the popup and returns false.
        if (Application.internetReachability != NetworkReachability.NotReachable) {
            return true;
        }
        CommonPopup.Instance.Show(noInternetMessage);
        return false;
    }
    #endregion
}
