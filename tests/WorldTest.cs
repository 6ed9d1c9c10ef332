using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Base of every test: a fresh engine world (no objects, time at zero, no input) and empty PlayerPrefs.
/// </summary>
public abstract class WorldTest : IDisposable
{
	protected WorldTest()
	{
		EngineLoop.Reset();
		PlayerPrefs.DeleteAll();
		// What the process keeps in statics, as a fresh start of the app would not: HelloPrefs' copy of the
		// prefs and the handlers that earlier stores hung on the billing plugin's static events.
		((IDictionary)typeof(HelloPrefs).GetField("data", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		foreach (FieldInfo f in typeof(GoogleIABManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic)) f.SetValue(null, null);
	}

	// Sets an Inspector field (private, serialized) as the scene holds it.
	protected static void Set(object o, string field, object value)
	{
		o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
	}

	public virtual void Dispose()
	{
		EngineLoop.Reset();
	}
}
