/*
 * Checks small services, one test each: the TextPool effect pool, the development label
 * GameDefines shows, delayed notifications, GAHelper's event ids and TextSplicer's line splitting.
 * Static state is reset before a test uses it (TextPool's instance, the recorded GA events) or
 * after it (GameDefines' flags), so tests do not leak into each other.
 */
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using BlackBerryTools;
using UnityEngine;
using Xunit;

public class SmallPiecesTests
{
    [Fact]
    public void TextPoolShowsTwoTextsAtOnceAndReusesAClosedOne()
    {
        TestSetup.NewScene();
        FieldInfo instance = typeof(TextPool).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
        // Nulling the private static instance makes TextPool.Instance build a new pool whose
        // parent has no effects yet.
        instance.SetValue(null, null);
        GameObject prefab = Engine.Prefab("TextEffect");
        // The prefab holds a TextEffect wired to its own TextMesh and is registered under
        // "TextEffect", the name the pool loads.
        prefab.AddComponent<TextEffect>().textMesh = prefab.AddComponent<TextMesh>();
        Engine.Register("TextEffect", prefab);

        TextPool.Instance.PlayEffect("a", Color.red, Vector3.zero);
        TextPool.Instance.PlayEffect("b", Color.red, Vector3.zero);
        // The pool's private parent object is read so its children, active or not, can be counted.
        GameObject parent = (GameObject)typeof(TextPool).GetField("parent", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(TextPool.Instance);
        TextEffect[] effects = parent.GetComponentsInChildren<TextEffect>(true);
        Assert.Equal(new[] { "a", "b" }, effects.Select(e => e.textMesh.text).ToArray());
        Assert.All(effects, e => Assert.True(e.gameObject.activeSelf));

        // 60 frames let both effects finish and close.
        Engine.Frames(60);
        Assert.All(effects, e => Assert.False(e.gameObject.activeSelf));
        TextPool.Instance.PlayEffect("c", Color.red, Vector3.zero);
        // "c" reuses a closed effect, so the pool still has two.
        Assert.Equal(2, parent.GetComponentsInChildren<TextEffect>(true).Length);
        Assert.Single(effects, e => e.gameObject.activeSelf && e.textMesh.text == "c");

        // Each showing returns the effect to the pool once: after "c" closes, three texts get three effects.
        Engine.Frames(60);
        TextPool.Instance.PlayEffect("d", Color.red, Vector3.zero);
        TextPool.Instance.PlayEffect("e", Color.red, Vector3.zero);
        TextPool.Instance.PlayEffect("f", Color.red, Vector3.zero);
        // The texts are sorted before comparing because the order of the pool's children is not
        // the order of the calls.
        Assert.Equal(new[] { "d", "e", "f" }, parent.GetComponentsInChildren<TextEffect>(true).Select(e => e.textMesh.text).OrderBy(t => t).ToArray());
    }

    [Fact]
    public void GameDefinesShowsTheDevelopmentLabelOnlyInDebugMode()
    {
        TestSetup.NewScene();
        try
        {
            // The label starts shown; with localIapTesting off, GameDefines hides it and DebugMode
            // stays false.
            Assert.False(DevelopmentLabel(true).activeSelf);
            Assert.False(GameDefines.DebugMode);

            GameDefines.localIapTesting = true;
            // With localIapTesting on, the label that starts hidden is shown and DebugMode becomes
            // true.
            Assert.True(DevelopmentLabel(false).activeSelf);
            Assert.True(GameDefines.DebugMode);
        }
        finally
        {
            // Both statics go back to false so later tests see the default.
            GameDefines.localIapTesting = false;
            GameDefines.DebugMode = false;
        }
    }

    /// <summary>
    /// The label of a GameDefines put into the scene (Awake has run), shown or hidden at first.
    /// </summary>
    private static GameObject DevelopmentLabel(bool shown)
    {
        GameObject prefab = Engine.Prefab("GameDefines");
        GameObject label = new GameObject("DevelopmentBuildLabel");
        label.transform.parent = prefab.transform;
        label.SetActive(shown);
        prefab.AddComponent<GameDefines>().DevelopmentBuildLabel = label;
        // Instantiating the prefab runs Awake on the copy, and the copy's label reference points
        // to its own child, which is what gets returned.
        GameObject defines = (GameObject)Object.Instantiate(prefab);
        return defines.GetComponent<GameDefines>().DevelopmentBuildLabel;
    }

    [Fact]
    public void NotificationArrivesAfterItsDelayUnlessCancelled()
    {
        TestSetup.NewScene();
        // Check must succeed before notifications are used.
        Assert.True(NotificationHelper.Check());

        NotificationHelper.StartNotification("cancelled", "Lives", "Full", 1);
        NotificationHelper.CancelNotification("cancelled");
        // 1100 ms is the one-second delay plus 100 ms, so a notification that was still pending
        // would have arrived.
        Thread.Sleep(1100);
        Assert.False(NotificationHelper.WasNotifyArrived());

        NotificationHelper.StartNotification("kept", "Lives", "Full", 1);
        // Just after starting, before its delay, nothing has arrived yet.
        Assert.False(NotificationHelper.WasNotifyArrived());
        Thread.Sleep(1100);
        Assert.True(NotificationHelper.WasNotifyArrived());
    }

    [Fact]
    public void GAHelperRecordsEachEventId()
    {
        TestSetup.NewScene();
        // Events is a shared static list, so it is emptied first and only this test's ids are
        // compared.
        GA.API.Design.Events.Clear();

        GAHelper.InviteToDownload(PubnubWindowType.LivesRequestWindow);
        GAHelper.InviteToDownload(PubnubWindowType.UnblockRequestWindow);
        GAHelper.InviteToDownload(PubnubWindowType.InboxWindow);
        GAHelper.KeyAccepted(7);
        GAHelper.AdMobAction(AdMobAction.Loaded);
        GAHelper.AdMobAction(AdMobAction.FailedToLoad, "No fill");

        Assert.Equal(new[]
        {
            "BBM:InviteFriends", "Funnel:BuyLives:PubNubLivesRequest:InviteFriends",
            "BBM:InviteFriends", "Funnel:UnlockLevels:PubNubUnlockRequest:InviteFriends",
            "BBM:InviteFriends",
            "BBM:Accept:UnlockKey:LevelSet:007",
            "AdMob:Loaded",
            "AdMob:FailedToLoad:No fill"
        }, GA.API.Design.Events);
    }

    [Fact]
    public async Task SpliceGivesAWordTooLongForTheLineALineOfItsOwn()
    {
        // Run on a task so a Splice that never returns fails after 2000 ms instead of hanging the
        // test run.
        Task<string> splice = Task.Run(() => TextSplicer.Splice("a wonderful day", 6));

        Assert.Same(splice, await Task.WhenAny(splice, Task.Delay(2000)));
        // With width 6, the 9-letter "wonderful" does not fit, so it gets a line of its own; each
        // line begins with a space.
        Assert.Equal(" a\n wonderful\n day", await splice);
    }
}
