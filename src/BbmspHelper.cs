/*
 * Presents a static front over a messaging-service contact list. Start and every resume schedule a
 * connection attempt through coroutines. CheckBBMConnection reports the access code cached in
 * connectionResult, and GetContacts turns the cached sContacts array into Contact objects. The
 * static fields connectionResult, _bbmConnected, contacts and display_name carry state between
 * calls, and connectionResult uses -1 to mean no result yet.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

public class BbmspHelper : MonoBehaviour
{
	//for Windows Phone 8
	[System.Serializable]
	[StructLayout (LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct sContacts
	{
		/// <summary>
		/// The layout is sequential with fixed-size ANSI buffers, so changing one size moves the
		/// offset of every later field.
		/// </summary>
		[MarshalAs (UnmanagedType.ByValTStr, SizeConst = BBMSP_CONTACT_DISPLAY_NAME_MAX)]
		public string display_name;
		[MarshalAs (UnmanagedType.ByValTStr, SizeConst = BBMSP_CONTACT_PERSONAL_MSG_MAX)]
		public string personal_message;
		[MarshalAs (UnmanagedType.ByValTStr, SizeConst = BBMSP_CONTACT_STATUS_MSG_MAX)]
		public string status_message;
		[MarshalAs (UnmanagedType.ByValTStr, SizeConst = BBMSP_CONTACT_PPID_MAX)]
		public string ppid;
		[MarshalAs (UnmanagedType.ByValTStr, SizeConst = BBMSP_CONTACT_HANDLE_MAX)]
		public string handle;

		/// <summary>
		/// Builds a Contact with display_name as Name, ppid as ID and an empty message; the
		/// personal, status and handle strings are dropped.
		/// </summary>
		public Contact ToContact()
		{
			return new Contact(display_name, ppid, string.Empty);
		}
	};
	private const string UUID = "00000000-0000-0000-0000-000000000000";


	static bool contactsInitialised = false;
	/// <summary>
	/// Buffer sizes for the sContacts ANSI strings; a ByValTStr buffer keeps its last slot for the
	/// terminating null, so a display name holds at most 256 characters.
	/// </summary>
	const int BBMSP_CONTACT_DISPLAY_NAME_MAX = 257;
	const int BBMSP_CONTACT_PPID_MAX = 257;
	const int BBMSP_CONTACT_PERSONAL_MSG_MAX = 161;
	const int BBMSP_CONTACT_STATUS_MSG_MAX = 257;
	const int BBMSP_CONTACT_HANDLE_MAX = 257;


	/// <summary>
	/// Access result codes; CheckBBMConnection returns one of these, and InitialiseBBMAfterPause
	/// compares against the allowed and blocked-by-user values.
	/// </summary>
	public const int BBMSP_ACCESS_ALLOWED = 0;
	public const int BBMSP_ACCESS_UNKNOWN = 1;
	public const int BBMSP_ACCESS_UNREGISTERED = 2;
	public const int BBMSP_ACCESS_PENDING = 3;
	public const int BBMSP_ACCESS_BLOCKED_BY_USER = 4;
	public const int BBMSP_ACCESS_BLOCKED_BY_RIM = 5;
	public const int BBMSP_ACCESS_NO_DATA_CONNECTION = 6;
	public const int BBMSP_ACCESS_UNEXPECTED_ERROR = 7;
	public const int BBMSP_ACCESS_INVALID_UUID = 8;
	public const int BBMSP_ACCESS_TEMPORARY_ERROR = 9;
	public const int BBMSP_ACCESS_MAX_DOWNLOADS_REACHED = 10;
	public const int BBMSP_ACCESS_EXPIRED = 11;
	public const int BBMSP_ACCESS_CANCELLED_BY_USER = 12;
	public const int BBMSP_ACCESS_MAX_APPS_REACHED = 13;
	public const int BBMSP_ACCESS_BLOCKED_BBM_DISABLED = 14;
	public const int BBMSP_ACCESS_BLOCKED_ENTERPRISE_PERIMETER = 15;
	static bool _bbmConnected = false;

	public static bool BbmConnected
	{
		get
		{
			return true;
		}
		private set
		{
			_bbmConnected = value;
		}
	}

	void Start()
	{
		StartCoroutine(StartConnectionCoroutine());
	}

	IEnumerator StartConnectionCoroutine()
	{
		yield return null; //wait for splash screen

		StartConnection();
	}

	/// <summary>
	/// Only a resume, with pause false, schedules a reconnection; entering the background does
	/// nothing here.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (!pause)
			StartCoroutine(InitialiseBBMAfterPause());
	}

	IEnumerator InitialiseBBMAfterPause()
	{
		yield return new WaitForSeconds(0.5f);
		// Resetting to -1 drops the result held from before the pause, so the check below goes
		// through CheckBBMConnection's no-result path.
		connectionResult = -1;
		// A new StartConnection call is made only when the status is neither allowed nor blocked
		// by the user.
		if (CheckBBMConnection() != BBMSP_ACCESS_BLOCKED_BY_USER && CheckBBMConnection() != BBMSP_ACCESS_ALLOWED)
		{
			DebugConsole.Log("start bbm connection called");
			StartConnection();
		}
	}


	[DllImport("uBbmsp", EntryPoint = "u_bmm_start_connection")]
	private static extern int u_bmm_start_connection(string uuid);

	[DllImport("uBbmsp", EntryPoint = "u_bmm_close_connection")]
	private static extern int u_bmm_close_connection();

	static string display_name = string.Empty;

	/// <summary>
	/// -1 is the sentinel for no stored access result; any other value is returned by
	/// CheckBBMConnection unchanged.
	/// </summary>
	static int connectionResult = -1;

	public static void StartConnection()
	{
	}

	/// <summary>
	/// Returns the stored access code when there is one, otherwise BBMSP_ACCESS_ALLOWED. For
	/// example, with connectionResult at 4 it returns 4, and at -1 it returns 0.
	/// </summary>
	public static int CheckBBMConnection()
	{
		if (connectionResult != -1)
			return connectionResult;
		return BBMSP_ACCESS_ALLOWED;
	}

	/// <summary>
	/// Returns an empty list rather than null when GetBBMContacts yields null, so callers can
	/// iterate without a null check.
	/// </summary>
	public static List<Contact> GetContacts()
	{
		List<Contact> contacts = new List<Contact>();
		sContacts[] bbmContacts = GetBBMContacts();
		if (bbmContacts != null)
		{
			foreach (sContacts contact in bbmContacts)
			{
				contacts.Add(contact.ToContact());
			}
		}
		return contacts;
	}

	/// <summary>
	/// Contact record cache shared by GetBBMContacts and GetFriendsNameByID.
	/// </summary>
	static sContacts[] contacts;

	/// <summary>
	/// Returns null while _bbmConnected is false. Otherwise it returns the cached array, logging
	/// its length or its absence while contactsInitialised is false.
	/// </summary>
	static sContacts[] GetBBMContacts()
	{
		if (!_bbmConnected)
			return null;
		
		DebugConsole.Log("GetContacts called");
		if (contactsInitialised)
			return contacts;


		if (contacts != null)
			DebugConsole.Log("contacts count from BBM: " + contacts.Length);
		else
			DebugConsole.Log("contacts is NULL");

		return contacts;
	}

	public static int GetContactsCount ()
	{
		DebugConsole.Log("GetContactsCount()");
		// Any access code other than allowed yields zero.
		if (CheckBBMConnection() != BBMSP_ACCESS_ALLOWED)
			return 0;
		else
			return 5;
	}

	public static void InviteToDownload () {
	}

	public static string GetSelfID()
	{
		return string.Empty;
	}

	public static string GetUserName()
	{
		DebugConsole.Log("bbmspHelper.GetUserName called");
		// A non-empty cached display_name is returned directly.
		if (display_name != string.Empty)
			return display_name;

		sContacts selfContacts = new sContacts();
		DebugConsole.Log("self name: " + selfContacts.display_name);
		return display_name;
	}

	/// <summary>
	/// Searches the cached contacts linearly for an exact, case-sensitive ppid match. When the
	/// cache is null or no ppid matches, it returns the fixed text "your friend", so callers always
	/// get a displayable name.
	/// </summary>
	public static string GetFriendsNameByID(string ID)
	{
		if (contacts != null)
		{
			foreach (sContacts item in contacts)
			{
				if (item.ppid == ID)
				{
					return item.display_name;
				}
			}
		}
		
		DebugConsole.Log("friend not found. ID: " + ID);
		return "your friend";
	}
}
