/*
 * Keeps the player's social message lists: outbox lives requests, outbox unblock requests and the
 * inbox, all in static lists shared across instances. Start loads them from PlayerPrefs, and
 * quitting or pausing writes them back as indexed JSON entries plus a count key per list. A friend
 * is offered for a new request only when their last outbox entry is from an earlier UTC day, as
 * judged by RequestTimeRateExceeded. Incoming messages pass through AddInboxMessage, which filters
 * self-sent and duplicate items, and the selectable-contact methods build the friend list a window
 * shows.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class ContactManager : MonoBehaviour
{
	public static List<Message> outboxLivesRequests = new List<Message>();
	public static List<Message> outboxUnblockRequests = new List<Message>();
	private static List<Message> inboxMessages = new List<Message>();
	
	private static string selfName = string.Empty;
	private static string selfID = string.Empty;
	
	/// <summary>
	/// Counts read at load time. The save methods delete this many indexed keys before writing, so
	/// stale entries beyond the new count do not linger. For example, with 5 loaded and 3 saved,
	/// keys 0 to 4 are deleted, keys 0 to 2 are rewritten and the count becomes 3.
	/// </summary>
	private int outboxLivesRequestCountOnStart;
	private int outboxUnblockRequestCountOnStart;
	private int inboxMessagesCountOnStart;

	public List<Contact> selectableContacts = new List<Contact>();
	private Contact[] testContacts = new Contact[]{
		new Contact("Alex Sample on Q5", "testPpidAAAAAAAAAAAAAAA=", string.Empty),
		new Contact("Blake Sample on Z10", "testPpidBBBBBBBBBBBBBBB=", string.Empty),
		new Contact("Casey Sample ewfewgf", "298gn2948g249gh", string.Empty),
		new Contact("Drew Sample qwefewgf", "203gj8934g3948h", string.Empty),
		new Contact("Eli Sample  ewfewgfewg", "4oi3gjn3i4jg34gj", string.Empty),
		new Contact("test user 1", "user1", string.Empty),
		new Contact("test user 2", "user2", string.Empty)
	};

	/// <summary>
	/// Records which window the selectable list was last built for; GetCurrentSelectableContacts
	/// returns that list only to the same window type.
	/// </summary>
	public PubnubWindowType currWindowType { get; private set; }

	public static List<Message> InboxMessages
	{
		get
		{
			return inboxMessages;
		}
	}

	void Start()
	{
		LoadOutboxMessagesFromPlayerPrefs();
		LoadInboxMessagesFromPlayerPrefs();
	}
	
	void OnApplicationQuit()
	{
		SaveOutboxMessagesToPlayerPrefs();
		SaveInboxMessagesToPlayerPrefs();
	}

	void OnApplicationPause(bool paused)
	{
		// Only the move into pause saves; resuming does not reload the lists.
		if (paused)
		{
			SaveOutboxMessagesToPlayerPrefs();
			SaveInboxMessagesToPlayerPrefs();
		}
	}

	public void LoadInboxMessagesFromPlayerPrefs()
	{
		// Clearing first keeps a repeated load from duplicating messages in the static list.
		inboxMessages.Clear();
		
		inboxMessagesCountOnStart = PlayerPrefs.GetInt(Constants.INBOX_MESSAGE_COUNT_KEY, 0);
		
		for (int i = 0; i < inboxMessagesCountOnStart; i++)
		{
			// A missing key yields the literal "null" default, and that index is skipped.
			string serializedInboxMessage = PlayerPrefs.GetString(Constants.INBOX_MESSAGE_KEY + i, "null");
			
			if (serializedInboxMessage == "null")
			{
				continue;
			}
			
			Message msg = DeserializeMessage(serializedInboxMessage);

			// An entry that reads as null is skipped, like in the outbox loader, so the entries after
			// it still load.
			if (msg == null)
			{
				continue;
			}
			
			if (msg.name == null)
				msg.name = SocialFeaturesHelper.GetFriendsName(msg.senderBBUuid);

			// Loading goes through AddInboxMessage, so its filters apply again. Self-sent messages
			// are dropped, and an unblock answer whose key is no longer valid is not restored.
			AddInboxMessage(msg);
		}
	}

	private Message DeserializeMessage(string serializedInboxMessage)
	{
		JsonReader jsonReader = new JsonReader();
		return jsonReader.Read<Message>(serializedInboxMessage);
	}

	public void LoadOutboxMessagesFromPlayerPrefs()
	{
		// Counts are read before the lists are cleared and kept for the save methods' key cleanup.
		outboxLivesRequestCountOnStart = PlayerPrefs.GetInt(Constants.OUTBOX_LIVES_REQUEST_COUNT_KEY, 0);
		outboxUnblockRequestCountOnStart = PlayerPrefs.GetInt(Constants.OUTBOX_UNBLOCK_REQUEST_COUNT_KEY, 0);
		
		outboxLivesRequests.Clear();
		outboxUnblockRequests.Clear();
		
		for (int i = 0; i < outboxLivesRequestCountOnStart; i++)
		{

			string serializedLivesRequestMessage = PlayerPrefs.GetString(Constants.OUTBOX_LIVES_REQUEST_KEY + i, "null");

			if (serializedLivesRequestMessage == "null")
			{
				continue;
			}

			Message msg = DeserializeMessage(serializedLivesRequestMessage);

			if (msg == null)
			{
				continue;
			}

			// Expired entries are removed from PlayerPrefs and not kept in memory. With
			// GameDefines.DebugMode on, every stored request counts as expired and is dropped.
			if (RequestTimeRateExceeded(msg.timeStamp, false)) //  delete expired request
			{
				PlayerPrefs.DeleteKey(Constants.OUTBOX_LIVES_REQUEST_KEY + i);
			}
			else
			{
				outboxLivesRequests.Add(msg);
			}
		}
		
		for (int i = 0; i < outboxUnblockRequestCountOnStart; i++)
		{
			string serializedUnblockRequestMessage = PlayerPrefs.GetString(Constants.OUTBOX_UNBLOCK_REQUEST_KEY + i, "null");
			
			if (serializedUnblockRequestMessage == "null")
			{
				continue;
			}
			
			Message msg = DeserializeMessage(serializedUnblockRequestMessage);
			
			if (msg == null)
			{
				continue;
			}
			
			if (RequestTimeRateExceeded(msg.timeStamp, false)) //  delete expired request
			{
				PlayerPrefs.DeleteKey(Constants.OUTBOX_UNBLOCK_REQUEST_KEY + i);
			}
			else
			{
				outboxUnblockRequests.Add(msg);
			}
		}
	}

	public void SaveInboxMessagesToPlayerPrefs()
	{
		for (int i = 0; i < inboxMessagesCountOnStart; i++)
		{
			PlayerPrefs.DeleteKey(Constants.INBOX_MESSAGE_KEY + i);
		}
		
		// Entries are written contiguously from index 0 and the count key is set after them,
		// matching the indexes and count the loader reads.
		for (int i = 0; i < inboxMessages.Count; i++)
		{
			string json = SerializeMessage(inboxMessages[i]);
			
			PlayerPrefs.SetString(Constants.INBOX_MESSAGE_KEY + i, json);
		}
		
		PlayerPrefs.SetInt(Constants.INBOX_MESSAGE_COUNT_KEY, inboxMessages.Count);
		
		PPManager.Save();
	}

	private string SerializeMessage(Message msg)
	{
		JsonWriter jsonWriter = new JsonWriter();
		return jsonWriter.Write(msg);
	}
	
	public void SaveOutboxMessagesToPlayerPrefs()
	{
		for (int i = 0; i < outboxLivesRequestCountOnStart; i++)
		{
			PlayerPrefs.DeleteKey(Constants.OUTBOX_LIVES_REQUEST_KEY + i);
		}
		
		for (int i = 0; i < outboxUnblockRequestCountOnStart; i++)
		{
			PlayerPrefs.DeleteKey(Constants.OUTBOX_UNBLOCK_REQUEST_KEY + i);
		}
		
		for (int i = 0; i < outboxLivesRequests.Count; i++)
		{
			string json = SerializeMessage(outboxLivesRequests[i]);
			
			PlayerPrefs.SetString(Constants.OUTBOX_LIVES_REQUEST_KEY + i, json);
		}
		
		for (int i = 0; i < outboxUnblockRequests.Count; i++)
		{
			string json = SerializeMessage(outboxUnblockRequests[i]);
			
			PlayerPrefs.SetString(Constants.OUTBOX_UNBLOCK_REQUEST_KEY + i, json);
		}
		
		PlayerPrefs.SetInt(Constants.OUTBOX_LIVES_REQUEST_COUNT_KEY, outboxLivesRequests.Count);
		PlayerPrefs.SetInt(Constants.OUTBOX_UNBLOCK_REQUEST_COUNT_KEY, outboxUnblockRequests.Count);

		PPManager.Save();
	}

	/// <summary>
	/// outBoxMessageType must be one of the two outbox key prefixes; any other value adds nothing.
	/// An existing request to the same target is removed first, so repeated requests to one friend
	/// replace each other rather than accumulate.
	/// </summary>
	public void AddOutboxMessage(string bbid, string outBoxMessageType)
	{
		Message msg = new Message();
		msg.targetBBUuid = bbid;
		// Stored as UTC ticks in decimal text, which RequestTimeRateExceeded parses back with
		// Convert.ToInt64.
		msg.timeStamp = System.DateTime.UtcNow.Ticks.ToString();

		if (outBoxMessageType == Constants.OUTBOX_LIVES_REQUEST_KEY)
		{
			DeleteOutboxMessage(bbid, Constants.LIVES_REQUEST);
			outboxLivesRequests.Add(msg);
		}
		else if (outBoxMessageType == Constants.OUTBOX_UNBLOCK_REQUEST_KEY)
		{
			DeleteOutboxMessage(bbid, Constants.UNBLOCK_REQUEST);
			outboxUnblockRequests.Add(msg);
		}
		else
		{

			//error
		}
	}

	/// <summary>
	/// Chooses the list by message text, defaulting to the lives list for any other value, and
	/// removes only the first entry whose target matches.
	/// </summary>
	private void DeleteOutboxMessage(string bbuuid, string messageType)
	{
		List<Message> outboxRequests = outboxLivesRequests;
		
		if (messageType == Constants.LIVES_REQUEST)
		{
			outboxRequests = outboxLivesRequests;
		}
		if (messageType == Constants.UNBLOCK_REQUEST)
		{
			outboxRequests = outboxUnblockRequests;
		}
		
		for (int i = 0; i < outboxRequests.Count; i++)
		{
			if (outboxRequests[i].targetBBUuid == bbuuid)
			{
				outboxRequests.RemoveAt(i);
				return;
			}
		}
	}
	
	public static int InboxMessagesCount()
	{
		return inboxMessages.Count;
	}
	
	public void RemoveInboxMessage(Message message)
	{
		inboxMessages.Remove(message);
	}

	/// <summary>
	/// Rebuilds selectableContacts from Facebook friends who have the app installed; nothing is
	/// added when friends have not been collected. A friend is listed only when
	/// AllowedToSendRequest passes, and for the unblock window only when their unlock key for the
	/// current level set is valid. Other window types produce an empty list.
	/// </summary>
	public void UpdateSelectableContacts(PubnubWindowType windowType)
	{
		currWindowType = windowType;

		selectableContacts.Clear();

		List<Contact> contacts = new List<Contact>();
		if (FacebookAPI.FriendsCollected)
		{
			foreach (FacebookFriend friend in FacebookAPI.FacebookFriends)
			{
				if (friend.Installed)
				{
					contacts.Add(new Contact(friend.Name, friend.ID));
				}
			}
		}
		else
		{
		}

		foreach (Contact c in contacts)
		{
			// Contains uses Contact.Equals, which compares IDs, so a friend who appears twice is
			// listed once.
			if (AllowedToSendRequest(c.ID, windowType) && !selectableContacts.Contains(c))
			{
				if (windowType == PubnubWindowType.LivesRequestWindow)
				{
					selectableContacts.Add(new Contact(c.Name, c.ID));
				}
				else if (windowType == PubnubWindowType.UnblockRequestWindow && Window.unlockNewLevelsWindow.IsUnlockKeyValid(c.ID, Window.levelSet))
				{
					selectableContacts.Add(new Contact(c.Name, c.ID));
				}
			}
		}
	}

	public void ResetToggleSwitches()
	{
		foreach (Contact con in selectableContacts)
		{
			con.selected = false;
		}
	}

	private void DeleteContactFromSelectableContacts(string bbuuid)
	{
		for (int i = 0; i < selectableContacts.Count; i++)
		{
			if (selectableContacts[i].ID == bbuuid)
			{
				selectableContacts.RemoveAt(i);
				return;
			}
		}
	}

	private bool AllowedToSendRequest(string bbid, PubnubWindowType windowType) //  message can be resent only on a later day than the last one
	{
		// A friend with no entry in the chosen list is allowed, and only the first matching entry
		// is checked. Window types other than the two request windows search an empty list and so
		// always allow.
		List<Message> list = new List<Message>();
		if (windowType == PubnubWindowType.LivesRequestWindow)
			list = outboxLivesRequests;
		else if (windowType == PubnubWindowType.UnblockRequestWindow)
			list = outboxUnblockRequests;
		
		foreach (Message message in list)
		{
			if (message.targetBBUuid == bbid)
			{
				if (RequestTimeRateExceeded(message.timeStamp, false))
					return true;
				else
					return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Compares the current UTC time with the stored ticks and returns true when the current year
	/// is later or the current day-of-year is later. For example, a request stamped at 23:00 on day
	/// 40 is still blocked at 23:30 that day and allowed at 00:10 on day 41. Non-numeric text makes
	/// Convert.ToInt64 throw FormatException.
	/// </summary>
	private bool RequestTimeRateExceeded(string time, bool isPhpTime = false)
	{
		if (GameDefines.DebugMode)
			return true;
		
		System.DateTime currTime = System.DateTime.UtcNow;
		System.DateTime pastTime = new System.DateTime(System.Convert.ToInt64(time));

		if (currTime.Year > pastTime.Year || currTime.DayOfYear > pastTime.DayOfYear)
			return true;
		
		return false;
	}
	
	/// <summary>
	/// The inbox window gets a fresh list built from inboxMessages, with names looked up from
	/// Facebook and each message text carried in Contact.message. Other windows rebuild and receive
	/// the shared selectableContacts, so callers holding that list see later rebuilds.
	/// </summary>
	public List<Contact> GetSelectableContacts(PubnubWindowType windowType)
	{
		if (windowType == PubnubWindowType.InboxWindow)
		{
			currWindowType = windowType;

			List<Contact> contacts = new List<Contact>();
			DebugConsole.Log("inboxMessages.Count: " + inboxMessages.Count);
			for (int i = 0; i < inboxMessages.Count; i++)
			{
				string friendsName = FacebookAPI.GetFriendsNameByID(inboxMessages[i].senderBBUuid);
				contacts.Add(new Contact(friendsName, inboxMessages[i].senderBBUuid, inboxMessages[i].message));
			}

			DebugConsole.Log("inbox messages count: " + contacts.Count);
			return contacts;
		}

		UpdateSelectableContacts(windowType);
		DebugConsole.Log("selectableContacts: " + selectableContacts.Count);
		return selectableContacts;
	}

	public List<Contact> GetCurrentSelectableContacts(PubnubWindowType windowType)
	{
		if (currWindowType == windowType)
		{
			return selectableContacts;
		}

		return new List<Contact>();
	}

	/// <summary>
	/// Self-sent messages are ignored. Lives answers are always appended, so several can stack. An
	/// unblock answer is appended only when its unlock key is valid and no answer from the same
	/// sender for the same level exists. Requests replace the stored request of the same kind from
	/// that sender, and any other message text is dropped.
	/// </summary>
	public void AddInboxMessage(Message message)
	{
		if (message.senderBBUuid == SocialFeaturesHelper.SelfID)
			return;

		if (message.name == null)
			message.name = SocialFeaturesHelper.GetFriendsName(message.senderBBUuid);

		if (message.message == Constants.LIVES_ANSWER)
		{
			inboxMessages.Add(message);
		}

		if (message.message == Constants.UNBLOCK_ANSWER && Window.unlockNewLevelsWindow.IsUnlockKeyValid(message.senderBBUuid, message.levelToUnlock))
		{

			foreach (Message inboxMessage in inboxMessages)
			{
				if (inboxMessage.message == Constants.UNBLOCK_ANSWER && inboxMessage.senderBBUuid == message.senderBBUuid && inboxMessage.levelToUnlock == message.levelToUnlock)
				{
					return;
				}
			}

			inboxMessages.Add(message);
		}

		if (message.message == Constants.LIVES_REQUEST || message.message == Constants.UNBLOCK_REQUEST)
		{
			UpdateInboxRequest(message);
		}
	}

	/// <summary>
	/// Copy overwrites the matching object in place, so any reference to it sees the newer fields,
	/// including the timestamp.
	/// </summary>
	private void UpdateInboxRequest(Message message)
	{
		foreach (Message inboxMessage in inboxMessages)
		{
			if (inboxMessage.senderBBUuid == message.senderBBUuid && inboxMessage.message == message.message)
			{
				inboxMessage.Copy(message);
				return;
			}
		}
		inboxMessages.Add(message);
	}

	public void ResetContactsToggleSwitches()
	{
		foreach (Contact con in selectableContacts)
		{
			con.selected = false;
		}
	}

	public void ClearInboxMessages()
	{
		inboxMessages.Clear();
	}
}
