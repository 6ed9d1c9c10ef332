/*
 * EasyAnimate tweens run on a fresh Target transform; xUnit builds a new instance per test, so
 * _animate, _target and _completed start anew each time. Run advances the engine and then calls
 * Update once, so that single Update sees all the elapsed time. _completed counts onCompleted
 * calls in steps of 1, 10 and 100 to tell which callback fired.
 */
using UnityEngine;
using Xunit;

public class EasyAnimateTests : WorldTest
{
	Transform _target;
	EasyAnimate _animate = new EasyAnimate();
	int _completed;

	public EasyAnimateTests()
	{
		_target = new GameObject("Target").transform;
	}

	// Engine frames, then one EasyAnimate update, as a component's Update does.
	void Run(int pFrames)
	{
		EngineLoop.Frames(pFrames);
		_animate.Update();
	}

	[Fact]
	public void RunsFromStartToEndOverItsDurationAndCompletesOnce()
	{
		_animate.TranslateTo(_target, new Vector3(4, 0, 0), 0.5f, null, () => _completed++);
		Run(15);
		// At 60 frames a second, 15 frames are 0.25 s, half of 0.5 s, so x is at 2 of 4.
		Assert.Equal(2f, _target.position.x, 2);
		Assert.True(_animate.IsAnimating());
		Run(15);
		// At 0.75 s the tween is past its end, so it stops on the end value and completes once.
		Run(15);
		Assert.Equal(new Vector3(4, 0, 0), _target.position);
		Assert.Equal(1, _completed);
		Assert.False(_animate.IsAnimating());
	}

	[Fact]
	public void SetReplacesTheTweenRunningOnItsChannelWhileAScaleRunsOnItsOwn()
	{
		_animate.TranslateTo(_target, new Vector3(4, 0, 0), 0.5f, null, () => _completed++);
		Run(15);
		// A second translate on the same target takes over the channel, so the first one's +1
		// never fires and only the scale's +10 counts.
		_animate.TranslateTo(_target, new Vector3(0, 8, 0), 0.5f);
		_animate.ScaleLocalTo(_target, new Vector3(2, 2, 2), 0.5f, null, () => _completed += 10);
		Run(60);
		Assert.Equal(new Vector3(0, 8, 0), _target.position);
		Assert.Equal(new Vector3(2, 2, 2), _target.localScale);
		Assert.Equal(10, _completed);
	}

	[Fact]
	public void ClearDropsWithoutCompletingWhileCompleteEndsNowAndFiresOnCompleted()
	{
		_animate.Timeout(0.1f, () => _completed += 100);
		_animate.Clear();
		Run(30);
		Assert.Equal(0, _completed);

		_animate.TranslateTo(_target, new Vector3(4, 0, 0), 0.5f, null, () => _completed++);
		_animate.Timeout(10, () => _completed += 10);
		_animate.Complete("Target_translate");
		Assert.Equal(new Vector3(4, 0, 0), _target.position);
		Assert.Equal(1, _completed);
		// The 10-second timeout ends now, giving 1 + 10 = 11.
		_animate.CompleteAll();
		Assert.Equal(11, _completed);
		Assert.False(_animate.IsAnimating());
	}

	[Fact]
	public void PausedTimeDoesNotCount()
	{
		_animate.TranslateTo(_target, new Vector3(4, 0, 0), 0.5f);
		Run(15);
		_animate.PauseAll();
		Run(60);
		_animate.UnpauseAll();
		_animate.Update();
		// The 60 paused frames add nothing, so x is still 2, as at 0.25 s.
		Assert.Equal(2f, _target.position.x, 2);
		Run(15);
		Assert.Equal(4f, _target.position.x);
	}

	[Fact]
	public void RunsOnTheGivenClockInsteadOfFrameTime()
	{
		float clock = 0, value = 0;
		var animate = new EasyAnimate(() => clock);
		// StartTime comes from the given clock, here 0, and the 120 frames below do not move that
		// clock.
		animate.Set("speed", new EasyAnimate.State<float> { startValue = 1, endValue = 0, StartTime = animate.Now(), duration = 0.8f, interpolator = Mathf.Lerp, setter = p => value = p });
		EngineLoop.Frames(120);
		animate.Update();
		Assert.Equal(1f, value);
		clock = 0.8f;
		animate.Update();
		Assert.Equal(0f, value);
		Assert.False(animate.IsAnimating());
	}

	[Fact]
	public void EaseOutExpoHitsItsEndsAndLinearRunsAheadPastOne()
	{
		Assert.Equal(2f, Easing.EaseOutExpo(2, 6, 0));
		Assert.Equal(6f, Easing.EaseOutExpo(2, 6, 1));
		// At t 0.3 EaseOutExpo is already past 5 of the 2 to 6 span, while Linear at t 2 runs on
		// to 2.
		Assert.True(Easing.EaseOutExpo(2, 6, 0.3f) > 5);
		Assert.Equal(new Vector3(2, 0, 0), Easing.Linear(Vector3.zero, new Vector3(1, 0, 0), 2));
	}
}
