/*
 * Plays full runs from a directly started level scene and checks ship movement, spawning ahead of
 * the ship, pickup scoring and chains, damage and healing, powerups, dashing, swipes, the camera
 * colour and lap events. Tests set _spawners and _newLapAt before Play, because BuildLevel reads
 * them each time the level is built, and Play builds it twice. Objects are placed through the
 * chunk handler with Spawn and hit by invoking ShipControl's private OnTriggerEnter. Time passes
 * only through EngineLoop frames. Assertions expect the ship to start at hp 2 and each matched
 * pickup to score 100 times the multiplier.
 */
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
	/// <summary>
	/// A negative value adds no NEW_LAP event; any value of 0 or more adds one at that track time.
	/// </summary>
	float _newLapAt = -1;

	GameSessionInfo Session { get { return _logic.playerInfo.currentSession; } }
	IState State { get { return ((StateMachine)typeof(ApplicationLogic).GetField("_statemachine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_logic)).currentState; } }

	public RunTests() { ResourcePool.Destroy(); }

	void BuildLevel()
	{
		Level level = RunScene.BuildLevel();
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
		RunScene.BuildGui();
		BuildLevel();
		new GameObject("Scene Initializer").AddComponent<SceneInitializer>();
		// The logic is created by SceneInitializer, so the loop looks for it each frame for up to
		// 20 frames, stopping once it is loading a level.
		for (int i = 0; i < 20 && (_logic == null || !_logic.isLoadingLevel); i++) {
			EngineLoop.Frame();
			_logic = Object.FindObjectOfType(typeof(ApplicationLogic)) as ApplicationLogic;
		}
		Assert.IsType<GameLoadState>(State);
		Assert.Equal(LevelInfo.WAKE_ME_UP, Session.level.scene);
		// The slots are filled while the logic is in GameLoadState, before play. Slot i gets the
		// first config item whose type is pItems[i], and List.Find gives null when there is no
		// match.
		for (int i = 0; i < pItems.Length; i++) Session.inventory[i] = GameConfig.Instance.items.Find(p => p.itmType == pItems[i]);
		// Built a second time for the reloaded scene; tests must set _spawners and _newLapAt
		// before Play so both builds match.
		BuildLevel();
		for (int i = 0; i < 100 && !(State is GamePlayState); i++) EngineLoop.Frame();
		Assert.IsType<GamePlayState>(State);
		_level = _logic.FindLevelReference();
		_hud = (HUD)_logic.GetScreenByName(GUIScreenBase.HUD);
		// Thirty frames pass before the test acts.
		EngineLoop.Frames(30);
	}

	static SpawnerSetting Spawner(params SpawnerSetting.Variation[] pVariations)
	{
		return new SpawnerSetting { name = "Spawner", variations = pVariations };
	}

	static SpawnerSetting.Variation Variation(int pLap, T pType)
	{
		// One burst of one object of pType on SideA, always spawned (chance 1).
		SpawnerSetting.Burst burst = new SpawnerSetting.Burst {
			sides = new[] { PathObject.Side.SideA }, winTypes = new[] { pType }, typePool = new[] { pType }, count = 1, smallInterval = 0.5f, chance = 1 };
		// Setting minLevel and maxLevel to the same value limits the variation to exactly that
		// lap.
		return new SpawnerSetting.Variation { minLevel = pLap, maxLevel = pLap, bigInterval = 1.5f, bursts = new[] { burst } };
	}

	P Spawn<P>(T pType, bool pIsCombo = false) where P : PathObject
	{
		// The test takes the newest object, relying on SpawnObject appending to allObjects; the
		// cast throws if the spawned type is not P.
		_level.chunkHandler.SpawnObject(pType, PathObject.Side.SideA, pIsCombo);
		return (P)_level.chunkHandler.allObjects[_level.chunkHandler.allObjects.Count - 1];
	}

	void Hit(PathObject pObject)
	{
		// Calls the private collision handler directly with the object's collider, the same
		// argument the physics engine would pass.
		typeof(ShipControl).GetMethod("OnTriggerEnter", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(_level.shipControl, new object[] { pObject.GetComponent<Collider>() });
	}

	void Use(int pSlot) { _hud.playerInventory.allSlots[pSlot].gameObject.SendMessage("OnClick"); }

	void FramesUntil(System.Func<bool> pDone, int pMax = 2000)
	{
		// Unlike the polling in PauseGameOverTests, this loop does not sleep, so it only suits
		// conditions that depend on frame count rather than the real clock.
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

		// 120 frames are expected to move the walker 95 to 105 units along the track.
		Assert.InRange(walker.trackPosition - start, 95, 105);
		Vector3 onPath;
		Quaternion rotation;
		_level.path.GetPoint(out onPath, out rotation, walker.trackPosition);
		Assert.InRange(Vector3.Distance(onPath, walker.transform.position), 0, 1);
		Assert.NotEmpty(_level.chunkHandler.allObjects);
		Assert.All(_level.chunkHandler.allObjects, p => {
			Assert.Equal(T.GREEN, p.poType);
			Assert.True(p.isAlive && p.gameObject.active);
			// WrapPoint keeps the distance ahead positive when an object lies past the loop's end.
			// Objects lie 0 to 410 ahead, and the newest lies 370 to 410 ahead.
			Assert.InRange(_level.path.WrapPoint(p.trackPosition - walker.trackPosition), 0, 410);
		});
		PathObject newest = _level.chunkHandler.allObjects[_level.chunkHandler.allObjects.Count - 1];
		Assert.InRange(_level.path.WrapPoint(newest.trackPosition - walker.trackPosition), 370, 410);
		// Every spawned object is a combo item, and the first one is also shown on the HUD.
		Assert.Equal(_level.chunkHandler.allObjects.Count, _level.chunkHandler.GetComboList().Count);
		Assert.True(_hud.HasComboItem((Pickup)_level.chunkHandler.allObjects[0]));
	}

	[Fact]
	public void APickupMatchingTheHeadOfTheComboListScoresAHundredTimesTheMultiplierAndAddsToTheChain()
	{
		Play();
		// The head is a green combo item and the next is a blue combo item; sameColour is a green
		// pickup that is not part of the combo.
		Pickup head = Spawn<Pickup>(T.GREEN, true), next = Spawn<Pickup>(T.BLUE, true), sameColour = Spawn<Pickup>(T.GREEN);
		float multiplier = Session.GetMultiplier();

		// A non-combo pickup that matches the head's colour scores 100 × multiplier, sets the
		// chain to 1, removes the head from the combo and makes next the head.
		Hit(sameColour);

		Assert.Equal((int)(100 * multiplier), Session.score);
		Assert.Equal(1, Session.chain);
		Assert.False(sameColour.isAlive);
		Assert.False(head.isCombo);
		Assert.Same(next, _level.chunkHandler.GetComboList()[0]);
		Assert.Equal("1", _hud.SearchElement<UILabel>("Chain Value").text);
		int score = Session.score;
		// Read again before the second hit, since the multiplier may have changed.
		multiplier = Session.GetMultiplier();

		Hit(next);

		Assert.Equal(score + (int)(100 * multiplier), Session.score);
		Assert.Equal(2, Session.chain);
	}

	[Fact]
	public void AWrongPickupOrAnyPickupWithNoComboPendingTakesDamage()
	{
		Play();
		// Six combo hits empty the combo list, so the next green pickup counts as a wrong pickup.
		for (int i = 0; i < 6; i++) Hit(Spawn<Pickup>(T.GREEN, true));
		Assert.Empty(_level.chunkHandler.GetComboList());

		Hit(Spawn<Pickup>(T.GREEN));

		// hp falls from 2 to 1 and the chain reads 1 afterwards.
		Assert.Equal(1, Session.hp);
		Assert.Equal(1, Session.chain);
		Assert.Equal(ShipControl.LifeState.DAMAGED, _level.shipControl.lifeState);
		EngineLoop.Frames(130);
		// A green combo item is waiting, so a red pickup is the wrong colour and takes the last
		// hp.
		Spawn<Pickup>(T.GREEN, true);

		Hit(Spawn<Pickup>(T.RED));

		Assert.Equal(0, Session.hp);
	}

	[Fact]
	public void BelowFullHealthEveryTenChainPointsGiveBackOneHp()
	{
		Play();
		// A red pickup with no combo pending brings hp to 1.
		Hit(Spawn<Pickup>(T.RED));
		EngineLoop.Frames(130);

		// Nine chain points leave hp at 1; the tenth restores it to 2 and sets the ship to HEALED.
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

		// The shield absorbs this hit, so hp stays 2. The power ends and slot 0 is emptied.
		Hit(Spawn<Pickup>(T.RED));

		Assert.Equal(2, Session.hp);
		Assert.False(Session.powerupHandler.IsPowerActive(InventoryItem.Type.SHIELD));
		Assert.Equal(InventoryItem.Type.UNDEFINED, _hud.playerInventory.allSlots[0].currentType);
		Hit(Spawn<Pickup>(T.RED));
		Assert.Equal(1, Session.hp);
		EngineLoop.Frames(130);

		// This hit takes the last hp; one frame later the state is SaveMe and the level is paused.
		Hit(Spawn<Pickup>(T.RED));
		EngineLoop.Frame();

		Assert.IsType<SaveMeState>(State);
		Assert.True(_level.isPaused);
	}

	[Fact]
	public void SpeedOrInvulnerabilityIgnoresACollision()
	{
		Play(InventoryItem.Type.SPEED);
		// The first red hit costs hp, and a second red hit straight after is ignored: hp stays 1
		// and the pickup stays alive.
		Hit(Spawn<Pickup>(T.RED));
		Pickup ignored = Spawn<Pickup>(T.RED);

		Hit(ignored);

		Assert.Equal(1, Session.hp);
		Assert.True(ignored.isAlive);
		EngineLoop.Frames(130);
		// Speed is used from slot 0, and a V obstacle hit is then ignored as well.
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
		// Two combo hits bring the chain to 2; letting the third combo item pass untouched drops
		// the chain to 1.
		Hit(Spawn<Pickup>(T.GREEN, true));
		Hit(Spawn<Pickup>(T.GREEN, true));
		Pickup missed = Spawn<Pickup>(T.GREEN, true);

		FramesUntil(() => !missed.isAlive);

		Assert.Equal(1, Session.chain);
		Use(0);
		// With speed active, an untouched combo item leaves the chain at 1.
		Pickup passed = Spawn<Pickup>(T.GREEN, true);

		FramesUntil(() => !passed.isAlive);

		Assert.True(Session.powerupHandler.IsPowerActive(InventoryItem.Type.SPEED));
		Assert.Equal(1, Session.chain);
	}

	[Fact]
	public void DashingThroughADashObstacleDoesNotHurtWhileCrashingIntoOneDoes()
	{
		Play();
		// An upward swipe of 120 px in one frame starts a dash.
		Input.SetTouches(new Touch(1, new Vector2(640, 300), Vector2.zero, TouchPhase.Began));
		EngineLoop.Frame();
		Input.SetTouches(new Touch(1, new Vector2(640, 420), new Vector2(0, 120), TouchPhase.Moved));
		EngineLoop.Frame();
		Input.SetTouches();
		Assert.Equal(ShipControl.DashState.DASHING, _level.shipControl.dashState);
		DashObstacle gate = Spawn<DashObstacle>(T.OBSTACLE_DASH);
		Assert.Equal(PathObject.Side.SideA, gate.side);

		// Dashing through a gate on SideA costs no hp, removes the gate and plays its dash
		// sequence.
		Hit(gate);

		Assert.Equal(2, Session.hp);
		Assert.False(gate.isAlive);
		Assert.True(gate.dashSequence.isPlaying);
		FramesUntil(() => _level.shipControl.dashState == ShipControl.DashState.NOT_DASHING);
		DashObstacle wall = Spawn<DashObstacle>(T.OBSTACLE_DASH);

		// Once the dash is over, hitting a second gate costs hp and plays its crash sequence.
		Hit(wall);

		Assert.Equal(1, Session.hp);
		Assert.True(wall.crashSequence.isPlaying);
	}

	[Fact]
	public void AFingerLiftedOutsideTheControlAreaLeavesTheNextSwipeToAnotherFinger()
	{
		Play();
		Input.SetTouches(new Touch(1, new Vector2(640, 300), Vector2.zero, TouchPhase.Began));
		EngineLoop.Frame();
		// Finger 1 ends 400 px above where it began; finger 2's 120 px swipe in the next frames
		// then starts the dash.
		Input.SetTouches(new Touch(1, new Vector2(640, 700), new Vector2(0, 400), TouchPhase.Ended));
		EngineLoop.Frame();
		Input.SetTouches(new Touch(2, new Vector2(640, 300), Vector2.zero, TouchPhase.Began));
		EngineLoop.Frame();
		Input.SetTouches(new Touch(2, new Vector2(640, 420), new Vector2(0, 120), TouchPhase.Moved));
		EngineLoop.Frame();
		Input.SetTouches();

		Assert.Equal(ShipControl.DashState.DASHING, _level.shipControl.dashState);
	}

	[Fact]
	public void SetClearColorFadesTheCamerasBackgroundToTheColour()
	{
		Play();

		_level.SetClearColor(new Color(0.2f, 0.4f, 0.6f));
		EngineLoop.Frames(30);

		Color shown = _level.camera.camera.backgroundColor;
		// After 30 frames, each channel is expected to be within 0.001 of the target colour.
		Assert.Equal(0.2f, shown.r, 3);
		Assert.Equal(0.4f, shown.g, 3);
		Assert.Equal(0.6f, shown.b, 3);
	}

	[Fact]
	public void ATrackLinkedWithoutClosingTheLoopGivesAPathFromItsFirstToItsLastNode()
	{
		LevelNode[] nodes = new LevelNode[4];
		for (int i = 0; i < nodes.Length; i++) {
			nodes[i] = new GameObject("node").AddComponent<LevelNode>();
			nodes[i].transform.position = new Vector3(i * 100, 0, 0);
		}
		// Called without the closing argument: four nodes 100 apart give three segments, a length
		// of 300.
		LevelNode.SetupLinkage(nodes);

		Assert.Equal(300f, LevelNode.GetPath(nodes[0], nodes[0].CountTail(), 100).Length(), 1);
	}

	[Fact]
	public void APowerupFromASlotStartsAndItsOnCompleteUndoesIt()
	{
		Play(InventoryItem.Type.SLOWMO, InventoryItem.Type.MULTI_SCORE);
		Menu3DItemSlot[] slots = _hud.playerInventory.allSlots;
		Use(0);
		// SLOWMO sets the powerups channel to 0.7, and Time.timeScale follows.
		Assert.Equal(0.7f, Hello.TimeScaleChannels.GetTimeScale(GameConfig.TIME_CHANNEL_POWERUPS));
		Assert.Equal(0.7f, Time.timeScale, 3);
		Use(1);
		// Slot 1 is used while slow motion is active and is expected not to animate.
		Assert.False(slots[1].isAnimating);

		FramesUntil(() => !Session.powerupHandler.isAnyPowerActive());

		// When slow motion ends, the channel and the time scale return to 1 and slot 0 is emptied.
		Assert.Equal(1f, Hello.TimeScaleChannels.GetTimeScale(GameConfig.TIME_CHANNEL_POWERUPS));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(InventoryItem.Type.UNDEFINED, slots[0].currentType);
		float multiplier = Session.GetMultiplier();
		Use(1);
		// MULTI_SCORE doubles the handler's multiplier, and the HUD label shows the session's
		// combined multiplier; both return to their earlier values when it ends.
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
		// Both events apply the same setting, whose lap 0 variation spawns green and lap 1
		// variation spawns red; the new lap comes at track position 300, between the two events.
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
		// At the start of lap 1, everything spawned is still green; red appears only after the
		// event at 750 applies the setting again.
		Assert.All(_level.chunkHandler.allObjects, p => Assert.Equal(T.GREEN, p.poType));
		EngineLoop.Frame();
		// One frame after the new lap, the level-events time channel is expected to lie between
		// 0.6 and 1.
		float eventTime = Hello.TimeScaleChannels.GetTimeScale(GameConfig.TIME_CHANNEL_LEVEL_EVENTS);
		Assert.True(eventTime > 0.6f && eventTime < 1f, "the message's slowdown fades over 0.8 s: " + eventTime);

		FramesUntil(() => _level.chunkHandler.allObjects.Exists(p => p.poType == T.RED));
	}
}
