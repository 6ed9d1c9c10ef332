/*
 * Drops a Vector3's z, giving its x and y as a Vector2.
 */
using UnityEngine;

public static class Vector3Extensions
{
	public static Vector2 XY(this Vector3 pSelf)
	{
		return new Vector2(pSelf.x, pSelf.y);
	}
}
