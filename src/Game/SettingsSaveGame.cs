using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Save;
using Paris.Engine.System;
using Paris.Engine.System.Achievements;
using Paris.Engine.System.Localisation;
using Paris.Game.Controller;
using Paris.Game.System;
using System.Collections.Generic;
using System;
using Microsoft.Xna.Framework.Input;
using Paris.System.Input;

namespace Paris.Game {
    /// <summary>
    /// Store general info / options
    /// </summary>
	public class SettingsSaveGame : SaveBase {
        //--------------------------------------------------------------------------------
        // Constants
        //--------------------------------------------------------------------------------
        /// <summary>Last know version: 4</summary>
        private const int CURRENTVERSION = 4;
        //--------------------------------------------------------------------------------
        // Members
        //--------------------------------------------------------------------------------
        private int currentVersion = CURRENTVERSION; // Default value doesn't have version
        /// <summary>
        /// Held until DoneLoading applies it. The getter reports LocManager's active language, so
        /// that is what gets saved.
        /// </summary>
        private string languageCodeName = "";

        //--------------------------------------------------------------------------------
        // Accessors
        //--------------------------------------------------------------------------------
        public int Version { get { return this.currentVersion; } set { this.currentVersion = value; } }
        /// <summary>
        /// Stored values are clamped into 0..1, so 1.5 becomes 1.0 and -0.2 becomes 0.0.
        /// </summary>
        public float MusicVolume { 
            get { return AudioManager.Singleton.MusicVolume; } 
            set { AudioManager.Singleton.MusicVolume = ParisMath.Clamp(value, 0.0f, 1.0f); }
        }
        public float SoundVolume {
            get { return AudioManager.Singleton.SoundVolume; }
            set { AudioManager.Singleton.SoundVolume = ParisMath.Clamp(value, 0.0f, 1.0f); }
        }
        /// <summary>
        /// These properties read and write the live GamePad, audio, language and input settings
        /// directly. Loading a value applies it immediately, and saving records whatever is active.
        /// </summary>
        public Dictionary<string, GamePadButtonType> ControllerButtonConfig {
            get { return GamePad.ButtonConfigList; }
            set { GamePad.ButtonConfigList = value; }
        }
        public List<string> ControllerMappings {
            get { return GamePad.Mappings; }
            set { GamePad.Mappings = value; }
        }
        public int Language {
            get { return LocManager.Singleton.CurrentLanguage; }
            set { LocManager.Singleton.CurrentLanguage = value; }
        }
        public string LanguageCodeName {
            get { return LocManager.Singleton.LanguageCodeName; }
            set { languageCodeName = value; }
        }
        
        // When fullscreen state is change, save and apply settings
        public bool Fullscreen {
            get { return Renderer.Singleton.Fullscreen; }
            // Never changes the renderer itself. It only requests a toggle, and only when the
            // value differs from the current mode, so setting the same value does nothing.
            set {
                // If we changed our value
                if (Renderer.Singleton.Fullscreen != value) {
                    Paris.ShouldToggle = true;
                }
            }
        }
        
        // Custom keyboard configuration (PC only)
        public PlayerController.MKKeyboardConfig Keyboard {
            get { return (PlayerController.MKKeyboardConfig)InputManager.KeyboardCfg; }
            set { InputManager.KeyboardCfg = value; }
        }
        
        /// <summary>
        /// Settings stay local and binary, never cloud-synced.
        /// </summary>
        public override bool CloudSave { get { return false; } }
        public override SaveWriteType WriteType { get { return SaveWriteType.Binary; } }
        public override string Filename { get { return "Settings.cfg"; } }
        
        //--------------------------------------------------------------------------------
        // Functions
        //--------------------------------------------------------------------------------
        public SettingsSaveGame() {
            // Hold back gamepad initialisation until the settings are loaded
            GamePad.DelayInit = true; 
        }
        /// <summary>
        /// Runs after all properties are loaded. Stale mappings are cleared first, then the pad is
        /// refreshed and released, then the language is applied.
        /// </summary>
        public override void DoneLoading() {
            base.DoneLoading();
            // V1.3 : Delete invalid button configuration file to start a brand new session
            // (I don't know why we've invalid controller mappings for old xbox wireless gamepad)
            if ((this.currentVersion <= 3) && (ControllerMappings.Count > 0)) {
                // Delete invalid controller bindings
                ControllerMappings.Clear();
            }
            // Re-apply ini polling and gamepad configuration to gamepad state
            GamePad.RefreshButtonsAndMappings();
            // Pairs with the DelayInit set in the constructor. Pads initialise only after the
            // loaded bindings and mappings are in place.
            GamePad.DelayInit = false;
            // Apply selected language
            LocManager.Singleton.SetLanguage(this.languageCodeName);
            // The next save is written as version 4, whatever version was loaded.
            this.currentVersion = CURRENTVERSION;
        }
    }
}
