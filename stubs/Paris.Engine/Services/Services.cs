// Stand-in for the missing Paris engine: analytics (records nothing), in-app purchases (none bought), stats, paths, JSON, loc helper.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using Paris.Engine.Graphics;

namespace Paris.Engine.System
{
    public class GameAnalytics
    {
        public static GameAnalytics Singleton { get; } = new GameAnalytics();

        public void Init()
        {
        }

        public void Uninit()
        {
        }
    }

    public class InAppPurchaseManagerBase
    {
        public static InAppPurchaseManagerBase Singleton { get; } = new InAppPurchaseManager();

        public void Tick()
        {
        }
    }

    public class InAppPurchaseManager : InAppPurchaseManagerBase
    {
        /// <summary>A purchase the game offers; there is no store here, so none is ever bought.</summary>
        public class Purchase
        {
            public string Id;
        }

        public List<Purchase> Purchases { get; } = new List<Purchase>();

        public void AddIAP(string i_name, int i_type, string i_id)
        {
            Purchases.Add(new Purchase { Id = i_id });
        }

        public void Init()
        {
        }
    }

    public class StatsManagerBase
    {
        public static StatsManagerBase Singleton { get; } = new StatsManagerBase();

        public List<int> Stats { get; } = new List<int>();

        // One stat (an int, kept in the player saves) per entry of the game's stat table.
        public void AddStats(IEnumerable i_statsInfo)
        {
            foreach (object info in i_statsInfo)
            {
                Stats.Add(0);
            }
        }

        public void Init()
        {
            for (int i = 0; i < Stats.Count; i++)
            {
                Stats[i] = 0;
            }
        }
    }

    public static class PathManager
    {
        public static string RemoveInvalidCharacters(string i_name)
        {
            return string.Concat(i_name.Split(Path.GetInvalidFileNameChars()));
        }
    }
}

namespace Paris.Engine.System.Serializer
{
    // Writes the object with its type name, so that it reads back as that type.
    public static class JsonSerializerHelper
    {
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public static void Serialize(object i_value, Stream i_stream)
        {
            JsonObject node = new JsonObject
            {
                ["Type"] = i_value.GetType().AssemblyQualifiedName,
                ["Value"] = JsonSerializer.SerializeToNode(i_value, i_value.GetType(), Options)
            };
            using (Utf8JsonWriter writer = new Utf8JsonWriter(i_stream, new JsonWriterOptions { Indented = true }))
            {
                node.WriteTo(writer);
            }
        }

        public static void Deserialize<T>(out T o_value, Stream i_stream)
        {
            JsonNode node = JsonNode.Parse(i_stream);
            o_value = (T)node["Value"].Deserialize(Type.GetType((string)node["Type"], true), Options);
        }
    }
}

namespace Paris.Engine.System.Localisation
{
    public static class LocUtils
    {
        public static string GetText(Enum i_locId)
        {
            return LocManager.Singleton.GetString(Convert.ToInt32(i_locId));
        }
    }
}
