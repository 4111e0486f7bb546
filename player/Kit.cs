// Scene-building helpers for the start: objects, buttons and the filling of unset inspector fields.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Kit
{
	// The roots of the scene being built; Fill walks them.
	static readonly List<GameObject> roots = new List<GameObject>();

	public static GameObject Root(string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		roots.Add(go);
		return go;
	}

	public static GameObject Obj(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
	{
		return Obj(parent, name, active).AddComponent<T>();
	}

	// A button as the scenes have them: a UIButton whose UIButtonMessage calls fn on target, with a label.
	public static GameObject Button(GameObject parent, string name, GameObject target, string fn, string text = null, bool active = true)
	{
		GameObject go = Obj(parent, name, active);
		Wire(go, target, fn);
		if (text != null) Add<UILabel>(go, name + "Label").text = text;
		return go;
	}

	public static GameObject Wire(GameObject go, GameObject target, string fn)
	{
		if (go.GetComponent<UIButton>() == null) go.AddComponent<UIButton>();
		UIButtonMessage m = go.AddComponent<UIButtonMessage>();
		m.target = target;
		m.functionName = fn;
		return go;
	}

	// A tween that waits for Play, as the menus' panels do.
	public static T Tween<T>(GameObject go, float duration = 0.3f) where T : UITweener
	{
		T t = go.AddComponent<T>();
		t.duration = duration;
		t.enabled = false;
		return t;
	}

	static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type> {
		{ typeof(UITweener), typeof(TweenPosition) }, { typeof(UIWidget), typeof(UISprite) },
		{ typeof(Renderer), typeof(MeshRenderer) }
	};

	// Leaf parts a scene may make on its own: engine and NGUI parts and the game's plain visual helpers.
	static bool Makeable(Type t)
	{
		return t.Assembly == typeof(GameObject).Assembly || t.Assembly == typeof(UILabel).Assembly
			|| t == typeof(ParticleHelper) || t == typeof(CameraShake) || t == typeof(Spin) || t == typeof(SlowingSpin)
			|| t == typeof(SmoothShake) || t == typeof(SmoothShake2) || t == typeof(CooldownProgressBar) || t == typeof(ModelExploder);
	}

	// Sets every unset inspector field of every component of the scene: a part found above it or once in the
	// scene, else (for plain parts) a new child named after the field.
	public static void Fill()
	{
		for (int pass = 0; pass < 3; pass++)
		{
			List<Component> all = new List<Component>();
			foreach (GameObject r in roots) all.AddRange(r.GetComponentsInChildren<Component>(true));
			foreach (Component c in all)
			{
				if (!(c is MonoBehaviour) || c.GetType().Assembly == typeof(UILabel).Assembly) continue;
				for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
						if (f.GetCustomAttribute<HideInInspector>() != null) continue;
						if (!typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) continue;
						if ((UnityEngine.Object)f.GetValue(c) != null) continue;
						object v = Find(c, f.FieldType, all, f.Name);
						if (v != null) f.SetValue(c, v);
					}
				}
			}
		}
		roots.Clear();
	}

	static object Find(Component owner, Type type, List<Component> all, string name)
	{
		if (type == typeof(GameObject)) return Obj(owner.gameObject, name);
		if (type == typeof(Transform)) return Obj(owner.gameObject, name).transform;
		if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(2, 2);
		if (type == typeof(Material)) return new Material((Shader)null);
		// A link to a part of the owner's own kind (a partner panel, say) is the scene's to make.
		if (!typeof(Component).IsAssignableFrom(type) || type.IsInstanceOfType(owner)) return null;
		for (Transform p = owner.transform.parent; p != null; p = p.parent)
		{
			Component up = p.GetComponent(type);
			if (up != null) return up;
		}
		Component only = null;
		int count = 0;
		foreach (Component c in all)
		{
			if (c != owner && type.IsInstanceOfType(c)) { only = c; count++; }
		}
		if (!Makeable(type)) return count == 1 ? only : null;
		Type make = concrete.ContainsKey(type) ? concrete[type] : type;
		return Obj(owner.gameObject, name).AddComponent(make);
	}
}
