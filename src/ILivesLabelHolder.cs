/*
 * Contract for a display of a lives count and a countdown timer that can be shown or hidden.
 */
using System;
using UnityEngine;

public interface ILivesLabelHolder
{
    void UpdateLivesCounter(int lives);

    void ShowTimer(bool show);

    void UpdateTimer(TimeSpan timeLeft);
}
