// Stand-in for the missing Paris engine: save system (save files in the user's documents folder) and save types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using NLog;
using Paris.Engine.System;
using Paris.Engine.System.Achievements;
using Paris.Engine.System.Serializer;

namespace Paris.Engine
{
    public enum LockState
    {
        Normal,
        Hidden,
        New
    }
}

namespace Paris.Engine.Save
{
    public enum SaveWriteType
    {
        Binary
    }

    public class SaveSystemBase
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        public static SaveSystemBase Singleton { get; } = new SaveSystemBase();

        public List<SaveBase> Saves { get; } = new List<SaveBase>();

        public string SaveFolder { get; private set; }

        public void Init(string i_company, string i_product)
        {
            SaveFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), i_company, i_product);
        }

        public void AddSave(SaveBase i_save)
        {
            Saves.Add(i_save);
        }

        public void Tick(float deltaTime)
        {
            foreach (SaveBase save in Saves)
            {
                if (save.RequestLoad)
                {
                    save.RequestLoad = false;
                    Load(save);
                }
                if (save.RequestSave)
                {
                    save.RequestSave = false;
                    if (save.Used && !save.SaveDisabled)
                    {
                        Directory.CreateDirectory(SaveFolder);
                        using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(SaveFolder, save.Filename))))
                        {
                            save.Write(writer);
                        }
                    }
                }
            }
        }

        // A missing or unreadable file leaves the save at its defaults.
        private void Load(SaveBase i_save)
        {
            string path = Path.Combine(SaveFolder, i_save.Filename);
            bool read = false;
            if (File.Exists(path))
            {
                try
                {
                    using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
                    {
                        read = i_save.Read(reader);
                    }
                }
                catch (Exception ex)
                {
                    log.Warn("Could not read save '{0}': {1}", path, ex.Message);
                }
            }
            if (!read)
            {
                i_save.Reset();
            }
            i_save.DoneLoading();
        }
    }

    public abstract class SaveBase
    {
        public bool RequestLoad { get; set; }
        public bool RequestSave { get; set; }
        public bool Used { get; set; }
        public bool SaveDisabled { get; set; }
        public int SaveSlot { get; set; }

        public abstract string Filename { get; }
        public virtual SaveWriteType WriteType => SaveWriteType.Binary;
        public virtual bool CloudSave => false;

        // The game's public read/write properties are the saved state.
        private IEnumerable<PropertyInfo> SavedProperties()
        {
            return GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0
                    && p.DeclaringType.Assembly != typeof(SaveBase).Assembly);
        }

        public virtual void Write(BinaryWriter i_writer)
        {
            JsonObject values = new JsonObject();
            foreach (PropertyInfo property in SavedProperties())
            {
                values[property.Name] = JsonSerializer.SerializeToNode(property.GetValue(this), property.PropertyType, JsonSerializerHelper.Options);
            }
            i_writer.Write(values.ToJsonString());
        }

        public virtual bool Read(BinaryReader i_reader)
        {
            JsonObject values = JsonNode.Parse(i_reader.ReadString()).AsObject();
            foreach (PropertyInfo property in SavedProperties())
            {
                if (values.TryGetPropertyValue(property.Name, out JsonNode value))
                {
                    property.SetValue(this, value.Deserialize(property.PropertyType, JsonSerializerHelper.Options));
                }
            }
            return true;
        }

        public virtual void Reset()
        {
        }

        public virtual void DoneLoading()
        {
        }
    }

    public abstract class PlayerSave : SaveBase
    {
        private const int HEADER_VERSION = 1;

        protected bool loaded;
        protected string playerName = "";

        public int PlayerIndex { get; }
        public bool Loaded { get { return loaded; } set { loaded = value; } }
        public bool NetworkSave { get; set; }
        public string PlayerName => playerName;
        public LockState[] AchievementLockState { get; private set; }

        public PlayerSave(int i_playerIndex)
        {
            PlayerIndex = i_playerIndex;
            Reset();
        }

        public override void Reset()
        {
            AchievementLockState = Enumerable.Repeat(LockState.Hidden, AchievementManager.Singleton.SlotCount).ToArray();
        }

        public override void Write(BinaryWriter i_writer)
        {
            i_writer.Write(HEADER_VERSION);
        }

        public override bool Read(BinaryReader i_reader)
        {
            return i_reader.ReadInt32() == HEADER_VERSION;
        }

        public void WriteStats(BinaryWriter i_writer)
        {
            List<int> stats = StatsManagerBase.Singleton.Stats;
            i_writer.Write(stats.Count);
            foreach (int value in stats)
            {
                i_writer.Write(value);
            }
        }

        public void ReadStats(BinaryReader i_reader)
        {
            List<int> stats = StatsManagerBase.Singleton.Stats;
            int count = i_reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                int value = i_reader.ReadInt32();
                if (i < stats.Count)
                {
                    stats[i] = value;
                }
            }
        }

        public virtual void WritePacket(BinaryWriter i_writer, PlayerInfo i_playerInfo)
        {
        }

        // A save received from the network is complete once read.
        public virtual void ReadPacket(BinaryReader i_reader)
        {
            loaded = true;
        }
    }
}
