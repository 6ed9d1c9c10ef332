/*
 * Keeps the camera trailing a path walker. Each frame, after other updates, it aims at a point a
 * set distance ahead on the path, places itself behind and above the walker, and eases toward that
 * pose. Nothing happens until Init supplies the path and walker.
 */
using UnityEngine;

public class PathCamera : MonoBehaviour {
	private Path _path;
	private PathWalker _followWalker;

	public float keepDistance = 13;
	public float heightAboveSpline = 2;
	public float lookInfrontDistance = 13;
	public float lerpSpeed = 3;

	public void Init(Path pPath, PathWalker pWalker) {
		_path = pPath;
		_followWalker = pWalker;
	}

	void LateUpdate()
	{
		if (_path == null) {
			return;
		}

		Vector3 position, pos;
		Quaternion rot;

		position = _followWalker.transform.position;

		_path.GetPoint(out pos, out rot, _followWalker.trackPosition + lookInfrontDistance);
		Vector3 forward = (pos - position).normalized;
		Vector3 up = rot.GetUpVector();

		// "Above" uses the path's up vector at the look-ahead point, not at the walker.
		Vector3 targetCamPos = position + up * heightAboveSpline - forward * keepDistance;

		// The factor is speed times frame time; 3 × 0.016 ≈ 0.05 closes about 5% of the gap per
		// frame.
		float lerp = lerpSpeed * Time.deltaTime;

		transform.position = Vector3.Lerp(transform.position, targetCamPos, lerp);
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(forward, up), lerp);
	}
}
