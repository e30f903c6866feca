/*
 * Starts the AppsFlyer SDK when its object starts, and keeps that object alive across scenes.
 * AnalyticsManager uses TrackRichEvent to forward events to AppsFlyer. The conversion data and
 * app-open attribution callbacks pass what they receive to AnalyticsManager as custom events;
 * their error callbacks only print.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;


public class AppFlyerInitializer : MonoBehaviour
{
    bool tokenSent;

    // Use this for initialization
    void Start()
    {
        // These settings apply to the whole app: it keeps running in the background and stays in
        // portrait.
        Application.runInBackground = true;
        Screen.orientation = ScreenOrientation.Portrait;
        DontDestroyOnLoad(this);
    
        AppsFlyer.setAppID("YOUR_APPSFLYER_APP_ID");
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.trackAppLaunch();
        // Asks for conversion data; the result arrives at didReceiveConversionData or
        // didReceiveConversionDataWithError.
        AppsFlyer.loadConversionData("StartUp");       
    }

    void Update()
    {
    }


    /// <summary>
    /// Sends a purchase event whose fields are all fixed values.
    /// </summary>
    public void Purchase()
    {
        Dictionary<string, string> purchaseEvent = new Dictionary<string, string>();
        purchaseEvent.Add("af_revenue", "300");
        purchaseEvent.Add("af_content_type", "category_a");
        purchaseEvent.Add("af_content_id", "1234567");
        purchaseEvent.Add("af_currency", "USD");

        AppsFlyer.trackRichEvent("af_purchase", purchaseEvent);
    }

    /// <summary>
    /// Wraps the AppsFlyer call so callers need only this component's instance.
    /// </summary>
    public void TrackRichEvent(string name, Dictionary<string, string> richEventData)
    {
        AppsFlyer.trackRichEvent(name, richEventData);
    }

    // Conversion Data Callbacks
    // These 2 callbacks receive conversion data result

    // example for getting conversion data
    public void didReceiveConversionData(string conversionData)
    {
        print("AppsFlyerTrackerCallbacks:: got conversion data = " + conversionData);

        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("data", conversionData);
        // The raw conversion string is sent under "data". AnalyticsManager sends it back to
        // AppsFlyer as well.
        AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.appsflyer_conversion_data.ToString(), eventData);
    }

    // example for getting conversion data error
    public void didReceiveConversionDataWithError(string error)
    {
        print("AppsFlyerTrackerCallbacks:: got conversion data error = " + error);

    }

    public void onAppOpenAttribution(string validateResult)
    {
        print("AppsFlyerTrackerCallbacks:: got onAppOpenAttribution  = " + validateResult);

        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("url", validateResult);
        // The attribution result string is logged under the "url" key.
        AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.appsflyer_attribution.ToString(), eventData);

    }

    public void onAppOpenAttributionFailure(string error)
    {
        print("AppsFlyerTrackerCallbacks:: got onAppOpenAttributionFailure error = " + error);
    }
}
