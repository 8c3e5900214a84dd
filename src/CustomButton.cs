using System;
using UnityEngine;

/// <summary>
/// A SuperButton that reports a tap through ButtonPressed while it is Active.
/// </summary>
public class CustomButton : SuperButton
{
    /// <summary>
    /// Raised on a tap of an active button.
    /// </summary>
    public event Action ButtonPressed;

    /// <summary>
    /// An inactive button ignores presses.
    /// </summary>
    public bool Active = true;

    /// <summary>
    /// The button's own renderer, on which LevelView paints the level's colour.
    /// </summary>
    public SpriteRenderer MyRenderer
    {
        get { return buttonSprite; }
    }

    /// <summary>
    /// The release puts back the sprite shown before the press, such as the level's colour.
    /// </summary>
    public override void OnMouseDown()
    {
        buttonUp = buttonSprite.sprite;
        base.OnMouseDown();
    }

    public override void DoAction()
    {
        if (Active && ButtonPressed != null)
        {
            ButtonPressed();
        }
    }
}
