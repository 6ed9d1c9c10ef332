using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Hello.ChainReaction;
using Hello.Collections;
using UnityEngine;
using Xunit;

public class StateMachineTests : WorldTest
{
	// Records what the machine does to it; asks for its next state when it has one.
	class Step : AbstractState
	{
		public string name;
		public List<string> log;
		public StateMachine machine;
		public IState next;

		public override void EnterState() { log.Add("enter " + name); }
		public override void Update() { log.Add("update " + name); }
		public override void ExitState() { log.Add("exit " + name + " for " + (machine.currentState as Step)?.name); }
		public override IState TransitionState() { return next; }
	}

	[Fact]
	public void MachineChangesStateWhenTheStateAsksAfterItsUpdate()
	{
		var log = new List<string>();
		var machine = new StateMachine();
		var b = new Step { name = "b", log = log, machine = machine };
		var a = new Step { name = "a", log = log, machine = machine, next = b };
		machine.ChangeState(a);
		machine.Update();
		Assert.Equal(new[] { "enter a", "update a", "exit a for b", "enter b" }, log);
		Assert.Same(a, machine.prevState);
		machine.ChangeState(null);
		machine.Update();
		Assert.Null(machine.currentState);
		Assert.Equal("exit b for ", log[4]);
		Assert.Equal(5, log.Count);
	}

	// The game's states that call GotoState need a level, a HUD and screens; this one only asks.
	class Goto : ApplicationBaseState
	{
		public IState target;
		public int transitionUpdates;
		public Goto() : base(null) { }
		protected override void UpdateState() { GotoState(target); }
		protected override void UpdateTransition() { transitionUpdates++; }
	}

	[Fact]
	public void GotoStateIsTakenOnceAndNotDuringATransition()
	{
		var machine = new StateMachine();
		var next = new Step { name = "next", log = new List<string>(), machine = machine };
		var state = new Goto { target = next };
		machine.ChangeState(state);
		state.TransitionBegin();
		machine.Update();
		Assert.Same(state, machine.currentState);
		Assert.Equal(1, state.transitionUpdates);
		state.TransitionEnd();
		machine.Update();
		Assert.Same(next, machine.currentState);
		Assert.Null(state.TransitionState());
	}

	// HelloPrefs loads every slot from PlayerPrefs in its static constructor, as at game start: its copy is dropped and
	// loaded again (the runtime doesn't run a type initializer twice).
	static void RestartHelloPrefs()
	{
		((IDictionary)typeof(HelloPrefs).GetField("data", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		typeof(HelloPrefs).GetMethod("LoadAll", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
	}

	[Fact]
	public void HelloPrefsRoundTripThroughPlayerPrefs()
	{
		RestartHelloPrefs();
		HelloPrefs.SetInt("coins", 5);
		HelloPrefs.SetFloat("volume", 1.5f);
		HelloPrefs.SetString("name", "Ada");
		HelloPrefs.SetBool("sound", true);
		HelloPrefs.SetInt("coins", 7);
		Assert.Equal(4, PlayerPrefs.GetInt("__FIELD_COUNT", 0));
		Assert.Equal("1.5", PlayerPrefs.GetString("__DATA_1"));

		RestartHelloPrefs();
		Assert.Equal(7, HelloPrefs.GetInt("coins"));
		Assert.Equal(1.5f, HelloPrefs.GetFloat("volume"));
		Assert.Equal("Ada", HelloPrefs.GetString("name"));
		Assert.True(HelloPrefs.GetBool("sound"));
		Assert.Equal(-1, HelloPrefs.GetInt("missing"));
		// A key keeps its type: a read or write as another type is refused.
		Assert.Equal(-1f, HelloPrefs.GetFloat("coins"));
		HelloPrefs.SetString("coins", "many");
		Assert.Equal(7, HelloPrefs.GetInt("coins"));

		// A slot that a save stopped before its type was written, then one saved after it: the start skips the first,
		// and a key added later takes a slot of its own. A value of a type it doesn't keep is refused and takes none.
		PlayerPrefs.SetString("__KEY_4", "ratio");
		PlayerPrefs.SetString("__KEY_5", "lives");
		PlayerPrefs.SetString("__TYPE_5", "Int32");
		PlayerPrefs.SetString("__DATA_5", "3");
		PlayerPrefs.SetInt("__FIELD_COUNT", 6);
		RestartHelloPrefs();
		HelloPrefs.SetValue("ratio", 0.5);
		HelloPrefs.SetBool("music", true);
		RestartHelloPrefs();
		Assert.Equal(3, HelloPrefs.GetInt("lives"));
		Assert.True(HelloPrefs.GetBool("music"));
		Assert.Equal(7, HelloPrefs.GetInt("coins"));
	}

	[Fact]
	public void HelloListKeepsOrderThroughInsertRemoveSortAndPop()
	{
		var list = new HelloList<string>();
		list.Add("d");
		list.Add("b");
		list.Insert(0, "a");
		list.Insert(9, "e");
		list.Sort(string.CompareOrdinal);
		list.Remove("b");
		list.RemoveAt(9);
		Assert.Equal(new[] { "a", "d", "e" }, list.ToArray());
		Assert.Equal(2, list.IndexOf("e"));
		Assert.Equal("e", list.Pop());
		list.Clear();
		Assert.Null(list.Pop());
		Assert.Null(list.ToArray());

		var grown = new HelloList<int>();
		for (int i = 0; i < 40; i++) grown.Add(i);
		Assert.Equal(39, grown[39]);
	}

	[Fact]
	public void ChainReactionRunsEventsOneAfterAnotherThenCompletes()
	{
		var log = new List<string>();
		bool ready = false;
		var chain = new ChainReaction { OnComplete = () => log.Add("complete") };
		chain.AddAction(() => log.Add("first"));
		chain.Add(new ChainReactionEvent { OnBegin = () => log.Add("wait"), CheckComplete = () => ready, OnEnd = () => log.Add("ready") });
		chain.AddDelay(0.4f);
		chain.AddAction(() => log.Add("last"));
		for (int i = 0; i < 5; i++) chain.Update();
		Assert.Equal(new[] { "first", "wait" }, log);

		ready = true;
		chain.Update();
		for (int i = 0; i < 20; i++) { EngineLoop.Frame(); chain.Update(); }
		Assert.Equal(3, log.Count);
		chain.Pause();
		for (int i = 0; i < 10; i++) { EngineLoop.Frame(); chain.Update(); }
		Assert.Equal(3, log.Count);
		chain.Resume();
		for (int i = 0; i < 10; i++) { EngineLoop.Frame(); chain.Update(); }
		Assert.Equal(new[] { "first", "wait", "ready", "last", "complete" }, log);

		// Adding to a finished chain starts it again.
		chain.AddAction(() => log.Add("again"));
		chain.Update();
		chain.Update();
		Assert.Equal(new[] { "again", "complete" }, log.GetRange(5, 2));

		// Adding to a paused chain leaves it paused until Resume.
		chain.Pause();
		chain.AddAction(() => log.Add("held"));
		chain.Update();
		chain.Update();
		Assert.Equal(7, log.Count);
		chain.Resume();
		chain.Update();
		chain.Update();
		Assert.Equal(new[] { "held", "complete" }, log.GetRange(7, 2));
	}
}
