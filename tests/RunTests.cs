using System.Reflection;
using UnityEngine;
using Xunit;
using T = PathObject.PoType;

/// <summary>
/// A run as it goes when a level scene is started directly: SceneInitializer beside the Level boots the logic, which
/// sets up the GUI, makes a fake session of the scene's level (GameBootState), reloads the scene (GameLoadState), sets
/// the run up and plays. The GUI and level scenes are built from GameObjects as the scenes hold them (the level scene
/// again after the reload, as the engine loads it); pool prefabs are registered with Resources, the ship prefab handed
/// to the config's ships; a collision is the ship's OnTriggerEnter message, as the physics engine sends it.
/// </summary>
public class RunTests : WorldTest
{
	ApplicationLogic _logic;
	Level _level;
	HUD _hud;
	(float time, SpawnerSetting setting)[] _spawners = new (float, SpawnerSetting)[0];
	float _newLapAt = -1;

	GameSessionInfo Session { get { return _logic.playerInfo.currentSession; } }
	IState State { get { return ((StateMachine)typeof(ApplicationLogic).GetField("_statemachine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_logic)).currentState; } }

	public RunTests() { ResourcePool.Destroy(); }

	static GameObject Node(Transform pParent, string pName)
	{
		GameObject go = new GameObject(pName);
		go.transform.parent = pParent;
		return go;
	}

	static C Add<C>(Transform pParent, string pName) where C : Component { return Node(pParent, pName).AddComponent<C>(); }

	static void BuildGui()
	{
		Transform ui = Node(null, "UI Root").AddComponent<UIRoot>().transform;
		Add<UnlockScreen>(ui, GUIScreenBase.UNLOCK);
		Add<CurrencyShop>(ui, GUIScreenBase.CURRENCY_SHOP);
		Transform bar = Add<CurrencyBar>(ui, GUIScreenBase.CURRENCY_BAR).transform;
		foreach (string label in new[] { "Creds-Title", "Creds-Value", "Creds-Change", "Lives-Title", "Lives-Value", "Lives-Change" }) Add<UILabel>(bar, label);
		Add<UISprite>(bar, "Creds-Symbol");
		Add<UISprite>(bar, "Lives-Symbol");
		Add<UILabel>(Add<PauseScreen>(ui, GUIScreenBase.PAUSE).transform, "Label-Paused");
		Transform hud = Add<HUD>(ui, GUIScreenBase.HUD).transform;
		foreach (string label in new[] { "Label-Tutorial", "Chains Left", "Chain Value", "Score Value" }) Add<UILabel>(hud, label);
		Add<UILabel>(Node(hud, "Multiplier").transform, "Label-Multiplier");
		Add<UISprite>(hud, "Symbol-Multiplier");
		Add<UIButton>(hud, "Button-Pause");
		Node(hud, "Combo-Items");
		Transform slot = Node(Node(hud, "InventoryHolder").transform, "Slot").transform;
		Add<UISprite>(slot, "Symbol");
		Add<UISprite>(slot, "Frame");
		slot.gameObject.AddComponent<Menu3DItemSlot>();
		Node(ui, "MenuBG");
		MenuAudio audio = Add<MenuAudio>(ui, "MenuAudio");
		audio.channel2 = audio.gameObject.AddComponent<AudioSource>();
		Add<UILabel>(ui, "Loading Level");
		GameObject combo = new GameObject("Combo Item");
		Add<UISprite>(combo.transform, "Sprite");
		Resources.Register("GUI/HUD/Combo Item", combo);
	}

	static P Prefab<P>(string pResource, params string[] pChildren) where P : PathObject
	{
		GameObject go = new GameObject(pResource);
		go.AddComponent<Collider>();
		foreach (string path in pChildren) {
			Transform t = go.transform;
			foreach (string part in path.Split('/')) t = t.Find(part) ?? Node(t, part).transform;
		}
		P po = go.AddComponent<P>();
		Resources.Register(pResource, go);
		return po;
	}

	void BuildLevel()
	{
		GameObject cam = new GameObject("ShipCamera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		cam.AddComponent<PathCamera>();
		Add<FxMixer>(cam.transform, "Mixer").clips = new AudioClip[0];
		new GameObject("Trail Follower") { tag = "ShipParticleTrailFollower" };
		new GameObject("Fx").AddComponent<FxManager>().fogColors = new[] { Color.white };
		Resources.Register("FxPickupColor", new Material(null));
		foreach (string material in new[] { "MusicEffectMaterial", "MusicEffectMaterialNoFog" }) Resources.Register(material, new Material(null));

		Prefab<Pickup>(Pickup.RESOURCE, "Body/BlueBody", "Body/RedBody", "Body/GreenBody", "Body/YellowBody");
		DashObstacle dash = Prefab<DashObstacle>(DashObstacle.RESOURCE);
		dash.dashSequence = Add<HelloSequence>(dash.transform, "Dash");
		dash.crashSequence = Add<HelloSequence>(dash.transform, "Crash");
		EnemyShip enemy = Prefab<EnemyShip>(EnemyShip.RESOURCE, "Body");
		enemy.killedSequence = Add<HelloSequence>(enemy.transform, "Killed");
		VObstacle v = Prefab<VObstacle>(VObstacle.RESOURCE);
		v.deathSequence = Add<HelloSequence>(v.transform, "Death");

		GameObject prefabs = new GameObject("Prefabs");
		prefabs.active = false;
		Transform model = Node(prefabs.transform, "Ship Model").transform;
		foreach (string name in new[] { "ShipFXSpeedBoost", "ShipFXSlowDown", "ShipFXDoubleUp", "Damaged" }) Add<Animation>(model, name);
		Node(model, "ShipDeathExplosion");
		Add<MeshRenderer>(model, "Mesh").sharedMaterial = new Material(null);
		FxShip fx = model.gameObject.AddComponent<FxShip>();
		fx.damagedAnimation = model.Find("Damaged").gameObject;
		fx.leftSmoke = Add<GpuParticles>(model, "Smoke Left");
		fx.rightSmoke = Add<GpuParticles>(model, "Smoke Right");
		fx.shieldParticle = Add<GpuParticles>(model, "Shield");
		fx.magnetParticle = Add<GpuParticles>(model, "Magnet");
		foreach (GpuParticles smoke in model.GetComponentsInChildren<GpuParticles>(true)) {
			smoke.meshes = new[] { new GpuParticlesMesh { mesh = new Mesh() } };
			smoke.forceInterpolations = new GpuParticlesForceInterpolation[0];
			smoke.rotationInterpolations = new GpuParticlesRotationInterpolation[0];
		}
		fx.healParticle = Add<ParticleSystem>(model, "Heal");
		foreach (ShipInfo ship in GameConfig.Instance.ships) ship.prefab = model.gameObject;

		GameObject go = new GameObject("Level");
		LevelNode[] nodes = new LevelNode[8];
		for (int i = 0; i < nodes.Length; i++) {
			nodes[i] = Add<LevelNode>(go.transform, "node");
			float a = i * Mathf.PI * 2 / nodes.Length;
			nodes[i].transform.position = new Vector3(Mathf.Cos(a), 0, Mathf.Sin(a)) * 400;
		}
		LevelNode.SetupLinkage(nodes, true);
		Transform walker = Add<PathWalker>(go.transform, "Walker").transform;
		ShipControl control = Add<ShipControl>(Node(walker, "MidPoint").transform, "Ship");
		AnimationClip[] clips = new AnimationClip[7];
		for (int i = 0; i < clips.Length; i++) clips[i] = new AnimationClip { name = "clip" + i, length = 1 };
		control.idle = clips[0]; control.idleDamaged = clips[1]; control.death = clips[2]; control.speedBoost = clips[3];
		control.damage = clips[4]; control.turnLeft = clips[5]; control.turnRight = clips[6];
		control.flipCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		Level level = go.AddComponent<Level>();
		level.startPosition = 100;	// the ship starts a little into the track
		foreach (var s in _spawners)
			level.spawnerEvents.events.Add(new EventNode { nodeType = EventNode.Type.SET_SPAWN_SETTINGS, time = s.time, spawnerSettings = s.setting });
		if (_newLapAt >= 0) level.shipEvents.events.Add(new EventNode { nodeType = EventNode.Type.NEW_LAP, time = _newLapAt });
	}

	/// <summary>
	/// Unity opens the level scene and runs it until play; the items are equipped in the fake session's inventory.
	/// </summary>
	void Play(params InventoryItem.Type[] pItems)
	{
		Application.LoadLevelAsync(LevelInfo.WAKE_ME_UP);
		EngineLoop.Frame();
		BuildGui();
		BuildLevel();
		new GameObject("Scene Initializer").AddComponent<SceneInitializer>();
		for (int i = 0; i < 20 && (_logic == null || !_logic.isLoadingLevel); i++) {
			EngineLoop.Frame();
			_logic = Object.FindObjectOfType(typeof(ApplicationLogic)) as ApplicationLogic;
		}
		Assert.IsType<GameLoadState>(State);
		Assert.Equal(LevelInfo.WAKE_ME_UP, Session.level.scene);
		for (int i = 0; i < pItems.Length; i++) Session.inventory[i] = GameConfig.Instance.items.Find(p => p.itmType == pItems[i]);
		BuildLevel();
		for (int i = 0; i < 100 && !(State is GamePlayState); i++) EngineLoop.Frame();
		Assert.IsType<GamePlayState>(State);
		_level = _logic.FindLevelReference();
		_hud = (HUD)_logic.GetScreenByName(GUIScreenBase.HUD);
		EngineLoop.Frames(30);
	}

	static SpawnerSetting Spawner(params SpawnerSetting.Variation[] pVariations)
	{
		return new SpawnerSetting { name = "Spawner", variations = pVariations };
	}

	static SpawnerSetting.Variation Variation(int pLap, T pType)
	{
		SpawnerSetting.Burst burst = new SpawnerSetting.Burst {
			sides = new[] { PathObject.Side.SideA }, winTypes = new[] { pType }, typePool = new[] { pType }, count = 1, smallInterval = 0.5f, chance = 1 };
		return new SpawnerSetting.Variation { minLevel = pLap, maxLevel = pLap, bigInterval = 1.5f, bursts = new[] { burst } };
	}

	P Spawn<P>(T pType, bool pIsCombo = false) where P : PathObject
	{
		_level.chunkHandler.SpawnObject(pType, PathObject.Side.SideA, pIsCombo);
		return (P)_level.chunkHandler.allObjects[_level.chunkHandler.allObjects.Count - 1];
	}

	void Hit(PathObject pObject)
	{
		typeof(ShipControl).GetMethod("OnTriggerEnter", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(_level.shipControl, new object[] { pObject.GetComponent<Collider>() });
	}

	void Use(int pSlot) { _hud.playerInventory.allSlots[pSlot].gameObject.SendMessage("OnClick"); }

	void FramesUntil(System.Func<bool> pDone, int pMax = 2000)
	{
		for (int i = 0; i < pMax && !pDone(); i++) EngineLoop.Frame();
		Assert.True(pDone());
	}

	[Fact]
	public void TheShipWalksThePathAndTheChunksSpawnPathObjectsAheadOfIt()
	{
		_spawners = new[] { (100f, Spawner(Variation(0, T.GREEN))) };
		Play();
		PathWalker walker = _level.walker;
		float start = walker.trackPosition;

		EngineLoop.Frames(120);

		Assert.InRange(walker.trackPosition - start, 95, 105);
		Vector3 onPath;
		Quaternion rotation;
		_level.path.GetPoint(out onPath, out rotation, walker.trackPosition);
		Assert.InRange(Vector3.Distance(onPath, walker.transform.position), 0, 1);
		Assert.NotEmpty(_level.chunkHandler.allObjects);
		Assert.All(_level.chunkHandler.allObjects, p => {
			Assert.Equal(T.GREEN, p.poType);
			Assert.True(p.isAlive && p.gameObject.active);
			Assert.InRange(_level.path.WrapPoint(p.trackPosition - walker.trackPosition), 0, 410);
		});
		PathObject newest = _level.chunkHandler.allObjects[_level.chunkHandler.allObjects.Count - 1];
		Assert.InRange(_level.path.WrapPoint(newest.trackPosition - walker.trackPosition), 370, 410);
		Assert.Equal(_level.chunkHandler.allObjects.Count, _level.chunkHandler.GetComboList().Count);
		Assert.True(_hud.HasComboItem((Pickup)_level.chunkHandler.allObjects[0]));
	}

	[Fact]
	public void APickupMatchingTheHeadOfTheComboListScoresAHundredTimesTheMultiplierAndAddsToTheChain()
	{
		Play();
		Pickup head = Spawn<Pickup>(T.GREEN, true), next = Spawn<Pickup>(T.BLUE, true), sameColour = Spawn<Pickup>(T.GREEN);
		float multiplier = Session.GetMultiplier();

		Hit(sameColour);

		Assert.Equal((int)(100 * multiplier), Session.score);
		Assert.Equal(1, Session.chain);
		Assert.False(sameColour.isAlive);
		Assert.False(head.isCombo);
		Assert.Same(next, _level.chunkHandler.GetComboList()[0]);
		Assert.Equal("1", _hud.SearchElement<UILabel>("Chain Value").text);
		int score = Session.score;
		multiplier = Session.GetMultiplier();

		Hit(next);

		Assert.Equal(score + (int)(100 * multiplier), Session.score);
		Assert.Equal(2, Session.chain);
	}

	[Fact]
	public void AWrongPickupOrAnyPickupWithNoComboPendingTakesDamage()
	{
		Play();
		for (int i = 0; i < 6; i++) Hit(Spawn<Pickup>(T.GREEN, true));
		Assert.Empty(_level.chunkHandler.GetComboList());

		Hit(Spawn<Pickup>(T.GREEN));

		Assert.Equal(1, Session.hp);
		Assert.Equal(1, Session.chain);
		Assert.Equal(ShipControl.LifeState.DAMAGED, _level.shipControl.lifeState);
		EngineLoop.Frames(130);
		Spawn<Pickup>(T.GREEN, true);

		Hit(Spawn<Pickup>(T.RED));

		Assert.Equal(0, Session.hp);
	}

	[Fact]
	public void BelowFullHealthEveryTenChainPointsGiveBackOneHp()
	{
		Play();
		Hit(Spawn<Pickup>(T.RED));
		EngineLoop.Frames(130);

		for (int i = 0; i < 9; i++) Hit(Spawn<Pickup>(T.GREEN, true));
		Assert.Equal(1, Session.hp);
		Hit(Spawn<Pickup>(T.GREEN, true));

		Assert.Equal(2, Session.hp);
		Assert.Equal(ShipControl.LifeState.HEALED, _level.shipControl.lifeState);
	}

	[Fact]
	public void AShieldAbsorbsAHitAndEndsAndTheLastHpLeadsToSaveMe()
	{
		Play(InventoryItem.Type.SHIELD);
		Use(0);
		Assert.True(Session.powerupHandler.IsPowerActive(InventoryItem.Type.SHIELD));

		Hit(Spawn<Pickup>(T.RED));

		Assert.Equal(2, Session.hp);
		Assert.False(Session.powerupHandler.IsPowerActive(InventoryItem.Type.SHIELD));
		Assert.Equal(InventoryItem.Type.UNDEFINED, _hud.playerInventory.allSlots[0].currentType);
		Hit(Spawn<Pickup>(T.RED));
		Assert.Equal(1, Session.hp);
		EngineLoop.Frames(130);

		Hit(Spawn<Pickup>(T.RED));
		EngineLoop.Frame();

		Assert.IsType<SaveMeState>(State);
		Assert.True(_level.isPaused);
	}

	[Fact]
	public void SpeedOrInvulnerabilityIgnoresACollision()
	{
		Play(InventoryItem.Type.SPEED);
		Hit(Spawn<Pickup>(T.RED));
		Pickup ignored = Spawn<Pickup>(T.RED);

		Hit(ignored);

		Assert.Equal(1, Session.hp);
		Assert.True(ignored.isAlive);
		EngineLoop.Frames(130);
		Use(0);
		VObstacle wall = Spawn<VObstacle>(T.OBSTACLE_V);

		Hit(wall);

		Assert.Equal(1, Session.hp);
		Assert.True(wall.isAlive);
	}

	[Fact]
	public void AMissedComboPickupCostsAChainPointUnlessSpeedIsOn()
	{
		Play(InventoryItem.Type.SPEED);
		Hit(Spawn<Pickup>(T.GREEN, true));
		Hit(Spawn<Pickup>(T.GREEN, true));
		Pickup missed = Spawn<Pickup>(T.GREEN, true);

		FramesUntil(() => !missed.isAlive);

		Assert.Equal(1, Session.chain);
		Use(0);
		Pickup passed = Spawn<Pickup>(T.GREEN, true);

		FramesUntil(() => !passed.isAlive);

		Assert.True(Session.powerupHandler.IsPowerActive(InventoryItem.Type.SPEED));
		Assert.Equal(1, Session.chain);
	}

	[Fact]
	public void DashingThroughADashObstacleDoesNotHurtWhileCrashingIntoOneDoes()
	{
		Play();
		Input.SetTouches(new Touch(1, new Vector2(640, 300), Vector2.zero, TouchPhase.Began));
		EngineLoop.Frame();
		Input.SetTouches(new Touch(1, new Vector2(640, 420), new Vector2(0, 120), TouchPhase.Moved));
		EngineLoop.Frame();
		Input.SetTouches();
		Assert.Equal(ShipControl.DashState.DASHING, _level.shipControl.dashState);
		DashObstacle gate = Spawn<DashObstacle>(T.OBSTACLE_DASH);

		Hit(gate);

		Assert.Equal(2, Session.hp);
		Assert.False(gate.isAlive);
		Assert.True(gate.dashSequence.isPlaying);
		FramesUntil(() => _level.shipControl.dashState == ShipControl.DashState.NOT_DASHING);
		DashObstacle wall = Spawn<DashObstacle>(T.OBSTACLE_DASH);

		Hit(wall);

		Assert.Equal(1, Session.hp);
		Assert.True(wall.crashSequence.isPlaying);
	}

	[Fact]
	public void APowerupFromASlotStartsAndItsOnCompleteUndoesIt()
	{
		Play(InventoryItem.Type.SLOWMO, InventoryItem.Type.MULTI_SCORE);
		Menu3DItemSlot[] slots = _hud.playerInventory.allSlots;
		Use(0);
		Assert.Equal(0.7f, Hello.TimeScaleChannels.GetTimeScale(GameConfig.TIME_CHANNEL_POWERUPS));
		Assert.Equal(0.7f, Time.timeScale, 3);
		Use(1);
		Assert.False(slots[1].isAnimating);

		FramesUntil(() => !Session.powerupHandler.isAnyPowerActive());

		Assert.Equal(1f, Hello.TimeScaleChannels.GetTimeScale(GameConfig.TIME_CHANNEL_POWERUPS));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(InventoryItem.Type.UNDEFINED, slots[0].currentType);
		float multiplier = Session.GetMultiplier();
		Use(1);
		Assert.Equal(2f, Session.powerupHandler.scoreMultiplier);
		Assert.True(Session.GetMultiplier() > multiplier);
		Assert.Equal(Session.GetMultiplier().ToString(), _hud.SearchElement<UILabel>("Label-Multiplier").text);

		FramesUntil(() => !Session.powerupHandler.isAnyPowerActive());

		Assert.Equal(1f, Session.powerupHandler.scoreMultiplier);
		Assert.Equal(multiplier.ToString(), _hud.SearchElement<UILabel>("Label-Multiplier").text);
	}

	[Fact]
	public void TheEventTrackSetsTheSpawnerSettingOfTheLapAndANewLapShowsItsMessageAndRaisesTheLapMultiplier()
	{
		SpawnerSetting laps = Spawner(Variation(0, T.GREEN), Variation(1, T.RED));
		_spawners = new[] { (100f, laps), (750f, laps) };
		_newLapAt = 300;
		Play();
		UILabel message = _hud.SearchElement<UILabel>("Label-Tutorial"), multiplier = _hud.SearchElement<UILabel>("Label-Multiplier");
		float before = Session.GetMultiplier();
		Assert.Equal(before.ToString(), multiplier.text);
		Assert.Equal(0, Session.lap);

		FramesUntil(() => Session.lap == 1);

		Assert.Equal(string.Format(Globalizer.GetLocalizedPhrase("Track-Message-New-Lap"), 1), message.text);
		Assert.True(Session.GetMultiplier() > before);
		Assert.Equal(Session.GetMultiplier().ToString(), multiplier.text);
		Assert.NotEmpty(_level.chunkHandler.allObjects);
		Assert.All(_level.chunkHandler.allObjects, p => Assert.Equal(T.GREEN, p.poType));
		EngineLoop.Frame();
		float eventTime = Hello.TimeScaleChannels.GetTimeScale(GameConfig.TIME_CHANNEL_LEVEL_EVENTS);
		Assert.True(eventTime > 0.6f && eventTime < 1f, "the message's slowdown fades over 0.8 s: " + eventTime);

		FramesUntil(() => _level.chunkHandler.allObjects.Exists(p => p.poType == T.RED));
	}
}
