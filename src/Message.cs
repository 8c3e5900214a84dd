/*
 * Plain data record for one social message, which ContactManager stores as JSON in PlayerPrefs;
 * message holds a request or answer text from Constants, and Copy overwrites every field from
 * another instance.
 */
using UnityEngine;

public class Message
{
	public string name;
	public string senderBBUuid;	//  sender
	public string targetBBUuid; //  receiver
	public string message;
	public int levelToUnlock;
	public string timeStamp;
	
	public Message ()
	{

	}

	public void Copy(Message msg)
	{
		name = msg.name;
		senderBBUuid = msg.senderBBUuid;
		targetBBUuid = msg.targetBBUuid;
		message = msg.message;
		levelToUnlock = msg.levelToUnlock;
		timeStamp = msg.timeStamp;
	}

	public override string ToString()
	{
		return string.Format("sender: {0}; receiver: {1}; message: {2}; arg: {3}; time: {4}", senderBBUuid, targetBBUuid, message, levelToUnlock, timeStamp);
	}
}
