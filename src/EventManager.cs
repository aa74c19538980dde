/*
 * Singleton front end for game-wide messaging. Listener registration and SendGameEvent are
 * forwarded to one EventQueue keyed by GameEventType. A separate list of per-frame callbacks is
 * run in order by Update, which does something only when an owner calls it, since the class is a
 * plain object rather than a MonoBehaviour. A lazily built dictionary maps enum names back to
 * GameEventType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventManager
{
    private static EventManager instance = null;

    /// <summary>
    /// Listener additions and removals made while an event is being dispatched are deferred by this
    /// queue until dispatch ends.
    /// </summary>
    private EventQueue<GameEventType, object[], IEventListener> gameEventQueue = new EventQueue<GameEventType, object[], IEventListener>();
    private List<EventUpdate> gameEventUpdateList = new List<EventUpdate>();

    public delegate void EventUpdate();

    public EventManager()
    {

    }

    public static EventManager Get
    {
        get
        {
            if (instance == null)
            {
                instance = new EventManager();
            }

            return instance;
        }
    }

    public static void Cleanup()
    {
        if (instance != null)
        {
            // Drops the name cache together with the instance, so the next Get creates a manager
            // with empty listener and callback lists.
            _dicOfEventType = null;
            instance = null;
        }
    }

    public void Update()
    {
        // Count is read again on each pass, so a callback added during the loop runs in the same
        // frame.
        for (int i = 0; i < gameEventUpdateList.Count; ++i)
        {
            if (gameEventUpdateList[i] != null)
                gameEventUpdateList[i]();
        }
    }

    public void AddEventUpdate(EventUpdate eventListener)
    {
        if (eventListener == null)
            return;
        // Delegates compare equal when they share method and target, so registering the same
        // method twice on one object keeps a single entry.
        if (!gameEventUpdateList.Contains(eventListener))
        {
            gameEventUpdateList.Add(eventListener);
        }
    }

    public void RemoveEventUpdate(EventUpdate eventListener)
    {
        if (eventListener == null)
            return;

        if (gameEventUpdateList.Contains(eventListener))
        {
            gameEventUpdateList.Remove(eventListener);
        }
    }

    static private Dictionary<string, GameEventType> _dicOfEventType;

    /// <summary>
    /// Keys are the exact, case-sensitive enum names; any text without a match, such as a name in
    /// different case, yields GameEventType.None.
    /// </summary>
    static public GameEventType GetGameEventFromString(string text)
    {
        if (_dicOfEventType == null)
        {
            _dicOfEventType = new Dictionary<string, GameEventType>();
            Array values = System.Enum.GetValues(typeof(GameEventType));
            for (int n = 0; n < values.Length; ++n)
            {
                GameEventType eventGT = (GameEventType)values.GetValue(n);
                _dicOfEventType.Add(eventGT.ToString(), eventGT);
            }
        }

        GameEventType eventType = GameEventType.None;
        if (_dicOfEventType.TryGetValue(text, out eventType))
            return eventType;

        return GameEventType.None;
    }

    public void AddEventListener(IEventListener eventListener)
    {
        gameEventQueue.AddEventListener(eventListener);
    }

    public void RemoveEventListener(IEventListener eventListener)
    {
        gameEventQueue.RemoveEventListener(eventListener);
    }

    public bool Contains(IEventListener eventListener)
    {
        return gameEventQueue.Contains(eventListener);
    }

    /// <summary>
    /// The params array is handed unchanged to every listener as a single object[] argument.
    /// </summary>
    public void SendGameEvent(GameEventType eventName, params object[] args)
    {
        gameEventQueue.SendEvent(eventName, args);
    }

    /// <summary>
    /// Removes every listener whose runtime type is type or derives from it.
    /// </summary>
    public void Remove(System.Type type)
    {
        gameEventQueue.Remove(type);
    }
}
