/*
 * Describes a closed track as ordered sub-paths, each tied to a level node and covering a range of
 * distances, and maps any distance to a position and facing. Distances wrap by the total length,
 * which is the last sub-path's end distance, so the sub-paths must be in increasing distance
 * order.
 */
using UnityEngine;

public class Path
{
	public class SubPath
	{
		public LevelNode node;
		public float startDistance;
		public float endDistance;
		public float length;

	}

	private SubPath[] subPaths;
	
	public Path(SubPath[] pSubPaths)
	{
		this.subPaths = pSubPaths;
	}

	public float Length() {
		// Needs at least one sub-path, and the last one must end furthest along.
		return this.subPaths[this.subPaths.Length - 1].endDistance;
	}

	public void GetPoint(out Vector3 pPosition, out Quaternion pOrientation, float pDistance) {
		pDistance = Mathf.Repeat(pDistance, Length());
		SubPath subPath = GetSubPath(pDistance);
		float localDistance = pDistance - subPath.startDistance;
		// t is the fraction of the way through the sub-path; for example, distance 30 in a
		// sub-path from 20 to 60 gives 10 / 40 = 0.25.
		float t = localDistance / subPath.length;
		// The facing looks toward a second sample a small step further on the same node, keeping
		// that node's up vector; the step is measured in t, not in distance.
		float tAhead = t + 0.001f;

		Vector3 aheadPosition;
		Quaternion aheadOrientation;
		LevelNode.GetPositionAndOrientation(out aheadPosition, out aheadOrientation, subPath.node, tAhead);
		Quaternion orientation;
		LevelNode.GetPositionAndOrientation(out pPosition, out orientation, subPath.node, t);
		pOrientation = Quaternion.LookRotation(aheadPosition - pPosition, orientation.GetUpVector());
	}

	private SubPath GetSubPath(float pDistance) {
		pDistance = Mathf.Repeat(pDistance, Length());
		for (int i = 0; i < this.subPaths.Length; i++)
		{
			// The first sub-path that ends beyond the distance contains it; null is returned only
			// when none ends past it.
			if (this.subPaths[i].endDistance > pDistance) {
				return this.subPaths[i];
			}
		}

		D.LogError("out of bounds: " + pDistance);
		return null;
	}

	public float DistanceBetween(float pA, float pB) {
		float len = this.Length();
		pA = Mathf.Repeat(pA, len);
		pB = Mathf.Repeat(pB, len);
		float diff = Mathf.Abs(pA - pB);
		// Returns the shorter way around the loop: on a length of 100, points 10 and 90 differ by
		// 80, so 20 is returned.
		if (diff > (len * 0.5f)) {
			return (len - diff);
		}
		return diff;
	}

	public float WrapPoint(float pTrackPoint)
	{
		return Mathf.Repeat(pTrackPoint, Length());
	}
}
