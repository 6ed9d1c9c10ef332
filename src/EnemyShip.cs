/*
 * Moves an enemy ship along a path on its own at a fixed speed and keeps its child named Body
 * offset by lane and radius. It also sets the time of the trail renderers under it. InitShip finds
 * Body, which Update then positions each frame; Despawn collapses the trails before the ship
 * leaves.
 */
using UnityEngine;

public class EnemyShip : PathObject
{
	public const string RESOURCE = "Obstacles/EnemyA";

	private Transform body;
	public float time;

	private float _speed = 50;

	public HelloSequence killedSequence;

	internal bool isKilled;

	protected override void Update()
	{
		if (this._path == null) {
			return;
		}

		base.Update();

		// The pose is reset and then rebuilt from lane and radius; a lane value of 1 with radius
		// 10 puts Body at (5, 10, 0).
		body.localPosition = Vector3.zero;
		body.localRotation = Quaternion.identity;
		body.localPosition = new Vector3(5*(int)lane, _radius, 0);

		// The trail renderer cache is refilled from the children each frame; SetTrailRendererTime
		// reads from it.
		_componentCache.CreateCache<TrailRenderer>(GetComponentsInChildren<TrailRenderer>());

		// The ship advances by _speed units per second (50 by default), regardless of any other
		// object's speed.
		trackPosition += Time.deltaTime * _speed;
	}

	private void SetTrailRendererTime(float pTime)
	{
		TrailRenderer[] rend = this._componentCache.GetCache<TrailRenderer>();

		for (int i = 0; i < rend.Length; i++)
		{
			rend[i].time = pTime;
		}
	}

	public void InitShip(Path pPath, float pTrackDistance, float pRadius, Side pSide) {
		BaseInit(pPath, PoType.OBSTACLE_DASH, pTrackDistance, pRadius, pSide, Lane.Center);
		this.body = this.transform.Find("Body");

		this.SetTrailRendererTime(this.time);
	}

	public override void Despawn()
	{
		this.isAlive = false;
		this.SetCollidersEnabledState(this.isAlive);
		// With a trail time of 0 no trail stays visible while the killed sequence plays or the
		// ship waits in the pool.
		this.SetTrailRendererTime(0);
		this._anim.Clear();

		if (this.isKilled) {
			killedSequence.Play(_returnToPoolAction);
		} else {
			ResourcePool.ReturnManually(this.gameObject);
		}
	}
}
