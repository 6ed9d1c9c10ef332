/*
 * Drives the player ship. Each Update reads swipes from a TouchControl: an upward swipe becomes a
 * dash with a forward raycast, and a side swipe becomes a flip that tweens shipRotation toward one
 * of three angles through EasyAnimate. Separate enums track flipping, coasting, dashing, dying and
 * damage, and isIdle combines them to decide when an idle clip may play. Start must run before
 * BeginTravel, since it adds the Animation component and its clips. Init must create the ship
 * instance before Update does anything or MakeDead can run. Collisions from triggers and dashes
 * reach game code through PathObjectCollideHandler.
 */
using UnityEngine;
using System;

public class ShipControl : MonoBehaviour
{
	const float curveSpeed = 1;
	const float dashSpeed = 1.5f;

	public AnimationClip
		idle, idleDamaged, 
		death,
		speedBoost,
		damage,
		turnLeft, turnRight;

	private AnimationClip[] clips = new AnimationClip[0];
	private TouchControl _touchControl;
	private Transform _midPoint;
	private EasyAnimate _animate = new EasyAnimate();

	[Header("Animation")]
	public float flipTime = 0.5f;
	public float flipAnimationTime = 0.9f;

	public AnimationCurve flipCurve;
	internal FlipState flipState;
	internal CoastState coastState;
	internal DashState dashState;
	internal DeathState deathState;
	internal LifeState lifeState;
	internal float shipRotation;
	internal Action<PathObject> PathObjectCollideHandler;

	public enum Direction { LEFT=0, RIGHT=1 }

	public enum FlipState { NOT_FLIPPING = 0, FLIPPING_LEFT = 1, FLIPPING_RIGHT = 2, ABORTING = 3}
	public enum CoastState { NOT_COASTING = 0, COASTING_LEFT = 1, COASTING_RIGHT = 2, ABORTING = 3}
	public enum DashState { NOT_DASHING = 0, DASHING = 1 }
	public enum DeathState { NOT_DYING = 0, DYING = 1, DEAD = 2}
	public enum LifeState { HEALED = 0, DAMAGED = 1, NOT_ALIVE = 2}

	void Start()
	{
		_midPoint = transform.parent;
		// Climbs parents until one named MidPoint; such an ancestor must exist, or the loop
		// reaches a null parent and throws.
		while (_midPoint.name.CompareTo("MidPoint") != 0) {
			_midPoint = _midPoint.parent;
		}
		_touchControl = new TouchControl(GameConfig.Instance.shipControlRect);

		var anim = gameObject.AddComponent<Animation>();
		clips = new AnimationClip[] {
			idle,
			idleDamaged,
			death,
			speedBoost,	
			damage,
			turnLeft, turnRight,
		};

		anim.playAutomatically = false;
		// Clips are registered under their own names, which is how every Play and CrossFade below
		// selects them.
		clips.ForEach(p=> { anim.AddClip(p, p.name); });
	}

	public void Init(ShipInfo pInfo)
	{
		UnPause();
		if (_shipInstance != null)
		{
			Destroy(_shipInstance.gameObject);
		}

		// Any previous instance is destroyed first, so only one ship model lives under this
		// transform.
		_shipInstance = Instantiate(pInfo.prefab, Vector3.zero, Quaternion.identity) as GameObject;
		_shipInstance.transform.parent = transform;
		_shipInstance.transform.localPosition = Vector3.zero;
		_shipInstance.transform.localRotation = Quaternion.identity;

		var deathPath = _shipInstance.transform.Find("_DeathSequence");
		if (deathPath != null)
		{
			// MakeDead, and MakeHealed after a death, use this sequence, so the prefab needs a
			// _DeathSequence child for them.
			deathAnimation = deathPath.GetComponent<HelloSequence>();
		}
	}

	public bool isIdle
	{
		// lifeState is not part of this test, so a damaged ship can still be idle.
		get { return flipState == FlipState.NOT_FLIPPING &&
		coastState == CoastState.NOT_COASTING &&
		dashState == DashState.NOT_DASHING && 
		deathState == DeathState.NOT_DYING; }
	}

	FxShip _effects;
	public FxShip Effects
	{
		get 
		{
			// Looked up once and cached; the Unity null check repeats the lookup if the cached
			// object was destroyed.
			if (!_effects)
			{
				_effects = GetComponentInChildren<FxShip>();
			}
			return _effects;
		}
	}

	public void BeginTravel()
	{
		deathState = DeathState.NOT_DYING;
		dashState = DashState.NOT_DASHING;
		flipState = FlipState.NOT_FLIPPING;
		coastState = CoastState.NOT_COASTING;
		lifeState = LifeState.HEALED;
		Effects.SetDamagedState(false);

		rotationState = 0;
		shipRotation = 0;

		animation.Play(idle.name);
	}

	public void MakeDamaged()
	{
		// Valid state transition -- triggers animation
		if (lifeState == LifeState.HEALED)
		{
			D.Log("DAMAGED STATE!");
			Effects.SetDamagedState(true);
			// When the damage clip ends, idle resumes only if no flip, dash or death started
			// meanwhile, so it doesn't cut them off.
			_animate.PlayUnityAnimation(animation, damage.name, ()=>{
				if (isIdle) 
				{
					PlayAnimationIdle();
				}
			});
			lifeState = LifeState.DAMAGED;
		}
	}

	// Heals the ship when it is damaged or dead
	public void MakeHealed()
	{
		if (lifeState == LifeState.DAMAGED ||
		    lifeState == LifeState.NOT_ALIVE)
		{
			if (lifeState == LifeState.NOT_ALIVE)
			{
				deathAnimation.Rewind();
			}
			Effects.SetDamagedState(false);
			lifeState = LifeState.HEALED;

			// After a death, deathState is still DEAD here, so this is false and neither the sound
			// nor the idle clip plays until BeginTravel resets it.
			if (isIdle)
			{
				AudioManager.Play(AudioEffects.HealActivate);
				PlayAnimationIdle();
			}
		}
	}

	public void MakeDead(Action onDeathComplete)
	{
		// Runs once per life: later calls while DYING or DEAD are ignored.
		if (deathState == DeathState.NOT_DYING) 
		{
			deathState = DeathState.DYING;
			_animate.PlayUnityAnimation(animation, death.name, ()=>{});
			// Completion is driven by the death sequence, not the death clip. onDeathComplete is
			// called without a null check, so callers must pass a delegate.
			deathAnimation.Play(()=>{
				Effects.StopExhaustFx();
				lifeState = LifeState.NOT_ALIVE;
				deathState = DeathState.DEAD;
				onDeathComplete();
			});
			AudioManager.Play(AudioEffects.ShipDestroy);
		}
	}

	int rotationState;
	float _coastPosition;
	/// <summary>
	/// Three angles 120 degrees apart; rotationState indexes them and shipRotation tweens between
	/// them.
	/// </summary>
	private float[] rotations = new float [] { 0, 120, 240 };

	void GreedyControlUpdate()
	{
		var inputs = new Vector3[3];
		for (int i = 0; i < 3; ++i) {
			// Each point lies 10 units from the midpoint in its local plane, at rotations[i] - 30
			// + shipRotation degrees converted to radians; with shipRotation 0 they sit at -30, 90
			// and 210 degrees.
			inputs[i] = _midPoint.TransformPoint(new Vector3(Mathf.Cos((rotations[i] - 30 + shipRotation) * Mathf.PI / 180),Mathf.Sin((rotations[i] - 30 + shipRotation) * Mathf.PI / 180),0) * 10);
		}
		var lastPoint = inputs[3 - 1];
		inputs.ForEach(p => {
			Vector3 p1 = p;
			Debug.DrawLine(lastPoint, p1);
			lastPoint = p1;
		});

		// Debug drawing of 20 samples of the Catmull spline through the three points, with the
		// parameter scaled to 0..3.
		for (int i = 0; i < 20; ++i) {
			float v = ((float)i / 20);
			float v1 = ((float)(i-1) / 20);
			
			Vector3 p0, p1;
			
			p0 = Spline.LerpCatmull(inputs, v * 3);
			p1 = Spline.LerpCatmull(inputs, v1 * 3);

			Debug.DrawLine(p0, p1, Color.magenta);
		}

		var shipTransform = _shipInstance.transform;
		// Horizontal drag, as a screen fraction, moves the ship along the spline; the tilt below
		// is proportional to this frame's step.
		float delta = _touchControl.dragDelta.x * Time.deltaTime * 10;
		_coastPosition += delta;
		shipTransform.position = Spline.LerpCatmull(inputs, _coastPosition);
		Vector3 toCenter = (_midPoint.position - shipTransform.position).normalized;
		shipTransform.localRotation = Quaternion.LookRotation(Vector3.forward, toCenter) * Quaternion.AngleAxis((delta) * 300, Vector3.up);

		// Maps the coast position to a corner index: for _coastPosition 0.5, Repeat(-0.5, 3) is
		// 2.5 and the floor gives 2, so the flip targets 240 degrees.
		var state = (Mathf.FloorToInt(Mathf.Repeat(-_coastPosition, 3.0f)) % 3);
		if (state != rotationState) {
			var to = rotations[state];
			_animate.Set("Flip", new EasyAnimate.State<float>{
				StartTime = Time.time, 
				duration = 0.8f,
				startValue = shipRotation,
				endValue = to, 
				setter = (p)=>{
					shipRotation = p;
				},
				interpolator = EasyAnimateInterpolators.CurveAngleInterpolator(flipCurve)
			});

			rotationState = state;
		}
	}

	bool _isPaused;
	public void Pause()
	{
		_animate.PauseAll();
		_isPaused = true;
	}
	public void UnPause()
	{
		_animate.UnpauseAll();
		_isPaused = false;
	}

	GameObject _shipInstance;
	HelloSequence deathAnimation;
	void Update()
	{
		// While paused, touches aren't polled and EasyAnimate isn't advanced.
		if (_isPaused) { return; }

		// Input is updated even when there is no ship, so swipe and drag tracking stays in step.
		_touchControl.Update();

		if (_shipInstance == null) { return; }
			
		if (_touchControl.swipe != TouchControl.Swipe.NONE)
		{
			if (_touchControl.swipe == TouchControl.Swipe.UP)
			{
				Dash();
			}
			else
			{
				Flip(_touchControl.swipe==TouchControl.Swipe.LEFT? Direction.LEFT : Direction.RIGHT);
			}
		}
		// Advances every tween, including the flip that writes shipRotation.
		_animate.Update();
	}

	void Dash()
	{
		// A dash can't restart until the speed boost clip finishes and its callback clears
		// dashState.
		if (dashState == DashState.NOT_DASHING)
		{
			Effects.PlayDashFx();
			dashState = DashState.DASHING;
			
			PlayAnimationDash(()=>{
				dashState = DashState.NOT_DASHING;
				PlayAnimationIdle();
			});

			var ray = new Ray(_shipInstance.transform.position, _shipInstance.transform.forward);
			// Every collider along the ship's forward ray within dashDistance is checked, not only
			// the first.
			var hits = Physics.RaycastAll(ray, GameConfig.Instance.dashDistance);
			for (int i = 0; i < hits.Length; ++i)
			{
				var pathObject = hits[i].transform.GetComponentInParents<PathObject>();
				if (pathObject != null) 
				{
					// Special handing for dash object. Will affect the collider reporting and
					// handling code. 
					if (pathObject is EnemyShip || pathObject is DashObstacle)
					{
						// Only EnemyShip and DashObstacle hits count for a dash; other path
						// objects on the ray are ignored here.
						if (PathObjectCollideHandler != null) { PathObjectCollideHandler(pathObject); }
					}
				}
			}
		}
	}

	void Flip(Direction pDirection)
	{	
					
		// Flips are accepted mid-flip, starting from the current shipRotation, and refused only in
		// the ABORTING state.
		if (flipState == FlipState.ABORTING) {
			return;
		}
		
		if (pDirection == Direction.RIGHT)
		{
			// Right swipes step down and left swipes step up; from 0, a left flip leads to index
			// 1, or 120 degrees.
			rotationState --;
		}
		else
		{
			rotationState ++;
		}

		float angleTo = rotations.GetAtWrappedIndex(rotationState);

		AudioManager.Play(AudioEffects.FlipTunnel);
		PlayAnimationTurn(pDirection);
		flipState = (pDirection == Direction.LEFT) ? FlipState.FLIPPING_LEFT : FlipState.FLIPPING_RIGHT;

		_animate.Set("Flip", new EasyAnimate.State<float>{
			StartTime = Time.time, 
			duration = flipTime,
			startValue = shipRotation,
			endValue = angleTo, 
			setter = (p)=>{
				shipRotation = p;
			},
			interpolator = EasyAnimateInterpolators.CurveAngleInterpolator(flipCurve),
			onCompleted = delegate {
				PlayAnimationIdle();
				flipState = FlipState.NOT_FLIPPING;
			}
		});
	}

	void OnTriggerEnter(Collider pOtherCollider) 
	{

		// Any trigger contact whose collider yields a PathObject is forwarded, provided a handler
		// is set.
		PathObject pathObject = pOtherCollider.transform.GetComponentInParents<PathObject>();
		if (pathObject != null && PathObjectCollideHandler != null)
		{
			PathObjectCollideHandler(pathObject);
		}
	}

	float PlayAnimationTurn(Direction pDirection)
	{
		AnimationClip clip = pDirection == Direction.LEFT ? turnLeft : turnRight;

		float duration = clip.length;
		float playbackTime = flipAnimationTime;
		// Scales playback so the clip lasts flipAnimationTime: a 1.8 s clip with 0.9 plays at
		// speed 2.
		animation[clip.name].speed = duration / playbackTime;
		animation[clip.name].time = 0;
		animation.Play(clip.name);

		// Returns the unscaled clip length, not the scaled playback time.
		return clip.length;
	} 
	void PlayAnimationDash(Action pOnComplete)
	{
		_animate.PlayUnityAnimation(animation, speedBoost.name, pOnComplete);
	}

	void PlayAnimationIdle()
	{
		if (lifeState == LifeState.HEALED)
		{
			// Cross-fades over 0.3 s to the idle clip that matches the damage state. When
			// NOT_ALIVE nothing plays, so the death pose stays.
			animation.CrossFade(idle.name, 0.3f);
		}
		else if (lifeState == LifeState.DAMAGED)
		{
			animation.CrossFade(idleDamaged.name, 0.3f);
		}
		else if (lifeState == LifeState.NOT_ALIVE)
		{
		}
	}
}
