/*
 * Links the game to SocialAPI. Outgoing messages are queued in a static buffer and sent as one
 * batch a second after the first queued message. Incoming messages are fetched on start and on
 * each resume, beginning just after the last saved message time. HandleInboxMessages checks each
 * received message, advances the saved time and passes it to ContactManager. Awake must run before
 * any send, because the batching coroutine runs on the static Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using System;
using Newtonsoft.Json;

public class PubnubAdapter : MonoBehaviour
{
	public ContactManager contactManager;
	private static PubnubAdapter Instance;
	private static List<SocialAPIMessage> messagesBuffer = new List<SocialAPIMessage>();
	/// <summary>
	/// True from the first queued message until its batch is sent, so sends within that second join
	/// the same batch instead of starting another coroutine.
	/// </summary>
	private static bool sending = false;

	public static bool InternetIsAvailable { get; private set; }
	public static int CurrentTime { get; private set; }

	static PubnubAdapter()
	{
		InternetIsAvailable = true;
	}

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		RecieveMessages();
	}
	
	void OnApplicationPause(bool paused)
	{
		if (!paused)
		{
			RecieveMessages();
		}
	}

	public static void CheckInternetConnection(Callback SuccessCallback = null, Callback FailureCallback = null)
	{
		ServerTime.Instance.GetServerTime((int time) => {
			
			// A server time of 0 is treated as no connection.
			if (time != 0)
			{
				InternetIsAvailable = true;
				
				if (SuccessCallback != null)
					SuccessCallback();
			}
			else
			{
				InternetIsAvailable = false;
				
				if (FailureCallback != null)
					FailureCallback();
			}
		});
	}

	public static void UpdateInternetTime(Action<int> callback = null)
	{
		ServerTime.Instance.GetServerTime((int time) => {
			CurrentTime = time;
			
			if (callback != null)
				callback(time);
		});
	}

	public static void SendMessage(string targetID, string message, int levelToUnlock = 0)
	{
		SocialAPIMessage msg = new SocialAPIMessage(SocialFeaturesHelper.SelfID, targetID, message, 0, levelToUnlock);
		AddMessageToPack(msg);
	}

	private static void AddMessageToPack(SocialAPIMessage msg)
	{
		messagesBuffer.Add(msg);
		
		if (!sending)
		{
			sending = true;
			Instance.StartCoroutine(SendMessagesPack());
		}
	}

	private static IEnumerator SendMessagesPack()
	{
		yield return new WaitForSeconds(1f);
		
		SocialAPI.Instance.SendMessage(messagesBuffer.ToArray());
		// Messages queued during the one-second wait are included in this batch before the buffer
		// is cleared.
		messagesBuffer.Clear();
		
		sending = false;
	}

	public static void RecieveMessages()
	{
		// Asks only for messages newer than the saved time; the +1 skips the last message already
		// handled.
		SocialAPI.Instance.RecieveMessages(SocialFeaturesHelper.SelfID, (PPManager.GetLastMessageTime() + 1).ToString());
	}

	public static void HandleInboxMessages(SocialAPIMessage[] inboxMessages)
	{
		foreach (SocialAPIMessage inboxMessage in inboxMessages)
		{
			// A message missing its text, receiver or sender is skipped; later messages are still
			// processed.
			if (inboxMessage.message == null)
				continue;
			
			if (inboxMessage.receiver == null)
			{
				DebugConsole.Log("receiver is null");
				continue;
			}
			
			if (inboxMessage.sender == null)
			{
				DebugConsole.Log("sender is null");
				continue;
			}
			
			// The saved time only moves forward, and it advances even when the empty-field check
			// below rejects the message.
			if (inboxMessage.timeStamp > PPManager.GetLastMessageTime()) //set && save if new message recieved
			{
				PPManager.SetLastMessageTime(inboxMessage.timeStamp);
			}
			
			Message msg = inboxMessage.ToMessage();

			if (msg.senderBBUuid != string.Empty && msg.timeStamp != string.Empty && msg.targetBBUuid != string.Empty)
			{
				Instance.contactManager.AddInboxMessage(msg);
				Window.backgroundWindow.UpdateEnvelopeButton();
			}
		}
	}
}
