/*
 * Waits for Firebase to confirm its dependencies, and only after that subscribes to dynamic link,
 * messaging token and message events and turns on analytics collection. A received dynamic link is
 * passed as its full URL string to GameController. It is then logged as a
 * firebase_dynamic_link_callback analytics event. OnDestroy takes the handlers off again, and the
 * token and message handlers only write to the log.
 */
using System;
using Firebase;
using Firebase.DynamicLinks;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Messaging;
using Firebase.Analytics;

public class FireBaseDynamicLinkInitializer : MonoBehaviour{
	bool initialized;

	/// <summary>
	/// Keeps the unavailable value until the dependency check finishes.
	/// </summary>
	Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;
    // Use this for initialization
    void Start()
    {
		Debug.Log("START:: OnDynamic Link");

        // The continuation runs after the check finishes. If the status is anything other than
        // Available, no handler is subscribed and no links or messages are handled.
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                Firebase.DynamicLinks.DynamicLinks.DynamicLinkReceived += OnDynamicLink;
				FirebaseMessaging.TokenReceived += OnTokenReceived;
           		FirebaseMessaging.MessageReceived += OnMessageReceived;
				FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
                initialized = true;
                Debug.Log("INITIALIZED:: OnDynamic Link");
            } else {
                Debug.LogError(
                  "Could not resolve all Firebase dependencies: " + dependencyStatus);                
            }
        });
      
		// Logged as soon as the check starts, so it can appear before INITIALIZED.
		Debug.Log("END:: OnDynamic Link");
		
    }

    // The handlers are static events: a destroyed initializer must leave them.
    void OnDestroy()
    {
        Firebase.DynamicLinks.DynamicLinks.DynamicLinkReceived -= OnDynamicLink;
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
    }

    void OnDynamicLink(object sender, EventArgs args) {

		Debug.Log("LINK:: OnDynamic Link");

        // Casts with as; the lines below expect the dynamic link arguments type.
        var dynamicLinkEventArgs = args as ReceivedDynamicLinkEventArgs;
        Firebase.DynamicLinks.DynamicLinkOptions options =  new Firebase.DynamicLinks.DynamicLinkOptions() ;

       // OriginalString is the URL exactly as received, and the same string goes to GameController
       // and to analytics.
       Debug.LogFormat("Received dynamic link {0}", dynamicLinkEventArgs.ReceivedDynamicLink.Url.OriginalString);
		//Handle Firebase dynamic link for special cases
		GameController.instance.SetFirebaseCallBack(dynamicLinkEventArgs.ReceivedDynamicLink.Url.OriginalString);

        //Analytics Tracking

        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("url", dynamicLinkEventArgs.ReceivedDynamicLink.Url.OriginalString);
        AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.firebase_dynamic_link_callback.ToString(), eventData);


    }
    /// <summary>
    /// Only logs; the token is not stored.
    /// </summary>
    public void OnTokenReceived(object sender, TokenReceivedEventArgs token) {
        Debug.Log("Received Registration Token");
    
    }

    /// <summary>
    /// Only logs the sender of the message.
    /// </summary>
    public void OnMessageReceived(object sender, MessageReceivedEventArgs e) {
        Debug.Log("Received a new message from: " + e.Message.From);
    }
}
