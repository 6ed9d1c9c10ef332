/*
 * Moves the player object along the path and drives two event players and a chunk handler from its
 * track position. Init sets the path, start node and ship and warms up the chunk handler.
 * BeginTravel sets the start point, starts both event playbacks there, and starts the chunk
 * handler and the ship. UpdateJurney then advances everything each frame, but only once Init has
 * set a start node. Ship events are read at the walker's position, track events a fixed distance
 * ahead, and spawning happens Level.SPAWN_DISTANCE ahead.
 */
using UnityEngine;

public class PathWalker : MonoBehaviour
{
	private const int RAIL_RESOLUTION = 10;

	public Material railMaterial;

	private Path _path;
	private LevelNode _startNode;

	private LineRenderer[] _lineRenderers;

	private ShipControl _cachedShip;

	private EventPlayer _shipEvents;
	private EventPlayer _trackEvents;

	private float _walkerPos;

	internal float speed;
	private float _eventOffset = 400;

	internal ChunkHandler chunkHandler = new ChunkHandler();

	internal PathObject.PoType pickupSpawnType = PathObject.PoType.GREEN;

	public float trackPosition {
		get {
			return _walkerPos;
		}
		set {
			// Setting trackPosition snaps the transform straight to the new point, whereas
			// UpdatePosition eases toward it.
			_walkerPos = value;
			this.SetPosition();
		}
	}

	internal float rotation {
		get {
			if (_cachedShip) {
				// Returns 0 when no ship is set.
				return _cachedShip.shipRotation;
			}
			return 0;
		}
	}

	private const float debug_round = 1000;

	public void Init(Path pPath, LevelNode pStartNode, ShipControl pShipControl, ShipInfo pShip) {
		D.Log("Walker Init");

		_startNode = pStartNode;

		_path = pPath;

		//init the ship
		_cachedShip = pShipControl;
		_cachedShip.Init(pShip);

		chunkHandler.Warmup(_path, Level.SPAWN_DISTANCE);
	}

	public void BeginTravel(EventPlayer pTrackEvents, EventPlayer pShipEvents, float pStartPosition) {
		D.Log("Walker Begin Travel");

		this._walkerPos = this._path.WrapPoint(pStartPosition);

		this._trackEvents = pTrackEvents;
		this._trackEvents.BeginPlayback(pStartPosition, _path.Length());

		this._shipEvents = pShipEvents;
		this._shipEvents.BeginPlayback(pStartPosition, _path.Length());

		// Track events are read 400 units ahead of the walker from here on.
		this._eventOffset = 100 + 300;

		this.chunkHandler.Start();

		this._cachedShip.BeginTravel();

		this.SetPosition();
	}

	float spawnPosition {
		get {
			return _walkerPos + Level.SPAWN_DISTANCE;
		}
	}

	public void UpdateJurney() {
		if (this._startNode == null) {
			return;
		}

		this.UpdatePosition(Time.deltaTime * speed);

		_shipEvents.UpdatePlayback(_walkerPos);
		_trackEvents.UpdatePlayback(_walkerPos + _eventOffset);

		// The chunk handler receives the point spawn distance ahead of the walker and the ship's
		// current rotation.
		chunkHandler.Update(spawnPosition, rotation);
	}

	public void UpdatePosition(float pMoveLen) {
		float moveLen = pMoveLen;

		// A zero or negative move does nothing, so the walker never moves backward.
		if (moveLen > 0) {
			float seek = moveLen + this._walkerPos;

			Quaternion rotation;
			Vector3 position;

			this._path.GetPoint(out position, out rotation , seek);

			float shipDist = Vector3.Distance(position, transform.position);

			// lerp is the move length over the distance to the target point, clamped to 0.001–3;
			// moving 2 toward a point 4 away gives 0.5.
			float lerp = Mathf.Clamp(moveLen / shipDist, 0.001f, 3);

			// The track position advances by the move times the same factor, so with 0.5 a move of
			// 2 advances it by 1.
			float newPos = (moveLen) * lerp;

			transform.position = Easing.Linear(transform.position, position, lerp);
			transform.rotation = Quaternion.Lerp(transform.rotation, rotation, lerp);

			// Wrapped so the stored position stays within one loop of the path.
			this._walkerPos = this._path.WrapPoint((newPos) + this._walkerPos);
		}
	}

	public void SetPosition() {
		Quaternion rot;
		Vector3 pos;

		this._path.GetPoint(out pos, out rot, this._walkerPos);
		transform.position = pos;
		transform.rotation = rot;
	}
}
