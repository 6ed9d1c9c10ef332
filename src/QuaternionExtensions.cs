/*
 * Reads the rotated basis axes from a quaternion as rotation-matrix columns, valid for unit
 * quaternions.
 */
using UnityEngine;

public static class QuaternionExtensions
{
	public static Vector3 GetForwardVector(this Quaternion p)
	{
		return new Vector3(
			2 * (p.x * p.z + p.w * p.y), 
			2 * (p.y * p.z - p.w * p.x), 
			1 - 2 * (p.x * p.x + p.y * p.y));
	}

	public static Vector3 GetUpVector(this Quaternion p)
	{
		return new Vector3(
			2 * (p.x * p.y - p.w * p.z),
			1 - 2 * (p.x * p.x + p.z * p.z), 
			2 * (p.y * p.z + p.w * p.x));
	}

	public static Vector3 GetRightVector(this Quaternion p)
	{
		return new Vector3(
			1 - 2 * (p.y * p.y + p.z * p.z),
			2 * (p.x * p.y + p.w * p.z),
			2 * (p.x * p.z - p.w * p.y));
	}

    /// <summary>
    /// Spins the frame about its own forward axis, then returns its up direction scaled; identity
    /// with 90 degrees gives (-pDistance, 0, 0).
    /// </summary>
    public static Vector3 RotateUpVectorAlongForwardVector(this Quaternion pQ, float pDegrees, float pDistance)
    {
        pQ  *= Quaternion.AngleAxis(pDegrees, Vector3.forward);
        return pQ.GetUpVector() * pDistance;
    }
}
