/*
 * Hands the game's log calls to Unity's Debug log; a failed Assert logs an error and carries on.
 */
using UnityEngine;

/// <summary>
/// The game's logger; hands on to UnityEngine.Debug.
/// </summary>
public static class D
{
	public static void Log(object pMessage)
	{
		Debug.Log(pMessage);
	}

	public static void LogWarning(object pMessage)
	{
		Debug.LogWarning(pMessage);
	}

	public static void LogError(object pMessage)
	{
		Debug.LogError(pMessage);
	}

	public static void Assert(bool pCondition, string pMessage = null)
	{
		// With no message it logs just "Assertion failed".
		if (!pCondition) Debug.LogError("Assertion failed" + (pMessage != null ? ": " + pMessage : ""));
	}
}
