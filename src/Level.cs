/*
 * Holds one map level's state (number, map location, position, colour type, star count and open
 * flag) and reports changes through events. Setting Type or Stars raises UpdateView. A positive
 * star count also raises CompleteLevelEvent before the view update. Open raises UpdateView and
 * then OpenLevelEvent, while OpenSilent raises only UpdateView. Both do nothing on a level that is
 * already open.
 */
using UnityEngine;
using System.Linq;
using System;


public class Level
{

    public enum LevelType
    {
        None,
        Blue,
        Magenta,
        Green,
        Orange,
        Red
    }

    public delegate void UpdateHandler();

    public event UpdateHandler UpdateView;

    public delegate void LevelHandler(Level sender);

    public event LevelHandler OpenLevelEvent;
    public event LevelHandler CompleteLevelEvent;

    private bool isOpen;
    private int stars;
    private LevelType type;
    private bool keyLevel;


    /// <summary>
    /// Every level starts closed with zero stars. KeyLevel is true only when
    /// GameLevelManagerScript.keyLevels contains the number. Type goes through its property, but no
    /// subscriber exists yet, so no view update fires.
    /// </summary>
    public Level(int number, int location, Vector3 position, LevelType type = LevelType.Blue)
    {
        Number = number;
        Location = location;
        Position = position;
        Type = type;
        stars = 0;
        isOpen = false;
        if (GameLevelManagerScript.keyLevels.Contains(number))
        {
            KeyLevel = true;
        }

        else
        {
            KeyLevel = false;
        }

    }

    public bool KeyLevel
    {
        get { return keyLevel; }
        set { keyLevel = value; }
    }


    public LevelType Type
    {
        get { return type; }
        set
        {
            type = value;

            if (UpdateView != null)
            {
                UpdateView();
            }
        }
    }

    public int Stars
    {
        get { return stars; }
        set
        {
            // Any positive value raises CompleteLevelEvent, even one equal to the current count.
            // Zero or negative values skip it but still refresh the view.
            stars = value;

            if (stars > 0)
            {
                if (CompleteLevelEvent != null)
                {
                    CompleteLevelEvent(this);
                }

            }
            if (UpdateView != null)
            {
                UpdateView();
            }
        }
    }
    /// <summary>
    /// There is no setter, so only Open or OpenSilent change this, and nothing here closes a level
    /// again.
    /// </summary>
    public bool IsOpen
    {
        get { return isOpen; }

    }

    public Vector3 Position
    {
        get;
        set;
    }

    public int Number
    {
        get;
        set;
    }

    public int Location
    {
        get;
        set;
    }

    public void Open()
    {
        if (IsOpen)
        {
            return;
        }

        isOpen = true;

        if (UpdateView != null)
        {
            UpdateView();
        }

        if (OpenLevelEvent != null)
        {
            OpenLevelEvent(this);
        }
    }


    /// <summary>
    /// Marks the level open and refreshes its view without notifying OpenLevelEvent listeners.
    /// </summary>
    public void OpenSilent()
    {
        if (IsOpen)
        {
            return;
        }

        isOpen = true;

        if (UpdateView != null)
        {
            UpdateView();
        }
    }
}
