// Stand-in for the Unity engine (UnityEngine): the player loop that the host drives - messages,
// frames, coroutines, end-of-frame destroys and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> m_objects = new List<GameObject>();
		internal static bool m_loading;
		private static Dictionary<string, Action> m_scenes = new Dictionary<string, Action>();
		private static List<Object> m_destroys = new List<Object>();
		private static List<Routine> m_routines = new List<Routine>();
		private static Dictionary<(Type, string), MethodInfo> m_methods = new Dictionary<(Type, string), MethodInfo>();
		private static int m_frame;
		internal static string m_nextLevel;

		public static float fps = 60f;

		// the scene's objects and those kept through loads, in the order they were made
		public static IEnumerable<GameObject> objects
		{
			get { return m_objects.ToArray(); }
		}

		private class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public int frame;
			public double until;
		}

		public static void registerScene(string a_name, Action a_build)
		{
			m_scenes[a_name] = a_build;
		}

		// makes a prefab: an object kept outside the scene
		public static GameObject asset(GameObject a_go)
		{
			m_objects.Remove(a_go);
			a_go.m_asset = true;
			return a_go;
		}

		public static void reset()
		{
			foreach (GameObject go in m_objects.ToArray()) {
				if (go.transform.parent == null) {
					kill(go);
				}
			}
			m_objects.Clear();
			m_destroys.Clear();
			m_routines.Clear();
			m_nextLevel = null;
			Application.loadedLevelName = null;
			Time.m_time = 0;
			Input.touches = new Touch[0];
			DG.Tweening.DOTween.KillAll(false);
			Physics2D.reset();
			Social.reset();
		}

		public static void frame()
		{
			m_frame++;
			Time.deltaTime = 1f / fps;
			Time.m_time += Time.deltaTime;
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			foreach (GameObject go in m_objects.ToArray()) {
				foreach (Component component in go.m_components) {
					if (component is MonoBehaviour script && script.m_awoken) {
						scripts.Add(script);
					}
				}
			}
			foreach (MonoBehaviour script in scripts) {
				if (running(script) && !script.m_started) {
					script.m_started = true;
					send(script, "Start");
				}
			}
			Physics2D.step(Time.deltaTime);
			// Only Start and Update are sent from the frame; FixedUpdate and LateUpdate are never
			// sent, unlike Unity. Physics also runs once per frame with the frame's deltaTime
			// rather than on a fixed step.
			foreach (MonoBehaviour script in scripts) {
				if (running(script) && script.m_started) {
					send(script, "Update");
				}
			}
			DG.Tweening.DOTween.update(Time.deltaTime);
			foreach (Routine routine in m_routines.ToArray()) {
				object wait = routine.routine.Current;
				if (!running(routine.owner)) {
					m_routines.Remove(routine);
				} else if ((wait == null && routine.frame < m_frame) || (wait is WaitForSeconds && Time.m_time >= routine.until)) {
					resume(routine);
				}
			}
			foreach (Routine routine in m_routines.ToArray()) {
				if (routine.routine.Current is WaitForEndOfFrame && running(routine.owner)) {
					resume(routine);
				}
			}
			List<Object> destroys = m_destroys;
			m_destroys = new List<Object>();
			foreach (Object dead in destroys) {
				// Only GameObjects are torn down here: destroying a component is ignored, unlike
				// Unity, which removes the component at the end of the frame.
				GameObject go = dead as GameObject;
				if (go != null) {
					kill(go);
				}
			}
			if (m_nextLevel != null) {
				load(m_nextLevel);
			}
		}

		public static void load(string a_name)
		{
			m_nextLevel = null;
			foreach (GameObject go in m_objects.ToArray()) {
				if (go.transform.parent == null && !go.m_keep) {
					kill(go);
				}
			}
			m_loading = true;
			m_scenes[a_name]();
			m_loading = false;
			Application.loadedLevelName = a_name;
			foreach (GameObject go in m_objects.ToArray()) {
				if (go.transform.parent == null) {
					wake(go, false);
				}
			}
		}

		public static void sendToAll(string a_message, params object[] a_args)
		{
			foreach (GameObject go in m_objects.ToArray()) {
				sendTo(go, a_message, a_args);
			}
		}

		internal static void sendTo(GameObject a_go, string a_message, params object[] a_args)
		{
			foreach (Component component in a_go.m_components.ToArray()) {
				if (component is MonoBehaviour script && running(script)) {
					send(script, a_message, a_args);
				}
			}
		}

		private static bool running(MonoBehaviour a_script)
		{
			return !a_script.m_destroyed && a_script.enabled && a_script.gameObject.activeInHierarchy;
		}

		// calls a message by name, public or private, as Unity does
		private static void send(MonoBehaviour a_script, string a_message, params object[] a_args)
		{
			MethodInfo method;
			if (!m_methods.TryGetValue((a_script.GetType(), a_message), out method)) {
				method = a_script.GetType().GetMethod(a_message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				m_methods[(a_script.GetType(), a_message)] = method;
			}
			if (method == null) {
				return;
			}
			try {
				method.Invoke(a_script, method.GetParameters().Length == 0 ? null : a_args);
			} catch (TargetInvocationException exception) {
				Console.Error.WriteLine(exception.InnerException);
			}
		}

		internal static void awake(MonoBehaviour a_script, bool a_enable)
		{
			if (!a_script.m_awoken) {
				a_script.m_awoken = true;
				send(a_script, "Awake");
			} else if (!a_enable) {
				return;
			}
			if (a_script.enabled && a_script.gameObject.activeInHierarchy) {
				send(a_script, "OnEnable");
			}
		}

		// Awake and OnEnable for what becomes active; a_all also re-enables scripts woken before
		internal static void wake(GameObject a_go, bool a_all)
		{
			if (m_loading || a_go.m_asset || !a_go.activeInHierarchy) {
				return;
			}
			foreach (Component component in a_go.m_components.ToArray()) {
				if (component is MonoBehaviour script && !script.m_destroyed) {
					awake(script, a_all);
				}
			}
			foreach (Transform child in a_go.transform.m_children.ToArray()) {
				wake(child.gameObject, a_all);
			}
		}

		internal static void sleep(GameObject a_go)
		{
			if (!a_go.activeInHierarchy) {
				return;
			}
			foreach (Transform child in a_go.transform.m_children.ToArray()) {
				sleep(child.gameObject);
			}
			foreach (Component component in a_go.m_components.ToArray()) {
				if (component is MonoBehaviour script && script.m_awoken && script.enabled) {
					send(script, "OnDisable");
				}
			}
		}

		internal static void destroy(Object a_object)
		{
			if (!ReferenceEquals(a_object, null) && !m_destroys.Contains(a_object)) {
				m_destroys.Add(a_object);
			}
		}

		private static void kill(GameObject a_go)
		{
			if (a_go.m_destroyed) {
				return;
			}
			sleep(a_go);
			foreach (Transform child in a_go.transform.m_children.ToArray()) {
				kill(child.gameObject);
			}
			foreach (Component component in a_go.m_components) {
				if (component is MonoBehaviour script && script.m_awoken) {
					send(script, "OnDestroy");
				}
				component.m_destroyed = true;
			}
			a_go.m_destroyed = true;
			a_go.transform.SetParent(null, false);
			m_objects.Remove(a_go);
		}

		internal static Coroutine startCoroutine(MonoBehaviour a_owner, IEnumerator a_routine)
		{
			Routine routine = new Routine { owner = a_owner, routine = a_routine };
			m_routines.Add(routine);
			resume(routine);
			return new Coroutine();
		}

		private static void resume(Routine a_routine)
		{
			if (!a_routine.routine.MoveNext()) {
				m_routines.Remove(a_routine);
				return;
			}
			a_routine.frame = m_frame;
			if (a_routine.routine.Current is WaitForSeconds wait) {
				a_routine.until = Time.m_time + wait.m_seconds - 1e-6;
			}
		}
	}
}
