/*
 * Loads the game config singleton and the English locale and checks what they hold: ships and
 * levels in the order of the user's item lists, localized titles, tutorial messages, weighted
 * spawn picks and fake sessions. Each test loads through GameConfig.Instance after the cached
 * static has been cleared by reflection. The loaded asset is shared by the whole process, so a
 * test that changes its fields puts them back.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

// The game configuration (src/Resources/_GAME_CONFIG_.asset) and the English locale (Locale/locale_en.json).
public class GameConfigTests : WorldTest
{
	/// <summary>
	/// xUnit builds a new instance of the class for every test, so this clearing runs before each
	/// one.
	/// </summary>
	public GameConfigTests()
	{
		// GameConfig keeps its first load in a static; each test loads it anew.
		typeof(GameConfig).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	[Fact]
	public void InstanceLoadsResetsLoadsTutorialAndValidates()
	{
		// Console output is captured because the config validation writes there during the load;
		// the finally puts the runner's writers back even when the load throws.
		TextWriter stdout = Console.Out, stderr = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetOut(log); Console.SetError(log);
		GameConfig config;
		try { config = GameConfig.Instance; }
		finally { Console.SetOut(stdout); Console.SetError(stderr); }

		Assert.Contains("Starting Game Config Validation", log.ToString());
		Assert.DoesNotContain("Assertion failed", log.ToString());
		// Levels match only the first four world items, while ships match the whole ship list.
		Assert.Equal(User.shipItems, config.ships.Select(p => p.backendId));
		Assert.Equal(LevelInfo.scenes, config.levels.Select(p => p.scene));
		Assert.Equal(User.worldItems.Take(4), config.levels.Select(p => p.backendId));
		// "(L)" is the prefix the Globalizer puts on a key it cannot find, as the locale test
		// shows, so no title may fall back to it.
		Assert.All(config.ships, p => Assert.DoesNotContain("(L)", p.title));
		Assert.All(config.levels, p => Assert.DoesNotContain("(L)", p.level + p.title));
		Assert.Equal(5, config.tutorialMessages.Length);
		Assert.Equal("Drag to steer your ship.", config.tutorialMessages[0].message);
		Assert.Equal(3f, config.tutorialMessages[0].duration);

		// Resources.Load hands back the same asset, as Unity does; the flags that the menus set on it are cleared.
		config.ships[1].unlocked = true;
		config.levels[1].unlocked = true;
		config.levels[1].record = 42;
		// The second load runs on the object already held, so the reset values below are read
		// straight from config.
		typeof(GameConfig).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Assert.Same(config, GameConfig.Instance);
		Assert.False(config.ships[1].unlocked);
		Assert.False(config.levels[1].unlocked);
		Assert.Equal(0, config.levels[1].record);
	}

	[Fact]
	public void GetSpawnItemPicksEachItemByItsWeight()
	{
		InventoryItem[] items = GameConfig.Instance.items;
		// The weights sum to 10, so item i should come up weights[i] / 10 of the time, e.g. the
		// fourth item 4 / 10 = 0.4, within 0.02 over 20000 draws; five weights mean the test
		// relies on the config holding five items.
		float[] weights = { 1, 2, 3, 4, 0 };
		float[] saved = items.Select(p => p.spawnChance).ToArray();
		int[] counts = new int[items.Length];
		try
		{
			for (int i = 0; i < items.Length; i++) items[i].spawnChance = weights[i];
			// Array.IndexOf maps the pick back to its slot, which needs GetSpawnItem to return the
			// very objects held in items.
			for (int n = 0; n < 20000; n++) counts[Array.IndexOf(items, GameConfig.Instance.GetSpawnItem())]++;
		}
		finally { for (int i = 0; i < items.Length; i++) items[i].spawnChance = saved[i]; }
		for (int i = 0; i < items.Length; i++) Assert.InRange(counts[i] / 20000f, weights[i] / 10f - 0.02f, weights[i] / 10f + 0.02f);
		Assert.Equal(0, counts[4]);
	}

	[Fact]
	public void GlobalizerGivesPhraseOrMarksUnknownKey()
	{
		Assert.Equal("Lap 2 done!", string.Format(Globalizer.GetLocalizedPhrase(GameConfig.TRACK_COMPLETE_MESSAGE), 2));
		Assert.Equal("Magnet", GameConfig.Instance.items.First(p => p.itmType == InventoryItem.Type.MAGNET).title);
		Assert.False(Globalizer.HasLocalizedPhrase("No-Such-Key"));
		Assert.Equal("(L): No-Such-Key", Globalizer.GetLocalizedPhrase("No-Such-Key"));
	}

	[Fact]
	public void FakeSessionPicksShipAndLevelFromConfig()
	{
		PlayerInfo player = new PlayerInfo();
		player.CreateFakeSession(LevelInfo.WAKE_ME_UP);
		Assert.Contains(player.currentSession.ship, GameConfig.Instance.ships);
		Assert.Contains(player.currentSession.level, GameConfig.Instance.levels);
		Assert.Equal(player.currentSession.ship.slotCount, player.currentSession.inventory.Length);
	}
}
