/*
 * Places a dash obstacle on one side of a path, and on despawn picks its exit from two flags.
 * Update clears both flags after the base update each frame, so a flag set in between only takes
 * effect if Despawn runs before the next Update.
 */
using UnityEngine;

public class DashObstacle : PathObject
{
	public const string RESOURCE = "Obstacles/DashObstacle";

	internal bool isDashed;
	internal bool isCrashed;

	public HelloSequence dashSequence;
	public HelloSequence crashSequence;

	public void InitDashObstacle(Path pPath, float pTrackDistance, float pRadius, Side pSide) {
		BaseInit(pPath, PoType.OBSTACLE_DASH, pTrackDistance, pRadius, pSide, Lane.Center);
		// Each side step adds 120 degrees on top of a fixed 240; for example, side value 1 gives
		// 120 + 60 + 180 = 360.
		_rotation = ((int)side * 120) + 60 + 180;
		this.isCrashed = this.isDashed = false;
	}

	protected override void Update()
	{
		if (this._path == null) {
			return;
		}

		base.Update();

		isDashed = isCrashed = false;
	}

	public override void Despawn()
	{
		this.isAlive = false;

		this.SetCollidersEnabledState(this.isAlive);

		// Dash wins over crash when both flags are set. Either sequence hands the object back
		// through the shared return action; with neither flag set the object goes back to the pool
		// at once.
		if (this.isDashed) {
			dashSequence.Play(_returnToPoolAction);
		} else if (this.isCrashed) {
			crashSequence.Play(_returnToPoolAction);
		} else {
			ResourcePool.ReturnManually(this.gameObject);
		}

		this._anim.Clear();
	}
}
