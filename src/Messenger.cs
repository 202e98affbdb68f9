/*
 * Keeps one combined delegate per event name in a static table; AddListener chains handlers onto
 * it, RemoveListener unchains them, and Broadcast calls the chain with one argument.
 */
using System;
using System.Collections.Generic;

public delegate void Callback<T>(T arg1);

/// <summary>
/// Static event hub: listeners are kept per event name and called in the order they were added.
/// </summary>
public static class Messenger
{
    static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void AddListener<T>(string eventType, Callback<T> handler)
    {
        Delegate current;
        eventTable.TryGetValue(eventType, out current);
        // With no entry, current stays null and Combine returns the handler alone.
        eventTable[eventType] = Delegate.Combine(current, handler);
    }

    public static void RemoveListener<T>(string eventType, Callback<T> handler)
    {
        Delegate current;
        if (eventTable.TryGetValue(eventType, out current))
        {
            current = Delegate.Remove(current, handler);
            // Removing the last handler yields null, so the name is dropped.
            if (current == null)
            {
                eventTable.Remove(eventType);
            }
            else
            {
                eventTable[eventType] = current;
            }
        }
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        Delegate current;
        if (eventTable.TryGetValue(eventType, out current))
        {
            // A chain added with a different T fails this cast, and nothing is called.
            Callback<T> callback = current as Callback<T>;
            if (callback != null)
            {
                callback(arg1);
            }
        }
    }
}
