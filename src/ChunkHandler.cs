/*
 * Spawns pooled pickups and obstacles along a Path, keeps the live spawned objects in a list, and
 * removes them when the ship drives past them or collides with them. Warmup must run first,
 * because it stores the path and spawn distance, fills the resource pools and finds or creates the
 * container that spawned items are parented to. Start clears old objects, pre-spawns through the
 * spawner setting and sets the running flag. After that, each Update counts down the spawn
 * interval and culls objects that are far away. SpawnObject places each object at the stored
 * _trackPosition in the Center lane, and listeners hear of spawns, pickups and culled objects
 * through the three delegate fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Hello.Collections;

public class ChunkHandler 
{
	public enum Direction {LEFT, RIGHT};
	/// <summary>
	/// Resource paths that Warmup fills the pool with; SpawnObject uses literal strings that match
	/// these entries.
	/// </summary>
	static readonly string[] obstacleResources = new string[] {
		"Obstacles/DashObstacle",
			"Obstacles/EnemyA",
			"Obstacles/VObstacle"
	};
	static readonly string[] pickupResources = new string[] {
		"Pickups/Triangle"
	};
	
	public static readonly PathObject.PoType[] allPickupTypes = new PathObject.PoType[] {
		PathObject.PoType.GREEN,
		PathObject.PoType.RED,
		PathObject.PoType.BLUE,
		PathObject.PoType.YELLOW
	};

	public static readonly PathObject.Side[] allSides = new PathObject.Side[] {
		PathObject.Side.SideA,
		PathObject.Side.SideB,
		PathObject.Side.SideC
	};
	
	public static readonly PathObject.Lane[] lanes = new PathObject.Lane[] {
		PathObject.Lane.Left,
		PathObject.Lane.Center,
		PathObject.Lane.Right
	};
	
	private Path _path;
	private bool _isRunning;
	private GameObject _pathObjectContainer;
	private float _trackPosition;
	private float _spawnDistance;
	private float _spawnIntervalCounter;
	/// <summary>
	/// While this is null, neither Update nor Start spawns anything.
	/// </summary>
	private SpawnerSetting.Variation _spawnSetting;
	
	public void SetSpawnerSetting(SpawnerSetting.Variation pSetting)
	{
		// A null setting is ignored, so the previous setting stays active; a non-null one is
		// stored before Enable receives this handler.
		if (pSetting != null) {
			Debug.Log("selected spawn setting: " + pSetting.ToString());
			this._spawnSetting = pSetting;
			this._spawnSetting.Enable(this);
		}
	}
	
	/// <summary>
	/// Live objects in spawn order, because SpawnAt appends; Update culls from this list and
	/// NextPickup relies on its order.
	/// </summary>
	private List<PathObject> _spawnedObjects = new List<PathObject>();
	/// <summary>
	/// Reused buffer that GetComboList refills and returns.
	/// </summary>
	private HelloList<Pickup> _comboList = new HelloList<Pickup>();
		
	public ChunkHandler()
	{
	}

	public List<PathObject> allObjects { get { return _spawnedObjects; } }

	public void ResetInterval(float pValue)
	{
		_spawnIntervalCounter = pValue;
	}
	
	/// <summary>
	/// Must precede Start and any spawn, since SpawnAt reads _path and _pathObjectContainer set
	/// here.
	/// </summary>
	public void Warmup(Path pPath, float pSpawnDistance) 
	{
		_spawnDistance = pSpawnDistance;
		_path = pPath;
		
		pickupResources.ForEach(p => ResourcePool.Warmup(p, 30));
		obstacleResources.ForEach(p => ResourcePool.Warmup(p, 30));
		
		_pathObjectContainer = GameObject.Find("PathObjects");
		if(_pathObjectContainer == null) {
			_pathObjectContainer = new GameObject("PathObjects");
		}
	}

	/// <summary>
	/// Returns the poType of each combo pickup, alive or not, unlike IsCombo; two combo pickups of
	/// one colour give a duplicate entry, and none gives an empty array.
	/// </summary>
	public PathObject.PoType[] UnavailibleSpawnColors()
	{
		return _spawnedObjects.FindAll(p=> p is Pickup && (p as Pickup).isCombo)
			.ConvertAll(p=>p.poType).ToArray(); 
	}

	private void SpawnAt(PathObject.PoType pType, string pResource, float pTrackPosition, PathObject.Side pSide, PathObject.Lane pLane, bool pIsCombo)
	{
		// The pooled instance is fetched at the origin under the container; the type-specific Init
		// call below places it on the path.
		GameObject item = ResourcePool.Fetch(pResource, Vector3.zero, Quaternion.identity, _pathObjectContainer.transform);
		PathObject pathObject = item.GetComponent<PathObject>();
		
		if (pathObject == null)
			D.LogError(pResource + "has no PathObject script attached!");
		
		float radius = Level.TRIANGLE_RADIUS;
		PathObject spawnObject = null;

		// The four colours share the Pickup branch, and each other type maps to its own component
		// and init method, all using the radius of 10.
		switch(pType) {
		case PathObject.PoType.RED:
		case PathObject.PoType.GREEN:
		case PathObject.PoType.BLUE:
		case PathObject.PoType.YELLOW:
			Pickup pickup = item.GetComponent<Pickup>();
			pickup.InitPickup(_path, pType, pTrackPosition, radius, pSide, pLane, pIsCombo);
			spawnObject = pickup;
			break;
		case PathObject.PoType.ENEMY_SHIP:
			EnemyShip ship = item.GetComponent<EnemyShip>();
			ship.InitShip(_path, pTrackPosition, radius, pSide);
			spawnObject = ship;
			break;					
		case PathObject.PoType.OBSTACLE_DASH:
			DashObstacle obstacle = item.GetComponent<DashObstacle>();
			obstacle.InitDashObstacle(_path, pTrackPosition, radius, pSide);
			spawnObject = obstacle;
			break;					
		case PathObject.PoType.OBSTACLE_V:
			VObstacle vObstacle = item.GetComponent<VObstacle>();
			vObstacle.InitVObstacle(_path, pTrackPosition, radius, pSide);
			spawnObject = vObstacle;
			break;					
		default:
			D.LogError(" SPAWN TYPE NOT SUPPORTED " + pType.ToString());
			break;
		}
		
		// Only a recognised type is recorded and reported to ObjectSpawnEvent.
		if(spawnObject != null)
		{
			_spawnedObjects.Add(spawnObject);
			
			if(ObjectSpawnEvent != null)
				ObjectSpawnEvent (spawnObject);
		}
	}

	public void SpawnObject(PathObject.PoType pType, PathObject.Side pSide, bool pIsCombo)
	{
		// Obstacles and the enemy ship always go in the Center lane; every other type uses the
		// triangle pickup resource, and a non-colour type then reaches SpawnAt's default branch.
		if (pType == PathObject.PoType.OBSTACLE_DASH)
			SpawnAt(pType, "Obstacles/DashObstacle", _trackPosition, pSide, PathObject.Lane.Center, pIsCombo);
		else if (pType == PathObject.PoType.OBSTACLE_V)
			SpawnAt(pType, "Obstacles/VObstacle", _trackPosition, pSide, PathObject.Lane.Center, pIsCombo);
		else if (pType == PathObject.PoType.ENEMY_SHIP)
			SpawnAt(PathObject.PoType.ENEMY_SHIP, "Obstacles/EnemyA", _trackPosition, pSide, PathObject.Lane.Center, pIsCombo);
		else
			SpawnAt(pType, pickupResources[0], _trackPosition, pSide, PathObject.Lane.Center, pIsCombo);
	}
	
	public void Update(float pPosition, float pRotationOffset) 
	{
		if(!_isRunning)
			return;
		
		// When the counter reaches zero, Spawn's return value becomes the next interval, so a
		// return of 1.5 means another spawn after about 1.5 seconds of frames. Spawning runs
		// before _trackPosition is updated below, so it uses the position from the previous
		// Update.
		_spawnIntervalCounter -= Time.deltaTime;
		
		if(_spawnIntervalCounter <= 0 && _spawnSetting != null) {
			_spawnIntervalCounter = _spawnSetting.Spawn();
		}

		_trackPosition = pPosition;
		
		// Iterates backwards because OnShipDrivePastObject removes index i, which leaves the
		// indices still to visit unchanged.
		for(int i = _spawnedObjects.Count - 1; i >= 0; --i) {
			PathObject p = _spawnedObjects[i];
			p.rotationOffset = pRotationOffset;
			// Every object gets the rotation offset, but only alive objects more than 410 along
			// the path from pPosition are passed on for removal.
			if(p.isAlive && _path.DistanceBetween(pPosition, p.trackPosition) > 410) {
				OnShipDrivePastObject(i);
			}
		}
	}
	
	public void Start() 
	{
		D.Log("Resetting Chunks! spawn distance: " + _spawnDistance);
		_spawnedObjects.ForEach(p=>p.Despawn());
		_spawnedObjects.Clear();
		
		float single = _spawnDistance / 5; // never allow more on display than 5
		// With a spawn distance of 400, single is 80 and a takes only the value 240, since 320 is
		// not below 400 - 80. Setting _trackPosition first makes SpawnObject place anything
		// spawned here at a, and Spawn's return value is ignored.
		for(float a = single * 3; a < _spawnDistance - single; a += single) {
			_trackPosition = a;
			if (this._spawnSetting != null)
				this._spawnSetting.Spawn();
		}
		
		// The first regular spawn comes after one second of Updates, and the position is reset
		// until Update supplies one.
		_spawnIntervalCounter = 1;
		_trackPosition = 0;
		_isRunning = true;
	}
	
	public void Stop() 
	{
		_isRunning = false;
	}
	
	public Pickup NextPickup
	{
		// Returns the first combo pickup in spawn order, alive or not, or null when there is none.
		get { return _spawnedObjects.Find(p => p is Pickup && (p as Pickup).isCombo) as Pickup; }
	}
	
	/// <summary>
	/// Combo filter for GetComboList; dead pickups are excluded.
	/// </summary>
	static bool IsCombo(PathObject p) { return p.isAlive && (p is Pickup) && (p as Pickup).isCombo; }
	
	public HelloList<Pickup> GetComboList()
	{
		// Callers get the same _comboList instance on every call, refilled from the live combo
		// pickups.
		_spawnedObjects.Q().FindAll(IsCombo).ConvertAll(p=>p as Pickup).Write(_comboList);
		return _comboList;
	}
	
	// -------------------------------------------------------------	reactions -------------------------------------------------------------	
	
	public void OnShipDrivePastObject(int pIndex)
	{
		// A magnetized pickup is neither removed nor despawned. Any other object leaves the list
		// before the event fires, so the listener already sees the list without it.
		PathObject po = _spawnedObjects[pIndex];
		
		if ((po is Pickup) && (po as Pickup).isMagnetized)
			return;
		
		_spawnedObjects.RemoveAt(pIndex);

		if(ObjectOutOfBoundsEvent != null)
		{
			ObjectOutOfBoundsEvent(po);
		}
		
		po.Despawn();
	}
	
	public void OnShipCollideWithObject(PathObject pObject)
	{
		// Without a listener every collision despawns and removes the object; with one, only a
		// true return does.
		if(ObjectPickupEvent == null || ObjectPickupEvent(pObject)) {
			pObject.Despawn();
			_spawnedObjects.Remove(pObject);
		}
	}
	
	// -------------------------------------------------------------	events -------------------------------------------------------------	
	
	public Action<PathObject> ObjectOutOfBoundsEvent;
	/// <summary>
	/// Returning false keeps the collided object in play.
	/// </summary>
	public Func<PathObject, bool> ObjectPickupEvent;
	public Action<PathObject> ObjectSpawnEvent;
}
