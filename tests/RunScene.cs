/*
 * Builds in code the GameObject hierarchies that the tests use as the GUI scene and the level
 * scene. AddPaths is the core of the file: it finds or makes nodes along slash-separated names and
 * adds components to them, so paths that share a prefix share nodes. Screen and BuildGui use it to
 * lay out each screen under the name the logic looks it up by. BuildLevel registers pool prefabs
 * and materials with Resources, sets the ship model on every ShipInfo in the shared GameConfig,
 * and makes the eight-node looped track with its walker and ship.
 */
using UnityEngine;

/// <summary>
/// The scenes of a run, built from GameObjects as the engine's scenes hold them: the GUI scene with the screens a run
/// goes through, and a level scene (camera, effects, a looped path with the walker and the ship); pool prefabs are
/// registered with Resources and the ship prefab is handed to the config's ships.
/// </summary>
public static class RunScene
{
	public static GameObject Node(Transform pParent, string pName)
	{
		// With a null parent, the node is made at the root.
		GameObject go = new GameObject(pName);
		go.transform.parent = pParent;
		return go;
	}

	public static C Add<C>(Transform pParent, string pName) where C : Component { return Node(pParent, pName).AddComponent<C>(); }

	// Adds a C on each of the comma-separated paths under pParent, making the nodes on the way.
	static Transform AddPaths<C>(Transform pParent, string pPaths) where C : Component
	{
		// An empty path leaves t at pParent, so the component goes on pParent itself; BuildGui
		// uses "" this way. The method returns the last node made or found.
		Transform t = pParent;
		foreach (string path in pPaths.Split(',')) {
			t = pParent;
			if (path != "") foreach (string part in path.Split('/')) {
				// With a null parent, nothing is searched for and a new root node is always made,
				// so root names are never reused.
				Transform child = t == null ? null : t.Find(part);
				if (child == null) { child = new GameObject(part).transform; child.parent = t; }
				t = child;
			}
			// Every GameObject already has a Transform, so with C as Transform the call only makes
			// the nodes.
			if (typeof(C) != typeof(Transform)) t.gameObject.AddComponent<C>();
		}
		return t;
	}

	static Transform Screen<S>(Transform pRoot, string pName, string pLabels, string pButtons, string pSprites = "Sprite") where S : GUIScreenBase
	{
		// Labels, buttons and sprites are placed under the screen node; names containing '/' nest
		// further, and the default gives one child named "Sprite".
		Transform screen = AddPaths<S>(pRoot, pName);
		AddPaths<UILabel>(screen, pLabels);
		AddPaths<UIButton>(screen, pButtons);
		AddPaths<UISprite>(screen, pSprites);
		return screen;
	}

	public static void BuildGui()
	{
		Transform ui = AddPaths<UIRoot>(null, "UI Root");
		AddPaths<Transform>(ui, "MenuBG");
		AddPaths<UILabel>(ui, "Loading Level");
		// AddPaths returns the MenuAudio node, so the AudioSource goes on that same node and
		// becomes channel2.
		AddPaths<MenuAudio>(ui, "MenuAudio").GetComponent<MenuAudio>().channel2 = ui.Find("MenuAudio").gameObject.AddComponent<AudioSource>();
		AddPaths<UnlockScreen>(ui, GUIScreenBase.UNLOCK);
		Transform shop = Screen<CurrencyShop>(ui, GUIScreenBase.CURRENCY_SHOP, "Label-Title,Error-Text", "Button-Next");
		for (int i = 1; i <= 5; i++) {
			// Example: i from 1 to 4 makes "Token Package Item i", and i = 5 makes "Lives Package
			// Item 5". Each gets a Creds-Label, and .parent gives back the package node.
			Transform package = AddPaths<UILabel>(shop, (i < 5 ? "Token" : "Lives") + " Package Item " + i + "/Creds-Label").parent;
			AddPaths<UISprite>(package, "Divider,Symbol");
			// The UIButton node "Button" is returned, so its label is placed under it.
			AddPaths<UILabel>(AddPaths<UIButton>(package, "Button"), "Button-Label");
		}
		Screen<CurrencyBar>(ui, GUIScreenBase.CURRENCY_BAR, "Creds-Title,Creds-Value,Creds-Change,Lives-Title,Lives-Value,Lives-Change", "Button-Buy", "Creds-Symbol,Lives-Symbol");
		Screen<PauseScreen>(ui, GUIScreenBase.PAUSE, "Label-Paused", "Button-Exit,Button-Resume");
		Screen<SaveMeScreen>(ui, GUIScreenBase.SAVE_ME, "Label-UseExtraLifeTitle,Label-ExtraLifeCount", "Button-Die,Button-Use");
		AddPaths<Transform>(Screen<MainMenuScreen>(ui, GUIScreenBase.MAIN_MENU, "Label", "Button-Play,Button-Buy"), "ExclusiveMixProgressBar/Foreground");
		Transform over = Screen<GameOverScreen>(ui, GUIScreenBase.GAME_OVER, "Label-Level-Title,Label-Ranking-Title,Label-Level-Record,Label-Level-Score,Label-Level-Creds,Label-Level-Record-Value,"
			+ "Label-Level-Creds-Value,Label-Level-Score-Value,Label-Level-Mix-Value,Label-Mix-Title,Label-Ranking-Info,Label-Facebook-Info",
			"Button-Exit,Button-Play-Again,Button-Facebook-Login,Button-Facebook-Share", "Sprite-New-Record");
		// The progress bar component goes on the parent of Foreground; the game-over tests read
		// Foreground's x scale.
		AddPaths<ExclusiveMixProgressBar>(AddPaths<Transform>(over, "ExclusiveMixProgressBar/Foreground").parent, "");
		Transform badges = AddPaths<MeshRenderer>(over, "Medals/Gold,Medals/Silver,Medals/Bronze,Medals/Cool,Medals/Hot").parent;
		// Unity defers Awake and OnEnable for components added to an inactive GameObject until it
		// is activated, so Menu3DMedals first sees its badge fields already set.
		badges.gameObject.active = false;
		Menu3DMedals medals = badges.gameObject.AddComponent<Menu3DMedals>();
		medals._badgeGold = badges.Find("Gold"); medals._badgeSilver = badges.Find("Silver"); medals._badgeBronze = badges.Find("Bronze");
		medals._badgeCool = badges.Find("Cool"); medals._badgeHot = badges.Find("Hot");
		badges.gameObject.active = true;
		// The sprite list also makes the EquipmentInventoryHolder/Slot nodes, which the next line
		// finds and gives a Menu3DItemSlot.
		Transform equipment = Screen<SelectEquipmentScreen>(ui, GUIScreenBase.SELECT_EQUIPMENT, "Label-Title,Label-Powerup,Label-Description,Label-Upgrade,Label-Button-Upgrade",
			"Button-Previous,Button-Go,Button-Upgrade", "UpgradeSpot-0,UpgradeSpot-1,UpgradeSpot-2,UpgradeSpot-3,UpgradeSpot-4,Powerup-Creds-Symbol,EquipmentInventoryHolder/Slot/Symbol,EquipmentInventoryHolder/Slot/Frame");
		AddPaths<Menu3DItemSlot>(equipment, "EquipmentInventoryHolder/Slot");
		AddPaths<Transform>(equipment, "UpgradeHolder");
		// The grid sits under Swipe-Menu, and SwipeMenu goes on that parent.
		AddPaths<SwipeMenu>(AddPaths<UIGrid>(equipment, "Swipe-Menu/Grid").parent, "");
		Transform hud = Screen<HUD>(ui, GUIScreenBase.HUD, "Label-Tutorial,Chains Left,Chain Value,Score Value,Multiplier/Label-Multiplier", "Button-Pause", "Symbol-Multiplier");
		AddPaths<Transform>(hud, "Combo-Items");
		AddPaths<Menu3DItemSlot>(AddPaths<UISprite>(hud, "InventoryHolder/Slot/Symbol,InventoryHolder/Slot/Frame").parent, "");
		// The combo item template is a root object with a sprite child, registered under its
		// resource path.
		Resources.Register("GUI/HUD/Combo Item", AddPaths<UISprite>(null, "Combo Item/Sprite").parent.gameObject);
	}

	static P Prefab<P>(string pResource, params string[] pChildren) where P : PathObject
	{
		GameObject go = new GameObject(pResource);
		// The collider is what RunTests hands to ShipControl's OnTriggerEnter when it simulates a
		// hit.
		go.AddComponent<Collider>();
		foreach (string path in pChildren) {
			Transform t = go.transform;
			// Child paths reuse nodes made by earlier paths, so the four Body/... paths share one
			// Body node.
			foreach (string part in path.Split('/')) t = t.Find(part) ?? Node(t, part).transform;
		}
		// The P component is added after its child nodes already exist.
		P po = go.AddComponent<P>();
		Resources.Register(pResource, go);
		return po;
	}

	public static Level BuildLevel()
	{
		// The camera is tagged MainCamera; the trail follower below is found by its own tag.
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
		// The ship model lives under an inactive parent, so it stays inactive in the hierarchy and
		// serves only as the prefab given to the ships.
		prefabs.active = false;
		Transform model = Node(prefabs.transform, "Ship Model").transform;
		foreach (string name in new[] { "ShipFXSpeedBoost", "ShipFXSlowDown", "ShipFXDoubleUp", "Damaged" }) Add<Animation>(model, name);
		Node(model, "ShipDeathExplosion");
		Add<HelloSequence>(model, "_DeathSequence");
		Add<MeshRenderer>(model, "Mesh").sharedMaterial = new Material(null);
		FxShip fx = model.gameObject.AddComponent<FxShip>();
		fx.damagedAnimation = model.Find("Damaged").gameObject;
		fx.leftSmoke = Add<GpuParticles>(model, "Smoke Left");
		fx.rightSmoke = Add<GpuParticles>(model, "Smoke Right");
		fx.shieldParticle = Add<GpuParticles>(model, "Shield");
		fx.magnetParticle = Add<GpuParticles>(model, "Magnet");
		// Passing true includes inactive objects, and all four GpuParticles are inactive under
		// Prefabs. Each one gets a single empty mesh and no interpolations.
		foreach (GpuParticles smoke in model.GetComponentsInChildren<GpuParticles>(true)) {
			smoke.meshes = new[] { new GpuParticlesMesh { mesh = new Mesh() } };
			smoke.forceInterpolations = new GpuParticlesForceInterpolation[0];
			smoke.rotationInterpolations = new GpuParticlesRotationInterpolation[0];
		}
		fx.healParticle = Add<ParticleSystem>(model, "Heal");
		// Every ship in the shared config gets this same model.
		foreach (ShipInfo ship in GameConfig.Instance.ships) ship.prefab = model.gameObject;

		GameObject go = new GameObject("Level");
		LevelNode[] nodes = new LevelNode[8];
		for (int i = 0; i < nodes.Length; i++) {
			nodes[i] = Add<LevelNode>(go.transform, "node");
			// The eight nodes lie on a circle of radius 400, 45 degrees apart; for example, i = 2
			// gives a = π/2 and a position of (0, 0, 400). Each edge of the octagon is about 2 ×
			// 400 × sin(22.5°) ≈ 306, so one lap is about 2449.
			float a = i * Mathf.PI * 2 / nodes.Length;
			nodes[i].transform.position = new Vector3(Mathf.Cos(a), 0, Mathf.Sin(a)) * 400;
		}
		// Passing true closes the loop; RunTests shows that without it the path runs only from the
		// first node to the last.
		LevelNode.SetupLinkage(nodes, true);
		Transform walker = Add<PathWalker>(go.transform, "Walker").transform;
		// The ship sits on a MidPoint node under the walker.
		ShipControl control = Add<ShipControl>(Node(walker, "MidPoint").transform, "Ship");
		AnimationClip[] clips = new AnimationClip[7];
		// Seven distinct clips of length 1 cover the ship's animation fields.
		for (int i = 0; i < clips.Length; i++) clips[i] = new AnimationClip { name = "clip" + i, length = 1 };
		control.idle = clips[0]; control.idleDamaged = clips[1]; control.death = clips[2]; control.speedBoost = clips[3];
		control.damage = clips[4]; control.turnLeft = clips[5]; control.turnRight = clips[6];
		control.flipCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		Level level = go.AddComponent<Level>();
		return level;
	}
}
