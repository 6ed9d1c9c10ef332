/*
 * Plays the player ship's visual effects: animations, particle systems and a shader alpha blink.
 * Awake finds child effects by name and a trail follower by tag, and Start makes the component
 * reachable through the static Instance. Gameplay code calls the public Play and Stop methods.
 * Update drives a timed alpha fade on the ship material and copies the same alpha into
 * FxRocketBall. Pickup effects first tint a shared pickup material by object type.
 */
using UnityEngine;

public class FxShip : MonoBehaviour
{
	[SerializeField]
	Animation pickUpAnim;
	[SerializeField]
	Animation wrongPickUpAnim;
	[SerializeField]
	Animation dashAnim;
	[SerializeField]
	Animation powerupAnim;
	[SerializeField]
	public GpuParticles exhaustParticle;
	[SerializeField]
	public GpuParticles exhaustParticle2;
	[SerializeField]
	public GpuParticles magnetParticle;
	[SerializeField]
	public GpuParticles shieldParticle;
	[SerializeField]
	public GpuParticles leftSmoke;
	[SerializeField]
	public GpuParticles rightSmoke;
	[SerializeField]
	public ParticleSystem healParticle;
	[SerializeField]
	public GameObject damagedAnimation;
	[SerializeField]
	public FxUvControl uvControl;
	[SerializeField]
	public ParticleSystem trailParticles;
	[SerializeField]
	public ParticleSystem crashFx;
	MeshRenderer shipRenderer;
	Material shipRendererMaterial;
	Animation fxSpeedBoost;
	Transform shipCrashFx;
	Animation fxSlowMo;
	Animation fxDoubleUp;

	[HideInInspector]
	public Transform trailFollower;
	float blinkStart;
	[SerializeField]
	public float blinkDuration2 = 1f;
	[SerializeField]
	public float blinkFrequency2 = 5f;
	
	FxMixer mixer;
	public FxMixer Mixer
	{
		get { return mixer; }
	}
	
	Camera shipCam;
	
	public static FxShip Instance = null;

	/// <summary>
	/// Lookups use fixed tag and child names, so a missing object fails here; Start calls this
	/// again, so every lookup runs twice.
	/// </summary>
	void Awake()
	{
		//Find the follower
		trailFollower = GameObject.FindGameObjectWithTag("ShipParticleTrailFollower").transform;	
				
		//Find other things
		shipCam = Camera.mainCamera;
		mixer = shipCam.GetComponentInChildren<FxMixer>();
		fxSpeedBoost = transform.FindChild("ShipFXSpeedBoost").GetComponent<Animation>();
		shipCrashFx = transform.FindChild("ShipDeathExplosion");
		shipRenderer = (MeshRenderer)transform.FindChild("Mesh").renderer;
		// This is the shared material, so alpha changes reach every renderer that uses it.
		shipRendererMaterial = shipRenderer.sharedMaterial;
		shipRendererMaterial.SetFloat("_Alpha", 1);
		fxSlowMo = transform.FindChild("ShipFXSlowDown").animation;
		fxDoubleUp = transform.FindChild("ShipFXDoubleUp").animation;
	}
	
	// Use this for initialization
	void Start ()
	{
		Awake();
		Instance = this;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// blinkStart starts at 0, so the ship also blinks during the first blinkDuration2 seconds
		// of play.
		float animPhase = ((Time.time - blinkStart) / blinkDuration2);
		if( animPhase < 1f )
		{
			// Frequency is in radians over the whole blink; with 5 and phase 0.5, alpha is
			// sin(2.5)·0.5+0.5 ≈ 0.80, so a 1-second blink is under one full cycle.
			float alpha = Mathf.Sin(animPhase * blinkFrequency2) * 0.5f + 0.5f;
			shipRendererMaterial.SetFloat("_Alpha", alpha);
			// Rocket balls fade in step with the ship.
			FxRocketBall.Alpha = alpha;
		}
		else
		{
			shipRendererMaterial.SetFloat("_Alpha", 1);
			FxRocketBall.Alpha = 1;
		}
	}
	
	void SetFxColor(PathObject.PoType type)
	{
		switch(type)
		{
		case PathObject.PoType.BLUE:
			// Each colour picks a different U offset on one shared material; other types leave the
			// last offset in place.
			FxMaterialManager.PickupEffectMaterial.SetVector("_UV", new Vector4(0.2f, 0.2f, 0, 0));
			break;
		case PathObject.PoType.GREEN:
			FxMaterialManager.PickupEffectMaterial.SetVector("_UV", new Vector4(0.4f, 0.2f, 0, 0));
			break;
		case PathObject.PoType.RED:
			FxMaterialManager.PickupEffectMaterial.SetVector("_UV", new Vector4(0.6f, 0.2f, 0, 0));
			break;
		case PathObject.PoType.YELLOW:
			FxMaterialManager.PickupEffectMaterial.SetVector("_UV", new Vector4(0.8f, 0.2f, 0, 0));
			break;
		}
	}
	
	public void PlaySlowMo(bool v)
	{
		if (fxSlowMo)
		{
			// The object is switched on before Play and off before Stop, so turning the effect off
			// hides it immediately.
			fxSlowMo.gameObject.SetActiveRecursively(v);
			if (v)
				fxSlowMo.Play();
			else
				fxSlowMo.Stop();
		}
	}
	
	public void PlayDoubleUp(bool v)
	{
		if (fxDoubleUp)
		{
			fxDoubleUp.gameObject.SetActiveRecursively(v);
			if (v)
				fxDoubleUp.Play();
			else
				fxDoubleUp.Stop();
		}
	}
	
	public void SetDamagedState(bool state)
	{
		if (state)
		{
			damagedAnimation.animation.Play();
			leftSmoke.Play();
			rightSmoke.Play();
		}
		else
		{
			damagedAnimation.animation.Stop();
			leftSmoke.Stop();
			rightSmoke.Stop();
			// The heal burst plays whenever the damaged state is cleared, even if it was never
			// set.
			healParticle.Play();
		}
	}

	public void StartBlink()
	{
		blinkStart = Time.time;
	}
	
	public void StopExhaustFx()
	{
		if (exhaustParticle)
		{
			exhaustParticle.Stop();
		}
		
		if (exhaustParticle2)
		{
			exhaustParticle2.Stop();
			
		}
	}
	
	public void PlayPowerupFx()
	{
		if (powerupAnim)
		{
			powerupAnim.Play();
		}
	}
	
	public void PlayDashFx()
	{
		// The sound and camera shake run even when no dash animation is assigned.
		AudioManager.Play(AudioEffects.Dash);
		FxManager.ShakeDashCamera();
	
		//Run animation
		if (dashAnim)
		{
			dashAnim.Play();
		}
	}
	
	public void PlayPickupFx(PathObject.PoType type)
	{
		SetFxColor(type);
		if (pickUpAnim)
		{
			pickUpAnim.Play();
		}
	}
	
	public void PlaySpeedBoost()
	{
		if (fxSpeedBoost)
		{
			fxSpeedBoost.gameObject.SetActiveRecursively(true);
			fxSpeedBoost.Play();
		}
	}
	
	public void StopSpeedBoost()
	{
		if (fxSpeedBoost)
		{
			fxSpeedBoost.gameObject.SetActiveRecursively(false);
			fxSpeedBoost.Stop();
		}
	}
	
	public void PlayWrongPickupFx(PathObject.PoType type)
	{
		// The pickup material gets the same colour as a correct pickup; only the animation
		// differs.
		SetFxColor(type);
		if (wrongPickUpAnim)
		{
			wrongPickUpAnim.Play();
		}
	}
}
