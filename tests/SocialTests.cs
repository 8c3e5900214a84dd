/*
 * Exercises the friends' lives and unlock messages end to end: players are started on the map
 * through SocialScene, messages go through SocialAPI or PubnubAdapter, and the tests read
 * ContactManager's static inbox and outbox, the background envelope and the friends list. Messages
 * sent to a player before that player starts are fetched after a couple of frames. Since the
 * mailbox and boxes are static, each test uses player ids with its own prefix.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// Friends' requests and the inbox. The server's mailbox and the boxes are static, so each test
/// uses player ids of its own.
/// </summary>
public class SocialTests
{
    private static List<string> Offered(SocialScene scene)
    {
        // The names the lives-request window would offer, in list order.
        return scene.contacts.GetSelectableContacts(PubnubWindowType.LivesRequestWindow).Select(c => c.Name).ToList();
    }

    [Fact]
    public void LivesRequestListShowsEachFriendWhoHasTheGameOnce()
    {
        // Cy's flag is false and Bob is listed twice under one id, so one row for Bob is expected.
        SocialScene a = SocialScene.Player("list-a", SocialScene.Friend("Bob", "list-b"),
            new FacebookFriend("Cy", "list-c", false), SocialScene.Friend("Bob again", "list-b"));

        Assert.Equal(1, a.list.UpdateContactList(PubnubWindowType.LivesRequestWindow));
        Assert.Equal("Bob", a.list.GetComponentInChildren<TextMesh>().text);
    }

    [Fact]
    public void FriendAskedForALifeIsNotOfferedAgainThatDay()
    {
        SocialScene a = SocialScene.Player("ask-a", SocialScene.Friend("Bob", "ask-b"), SocialScene.Friend("Cy", "ask-c"));

        // A lives request already in the outbox for Bob takes him off that window's list.
        a.contacts.AddOutboxMessage("ask-b", Constants.OUTBOX_LIVES_REQUEST_KEY);

        Assert.Equal(new[] { "Cy" }, Offered(a));
    }

    [Fact]
    public void LivesRequestReachesTheFriendsInboxThroughTheServersFileWithTheSendersName()
    {
        SocialScene.Player("mail-a", SocialScene.Friend("Bob", "mail-b"));
        PubnubAdapter.SendMessage("mail-b", Constants.LIVES_REQUEST);
        // 60 frames let the adapter's send reach the server.
        Engine.Frames(60);
        // The server starts again: it reads its mailbox from the file.
        typeof(SocialAPI).GetField("mailbox", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

        SocialScene b = SocialScene.Player("mail-b", SocialScene.Friend("Alice", "mail-a"));
        Engine.Frames(2);

        Message request = Assert.Single(ContactManager.InboxMessages);
        // The name comes from the receiver's friends list ("Alice"), not from the sender's own
        // entry.
        Assert.Equal(new[] { "mail-a", "Alice", Constants.LIVES_REQUEST }, new[] { request.senderBBUuid, request.name, request.message });
        Assert.Equal("1", b.background.envelopeText.text);
        Assert.True(b.background.envelope.activeSelf);
    }

    [Fact]
    public void SendWithTheInboxOpenAnswersTheSelectedRequestAndTakesItOut()
    {
        // The request is in the server before the receiving player starts, so it is fetched on
        // start.
        SocialScene.Mail("answer-a", "answer-b", Constants.LIVES_REQUEST);
        SocialScene b = SocialScene.Player("answer-b", SocialScene.Friend("Alice", "answer-a"));
        Engine.Frames(2);
        b.list.UpdateContactList(PubnubWindowType.InboxWindow);
        // Selecting row 0, the only request, decides which message Send answers.
        MapScene.TapRow(0);

        Program.Send();
        Engine.Frames(60);

        Assert.Empty(ContactManager.InboxMessages);
        Assert.False(b.background.envelope.activeSelf);
        // Signing in as the sender shows that the answer went back through the server.
        SocialScene.Player("answer-a", SocialScene.Friend("Bob", "answer-b"));
        Engine.Frames(2);
        Message answer = Assert.Single(ContactManager.InboxMessages);
        Assert.Equal(new[] { "answer-b", Constants.LIVES_ANSWER }, new[] { answer.senderBBUuid, answer.message });
    }

    [Fact]
    public void InboxAndOutboxOutliveAQuit()
    {
        SocialScene.Mail("keep-b", "keep-a", Constants.LIVES_ANSWER);
        SocialScene a = SocialScene.Player("keep-a", SocialScene.Friend("Bob", "keep-b"));
        a.contacts.AddOutboxMessage("keep-b", Constants.OUTBOX_LIVES_REQUEST_KEY);
        Engine.Frames(2);

        // Restart empties the in-memory boxes, so what remains afterwards was loaded from
        // PlayerPrefs.
        a = SocialScene.Restart(a);
        Engine.Frames(2);

        // The answer is not fetched a second time either.
        Assert.Equal("keep-b", Assert.Single(ContactManager.InboxMessages).senderBBUuid);
        // The outbox entry for Bob survived, so the lives window offers nobody.
        Assert.Empty(Offered(a));
    }

    [Fact]
    public void InboxListRowsAreSelectedByTapAndAllAtOnce()
    {
        SocialScene.Mail("rows-a", "rows-b", Constants.LIVES_REQUEST);
        SocialScene.Mail("rows-c", "rows-b", Constants.LIVES_ANSWER);
        SocialScene b = SocialScene.Player("rows-b", SocialScene.Friend("Alice", "rows-a"), SocialScene.Friend("Cy", "rows-c"));
        Engine.Frames(2);

        Assert.Equal(2, b.list.UpdateContactList(PubnubWindowType.InboxWindow));
        List<SelectableButton> rows = b.list.GetContacts();
        Assert.Equal("Alice asks\nyou to send a life!", rows[0].GetComponentInChildren<TextMesh>().text);
        Assert.Equal("Cy\ngave you a life!", rows[1].GetComponentInChildren<TextMesh>().text);

        MapScene.TapRow(1);
        // A tap selects only the tapped row and shows the "On" sprite.
        Assert.Equal(new[] { false, true }, rows.Select(r => r.Selected));
        Assert.Equal("On", rows[1].GetComponent<SpriteRenderer>().sprite.name);

        b.list.SelectAll();
        Assert.All(rows, r => Assert.True(r.Selected));
        b.list.DeselectAll();
        // DeselectAll both clears the flags and shows the "Off" sprite on each row.
        Assert.All(rows, r => Assert.Equal("Off", r.GetComponent<SpriteRenderer>().sprite.name));
        Assert.All(rows, r => Assert.False(r.Selected));
    }

    [Fact]
    public void UnlockAnswerIsKeptOnceAndOnlyForALockedLevel()
    {
        // Only a quest opens a key level; the map's tests open the first one, none the last.
        int locked = GameLevelManagerScript.keyLevels.Last();
        SocialScene.Mail("key-a", "key-b", Constants.UNBLOCK_ANSWER, locked);
        SocialScene.Mail("key-a", "key-b", Constants.UNBLOCK_ANSWER, locked);
        // Two equal answers for a locked level and one for level 1, which is open, must leave just
        // one message.
        SocialScene.Mail("key-a", "key-b", Constants.UNBLOCK_ANSWER, 1);
        SocialScene.Player("key-b", SocialScene.Friend("Alice", "key-a"));
        Engine.Frames(2);

        Assert.Equal(locked, Assert.Single(ContactManager.InboxMessages).levelToUnlock);
    }

    [Fact]
    public void UnreadableStoredInboxEntryDoesNotHideTheNextOnes()
    {
        SocialScene.SignIn("load-b", SocialScene.Friend("Alice", "load-a"));
        Message stored = new Message();
        stored.senderBBUuid = "load-a";
        stored.targetBBUuid = "load-b";
        stored.message = Constants.LIVES_REQUEST;
        stored.timeStamp = "1";
        // The count says 2, but only entry 1 holds a serialized message; entry 0 cannot be read.
        PlayerPrefs.SetInt(Constants.INBOX_MESSAGE_COUNT_KEY, 2);
        PlayerPrefs.SetString(Constants.INBOX_MESSAGE_KEY + 0, "");
        PlayerPrefs.SetString(Constants.INBOX_MESSAGE_KEY + 1, JsonConvert.SerializeObject(stored));

        SocialScene.Build();

        // The readable entry still loads, with its name taken from the friends list.
        Assert.Equal("Alice", Assert.Single(ContactManager.InboxMessages).name);
    }

    [Fact]
    public void MessageWithoutTextReceiverOrSenderDoesNotStopTheOnesAfterIt()
    {
        SocialScene.Player("skip-b");
        SocialAPIMessage[] broken =
        {
            new SocialAPIMessage("skip-a", "skip-b", null, 5, 0),
            new SocialAPIMessage("skip-a", null, Constants.LIVES_REQUEST, 5, 0),
            new SocialAPIMessage(null, "skip-b", Constants.LIVES_REQUEST, 5, 0)
        };

        for (int i = 0; i < broken.Length; i++)
        {
            // Each round sends one broken message followed by a valid one from a new sender, so
            // the inbox must grow by exactly one per round: 1, 2, then 3.
            PubnubAdapter.HandleInboxMessages(new[] { broken[i], new SocialAPIMessage("skip-" + i, "skip-b", Constants.LIVES_REQUEST, 6, 0) });
            Assert.Equal(i + 1, ContactManager.InboxMessagesCount());
        }
    }
}
