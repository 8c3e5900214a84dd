// Stands in for the game server's message service: a mailbox kept in a file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The mailbox is kept in a JSON file whose path is the MAILBOX_PATH environment variable (default
/// mailbox.json in the working folder), read when the server is first used and written on each send.
/// So players in separate runs, or one after the other in one process, reach each other's messages.
/// </summary>
public class SocialAPI
{
    public static readonly SocialAPI Instance = new SocialAPI();

    private static List<SocialAPIMessage> mailbox;
    /// <summary>
    /// Runs the deliveries; made again when a reset has destroyed it.
    /// </summary>
    private static Courier courier;

    private static string FilePath
    {
        get { return Environment.GetEnvironmentVariable("MAILBOX_PATH") ?? "mailbox.json"; }
    }

    private static List<SocialAPIMessage> Mailbox
    {
        get
        {
            if (mailbox == null)
            {
                mailbox = File.Exists(FilePath) ? JsonConvert.DeserializeObject<List<SocialAPIMessage>>(File.ReadAllText(FilePath)) : new List<SocialAPIMessage>();
            }
            return mailbox;
        }
    }

    /// <summary>
    /// Stamps each message with the server time (Unix seconds) and keeps it.
    /// </summary>
    public void SendMessage(SocialAPIMessage[] messages)
    {
        int now = 0;
        ServerTime.Instance.GetServerTime(time => now = time);
        foreach (SocialAPIMessage message in messages)
        {
            message.timeStamp = now;
            Mailbox.Add(message);
        }
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(Mailbox));
    }

    /// <summary>
    /// Hands the receiver's messages stamped at or after fromTime to
    /// PubnubAdapter.HandleInboxMessages on the next frame, as an answer from the network would.
    /// </summary>
    public void RecieveMessages(string receiverId, string fromTime)
    {
        int from = int.Parse(fromTime);
        SocialAPIMessage[] found = Mailbox.FindAll(m => m.receiver == receiverId && m.timeStamp >= from).ToArray();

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
