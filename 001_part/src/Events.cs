using System;
using System.Collections.Generic;

/// <summary>
/// Delivers a raised event to the listeners of its type; the game's menus are the listeners.
/// </summary>
public class Events
{
    public static readonly Events instance = new Events();

    private Dictionary<Type, Action<object>> listeners = new Dictionary<Type, Action<object>>();

    /// <summary>
    /// The wrapper each listener was added with, so it can be removed again.
    /// </summary>
    private Dictionary<Delegate, Action<object>> wrappers = new Dictionary<Delegate, Action<object>>();

    /// <summary>
    /// Adds a listener for events of type T; adding the same listener again does nothing.
    /// </summary>
    public void AddListener<T>(Action<T> listener)
    {
        if (wrappers.ContainsKey(listener))
        {
            return;
        }

        Action<object> wrapper = e => listener((T)e);
        wrappers[listener] = wrapper;

        Action<object> current;
        listeners.TryGetValue(typeof(T), out current);
        listeners[typeof(T)] = current + wrapper;
    }

    public void RemoveListener<T>(Action<T> listener)
    {
        Action<object> wrapper;
        if (!wrappers.TryGetValue(listener, out wrapper))
        {
            return;
        }
        wrappers.Remove(listener);

        Action<object> current = listeners[typeof(T)] - wrapper;
        if (current == null)
        {
            listeners.Remove(typeof(T));
        }
        else
        {
            listeners[typeof(T)] = current;
        }
    }

    /// <summary>
    /// Delivers e to the listeners of e's own type.
    /// </summary>
    public void Raise(object e)
    {
        Action<object> current;
        if (listeners.TryGetValue(e.GetType(), out current))
        {
            current(e);
        }
    }
}
