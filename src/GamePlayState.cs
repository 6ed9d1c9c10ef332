/*
 * Runs active play: on entry it binds the level's spawn, collision and out-of-bounds callbacks,
 * shows the HUD and pushes the current session stats. Collisions go to obstacle or pickup
 * handling. Misses, hits and successful pickups change hp, chain and score through AddStuff and
 * LoseStuff. Both end in UpdateStats, which writes the session, refreshes the HUD, awards a chain
 * item when the countdown reaches zero and hands over to SaveMeState at zero hp. A pause request
 * moves to GamePauseState.
 */
using System;
using Hello;
using Hello.Collections;
using UnityEngine;

public class GamePlayState : GameBaseState
{
	public static bool NO_DEATH = false;

	public GamePlayState(ApplicationLogic pLogic)
		: base(pLogic)
	{
	}

	public override void EnterState()
	{
		if (_logic.menuAudio)
		{
			_logic.menuAudio.StopMusic();
			_logic.menuAudio.DisableAudioListener();
		}
		_level = _logic.FindLevelReference();
		// These are assignments, not subscriptions, so each entry into this state rebinds the
		// chunk handler to the current instance and replaces any earlier handlers.
		_level.chunkHandler.ObjectOutOfBoundsEvent = OnDrivePastPathObject;
		_level.chunkHandler.ObjectPickupEvent = OnCollideWithPathObject;
		_level.chunkHandler.ObjectSpawnEvent = OnObjectSpawn;
		TransitionBegin();
		if (Debug.isDebugBuild)
		{
			_level.Validate();
		}
		// The pause handler is attached only once the HUD has finished showing, and the transition
		// ends at the same moment.
		_hud.OnShowComplete = delegate
		{
			_hud.OnPause = OnClickPause;
			_logic.ChangeBackground(0);
			TransitionEnd();
		};
		_logic.ChangeScreen(_hud.name);
		if (CanSetNextChainItem())
		{
			SetNextChainItem();
		}
		if (_level.isPaused)
		{
			_level.Unpause();
		}
		_logic.backButtonAction = _logic.PauseGame;
		// Re-pushing the unchanged session values refreshes the HUD and sets the ship's damaged or
		// healed look for the current hp.
		UpdateStats(session.hp, session.chain, session.score, session.nextChain);
	}

	public override void ExitState()
	{
	}

	protected void SucceedPickup(Pickup pPickup)
	{
		// Chain grows by one, and score is 100 scaled by the multiplier: a multiplier of 2 gives
		// 200 points.
		AddStuff(1, (int)(100f * session.GetMultiplier()));
		_hud.ComboItemSuccess(pPickup);
		LevelEffects.CollideWithValidPickup(pPickup, _level, _logic.playerInfo);
	}

	protected void LoseStuff(int pChain, int pHpToLose)
	{
		// Any loss resets the hp regeneration progress that AddStuff accumulates.
		session.hpCounter = 0;
		UpdateStats(session.hp - pHpToLose, session.chain - pChain, session.score, session.nextChain);
	}

	protected void AddStuff(int pChain, int pScore)
	{
		// Below full health, chain gained also counts toward healing. For example, hp 1 with
		// counter 9 plus one chain reaches 10, so the counter resets and hp becomes 2.
		if (session.hp < 2)
		{
			session.hpCounter += pChain;
			if (session.hpCounter >= 10)
			{
				session.hpCounter = 0;
				session.hp++;
			}
		}
		// The next-chain countdown only ticks while a next chain item is set.
		int nextChain = ((session.nextChainItem == null) ? session.nextChain : (session.nextChain - 1));
		UpdateStats(session.hp, session.chain + pChain, session.score + pScore, nextChain);
	}

	protected void OnDrivePastPathObject(PathObject pPathObject)
	{
		if (pPathObject as DashObstacle != null)
		{
			(pPathObject as DashObstacle).isDashed = false;
		}
		if (pPathObject as VObstacle != null)
		{
			(pPathObject as VObstacle).isCrashed = false;
			AudioManager.Play(AudioEffects.ObstaclePassBy);
		}
		Pickup pickup = pPathObject as Pickup;
		if (pickup != null && pickup.isCombo)
		{
			_hud.ComboItemFail(pickup);
			// While the speed power is active, a missed combo pickup only updates the HUD and
			// costs nothing.
			if (!session.powerupHandler.IsPowerActive(InventoryItem.Type.SPEED))
			{
				LoseStuff(1, 0);
				LevelEffects.PickupMissed(_level, _logic.playerInfo);
			}
		}
	}

	protected void TakeDamage(int pChainPenalty)
	{
		// A shield absorbs the hit completely, with no hp or chain loss.
		if (session.powerupHandler.IsPowerActive(InventoryItem.Type.SHIELD))
		{
			AbortShield();
		}
		else if (session.hp > 1)
		{
			// Invulnerability is granted only when the hit leaves the player alive. At hp 1 the
			// loss drops hp to 0, and UpdateStats switches to SaveMeState.
			MakeInvulnerable(session, _level);
			LoseStuff(pChainPenalty, 1);
		}
		else
		{
			LoseStuff(pChainPenalty, 1);
		}
	}

	protected override void UpdateState()
	{
	}

	private void DieAndRestart()
	{
		GotoState(new SaveMeState(_logic, _hud, _level));
	}

	protected bool OnCollideWithPathObject(PathObject pPathObject)
	{
		// During speed or invulnerability the call returns false with no effect. Otherwise it
		// returns true, even for objects matching neither branch.
		if (session.powerupHandler.IsPowerActive(InventoryItem.Type.SPEED) || session.powerupHandler.invurnable)
		{
			return false;
		}
		Pickup pickup = pPathObject as Pickup;
		if (pPathObject.poType == PathObject.PoType.OBSTACLE_DASH || pPathObject.poType == PathObject.PoType.ENEMY_SHIP || pPathObject.poType == PathObject.PoType.OBSTACLE_V)
		{
			HitObstacle(pPathObject);
		}
		else if (pickup != null)
		{
			HitPickup(pickup);
		}
		return true;
	}

	protected void HitPickup(Pickup pickup)
	{
		HelloList<Pickup> comboList = _level.chunkHandler.GetComboList();
		// With no combo pending, any pickup counts as a wrong one.
		if (comboList.Count <= 0)
		{
			TakeDamage(5);
			LevelEffects.CollideWithNonComboPickup(pickup, _level, _logic.playerInfo);
			return;
		}
		// A non-combo pickup of the same type as the head of the combo list takes over its combo
		// role. The head is marked as succeeded on the HUD, so the check below then passes.
		if (!pickup.isCombo && comboList[0].poType == pickup.poType)
		{
			_hud.ComboItemSuccess(comboList[0]);
			comboList[0].isCombo = false;
			pickup.isCombo = true;
		}
		// Magnetized pickups always succeed, whatever the combo state.
		if ((pickup.isCombo && comboList[0].poType == pickup.poType) || pickup.isMagnetized)
		{
			SucceedPickup(pickup);
		}
		else
		{
			TakeDamage(5);
			LevelEffects.CollideWithNonComboPickup(pickup, _level, _logic.playerInfo);
		}
	}

	private void HitObstacle(PathObject pPathObject)
	{
		// The dash state is read once here, before any branch acts on it.
		bool isDashing = _level.shipControl.dashState == ShipControl.DashState.DASHING;
		DashObstacle dashObstacle = pPathObject as DashObstacle;
		VObstacle vObstacle = pPathObject as VObstacle;
		EnemyShip enemyShip = pPathObject as EnemyShip;
		if (session.powerupHandler.IsPowerActive(InventoryItem.Type.SPEED))
		{
			if (dashObstacle != null)
			{
				dashObstacle.isDashed = true;
			}
			if (vObstacle)
			{
				vObstacle.isCrashed = true;
			}
		}
		else if (dashObstacle != null)
		{
			// Dashing through a dash obstacle breaks it harmlessly. A V obstacle hurts whether or
			// not the ship is dashing.
			if (isDashing)
			{
				dashObstacle.isDashed = true;
				LevelEffects.DashObject(pPathObject, _level, _logic.playerInfo);
				return;
			}
			dashObstacle.isCrashed = true;
			TakeDamage(10);
			LevelEffects.CollideWithObstacleEffects(pPathObject, _level, _logic.playerInfo);
		}
		else if (vObstacle != null)
		{
			vObstacle.isCrashed = true;
			TakeDamage(10);
			LevelEffects.CollideWithObstacleEffects(pPathObject, _level, _logic.playerInfo);
		}
		else if (enemyShip != null)
		{
			// An enemy ship is killed only by a dash. Otherwise it damages the player.
			enemyShip.isKilled = isDashing;
			if (!isDashing)
			{
				TakeDamage(10);
				LevelEffects.CollideWithObstacleEffects(pPathObject, _level, _logic.playerInfo);
			}
		}
	}

	private void UpdateStats(int pNewHp, int pChain, int pNewScore, int pNextChain)
	{
		session.hp = pNewHp;
		session.score = pNewScore;
		// Chain is clamped at zero, but hp is stored as given.
		session.chain = Mathf.Max(pChain, 0);
		session.nextChain = pNextChain;
		// Only an exact zero awards an item, as happens when AddStuff counts down from 1.
		if (session.nextChain == 0)
		{
			EarnChainItem();
		}
		_hud.SetStats(session.chain, session.score, session.GetMultiplier());
		if (session.nextChainItem != null)
		{
			_hud.UpdateNextChain(pNextChain);
		}
		// Only hp values 0, 1 and 2 are handled. Zero starts the save-me flow, and any other value
		// is logged as an error.
		switch (pNewHp)
		{
		case 0:
			DieAndRestart();
			break;
		case 1:
			_level.shipControl.MakeDamaged();
			break;
		case 2:
			_level.shipControl.MakeHealed();
			break;
		default:
			D.LogError("UNSUPPORTED HEALTH LEVEL" + pNewHp);
			break;
		}
	}

	private void OnObjectSpawn(PathObject pNewObject)
	{
		Pickup pickup = pNewObject as Pickup;
		if (pickup != null && pickup.isCombo)
		{
			_hud.ComboItemAdd(pickup);
		}
	}

	private void OnClickPause()
	{
		D.Log("OnClickPause");
		_logic.PauseGame();
	}

	public void OnGamePaused()
	{
		// Guards against a pause request arriving before EnterState has found the level.
		if (_level != null)
		{
			GotoState(new GamePauseState(_logic, _hud, _level));
		}
	}
}
