// Stand-in for Unity's engine: Resources (JSON assets under Resources/, registered prefabs, blank art placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			Object o;
			if (cache.TryGetValue(path, out o) && o && type.IsInstanceOfType(o)) return o;
			if (type.IsAssignableFrom(typeof(GameObject)) && (o = Runtime.GetPrefab(path)) != null) return o;
			string file = Path.Combine(Root, path + ".json");
			// When no JSON file exists, a Texture or Texture2D request returns a new blank 2x2
			// texture and an AudioClip request returns a new empty clip. Unity instead returns
			// null for a path with no asset.
			if (File.Exists(file)) o = FromJson(file, type);
			else if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(2, 2);
			else if (type == typeof(AudioClip)) o = new AudioClip();
			if (o == null) return null;
			o.name = Path.GetFileName(path);
			cache[path] = o;
			return o;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> res = new List<Object>();
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return res.ToArray();
			List<string> files = new List<string>(Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories));
			files.Sort(StringComparer.Ordinal);
			foreach (string f in files)
			{
				string rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
				Object o = Load(rel.Substring(0, rel.Length - 5), systemTypeInstance);
				if (o != null) res.Add(o);
			}
			return res.ToArray();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> kv in new List<KeyValuePair<string, Object>>(cache))
				if (ReferenceEquals(kv.Value, assetToUnload)) cache.Remove(kv.Key);
		}
		public static AsyncOperation UnloadUnusedAssets()
		{
			GC.Collect();
			// In this stub the collection runs at once and the returned operation is already done.
			// Unity runs UnloadUnusedAssets asynchronously and frees the assets nothing
			// references.
			return new AsyncOperation { done = true };
		}

		// A JSON asset: the asked type or the one its "$type" names; fields set as Unity's serializer does.
		static Object FromJson(string file, Type type)
		{
			JObject json = JObject.Parse(File.ReadAllText(file));
			JToken named = json["$type"];
			if (named != null)
			{
				Type t = Runtime.FindType((string)named);
				if (t == null || !type.IsAssignableFrom(t)) return null;
				type = t;
				json.Remove("$type");
			}
			if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Object) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) return null;
			Object o = (Object)Activator.CreateInstance(type, true);
			JsonSerializer.Create(settings).Populate(json.CreateReader(), o);
			Runtime.CallMessage(o, "OnEnable");
			return o;
		}

		static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityFields(), Converters = { new AssetReference() } };

		class UnityFields : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> res = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (Runtime.Serialized(f)) res.Add(f);
				return res;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				return p;
			}
		}

		// An Object-typed field holds the path of another asset.
		class AssetReference : JsonConverter
		{
			public override bool CanConvert(Type t) { return typeof(Object).IsAssignableFrom(t); }
			public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer s)
			{
				if (reader.TokenType == JsonToken.String) return Load((string)reader.Value, t);
				reader.Skip();
				return null;
			}
			public override bool CanWrite { get { return false; } }
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer s) { throw new NotSupportedException(); }
		}
	}
}
