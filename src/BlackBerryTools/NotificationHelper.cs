using System.Runtime.InteropServices;
using UnityEngine;

namespace BlackBerryTools
{
	public static class NotificationHelper {

		#region interop

		/// <summary>
		/// Start notification
		/// </summary>
		/// <param name="appId">app id</param>
		/// <param name="title">title</param>
		/// <param name="message">message</param>
		/// <param name="sec_delay">within delay in seconds</param>
		[DllImport("uNotifier")]
		private static extern void u_start_notification(string appId, string title, string message, int sec_delay);

		/// <summary>
		/// Cancel notification
		/// </summary>
		[DllImport("uNotifier")]
		private static extern void u_cancel_notification(string appId);

		/// <summary>
		/// Test that dll exist. No exceptions if failed.
		/// </summary>
		[DllImport("uNotifier")]
		private static extern string u_check_so();

		/// <summary>
		/// Get seconds since last message
		/// </summary>
		[DllImport("uNotifier")]
		private static extern int u_get_message_time();
		#endregion

		#region wrappers
		/// <summary>
		/// Unlike Check, these wrappers do not catch load failures, so call Check first.
		/// </summary>
		public static void StartNotification(string appId, string title, string message, int sec_delay) {
			u_start_notification (appId, title, message, sec_delay);
		}

		public static void CancelNotification(string appId) {
			u_cancel_notification (appId);
		}

		public static bool Check() {
			
			// A missing library or entry point throws on the first native call, and catching it
			// here lets Check return false instead.
			try {
				return u_check_so () == "uNotifier";

			} catch  {
				return false;
			}
		}

		public static bool WasNotifyArrived() {
			int lastMessageSec = u_get_message_time ();
			Debug.Log ("Message sent " + lastMessageSec + " sec ago");
			// 300 seconds is five minutes; exactly 300 still counts as arrived, and so does any
			// negative value.
			return lastMessageSec <= 300; 
		}

		#endregion
	}
}
