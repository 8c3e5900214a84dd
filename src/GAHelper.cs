/*
 * Static helpers that build colon-separated event ids and pass each one to GA.API.Design.NewEvent.
 */
using System;

public class GAHelper
{
	public GAHelper()
	{
	}

	/// <summary>
	/// An empty error adds nothing; any other value is appended after a colon. For example, action
	/// X with error NoFill gives AdMob:X:NoFill. A null error is not equal to string.Empty and
	/// yields a trailing colon.
	/// </summary>
	public static void AdMobAction(AdMobAction action, string error = "")
	{
		if (error != string.Empty)
		{
			error = string.Concat(":", error);
		}
		GA.API.Design.NewEvent(string.Concat("AdMob:", action, error));
	}

	public static void AutoInviteToDownload()
	{
		GA.API.Design.NewEvent("BBM:InviteFriends:Auto");
	}

	public static void IAPException(string sku, string errorMessage)
	{
		GA.API.Design.NewEvent(string.Concat(new string[] { "IAP:SKU:", sku, ":Exception:", errorMessage }));
	}

	/// <summary>
	/// Always sends the general invite event first. It then sends one funnel event for a lives
	/// request window or an unblock request window; other window types send only the first event.
	/// </summary>
	public static void InviteToDownload(PubnubWindowType type)
	{
		GA.API.Design.NewEvent("BBM:InviteFriends");
		if (type == PubnubWindowType.LivesRequestWindow)
		{
			GA.API.Design.NewEvent("Funnel:BuyLives:PubNubLivesRequest:InviteFriends");
			return;
		}
		if (type != PubnubWindowType.UnblockRequestWindow)
		{
			return;
		}
		GA.API.Design.NewEvent("Funnel:UnlockLevels:PubNubUnlockRequest:InviteFriends");
	}

	/// <summary>
	/// D3 pads the number to at least three digits, so 7 becomes 007 while 1234 stays 1234.
	/// </summary>
	public static void KeyAccepted(int level)
	{
		GA.API.Design.NewEvent(string.Concat("BBM:Accept:UnlockKey:LevelSet:", level.ToString("D3")));
	}

	public static void KeyRequestAccepted(int level)
	{
		GA.API.Design.NewEvent(string.Concat("BBM:Request:Answer:UnlockKey:LevelSet:", level.ToString("D3")));
	}

	public static void LifeAccepted()
	{
		GA.API.Design.NewEvent("BBM:Accept:Life");
	}

	public static void LifeRequested()
	{
		GA.API.Design.NewEvent("BBM:Request:Send:Life");
	}

	public static void LifeRequestAccepted()
	{
		GA.API.Design.NewEvent("BBM:Request:Answer:Life");
	}

	public static void PubnubOpenedWithLivesRequest()
	{
		GA.API.Design.NewEvent("Funnel:BuyLives:PubNubLivesRequest");
	}

	public static void UnlockKeyRequested(int levelSet)
	{
		GA.API.Design.NewEvent(string.Concat("BBM:Request:Send:UnlockKey:LevelSet:", levelSet.ToString("D3")));
	}

	public static void WrongWindowType()
	{
		GA.API.Design.NewEvent("BBM:Request:Error:Wrong request window type!!!");
	}
}
