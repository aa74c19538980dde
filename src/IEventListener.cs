/*
 * Fixes GenericEventListener to GameEventType events with object-array payloads, adding no
 * members.
 */
using UnityEngine;

public interface IEventListener : GenericEventListener<GameEventType, object[]> {
}
