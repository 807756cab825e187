// Stand-in for the Unity engine (UnityEngine): Unity's field serialization rules, JsonUtility, Resources (JSON assets and prefab descriptions).
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	internal static class Serial
	{
		static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
		[ThreadStatic] static GameObject _holder;
		internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new Resolver(),
			Converters = { new ObjectConverter(), new MaskConverter() },
			ObjectCreationHandling = ObjectCreationHandling.Replace
		};

		internal static FieldInfo[] Fields(Type type)
		{
			if (_fields.TryGetValue(type, out var r))
				return r;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Storable(f.FieldType) && list.All(x => x.Name != f.Name))
						list.Add(f);
			return _fields[type] = list.ToArray();
		}

		static bool Storable(Type t)
		{
			// Jagged arrays such as int[][] and nested lists such as List<List<int>> pass this
			// check here, while Unity serializes neither.
			if (t.IsArray)
				return t.GetArrayRank() == 1 && Storable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Storable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract && t.Namespace?.StartsWith("System") != true;
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (var f in Fields(src.GetType()))
				f.SetValue(dst, Copy(f.GetValue(src), map, depth));
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				case null:
				case string _:
					return v;
				case Object o:
					return map != null && map.TryGetValue(o, out var m) ? m : o;
				case Array a:
					var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++)
						na.SetValue(Copy(a.GetValue(i), map, depth), i);
					return na;
				case IList l:
					var nl = (IList)Activator.CreateInstance(l.GetType());
					foreach (var e in l)
						nl.Add(Copy(e, map, depth));
					return nl;
			}
			var t = v.GetType();
			if (t.IsValueType || depth > 10)
				return v;
			var n = Activator.CreateInstance(t, true);
			CopyFields(v, n, map, depth + 1);
			return n;
		}

		internal static Type Find(string name)
		{
			if (!_types.TryGetValue(name, out var t))
				_types[name] = t = Type.GetType(name) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).First(x => x != null);
			return t;
		}

		internal static Object Read(JToken tok, Type type, JsonSerializer s)
		{
			if (tok.Type == JTokenType.Null)
				return null;
			var str = tok.Type == JTokenType.String ? (string)tok : null;
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				if (str != null)
					return Resources.Load(str, type);
				var so = ScriptableObject.CreateInstance(type);
				using (var r = tok.CreateReader())
					s.Populate(r, so);
				return so;
			}
			bool go = type == typeof(GameObject) || type == typeof(Object);
			// "@" is the prefab's object that holds the field: a prefab's reference to its own object, which Instantiate points at the clone.
			if (str == "@" && _holder != null)
				return go ? _holder : _holder.GetComponent(type);
			if (go || typeof(Component).IsAssignableFrom(type))
			{
				var g = Prefab(str != null ? new JObject { ["name"] = str } : (JObject)tok, s);
				return go ? g : g.GetComponent(type) ?? (type.IsAbstract ? null : g.AddComponent(type));
			}
			if (string.IsNullOrEmpty(str))
				return null;
			var p = (Object)Activator.CreateInstance(type, true);
			p.name = str;
			return p;
		}

		static GameObject Prefab(JObject j, JsonSerializer s)
		{
			var g = new GameObject((string)j["name"] ?? "") { IsAsset = true, tag = (string)j["tag"] ?? "Untagged" };
			g._activeSelf = (bool?)j["active"] ?? true;
			var layer = (string)j["layer"];
			g.layer = layer == null ? 0 : LayerMask.NameToLayer(layer);
			foreach (var c in j["components"] ?? new JArray())
			{
				var t = Find(c.Type == JTokenType.String ? (string)c : (string)c["type"]);
				var comp = g.GetComponent(t) is Transform tr && t == tr.GetType() ? tr : g.AddRaw(t);
				if (c is JObject o)
					using (var r = o.CreateReader())
					{
						var outer = _holder;
						_holder = g;
						s.Populate(r, comp);
						_holder = outer;
					}
			}
			foreach (JObject ch in j["children"] ?? new JArray())
				Prefab(ch, s).transform.SetParentRaw(g.transform);
			return g;
		}

		class Resolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type t) => Fields(t).Cast<MemberInfo>().ToList();
			// A Transform enumerates its children, but a prefab description sets its fields (a child's position) like any component's.
			protected override JsonContract CreateContract(Type t) => typeof(Transform).IsAssignableFrom(t) ? CreateObjectContract(t) : base.CreateContract(t);
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
			{
				var p = base.CreateProperty(member, ms);
				p.Readable = p.Writable = true;
				if (member.Name[0] == '<')
					p.PropertyName = member.Name.Substring(1, member.Name.IndexOf('>') - 1);
				return p;
			}
			protected override JsonObjectContract CreateObjectContract(Type t)
			{
				var c = base.CreateObjectContract(t);
				if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(t))
				{
					c.OnDeserializedCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
					c.OnSerializingCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
				}
				return c;
			}
		}

		class ObjectConverter : JsonConverter
		{
			public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
			public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer s) => Read(JToken.Load(reader), t, s);
			public override void WriteJson(JsonWriter w, object v, JsonSerializer s) => new JObject { ["instanceID"] = ((Object)v).GetInstanceID() }.WriteTo(w);
		}
	}

	class MaskConverter : JsonConverter
	{
		public override bool CanConvert(Type t) => t == typeof(LayerMask);
		public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer s)
		{
			// Layer names ("Water,Item") or {"m_Mask": bits}.
			var tok = JToken.Load(reader);
			return (LayerMask)(tok.Type == JTokenType.String ? LayerMask.GetMask(((string)tok).Split(',')) : (int)tok["m_Mask"]);
		}
		public override void WriteJson(JsonWriter w, object v, JsonSerializer s) => w.WriteValue(((LayerMask)v).value);
	}

	public static class JsonUtility
	{
		public static string ToJson(object obj)
		{
			var s = JsonSerializer.Create(Serial.Settings);
			var j = new JObject();
			foreach (var f in Serial.Fields(obj.GetType()))
			{
				var v = f.GetValue(obj);
				j[f.Name] = v == null ? JValue.CreateNull() : JToken.FromObject(v, s);
			}
			return j.ToString(Formatting.None);
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, Serial.Settings);
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			if (_cache.TryGetValue(path, out var o) && o)
				return o;
			// Only a JSON description under the program's folder is read here, and the asked type
			// is built from it, while Unity loads imported assets from Resources folders and gives
			// null when the stored asset is not of the asked type.
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (!File.Exists(file))
				return null;
			var tok = JToken.Parse(File.ReadAllText(file));
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				o = ScriptableObject.CreateInstance(type);
				o.name = Path.GetFileName(path);
				_cache[path] = o;
				JsonUtility.FromJsonOverwrite(tok.ToString(), o);
				return o;
			}
			o = Serial.Read(tok, type, JsonSerializer.Create(Serial.Settings));
			if (o != null)
				_cache[path] = o;
			return o;
		}
	}
}
