using UnityEngine;

public static class TransformExtensions
{
	/// <summary>
	/// The path from the root, e.g. "Root/Child/Leaf", for log messages.
	/// </summary>
	public static string FullName(this Transform pSelf)
	{
		return pSelf.parent == null ? pSelf.name : pSelf.parent.FullName() + "/" + pSelf.name;
	}

	/// <summary>
	/// The first T on this transform or on a parent above it, or null.
	/// </summary>
	public static T GetComponentInParents<T>(this Transform pSelf) where T : Component
	{
		for (Transform t = pSelf; t != null; t = t.parent)
		{
			T component = t.GetComponent<T>();
			if (component != null) return component;
		}
		return null;
	}
}
