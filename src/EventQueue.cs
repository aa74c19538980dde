/*
 * Holds a generic listener list that handlers may join or leave while an event is being
 * dispatched. While dispatch runs, sendingEvent is above zero. Additions then go to a pending-add
 * list and removals to a pending-remove list. SendEvent merges pending additions before dispatch
 * and applies pending removals after it. An exception from one handler is logged and dispatch
 * moves on to the next handler.
 */
using System;
using System.Collections.Generic;

public class EventQueue<TEvent, TArgument, HandlerType> where HandlerType : GenericEventListener<TEvent, TArgument>
{
    /// <summary>
    /// A depth counter rather than a flag, so a SendEvent raised from inside a handler leaves
    /// deferral in force until the outermost dispatch returns.
    /// </summary>
    int sendingEvent;


    private List<HandlerType> newGameEventListenerList = new List<HandlerType>();
    private List<HandlerType> removedGameEventListenerList = new List<HandlerType>();
    private List<HandlerType> gameEventListenerList = new List<HandlerType>();

    public EventQueue()
    {

    }

    public void AddEventListener(HandlerType eventListener)
    {
        // A listener added during dispatch first hears the next SendEvent, when the pending list
        // is merged.
        if (sendingEvent > 0)
        {
            if (!newGameEventListenerList.Contains(eventListener))
            {
                newGameEventListenerList.Add(eventListener);
            }
        }
        else
        {
            if (!gameEventListenerList.Contains(eventListener))
            {
                gameEventListenerList.Add(eventListener);
            }
        }
    }

    public void RemoveEventListener(HandlerType eventListener)
    {
        if (eventListener == null)
            return;

        if (sendingEvent > 0)
        {
            if (!removedGameEventListenerList.Contains(eventListener))
            {
                removedGameEventListenerList.Add(eventListener);
            }
        }
        else
        {
            // Outside dispatch the listener may still be in the pending list, added during a
            // dispatch that has since ended, so that list is checked when the main list lacks it.
            if (!gameEventListenerList.Remove(eventListener))
                newGameEventListenerList.Remove(eventListener);
        }
    }

    public bool Contains(HandlerType eventListener)
    {
        // A listener queued for removal reports false here even though it still receives the rest
        // of the current dispatch.
        return (gameEventListenerList.Contains(eventListener) || newGameEventListenerList.Contains(eventListener))
            && !removedGameEventListenerList.Contains(eventListener);
    }

    public void SendEvent(TEvent gameEventType, TArgument args)
    {
        // Pending additions since the last send join the main list now, so they receive this
        // event.
        if (newGameEventListenerList.Count > 0)
        {
            for (int n = 0; n < newGameEventListenerList.Count; ++n)
            {
                gameEventListenerList.Add(newGameEventListenerList[n]);
            }
            newGameEventListenerList.Clear();
        }

        // The finally block restores the counter even if the loop itself throws, so deferral does
        // not stay on for good.
        ++sendingEvent;
        try
        {
            for (int i = 0; i < gameEventListenerList.Count; ++i)
            {
                try
                {
                    gameEventListenerList[i].OnHandleEvent(gameEventType, args);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }
        finally
        {
            --sendingEvent;
        }

        // Removals requested during dispatch apply here: a listener that unsubscribes inside its
        // own handler is still called for this event and dropped now.
        if (removedGameEventListenerList.Count > 0)
        {
            for (int n = 0; n < removedGameEventListenerList.Count; ++n)
            {
                if (!gameEventListenerList.Remove(removedGameEventListenerList[n]))
                    newGameEventListenerList.Remove(removedGameEventListenerList[n]);
            }
            removedGameEventListenerList.Clear();
        }
    }

    public void Remove(System.Type type)
    {
        // Works on a copy of the main list, so removals do not disturb the loop; listeners still
        // in the pending-add list are not examined.
        var listeners = gameEventListenerList.ToArray();
        for (int i = 0; i < listeners.Length; i++)
        {
            // IsSubclassOf is false for interfaces, so passing an interface type matches only an
            // exact runtime type, which an object never has.
            if (listeners[i].GetType() == type || listeners[i].GetType().IsSubclassOf(type))
            {
                RemoveEventListener(listeners[i]);
            }
        }
    }
}
