/*
 * Maps level and session events to audio, vibration, camera and particle feedback, with one shared
 * routine that scales world effects by the player's chain. UpdateWorldFx turns the chain into an
 * effect level from 0 to 8 and fades the ship mixer, grading column, fog and air particles to it.
 * It also refreshes the rocket-ball values and pulses the field of view when the level differs
 * from one estimated for the previous chain. Callers pass the chain offset for that estimate: -1
 * for a valid pickup, 1 for a miss, 5 for a wrong pickup and 10 for obstacles and dashes. Powerup
 * methods pair start and stop calls per item type, and pause, resume and game over toggle music,
 * the listener and mixer muting.
 */
using UnityEngine;

public static class LevelEffects
{
	/// <summary>
	/// Integer division, so chain 23 gives 4, and chain 50 gives 10, which is clamped to 8.
	/// </summary>
	static int CalcFXLevel(PlayerInfo pStats)				{
		return Mathf.Clamp(pStats.currentSession.chain / 5, 0, 8);
	}
	
	static void CalculateRocketBall(PlayerInfo pStats)
	{
		// Skipped while Override is set. Spread and speed each grow by 0.1 per chain, capped at
		// +10: chain 40 adds 4 and chain 150 adds 10.
		if(!FxRocketBall.Override) {
			FxRocketBall.Spread = FxRocketBall.SPREAD_BASE + Mathf.Clamp(pStats.currentSession.chain * 0.1f, 0, 10);
			FxRocketBall.Speed = FxRocketBall.SPEED_BASE + Mathf.Clamp(pStats.currentSession.chain * 0.1f, 0, 10);
		}
	}
	
	static void UpdateWorldFx(Level pLevel, PlayerInfo pStats, int prev)
	{
		int prevLVL = 0, lvl = 0;
		
		// normally lvl 1 = chain 5, lvl 2 = chain 10, lvl 3 = chain 15 etc.
		if(pStats.currentSession.chain != 0) 
		{
			// The previous level is estimated by adding prev to the current chain. A valid pickup
			// at chain 10 gives (10 - 1) / 5 = 1 against a level of 2, so Pulse fires; an obstacle
			// at chain 3 gives 13 / 5 = 2 against 0, so PulseDown fires. At chain 0 both levels
			// stay 0 and neither pulse fires.
			prevLVL = Mathf.Clamp((pStats.currentSession.chain + prev) / 5, 0, 8);
			lvl     = CalcFXLevel(pStats);
		}
		
		pLevel.shipControl.Effects.Mixer.FadeTo(lvl);
		
		FxMaterialManager.FadeGradingColumn(lvl);
		FxMaterialManager.ChangeFogColor(lvl);
		
		// Air particle speed runs from 0 to 800 in steps of 100.
		FxManager.SetAirParticleSpeed(lvl*100);
			
		CalculateRocketBall(pStats);

		if(lvl > prevLVL)
			FxFov.Pulse();
		
		if(lvl < prevLVL)
			FxFov.PulseDown();
	}

	public static void ShieldLost(Level _level)
	{
		
	}

	public static void PickupMissed(Level pLevel, PlayerInfo pStats)
	{
		AudioManager.Play(AudioEffects.PickupMissed);
		UpdateWorldFx(pLevel, pStats, 1);
	}

	public static void BeginLevel(Level pLevel, PlayerInfo pStats)
	{
		// Clearing the override lets the UpdateWorldFx call at the end recompute the rocket-ball
		// values from the chain.
		FxRocketBall.Override = false;
		AudioManager.Reset();
		FxManager.NewLap(pLevel, 0);
		
		if(pLevel.shipControl.Effects.uvControl == null) {
			D.LogWarning("Effect is missing: uvControl" );
		} else {
			pLevel.shipControl.Effects.uvControl.Set(0.01f, 0.01f);
		}
		
		// Music restarts through iTunesObject when both a play id and a play object are valid;
		// otherwise the ship mixer is unmuted and started.
		if(iTunesObject.HasValidPlayId() && iTunesObject.HasValidPlayObject()) {
			iTunesObject.StopMusic();
			iTunesObject.PlayMusic();
		} else {
			pLevel.shipControl.Effects.Mixer.Mute = false;
			pLevel.shipControl.Effects.Mixer.StartAudio();
		}
		
		// The trail follower starts 20 units behind the ship.
		pLevel.shipControl.Effects.trailFollower.position = pLevel.shipControl.transform.position + -pLevel.shipControl.transform.forward * 20;
		Camera.mainCamera.GetComponent< AudioListener >().enabled = true;
		
		UpdateWorldFx(pLevel, pStats, 0);
	}

	public static void CollideWithValidPickup(PathObject pPathObject, Level pLevel, PlayerInfo pStats)
	{
		pLevel.shipControl.Effects.PlayPickupFx(pPathObject.poType);
		UpdateWorldFx(pLevel, pStats, -1);
		AudioManager.Play(AudioEffects.Pickup);
	}

	public static void CollideWithNonComboPickup(PathObject pPathObject, Level pLevel, PlayerInfo pStats)
	{
		Handheld.Vibrate();
		UpdateWorldFx(pLevel, pStats, 5);
		FxManager.ShakeCamera();
		pLevel.shipControl.Effects.PlayWrongPickupFx(pPathObject.poType);
		AudioManager.Play(AudioEffects.WrongPickup);
	}

	public static void CollideWithObstacleEffects(PathObject pPathObject, Level pLevel, PlayerInfo pStats)
	{
		Handheld.Vibrate();
		UpdateWorldFx(pLevel, pStats, 10);
		FxManager.ShakeCamera();
		pLevel.shipControl.Effects.PlayWrongPickupFx(PathObject.PoType.YELLOW);
		AudioManager.Play(AudioEffects.ObstacleHit);
	}

	public static void ShipDamagedState(Level pLevel, bool damaged)
	{
		pLevel.shipControl.Effects.SetDamagedState(damaged);
	}

	public static void NewLap(Level pLevel, int lap)
	{
		FxManager.NewLap(pLevel, lap);
	}

	public static void DashObject(PathObject pPathObject, Level pLevel, PlayerInfo pStats)
	{
		UpdateWorldFx(pLevel, pStats, 10);
		FxManager.ShakeCamera();
		pLevel.shipControl.Effects.PlayWrongPickupFx(PathObject.PoType.YELLOW);
		AudioManager.Play(AudioEffects.ObstacleHit);
	}
	
	public static void PowerBegin(Level pLevel, InventoryItem.Type pItemType)
	{
		D.Log("POWER BEGIN " + pItemType.ToString());
		
		pLevel.shipControl.Effects.PlayPowerupFx();

		switch(pItemType) {
		case InventoryItem.Type.MAGNET:
			AudioManager.Play(AudioEffects.MagnetStart);
			AudioManager.Play(AudioEffects.MagnetLoop);
			pLevel.shipControl.Effects.magnetParticle.Play();
			break;
		case InventoryItem.Type.SHIELD:
			AudioManager.Play(AudioEffects.ShieldActive);
			AudioManager.Play(AudioEffects.ShieldLoop);
			pLevel.shipControl.Effects.shieldParticle.Play();
			break;
		case InventoryItem.Type.SPEED:
			AudioManager.Play(AudioEffects.BoostActivte);
			pLevel.shipControl.Effects.PlaySpeedBoost();
			// The speed boost overrides the rocket-ball values; PowerEnd for SPEED clears Override
			// and recomputes them from the chain.
			FxRocketBall.OverrideSPREAD(25, 10);
			break;
		case InventoryItem.Type.MULTI_SCORE:
			AudioManager.Play(AudioEffects.FiveXScoreActive);
			pLevel.shipControl.Effects.PlayDoubleUp(true);
			break;
		case InventoryItem.Type.SLOWMO:
			pLevel.shipControl.Effects.PlaySlowMo(true);
			AudioManager.Play(AudioEffects.SlowMoActive);
			break;
		}
	}

	public static void PowerEnd(Level pLevel, InventoryItem.Type pItemType, PlayerInfo pStats)
	{
		D.Log("POWER END " + pItemType.ToString());
		
		switch(pItemType) {
		case InventoryItem.Type.MAGNET:
			AudioManager.Stop (AudioEffects.MagnetLoop);
			pLevel.shipControl.Effects.magnetParticle.Stop();
			break;
		case InventoryItem.Type.SHIELD:
			pLevel.shipControl.Effects.shieldParticle.Stop();
			AudioManager.Stop (AudioEffects.ShieldLoop);
			break;
		case InventoryItem.Type.SPEED:
			pLevel.shipControl.Effects.StopSpeedBoost();
			FxRocketBall.Override = false;
			CalculateRocketBall(pStats);
			break;
		case InventoryItem.Type.MULTI_SCORE:
			pLevel.shipControl.Effects.PlayDoubleUp(false);
			break;
		case InventoryItem.Type.SLOWMO:
			pLevel.shipControl.Effects.PlaySlowMo(false);
			break;
		}
	}

	public static void NexPickupChanged(Level pLevel, Pickup previousPickup, Pickup newPickup)
	{
		
	}

	public static void PauseGame(Level pLevel, PlayerInfo pStats)
	{
		iTunesObject.PauseMusic();
		AudioManager.Mute();
		// The listener stays off while paused until ResumeGame enables it again.
		Camera.mainCamera.GetComponent< AudioListener >().enabled = false;
		pLevel.shipControl.Effects.Mixer.Mute = true;
	}

	public static void ResumeGame(Level pLevel, PlayerInfo pStats)
	{
		iTunesObject.ResumeMusic();
		AudioManager.Unmute();
		Camera.mainCamera.GetComponent< AudioListener >().enabled = true;
		pLevel.shipControl.Effects.Mixer.Mute = false;
	}

	public static void GameOver(Level pLevel)
	{
		iTunesObject.StopMusic();
		Camera.mainCamera.GetComponent< AudioListener >().enabled = false;
		pLevel.shipControl.Effects.Mixer.Mute = true;
		// Besides muting, the mixer fades to effect level 0.
		pLevel.shipControl.Effects.Mixer.FadeTo(0);
	}
	
	public static void InvurnabilityBegin(Level pLevel)
	{
		pLevel.shipControl.Effects.StartBlink();
	}
	
	public static void InvurnabilityEnd(Level pLevel)
	{
	
	}
}
