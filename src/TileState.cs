/*
 * Declares TileState with three values; Touch is zero, so it is the default.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum TileState
{
	Touch,
	Stack,
	Put
}
