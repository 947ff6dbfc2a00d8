/*
 * Wraps one Google Mobile Ads interstitial in a Unity singleton that is created on first use.
 * Awake initializes the SDK and picks the unit id by whether Utility reports an Amazon device. It
 * then builds the interstitial, attaches the load, failure, opening, close and leave handlers, and
 * requests the first ad. Callers check IsReady before Show and call Load to request another ad,
 * because closing an ad does not request a new one here.
 */
using UnityEngine;
using System;

using GoogleMobileAds.Api;

public class AdsInterstitialManager : MonoBehaviour {
    private static AdsInterstitialManager __instance;
    /// <summary>
    /// Uses a component already in the scene, or creates a host GameObject for one, then marks it
    /// DontDestroyOnLoad so the same instance survives scene loads.
    /// </summary>
    public static AdsInterstitialManager Instance {
        get {
            if(__instance == null) {
                __instance = UnityEngine.Object.FindObjectOfType<AdsInterstitialManager>();
                if(__instance == null) {
                    GameObject obj = new GameObject("AdsInterstitialManager");
                    __instance = obj.AddComponent<AdsInterstitialManager>();
                }
                DontDestroyOnLoad(__instance.gameObject);
            }
            return __instance;
        }
    }
    
    private InterstitialAd interstitial;
    private bool isLoaded;
    
    private string appId = "YOUR_ADMOB_APP_ID";
    
    private void Awake() {
        MobileAds.Initialize(appId);
        
        string unitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
        if(Utility.IsAmazonDevice) {
            unitId = "YOUR_ADMOB_AMAZON_INTERSTITIAL_UNIT_ID";
        }
        
        interstitial = new InterstitialAd(unitId);

        // Handlers are attached before LoadInterstitialAd so the first request's loaded or failed
        // event reaches them.
        interstitial.OnAdLoaded += HandleOnAdLoaded;
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        interstitial.OnAdOpening += HandleOnAdOpening;
        interstitial.OnAdClosed += HandleOnAdClosed;
        interstitial.OnAdLeavingApplication += HandleOnAdLeavingApplication;

        LoadInterstitialAd();
    }
    
    private void LoadInterstitialAd() {
        AdRequest adRequest = new AdRequest.Builder().Build();
        interstitial.LoadAd(adRequest);
    }

    /// <summary>
    /// Returns false before Awake has built the interstitial; after that it asks the SDK directly
    /// instead of reading isLoaded.
    /// </summary>
    public bool IsReady() {
        if(interstitial != null) {
            Debug.Log("AdsAbmob interstitial Ad IsReady return " + interstitial.IsLoaded());
            return interstitial.IsLoaded();
        }
        return false;
    }

    /// <summary>
    /// Needs Awake to have created the interstitial, otherwise this throws a
    /// NullReferenceException; check IsReady first.
    /// </summary>
    public void Show() {
        interstitial.Show();
    }

    public void Load() {
        LoadInterstitialAd();
    }

    public void HandleOnAdLoaded(object sender, EventArgs args) {
        Debug.Log("interstitial ad loaded.");
        isLoaded = true;
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
        Debug.Log("interstitial Failed to load: " + args.Message);
        isLoaded = false;
    }

    public void HandleOnAdOpening(object sender, EventArgs args) {
        Debug.Log("interstitial ad opening.");
    }

    public void HandleOnAdStarted(object sender, EventArgs args) {
        Debug.Log("interstitial ad started playing.");
    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args) {
        Debug.Log("interstitial ad LeavingApplication.");
    }

    public void HandleOnAdClosed(object sender, EventArgs args) {
        Debug.Log("interstitial ad did closed.");

    }

}
