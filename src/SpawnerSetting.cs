/*
 * Holds designer-set spawn variations, each valid for a level range and made of weighted bursts,
 * and chooses one for a level. A chosen Variation is enabled with a chunk handler, and Spawn is
 * then called repeatedly. Each call spawns one object from the current burst and returns how long
 * to wait: the short interval inside a burst and the long one after it. Selection and the level
 * predicates use static state shared by all instances.
 */
using UnityEngine;
using System;
using Hello.Collections;

public class SpawnerSetting : ScriptableObject
{
	enum SpawnMode
	{
		OBSTACLE,
		PICKUP,
		NONE
	}

	[Serializable]
	public class Burst
	{
		public PathObject.Side[] sides;
		/// <summary>
		/// typePool is what gets drawn from; a drawn type that also appears in winTypes is flagged
		/// to the chunk handler.
		/// </summary>
		public PathObject.PoType[] winTypes,typePool;

		public int count;
		public float smallInterval;
		public float chance;

		/// <summary>
		/// Counts down the spawns left in the current run of this burst; Begin refills it from
		/// count.
		/// </summary>
		internal int counter;

		public void Begin() {
			this.counter = this.count;
		}

		public void Validate() {
			D.Assert(this.sides.Length > 0, "burst has no sides");
			D.Assert(this.count > 0, "burst has zero count");
			D.Assert(smallInterval > 0.1f, "burst interval is too small");
		}
	}

	[Serializable]
	public class Variation
	{
		public int minLevel, maxLevel;
		public Burst[] bursts;

		public float bigInterval;

		private Burst currentBurst;
		private ChunkHandler chunkHandler;

		public void Enable(ChunkHandler pChunkHandler) {
			this.chunkHandler = pChunkHandler;
			// Hands the long interval to the handler as soon as the variation is enabled.
			pChunkHandler.ResetInterval(this.bigInterval);
		}

		public float Spawn() {
			if (this.currentBurst == null) {
				this.currentBurst = this.GetBurst();
			}

			this.DoBurstSpawn(this.currentBurst);

			// After the burst's last spawn, the burst is dropped so the next call draws a new one,
			// and the long interval is returned; count 3 gives small, small, big.
			if (this.currentBurst.counter <= 0) {
				this.currentBurst = null;
				return this.bigInterval;
			} else {
				return this.currentBurst.smallInterval;
			}
		}

		private void DoBurstSpawn(Burst pBurst) {
			// With an empty type pool nothing spawns, but the counter still falls, so the burst
			// still ends.
			if (pBurst.typePool.Length > 0) {
				var type = pBurst.typePool.GetRandom();
				chunkHandler.SpawnObject(type, pBurst.sides.GetRandom(), Array.IndexOf(pBurst.winTypes, type) != -1);
			}
			pBurst.counter--;
		}

		private Burst GetBurst() {
			float chanceTotal = 0;

			for (int i = 0; i < this.bursts.Length; i++)
			{
				chanceTotal += bursts[i].chance;
			}

			// Picks by weight, counting chanceTotal down through the list. With chances 1 and 3
			// the total is 4: the first burst wins for rand from 3 up, and the second for anything
			// below 3.
			float rand = UnityEngine.Random.Range(0.0f, chanceTotal);

			for (int i = 0; i < this.bursts.Length; i++)
			{
				chanceTotal -= this.bursts[i].chance;
				if (rand >= chanceTotal) {
					bursts[i].Begin();
					return bursts[i];
				}
			}

			// This fallback returns the first burst without calling Begin.
			D.LogWarning("GetBurst malfunction");
			return bursts[0];
		}

		public void Validate() {
			this.bursts.ForEach(p => p.Validate());
			D.Assert(bigInterval > 0, "variation interval is too small");
		}

		public override string ToString ()
		{
			return string.Format("[Spawn Variation minlap:{0} maxlap:{1}]", minLevel, maxLevel);
		}
	}

	public Variation[] variations = new Variation[0];	

	public void OnEnable() {
		this.Validate();
	}

	private static HelloList<Variation> _selection = new HelloList<Variation>();

	/// <summary>
	/// Both predicates read one static level, set just before use by LevelWithinRange or
	/// MaxLevelEquals, so a single predicate instance serves any level.
	/// </summary>
	private static Predicate<Variation> _maxLevelEqualsPerdicate = p => p.maxLevel == ___predicateLevel;
	private static Predicate<Variation> _levelWithinRangePredicate = p => p.minLevel <= ___predicateLevel && p.maxLevel >= ___predicateLevel;
	private static int ___predicateLevel = 0;

	private static Predicate<Variation> LevelWithinRange(int pLevel) {
		___predicateLevel = pLevel;
		return _levelWithinRangePredicate;
	}

	private static Predicate<Variation> MaxLevelEquals(int pLevel) {
		___predicateLevel = pLevel;
		return _maxLevelEqualsPerdicate;
	}

	public Variation Select(int pLevel) {
		_selection.Clear();

		// Level -1 only takes variations whose range includes -1, and returns null instead of
		// falling back.
		if (pLevel == -1) {
			variations.Q().FindAll(LevelWithinRange(-1)).Write(_selection);

			if (_selection.Count <= 0) {
				Debug.Log("SELECT " + name + " LEVEL " + pLevel + " RESULT NULL");
				return null;
			}

			Variation tvar = _selection.Q().GetRandom();

			Debug.Log("SELECT " + name + " LEVEL " + pLevel + " RESULT TUTORIAL " + tvar);
			return tvar;
		}

		variations.Q().FindAll(LevelWithinRange(pLevel)).Write(_selection);

		// When no range covers the level, the variations with the highest maxLevel are used
		// instead; level 12 with ranges ending at most at 10 picks among those ending at 10.
		if (_selection.Count == 0) {
			int max = 0;

			for (int i = 0; i < this.variations.Length; i++)
			{
				Variation item = this.variations[i];

				if (item.maxLevel > max) {
					max = item.maxLevel;
				}
			}

			variations.Q().FindAll(MaxLevelEquals(max)).Write(_selection);
		}

		if (_selection.Count > 0) {
			var var = _selection.Q().GetRandom();
			Debug.Log("SELECT " + name + " LEVEL " + pLevel + " RESULT " + var);
			return var;
		} else {
			Debug.Log("SELECT " + name + " LEVEL " + pLevel + " RESULT NULL2");
		}

		return null;
	}

	public void Validate() {
		// Checks run only in debug builds, are called from OnEnable, and let an empty variations
		// array pass.
		this.variations.ForEach(p => {
			if (Debug.isDebugBuild) {
				D.Assert(p.bursts.Length > 0, "no bursts in " + name);
				p.Validate();
			}
		});
	}

	public override string ToString ()
	{
		return name;
	}

	public static float Random() {
		// Returns Unity's random value, from 0 to 1 inclusive.
		return UnityEngine.Random.value;
	}
}
