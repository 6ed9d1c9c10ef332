/*
 * Builds each screen from bare GameObjects, a UIPanel root named as the screen with a "Panel"
 * child holding its labels and buttons, and drives it with Show, Hide, clicks and frame steps. The
 * hide test times the end sequence in frames, and the click test switches input off between
 * clicks. The last test lets ApplicationLogic take the screens under a UI Root and switch between
 * them.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// GUIScreenBase and ApplicationLogic's screen changes, with the screens built from GameObjects as the GUI
/// scene holds them (a UIPanel root named as the screen, its labels and buttons below it).
/// </summary>
public class GuiScreenTests : WorldTest
{
	static GameObject Node(Transform pParent, string pName)
	{
		GameObject go = new GameObject(pName);
		go.transform.parent = pParent;
		return go;
	}

	/// <summary>
	/// The screen component goes on last, so the labels and buttons already exist below it when it
	/// is attached; each button gets a "Label" child holding its own UILabel.
	/// </summary>
	static T Screen<T>(Transform pParent, string pName, string[] pLabels, params string[] pButtons) where T : GUIScreenBase
	{
		GameObject go = Node(pParent, pName);
		go.AddComponent<UIPanel>();
		Transform panel = Node(go.transform, "Panel").transform;
		foreach (string name in pLabels) Node(panel, name).AddComponent<UILabel>();
		foreach (string name in pButtons) Node(Node(panel, name).AddComponent<UIButton>().transform, "Label").AddComponent<UILabel>();
		return go.AddComponent<T>();
	}

	static PauseScreen Pause(Transform pParent = null)
	{
		return Screen<PauseScreen>(pParent, GUIScreenBase.PAUSE, new[] { "Label-Paused" }, "Button-Exit", "Button-Resume");
	}

	[Fact]
	public void AScreenShowsWithInputAndHidesAfterItsEndSequenceThenReportsOnHideComplete()
	{
		PauseScreen screen = Pause();
		// With a 0.5 s delay as the end sequence, the test expects 15 frames to fall short of it
		// and 45 in all to pass it.
		DelaySequence end = Node(screen.transform, "Sequence-End").AddComponent<DelaySequence>();
		end.delay = 0.5f;
		screen.sequenceEnd = end;
		GUIScreenBase hidden = null;
		screen.OnHideComplete = s => hidden = s;
		UIButton resume = screen.SearchElement<UIButton>("Button-Resume");

		screen.EnableScreen();
		screen.Show();
		EngineLoop.Frame();
		Assert.True(screen.isShown);
		Assert.True(resume.isEnabled);

		// Hide drops isShown and the button's input at once; the object stays active and
		// OnHideComplete waits until the end sequence has run.
		screen.Hide();
		Assert.False(screen.isShown);
		Assert.False(resume.isEnabled);
		EngineLoop.Frames(15);
		Assert.Null(hidden);
		Assert.True(screen.gameObject.active);
		EngineLoop.Frames(30);
		Assert.Same(screen, hidden);
		Assert.False(screen.gameObject.active);
	}

	[Fact]
	public void SearchElementFindsANestedChildByNameAndType()
	{
		PauseScreen screen = Pause();

		UILabel title = screen.SearchElement<UILabel>("Label-Paused");
		Assert.Equal("Label-Paused", title.name);
		Assert.Same(screen.transform, title.transform.parent.parent);
		Assert.Equal("Button-Exit", screen.SearchElement<UIButton>("Button-Exit").name);
		// With true as the second argument, a name that is missing, or whose object holds no
		// component of the asked type, gives null.
		Assert.Null(screen.SearchElement<UILabel>("Button-Exit", true));
		Assert.Null(screen.SearchElement<UILabel>("Label-Missing", true));
		// Build fills the labels from the locale, turning "Label-Paused" into "Paused".
		screen.Build();
		Assert.Equal("Paused", title.text);
	}

	[Fact]
	public void AClickOnAButtonReachesTheScreensHandlerWhileItsInputIsEnabled()
	{
		PauseScreen screen = Pause();
		int resumed = 0, exited = 0;
		screen.OnClickResume = () => resumed++;
		screen.OnClickExit = () => exited++;
		screen.EnableScreen();
		screen.Show();

		screen.SearchInteractionElement("Button-Resume").SendMessage("OnClick");
		Assert.Equal(1, resumed);
		Assert.Equal(0, exited);

		// After DisableInput the same click no longer reaches OnClickResume, so the count stays at
		// 1.
		screen.DisableInput();
		screen.SearchInteractionElement("Button-Resume").SendMessage("OnClick");
		Assert.Equal(1, resumed);
	}

	[Fact]
	public void ChangeScreenHidesTheOldScreenAndThenShowsTheNew()
	{
		new GameObject("MenuBG");
		UIRoot root = new GameObject("UI Root").AddComponent<UIRoot>();
		PauseScreen pause = Pause(root.transform);
		UnlockScreen unlock = Screen<UnlockScreen>(root.transform, GUIScreenBase.UNLOCK, new[] { "Label-Info", "Label-Title" }, "Button-OK", "Button-Cancel");
		Screen<CurrencyShop>(root.transform, GUIScreenBase.CURRENCY_SHOP, new string[0]);
		Screen<CurrencyBar>(root.transform, GUIScreenBase.CURRENCY_BAR, new[] { "Creds-Title", "Lives-Title" }, "Button-Buy");
		ApplicationLogic logic = new GameObject("ApplicationLogic").AddComponent<ApplicationLogic>();
		logic.SetupUI(root);
		// All screens start disabled, so the first ChangeScreen begins with none active.
		foreach (GUIScreenBase screen in logic.screens) screen.DisableScreen();

		logic.ChangeScreen(GUIScreenBase.UNLOCK);
		Assert.Same(unlock, logic.screenActive);
		Assert.True(unlock.isShown);
		Assert.True(unlock.gameObject.active);

		// The unlock screen has no end sequence, so it is already inactive when the assertions
		// run, with no frames stepped.
		logic.ChangeScreen(GUIScreenBase.PAUSE);
		Assert.Same(pause, logic.screenActive);
		Assert.False(unlock.isShown);
		Assert.False(unlock.gameObject.active);
		Assert.True(pause.isShown);
		Assert.True(pause.gameObject.active);
		Assert.Equal("Paused", pause.SearchElement<UILabel>("Label-Paused").text);
	}
}
