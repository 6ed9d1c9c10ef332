/*
 * Drives ApplicationLogic through pause, save-me, game over and the return to the main menu, using
 * simulated frames, button clicks, the Escape key and collisions. Each test checks the state
 * machine's current state, which screens are shown, the level's pause flag and the player's
 * records. Play must run first, since it sets _logic and _level; Die builds on Play, and EndRun
 * builds on Die. The current state is read through the private _statemachine field by reflection,
 * so renaming that field breaks every State check.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Pause, save-me, game over and unload, followed from a run in play. The logic boots on the level scene as
/// SceneInitializer does (the scene already loaded), on GUI and level scenes built from GameObjects as they hold them;
/// a hit is what the ship's collider hands to the level. Save-me slows time on the uniform (real) clock.
/// </summary>
public class PauseGameOverTests : WorldTest
{
	ApplicationLogic _logic;
	Level _level;
	/// <summary>
	/// Read when the instance is built, because GameConfig.Instance is shared between tests and the
	/// mix-bar test overwrites this limit; Dispose puts it back.
	/// </summary>
	readonly int _mixLimit = GameConfig.Instance.exclusiveMixLimit;

	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts after ResourcePool.Destroy.
	/// </summary>
	public PauseGameOverTests() { ResourcePool.Destroy(); }
	public override void Dispose()
	{
		// Dispose runs after every test, including failed ones, so the shared config is restored
		// even when an assertion throws.
		GameConfig.Instance.exclusiveMixLimit = _mixLimit;
		Hello.TimeScaleChannels.Reset(); // time may stop in save-me
		base.Dispose();
	}

	GameSessionInfo Session { get { return _logic.playerInfo.currentSession; } }
	IState State { get { return ((StateMachine)typeof(ApplicationLogic).GetField("_statemachine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_logic)).currentState; } }
	GUIScreenBase Screen(string pName) { return _logic.GetScreenByName(pName); }
	UILabel Label(string pScreen, string pName) { return Screen(pScreen).SearchElement<UILabel>(pName); }

	void Until(Func<bool> pDone)
	{
		// Polls for up to 3000 frames and sleeps 1 ms each time, so waits that depend on the real
		// clock, such as the save-me slowdown, can finish. The assertion after the loop turns a
		// timeout into a test failure instead of letting the test run on.
		for (int i = 0; i < 3000 && !pDone(); i++) { EngineLoop.Frame(); System.Threading.Thread.Sleep(1); }
		Assert.True(pDone());
	}

	// A level scene started directly: its fake session plays on after setup.
	void Play(int pLives = 0)
	{
		// One frame of the asynchronous load runs before the GUI and level objects are built; Boot
		// then runs on those objects with loadedScene already naming the level.
		Application.LoadLevelAsync(LevelInfo.WAKE_ME_UP);
		EngineLoop.Frame();
		RunScene.BuildGui();
		RunScene.BuildLevel();
		_logic = RunScene.Add<ApplicationLogic>(null, "Application Logic");
		_logic.loadedScene = LevelInfo.WAKE_ME_UP;
		_logic.Boot(LevelInfo.WAKE_ME_UP);
		// Lives are added after Boot. The default of 0 adds none, so "Button-Use" in save-me can
		// only spend a life when a test passes 1.
		_logic.user.AddLives(pLives);
		Until(() => State is GamePlayState && Screen(GUIScreenBase.HUD).isShown);
		// Read only after play has started, so _level is the level object the logic itself found.
		_level = _logic.FindLevelReference();
	}

	void Click(string pScreen, string pButton)
	{
		// Stands in for a UI click; the three frames that follow let the resulting state change
		// happen before the test asserts anything.
		Screen(pScreen).SearchInteractionElement(pButton).SendMessage("OnClick");
		EngineLoop.Frames(3);
	}

	void Escape()
	{
		// Acts as the back key. The tests show that it pauses during play, resumes from the pause,
		// ends the game in save-me and unloads from game over.
		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frames(3);
	}

	// The last hp lost to a pickup that no combo waits for; save-me slows time to a stop, then shows its dialogue.
	void Die(int pScore = 0)
	{
		// Set before the hit so that game over reports this score; it replaces whatever the run
		// had scored so far.
		Session.score = pScore;
		Session.hp = 1;
		_level.shipControl.PathObjectCollideHandler(ResourcePool.Fetch(Pickup.RESOURCE, Vector3.zero, Quaternion.identity).GetComponent<Pickup>());
		// Polled rather than run for a fixed number of frames, because the slowdown to a stop
		// takes several frames.
		Until(() => Screen(GUIScreenBase.SAVE_ME).isShown);
	}

	void EndRun(int pScore)
	{
		Die(pScore);
		// Declines the save-me, so the run ends without spending a life (SaveMesDieGoesToGameOver
		// expects lives to stay at 1).
		Click(GUIScreenBase.SAVE_ME, "Button-Die");
		Until(() => State is GameOverState && Screen(GUIScreenBase.GAME_OVER).isShown);
	}

	[Fact]
	public void PausingDuringPlayShowsThePauseScreenAndPausesTheLevel()
	{
		Play();

		Click(GUIScreenBase.HUD, "Button-Pause");

		Assert.IsType<GamePauseState>(State);
		Assert.True(Screen(GUIScreenBase.PAUSE).isShown);
		// The HUD is checked through its GameObject being inactive, not only through isShown being
		// false.
		Assert.False(Screen(GUIScreenBase.HUD).gameObject.active);
		Assert.True(_logic.isGamePaused);
		Assert.True(_level.isPaused);
		// The walker's track position stays the same over ten frames, which shows that pausing
		// stops it moving.
		float at = _level.walker.trackPosition;
		EngineLoop.Frames(10);
		Assert.Equal(at, _level.walker.trackPosition);
	}

	[Fact]
	public void SendingTheAppToTheBackgroundDuringPlayPausesTheGame()
	{
		Play();

		// Stands in for the app going to the background; one frame is enough for the pause to take
		// effect.
		EngineLoop.Pause(true);
		EngineLoop.Frame();

		Assert.IsType<GamePauseState>(State);
		Assert.True(Screen(GUIScreenBase.PAUSE).isShown);
		Assert.True(_level.isPaused);
	}

	[Fact]
	public void ResumeGoesBackToPlay()
	{
		Play();
		Click(GUIScreenBase.HUD, "Button-Pause");

		Click(GUIScreenBase.PAUSE, "Button-Resume");

		Assert.IsType<GamePlayState>(State);
		Assert.False(Screen(GUIScreenBase.PAUSE).isShown);
		Assert.True(Screen(GUIScreenBase.HUD).gameObject.active);
		Assert.False(_logic.isGamePaused);
		float at = _level.walker.trackPosition;
		EngineLoop.Frames(10);
		Assert.True(_level.walker.trackPosition > at);
		// Pausing a second time after resume shows that the pause button still works.
		Click(GUIScreenBase.HUD, "Button-Pause");
		Assert.IsType<GamePauseState>(State);
	}

	[Fact]
	public void ExitFromThePauseUnloadsTheLevelToTheMainMenu()
	{
		Play();
		Click(GUIScreenBase.HUD, "Button-Pause");

		Click(GUIScreenBase.PAUSE, "Button-Exit");

		// Unloading is asynchronous, so the test also waits for isLoadingLevel to clear before it
		// checks that loadedScene is SCENE_EMPTY.
		Until(() => State is ApplicationMainMenuState && Screen(GUIScreenBase.MAIN_MENU).isShown && !_logic.isLoadingLevel);
		Assert.Equal(ApplicationBaseState.SCENE_EMPTY, _logic.loadedScene);
		Assert.Null(_logic.FindLevelReference());
		Assert.False(Screen(GUIScreenBase.PAUSE).isShown);
	}

	[Fact]
	public void SaveMesUseWithALifeSpendsItAndResumesTheRun()
	{
		Play(1);
		Die();
		Assert.IsType<SaveMeState>(State);
		Assert.True(_level.isPaused);
		// Save-me has slowed time all the way to 0.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(string.Format(Globalizer.GetLocalizedPhrase("Save-Me-Life-Count"), 1), Label(GUIScreenBase.SAVE_ME, "Label-ExtraLifeCount").text);

		Click(GUIScreenBase.SAVE_ME, "Button-Use");

		Until(() => State is GamePlayState && Screen(GUIScreenBase.HUD).isShown);
		// The life count goes from 1 to 0, and hp, which the hit brought to 0, comes back as 2.
		Assert.Equal(0, _logic.playerInfo.lives);
		Assert.Equal(2, Session.hp);
		Assert.Equal(1f, Time.timeScale);
		float at = _level.walker.trackPosition;
		EngineLoop.Frames(10);
		Assert.True(_level.walker.trackPosition > at);
	}

	[Fact]
	public void SaveMesUseWithNoLifeOpensTheCurrencyShop()
	{
		Play();
		Die();

		Click(GUIScreenBase.SAVE_ME, "Button-Use");

		// With no life to spend, the state stays SaveMe while the shop and currency bar open over
		// it; "Button-Next" closes both and leaves save-me active.
		Assert.IsType<SaveMeState>(State);
		Assert.True(Screen(GUIScreenBase.CURRENCY_SHOP).isShown);
		Assert.True(Screen(GUIScreenBase.CURRENCY_BAR).isShown);
		Click(GUIScreenBase.CURRENCY_SHOP, "Button-Next");
		Assert.False(Screen(GUIScreenBase.CURRENCY_SHOP).isShown);
		Assert.False(Screen(GUIScreenBase.CURRENCY_BAR).isShown);
		Assert.True(Screen(GUIScreenBase.SAVE_ME).gameObject.active);
	}

	[Fact]
	public void SaveMesDieGoesToGameOver()
	{
		Play(1);

		EndRun(0);

		Assert.Equal(ShipControl.LifeState.NOT_ALIVE, _level.shipControl.lifeState);
		Assert.Equal(1, _logic.playerInfo.lives);
		Assert.False(Screen(GUIScreenBase.SAVE_ME).isShown);
	}

	[Fact]
	public void GameOverAddsTheRunsScoreToItsWorldWhichKeepsItsBestWhileTheTotalAddsUp()
	{
		Play();
		// Worked example: the level's stored best is 900 and the run scores 500. The level value
		// keeps 900, its best, while the total becomes 900 + 500 = 1400.
		_logic.user.Add(Session.level.backendId, 900);

		EndRun(500);

		Assert.Equal(900, _logic.user.Get(Session.level.backendId));
		Assert.Equal(1400, _logic.user.TotalScore);
		// The labels are read after 400 frames, by which time the game-over screen shows its final
		// values.
		EngineLoop.Frames(400);
		Assert.Equal("900", Label(GUIScreenBase.GAME_OVER, "Label-Level-Record-Value").text);
		Assert.Equal("500", Label(GUIScreenBase.GAME_OVER, "Label-Level-Score-Value").text);
	}

	[Fact]
	public void GameOverEarnsTheSessionsCreds()
	{
		Play();

		EndRun(1000);

		// A score of 1000 is expected to earn 4 creds.
		Assert.Equal(4, _logic.playerInfo.creds);
		EngineLoop.Frames(400);
		Assert.Equal("+4", Label(GUIScreenBase.GAME_OVER, "Label-Level-Creds-Value").text);
	}

	[Theory]
	[InlineData(500, 500, true)]
	[InlineData(600, 500, false)]
	[InlineData(0, 0, false)]
	public void AScoreThatTiesOrBeatsTheRecordShowsANewRecordAndAZeroScoreNever(int pBest, int pScore, bool pNewRecord)
	{
		Play();
		_logic.user.Add(Session.level.backendId, pBest);

		EndRun(pScore);

		EngineLoop.Frames(400);
		Assert.Equal(pNewRecord, Screen(GUIScreenBase.GAME_OVER).SearchElement<UISprite>("Sprite-New-Record").enabled);
	}

	[Fact]
	public void TheMixBarFillsFromTheTotalScoresShareOfTheExclusiveMixLimit()
	{
		// Worked example: the limit is 2000 and the stored total is 1000, so the bar starts at
		// 1000 / 2000 = 0.5. After a run of 600 the total is 1600, so the bar fills to 0.8. The
		// title still says not available, because 1600 is below 2000.
		GameConfig.Instance.exclusiveMixLimit = 2000;
		Play();
		_logic.user.Add(Session.level.backendId, 1000);

		EndRun(600);

		Transform bar = Screen(GUIScreenBase.GAME_OVER).SearchElement<Transform>("Foreground");
		Assert.Equal(0.5f, bar.localScale.x, 3);
		Assert.Equal(Globalizer.GetLocalizedPhrase("Game-Over-Mix-Not-Available"), Label(GUIScreenBase.GAME_OVER, "Label-Mix-Title").text);
		EngineLoop.Frames(400);
		Assert.Equal(0.8f, bar.localScale.x, 3);
		Assert.Equal(Globalizer.GetLocalizedPhrase("Game-Over-Mix-Not-Available"), Label(GUIScreenBase.GAME_OVER, "Label-Mix-Title").text);
	}

	[Fact]
	public void AfterSaveMeAndPlayAgainASwipeTurnsTheShipInTheNewRun()
	{
		Play(1);
		EndRun(0);
		EngineLoop.Frames(400);

		// Play Again goes through equipment selection before a new run starts.
		Click(GUIScreenBase.GAME_OVER, "Button-Play-Again");
		Until(() => State is ApplicationSelectEquipmentState && Screen(GUIScreenBase.SELECT_EQUIPMENT).isShown);
		Click(GUIScreenBase.SELECT_EQUIPMENT, "Button-Go");
		Until(() => State is GamePlayState && Screen(GUIScreenBase.HUD).isShown);
		// The swipe is a touch that begins, then moves 120 px left in the next frame, then all
		// touches are lifted; sixty frames later the ship is expected to have turned.
		Input.SetTouches(new Touch(1, new Vector2(640, 300), Vector2.zero, TouchPhase.Began));
		EngineLoop.Frame();
		Input.SetTouches(new Touch(1, new Vector2(520, 300), new Vector2(-120, 0), TouchPhase.Moved));
		EngineLoop.Frame();
		Input.SetTouches();
		EngineLoop.Frames(60);

		Assert.NotEqual(0f, _level.shipControl.shipRotation);
	}

	[Fact]
	public void BackPausesPlayAndResumesThePause()
	{
		Play();

		Escape();
		Assert.IsType<GamePauseState>(State);
		Assert.True(_level.isPaused);

		Escape();
		Assert.IsType<GamePlayState>(State);
		Assert.False(_level.isPaused);
	}

	[Fact]
	public void BackInSaveMeEndsTheGameAndInGameOverUnloadsToTheMainMenu()
	{
		Play(1);
		Die();

		// Back in save-me goes to game over without spending the life.
		Escape();
		Until(() => State is GameOverState && Screen(GUIScreenBase.GAME_OVER).isShown);
		Assert.Equal(1, _logic.playerInfo.lives);

		Escape();
		Until(() => State is ApplicationMainMenuState && !_logic.isLoadingLevel);
		Assert.Equal(ApplicationBaseState.SCENE_EMPTY, _logic.loadedScene);
		Assert.Null(_logic.FindLevelReference());
	}
}
