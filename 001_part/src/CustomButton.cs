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
    /// The button's own renderer.
    /// </summary>
    public SpriteRenderer MyRenderer
    {
        get { return buttonSprite; }
    }

    public override void DoAction()
    {
        if (Active && ButtonPressed != null)
        {
            ButtonPressed();
        }
    }
}
