// Stand-in for the missing Paris engine: the MonoGame fork's gamepad members (per-pad configs, button types, SDL mappings).
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Utilities;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>Which button glyphs a pad shows.</summary>
    public enum GamePadButtonType
    {
        Xbox,
        Keyboard,
    }

    /// <summary>The configuration of one connected pad (saved per joystick name by the game).</summary>
    public class PadConfig
    {
        public int Index { get; set; }
        public string JoystickName { get; set; }
    }

    public static class GamePadForkExtensions
    {
        private const int PAD_COUNT = 4;
        private static PadConfig[] msSettings = new PadConfig[PAD_COUNT];
        private static Dictionary<string, GamePadButtonType> msButtonConfigList = new Dictionary<string, GamePadButtonType>();
        private static List<string> msMappings = new List<string>();
        private static bool msDelayInit;

        [DllImport("libSDL2-2.0.so.0")]
        private static extern int SDL_GameControllerAddMapping(string i_mapping);

        extension(GamePad)
        {
            /// <summary>One entry per pad index, null where no pad is plugged in; null as a whole while DelayInit holds pads back.</summary>
            public static PadConfig[] Settings
            {
                get
                {
                    if (msDelayInit)
                    {
                        return null;
                    }
                    for (int i = 0; i < msSettings.Length; i++)
                    {
                        GamePadCapabilities caps = GamePad.GetCapabilities(i);
                        if (!caps.IsConnected)
                        {
                            msSettings[i] = null;
                        }
                        else if (msSettings[i] == null)
                        {
                            msSettings[i] = new PadConfig { Index = i, JoystickName = caps.DisplayName ?? caps.Identifier };
                            Logger.Info("Gamepad {0} found: {1}", i, msSettings[i].JoystickName);
                        }
                    }
                    return msSettings;
                }
            }

            /// <summary>Button type chosen per joystick name.</summary>
            public static Dictionary<string, GamePadButtonType> ButtonConfigList
            {
                get { return msButtonConfigList; }
                set { msButtonConfigList = value; }
            }

            /// <summary>SDL game controller mapping lines.</summary>
            public static List<string> Mappings
            {
                get { return msMappings; }
                set { msMappings = value; }
            }

            /// <summary>Holds pad initialisation back until the settings are loaded.</summary>
            public static bool DelayInit
            {
                get { return msDelayInit; }
                set { msDelayInit = value; }
            }

            /// <summary>Hands the mappings to SDL and detects the pads again.</summary>
            public static void RefreshButtonsAndMappings()
            {
                foreach (string mapping in msMappings)
                {
                    if (SDL_GameControllerAddMapping(mapping) < 0)
                    {
                        Logger.Warn("Invalid gamepad mapping: {0}", mapping);
                    }
                }
                msSettings = new PadConfig[PAD_COUNT];
            }
        }
    }
}
