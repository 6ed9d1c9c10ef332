/*
 * Builds the whole GUI scene in the constructor, the screens ApplicationLogic switches between,
 * the menu audio and a track item template registered with Resources, then boots ApplicationLogic
 * into the main menu. Tests steer it only through SendMessage clicks, the Escape key and frame
 * steps, and read the current state from the logic's private state machine by reflection.
 * ToEquipment builds on ToLevelSelect and two Choose calls, and Choose decides from that state
 * whether a second click is needed. xUnit makes a new instance for each test, so each starts from
 * a fresh boot, and Dispose puts back what outlives it.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The menus and the currency bar and shop, followed from each state's EnterState through its screen's buttons to
/// the next state. The GUI scene is built from GameObjects as it holds the screens, and ApplicationLogic boots into
/// the main menu on it.
/// </summary>
public class MenuFlowTests : WorldTest
{
	readonly ApplicationLogic _logic;
	/// <summary>
	/// The level at index 2, which the tests open by adding User.Item.world2; its
	/// IAPIdentifier_Android decides between the store purchase and the coin purchase in the lock
	/// tests.
	/// </summary>
	readonly LevelInfo _levelX = GameConfig.Instance.levels[2];
	/// <summary>
	/// Kept so Dispose can restore the id that the coin-purchase test blanks on the shared asset.
	/// </summary>
	readonly string _levelXIAP;

	static Transform Node(Transform pParent, string pName)
	{
		GameObject go = new GameObject(pName);
		go.transform.parent = pParent;
		return go.transform;
	}

	static void Add<T>(Transform pParent, string pNames) where T : Component
	{
		// The length check is needed because splitting an empty string yields one empty name,
		// which would add an unnamed child.
		if (pNames.Length > 0) foreach (string name in pNames.Split(',')) Node(pParent, name).gameObject.AddComponent<T>();
	}

	// A screen as the GUI scene holds it: a UIPanel named as the screen with its labels, buttons and sprites below.
	static Transform Screen<T>(Transform pRoot, string pName, string pLabels, string pButtons, string pSprites = "") where T : GUIScreenBase
	{
		Transform screen = Node(pRoot, pName);
		screen.gameObject.AddComponent<UIPanel>();
		Add<UILabel>(screen, pLabels);
		Add<UIButton>(screen, pButtons);
		Add<UISprite>(screen, pSprites);
		screen.gameObject.AddComponent<T>();
		return screen;
	}

	/// <summary>
	/// Same shape as the HUD's slot: Symbol and Frame sprites under a Menu3DItemSlot.
	/// </summary>
	static Transform Slot(Transform pParent)
	{
		Transform slot = Node(pParent, "Slot");
		Add<UISprite>(slot, "Symbol,Frame");
		slot.gameObject.AddComponent<Menu3DItemSlot>();
		return slot;
	}

	/// <summary>
	/// The items are named Item-0 onwards, the names Click and Choose address; with pSlots each
	/// item holds a Slot, as the equipment menu needs.
	/// </summary>
	static void Swipe(Transform pScreen, int pCount, bool pSlots = false)
	{
		Transform grid = Node(Node(pScreen, "Swipe-Menu"), "Grid");
		grid.gameObject.AddComponent<UIGrid>();
		grid.parent.gameObject.AddComponent<SwipeMenu>();
		for (int i = 0; i < pCount; i++)
		{
			Transform item = Node(grid, "Item-" + i);
			if (pSlots) Slot(item);
			item.gameObject.AddComponent<SwipeMenuItem>().index = i;
		}
		grid.GetComponent<UIGrid>().Reposition();
	}

	public MenuFlowTests()
	{
		_levelXIAP = _levelX.IAPIdentifier_Android;
		Transform root = new GameObject("UI Root").AddComponent<UIRoot>().transform;
		Node(root, "MenuBG");
		Node(root, "Loading Level").gameObject.AddComponent<UILabel>();
		Transform audio = Node(root, "MenuAudio");
		MenuAudio menuAudio = audio.gameObject.AddComponent<MenuAudio>();
		menuAudio.channel1 = audio.gameObject.AddComponent<AudioSource>();
		menuAudio.channel2 = audio.gameObject.AddComponent<AudioSource>();
		// sources is indexed by (int)MenuAudio.Effects, as the equip test reads it, so it needs an
		// entry at each effect the menus play.
		menuAudio.sources = new[] { new AudioClip(), new AudioClip(), new AudioClip(), new AudioClip() };

		Transform bar = Node(Screen<MainMenuScreen>(root, "MAIN MENU", "", "Button-Play,Button-Buy"), "ExclusiveMixProgressBar");
		Node(bar, "Foreground");
		bar.gameObject.AddComponent<ExclusiveMixProgressBar>();
		Transform level = Screen<SelectLevelScreen>(root, "SELECT LEVEL", "Label-Title,Label-Level,Label-Song,Label-Level-Record,Label-Level-Record-Value,Label-Level-Info,Button-Buy-Creds-Label,Button-Buy-Tier-Label",
			"Button-Buy-Creds,Button-Buy-Tier,Button-Restore,Button-Previous", "Dotted-Line-3");
		Add<Camera>(level, "Camera");
		// Each swipe menu holds one item per config level, ship or equipment item, so item indexes
		// line up with the config arrays.
		Swipe(level, GameConfig.Instance.levels.Length);
		// The track menu starts empty; its items are made from the template registered below,
		// which Resources hands out under that path.
		Swipe(Screen<SelectTrackScreen>(root, "SELECT TRACK", "Label-Title,Label-Info,Label-Buy-Title", "Button-Go,Button-Previous,Button-Itunes"), 0);
		Transform template = new GameObject("Select Track Menu Item Template").transform;
		Add<UILabel>(template, "Label");
		template.gameObject.AddComponent<SelectTrackMenuItem>();
		Resources.Register("GUI/Select Track Menu Item Template", template.gameObject);
		Transform ship = Screen<SelectShipScreen>(root, "SELECT SHIP", "Label-Title,Label-Ship,Label-Slots,Label-Score,Label-Score-Value,Label-Ship-Info-1,Label-Ship-Info-2,Label-Ship-Info-3,Button-Buy-Creds-Label,Button-Buy-Tier-Label",
			"Button-Previous,Button-Buy-Creds,Button-Buy-Tier,Button-Restore", "Dotted-Line-3,Slot-1,Slot-2,Slot-3,Slot-4");
		Add<Camera>(ship, "Camera");
		Swipe(ship, GameConfig.Instance.ships.Length);
		Transform equipment = Screen<SelectEquipmentScreen>(root, "SELECT EQUIPMENT", "Label-Title,Label-Powerup,Label-Description,Label-Upgrade,Label-Button-Upgrade",
			"Button-Previous,Button-Go,Button-Upgrade", "UpgradeSpot-0,UpgradeSpot-1,UpgradeSpot-2,UpgradeSpot-3,UpgradeSpot-4,Powerup-Creds-Symbol");
		Node(equipment, "UpgradeHolder");
		Slot(Node(equipment, "EquipmentInventoryHolder"));
		Swipe(equipment, GameConfig.Instance.items.Length, true);
		Screen<UnlockScreen>(root, GUIScreenBase.UNLOCK, "Label-Info,Label-Title", "Button-OK,Button-Cancel");
		Transform shop = Screen<CurrencyShop>(root, GUIScreenBase.CURRENCY_SHOP, "Label-Title,Error-Text", "Button-Next");
		// One package per store product IAP_1 to IAP_5, each with the Creds-Label, Button and
		// Button-Label the shop test reads.
		foreach (string name in new[] { "Token Package Item 1", "Token Package Item 2", "Token Package Item 3", "Token Package Item 4", "Lives Package Item 5" })
		{
			Transform package = Node(shop, name);
			Add<UILabel>(package, "Creds-Label");
			Add<UISprite>(package, "Divider,Symbol");
			Add<UIButton>(package, "Button");
			Add<UILabel>(package.Find("Button"), "Button-Label");
		}
		Screen<CurrencyBar>(root, GUIScreenBase.CURRENCY_BAR, "Creds-Title,Creds-Value,Creds-Change,Lives-Title,Lives-Value,Lives-Change", "Button-Buy", "Creds-Symbol,Lives-Symbol");
		Screen<PauseScreen>(root, GUIScreenBase.PAUSE, "Label-Paused", "Button-Exit,Button-Resume");

		_logic = new GameObject("ApplicationLogic").AddComponent<ApplicationLogic>();
		// The five frames let the boot reach the main menu state before a test begins.
		_logic.Boot(null);
		EngineLoop.Frames(5);
	}

	public override void Dispose()
	{
		// What the process keeps: the config asset's level and items, the music plugin's song.
		_levelX.IAPIdentifier_Android = _levelXIAP;
		// The upgrade test raises an item's level on the shared asset, so each item's level goes
		// back to 0.
		foreach (InventoryItem item in GameConfig.Instance.items) item.level = 0;
		iTunesObject.PlayId = null;
		base.Dispose();
	}

	IState State
	{
		// Tests compare the result by type, and Choose also by reference to tell whether a click
		// changed state.
		get { return ((StateMachine)typeof(ApplicationLogic).GetField("_statemachine", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_logic)).currentState; }
	}

	GameObject Element(string pScreen, string pName)
	{
		return _logic.GetScreenByName(pScreen).SearchInteractionElement(pName);
	}

	void Click(string pScreen, string pName)
	{
		Element(pScreen, pName).SendMessage("OnClick");
		// Five frames after each click let the state change or screen switch it starts run before
		// the next step.
		EngineLoop.Frames(5);
	}

	// A click on a swipe item focuses it, a click on the focused item selects it.
	void Choose(string pScreen, int pIndex)
	{
		// When the first click already selected the item because it had focus, the state has
		// changed and no second click is sent; the 30 frames let the menu slide the item into
		// focus.
		IState state = State;
		Click(pScreen, "Item-" + pIndex);
		EngineLoop.Frames(30);
		if (State == state) Click(pScreen, "Item-" + pIndex);
	}

	void Back()
	{
		// Escape is the back key, which runs whatever backButtonAction the current state set.
		Input.PressKey(KeyCode.Escape);
		EngineLoop.Frames(5);
	}

	void ToLevelSelect()
	{
		Click(GUIScreenBase.MAIN_MENU, "Button-Play");
		Assert.IsType<ApplicationSelectLevelState>(State);
		Assert.Same(_logic.GetScreenByName(GUIScreenBase.SELECT_LEVEL), _logic.screenActive);
	}

	void ToEquipment()
	{
		ToLevelSelect();
		// Level 1 needs no purchase and plays its own song, so choosing it goes straight to ship
		// select.
		Choose(GUIScreenBase.SELECT_LEVEL, 1);
		Choose(GUIScreenBase.SELECT_SHIP, 0);
		Assert.IsType<ApplicationSelectEquipmentState>(State);
	}

	int Coins { get { return _logic.user.Coins; } }

	[Fact]
	public void PlayGoesFromTheMainMenuThroughALevelWithItsOwnTrackAShipAndEquipmentToGameBoot()
	{
		Assert.IsType<ApplicationMainMenuState>(State);
		ToLevelSelect();
		Choose(GUIScreenBase.SELECT_LEVEL, 1);
		Assert.IsType<ApplicationSelectShipState>(State);
		Assert.Same(GameConfig.Instance.levels[1], _logic.playerInfo.currentSession.level);
		Assert.Equal(FxLevelXPlayMode.DefaultSong, FxLevelXStart.PlayMode);

		Choose(GUIScreenBase.SELECT_SHIP, 0);
		Assert.IsType<ApplicationSelectEquipmentState>(State);
		Assert.Same(GameConfig.Instance.ships[0], _logic.playerInfo.currentSession.ship);

		// One frame suffices for the switch to GameBootState, which leaves no screen active and
		// enables the Loading Level label.
		Element(GUIScreenBase.SELECT_EQUIPMENT, "Button-Go").SendMessage("OnClick");
		EngineLoop.Frame();
		Assert.IsType<GameBootState>(State);
		Assert.Null(_logic.screenActive);
		Assert.True(GameObject.Find("Loading Level").GetComponent<UILabel>().enabled);
	}

	[Fact]
	public void ALevelWithCustomTracksListsItsSongsAndTheChosenOneGoesOnToShipSelect()
	{
		// Owning world2 opens the level at index 2, whose custom tracks route it through the track
		// screen with four songs.
		_logic.user.Add(User.Item.world2);
		ToLevelSelect();
		Choose(GUIScreenBase.SELECT_LEVEL, 2);
		Assert.IsType<ApplicationSelectLevelTrackState>(State);
		Transform grid = _logic.GetScreenByName(GUIScreenBase.SELECT_TRACK).GetComponentInChildren<UIGrid>().transform;
		Assert.Equal(4, grid.GetComponentsInChildren<SelectTrackMenuItem>().Length);
		// Go stays hidden until a track is picked; picking the first one sets the session's track,
		// keeps the default-song play mode and sets no PlayId.
		Assert.False(Element(GUIScreenBase.SELECT_TRACK, "Button-Go").active);

		Click(GUIScreenBase.SELECT_TRACK, "Item-0");
		Click(GUIScreenBase.SELECT_TRACK, "Button-Go");
		Assert.IsType<ApplicationSelectShipState>(State);
		Assert.Equal("WAKE ME UP", _logic.playerInfo.currentSession.level.track.Title);
		Assert.Equal(FxLevelXPlayMode.DefaultSong, FxLevelXStart.PlayMode);
		Assert.Null(iTunesObject.PlayId);
	}

	[Fact]
	public void LeavingTheTrackScreenWhileTheShopCoversItClearsItsTracks()
	{
		_logic.user.Add(User.Item.world2);
		ToLevelSelect();
		Choose(GUIScreenBase.SELECT_LEVEL, 2);
		Click(GUIScreenBase.CURRENCY_BAR, "Button-Buy");

		// Pausing and resuming the engine loop while the shop covers the track screen sends the
		// logic back to level select.
		EngineLoop.Pause(true);
		EngineLoop.Pause(false);
		EngineLoop.Frames(5);

		Assert.IsType<ApplicationSelectLevelState>(State);
		// Passing true includes inactive children, so the track items must be gone rather than
		// just hidden.
		Assert.Empty(_logic.GetScreenByName(GUIScreenBase.SELECT_TRACK).GetComponentsInChildren<SelectTrackMenuItem>(true));
	}

	[Fact]
	public void ALockedLevelIsUnlockedForItsCostOnlyWhenTheCoinsAreEnough()
	{
		// With the store id blanked the level is offered for coins; 2000 coins fall short, so OK
		// on the Unlock-Broke dialog opens the shop and spends nothing.
		_levelX.IAPIdentifier_Android = string.Empty;
		_logic.EarnCreds(2000);
		ToLevelSelect();
		Choose(GUIScreenBase.SELECT_LEVEL, 2);
		Assert.Equal(Globalizer.GetLocalizedPhrase("Unlock-Broke"), _logic.GetScreenByName(GUIScreenBase.UNLOCK).SearchElement<UILabel>("Label-Info").text);
		Assert.False(_logic.GetScreenByName(GUIScreenBase.CURRENCY_BAR).gameObject.active); // hidden with no end sequence
		Click(GUIScreenBase.UNLOCK, "Button-OK");
		Assert.True(_logic.GetScreenByName(GUIScreenBase.CURRENCY_SHOP).isShown);
		Assert.Equal(2000, Coins);
		Assert.False(_logic.user.Has(User.Item.world2));

		Click(GUIScreenBase.CURRENCY_SHOP, "Button-Next");
		_logic.EarnCreds(2000);
		// At 4000 coins the unlock goes through and 1000 remain, a price of 3000; the buy button
		// then hides, and a click on the still focused item selects it.
		Click(GUIScreenBase.SELECT_LEVEL, "Button-Buy-Creds");
		Click(GUIScreenBase.UNLOCK, "Button-OK");
		Assert.Equal(1000, Coins);
		Assert.True(_logic.user.Has(User.Item.world2));
		Assert.False(Element(GUIScreenBase.SELECT_LEVEL, "Button-Buy-Creds").active);
		Click(GUIScreenBase.SELECT_LEVEL, "Item-2");
		Assert.IsType<ApplicationSelectLevelTrackState>(State);
	}

	[Fact]
	public void ALevelSoldInTheStoreStaysLockedWhenThePurchaseIsUnpaidOrARestoreFindsNoPurchase()
	{
		ToLevelSelect();
		Choose(GUIScreenBase.SELECT_LEVEL, 2);
		Assert.True(Element(GUIScreenBase.SELECT_LEVEL, "Button-Buy-Tier").active);
		// With the store id kept, the store purchase is not marked paid, so the level stays
		// locked.
		Click(GUIScreenBase.SELECT_LEVEL, "Button-Buy-Tier");
		Assert.False(_logic.user.Has(User.Item.world2));
		Assert.True(Element(GUIScreenBase.SELECT_LEVEL, "Button-Restore").GetComponent<UIButton>().isEnabled);

		// The restore button is disabled while the restore runs and enabled again within ten
		// frames, with nothing restored.
		Element(GUIScreenBase.SELECT_LEVEL, "Button-Restore").SendMessage("OnClick");
		Assert.False(Element(GUIScreenBase.SELECT_LEVEL, "Button-Restore").GetComponent<UIButton>().isEnabled);
		EngineLoop.Frames(10);
		Assert.True(Element(GUIScreenBase.SELECT_LEVEL, "Button-Restore").GetComponent<UIButton>().isEnabled);
		Assert.False(_logic.user.Has(User.Item.world2));
		Assert.IsType<ApplicationSelectLevelState>(State);
	}

	[Fact]
	public void AShipIsBoughtForItsCostOrRefusedWhenTheCoinsAreShort()
	{
		_logic.EarnCreds(4000);
		ToLevelSelect();
		Choose(GUIScreenBase.SELECT_LEVEL, 1);
		EngineLoop.Frames(10);
		// 4000 coins fall short of the second ship; after 2000 more the purchase leaves 1000 of
		// 6000, a price of 5000.
		Choose(GUIScreenBase.SELECT_SHIP, 1);
		Assert.Equal(Globalizer.GetLocalizedPhrase("Unlock-Broke"), _logic.GetScreenByName(GUIScreenBase.UNLOCK).SearchElement<UILabel>("Label-Info").text);
		Click(GUIScreenBase.UNLOCK, "Button-Cancel");
		Assert.Equal(4000, Coins);
		Assert.False(_logic.user.Has(User.Item.startShipLevel2));

		_logic.EarnCreds(2000);
		// A click on the focused, locked ship reopens the unlock dialog; once it is owned, the
		// same click selects it.
		Click(GUIScreenBase.SELECT_SHIP, "Item-1");
		Click(GUIScreenBase.UNLOCK, "Button-OK");
		Assert.Equal(1000, Coins);
		Assert.True(_logic.user.Has(User.Item.startShipLevel2));
		Click(GUIScreenBase.SELECT_SHIP, "Item-1");
		Assert.IsType<ApplicationSelectEquipmentState>(State);
		Assert.Same(GameConfig.Instance.ships[1], _logic.playerInfo.currentSession.ship);
	}

	[Fact]
	public void EquipmentIsBoughtIntoASlotUpgradedAndStoredWithItsLevelAndRefundedWhenTakenOut()
	{
		_logic.EarnCreds(5000);
		ToEquipment();
		EngineLoop.Frames(10);
		// items[0] is the magnet, as the slot type asserted below shows.
		InventoryItem magnet = GameConfig.Instance.items[0];
		Menu3DItemSlot slot = _logic.GetScreenByName(GUIScreenBase.SELECT_EQUIPMENT).transform.Find("EquipmentInventoryHolder/Slot").GetComponent<Menu3DItemSlot>();

		Click(GUIScreenBase.SELECT_EQUIPMENT, "Item-0");
		EngineLoop.Frames(30);
		// Buying deducts the item's cost and puts it in the session's first inventory place and
		// the screen's slot.
		Assert.Equal(5000 - magnet.cost, Coins);
		Assert.Same(magnet, _logic.playerInfo.currentSession.inventory[0]);
		Assert.Equal(InventoryItem.Type.MAGNET, slot.currentType);

		int upgradeCost = magnet.upgradeCost;
		Click(GUIScreenBase.SELECT_EQUIPMENT, "Button-Upgrade");
		Click(GUIScreenBase.UNLOCK, "Button-OK");
		Assert.Equal(5000 - magnet.cost - upgradeCost, Coins);
		Assert.Equal(1, magnet.level);
		Assert.Equal(1, _logic.user.Get(User.Item.magnet));

		// Taking the magnet out refunds its cost but not the upgrade, so 5000 − upgradeCost
		// remains.
		slot.gameObject.SendMessage("OnClick");
		EngineLoop.Frames(30);
		Assert.Equal(5000 - upgradeCost, Coins);
		Assert.Null(_logic.playerInfo.currentSession.inventory[0]);
		Assert.Equal(InventoryItem.Type.UNDEFINED, slot.currentType);

		Click(GUIScreenBase.SELECT_EQUIPMENT, "Item-0");
		Assert.Equal(5000 - upgradeCost - magnet.cost, Coins);
		// A bought item is refunded as well when Back leaves the equipment screen.
		Back();
		Assert.Equal(5000 - upgradeCost, Coins);
		Assert.IsType<ApplicationSelectShipState>(State);
	}

	[Fact]
	public void BuyingEquipmentPlaysTheEquipClipOnTheEffectsChannel()
	{
		_logic.EarnCreds(5000);
		ToEquipment();
		EngineLoop.Frames(10);

		Click(GUIScreenBase.SELECT_EQUIPMENT, "Item-0");
		EngineLoop.Frames(30);

		// The equip clip plays as a one-shot on channel1, the first AudioSource.
		Assert.Same(_logic.menuAudio.sources[(int)MenuAudio.Effects.EQUIP], _logic.menuAudio.channel1.lastOneShot);
	}

	[Fact]
	public void BackFromEachMenuRunsTheActionItsStateSet()
	{
		_logic.user.Add(User.Item.world2);
		ToLevelSelect();
		Choose(GUIScreenBase.SELECT_LEVEL, 2);
		Assert.IsType<ApplicationSelectLevelTrackState>(State);
		Back();
		Assert.IsType<ApplicationSelectLevelState>(State);
		Back();
		Assert.IsType<ApplicationMainMenuState>(State);

		ToEquipment();
		Back();
		Assert.IsType<ApplicationSelectShipState>(State);
		Back();
		// Going back from ship select gets extra frames, after which the logic holds the empty
		// scene.
		EngineLoop.Frames(5);
		Assert.IsType<ApplicationSelectLevelState>(State);
		Assert.Equal(ApplicationBaseState.SCENE_EMPTY, _logic.loadedScene);
		Back();
		Assert.IsType<ApplicationMainMenuState>(State);
		// Back into the main menu leaves a backButtonAction set; pressing Back there clears it
		// without leaving the main menu.
		Assert.NotNull(_logic.backButtonAction);
		Back();
		Assert.Null(_logic.backButtonAction);
		Assert.IsType<ApplicationMainMenuState>(State);
	}

	[Theory]
	[InlineData("Token Package Item 1", 7500, 0)]
	[InlineData("Lives Package Item 5", 0, 10)]
	public void TheShopListsTheStoresProductsAndAPurchaseEarnsTheItemOnlyWhenPaid(string pPackage, int pCreds, int pLives)
	{
		Click(GUIScreenBase.CURRENCY_BAR, "Button-Buy");
		CurrencyShop shop = (CurrencyShop)_logic.GetScreenByName(GUIScreenBase.CURRENCY_SHOP);
		Assert.True(shop.isShown);
		// Each product's phrase must be on a Creds-Label whose package sits on screen; x > -1000
		// leaves out a package moved off to the left.
		foreach (IAPItem item in new[] { IAP.IAP_1, IAP.IAP_2, IAP.IAP_3, IAP.IAP_4, IAP.IAP_5 })
			Assert.Contains(shop.GetComponentsInChildren<UILabel>(), p => p.name == "Creds-Label" && p.text == Globalizer.GetLocalizedPhrase(item.identifier) && p.transform.parent.localPosition.x > -1000);
		Transform package = shop.transform.Find(pPackage);
		Assert.Equal("0.00", package.Find("Button/Button-Label").GetComponent<UILabel>().text);
		// The creds row buys IAP_1 and the lives row IAP_5.
		IAPItem bought = IAP.Get(pCreds > 0 ? IAP.IAP_1.identifier : IAP.IAP_5.identifier);

		package.Find("Button").gameObject.SendMessage("OnClick");
		// The purchase is not yet marked paid, so the click earns nothing.
		Assert.Equal(0, Coins);
		Assert.Equal(0, _logic.playerInfo.lives);

		GoogleIAB.TestMarkPaid(bought.identifier);
		package.Find("Button").gameObject.SendMessage("OnClick");
		// Once TestMarkPaid has marked the product paid, the same click earns 7500 coins for the
		// first package or 10 lives for the fifth.
		Assert.Equal(pCreds, Coins);
		Assert.Equal(pLives, _logic.playerInfo.lives);
		EngineLoop.Frames(60);
		CurrencyBar bar = (CurrencyBar)_logic.GetScreenByName(GUIScreenBase.CURRENCY_BAR);
		// After 60 frames the bar shows the totals in "N0" format, grouped by the current culture.
		Assert.Equal(pCreds.ToString("N0"), bar.FindLabel("Creds-Value").text);
		Assert.Equal(pLives.ToString("N0"), bar.FindLabel("Lives-Value").text);
		// Back closes the shop and returns to the main menu.
		Back();
		Assert.False(shop.isShown);
		Assert.True(_logic.GetScreenByName(GUIScreenBase.MAIN_MENU).gameObject.active);
	}

	[Fact]
	public void ChangesThatCancelOutLeaveTheCurrencyBarAtTheTotal()
	{
		_logic.EarnCreds(1000);
		EngineLoop.Frames(60);

		// Earning 450 and consuming 450 in one frame must leave the bar at the 1000 total, not at
		// an in-between value.
		_logic.EarnCreds(450);
		_logic.ConsumeCreds(450);
		EngineLoop.Frames(60);

		Assert.Equal(1000.ToString("N0"), ((CurrencyBar)_logic.GetScreenByName(GUIScreenBase.CURRENCY_BAR)).FindLabel("Creds-Value").text);
	}

	[Fact]
	public void EarnCredsRefusesANegativeAmountAndConsumeCredsSpendsNothingWhenTheCoinsAreShort()
	{
		_logic.EarnCreds(100);
		// A negative amount earns nothing, and a spend beyond the balance spends nothing, not even
		// part of it; 100 − 40 = 60.
		_logic.EarnCreds(-50);
		Assert.Equal(100, Coins);
		_logic.ConsumeCreds(150);
		Assert.Equal(100, Coins);
		_logic.ConsumeCreds(40);
		Assert.Equal(60, Coins);
	}
}
