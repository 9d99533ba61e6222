// Stand-in for the missing Paris engine: pools of game objects made from templates, and the making of objects from their data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Xna.Framework;

namespace Paris.Engine.Scene
{
    /// <summary>
    /// A template is Content/&lt;name&gt;.json: {"Type": type name (full or plain), any other key: a public property of
    /// that type, e.g. "Position": {"X": 1, "Y": 2, "Z": 0}; an object value fills a read-only property such as "Animator"}.
    /// With no file, the last segment of the name is the type name (e.g. "FX\BigExplosionFX").
    /// </summary>
    public class GameObjectPoolManager
    {
        private static readonly JsonSerializerOptions JSON_OPTIONS = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() },
        };

        public static GameObjectPoolManager Singleton { get; } = new GameObjectPoolManager();

        private readonly Dictionary<string, List<GameObject2d>> pools = new Dictionary<string, List<GameObject2d>>();

        /// <summary>Make sure the pool of the template holds at least count objects.</summary>
        public void AddPool(string template, int count)
        {
            List<GameObject2d> pool = GetPool(template);
            while (pool.Count < count && Allocate(template, pool) != null)
            {
            }
        }

        /// <summary>Whether the pool holds an object that is not in use.</summary>
        public bool ObjectAvailable(string template)
        {
            return pools.TryGetValue(template, out List<GameObject2d> pool) && pool.Exists(o => !o.Active);
        }

        public GameObject2d SpawnObject(string template, Vector3 position)
        {
            List<GameObject2d> pool = GetPool(template);
            GameObject2d obj = pool.Find(o => !o.Active) ?? Allocate(template, pool);
            if (obj == null)
            {
                return null;
            }
            Scene2d scene = Scene2d.Active;
            if (scene != null && !scene.GameObject2dList.Exists(d => d.gameObject == obj))
            {
                scene.GameObject2dList.Add(new Graphics.Playfield.GameObjectLayer.GameObjectData { gameObject = obj, poolObject = true });
            }
            obj.Position = position;
            obj.Reset();
            obj.Active = true;
            return obj;
        }

        /// <summary>The flags (network and local spawning) do not change a spawn here.</summary>
        public GameObject2d SpawnObject(string template, Vector3 position, bool networked)
        {
            return SpawnObject(template, position);
        }

        public GameObject2d SpawnObject(string template, Vector3 position, bool networked, bool forceLocal)
        {
            return SpawnObject(template, position);
        }

        /// <summary>networkID: the object's id for the peers; there are none here.</summary>
        public GameObject2d SpawnObject(string template, Vector3 position, Guid networkID)
        {
            return SpawnObject(template, position);
        }

        /// <summary>Forget every pool (the scene that held them is gone).</summary>
        internal void Clear()
        {
            pools.Clear();
        }

        private List<GameObject2d> GetPool(string template)
        {
            if (!pools.TryGetValue(template, out List<GameObject2d> pool))
            {
                pool = new List<GameObject2d>();
                pools[template] = pool;
            }
            return pool;
        }

        private static GameObject2d Allocate(string template, List<GameObject2d> pool)
        {
            GameObject2d obj = CreateFromTemplate(template);
            if (obj != null)
            {
                obj.Init();
                obj.Active = false;
                pool.Add(obj);
            }
            return obj;
        }

        /// <summary>A new object from the template file, or of the type named by the template's last segment; null if neither.</summary>
        internal static GameObject2d CreateFromTemplate(string template)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Content", template.Replace('\\', '/') + ".json");
            if (File.Exists(file))
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    return Create(doc.RootElement);
                }
            }
            Type type = FindType(template.Substring(template.LastIndexOfAny(new[] { '\\', '/' }) + 1), typeof(GameObject2d));
            return type == null ? null : (GameObject2d)Activator.CreateInstance(type);
        }

        /// <summary>A new object from {"Template": name} and/or {"Type": name}, with the other keys as its properties.</summary>
        internal static GameObject2d Create(JsonElement data)
        {
            GameObject2d obj = null;
            if (data.TryGetProperty("Template", out JsonElement template))
            {
                obj = CreateFromTemplate(template.GetString());
            }
            else if (data.TryGetProperty("Type", out JsonElement typeName) && FindType(typeName.GetString(), typeof(GameObject2d)) is Type type)
            {
                obj = (GameObject2d)Activator.CreateInstance(type);
            }
            if (obj != null)
            {
                Apply(obj, data);
            }
            return obj;
        }

        /// <summary>Set the public properties of target named by the keys of data.</summary>
        internal static void Apply(object target, JsonElement data)
        {
            foreach (JsonProperty p in data.EnumerateObject())
            {
                PropertyInfo info = target.GetType().GetProperty(p.Name);
                if (info != null && info.CanWrite)
                {
                    info.SetValue(target, p.Value.Deserialize(info.PropertyType, JSON_OPTIONS));
                }
                else if (info != null && p.Value.ValueKind == JsonValueKind.Object && info.GetValue(target) is object inner)
                {
                    Apply(inner, p.Value);
                }
            }
        }

        /// <summary>The loaded type of that full or plain name deriving from baseType (game types live in the game library).</summary>
        internal static Type FindType(string name, Type baseType)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if ((type.FullName == name || type.Name == name) && baseType.IsAssignableFrom(type))
                    {
                        return type;
                    }
                }
            }
            return null;
        }
    }
}
