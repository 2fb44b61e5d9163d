// Stand-in for Unity's Resources (UnityEngine): Load/LoadAll of assets by path. Host-registered assets
// (Host.RegisteredResources, e.g. prefabs) come first; otherwise a path names a JSON file under
// <AppContext.BaseDirectory>/Resources holding one ScriptableObject: "m_Script" = the class's simple name, the
// other keys its serialized fields. A field referring to another asset holds that asset's Resources path.
// Each path loads once and is the same object afterwards; Awake is sent once the fields are filled.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> scriptTypes = new Dictionary<string, Type>();
        static JsonSerializer serializer;

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        static string Norm(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            string key = Norm(path);
            if (key.Length == 0) return null;
            Object registered = Registered(key);
            if (!ReferenceEquals(registered, null)) return As(registered, type);
            if (!cache.TryGetValue(key, out Object asset))
            {
                string file = Path.Combine(Root, key + ".json");
                if (!File.Exists(file)) return null;
                asset = LoadJson(key, file);
            }
            return As(asset, type);
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        /// <summary>Every asset of the type under the folder ("" = all): registered ones, then JSON files.</summary>
        public static Object[] LoadAll(string path, Type type)
        {
            string folder = Norm(path);
            var result = new List<Object>();
            var keys = new SortedSet<string>(StringComparer.Ordinal);
            foreach (string k in Host.RegisteredResources.Keys) if (InFolder(Norm(k), folder)) keys.Add(Norm(k));
            string dir = folder.Length == 0 ? Root : Path.Combine(Root, folder);
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories))
                {
                    string rel = Path.GetRelativePath(Root, f);
                    keys.Add(Norm(rel.Substring(0, rel.Length - ".json".Length)));
                }
            if (folder.Length > 0 && File.Exists(Path.Combine(Root, folder + ".json"))) keys.Add(folder);
            foreach (string key in keys)
            {
                // Only JSON assets whose script fits are loaded (others are left alone, so they get no Awake).
                if (ReferenceEquals(Registered(key), null) && !cache.ContainsKey(key))
                {
                    Type t = PeekScriptType(Path.Combine(Root, key + ".json"));
                    if (t == null || !type.IsAssignableFrom(t)) continue;
                }
                Object o = Load(key, type);
                if (o != null && !result.Contains(o)) result.Add(o);
            }
            return result.ToArray();
        }

        static bool InFolder(string key, string folder) =>
            folder.Length == 0 || key == folder || key.StartsWith(folder + "/", StringComparison.Ordinal);

        static Object Registered(string key)
        {
            var reg = Host.RegisteredResources;
            if (reg.TryGetValue(key, out Object o)) return o;
            foreach (var kv in reg) if (Norm(kv.Key) == key) return kv.Value;
            return null;
        }

        // The asset as the requested type: a component of a prefab GameObject when a component type is asked for.
        static Object As(Object asset, Type type)
        {
            if (asset == null) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        static Type PeekScriptType(string file)
        {
            try { return FindScriptType((string)JObject.Parse(File.ReadAllText(file))["m_Script"]); }
            catch (Exception) { return null; }
        }

        static Type FindScriptType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (scriptTypes.TryGetValue(name, out Type known)) return known;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                    if ((t.Name == name || t.FullName == name) && !t.IsAbstract && typeof(ScriptableObject).IsAssignableFrom(t))
                        return scriptTypes[name] = t;
            }
            return null;
        }

        static Object LoadJson(string key, string file)
        {
            JObject json;
            try { json = JObject.Parse(File.ReadAllText(file)); }
            catch (Exception e) { Debug.LogError($"Resources: '{key}' is not valid JSON: {e.Message}"); return null; }
            string script = (string)json["m_Script"];
            Type type = FindScriptType(script);
            if (type == null) { Debug.LogError($"Resources: '{key}': no ScriptableObject class named '{script}'"); return null; }

            var asset = (ScriptableObject)Activator.CreateInstance(type, nonPublic: true);
            asset.name = Path.GetFileName(key);
            cache[key] = asset;                      // before the fields, so references back to it resolve
            json.Remove("m_Script");
            try
            {
                using (JsonReader reader = json.CreateReader()) Serializer.Populate(reader, asset);
            }
            catch (Exception e) { Debug.LogError($"Resources: '{key}': {e.Message}"); }
            // Only Awake is sent, unlike Unity, which also sends OnEnable to a ScriptableObject
            // when it loads.
            Host.Send(asset, "Awake");
            return asset;
        }

        static JsonSerializer Serializer => serializer ??= JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new SerializedFieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            Converters = { new AssetReferenceConverter(), new LayerMaskConverter() },
        });

        /// <summary>True for the fields Unity serializes: public or [SerializeField], not static/readonly/[NonSerialized].</summary>
        internal static bool IsSerializedField(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        // Members = serialized fields of the type and its base classes (private ones too); no properties.
        class SerializedFieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                var names = new HashSet<string>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerializedField(f) && names.Add(f.Name)) members.Add(f);
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                p.Ignored = false;
                return p;
            }
        }

        // A field of a UnityEngine.Object type holds the referenced asset's Resources path.
        class AssetReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);
            public override bool CanWrite => false;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer s) => throw new NotSupportedException();

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer s)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                if (reader.TokenType != JsonToken.String)
                {
                    JToken.Load(reader);
                    Debug.LogError($"Resources: a {objectType.Name} reference must be a Resources path string");
                    return null;
                }
                string path = (string)reader.Value;
                if (string.IsNullOrEmpty(path)) return null;
                Object o = Load(path, objectType);
                if (o == null) Debug.LogWarning($"Resources: referenced asset '{path}' ({objectType.Name}) not found");
                return o;
            }
        }

        // LayerMask as a number or as {"m_Mask": n} / {"value": n}.
        class LayerMaskConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => objectType == typeof(LayerMask);
            public override bool CanWrite => false;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer s) => throw new NotSupportedException();

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer s)
            {
                JToken t = JToken.Load(reader);
                if (t.Type == JTokenType.Object) t = t["m_Mask"] ?? t["value"] ?? 0;
                return (LayerMask)(t.Type == JTokenType.Null ? 0 : (int)t);
            }
        }
    }
}
