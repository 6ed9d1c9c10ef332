// Stand-in for the Unity engine (UnityEngine): the device and the player around the game. Debug (to the console),
// Application (no scene files: a load sets the name and, unless additive, destroys what DontDestroyOnLoad did not keep),
// Screen, Input (set by the host or a test: PressKey, Click, SetTouches), GUI/GUILayout (record what they draw into
// GUI.Drawn; a Button is true when this frame's click is in its rect), Gizmos (record what they draw into Gizmos.Drawn),
// Handheld, Physics (no colliders are simulated), RenderSettings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public sealed class Application
	{
		static readonly List<(string name, bool additive, AsyncOperation op)> _loads = new List<(string, bool, AsyncOperation)>();

		public static bool isEditor { get { return true; } }
		public static bool isPlaying { get { return true; } }
		public static string loadedLevelName { get; private set; } = "";
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		// Loads take place at the end of the frame.
		public static void LoadLevelAdditive(string name) { Load(name, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Load(levelName, true); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Load(levelName, false); }
		public static void Quit() { }

		static AsyncOperation Load(string name, bool additive)
		{
			Debug.LogWarning("Scene '" + name + "' is an engine scene and isn't here: the load only sets its name");
			AsyncOperation op = new AsyncOperation();
			_loads.Add((name, additive, op));
			return op;
		}

		internal static void FinishLoads()
		{
			var loads = _loads.ToArray();
			_loads.Clear();
			foreach (var l in loads) {
				if (!l.additive) {
					foreach (GameObject g in GameObject._all.ToArray())
						if (g._transform._parent == null && !g._keepOnLoad) g.DestroyNow();
					loadedLevelName = l.name;
				}
				l.op.isDone = true;
			}
		}

		internal static void Reset() { _loads.Clear(); loadedLevelName = ""; }
	}

	public sealed class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	// A key press or click is down (and held) during the next frame and up during the frame after.
	public sealed class Input
	{
		static HashSet<KeyCode> _pending = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
		static Vector2? _pendingClick;
		internal static Vector2? _click;
		static bool _mouseUp;
		static Touch[] _pendingTouches, _touches = new Touch[0];

		public static void PressKey(KeyCode key) { _pending.Add(key); }
		public static void Click(float x, float y) { _pendingClick = new Vector2(x, y); }
		public static void SetTouches(params Touch[] touches) { _pendingTouches = touches; }

		internal static void BeginFrame()
		{
			_up = _down;
			_down = _pending;
			_pending = new HashSet<KeyCode>();
			_mouseUp = _click.HasValue;
			_click = _pendingClick;
			_pendingClick = null;
			if (_click.HasValue) mousePosition = new Vector3(_click.Value.x, Screen.height - _click.Value.y, 0f);
			if (_pendingTouches != null) { _touches = _pendingTouches; _pendingTouches = null; }
		}

		internal static void Reset()
		{
			_pending.Clear(); _down.Clear(); _up.Clear();
			_pendingClick = _click = null;
			_mouseUp = false;
			_pendingTouches = null;
			_touches = new Touch[0];
			mousePosition = Vector3.zero;
		}

		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _click.HasValue; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && _mouseUp; }
	}

	public class GUI
	{
		// What GUI and GUILayout drew during the last frame, a line each: Button "Connect" at x y w h.
		public static List<string> Drawn { get; private set; } = new List<string>();

		internal static void BeginFrame() { Drawn = new List<string>(); GUILayout._y = 0f; Gizmos.BeginFrame(); }
		internal static void Reset() { BeginFrame(); }
		internal static bool Hit(Rect r) { return Input._click.HasValue && r.Contains(Input._click.Value); }

		static void Draw(string kind, Rect r, string text) { Drawn.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} \"{1}\" at {2:0} {3:0} {4:0} {5:0}", kind, text, r.x, r.y, r.width, r.height)); }
		public static bool Button(Rect position, string text) { Draw("Button", position, text); return Hit(position); }
		public static string TextField(Rect position, string text) { Draw("TextField", position, text); return text; }
		public static void Label(Rect position, string text) { Draw("Label", position, text); }
	}

	// Controls are stacked from the top left, 200 x 24 each.
	public class GUILayout
	{
		internal static float _y;

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			Rect r = new Rect(0f, _y, 200f, 24f);
			_y += 24f;
			return GUI.Button(r, text);
		}
	}

	public sealed class GUILayoutOption { }

	// There is no scene view: a run sends OnDrawGizmos itself and reads what was drawn, a line each:
	// Line (x, y, z) to (x, y, z), WireCube (x, y, z) size (x, y, z). Cleared with GUI.Drawn each frame.
	public sealed class Gizmos
	{
		public static List<string> Drawn { get; private set; } = new List<string>();

		internal static void BeginFrame() { Drawn = new List<string>(); }
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { Drawn.Add("Line " + from + " to " + to); }
		public static void DrawWireCube(Vector3 center, Vector3 size) { Drawn.Add("WireCube " + center + " size " + size); }
	}

	public sealed class Handheld
	{
		public static void Vibrate() { }
	}

	public struct RaycastHit
	{
		public Transform transform { get; set; }
	}

	public sealed class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray, float distance) { return new RaycastHit[0]; }
	}

	public sealed class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
		public static FogMode fogMode { get; set; }
		public static Color ambientLight { get; set; }
		public static Material skybox { get; set; }

		static RenderSettings() { Reset(); }

		internal static void Reset()
		{
			fog = false;
			fogColor = new Color(0.5f, 0.5f, 0.5f);
			fogDensity = 0.01f;
			fogStartDistance = 0f;
			fogEndDistance = 300f;
			fogMode = FogMode.ExponentialSquared;
			ambientLight = new Color(0.2f, 0.2f, 0.2f);
			skybox = null;
		}
	}
}
