// Stand-in for Unity's player loop (not Unity itself): the host drives frames with Player.Step /
// Player.Run. It sends the MonoBehaviour messages by reflection in Unity's order, resumes
// coroutines, clones objects for Instantiate, applies Destroy at the end of the frame, loads the
// scenes that the host registered as builder functions, and keeps prefabs outside the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
	/// <summary>The MonoBehaviour messages that a type declares, looked up once per type.</summary>
	internal sealed class MessageSet
	{
		internal MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, OnDisable, OnDestroy;
	}

	public static class Player
	{
		public const float FrameTime = 0.02f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string pendingLoad;
		static int defer;             // > 0 while a scene builder or a clone runs: no Awake/OnEnable yet
		internal static int frame;
		static bool inStep, inEndOfFrame;

		/// <summary>Every Debug.Log / LogError line (errors start with "Error: ", exceptions
		/// caught in messages and coroutines with "Exception: ").</summary>
		public static List<string> Log { get; } = new List<string>();
		/// <summary>Also print each log line to the console.</summary>
		public static bool Echo { get; set; }
		/// <summary>Set by Application.Quit; Run stops on it.</summary>
		public static bool HasQuit { get; internal set; }
		public static string SceneName { get; private set; } = "";

		/// <summary>The scene's root objects (kept DontDestroyOnLoad ones too), in creation order.</summary>
		public static List<GameObject> Roots
		{
			get { return objects.Where(g => !g.destroyed && g.transform.parentLink == null && !g.isPrefab).ToList(); }
		}

		// ---------------------------------------------------------------- host API

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Loads a registered scene at once: destroys the roots not kept by DontDestroyOnLoad,
		/// runs the builder, then sends Awake/OnEnable to the new active components.</summary>
		public static void LoadNow(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) throw UnknownScene(name);
			foreach (GameObject root in Roots)
				if (!root.keep) DestroyNow(root);
			Compact();
			SceneName = name;
			defer++;
			try { build(); }
			finally { defer--; }
			if (defer == 0)
				foreach (MonoBehaviour mb in behaviours.ToArray()) Refresh(mb);
		}

		/// <summary>A GameObject outside the scene: no messages, survives scene loads; Instantiate puts
		/// its clone in the scene. With a parent, a child object of that prefab.</summary>
		public static GameObject Prefab(string name) { return Prefab(name, null); }
		public static GameObject Prefab(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			go.isPrefab = true;
			if (parent != null) Link(go.transform, parent);
			return go;
		}

		/// <summary>One 0.02 s frame.</summary>
		public static void Step()
		{
			frame++;
			Time.time = (float)(frame * 0.02);
			Input.BeginFrame();
			inStep = true;
			try
			{
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (mb.enabledCalled && !mb.started) CallStart(mb);
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (mb.enabledCalled && mb.messages.FixedUpdate != null)
					{
						if (!mb.started) CallStart(mb);
						if (mb.enabledCalled) Call(mb, mb.messages.FixedUpdate);
					}
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (mb.enabledCalled && mb.messages.Update != null)
					{
						if (!mb.started) CallStart(mb);
						if (mb.enabledCalled) Call(mb, mb.messages.Update);
					}
				ResumeCoroutines(false);
				inEndOfFrame = true;
				ResumeCoroutines(true);
				inEndOfFrame = false;
				ProcessDestroys();
				if (pendingLoad != null)
				{
					string name = pendingLoad;
					pendingLoad = null;
					LoadNow(name);
				}
			}
			finally
			{
				inStep = inEndOfFrame = false;
				Input.EndFrame();
			}
		}

		/// <summary>Steps until that much game time has passed or the game quit.</summary>
		public static void Run(float seconds)
		{
			int steps = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < steps && !HasQuit; i++) Step();
		}

		/// <summary>A fresh engine: every object gone (no messages), prefabs, scenes, pending loads
		/// and coroutines cleared, time 0, inputs, screen, EventSystem and Application back to
		/// defaults, Log cleared. PlayerPrefs keeps its path and reads the file again next use.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) MarkDestroyed(c);
			}
			foreach (Coroutine co in coroutines) co.done = true;
			objects.Clear();
			behaviours.Clear();
			cameras.Clear();
			coroutines.Clear();
			destroys.Clear();
			scenes.Clear();
			pendingLoad = null;
			defer = 0;
			frame = 0;
			inStep = inEndOfFrame = false;
			Time.time = 0f;
			SceneName = "";
			HasQuit = false;
			lock (Log) Log.Clear();
			Input.Reset();
			Screen.width = 720;
			Screen.height = 1280;
			EventSystems.EventSystem.pointerOverUI = false;
			EventSystems.EventSystem.current = null;
			Application.Reset();
			PlayerPrefs.Unload();
		}

		// ---------------------------------------------------------------- logging

		internal static void Write(string line)
		{
			lock (Log) Log.Add(line);
			if (Echo) Console.WriteLine(line);
		}

		static void LogException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Debug.LogException(e);
		}

		// ---------------------------------------------------------------- components and messages

		static readonly Dictionary<Type, MessageSet> messageCache = new Dictionary<Type, MessageSet>();

		static MessageSet MessagesFor(Type type)
		{
			MessageSet set;
			if (messageCache.TryGetValue(type, out set)) return set;
			set = new MessageSet
			{
				Awake = FindMessage(type, "Awake"),
				OnEnable = FindMessage(type, "OnEnable"),
				Start = FindMessage(type, "Start"),
				FixedUpdate = FindMessage(type, "FixedUpdate"),
				Update = FindMessage(type, "Update"),
				OnDisable = FindMessage(type, "OnDisable"),
				OnDestroy = FindMessage(type, "OnDestroy"),
			};
			messageCache[type] = set;
			return set;
		}

		static MethodInfo FindMessage(Type type, string name)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
				if (m != null) return m;
			}
			return null;
		}

		/// <summary>Calls a message; an exception is logged and the loop goes on, as in Unity.
		/// A Start that returns IEnumerator runs as a coroutine.</summary>
		static void Call(MonoBehaviour mb, MethodInfo method)
		{
			if (method == null) return;
			object result;
			try { result = method.Invoke(mb, null); }
			catch (Exception e) { LogException(e); return; }
			if (result is IEnumerator routine) StartCoroutine(mb, routine);
		}

		static void CallStart(MonoBehaviour mb)
		{
			mb.started = true;
			Call(mb, mb.messages.Start);
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.owner = go;
			go.components.Add(c);
			if (c is MonoBehaviour mb)
			{
				mb.messages = MessagesFor(mb.GetType());
				behaviours.Add(mb);
			}
			else if (c is Camera cam) cameras.Add(cam);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == typeof(Transform)) return go.transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			foreach (FieldInfo f in SerializedFields(type))
				if (f.GetValue(c) == null) f.SetValue(c, DefaultValue(f.FieldType));
			Attach(go, c);
			if (c is MonoBehaviour mb) Refresh(mb);
			return c;
		}

		/// <summary>Active in hierarchy and in the scene (not part of a prefab), not destroyed.</summary>
		internal static bool IsLive(GameObject go)
		{
			for (Transform t = go.transform; ; t = t.parentLink)
			{
				GameObject g = t.gameObject;
				if (!g.active || g.destroyed) return false;
				if (t.parentLink == null) return !g.isPrefab;
			}
		}

		/// <summary>Brings a behaviour's messages in line with its state: Awake on the first
		/// activation, OnEnable / OnDisable as it becomes active and enabled or stops being so.
		/// An object that goes inactive stops its coroutines.</summary>
		internal static void Refresh(MonoBehaviour mb)
		{
			if (defer > 0 || mb.destroyed || mb.owner == null) return;
			GameObject go = mb.owner;
			if (!IsLive(go))
			{
				if (mb.enabledCalled)
				{
					mb.enabledCalled = false;
					Call(mb, mb.messages.OnDisable);
				}
				StopAllCoroutines(mb);
				return;
			}
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, mb.messages.Awake);
			}
			if (mb.destroyed) return;
			bool want = mb.enabled && IsLive(go);
			if (want && !mb.enabledCalled)
			{
				mb.enabledCalled = true;
				Call(mb, mb.messages.OnEnable);
			}
			else if (!want && mb.enabledCalled)
			{
				mb.enabledCalled = false;
				Call(mb, mb.messages.OnDisable);
			}
		}

		internal static void RefreshHierarchy(GameObject go)
		{
			if (defer > 0) return;
			foreach (MonoBehaviour mb in Hierarchy(go).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
				Refresh(mb);
		}

		/// <summary>The object and its descendants, parent first, depth-first.</summary>
		static List<GameObject> Hierarchy(GameObject go)
		{
			List<GameObject> list = new List<GameObject>();
			AddHierarchy(go, list);
			return list;
		}
		static void AddHierarchy(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.children) AddHierarchy(child.gameObject, list);
		}

		internal static void Link(Transform child, Transform parent)
		{
			if (child.parentLink != null) child.parentLink.children.Remove(child);
			child.parentLink = parent;
			if (parent != null) parent.children.Add(child);
		}

		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> sendCache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

		internal static void Send(GameObject go, string methodName, object value)
		{
			if (!go.activeInHierarchy) return;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
			{
				KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(mb.GetType(), methodName);
				MethodInfo[] candidates;
				if (!sendCache.TryGetValue(key, out candidates))
				{
					List<MethodInfo> found = new List<MethodInfo>();
					const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
					for (Type t = key.Key; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
						found.AddRange(t.GetMethods(flags).Where(m => m.Name == methodName && m.GetParameters().Length <= 1));
					candidates = found.ToArray();
					sendCache[key] = candidates;
				}
				MethodInfo withArg = candidates.FirstOrDefault(m => m.GetParameters().Length == 1 &&
					(value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
				MethodInfo noArg = candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
				MethodInfo method = value != null ? (withArg ?? noArg) : (noArg ?? withArg);
				if (method == null) continue;
				try { method.Invoke(mb, method.GetParameters().Length == 1 ? new[] { value } : null); }
				catch (Exception e) { LogException(e); }
			}
		}

		// ---------------------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) throw new ArgumentNullException("routine");
			if (mb.destroyed || mb.owner == null || !IsLive(mb.owner))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = mb, routine = routine };
			mb.routines.Add(co);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutine(Coroutine co)
		{
			if (co == null) return;
			co.done = true;
			co.owner.routines.Remove(co);
		}

		internal static void StopAllCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in mb.routines) co.done = true;
			mb.routines.Clear();
		}

		/// <summary>Runs the routine to its next yield and records what it waits for.</summary>
		static void Advance(Coroutine co)
		{
			object current;
			try
			{
				if (!co.routine.MoveNext())
				{
					StopCoroutine(co);
					return;
				}
				current = co.routine.Current;
			}
			catch (Exception e)
			{
				StopCoroutine(co);
				LogException(e);
				return;
			}
			if (co.done) return;   // stopped itself while running
			co.waitFor = null;
			co.endOfFrame = false;
			co.readyTime = 0f;
			co.readyFrame = frame + 1;
			if (current is WaitForSeconds wait) co.readyTime = Time.time + wait.seconds;
			else if (current is WaitForEndOfFrame)
			{
				co.endOfFrame = true;
				co.readyFrame = inStep && !inEndOfFrame ? frame : frame + 1;
			}
			else if (current is Coroutine other) co.waitFor = other;
			else if (current is IEnumerator nested) co.waitFor = StartCoroutine(co.owner, nested);
		}

		static bool Due(Coroutine co, bool endPhase)
		{
			if (co.done) return false;
			if (co.endOfFrame) return endPhase && frame >= co.readyFrame;
			if (endPhase) return false;
			if (co.waitFor != null) return co.waitFor.done;
			return frame >= co.readyFrame && Time.time >= co.readyTime - 1e-4f;
		}

		static void ResumeCoroutines(bool endPhase)
		{
			HashSet<Coroutine> resumed = new HashSet<Coroutine>();
			foreach (Coroutine co in coroutines.ToArray())
				if (Due(co, endPhase) && resumed.Add(co)) Advance(co);
			// A coroutine that waited on one that finished later in this pass resumes this frame too
			// (once per frame).
			for (bool more = !endPhase; more; )
			{
				more = false;
				foreach (Coroutine co in coroutines.ToArray())
					if (!co.done && co.waitFor != null && co.waitFor.done && resumed.Add(co))
					{
						Advance(co);
						more = true;
					}
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---------------------------------------------------------------- destroy

		internal static void QueueDestroy(Object obj, float t)
		{
			destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void ProcessDestroys()
		{
			if (destroys.Count == 0) return;
			float now = Time.time + 1e-4f;
			List<KeyValuePair<Object, float>> due = destroys.Where(d => d.Value <= now).ToList();
			destroys.RemoveAll(d => d.Value <= now);
			foreach (KeyValuePair<Object, float> d in due) DestroyNow(d.Key);
			Compact();
		}

		/// <summary>A GameObject: OnDisable then OnDestroy on its components and its children's,
		/// then all are gone. A Component: the same for it, then it leaves its object.</summary>
		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				List<GameObject> all = Hierarchy(go);
				MonoBehaviour[] mbs = all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
				foreach (MonoBehaviour mb in mbs)
					if (mb.enabledCalled && !mb.destroyed)
					{
						mb.enabledCalled = false;
						Call(mb, mb.messages.OnDisable);
					}
				foreach (MonoBehaviour mb in mbs)
					if (mb.awoken && !mb.destroyed) Call(mb, mb.messages.OnDestroy);
				Link(go.transform, null);
				foreach (GameObject g in all)
				{
					g.destroyed = true;
					foreach (Component c in g.components) MarkDestroyed(c);
				}
			}
			else if (obj is Transform) { }   // Unity refuses to destroy a Transform
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.enabledCalled)
					{
						mb.enabledCalled = false;
						Call(mb, mb.messages.OnDisable);
					}
					if (mb.awoken && !mb.destroyed) Call(mb, mb.messages.OnDestroy);
				}
				if (c.owner != null) c.owner.components.Remove(c);
				MarkDestroyed(c);
			}
			else obj.destroyed = true;
		}

		static void MarkDestroyed(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour mb)
			{
				mb.enabledCalled = false;
				StopAllCoroutines(mb);
			}
		}

		static void Compact()
		{
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			cameras.RemoveAll(c => c.destroyed);
		}

		// ---------------------------------------------------------------- scenes

		static ArgumentException UnknownScene(string name)
		{
			return new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
		}

		internal static void RequestLoad(string name)
		{
			if (!scenes.ContainsKey(name)) throw UnknownScene(name);
			pendingLoad = name;
		}

		// ---------------------------------------------------------------- instantiate

		/// <summary>Clones a GameObject (or the object of a Component) with its children and
		/// components. Serialized fields (public or [SerializeField]) are copied; references into the
		/// cloned hierarchy point at the clone's parts. Awake/OnEnable come after the whole clone is built.</summary>
		internal static Object Clone(Object original, Transform parent, bool worldPosition, Vector3 position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if ((object)source == null && original is Component comp) source = comp.gameObject;
			if ((object)source == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject root;
			defer++;
			try
			{
				root = CloneTree(source, map, sources);
				root.name = source.name + "(Clone)";
				foreach (Component c in sources)
				{
					object target = map[c];
					foreach (FieldInfo f in SerializedFields(c.GetType()))
						f.SetValue(target, CopyValue(f.GetValue(c), f.FieldType, map, 0));
				}
				Link(root.transform, parent);
				if (worldPosition)
				{
					root.transform.position = position;
					root.transform.localRotation = rotation;
				}
				else
				{
					root.transform.localPosition = parent == null ? source.transform.position : source.transform.localPosition;
					root.transform.localRotation = source.transform.localRotation;
				}
			}
			finally { defer--; }
			RefreshHierarchy(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject go = new GameObject(source.name);
			go.active = source.active;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(go, copy);
				map[c] = copy;
				sources.Add(c);
			}
			foreach (Transform child in source.transform.children.ToArray())
				Link(CloneTree(child.gameObject, map, sources).transform, go.transform);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		/// <summary>The fields Unity would serialize: public or [SerializeField], not static,
		/// readonly or [NonSerialized], of a serializable type; inherited ones too.</summary>
		static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(flags))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(f.FieldType))
						list.Add(f);
			fields = list.ToArray();
			fieldCache[type] = fields;
			return fields;
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
			if (IsList(t)) return IsElement(t.GetGenericArguments()[0]);
			if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
			if (t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static bool IsElement(Type t) { return !t.IsArray && !IsList(t) && IsSerializable(t); }

		/// <summary>What Unity's serializer puts in an empty serialized field: "", an empty array or
		/// list, a new UnityEvent or [Serializable] object; null for Object references.</summary>
		static object DefaultValue(Type t)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsValueType || typeof(Object).IsAssignableFrom(t) || t.IsAbstract) return null;
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			return Activator.CreateInstance(t, true);
		}

		static object CopyValue(object value, Type type, Dictionary<object, object> map, int depth)
		{
			if (value == null) return depth == 0 ? DefaultValue(type) : null;
			if (value is Object obj)
			{
				object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			if (value is UnityEventBase ev) return ev.CloneRemapped(target => target != null && map.TryGetValue(target, out object m) ? m : target);
			Type runtime = value.GetType();
			if (runtime.IsValueType || value is string) return value;
			if (value is Array array)
			{
				Type element = runtime.GetElementType();
				Array copy = Array.CreateInstance(element, array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), element, map, depth + 1), i);
				return copy;
			}
			if (value is IList list && IsList(runtime))
			{
				Type element = runtime.GetGenericArguments()[0];
				IList copy = (IList)Activator.CreateInstance(runtime);
				foreach (object item in list) copy.Add(CopyValue(item, element, map, depth + 1));
				return copy;
			}
			if (depth > 7) return null;
			object clone = runtime.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(runtime, true) : RuntimeHelpers.GetUninitializedObject(runtime);
			foreach (FieldInfo f in SerializedFields(runtime))
				f.SetValue(clone, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1));
			return clone;
		}
	}
}
