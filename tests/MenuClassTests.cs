/*
 * Drives the swipe menu, the HUD inventory slots and the main menu progress bar with simulated
 * touches, SendMessage clicks and frame steps, on screens built by the small Child, Node and Root
 * helpers. The fields hold the select-level screen that ShowSelectLevelScreen builds and the swipe
 * tests read. Each level's record tells which level the screen shows.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The menu classes (SwipeMenu, SwipeMenuItem, Menu3DItemSlot, ExclusiveMixProgressBar) through the screens that
/// use them, each screen built from GameObjects as the GUI scene holds it.
/// </summary>
public class MenuClassTests : WorldTest
{
	static T Child<T>(Transform pParent, string pName) where T : Component
	{
		GameObject go = new GameObject(pName);
		go.transform.parent = pParent;
		return go.AddComponent<T>();
	}

	static Transform Node(Transform pParent, string pName)
	{
		GameObject go = new GameObject(pName);
		go.transform.parent = pParent;
		return go.transform;
	}

	static GameObject Root(string pName)
	{
		GameObject go = new GameObject(pName);
		go.AddComponent<UIPanel>();
		return go;
	}

	SelectLevelScreen _screen;
	SwipeMenu _menu;
	SwipeMenuItem[] _items = new SwipeMenuItem[2];
	LevelInfo[] _levels = { new LevelInfo { index = 0, record = 10 }, new LevelInfo { index = 1, record = 20 } };
	LevelInfo _selected;

	// The select-level screen with two levels, shown, so its swipe menu takes input.
	void ShowSelectLevelScreen()
	{
		GameObject root = Root("SELECT LEVEL");
		_screen = root.AddComponent<SelectLevelScreen>();
		foreach (string name in new[] { "Label-Title", "Label-Level", "Label-Song", "Label-Level-Record", "Label-Level-Record-Value", "Label-Level-Info", "Button-Buy-Creds-Label", "Button-Buy-Tier-Label" })
			Child<UILabel>(root.transform, name);
		foreach (string name in new[] { "Button-Buy-Creds", "Button-Buy-Tier", "Button-Restore", "Button-Previous" })
			Child<UIButton>(root.transform, name);
		Child<UISprite>(root.transform, "Dotted-Line-3");
		Child<Camera>(root.transform, "Camera");
		_menu = Child<SwipeMenu>(root.transform, "Swipe-Menu");
		UIGrid grid = Child<UIGrid>(_menu.transform, "Grid");
		// Each item's index is its position in the grid, which Reposition lays out in cells.
		for (int i = 0; i < _items.Length; i++)
		{
			_items[i] = Child<SwipeMenuItem>(grid.transform, "Item-" + i);
			_items[i].index = i;
		}
		grid.Reposition();
		// The levels go in with index 1 first, yet the first item shows level 0's record, so the
		// test expects the screen to order levels by index, not by the order they were added.
		_screen.AddLevel(_levels[1]);
		_screen.AddLevel(_levels[0]);
		_screen.OnSelectLevel = p => _selected = p;
		_screen.Build();
		_screen.Show();
		EngineLoop.Frame();
	}

	// A finger moving from right to left over the screen: brings the next item in.
	static void SwipeLeft()
	{
		// Finger id 3 starts at 80% of the width and ends at 20%, its Moved delta of -60% of the
		// width matching that move.
		Input.SetTouches(new Touch(3, new Vector2(Screen.width * 0.8f, 100), Vector2.zero, TouchPhase.Began));
		EngineLoop.Frame();
		Input.SetTouches(new Touch(3, new Vector2(Screen.width * 0.2f, 100), new Vector2(-Screen.width * 0.6f, 0), TouchPhase.Moved));
		EngineLoop.Frame();
		Input.SetTouches(new Touch(3, new Vector2(Screen.width * 0.2f, 100), Vector2.zero, TouchPhase.Ended));
		EngineLoop.Frame();
		// SetTouches with no touches lifts the finger; the 40 frames let the menu finish its slide
		// before the label is read.
		Input.SetTouches();
		EngineLoop.Frames(40);
	}

	string RecordShown { get { return _screen.SearchElement<UILabel>("Label-Level-Record-Value").text; } }

	[Fact]
	public void ASwipeFocusesTheNextLevelAndAClickSelectsTheFocusedOne()
	{
		ShowSelectLevelScreen();
		Assert.Equal("10", RecordShown);

		SwipeLeft();
		Assert.Equal("20", RecordShown);
		// The menu slid one cell, so the second item stands where the first began.
		Assert.Equal(-200f, _menu.transform.localPosition.x, 3);
		// Item 1 now has focus, so this click selects it and OnSelectLevel fires with the second
		// level.
		_items[1].gameObject.SendMessage("OnClick");
		Assert.Same(_levels[1], _selected);

		// A click on an item out of focus only focuses it.
		_selected = null;
		_items[0].gameObject.SendMessage("OnClick");
		Assert.Null(_selected);
		// Focus moved back to the first item, so its record 10 is shown again.
		Assert.Equal("10", RecordShown);
	}

	[Fact]
	public void ADisabledSwipeMenuIgnoresSwipesAndClicks()
	{
		ShowSelectLevelScreen();
		// DisableInput on the screen also reaches its swipe menu: the menu stays at 0, the record
		// at 10 and nothing is selected.
		_screen.DisableInput();

		SwipeLeft();
		_items[0].gameObject.SendMessage("OnClick");

		Assert.Equal("10", RecordShown);
		Assert.Equal(0f, _menu.transform.localPosition.x, 3);
		Assert.Null(_selected);
	}

	[Fact]
	public void AnEarnedItemFillsAHudSlotAndAClickedSlotEmptiesWhenItsCountdownEnds()
	{
		GameObject root = Root("HUD");
		HUD hud = root.AddComponent<HUD>();
		Child<UISprite>(root.transform, "Symbol-Multiplier");
		Node(root.transform, "Multiplier");
		Child<UILabel>(root.transform, "Label-Multiplier");
		// The HUD builds its inventory slots from this Slot template, with the Symbol sprite
		// showing the item.
		Transform template = Node(Node(root.transform, "InventoryHolder"), "Slot");
		Child<UISprite>(template, "Symbol");
		Child<UISprite>(template, "Frame");
		template.gameObject.AddComponent<Menu3DItemSlot>();
		hud.Build();

		// The click handler starts a 1 s countdown; the test expects it still running 30 frames
		// after the click and ended 35 frames later.
		hud.CreateInventory(2, p => p.AnimateUnset(1f));
		hud.playerInventory.AddItem(InventoryItem.Type.SHIELD);
		EngineLoop.Frames(30);
		Menu3DItemSlot[] slots = hud.playerInventory.allSlots;
		Assert.Equal(InventoryItem.Type.SHIELD, slots[0].currentType);
		Assert.Equal("HUD-Equipment-Symbol-Shield", slots[0].transform.Find("Symbol").GetComponent<UISprite>().spriteName);
		// Adding the shield filled the first of the two slots, dropping freeSlots from 2 to 1.
		Assert.Equal(1, hud.playerInventory.freeSlots);

		slots[0].gameObject.SendMessage("OnClick");
		EngineLoop.Frames(30);
		Assert.True(slots[0].isAnimating);
		Assert.False(slots[1].isAnimating);
		// The slot keeps its item while the countdown runs and is emptied only when it ends,
		// bringing freeSlots back to 2.
		Assert.Equal(InventoryItem.Type.SHIELD, slots[0].currentType);

		EngineLoop.Frames(35);
		Assert.False(slots[0].isAnimating);
		Assert.Equal(InventoryItem.Type.UNDEFINED, slots[0].currentType);
		Assert.Equal(2, hud.playerInventory.freeSlots);
	}

	[Fact]
	public void TheMainMenuProgressBarAnimatesToItsValueAndThenReportsReady()
	{
		GameObject root = Root("MAIN MENU");
		MainMenuScreen screen = root.AddComponent<MainMenuScreen>();
		Transform bar = Node(root.transform, "ExclusiveMixProgressBar");
		Transform foreground = Node(bar, "Foreground");
		// A foreground 400 wide makes SetProgress(0.5f) aim at 200; the height of 20 must stay as
		// it is.
		foreground.localScale = new Vector3(400, 20, 1);
		ExclusiveMixProgressBar progress = bar.gameObject.AddComponent<ExclusiveMixProgressBar>();
		// sliderReady is true before any value is set, false while the bar moves, and true again
		// once it reaches its target.
		Assert.True(progress.sliderReady);

		screen.SetProgress(0.5f);
		EngineLoop.Frames(10);
		Assert.False(progress.sliderReady);
		Assert.InRange(foreground.localScale.x, 1f, 199f);

		EngineLoop.Frames(75);
		Assert.True(progress.sliderReady);
		Assert.Equal(200f, foreground.localScale.x, 3);
		Assert.Equal(20f, foreground.localScale.y, 3);
	}
}
