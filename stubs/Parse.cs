// Stand-in for the Parse Unity SDK (push notifications): no Parse server here. The installation names the
// running program, as the SDK names the app on the device; the host hands in a notification with Deliver.
using System;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse {
	public class ParseInstallation {
		public static ParseInstallation CurrentInstallation { get; } = new ParseInstallation();

		public string AppName => AppDomain.CurrentDomain.FriendlyName;
		public string AppIdentifier => Assembly.GetEntryAssembly()?.GetName().FullName;

		public Task SaveAsync() {
			Debug.Log("push installation saved for " + AppName);
			return Task.CompletedTask;
		}
	}

	public class ParsePushNotificationEventArgs : EventArgs {
		public string StringPayload { get; internal set; }
	}

	public static class ParsePush {
		public static event EventHandler<ParsePushNotificationEventArgs> ParsePushNotificationReceived;

		public static void Deliver(string payload) =>
			ParsePushNotificationReceived?.Invoke(null, new ParsePushNotificationEventArgs { StringPayload = payload });
	}
}
