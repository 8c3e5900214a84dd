/// <summary>
/// Shared constants. The four request and answer texts are the message bodies compared in
/// ContactManager and SelectableButton. The inbox and outbox keys are PlayerPrefs prefixes that
/// take an index suffix, such as inbox_message_0, with separate keys holding each list's count.
/// </summary>
public class Constants
{
	public const string LIVES_REQUEST = "Lives request";
	public const string UNBLOCK_REQUEST = "Unblock request";
	
	public const string LIVES_ANSWER = "Lives answer";
	public const string UNBLOCK_ANSWER = "Unblock answer";
	
	public const int SAVE_LAST_UPDATE_TIME_MESSAGE = 2;

	public const string INBOX_MESSAGE_KEY = "inbox_message_";
	public const string INBOX_MESSAGE_COUNT_KEY = "inbox_message_count";
	public const string OUTBOX_LIVES_REQUEST_KEY = "outbox_lives_request_";
	public const string OUTBOX_LIVES_REQUEST_COUNT_KEY = "outbox_lives_count";
	public const string OUTBOX_UNBLOCK_REQUEST_KEY = "outbox_unblock_request_";
	public const string OUTBOX_UNBLOCK_REQUEST_COUNT_KEY = "outbox_unblock_count";
	
	public const int UPDATE_NOTIFICATIONS_TEXT_MESSAGE = 1;

	public const string DEBUG_CHANNEL = "debug";

	public const int BOOSTER_WHEEL_PRIZE_CLAIMED = 103;
}
