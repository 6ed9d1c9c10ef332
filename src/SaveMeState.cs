/*
 * Handles player death. It pauses the level and inventory, then uses a chain of steps to ramp the
 * SaveMeTime time scale to 0 over 0.8 seconds before showing the save-me screen. Using a life
 * revives the player, and without lives the currency shop opens instead. Dying or pressing back
 * ends the game. UpdateState must keep ticking both the animator and the chain for any step to
 * progress.
 */
using Hello;
using UnityEngine;

public class SaveMeState : ApplicationBaseState
{
	private const float SLOWDOWN_DURATION = 0.8f;

	private Level _level;

	private HUD _hud;

	private EasyAnimate animate;

	private Hello.ChainReaction.ChainReaction chainMachine;

	public SaveMeState(ApplicationLogic pLogic, HUD pHud, Level pLevel)
		: base(pLogic)
	{
		_level = pLevel;
		_hud = pHud;
		// Animation time comes from UniformTime.Time(), not from the SaveMeTime channel that the
		// animation slows.
		animate = new EasyAnimate(() => UniformTime.Time());
		chainMachine = new Hello.ChainReaction.ChainReaction();
	}

	protected override void UpdateState()
	{
		animate.Update();
		chainMachine.Update();
	}

	public override void EnterState()
	{
		_level.Pause();
		_hud.playerInventory.Pause();
		// The dialog step starts only after the slowdown animation reports it has finished.
		chainMachine.Add(new Hello.ChainReaction.ChainReactionEvent
		{
			OnBegin = delegate
			{
				AnimateTimescaleTo(0f);
			},
			CheckComplete = () => !animate.IsAnimating()
		});
		chainMachine.Add(new Hello.ChainReaction.ChainReactionEvent
		{
			OnBegin = ShowSaveMeDialogue
		});
		_logic.backButtonAction = EndGame;
	}

	private void ShowSaveMeDialogue()
	{
		SaveMeScreen saveMeScreen = _logic.GetScreenByName("SAVE ME") as SaveMeScreen;
		CurrencyShop shopScreen = _logic.GetScreenByName("CURRENCY SHOP") as CurrencyShop;
		saveMeScreen.OnClickUse = delegate
		{
			if (_logic.playerInfo.lives > 0)
			{
				// Clearing the handler first keeps repeated clicks from spending more lives.
				saveMeScreen.OnClickUse = null;
				_logic.playerInfo.user.SubLives(1);
				saveMeScreen.Set(_logic.playerInfo.lives);
				Revive();
			}
			else
			{
				_logic.ShowCurrencyShop();
				_logic.ShowCurrencyBar();
				_logic.ChangeBackground(1);
				// OnReturnFromShop unsubscribes itself, so it runs once per shop visit.
				shopScreen.OnHideComplete += OnReturnFromShop;
			}
		};
		saveMeScreen.OnClickDie = delegate
		{
			EndGame();
		};
		saveMeScreen.OnEnableComplete = delegate
		{
			saveMeScreen.Set(_logic.playerInfo.lives);
		};
		_logic.ChangeScreen(saveMeScreen.name);
	}

	private void OnReturnFromShop(GUIScreenBase screen)
	{
		CurrencyShop currencyShop = screen as CurrencyShop;
		_logic.ChangeBackground(0);
		_logic.HideCurrencyBar();
		currencyShop.OnHideComplete -= OnReturnFromShop;
	}

	private void AnimateTimescaleTo(float pNewSpeed)
	{
		animate.Set("speed", new EasyAnimate.State<float>
		{
			StartTime = animate.Now(),
			duration = SLOWDOWN_DURATION,
			startValue = TimeScaleChannels.GetTimeScale("SaveMeTime"),
			endValue = pNewSpeed,
			interpolator = Mathf.Lerp,
			setter = delegate(float p)
			{
				TimeScaleChannels.SetTimeScale("SaveMeTime", p);
			}
		});
	}

	private void Revive()
	{
		// A fresh chain drops any steps still pending from the death sequence.
		chainMachine = new Hello.ChainReaction.ChainReaction();
		chainMachine.Add(new Hello.ChainReaction.ChainReactionEvent
		{
			OnBegin = delegate
			{
				AnimateTimescaleTo(1f);
				_logic.ChangeScreen(null);
			},
			CheckComplete = () => !animate.IsAnimating()
		});
		chainMachine.Add(new Hello.ChainReaction.ChainReactionEvent
		{
			OnBegin = delegate
			{
				// Hp is set to 2 before the switch, so the new GamePlayState's EnterState pushes
				// hp 2 and heals the ship instead of dying again.
				_logic.playerInfo.currentSession.hp = 2;
				GamePlayState.MakeInvulnerable(_logic.playerInfo.currentSession, _level);
				GotoState(new GamePlayState(_logic));
			}
		});
	}

	private void EndGame()
	{
		_level.Stop();
		AnimateTimescaleTo(1f);
		// Game over is entered only from the death animation's callback.
		_level.shipControl.MakeDead(delegate
		{
			_hud.ComboChainFail();
			_logic.playerInfo.currentSession.powerupHandler.CompleteAll();
			GotoState(new GameOverState(_logic));
			LevelEffects.GameOver(_level);
		});
	}

	public override void ExitState()
	{
		_hud.playerInventory.Unpause();
		base.ExitState();
		// The time scale is forced back to 1 even if a ramp was still running.
		TimeScaleChannels.SetTimeScale("SaveMeTime", 1f);
	}
}
