/*
 * Generic one-method contract for receiving an event value together with a typed argument.
 */
using UnityEngine;

public interface GenericEventListener <TEvent, TArgument> {
	void OnHandleEvent (TEvent eventType, TArgument args);
}
