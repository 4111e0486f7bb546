// Stand-in for Unity's engine: the player loop (lifecycle, messages, coroutines, invokes, destroy, scenes, prefabs, clones).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal class InvokeEntry
	{
		public MonoBehaviour owner;
		public string method;
		public float at, repeat;
	}

	internal static class Runtime
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Func<GameObject>> prefabFactories = new Dictionary<string, Func<GameObject>>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static bool inFrame;
		internal static int suspendWake, buildingAsset;
		internal static string pendingLevel;
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		// Looks in the loaded assemblies, then in the ones they reference (a stand-in may not be loaded yet).
		internal static Type FindType(string fullName)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(fullName);
				if (t != null) return t;
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				foreach (AssemblyName r in a.GetReferencedAssemblies())
				{
					Type t = null;
					try { t = Assembly.Load(r).GetType(fullName); } catch (System.IO.IOException) { }
					if (t != null) return t;
				}
			return null;
		}

		// ---- objects and lifecycle
		internal static void Register(GameObject go)
		{
			if (buildingAsset > 0) { go.isAsset = true; return; }
			go.pendingWake = suspendWake > 0;
			objects.Add(go);
		}

		internal static void Added(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || c.go.isAsset) return;
			behaviours.Add(b);
			Refresh(b);
		}

		// Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity.
		internal static void Refresh(MonoBehaviour b)
		{
			GameObject go = b.go;
			if (go == null || go.isAsset || go.pendingWake || b.destroyed) return;
			if (go.activeInHierarchy && !b.awoken)
			{
				b.awoken = true;
				CallMessage(b, "Awake");
				if (b.destroyed) return;
			}
			bool active = go.activeInHierarchy, on = active && b.enabledFlag;
			if (on && !b.isOn) { b.isOn = true; CallMessage(b, "OnEnable"); }
			else if (!on && b.isOn) { b.isOn = false; CallMessage(b, "OnDisable"); }
			if (!active) StopCoroutines(b, c => true);
		}

		internal static void RefreshTree(GameObject go)
		{
			foreach (Component c in Subtree(go.transform, true)) if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
		}

		static List<Component> Subtree(Transform t, bool all)
		{
			List<Component> res = new List<Component>();
			Collect(t, typeof(Component), all, res);
			return res;
		}

		internal static void Collect(Transform t, Type type, bool includeInactive, List<Component> res)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.components) if (!c.destroyed && type.IsInstanceOfType(c)) res.Add(c);
			foreach (Transform ch in t.children.ToArray()) Collect(ch, type, includeInactive, res);
		}

		internal static void WakePending()
		{
			List<GameObject> woken = objects.FindAll(g => g.pendingWake);
			foreach (GameObject g in woken) g.pendingWake = false;
			foreach (GameObject g in woken)
				foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
		}

		// ---- reflection calls and messages
		static MethodInfo[] Methods(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo[] res;
			if (methodCache.TryGetValue(key, out res)) return res;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(AnyInstance))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			return methodCache[key] = list.ToArray();
		}

		static MethodInfo Pick(object target, string name, object arg, bool hasArg)
		{
			MethodInfo none = null;
			foreach (MethodInfo m in Methods(target.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) none = none ?? m;
				else if (hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
			}
			return none;
		}

		internal static bool HasMethod(object target, string name) { return Methods(target.GetType(), name).Length > 0; }

		// Calls a method by name (any visibility); exceptions are logged as Unity does.
		internal static object Call(object target, string name, object arg, bool hasArg)
		{
			MethodInfo m = Pick(target, name, arg, hasArg);
			if (m == null) return null;
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal static object CallMessage(Object target, string name) { return Call(target, name, null, false); }

		internal static void Send(GameObject go, string name, object value, bool hasArg, SendMessageOptions options)
		{
			if (Deliver(go, name, value, hasArg) == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void Broadcast(GameObject go, string name, object value, bool hasArg, SendMessageOptions options)
		{
			int n = 0;
			foreach (Component t in Subtree(go.transform, false)) if (t is Transform) n += Deliver(t.gameObject, name, value, hasArg);
			if (n == 0 && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + name + " has no receiver!");
		}

		static int Deliver(GameObject go, string name, object value, bool hasArg)
		{
			if (go.destroyed || !go.activeInHierarchy || go.isAsset) return 0;
			int n = 0;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed || Pick(c, name, value, hasArg) == null) continue;
				n++;
				object r = Call(c, name, value, hasArg);
				if (r is IEnumerator) StartCoroutine((MonoBehaviour)c, (IEnumerator)r, name);
			}
			return n;
		}

		// Sends an application message (OnApplicationPause, OnApplicationQuit) to every enabled behaviour.
		internal static void Broadcast(string name, object arg)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.isOn || b.destroyed || !HasMethod(b, name)) continue;
				object r = Call(b, name, arg, arg != null);
				if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r, name);
			}
		}

		// ---- coroutines and invokes
		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (b.destroyed || !b.go.activeInHierarchy || b.go.isAsset)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = b, routine = routine, methodName = name };
			coroutines.Add(c);
			c.Step();
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour b, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines) if (c.owner == (object)b && match(c)) c.done = true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) c.done = true;
				else if (c.Ready(endOfFrame)) c.Step();
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { owner = b, method = method, at = Time.time + time, repeat = repeat });
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (!invokes.Contains(e)) continue;
				if (e.owner.destroyed) { invokes.Remove(e); continue; }
				if (Time.time < e.at) continue;
				if (e.repeat > 0f) e.at += e.repeat; else invokes.Remove(e);
				Call(e.owner, e.method, null, false);
			}
		}

		// ---- destroy
		internal static void Destroy(Object o, float t)
		{
			toDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t));
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				List<Component> all = Subtree(go.transform, true);
				foreach (Component c in all) if (c is MonoBehaviour && ((MonoBehaviour)c).isOn) { ((MonoBehaviour)c).isOn = false; CallMessage(c, "OnDisable"); }
				foreach (Component c in all) if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) CallMessage(c, "OnDestroy");
				foreach (Component c in all) Kill(c);
				Transform p = go.transform.parentT;
				if (p != null) p.children.Remove(go.transform);
				go.transform.parentT = null;
				return;
			}
			Component comp = o as Component;
			if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
			if (comp != null)
			{
				MonoBehaviour b = comp as MonoBehaviour;
				if (b != null && b.isOn) { b.isOn = false; CallMessage(b, "OnDisable"); }
				if (b != null && b.awoken) CallMessage(b, "OnDestroy");
				Kill(comp);
				comp.go.components.Remove(comp);
				return;
			}
			o.destroyed = true;
			Resources.UnloadAsset(o);
		}

		static void Kill(Component c)
		{
			c.destroyed = true;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				StopCoroutines(b, x => true);
				invokes.RemoveAll(i => i.owner == (object)b);
				behaviours.Remove(b);
			}
			if (c is Transform) { c.go.destroyed = true; objects.Remove(c.go); }
		}

		static void RunDestroys(bool all)
		{
			foreach (KeyValuePair<Object, float> kv in toDestroy.ToArray())
				if (all || Time.time >= kv.Value) { toDestroy.Remove(kv); DestroyNow(kv.Key); }
		}

		// ---- frame
		internal static void Frame()
		{
			inFrame = true;
			Time.frames++;
			Time.unscaledTime = Time.frames * Host.Step;
			// Each frame advances time by exactly one host step scaled by timeScale. Unity instead
			// measures the real time that passed between frames.
			Time.delta = Host.Step * Time.timeScale;
			Time.scaledTime += Time.delta;
			Input.held.Clear();
			Input.held.UnionWith(Host.pendingKeys);
			Host.pendingKeys.Clear();
			Action[] later = Host.later.ToArray();
			Host.later.Clear();
			foreach (Action a in later)
			{
				try { a(); } catch (Exception e) { Debug.LogException(e); }
			}
			if (Time.timeScale > 0f)
			{
				// In this stub, FixedUpdate and physics run exactly once per frame and are skipped
				// while timeScale is zero. Unity runs as many fixed steps as the elapsed time
				// needs, which can be none or several in one frame.
				Phase("FixedUpdate");
				foreach (Component c in Live()) if (c is Rigidbody) ((Rigidbody)c).Step(Time.fixedDeltaTime);
				Triggers();
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.isOn || b.started || b.destroyed) continue;
				b.started = true;
				object r = CallMessage(b, "Start");
				if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r, "Start");
			}
			Phase("Update");
			RunInvokes();
			RunCoroutines(false);
			Phase("LateUpdate");
			GUI.drawn = new List<string>();
			string click = GUI.click;
			Phase("OnGUI");
			if (GUI.click == click) GUI.click = null;
			GUI.lastDrawn = GUI.drawn;
			RunCoroutines(true);
			RunDestroys(false);
			inFrame = false;
			if (pendingLevel != null) { string l = pendingLevel; pendingLevel = null; LoadLevelNow(l); }
		}

		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// A collider with a rigidbody inside a trigger collider: both objects get OnTriggerEnter, then OnTriggerStay each step.
		static void Triggers()
		{
			List<Collider> all = Live().FindAll(c => c is Collider && ((Collider)c).enabled).ConvertAll(c => (Collider)c);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider body in all)
			{
				if (body.rigidbody == null) continue;
				foreach (Collider trigger in all)
				{
					// In this stub, contact is a distance test between transform positions against
					// the summed Reach values, and only a collider with a rigidbody is checked
					// against triggers. A pair that stops touching gets no OnTriggerExit, unlike
					// Unity, which tests collider shapes and sends exit messages.
					if (!trigger.isTrigger || trigger.go == body.go || Vector3.Distance(body.transform.position, trigger.transform.position) > body.Reach + trigger.Reach) continue;
					string message = touching.Contains((body, trigger)) ? "OnTriggerStay" : "OnTriggerEnter";
					now.Add((body, trigger));
					Deliver(trigger.go, message, body, true);
					Deliver(body.go, message, trigger, true);
				}
			}
			touching = now;
		}

		static void Phase(string name)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.isOn && b.started && !b.destroyed && HasMethod(b, name)) CallMessage(b, name);
		}

		static List<Component> Live()
		{
			List<Component> res = new List<Component>();
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.activeInHierarchy) res.AddRange(g.components);
			return res;
		}

		// ---- scenes and prefabs
		internal static void LoadLevel(string name)
		{
			if (inFrame) pendingLevel = name; else LoadLevelNow(name);
		}

		static void LoadLevelNow(string name)
		{
			if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			RunDestroys(true);
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.transform.parent == null && !g.keepOnLoad) DestroyNow(g);
			Build(name);
		}

		internal static AsyncOperation LoadAdditive(string name)
		{
			AsyncOperation op = new AsyncOperation();
			if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return null; }
			Host.Later(() => { Build(name); op.done = true; });
			return op;
		}

		// Builds a scene; its objects wake (Awake, OnEnable) after the whole build, as in a scene load.
		static void Build(string name)
		{
			suspendWake++;
			try { scenes[name](); }
			catch (Exception e) { Debug.LogException(e); }
			finally { if (--suspendWake == 0) WakePending(); }
		}

		internal static GameObject GetPrefab(string path)
		{
			GameObject go;
			if (prefabs.TryGetValue(path, out go)) return go;
			Func<GameObject> f;
			if (!prefabFactories.TryGetValue(path, out f)) return null;
			buildingAsset++;
			try { go = f(); }
			finally { buildingAsset--; }
			return prefabs[path] = go;
		}

		// ---- Instantiate
		internal static Object Clone(Object original, Action<Transform> place)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Component comp = original as Component;
			GameObject src = original as GameObject ?? (comp != null ? comp.go : null);
			if (src == null)
			{
				Object a = original.CloneAsset();
				a.name = original.name + "(Clone)";
				return a;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			suspendWake++;
			try
			{
				GameObject root = CopyTree(src, map);
				foreach (KeyValuePair<Object, Object> kv in map)
					if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
				root.name = src.name + "(Clone)";
				root.transform.position = src.transform.position;
				root.transform.rotation = src.transform.rotation;
				if (place != null) place(root.transform);
			}
			finally { if (--suspendWake == 0) WakePending(); }
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeFlag = src.activeFlag;
			go.transform.CopyLocal(src.transform);
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in src.transform.children)
			{
				GameObject cg = CopyTree(ch.gameObject, map);
				cg.transform.parentT = go.transform;
				go.transform.children.Add(cg.transform);
			}
			foreach (Component c in go.components) if (c is MonoBehaviour && !go.isAsset) behaviours.Add((MonoBehaviour)c);
			return go;
		}

		internal static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
			return (f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), true);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Assembly == typeof(Object).Assembly)) return true;
			if (t.IsArray) return SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
		}

		// Copies what Unity's serializer would: public and [SerializeField] fields (every field of engine components).
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(AnyInstance))
				{
					if (f.IsStatic || (!engine && (!Serialized(f) || !SerializableType(f.FieldType)))) continue;
					f.SetValue(to, f.Name == "ownCopy" ? false : Remap(f.GetValue(from), map, 0));
				}
			}
			if (from is Behaviour) ((Behaviour)to).enabledFlag = ((Behaviour)from).enabledFlag;
		}

		static object Remap(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			Object o = v as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			if (depth > 7) return null;
			Array arr = v as Array;
			if (arr != null)
			{
				Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map, depth + 1), i);
				return copy;
			}
			IList list = v as IList;
			if (list != null)
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) copy.Add(Remap(e, map, depth + 1));
				return copy;
			}
			if (typeof(Delegate).IsAssignableFrom(v.GetType())) return v;
			object clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
			for (Type t = v.GetType(); t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(AnyInstance))
					if (!f.IsStatic) f.SetValue(clone, Remap(f.GetValue(v), map, depth + 1));
			return clone;
		}

		// ---- reset
		internal static void Reset()
		{
			// Every live behaviour is disabled and destroyed, as on quitting, so handlers on static events come off.
			foreach (MonoBehaviour b in behaviours.ToArray()) if (b.isOn && !b.destroyed) { b.isOn = false; CallMessage(b, "OnDisable"); }
			foreach (MonoBehaviour b in behaviours.ToArray()) if (b.awoken && !b.destroyed) CallMessage(b, "OnDestroy");
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			foreach (GameObject g in prefabs.Values) g.destroyed = true;
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear(); prefabs.Clear();
			pendingLevel = null;
			suspendWake = buildingAsset = 0;
			inFrame = false;
		}
	}
}
