// Stand-in for the Unity engine (UnityEngine): the frame loop that Unity runs (EngineLoop, the stand-in's own API for
// the host and the tests), messages sent by name, coroutines and what they wait on (Coroutine, WaitForSeconds,
// WaitForEndOfFrame, AsyncOperation, WWW doing a real HTTP GET), and Time (1/60 s a frame times timeScale).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> _pendingDestroy = new List<Object>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int _phase;

		// Destroys every object and puts time, input, screen, GUI record, Resources registrations and the level back.
		public static void Reset()
		{
			foreach (GameObject g in GameObject._all.ToArray()) if (g._transform._parent == null) g.DestroyNow();
			GameObject._all.Clear();
			_behaviours.Clear();
			_pendingDestroy.Clear();
			_coroutines.Clear();
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			Screen.width = 1280;
			Screen.height = 720;
			Resources.Reset();
			Application.Reset();
			RenderSettings.Reset();
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		// Time, Start, FixedUpdate, Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, Destroys, level loads.
		public static void Frame()
		{
			Input.BeginFrame();
			Time.Advance();
			_phase = Time.frameCount * 2;
			foreach (MonoBehaviour mb in Running(false)) {
				mb._started = true;
				if (SendTo(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine, null);
			}
			Send("FixedUpdate");
			Send("Update");
			RunCoroutines(false);
			Send("LateUpdate");
			GUI.BeginFrame();
			Send("OnGUI");
			_phase++;
			RunCoroutines(true);
			Object[] doomed = _pendingDestroy.ToArray();
			_pendingDestroy.Clear();
			foreach (Object o in doomed) o.DestroyNow();
			Application.FinishLoads();
		}

		static IEnumerable<MonoBehaviour> Running(bool started)
		{
			_behaviours.RemoveAll(mb => mb._destroyed);
			return _behaviours.ToArray().Where(mb => !mb._destroyed && mb._started == started && mb._awoken && !mb.gameObject._asset && mb.enabled && mb.gameObject.activeInHierarchy);
		}

		static void Send(string message) { foreach (MonoBehaviour mb in Running(true)) SendTo(mb, message); }

		// The device sends the app to the background (true) or brings it back (false): OnApplicationPause to every script.
		public static void Pause(bool paused) { foreach (MonoBehaviour mb in Running(true)) SendTo(mb, "OnApplicationPause", paused); }

		internal static void Activate(MonoBehaviour mb)
		{
			if (!mb._awoken) { mb._awoken = true; SendTo(mb, "Awake"); }
			if (mb.enabled && !mb._destroyed && mb.gameObject.activeInHierarchy) SendTo(mb, "OnEnable");
		}

		// Calls the named method (public or not, inherited too) when the target has it; an exception is logged.
		internal static object SendTo(object target, string message, params object[] args)
		{
			Type type = target.GetType();
			if (!_methods.TryGetValue((type, message, args.Length), out MethodInfo m)) {
				for (Type t = type; m == null && t != null && !(t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine"); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
				_methods[(type, message, args.Length)] = m;
			}
			if (m == null) return null;
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return null;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { _owner = owner, _routine = routine, _method = method };
			_coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c._phase = _phase;
			bool more;
			try { more = c._routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { Finish(c); return; }
			object wait = c._routine.Current;
			if (wait is IEnumerator nested) wait = StartCoroutine(c._owner, nested, null);
			if (wait is WaitForSeconds s) c._until = Time._time + s._seconds - 1e-6;
			c._wait = wait;
		}

		// A finished coroutine resumes at once the ones waiting on it.
		static void Finish(Coroutine c)
		{
			c._done = true;
			_coroutines.Remove(c);
			foreach (Coroutine w in _coroutines.ToArray()) if (w._wait == c && !w._done) Step(w);
		}

		// Stopped coroutines end; those waiting on them go on from the next frame.
		internal static void StopCoroutines(MonoBehaviour owner, string method)
		{
			foreach (Coroutine c in _coroutines.ToArray())
				if (c._owner == (object)owner && (method == null || c._method == method)) {
					c._done = true;
					_coroutines.Remove(c);
					foreach (Coroutine w in _coroutines) if (w._wait == c) w._wait = null;
				}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in _coroutines.ToArray()) {
				if (c._done || c._phase == _phase) continue;
				object w = c._wait;
				bool ready = w is WaitForEndOfFrame ? endOfFrame
					: endOfFrame ? false
					: w is Coroutine k ? k._done
					: w is WaitForSeconds ? Time._time >= c._until
					: w is WWW www ? www.isDone
					: w is AsyncOperation op ? op.isDone
					: true;
				if (ready) Step(c);
			}
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal string _method;
		internal object _wait;
		internal double _until;
		internal bool _done;
		internal int _phase;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	// A real HTTP GET; done from the frame after it was made (the frame waits for the answer, so runs repeat).
	public sealed class WWW
	{
		static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task<HttpResponseMessage> _task;
		readonly int _frame = Time.frameCount;
		bool _finished;
		string _text = "", _error;

		public WWW(string url)
		{
			try { _task = _http.GetAsync(url); }
			catch (Exception e) { _task = Task.FromException<HttpResponseMessage>(e); }
		}

		public bool isDone
		{
			get
			{
				if (!_finished && Time.frameCount > _frame) {
					try {
						HttpResponseMessage r = _task.GetAwaiter().GetResult();
						_text = r.Content.ReadAsStringAsync().GetAwaiter().GetResult();
						if (!r.IsSuccessStatusCode) _error = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
					catch (Exception e) { _error = e.Message; }
					_finished = true;
				}
				return _finished;
			}
		}

		public string text { get { return isDone ? _text : ""; } }
		public string error { get { return isDone ? _error : null; } }
	}

	public sealed class Time
	{
		internal static double _time, _real;

		public static float time { get { return (float)_time; } }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return (float)_real; } }
		public static float timeScale { get; set; } = 1f;
		internal static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			double dt = timeScale / 60.0;
			deltaTime = (float)dt;
			_time += dt;
			_real += 1.0 / 60.0;
		}

		internal static void Reset() { _time = _real = 0; deltaTime = 0f; timeScale = 1f; frameCount = 0; }
	}
}
