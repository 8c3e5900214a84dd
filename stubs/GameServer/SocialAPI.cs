// Stands in for the game server's message service: a mailbox in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mailbox is static, so it outlives Engine.Reset: players simulated one after the other in
/// one process reach each other's messages.
/// </summary>
public class SocialAPI
{
    public static readonly SocialAPI Instance = new SocialAPI();

    private static readonly List<SocialAPIMessage> mailbox = new List<SocialAPIMessage>();
    /// <summary>
    /// Runs the deliveries; made again when a reset has destroyed it.
    /// </summary>
    private static Courier courier;

    /// <summary>
    /// Stamps each message with the server time (Unix seconds) and keeps it.
    /// </summary>
    public void SendMessage(SocialAPIMessage[] messages)
    {
        int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        foreach (SocialAPIMessage message in messages)
        {
            message.timeStamp = now;
            mailbox.Add(message);
        }
    }

    /// <summary>
    /// Hands the receiver's messages stamped at or after fromTime to
    /// PubnubAdapter.HandleInboxMessages on the next frame, as an answer from the network would.
    /// </summary>
    public void RecieveMessages(string receiverId, string fromTime)
    {
        int from = int.Parse(fromTime);
        SocialAPIMessage[] found = mailbox.FindAll(m => m.receiver == receiverId && m.timeStamp >= from).ToArray();

        if (courier == null)
        {
            courier = new GameObject("SocialAPI").AddComponent<Courier>();
        }
        courier.StartCoroutine(Deliver(found));
    }

    private static IEnumerator Deliver(SocialAPIMessage[] messages)
    {
        yield return null;
        PubnubAdapter.HandleInboxMessages(messages);
    }

    private class Courier : MonoBehaviour
    {
    }
}
