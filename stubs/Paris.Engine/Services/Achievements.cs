// Stand-in for the missing Paris engine: achievements, kept locally (their lock states live in the player saves).
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine.Context;
using Paris.Engine.Graphics;

namespace Paris.Engine.System.Achievements
{
    public class Achievement
    {
        private Texture2D icon;
        private Texture2D iconGrey;

        public int NameID { get; set; }
        public int DescriptionID { get; set; }
        public string IconPath { get; set; }

        public string Name => LocManager.Singleton.GetString(NameID);
        public string Description => LocManager.Singleton.GetString(DescriptionID);

        public Texture2D Icon => icon ??= ContextManager.Singleton.LoadContent<Texture2D>(IconPath);

        // The locked icon is a grey copy of the icon.
        public Texture2D IconGrey
        {
            get
            {
                if (iconGrey == null)
                {
                    Color[] pixels = new Color[Icon.Width * Icon.Height];
                    Icon.GetData(pixels);
                    for (int i = 0; i < pixels.Length; i++)
                    {
                        int grey = (pixels[i].R * 30 + pixels[i].G * 59 + pixels[i].B * 11) / 100;
                        pixels[i] = new Color(grey, grey, grey, pixels[i].A);
                    }
                    iconGrey = new Texture2D(Icon.GraphicsDevice, Icon.Width, Icon.Height);
                    iconGrey.SetData(pixels);
                }
                return iconGrey;
            }
        }
    }

    public class AchievementManager
    {
        public static AchievementManager Singleton { get; } = new AchievementManager();

        public readonly object ThreadLock = new object();

        public List<Achievement> Achievements { get; } = new List<Achievement>();

        // Number of achievement lock states a player save holds.
        public int SlotCount { get; private set; }

        public void Add(int i_nameId, int i_descriptionId, int i_points, string i_icon, string i_id)
        {
            Achievements.Add(new Achievement { NameID = i_nameId, DescriptionID = i_descriptionId, IconPath = i_icon });
        }

        public void Init(int i_slotCount)
        {
            SlotCount = i_slotCount;
        }

        public void Uninit()
        {
            Achievements.Clear();
        }
    }
}
