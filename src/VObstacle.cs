/*
 * Sets up a path obstacle on one side at the center lane, with the same side-based rotation as the
 * dash obstacle. On despawn it disables its colliders and either plays its death sequence, when
 * marked crashed, or goes back to the pool at once.
 */
using UnityEngine;

public class VObstacle : PathObject
{
	public const string RESOURCE = "Obstacles/VObstacle";

	internal bool isCrashed;

	public HelloSequence deathSequence;

	public void InitVObstacle(Path pPath, float pTrackDistance, float pRadius, Side pSide) {
		BaseInit(pPath, PoType.OBSTACLE_V, pTrackDistance, pRadius, pSide, Lane.Center);
		// Side value 0 gives a rotation of 240, and each further side adds 120.
		_rotation = ((int)side * 120) + 60 + 180;
		isCrashed = false;
	}

	protected override void Update()
	{
		if (this._path == null) {
			return;
		}

		base.Update();
	}

	public override void Despawn() {
		this.SetCollidersEnabledState(this.isAlive = false);

		_anim.Clear();

		if (this.isCrashed) {
			deathSequence.Play(_returnToPoolAction);
		} else {
			ResourcePool.ReturnManually(this.gameObject);
		}
	}
}
