/*
 * Forwards error messages unchanged to the engine's Debug.LogError.
 */
using UnityEngine;

public static class Dbg
{
	public static void LogError(string message)
	{
		Debug.LogError(message);
	}
}
