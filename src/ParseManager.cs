/*
 * Registers this device's installation with Parse at start. While enabled, it passes each received
 * push payload to the Android-side Parse helper, together with Unity's current activity.
 */
using UnityEngine;
using Parse;

public class ParseManager : MonoBehaviour {

	void Awake(){
		DontDestroyOnLoad (gameObject);
	}

	void OnEnable() {
		// Paired with the unsubscription in OnDisable, so a disabled object handles no pushes.
		ParsePush.ParsePushNotificationReceived += HandleParsePushNotificationReceived;
	}
	
	void OnDisable() {
		ParsePush.ParsePushNotificationReceived -= HandleParsePushNotificationReceived;
	}

	void Start() {
		Debug.Log (ParseInstallation.CurrentInstallation.AppName);
		Debug.Log (ParseInstallation.CurrentInstallation.AppIdentifier);
		// The save is not awaited; it runs in the background and its result is ignored.
		ParseInstallation.CurrentInstallation.SaveAsync();
	}
	
	void HandleParsePushNotificationReceived (object sender, ParsePushNotificationEventArgs e) {
		AndroidJavaClass parseHelperClass = new AndroidJavaClass("com.parse.ParsePushUnityHelper");

		AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		parseHelperClass.CallStatic("handleParsePushNotificationReceived", currentActivity, e.StringPayload);
	}

}
