/*
 * Tests two parts of Hello: time-scale channels, whose values multiply into Time.timeScale while
 * UniformTime follows real time, and pooled collection queries written out into lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Hello;
using Hello.Collections;
using UnityEngine;
using Xunit;

public class TimeCollectionsTests : WorldTest
{
	[Fact]
	public void TimeScaleChannelsMultiplyIntoTimeScaleWhileUniformTimeKeepsRealTime()
	{
		TimeScaleChannels.Reset();
		TimeScaleChannels.SetTimeScale(GameConfig.TIME_CHANNEL_POWERUPS, 0.5f);
		var level = new GameObject("Level").AddComponent<Level>();
		EngineLoop.Frame();
		// The level fades its event channel over 0.8 s of uniform time, however slow the game's time runs.
		level.SetTimescale(0.4f);
		float start = UniformTime.Time(), gameStart = Time.time;
		// Real time must pass, so the loop sleeps; 0.9 s covers the level's 0.8 s fade.
		while (UniformTime.Time() - start < 0.9f) {
			Thread.Sleep(20);
			EngineLoop.Frame();
		}
		Assert.Equal(0.4f, TimeScaleChannels.GetTimeScale("EventTime"), 5);
		// 0.5 from power-ups × 0.4 from the event channel = 0.2.
		Assert.Equal(0.2f, Time.timeScale, 5);
		Assert.True(Time.time - gameStart < 0.6f);
		float before = Time.time;
		EngineLoop.Frame();
		// One frame is 1/60 s, scaled by 0.2.
		Assert.Equal(0.2f / 60f, Time.time - before, 5);
		TimeScaleChannels.SetTimeScale(GameConfig.TIME_CHANNEL_POWERUPS, 1f);
		Assert.Equal(0.4f, Time.timeScale, 5);
		TimeScaleChannels.Reset();
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AHeldQueryKeepsItsItemsWhileOtherQueriesReuseThePool()
	{
		var numbers = new List<int> { 1, 2, 3, 4, 5, 6 };
		// This query is written out only at the end, after six other queries have drawn on the
		// pool.
		HelloQueryItem<int> odd = numbers.Q().FindAll(p => p % 2 == 1);
		var texts = new List<string>();
		var picked = new List<int>();
		for (int i = 0; i < 3; i++) {
			// Write replaces the list's contents: after three passes, texts holds one set of three
			// items and picked holds six numbers.
			numbers.Q().FindAll(p => p > 3).ConvertAll(p => p.ToString()).Write(texts);
			numbers.Q().GetRandom(6).Write(picked);
		}
		Assert.Equal(new[] { "4", "5", "6" }, texts);
		// Picked without repeats.
		Assert.Equal(numbers, picked.OrderBy(p => p));
		var result = new List<int>();
		odd.Write(result);
		Assert.Equal(new[] { 1, 3, 5 }, result);
	}
}
