/// <summary>
/// A message as the game server sends and keeps it; timeStamp is in server seconds.
/// </summary>
public class SocialAPIMessage
{
    public string sender;
    public string receiver;
    public string message;
    public int timeStamp;
    public int levelToUnlock;

    public SocialAPIMessage(string sender, string receiver, string message, int timeStamp, int levelToUnlock)
    {
        this.sender = sender;
        this.receiver = receiver;
        this.message = message;
        this.timeStamp = timeStamp;
        this.levelToUnlock = levelToUnlock;
    }

    /// <summary>
    /// The name is left null for ContactManager to look up.
    /// </summary>
    public Message ToMessage()
    {
        Message msg = new Message();
        msg.senderBBUuid = sender;
        msg.targetBBUuid = receiver;
        msg.message = message;
        msg.levelToUnlock = levelToUnlock;
        msg.timeStamp = timeStamp.ToString();
        return msg;
    }
}
