using System;
using System.Collections.Generic;

/// <summary>
/// Delivers a raised event to the listeners of its type; the game's menus are the listeners.
/// </summary>
public class Events
{
    public static readonly Events instance = new Events();

    private Dictionary<Type, List<Delegate>> listeners = new Dictionary<Type, List<Delegate>>();

    /// <summary>
    /// Adds a listener for events of type T.
    /// </summary>
    public void AddListener<T>(Action<T> listener)
    {
        if (!listeners.ContainsKey(typeof(T)))
        {
            listeners[typeof(T)] = new List<Delegate>();
        }
        listeners[typeof(T)].Add(listener);
    }

    /// <summary>
    /// Delivers e to the listeners of e's own type.
    /// </summary>
    public void Raise(object e)
    {
        List<Delegate> forType;
        if (listeners.TryGetValue(e.GetType(), out forType))
        {
            foreach (Delegate listener in forType.ToArray())
            {
                listener.DynamicInvoke(e);
            }
        }
    }
}
