/*
 * Each test builds objects directly, runs frames with EngineLoop and checks the strings that
 * GUI.Drawn and Gizmos.Drawn record for each draw. Field changes go through Set, and a frame runs
 * before the next draw is checked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The debug tools placed in a scene: the frame rate label, the normals and bounds gizmos (the scene view's
/// OnDrawGizmos is sent by the test) and the camera angle buttons.
/// </summary>
public class DebugToolsTests : WorldTest
{
	[Fact]
	public void FpsDisplayDrawsItsRateOnlyWhileShowIsSet()
	{
		FpsDisplay display = new GameObject("Fps").AddComponent<FpsDisplay>();
		EngineLoop.Frames(60);
		Assert.Equal(new[] { "Label \"60.0 FPS\" at 10 10 100 20" }, GUI.Drawn);

		Set(display, "show", false);
		EngineLoop.Frame();
		Assert.Empty(GUI.Drawn);
	}

	[Fact]
	public void NormalDebugDrawsEachVertexNormalAndTheBoundsWhileEachFlagIsSet()
	{
		GameObject go = new GameObject("Quad");
		go.transform.position = new Vector3(0, 0, 5);
		go.AddComponent<MeshFilter>().sharedMesh = new Mesh {
			vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0) },
			normals = Enumerable.Repeat(new Vector3(0, 0, -1), 4).ToArray(),
			bounds = new Bounds(new Vector3(0.5f, 0.5f, 0), new Vector3(1, 1, 0)) };
		NormalDebug debug = go.AddComponent<NormalDebug>();

		go.SendMessage("OnDrawGizmos");
		Assert.Equal(4, Gizmos.Drawn.Count(p => p.StartsWith("Line")));
		// Vertex (1,1,0) sits at z 5 after the object's move, and its normal (0,0,-1) is drawn 0.1
		// long, ending at z 4.9.
		Assert.Contains("Line (1.0, 1.0, 5.0) to (1.0, 1.0, 4.9)", Gizmos.Drawn);
		// The bounds centre (0.5,0.5,0) is moved by the same z 5, while the size is kept.
		Assert.Contains("WireCube (0.5, 0.5, 5.0) size (1.0, 1.0, 0.0)", Gizmos.Drawn);

		Set(debug, "showNormals", false);
		EngineLoop.Frame();
		go.SendMessage("OnDrawGizmos");
		// Only the cube is listed, so Gizmos.Drawn was emptied between the two sends.
		Assert.Equal(new[] { "WireCube (0.5, 0.5, 5.0) size (1.0, 1.0, 0.0)" }, Gizmos.Drawn);

		Set(debug, "showNormals", true);
		Set(debug, "showMeshBounds", false);
		EngineLoop.Frame();
		go.SendMessage("OnDrawGizmos");
		Assert.Equal(4, Gizmos.Drawn.Count);
		Assert.All(Gizmos.Drawn, p => Assert.StartsWith("Line", p));
	}

	[Fact]
	public void AClickOnACameraAngleButtonPutsTheCameraAtThatAngle()
	{
		GameObject camera = new GameObject("Camera");
		// The camera stays inactive while its angles and target are set, so the component starts
		// with them once it is switched on.
		camera.active = false;
		DebugCameraAngle angles = camera.AddComponent<DebugCameraAngle>();
		Set(angles, "angles", new[] { new Vector3(0, 10, -10), new Vector3(20, 5, 0) });
		Set(angles, "lookAt", new GameObject("Ship").transform);
		camera.active = true;
		EngineLoop.Frame();
		// Activation alone puts the camera at the first angle.
		Assert.Equal(new Vector3(0, 10, -10), camera.transform.position);

		// A click at 100,30 lands on the button for the second angle, as the position checked next
		// shows.
		Input.Click(100, 30);
		EngineLoop.Frame();

		Assert.Equal(new Vector3(20, 5, 0), camera.transform.position);
	}
}
