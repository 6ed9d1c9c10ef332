/*
 * Drives HelloSequence and its subclasses through the engine loop. Each test builds steps with the
 * Step and Show helpers, switches the root on, calls Play and advances EngineLoop by counts of
 * frames, then checks targets, flags and callbacks. A frame advances 1/60 s of game time at time
 * scale 1, so 30 frames make half a second. With the Linear curve, every tween sits at exactly its
 * share of its duration. Pick and Marks share one three-step setup for the random and incremental
 * sequences.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// HelloSequence and its steps, built as a scene holds them: a root sequence, its steps on child objects (built while
/// the root is inactive, so every Awake finds its children), targets beside them. A step started from a frame's
/// Update sees time move from the frame after.
/// </summary>
public class SequenceTests : WorldTest
{
	readonly GameObject _root, _target;
	/// <summary>
	/// Both keys have slope 1, so the curve is the straight line from (0,0) to (1,1): a tween
	/// halfway through its duration has moved exactly halfway.
	/// </summary>
	static readonly AnimationCurve Linear = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));

	public SequenceTests()
	{
		_root = new GameObject("Sequence");
		_root.active = false;
		_target = new GameObject("Target");
	}

	/// <summary>
	/// Adds a step of type T on a new child object, under the root unless pParent is given. Tweens
	/// get the Linear curve so their midpoints land on round numbers.
	/// </summary>
	T Step<T>(string pName, Transform pParent = null) where T : HelloSequence
	{
		GameObject go = new GameObject(pName);
		go.transform.parent = pParent ?? _root.transform;
		T step = go.AddComponent<T>();
		if (step is TweenSequenceBase tween) tween.curve = Linear;
		return step;
	}

	/// <summary>
	/// Builds a step that activates pTarget when it plays.
	/// </summary>
	ActivateObjectsSequence Show(string pName, GameObject pTarget, Transform pParent = null)
	{
		ActivateObjectsSequence show = Step<ActivateObjectsSequence>(pName, pParent);
		show.objectsToActivate = new[] { pTarget };
		return show;
	}

	[Fact]
	public void ChildrenStartTogetherAfterTheirParentAChainPlaysItsStepsInNameOrderAndOnCompleteFiresOnce()
	{
		HelloSequence root = _root.AddComponent<HelloSequence>();
		ChainSequence chain = Step<ChainSequence>("Chain");
		Show("02_Show", _target, chain.transform);
		// Named 01_, this step plays before 02_Show although it is added after it, because the
		// chain plays its children in name order.
		Step<DelaySequence>("01_Wait", chain.transform).delay = 0.5f;
		PositionToTweenSequence move = Step<PositionToTweenSequence>("Move");
		move.target = _target.transform;
		move.to = new Vector3(0, 4, 0);
		_root.active = true;
		// _target was created active, so this shows the Show step switching it off once the root
		// comes on.
		Assert.False(_target.active);
		Assert.Equal(1f, root.RecursiveLength()); // the longest of its children, which start together: the move's

		int completed = 0;
		root.Play(() => completed++);
		// 25 frames give about 0.4 s, short of the 0.5 s wait, so nothing is shown yet while the 1
		// s move runs.
		EngineLoop.Frames(25);
		Assert.False(_target.active);
		Assert.True(move.isPlaying);
		// At 45 frames (0.75 s) the wait is over and the target is shown, but the move, and so the
		// root, is still running.
		EngineLoop.Frames(20);
		Assert.True(_target.active);
		Assert.Equal(0, completed);
		// At 75 frames (1.25 s) the move has ended and the root completes.
		EngineLoop.Frames(30);
		Assert.Equal(1, completed);
		Assert.False(root.isPlaying);
		// Sixty more frames check that OnComplete does not fire a second time and that the move
		// rests on its end point.
		EngineLoop.Frames(60);
		Assert.Equal(1, completed);
		Assert.Equal(new Vector3(0, 4, 0), _target.transform.position);
	}

	[Fact]
	public void StopHaltsTheRunningStepAndStartsNoFurtherStep()
	{
		ChainSequence chain = _root.AddComponent<ChainSequence>();
		PositionToTweenSequence move = Step<PositionToTweenSequence>("01_Move");
		move.target = _target.transform;
		move.to = new Vector3(0, 4, 0);
		GameObject shown = new GameObject("Shown");
		Show("02_Show", shown);
		_root.active = true;

		chain.Play();
		// The first frame only starts the move, so 16 frames leave 15 frames (0.25 s) of the 1 s
		// move. With the Linear curve, y is near 1 of 4, inside the asserted 0.5 to 1.5.
		EngineLoop.Frames(16);
		chain.Stop();
		float stoppedAt = _target.transform.position.y;
		// 120 frames would have finished the move and reached the show step if Stop had not halted
		// the chain.
		EngineLoop.Frames(120);
		Assert.InRange(stoppedAt, 0.5f, 1.5f);
		Assert.Equal(stoppedAt, _target.transform.position.y);
		Assert.False(shown.active);
	}

	[Fact]
	public void TweensRunTheirTargetsFromStartToEndOverTheirDuration()
	{
		HelloSequence root = _root.AddComponent<HelloSequence>();
		Transform t = _target.transform, punched = new GameObject("Punched").transform;
		// A start scale of 2 makes the relative scale tween multiply: 2×2 at half time gives 4,
		// and 2×3 at the end gives 6.
		t.localScale = new Vector3(2, 2, 2);
		UILabel label = new GameObject("Label").AddComponent<UILabel>();
		label.color = new Color(0, 0, 0, 1);
		Renderer renderer = new GameObject("Mesh").AddComponent<MeshRenderer>();
		// The colour is read back from sharedMaterial below, so the tween is checked on the shared
		// material.
		Material shared = renderer.sharedMaterial = new Material(null);
		shared.SetColor("_Color", new Color(0, 0, 0, 1));

		PositionToTweenSequence position = Step<PositionToTweenSequence>("Position");
		position.target = t;
		position.to = new Vector3(0, 4, 0);
		RotationFromToTweenSequence rotation = Step<RotationFromToTweenSequence>("Rotation");
		rotation.target = t;
		rotation.to = new Vector3(0, 90, 0);
		ScaleFromToTweenSequence scale = Step<ScaleFromToTweenSequence>("Scale");
		scale.target = t;
		scale.isRelative = true;
		scale.from = Vector3.one;
		scale.to = new Vector3(3, 3, 3);
		NGUIColorToTweenSequence colour = Step<NGUIColorToTweenSequence>("Colour");
		colour.target = label;
		colour.to = Color.white;
		MaterialColorToTweenSequence material = Step<MaterialColorToTweenSequence>("Material");
		material.target = renderer;
		material.to = Color.white;
		PositionPunchTweenSequence punch = Step<PositionPunchTweenSequence>("Punch");
		punch.target = punched;
		punch.direction = new Vector3(1, 0, 0);
		punch.magnitude = 2;
		// Replaces the Linear curve with one that rises from 0 to 1 at half time and falls back to
		// 0. The punch is therefore at magnitude 2 along x at the middle and back at zero at the
		// end.
		punch.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
		_root.active = true;

		root.Play();
		// 31 frames are one frame to start plus 30 frames of time, 0.5 s, which is half of each 1
		// s tween.
		EngineLoop.Frames(31);
		Assert.Equal(2f, t.localPosition.y, 3);
		Assert.Equal(45f, t.localRotation.eulerAngles.y, 2);
		Assert.Equal(4f, t.localScale.x, 3);
		Assert.Equal(0.5f, label.color.r, 3);
		Assert.Equal(0.5f, shared.GetColor("_Color").g, 3);
		Assert.Equal(2f, punched.localPosition.x, 3);

		// These frames run past the end, so every tween should rest on its end value.
		EngineLoop.Frames(40);
		Assert.Equal(new Vector3(0, 4, 0), t.localPosition);
		Assert.Equal(90f, t.localRotation.eulerAngles.y, 3);
		Assert.Equal(new Vector3(6, 6, 6), t.localScale);
		Assert.Equal(Color.white, label.color);
		Assert.Equal(Color.white, shared.GetColor("_Color"));
		Assert.Equal(Vector3.zero, punched.localPosition);
	}

	[Fact]
	public void WaitsGoOnAfterAClickAndAfterTheirOwnMessage()
	{
		ChainSequence chain = _root.AddComponent<ChainSequence>();
		Step<WaitForClickSequence>("01_Click");
		WaitForMessageSequence wait = Step<WaitForMessageSequence>("02_Message");
		wait.message = "Go";
		Show("03_Show", _target);
		_root.active = true;
		// The message as SendMessage("StopWaitingForMessage", text) or an animation event delivers it.
		MethodInfo message = typeof(WaitForMessageSequence).GetMethod("StopWaitingForMessage", BindingFlags.Instance | BindingFlags.NonPublic);

		chain.Play();
		Input.SetTouches(new Touch(0, Vector2.zero, Vector2.zero, TouchPhase.Stationary)); // the finger held on from before
		// A finger already down does not count as a click, so the chain is still on its first
		// step.
		EngineLoop.Frames(30);
		Assert.False(wait.isPlaying);
		Assert.False(_target.active);
		Input.Click(100, 100);
		EngineLoop.Frames(2);
		// The message must match exactly: lowercase "go" leaves the wait running and the target
		// hidden.
		message.Invoke(wait, new object[] { "go" });
		EngineLoop.Frames(30);
		Assert.False(_target.active);
		message.Invoke(wait, new object[] { "Go" });
		EngineLoop.Frames(2);
		Assert.True(_target.active);
	}

	// Plays pSequence, whose steps each show one of three marks, and returns which mark its pick showed.
	int Pick(HelloSequence pSequence, GameObject[] pMarks)
	{
		pSequence.Play();
		// Three frames let the picked step show its mark.
		EngineLoop.Frames(3);
		List<int> shown = new List<int>();
		for (int i = 0; i < pMarks.Length; i++) {
			if (pMarks[i].active) shown.Add(i);
			// Hides every mark so the next pick starts with none shown.
			pMarks[i].active = false;
		}
		// Fails unless exactly one mark was shown, and returns that mark's index.
		return Assert.Single(shown);
	}

	GameObject[] Marks()
	{
		GameObject[] marks = new GameObject[3];
		// Adds steps Pick0 to Pick2 on the root, each showing Mark0 to Mark2.
		for (int i = 0; i < marks.Length; i++) Show("Pick" + i, marks[i] = new GameObject("Mark" + i));
		_root.active = true;
		return marks;
	}

	[Fact]
	public void RandomPlaysOneStepPickedAtRandom()
	{
		RandomSequence random = _root.AddComponent<RandomSequence>();
		GameObject[] marks = Marks();
		HashSet<int> picked = new HashSet<int>();
		// Over thirty picks, the chance of missing any one of three marks is at most 3 × (2/3)^30,
		// under 2 in 100,000.
		for (int n = 0; n < 30; n++) picked.Add(Pick(random, marks));
		Assert.Equal(3, picked.Count);
	}

	[Fact]
	public void IncrementalPlaysTheNextStepEachTimeStaysOnTheLastAndRestartsAfterItsInterval()
	{
		IncrementalSequence incremental = _root.AddComponent<IncrementalSequence>();
		incremental.id = "SequenceTests";
		GameObject[] marks = Marks();
		// Four plays in a row give steps 0, 1 and 2, then 2 again, since the sequence stays on its
		// last step.
		int[] picks = { Pick(incremental, marks), Pick(incremental, marks), Pick(incremental, marks), Pick(incremental, marks) };
		Assert.Equal(new[] { 0, 1, 2, 2 }, picks);
		// 90 frames (1.5 s) outlast the restart interval, so the next play is step 0 again.
		EngineLoop.Frames(90);
		Assert.Equal(0, Pick(incremental, marks));
	}

	[Fact]
	public void EasyAnimateEasesALocalPositionAlongACurve()
	{
		Transform ship = _target.transform;
		ship.parent = new GameObject("Parent").transform;
		ship.parent.position = new Vector3(10, 0, 0);
		EasyAnimate animate = new EasyAnimate();
		bool completed = false;
		// A flat start (tangent 0) and a tangent of 2 at the end make this key pair the curve t².
		// At half time it gives 0.25, which is y = 1 of 4.
		AnimationCurve easeIn = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 2, 2));
		animate.TranslateLocalTo(ship, new Vector3(0, 4, 0), 1f, EasyAnimateInterpolators.CurveInterpolator(easeIn), () => completed = true);

		// EasyAnimate is a plain object built with new, so the test calls its Update itself after
		// moving time.
		EngineLoop.Frames(30);
		animate.Update();
		Assert.Equal(1f, ship.localPosition.y, 3);
		// World x stays at the parent's 10, showing that only the local y moved.
		Assert.Equal(10f, ship.position.x, 3);
		EngineLoop.Frames(30);
		animate.Update();
		Assert.Equal(new Vector3(0, 4, 0), ship.localPosition);
		Assert.True(completed);
	}
}
