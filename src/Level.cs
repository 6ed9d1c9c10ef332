/*
 * Runs a level as a MonoBehaviour. BeginLevel builds the Path from the child LevelNode chain once,
 * wires the ship's collisions to the ChunkHandler, starts the PathWalker and the camera, and marks
 * the level RUNNING. Each frame, Update advances both animators and then, unless paused or
 * stopped, updates powerups, sets the walker speed from the session chain or a fixed value, moves
 * the walker and pulls nearby pickups in while a magnet is active. Pause, Unpause and the running
 * branch of Update use the session stored by BeginLevel, so BeginLevel must come first.
 */
using UnityEngine;

public class Level : MonoBehaviour 
{
	public const  float WALKER_SPEED = 35;
	public const  float SPAWN_DISTANCE = 400;
	public const  float TRIANGLE_RADIUS = 10;
	public const  float ROAD_WIDTH = 5;
	private const float SPEED_CHANGE_DURATION = 0.3f;
	private const float SPEED_BOOST_FOV = 0;
	private const float NORMAL_FOV = 75;
	private const float SPEED_CHANGE = 10f;

	public enum LevelState {RUNNING, STOPPED};

	public float  	   startPosition;
	public int         debugStartLap = 0;
	public EventTrack  spawnerEvents = new EventTrack();
	public EventTrack  shipEvents = new EventTrack();
	
	LevelNode   _startNode;
	PathWalker  _walker;
	ChunkHandler _handler;
	ShipControl  _playerShip;
	Path		_path;
	PathCamera  _camera;
	
	/// <summary>
	/// The time-scale animator reads its clock from Hello.UniformTime; _animate is built with null,
	/// and its states take their StartTime from Time.time.
	/// </summary>
	EasyAnimate _animateTimeScale = new EasyAnimate( ()=>Hello.UniformTime.Time() );
	EasyAnimate _animate = new EasyAnimate(null);
	
	LevelState  _levelState = LevelState.STOPPED;

	bool		_isPaused;
	
	Color 		_fogStartColor;
	float 		_fogStartDensity;
	
	float		_chainSpeed;
	float		_baseSpeed;
	
	GameSessionInfo _session;

	public bool isPaused {
		get { return _isPaused; }
	}
	public string LevelName
	{
		get { return Application.loadedLevelName; }
	}
	
	public LevelState levelState { get { return _levelState; } }

	/// <summary>
	/// Takes the startNode field of the first LevelNode found among the children and caches it.
	/// </summary>
	public LevelNode startNode {
		get {
			if(_startNode == null) {
				_startNode = GetComponentInChildren<LevelNode>().startNode;
			}
			
			return _startNode;
		}
	}

	/// <summary>
	/// The handler is owned by the walker and cached after the first access.
	/// </summary>
	public ChunkHandler chunkHandler { 
		get {
			if(_handler == null) {
				_handler = walker.chunkHandler;
			}						
			return _handler;
		}
	}

	public Path path {
		get { return _path; }
	}

	public ShipControl shipControl {
		get {
			if(_playerShip == null){
				_playerShip = GetComponentInChildren<ShipControl>();
			}			
			return _playerShip;
		}
	}

	public PathWalker walker { 
		get {
			if(_walker == null) {
				_walker = GetComponentInChildren<PathWalker>();
			}
			return _walker;
		}
	}

	public PathCamera camera { 
		get { 	
			if(_camera == null) {
				_camera = GameObject.Find("ShipCamera").GetComponent<PathCamera>();
				
			}
			return _camera;
		}
	}
	public int tutorialCounter	{ get; set; }
	// vars for calculating fixed speed if needed for tutorial 
	public bool fixedSpeed {get;set;}
	public float fixedSpeedValue {get;set;}
	
	public void SetTimescale(float pNewTime)
	{
		// Eases the EventTime channel from its current scale to pNewTime over 0.8 seconds with a
		// linear interpolation.
		this._animateTimeScale.Set ("timescale", new EasyAnimate.State<float> 
		{
			startValue  = Hello.TimeScaleChannels.GetTimeScale("EventTime"),
			endValue    = pNewTime,
			StartTime   = _animateTimeScale.Now(),
			duration    = 0.8f,
			setter      = p => { Hello.TimeScaleChannels.SetTimeScale("EventTime", p); },
			interpolator= Mathf.Lerp
		});
	}

	void Start()
	{
		tutorialCounter = 0;
		fixedSpeed = false;
		fixedSpeedValue = 0;
	}

	public void Stop() 
	{
		_animateTimeScale.CompleteAll();
		chunkHandler.Stop ();
		// Stop leaves fixed speed on at zero; BeginLevel turns it off again.
		fixedSpeed = true;
		fixedSpeedValue = 0;
		_levelState = LevelState.STOPPED;
	}
	
	public void Pause()
	{
		_isPaused = true;
		_session.powerupHandler.PausePowerups();
		shipControl.Pause();
	}
	
	public void Unpause()
	{
		_isPaused = false;
		_session.powerupHandler.Unpause();
		shipControl.UnPause();
	}

	public void Validate() 
	{
		shipEvents.Validate();
		spawnerEvents.Validate();
	}

	public void BeginLevel(GameSessionInfo pSessionInfo)
	{ 
		_session = pSessionInfo;
		
		if(_path == null) {
			// The path is built only once, from every node in the chain as counted by CountTail,
			// with 10000 samples per segment; later calls to BeginLevel reuse it.
			_path = LevelNode.GetPath(startNode, startNode.CountTail(), 10000);
		}
		
		D.Log("BEGIN LEVEL " + _path.Length());
		tutorialCounter 	= 0;
		_isPaused			= false;
		
		// These recorded fog values are what PulseFog fades back to, so PulseFog relies on
		// BeginLevel having run.
		_fogStartColor		= RenderSettings.fogColor;
		_fogStartDensity = RenderSettings.fogDensity;
		
		this.fixedSpeed 	= false;
		this.fixedSpeedValue= 0;
		// Collisions are routed to the chunk handler before the walker is initialised and starts
		// travelling.
		this.shipControl.PathObjectCollideHandler = this.walker.chunkHandler.OnShipCollideWithObject;
		this.walker.Init(_path, startNode, this.shipControl, pSessionInfo.ship);
		this.walker.trackPosition = 0;
		this.walker.BeginTravel(new EventPlayer(this.spawnerEvents), new EventPlayer(this.shipEvents), startPosition);
		this.camera.Init(_path, this.walker);
		_levelState = LevelState.RUNNING;
		
		_baseSpeed = 50;
	}
	
	void Nullcheck(object o, string pMessage) { if(o == null) { Debug.Log("Nullcheck: " + pMessage); } }
	
	void Update()
	{
		// Animations keep advancing while paused or stopped.
		_animateTimeScale.Update();
		_animate.Update();
		
		if(_isPaused)
			return;
		
		if(_levelState == LevelState.RUNNING)
		{
			this._session.powerupHandler.Update();
			
			if(this.fixedSpeed) {
				this.walker.speed = this.fixedSpeedValue;
			} else {
				// With chain 10 the speed is 50 + 20 = 70; with chain 40, 130 is clamped to 110.
				// The boost is added after the clamp, so the speed can exceed 110.
				float chainSpd = this._session.chain*2;
				float boostSpd = this._session.powerupHandler.speedBoost;
				this.walker.speed = Mathf.Clamp(_baseSpeed + chainSpd, 50, 110) + boostSpd;                                    
			}
			
			this.walker.UpdateJurney();

			if(this._session.powerupHandler.IsPowerActive(InventoryItem.Type.MAGNET))
				Magnetize(this.chunkHandler.allObjects);
		}
	}

	void Magnetize(System.Collections.Generic.List<PathObject> pObjects)
	{
		for(int i = 0; i < pObjects.Count; ++i) {
			Pickup p = pObjects[i] as Pickup;
			// Non-magnetized pickups within 50 of the walker become combo pickups and are pulled
			// toward the ship; the flag stops them being handled again and keeps ChunkHandler from
			// culling them.
			if(p != null && !p.isMagnetized && path.DistanceBetween(this.walker.trackPosition, p.trackPosition) < 50) {
				p.isCombo = true;
				p.Magnetize(this.shipControl.transform);
			}
		}
	}
	
	public void PulseFog()
	{
		Color pulseColor = Color.white;
		float pulseDensity = 0.001f;
		
		// At p = 0 the fog is white with density 0.001, and at p = 1 it is back to the recorded
		// start. Density follows p squared, so it stays near the pulse value longer than the
		// colour does.
		this._animate.Set("fogPulse", new EasyAnimate.State<float> 
		{
			endValue = 1f,
			StartTime = Time.time,
			duration = SPEED_CHANGE_DURATION,
			setter = p => { RenderSettings.fogDensity = Mathf.Lerp (pulseDensity, this._fogStartDensity, p*p); RenderSettings.fogColor = Color.Lerp (pulseColor, this._fogStartColor, p);},
			interpolator = Mathf.Lerp
		});
	}
	
	public void SetClearColor(Color pColor)
	{
		// Fades the background colour of the camera's camera from its current value to pColor over
		// 0.3 seconds.
		this._animate.Set("clearColor",  new EasyAnimate.State<Color> {
			startValue 	= camera.camera.backgroundColor,
			endValue 	= pColor,
			StartTime 	= Time.time,
			duration 	= SPEED_CHANGE_DURATION,
			setter 		= p => camera.camera.backgroundColor = p,
			interpolator = Color.Lerp
		});
	}
}
