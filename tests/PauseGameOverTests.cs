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
	readonly int _mixLimit = GameConfig.Instance.exclusiveMixLimit;

	public PauseGameOverTests() { ResourcePool.Destroy(); }
	public override void Dispose()
	{
		GameConfig.Instance.exclusiveMixLimit = _mixLimit;
		Hello.TimeScaleChannels.Reset(); // time may stop in save-me
		base.Dispose();
	}

	GameSessionInfo Session { get { return _logic.playerInfo.currentSession; } }
	IState State { get { return ((StateMachine)typeof(ApplicationLogic).GetField("_statemachine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_logic)).currentState; } }
	GUIScreenBase Screen(string pName) { return _logic.GetScreenByName(pName); }
	UILabel Label(string pScreen, string pName) { return Screen(pScreen).SearchElement<UILabel>(pName); }

	// Adds a C on each of the comma-separated paths under pParent, making the nodes on the way.
	static Transform Add<C>(Transform pParent, string pPaths) where C : Component
	{
		Transform t = pParent;
		foreach (string path in pPaths.Split(',')) {
			t = pParent;
			if (path != "") foreach (string part in path.Split('/')) {
				Transform child = t == null ? null : t.Find(part);
				if (child == null) { child = new GameObject(part).transform; child.parent = t; }
				t = child;
			}
			if (typeof(C) != typeof(Transform)) t.gameObject.AddComponent<C>();
		}
		return t;
	}

	static Transform Screen<S>(Transform pRoot, string pName, string pLabels, string pButtons, string pSprites = "Sprite") where S : GUIScreenBase
	{
		Transform screen = Add<S>(pRoot, pName);
		Add<UILabel>(screen, pLabels);
		Add<UIButton>(screen, pButtons);
		Add<UISprite>(screen, pSprites);
		return screen;
	}

	static void BuildGui()
	{
		Transform ui = Add<UIRoot>(null, "UI Root");
		Add<Transform>(ui, "MenuBG");
		Add<UILabel>(ui, "Loading Level");
		Add<MenuAudio>(ui, "MenuAudio").GetComponent<MenuAudio>().channel2 = ui.Find("MenuAudio").gameObject.AddComponent<AudioSource>();
		Add<UnlockScreen>(ui, GUIScreenBase.UNLOCK);
		Transform shop = Screen<CurrencyShop>(ui, GUIScreenBase.CURRENCY_SHOP, "Label-Title,Error-Text", "Button-Next");
		for (int i = 1; i <= 5; i++) {
			Transform package = Add<UILabel>(shop, (i < 5 ? "Token" : "Lives") + " Package Item " + i + "/Creds-Label").parent;
			Add<UISprite>(package, "Divider,Symbol");
			Add<UILabel>(Add<UIButton>(package, "Button"), "Button-Label");
		}
		Screen<CurrencyBar>(ui, GUIScreenBase.CURRENCY_BAR, "Creds-Title,Creds-Value,Creds-Change,Lives-Title,Lives-Value,Lives-Change", "Button-Buy", "Creds-Symbol,Lives-Symbol");
		Screen<PauseScreen>(ui, GUIScreenBase.PAUSE, "Label-Paused", "Button-Exit,Button-Resume");
		Screen<SaveMeScreen>(ui, GUIScreenBase.SAVE_ME, "Label-UseExtraLifeTitle,Label-ExtraLifeCount", "Button-Die,Button-Use");
		Add<Transform>(Screen<MainMenuScreen>(ui, GUIScreenBase.MAIN_MENU, "Label", "Button-Play,Button-Buy"), "ExclusiveMixProgressBar/Foreground");
		Transform over = Screen<GameOverScreen>(ui, GUIScreenBase.GAME_OVER, "Label-Level-Title,Label-Ranking-Title,Label-Level-Record,Label-Level-Score,Label-Level-Creds,Label-Level-Record-Value,"
			+ "Label-Level-Creds-Value,Label-Level-Score-Value,Label-Level-Mix-Value,Label-Mix-Title,Label-Ranking-Info,Label-Facebook-Info",
			"Button-Exit,Button-Play-Again,Button-Facebook-Login,Button-Facebook-Share", "Sprite-New-Record");
		Add<ExclusiveMixProgressBar>(Add<Transform>(over, "ExclusiveMixProgressBar/Foreground").parent, "");
		Transform badges = Add<MeshRenderer>(over, "Medals/Gold,Medals/Silver,Medals/Bronze,Medals/Cool,Medals/Hot").parent;
		badges.gameObject.active = false;
		Menu3DMedals medals = badges.gameObject.AddComponent<Menu3DMedals>();
		medals._badgeGold = badges.Find("Gold"); medals._badgeSilver = badges.Find("Silver"); medals._badgeBronze = badges.Find("Bronze");
		medals._badgeCool = badges.Find("Cool"); medals._badgeHot = badges.Find("Hot");
		badges.gameObject.active = true;
		Transform hud = Screen<HUD>(ui, GUIScreenBase.HUD, "Label-Tutorial,Chains Left,Chain Value,Score Value,Multiplier/Label-Multiplier", "Button-Pause", "Symbol-Multiplier");
		Add<Transform>(hud, "Combo-Items");
		Add<Menu3DItemSlot>(Add<UISprite>(hud, "InventoryHolder/Slot/Symbol,InventoryHolder/Slot/Frame").parent, "");
		Resources.Register("GUI/HUD/Combo Item", Add<UISprite>(null, "Combo Item/Sprite").parent.gameObject);
	}

	static void BuildLevel()
	{
		Transform cam = Add<Camera>(null, "ShipCamera");
		cam.gameObject.tag = "MainCamera";
		cam.gameObject.AddComponent<AudioListener>();
		cam.gameObject.AddComponent<PathCamera>();
		Add<FxMixer>(cam, "Mixer").GetComponent<FxMixer>().clips = new AudioClip[0];
		Add<Transform>(null, "Trail Follower").gameObject.tag = "ShipParticleTrailFollower";
		Add<FxManager>(null, "Fx").GetComponent<FxManager>().fogColors = new[] { Color.white };
		foreach (string material in new[] { "FxPickupColor", "MusicEffectMaterial", "MusicEffectMaterialNoFog" }) Resources.Register(material, new Material(null));
		foreach (string pooled in new[] { "Obstacles/DashObstacle", "Obstacles/EnemyA", "Obstacles/VObstacle" }) Resources.Register(pooled, new GameObject(pooled));
		Resources.Register(Pickup.RESOURCE, Add<Pickup>(null, "Pickup").gameObject);

		Transform model = Add<Transform>(null, "Prefabs/Ship Model");
		model.parent.gameObject.active = false;
		Add<Animation>(model, "ShipFXSpeedBoost,ShipFXSlowDown,ShipFXDoubleUp,Damaged");
		Add<Transform>(model, "ShipDeathExplosion");
		Add<HelloSequence>(model, "_DeathSequence");
		Add<MeshRenderer>(model, "Mesh").renderer.sharedMaterial = new Material(null);
		FxShip fx = model.gameObject.AddComponent<FxShip>();
		fx.damagedAnimation = model.Find("Damaged").gameObject;
		Add<GpuParticles>(model, "Smoke Left,Smoke Right");
		foreach (GpuParticles smoke in model.GetComponentsInChildren<GpuParticles>(true)) {
			smoke.meshes = new[] { new GpuParticlesMesh { mesh = new Mesh() } };
			smoke.forceInterpolations = new GpuParticlesForceInterpolation[0];
			smoke.rotationInterpolations = new GpuParticlesRotationInterpolation[0];
		}
		fx.leftSmoke = model.Find("Smoke Left").GetComponent<GpuParticles>();
		fx.rightSmoke = model.Find("Smoke Right").GetComponent<GpuParticles>();
		fx.healParticle = Add<ParticleSystem>(model, "Heal").GetComponent<ParticleSystem>();
		foreach (ShipInfo ship in GameConfig.Instance.ships) ship.prefab = model.gameObject;

		Transform level = Add<Transform>(null, "Level");
		LevelNode[] nodes = new LevelNode[8];
		for (int i = 0; i < nodes.Length; i++) {
			nodes[i] = new GameObject("node").AddComponent<LevelNode>();
			nodes[i].transform.parent = level;
			nodes[i].transform.position = new Vector3(Mathf.Cos(i * Mathf.PI / 4), 0, Mathf.Sin(i * Mathf.PI / 4)) * 400;
		}
		LevelNode.SetupLinkage(nodes, true);
		ShipControl control = Add<ShipControl>(Add<PathWalker>(level, "Walker"), "MidPoint/Ship").GetComponent<ShipControl>();
		AnimationClip[] clips = new AnimationClip[7];
		for (int i = 0; i < clips.Length; i++) clips[i] = new AnimationClip { name = "clip" + i, length = 1 };
		control.idle = clips[0]; control.idleDamaged = clips[1]; control.death = clips[2]; control.speedBoost = clips[3];
		control.damage = clips[4]; control.turnLeft = clips[5]; control.turnRight = clips[6];
		control.flipCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		level.gameObject.AddComponent<Level>();
	}

	void Until(Func<bool> pDone)
	{
		for (int i = 0; i < 3000 && !pDone(); i++) { EngineLoop.Frame(); System.Threading.Thread.Sleep(1); }
		Assert.True(pDone());
	}

	// A level scene started directly: its fake session plays on after setup.
	void Play(int pLives = 0)
	{
		Application.LoadLevelAsync(LevelInfo.WAKE_ME_UP);
		EngineLoop.Frame();
		BuildGui();
		BuildLevel();
		_logic = Add<ApplicationLogic>(null, "Application Logic").GetComponent<ApplicationLogic>();
		_logic.loadedScene = LevelInfo.WAKE_ME_UP;
		_logic.Boot(LevelInfo.WAKE_ME_UP);
		_logic.user.AddLives(pLives);
		Until(() => State is GamePlayState && Screen(GUIScreenBase.HUD).isShown);
		_level = _logic.FindLevelReference();
	}

	void Click(string pScreen, string pButton)
	{
		Screen(pScreen).SearchInteractionElement(pButton).SendMessage("OnClick");
		EngineLoop.Frames(3);
	}

	void Escape()
	{
		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frames(3);
	}

	// The last hp lost to a pickup that no combo waits for; save-me slows time to a stop, then shows its dialogue.
	void Die(int pScore = 0)
	{
		Session.score = pScore;
		Session.hp = 1;
		_level.shipControl.PathObjectCollideHandler(ResourcePool.Fetch(Pickup.RESOURCE, Vector3.zero, Quaternion.identity).GetComponent<Pickup>());
		Until(() => Screen(GUIScreenBase.SAVE_ME).isShown);
	}

	void EndRun(int pScore)
	{
		Die(pScore);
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
		Assert.False(Screen(GUIScreenBase.HUD).gameObject.active);
		Assert.True(_logic.isGamePaused);
		Assert.True(_level.isPaused);
		float at = _level.walker.trackPosition;
		EngineLoop.Frames(10);
		Assert.Equal(at, _level.walker.trackPosition);
	}

	[Fact]
	public void SendingTheAppToTheBackgroundDuringPlayPausesTheGame()
	{
		Play();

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
		Click(GUIScreenBase.HUD, "Button-Pause");
		Assert.IsType<GamePauseState>(State);
	}

	[Fact]
	public void ExitFromThePauseUnloadsTheLevelToTheMainMenu()
	{
		Play();
		Click(GUIScreenBase.HUD, "Button-Pause");

		Click(GUIScreenBase.PAUSE, "Button-Exit");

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
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(string.Format(Globalizer.GetLocalizedPhrase("Save-Me-Life-Count"), 1), Label(GUIScreenBase.SAVE_ME, "Label-ExtraLifeCount").text);

		Click(GUIScreenBase.SAVE_ME, "Button-Use");

		Until(() => State is GamePlayState && Screen(GUIScreenBase.HUD).isShown);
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
		_logic.user.Add(Session.level.backendId, 900);

		EndRun(500);

		Assert.Equal(900, _logic.user.Get(Session.level.backendId));
		Assert.Equal(1400, _logic.user.TotalScore);
		EngineLoop.Frames(400);
		Assert.Equal(900.ToString("C0"), Label(GUIScreenBase.GAME_OVER, "Label-Level-Record-Value").text);
		Assert.Equal(500f.ToString("C0"), Label(GUIScreenBase.GAME_OVER, "Label-Level-Score-Value").text);
	}

	[Fact]
	public void GameOverEarnsTheSessionsCreds()
	{
		Play();

		EndRun(1000);

		Assert.Equal(4, _logic.playerInfo.creds);
		EngineLoop.Frames(400);
		Assert.Equal(4f.ToString("C0"), Label(GUIScreenBase.GAME_OVER, "Label-Level-Creds-Value").text);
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

		Escape();
		Until(() => State is GameOverState && Screen(GUIScreenBase.GAME_OVER).isShown);
		Assert.Equal(1, _logic.playerInfo.lives);

		Escape();
		Until(() => State is ApplicationMainMenuState && !_logic.isLoadingLevel);
		Assert.Equal(ApplicationBaseState.SCENE_EMPTY, _logic.loadedScene);
		Assert.Null(_logic.FindLevelReference());
	}
}
