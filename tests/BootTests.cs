/*
 * Boot tests for ApplicationLogic, each starting with a MenuBG object in place. State pulls the
 * private _statemachine field out by reflection to read the running state. Initialize places a
 * SceneInitializer and runs one frame so that it acts.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class BootTests : WorldTest
{
	static IState State(ApplicationLogic pLogic)
	{
		StateMachine machine = (StateMachine)typeof(ApplicationLogic).GetField("_statemachine", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pLogic);
		return machine.currentState;
	}

	static void Initialize()
	{
		new GameObject("Scene").AddComponent<SceneInitializer>();
		EngineLoop.Frame();
	}

	[Fact]
	public void SceneInitializerBootsOneLogicAndDestroysItself()
	{
		new GameObject("MenuBG");
		Initialize();
		ApplicationLogic logic = Object.FindObjectOfType(typeof(ApplicationLogic)) as ApplicationLogic;
		Assert.NotNull(logic);
		Assert.Null(logic.levelName);
		Assert.NotNull(logic.user);
		Assert.Null(Object.FindObjectOfType(typeof(SceneInitializer)));

		// A second boot must not add another ApplicationLogic, and the new initializer is removed
		// again.
		Initialize();
		Assert.Single(Object.FindObjectsOfType(typeof(ApplicationLogic)));
		Assert.Null(Object.FindObjectOfType(typeof(SceneInitializer)));
	}

	[Fact]
	public void WithoutUiBootGoesThroughLocalizationToGuiSetupAndWaitsForTheGuiScene()
	{
		new GameObject("MenuBG");
		ApplicationLogic logic = new GameObject("Application Logic").AddComponent<ApplicationLogic>();
		logic.Boot(null);
		Assert.IsType<ApplicationBootState>(State(logic));
		EngineLoop.Frame();
		Assert.IsType<ApplicationSetupLocalizationState>(State(logic));
		// Ten frames are enough for localization to end and GUI setup to become the state.
		EngineLoop.Frames(10);
		Assert.IsType<ApplicationSetupGUIState>(State(logic));
	}
}
