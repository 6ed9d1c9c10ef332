/*
 * Each test sets objects up as a scene holds them, mostly through Inactive: fields are assigned
 * while inactive, the objects are switched on together, and frames run before the results are
 * read. Quad gives the unit mesh that the builders work on. Filter adds a renderer with a blank
 * material and a filter holding a mesh, which may be null. Resources.Register, the FxMixer beat
 * events, ResourcePool, the current culture and Console.Out outlive a test, so the tests that
 * change them clear or restore them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Effects, audio, analytics and the resource pool on objects built as a scene holds them (inspector fields set
/// while the object is inactive); art is a blank placeholder.
/// </summary>
public class EffectsAudioTests : WorldTest
{
	// Two triangles over the unit square, y up.
	static Mesh Quad()
	{
		// The winding 0,2,1 then 2,3,1 is what the split meshes and merged indices below are
		// traced against.
		return new Mesh {
			vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0) },
			normals = Enumerable.Repeat(new Vector3(0, 0, -1), 4).ToArray(), uv = new Vector2[4],
			colors = Enumerable.Repeat(Color.white, 4).ToArray(), triangles = new[] { 0, 2, 1, 2, 3, 1 }
		};
	}

	/// <summary>
	/// The parent is set before the object goes inactive, and the caller then adds components and
	/// fields before switching it on.
	/// </summary>
	static GameObject Inactive(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.active = false;
		return go;
	}

	static MeshFilter Filter(GameObject go, Mesh mesh, Transform parent = null)
	{
		go.transform.parent = parent;
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(null);
		var mf = go.AddComponent<MeshFilter>();
		mf.sharedMesh = mesh;
		return mf;
	}

	[Fact]
	public void MeshBuildersGiveTheCountsTheirMeshesImply()
	{
		// The combiner's own empty filter and three quads become one mesh; the sources are hidden.
		var combined = Inactive("Combined");
		combined.AddComponent<FxMeshCombiner>();
		for (int i = 0; i < 3; i++) Filter(new GameObject("Part"), Quad(), combined.transform);
		var split = Filter(Inactive("Split"), Quad());
		split.gameObject.AddComponent<FxSplitMesh>();
		var grid = Filter(Inactive("Grid"), Quad());
		grid.gameObject.AddComponent<FxTerrainGrid>();
		// Lines split the mesh as the grid does; the Y gradient then grades every new vertex. A solid object on the
		// same mesh asset grades a copy of its own, and the asset stays as it was.
		Mesh asset = Quad();
		var graded = Filter(Inactive("Graded"), asset);
		var fxMaterial = graded.gameObject.AddComponent<FxMaterial>();
		Set(fxMaterial, "showLines", true);
		Set(fxMaterial, "mode", FxGradingMode.YAxisGradient);
		Set(fxMaterial, "replaceMaterial", false);
		var solid = Filter(Inactive("Solid"), asset);
		Set(solid.gameObject.AddComponent<FxMaterial>(), "replaceMaterial", false);
		combined.active = split.gameObject.active = grid.gameObject.active = graded.gameObject.active = solid.gameObject.active = true;
		EngineLoop.Frame();

		Mesh m = combined.GetComponent<MeshFilter>().sharedMesh;
		// Three quads merge to 3 × 4 = 12 vertices and 3 × 6 = 18 indices, with one uv per vertex.
		Assert.Equal(new[] { 12, 18, 12 }, new[] { m.vertexCount, m.triangles.Length, m.uv.Length });
		Assert.True(combined.active);
		// Passing true counts inactive children too, which is what the hidden parts are.
		Assert.Equal(3, combined.GetComponentsInChildren<MeshFilter>(true).Count(f => !f.gameObject.active));
		// Every triangle gets three vertices of its own.
		m = split.sharedMesh;
		Assert.Equal(new[] { 6, 6, 6 }, new[] { m.vertexCount, m.uv.Length, m.normals.Length });
		// The indices simply count up, since no vertex is shared any more.
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, m.triangles);
		m = grid.sharedMesh;
		Assert.Equal(new[] { 6, 6, 6, 6 }, new[] { m.vertexCount, m.uv1.Length, m.normals.Length, m.colors.Length });
		// The grid splits the quad like the split mesh does and adds one uv1 and one colour per
		// new vertex.
		Assert.Equal(new Vector2(0.5f, 1f), m.uv1[5]);
		m = graded.sharedMesh;
		Assert.Equal(new[] { 6, 6, 6 }, new[] { m.vertexCount, m.uv.Length, m.uv1.Length });
		// From the lowest vertex (u 0) to the highest (u 0.125, one column of the grading texture).
		Assert.Equal(new[] { 0f, 0.125f, 0f, 0.125f, 0.125f, 0f }, m.uv.Select(p => p.x));
		// Without showLines the solid object keeps four vertices, each with the same u.
		Assert.Equal(Enumerable.Repeat(1f / 1024f, 4), solid.sharedMesh.uv.Select(p => p.x));
		// Both objects used this asset, yet it still has four vertices and all-zero uvs.
		Assert.Equal(new[] { 4, 0 }, new[] { asset.vertexCount, asset.uv.Count(p => !p.Equals(Vector2.zero)) });
	}

	[Fact]
	public void TrianglePathMeshHasABorderRingEvery16UnitsWhoseStripsCoverTheirQuadsAndACopyEvery256()
	{
		var level = Inactive("Level");
		level.AddComponent<Level>();
		// Four nodes on a diamond in the x–z plane, each side about 141.4 long.
		LevelNode[] nodes = new[] { new Vector3(0, 0, 0), new Vector3(100, 0, 100), new Vector3(0, 0, 200), new Vector3(-100, 0, 100) }
			.Select(p => { var n = new GameObject("Node"); n.transform.parent = level.transform; n.transform.position = p; return n.AddComponent<LevelNode>(); }).ToArray();
		LevelNode.SetupLinkage(nodes, true);
		new GameObject("Walker").AddComponent<PathWalker>().transform.parent = level.transform;
		Filter(level, null);
		// FxTriangles copies this one upright triangle along the path.
		Set(level.AddComponent<FxTriangles>(), "triangle", new Mesh { vertices = new[] { Vector3.up, new Vector3(-1, -1, 0), new Vector3(1, -1, 0) }, triangles = new[] { 0, 1, 2 } });
		level.active = true;
		EngineLoop.Frames(2);

		float length = LevelNode.GetPath(nodes[0], 4, 1000).Length();
		// One ring per started 16 units and one triangle copy per started 256 units; a length of
		// 300 would give 19 rings and 2 copies.
		int rings = (int)Math.Ceiling(length / 16f), copies = (int)Math.Ceiling(length / 256f);
		Mesh m = level.GetComponent<MeshFilter>().sharedMesh;
		// Six vertices per ring and three per copy, so 19 rings and 2 copies would make 120.
		Assert.Equal(6 * rings + 3 * copies, m.vertexCount);
		// Six triangles join each pair of neighbouring rings and each copy counts two, so 19 rings
		// and 2 copies would give 3 × (108 + 4) = 336 indices.
		Assert.Equal(3 * (6 * (rings - 1) + 2 * copies), m.triangles.Length);
		Assert.Equal(new[] { m.vertexCount, m.vertexCount, m.vertexCount }, new[] { m.uv.Length, m.uv1.Length, m.normals.Length });
		Assert.True(m.triangles.Max() < m.vertexCount);
		// Each strip's two triangles share the diagonal of its quad (not a rail, six indices back), winding alike.
		int[] triangles = m.triangles;
		// True when the triangle walks the edge from → to in its own vertex order.
		Func<int[], int, int, bool> runs = (tri, from, to) => Enumerable.Range(0, 3).Any(i => tri[i] == from && tri[(i + 1) % 3] == to);
		// Steps two triangles at a time, one quad of a strip.
		for (int t = 0; t < 6 * (rings - 1); t += 2) {
			int[] a = triangles.Skip(3 * t).Take(3).ToArray(), b = triangles.Skip(3 * t + 3).Take(3).ToArray();
			int[] shared = a.Intersect(b).ToArray();
			// The two triangles over one quad use four distinct vertices.
			Assert.Equal(4, a.Union(b).Count());
			// Indices six apart are the same corner on neighbouring rings, a rail, so the shared
			// edge must be the diagonal instead.
			Assert.NotEqual(6, Math.Abs(shared[0] - shared[1]));
			// With matching winding, the shared edge runs one way in one triangle and the opposite
			// way in the other.
			Assert.NotEqual(runs(a, shared[0], shared[1]), runs(b, shared[0], shared[1]));
		}
	}

	[Fact]
	public void GpuParticlesDeclareWhatTheirShaderReadsAndSendRotationInRadiansAsTheyInlineIt()
	{
		var go = Inactive("Particles");
		var particles = go.AddComponent<GpuParticles>();
		particles.meshes = new[] { new GpuParticlesMesh { mesh = Quad() } };
		particles.forceInterpolations = new GpuParticlesForceInterpolation[0];
		particles.rotationInterpolations = new[] { new GpuParticlesRotationInterpolation { use = true, rotateTo = new Vector3(90, 0, 0) } };
		go.active = true;
		EngineLoop.Frame();
		// 90 degrees around x arrives as π/2 ≈ 1.5708.
		Assert.Equal(Mathf.PI / 2, go.GetComponent<MeshRenderer>().sharedMaterial.GetVector("_Rotation0").x, 5);

		// Colour to colour declares both ends; colour to vertex (inlined) and vertex to colour their property end.
		var properties = new List<string>();
		var colour = new GpuParticlesColorInterpolation();
		colour.AddProperties(0, properties);
		colour.colorMode = GpuParticlesInterpolationColorMode.FromColorToVertex;
		colour.inlineInShader = true;
		colour.AddProperties(1, properties);
		colour.colorMode = GpuParticlesInterpolationColorMode.FromVertexToColor;
		colour.AddProperties(2, properties);
		// Each name carries the index passed to AddProperties: 0, 1 or 2.
		Assert.Equal(new[] { "VEC3 _Color0BeginEnd", "VEC4 _Color0From", "VEC4 _Color0To", "VEC3 _Color1BeginEnd", "VEC4 _Color1From",
			"VEC3 _Color2BeginEnd", "VEC4 _Color2To" }, properties);
	}

	[Fact]
	public void InlinedInterpolationsWriteShaderNumbersWithAPointUnderACommaCulture()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// German formatting writes 0.25 as 0,25, yet the shader strings must still use a point;
		// the old culture is put back in finally.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try {
			var colour = new GpuParticlesColorInterpolation { inlineInShader = true, beginAt = 0.25f, endAt = 0.75f, colorTo = new Color(0.5f, 1, 1, 1) };
			var scale = new GpuParticlesScaleInterpolation { inlineInShader = true, scaleFrom = 1.5f };
			var force = new GpuParticlesForceInterpolation { inlineInShader = true, force = new Vector3(0.5f, 0, 0) };
			// The duration string 2 matches 1 / (0.75 − 0.25).
			Assert.Equal(new[] { "0.25", "0.75", "2", "VEC4(0.5, 1, 1, 1)", "1.5", "VEC3(0.5, 0, 0) * " },
				new[] { colour.GetBegin(0), colour.GetEnd(0), colour.GetDuration(0), colour.GetTo(0), scale.GetFrom(0), force.GetExpressionPrefix(0) });
			// The 90 degrees are written in radians, 1.5707….
			Assert.StartsWith("VEC3(1.57", new GpuParticlesRotationInterpolation { inlineInShader = true, rotateTo = new Vector3(90, 0, 0) }.GetExpressionPrefix(0));
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void FxMixerFindsNoBeatInASteadySpectrum()
	{
		var mixer = new GameObject("Mixer").AddComponent<FxMixer>();
		mixer.clips = new[] { new AudioClip { length = 60f } };
		mixer.StartAudio();
		mixer.FadeTo(0);
		// A flat spectrum, with every one of the 1024 bins at 0.01 on every frame.
		mixer.GetComponent<AudioSource>().spectrum = Enumerable.Repeat(0.01f, 1024).ToArray();
		int beats = 0;
		Action beat = () => beats++;
		// These events are static, so the handlers are removed in finally even when the frames
		// throw.
		FxMixer.Low += beat; FxMixer.Mid += beat; FxMixer.High += beat;
		try { EngineLoop.Frames(100); }
		finally { FxMixer.Low -= beat; FxMixer.Mid -= beat; FxMixer.High -= beat; }

		Assert.Equal(0, beats);
	}

	[Fact]
	public void MusicEffectRootMergesItsEffectsWithBandWeightsAndBackfaces()
	{
		// Registered so that a Resources lookup by this name finds a material.
		Resources.Register("MusicEffectMaterialNoFog", new Material(null));
		var root = Inactive("Monument");
		root.AddComponent<MusicEffectRoot>();
		root.transform.position = new Vector3(10, 0, 0);
		for (int i = 0; i < 2; i++) {
			var part = new GameObject("Part");
			part.transform.parent = root.transform;
			part.transform.localPosition = new Vector3(0, i, 0);
			var fx = part.AddComponent<MusicEffect>();
			fx.Mesh = Quad();
			fx.RenderBackface = i == 1;
			fx.Low = 0.5f;
		}
		root.active = true;
		EngineLoop.Frame();

		Mesh m = root.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(8, m.vertexCount);
		// The second part's quad comes twice: first as 4..7 in the source winding, then with the
		// first two indices of each triangle swapped for the back face.
		Assert.Equal(new[] { 0, 2, 1, 2, 3, 1, 4, 6, 5, 6, 7, 5, 6, 4, 5, 7, 6, 5 }, m.triangles);
		// Vertex 5 is the second part's (1,0,0) raised by its local y of 1; the root's x of 10 is
		// not added.
		Assert.Equal(new Vector3(1, 1, 0), m.vertices[5]);
		Assert.Equal(new Color(0.5f, 0.25f, 0.25f, 1f), m.colors[7]);
		Assert.Equal(1f - 4f / 1024f, m.uv[7].y);
	}

	[Fact]
	public void ChainLevelsCrossFadeTheMixerAndMoveGradingAndFog()
	{
		foreach (string name in new[] { "MusicEffectMaterial", "MusicEffectMaterialNoFog", "FxPickupColor" }) Resources.Register(name, new Material(null));
		var camera = new GameObject("Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioListener>();
		var mixer = Inactive("Mixer", camera.transform).AddComponent<FxMixer>();
		mixer.clips = Enumerable.Range(0, 9).Select(i => new AudioClip { length = 60f }).ToArray();
		var fx = Inactive("Fx");
		// Three fog colours; the chain below ends on the third, blue.
		fx.AddComponent<FxManager>().fogColors = new[] { Color.red, Color.green, Color.blue };
		new GameObject("Follower") { tag = "ShipParticleTrailFollower" };
		var level = new GameObject("Level").AddComponent<Level>();
		var ship = Inactive("Ship", level.transform);
		ship.AddComponent<ShipControl>().enabled = false;
		foreach (string part in new[] { "ShipFXSpeedBoost", "ShipFXSlowDown", "ShipFXDoubleUp", "ShipDeathExplosion" })
			new GameObject(part).AddComponent<Animation>().transform.parent = ship.transform;
		Filter(new GameObject("Mesh"), null, ship.transform);
		ship.AddComponent<FxShip>();
		mixer.gameObject.active = fx.active = ship.active = true;
		EngineLoop.Frame();
		var stats = new PlayerInfo();
		stats.CreateSession();

		LevelEffects.BeginLevel(level, stats);
		EngineLoop.Frames(300);
		AudioSource[] tracks = mixer.GetComponentsInChildren<AudioSource>();
		// Once the level begins, only the first track plays, at full volume.
		Assert.Equal(new[] { 1f, 0f, 0f }, tracks.Take(3).Select(t => t.volume));
		for (int i = 0; i < 10; i++) {
			// Each of the ten pickups raises the chain by one before the collision is reported.
			stats.currentSession.chain++;
			LevelEffects.CollideWithValidPickup(new GameObject("Pickup").AddComponent<Pickup>(), level, stats);
		}
		EngineLoop.Frames(300);
		// A chain of 10 has moved to the third track, to grading column 2 and to the third fog
		// colour.
		Assert.Equal(new[] { 0f, 0f, 1f }, tracks.Take(3).Select(t => t.volume));
		Assert.Equal(2f, FxMaterialManager.GradingCurrentColumn);
		Assert.Equal(Color.blue, RenderSettings.fogColor);
		LevelEffects.PauseGame(level, stats);
		EngineLoop.Frame();
		// A single frame of pause silences every track.
		Assert.All(tracks, t => Assert.Equal(0f, t.volume));
		LevelEffects.ResumeGame(level, stats);
		EngineLoop.Frames(300);
		// Resuming fades back in to the track that the chain had reached.
		Assert.Equal(1f, tracks[2].volume);
	}

	[Fact]
	public void ResourcePoolReusesItsWarmedInstances()
	{
		// Empties any pool left behind by a previous test.
		ResourcePool.Destroy();
		var prefab = new GameObject("Pickup");
		new GameObject("Glow").transform.parent = prefab.transform;
		Resources.Register("Pickups/Red", prefab);
		ResourcePool.Warmup("Pickups/Red", 2);
		// The second warmup asks for fewer instances than exist, so the pool still holds two.
		ResourcePool.Warmup("Pickups/Red", 1);
		Transform[] pooled = GameObject.Find("ResourcePool").transform.Cast<Transform>().ToArray();
		Assert.Equal(2, pooled.Length);
		Assert.All(pooled, p => Assert.False(p.gameObject.active));

		var chunk = new GameObject("Chunk").transform;
		GameObject a = ResourcePool.Fetch("Pickups/Red", new Vector3(0, 0, 5), Quaternion.identity, chunk);
		GameObject b = ResourcePool.Fetch("Pickups/Red", Vector3.zero, Quaternion.identity);
		// Fetch hands out the pooled instances in order and switches them and their children back
		// on.
		Assert.Equal(pooled.Select(p => p.gameObject), new[] { a, b });
		Assert.True(a.transform.Find("Glow").gameObject.active);
		Assert.Same(chunk, a.transform.parent);
		Assert.Equal(new Vector3(0, 0, 5), a.transform.position);
		// With every instance out, the oldest is taken back.
		Assert.Same(a, ResourcePool.Fetch("Pickups/Red", Vector3.zero, Quaternion.identity));
		// A returned instance goes inactive and is the next one handed out.
		ResourcePool.ReturnManually(b);
		Assert.False(b.active);
		Assert.Same(b, ResourcePool.Fetch("Pickups/Red", Vector3.zero, Quaternion.identity));
	}

	[Fact]
	public void AudioManagerPlaysAndStopsAnEffectAndMuteResumesWhatWasPlaying()
	{
		FxLevelXStart.PlayMode = FxLevelXPlayMode.DefaultSong;
		var go = new GameObject("Audio");
		var manager = go.AddComponent<AudioManager>();
		var engine = new AudioClip { length = 1f };
		manager.masterVolume = 0.8f;
		manager.effects = new[] {
			new AudioEffect { PlayMode = AudioEffectPlayMode.Loop, Clip = engine, Volume = 0.5f },
			new AudioEffect { PlayMode = AudioEffectPlayMode.OneShot, Clip = new AudioClip(), Source = 2 },
			new AudioEffect { PlayMode = AudioEffectPlayMode.OneShot, Clip = new AudioClip() } };
		EngineLoop.Frame();
		AudioSource[] sources = go.GetComponentsInChildren<AudioSource>();
		Assert.Equal(3, sources.Length);

		AudioManager.Play(AudioEffects.EngineRunning);
		AudioSource source = sources[0];
		Assert.Same(engine, source.clip);
		// The master volume of 0.8 times the effect's 0.5 gives 0.4.
		Assert.Equal(0.4f, source.volume, 5);
		// A one-shot on the loop's source leaves the loop going.
		AudioManager.Play(AudioEffects.FlipTunnel);
		EngineLoop.Frames(90);
		Assert.True(source.isPlaying);
		AudioManager.Mute();
		EngineLoop.Frames(30);
		Assert.False(source.isPlaying);
		// The playback time at mute is where unmute must pick up again.
		float at = source.time;
		AudioManager.Unmute();
		Assert.True(source.isPlaying);
		Assert.Equal(at, source.time);
		AudioManager.Stop(AudioEffects.EngineRunning);
		Assert.False(source.isPlaying);
		// A stopped loop stays stopped through a mute and unmute.
		AudioManager.Mute();
		AudioManager.Unmute();
		Assert.False(source.isPlaying);
	}

	[Fact]
	public void TheHighestPriorityListenerHearsAndHandsOnWhenItGoesInactive()
	{
		// Each listener's object gets a prioritizer while inactive and is then switched on; the
		// AudioListener read back is on that same object.
		AudioListener Listener(string name, int priority)
		{
			var go = Inactive(name);
			go.AddComponent<AudioListenerPrioritizer>().priority = priority;
			go.active = true;
			return go.GetComponent<AudioListener>();
		}
		AudioListener menu = Listener("MenuCamera", 1), game = Listener("ShipCamera", 5);
		// Priority 5 beats 1, so the ship camera's listener is the one enabled.
		Assert.True(game.enabled);
		Assert.False(menu.enabled);
		game.gameObject.active = false;
		// When the enabled listener's object goes inactive, the next highest priority takes over.
		Assert.True(menu.enabled);
		game.gameObject.active = true;
		Assert.True(game.enabled);
		Assert.False(menu.enabled);
	}

	[Fact]
	public void GoogleAnalyticsLogsItsPagePathsWhenNoTrackerIsSetUp()
	{
		var output = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is captured here and restored in finally, so later tests write to the
		// real console.
		Console.SetOut(output);
		try {
			GoogleAnalytics.SelectLevel(3);
			GoogleAnalytics.DieLevel(2, 4);
			GoogleAnalytics.UpgradePowerup("Magnet", 2);
		}
		finally { Console.SetOut(console); }
		// Each call writes one page path line, with its arguments as parts of the path.
		Assert.Equal(new[] { "Level/3/Select", "Level/2/Die/Lap/4", "Powerup/Magnet/Upgrade/2" },
			output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
	}
}
