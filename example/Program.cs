using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the game on a level (the first argument, default 1), prints the board, then plays the moves
/// typed one a line as "y x y2 x2" (swipe the candy at row y, column x onto its neighbour at y2, x2)
/// until the level is over or the input ends. With the arguments "map PLAYER [FRIEND_ID:NAME ...]" it
/// signs the player in with those friends and starts on the level map; it takes presses one a line (a
/// level number, up, down, quest, and in the friends window lives, inbox, tap I and send), plays a
/// pressed level and then shows the map again.
/// </summary>
public static class Program
{
    /// <summary>
    /// The map button pressed in the last frames, as the game's menus hear it through Events.
    /// </summary>
    private static ButtonPress pressed;

    public static void Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "map")
        {
            PlayMap(args);
        }
        else
        {
            PlayLevel(args.Length > 0 ? int.Parse(args[0]) : 1);
        }
    }

    private static void PlayMap(string[] args)
    {
        List<FacebookFriend> friends = new List<FacebookFriend>();
        foreach (string friend in args.Skip(2))
        {
            friends.Add(new FacebookFriend(friend.Substring(friend.IndexOf(':') + 1), friend.Split(':')[0], true));
        }
        FacebookAPI.SignIn(args.Length > 1 ? args[1] : "player", friends.ToArray());
        Events.instance.AddListener<ButtonPress>(press => pressed = press);
        ScrollController scroll = OpenMap(0);
        PrintMap(scroll);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0] : "";
            int number;
            LevelView view = int.TryParse(command, out number) ? ViewOnScreen(scroll, number) : null;
            if (view != null)
            {
                MapScene.Tap(MapScene.LevelButton(view).transform.position);
            }
            else if (command == "up" || command == "down")
            {
                int slot = command == "up" ? scroll.maxElementOnScreen - 1 : 0;
                MapScene.Tap(MapScene.Piece(scroll, slot).Find(command == "up" ? "TopTransitionButton" : "BottomTransitionButton").position);
            }
            else if (command == "quest")
            {
                int slot = MapScene.Shown(MapScene.Piece(scroll, 1), "MapTransitionButton/Arrow") ? 1 : 0;
                MapScene.Tap(MapScene.Piece(scroll, slot).Find("MapTransitionButton").position);
            }
            else if (command == "lives" || command == "inbox")
            {
                MapScene.friendsList.UpdateContactList(command == "lives" ? PubnubWindowType.LivesRequestWindow : PubnubWindowType.InboxWindow);
            }
            else if (command == "tap" && words.Length == 2 && int.TryParse(words[1], out number))
            {
                MapScene.TapRow(number);
            }
            else if (command == "send")
            {
                Send();
            }
            else
            {
                Console.WriteLine("Press a level on screen by its number, or type up, down, quest, lives, inbox, tap I or send");
                continue;
            }
            // The engine keeps running while the player reads the screen.
            Engine.Frames(100);

            if (pressed != null && pressed.buttonName == "level_btn")
            {
                // The map scene unloads: its boxes are kept, as the game keeps them on pause and quit.
                MapScene.contactManager.SaveOutboxMessagesToPlayerPrefs();
                MapScene.contactManager.SaveInboxMessagesToPlayerPrefs();
                PlayLevel(pressed.levelNum);
                scroll = OpenMap(scroll.CurrentIndex);
            }
            else if (pressed != null)
            {
                Console.WriteLine(pressed.buttonName + " " + pressed.levelNum);
                if (pressed.buttonName == "questbutton_btn")
                {
                    Window.levelSet = pressed.levelNum;
                    MapScene.friendsList.UpdateContactList(PubnubWindowType.UnblockRequestWindow);
                    Engine.Frames(100);
                }
            }
            pressed = null;
            PrintMap(scroll);
        }
        Engine.Quit();
    }

    /// <summary>
    /// What the friends window's send button does. For an open lives or key list: the request to each
    /// selected friend, kept in the outbox. For the inbox: a life or a key for each selected request,
    /// and each selected message taken out of the inbox.
    /// </summary>
    public static void Send()
    {
        PubnubWindowType type = MapScene.contactManager.currWindowType;
        if (type == PubnubWindowType.InboxWindow)
        {
            foreach (SelectableButton row in MapScene.friendsList.GetContacts().Where(b => b.Selected).ToList())
            {
                Message message = row.associatedMessage;
                if (message.message == Constants.LIVES_REQUEST || message.message == Constants.UNBLOCK_REQUEST)
                {
                    string answer = message.message == Constants.LIVES_REQUEST ? Constants.LIVES_ANSWER : Constants.UNBLOCK_ANSWER;
                    PubnubAdapter.SendMessage(message.senderBBUuid, answer, answer == Constants.LIVES_ANSWER ? 0 : message.levelToUnlock);
                    Console.WriteLine(answer + " sent to " + row.contact.Name);
                }
                else
                {
                    Console.WriteLine(message.message + " from " + row.contact.Name + " taken");
                }
                MapScene.contactManager.RemoveInboxMessage(message);
            }
            Window.backgroundWindow.UpdateEnvelopeButton();
            MapScene.friendsList.UpdateContactList(PubnubWindowType.InboxWindow);
            return;
        }
        if (type != PubnubWindowType.LivesRequestWindow && type != PubnubWindowType.UnblockRequestWindow)
        {
            return;
        }
        bool lives = type == PubnubWindowType.LivesRequestWindow;
        string request = lives ? Constants.LIVES_REQUEST : Constants.UNBLOCK_REQUEST;
        foreach (Contact contact in MapScene.contactManager.GetCurrentSelectableContacts(type).Where(c => c.selected).ToList())
        {
            PubnubAdapter.SendMessage(contact.ID, request, lives ? 0 : Window.levelSet);
            MapScene.contactManager.AddOutboxMessage(contact.ID, lives ? Constants.OUTBOX_LIVES_REQUEST_KEY : Constants.OUTBOX_UNBLOCK_REQUEST_KEY);
            Console.WriteLine(request + " sent to " + contact.Name);
        }
    }

    /// <summary>
    /// A new map scene scrolled to that index.
    /// </summary>
    private static ScrollController OpenMap(int index)
    {
        Engine.Reset();
        ScrollController scroll = MapScene.Build();
        scroll.MapShift(index);
        MapScene.Settle();
        return scroll;
    }

    private static LevelView ViewOnScreen(ScrollController scroll, int number)
    {
        for (int slot = 0; slot < scroll.maxElementOnScreen; slot++)
        {
            foreach (LevelView view in MapScene.Piece(scroll, slot).GetComponentsInChildren<LevelView>(false))
            {
                if (MapScene.Text(view) == number.ToString())
                {
                    return view;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The pieces on screen from the top down: each level's number, then x when locked, a star for
    /// each star, &lt; for the arrow on the level to play next and k for a key level; then the
    /// buttons that show. Then the envelope's count and the rows of the friends window's list.
    /// </summary>
    private static void PrintMap(ScrollController scroll)
    {
        for (int slot = scroll.maxElementOnScreen - 1; slot >= 0; slot--)
        {
            Transform piece = MapScene.Piece(scroll, slot);
            if (!piece.gameObject.activeSelf)
            {
                continue;
            }
            string text = "map " + (scroll.CurrentIndex + slot + 1) + ":";
            foreach (LevelView view in piece.GetComponentsInChildren<LevelView>(false))
            {
                string stars = MapScene.Shown(view, "Stars") ? MapScene.SpriteName(view, "Stars") : "";
                text += " " + MapScene.Text(view) + (MapScene.LevelButton(view).Active ? "" : "x")
                    + stars.Replace("StarOne", "*").Replace("StarTwo", "**").Replace("StarThree", "***")
                    + (MapScene.Shown(view, "Arrow") ? "<" : "") + (view.Model.KeyLevel ? "k" : "");
            }
            text += MapScene.Shown(piece, "MapTransitionButton/Arrow") ? " [quest]" : "";
            text += MapScene.Shown(piece, "TopTransitionButton") ? " [up]" : "";
            text += MapScene.Shown(piece, "BottomTransitionButton") ? " [down]" : "";
            Console.WriteLine(text);
        }
        Console.WriteLine("envelope: " + (Window.backgroundWindow.envelope.activeSelf ? Window.backgroundWindow.envelopeText.text : "hidden"));
        SelectableButton[] rows = MapScene.friendsList.GetComponentsInChildren<SelectableButton>(true);
        for (int i = 0; i < rows.Length; i++)
        {
            Console.WriteLine("row " + i + ": " + rows[i].GetComponentInChildren<TextMesh>().text.Replace("\n", " ") + (rows[i].Selected ? " (selected)" : ""));
        }
    }

    /// <summary>
    /// Plays the level in a new game scene until it is over or the input ends.
    /// </summary>
    private static void PlayLevel(int level)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(level);
        GameControllerScript controller;
        try
        {
            controller = Scene.BuildGame(level);
        }
        catch (ArgumentException e)
        {
            Console.WriteLine(e.Message);
            return;
        }
        Console.WriteLine("Level " + level + ": " + VictoryConditionManager.GetVictoryConditionsTooltip().Replace("\n", " "));
        Console.Write(Scene.Board(controller));

        string line;
        while (!GameControllerScript.gameOver && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
            int[] cell = new int[4];
            if (words.Length != 4 || !Array.TrueForAll(words, w => int.TryParse(w, out _)))
            {
                Console.WriteLine("A move is four numbers: y x y2 x2");
                continue;
            }
            for (int i = 0; i < 4; i++)
            {
                cell[i] = int.Parse(words[i]);
            }
            if (!OnBoard(cell[0], cell[1]) || !OnBoard(cell[2], cell[3]))
            {
                Console.WriteLine("That cell is off the board");
                continue;
            }
            if (Math.Abs(cell[0] - cell[2]) + Math.Abs(cell[1] - cell[3]) != 1)
            {
                Console.WriteLine("The two cells are not neighbours");
                continue;
            }
            Scene.Swipe(cell[0], cell[1], cell[2], cell[3]);
            Console.Write(Scene.Board(controller));
            PrintStatus();
        }
    }

    private static bool OnBoard(int y, int x)
    {
        return y >= 0 && y < GameControllerScript.verticalSize && x >= 0 && x < GameControllerScript.horisontalSize;
    }

    private static void PrintStatus()
    {
        string state = GameControllerScript.gameOver ? GameControllerScript.gameState.ToString() : "playing";
        Console.WriteLine("score " + GameControllerScript.score + ", moves left " + (VictoryConditionManager.GetMovesLimit() - GameControllerScript.moves)
            + ", stars " + VictoryConditionManager.GetStars() + ", " + state);
        Console.WriteLine(VictoryConditionManager.GetLooseConditionsTooltip().Replace("\n", ", "));
    }
}
