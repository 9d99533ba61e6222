using Paris.Engine;
using Paris.Engine.Input;
using Paris.Engine.Messaging;
using Paris.Engine.Save;
using Paris.Engine.System;
using Paris.Engine.System.Localisation;
using Paris.Engine.System.Achievements;
using System;
using System.IO;
using Paris.Engine.System.Leaderboards;
using Paris.Game.System;

namespace Paris.Game {
    /// <summary>
    /// SaveGame stores the state of a single player.
    /// </summary>
	[Serializable]
	public class SaveGame : PlayerSave {
        /// <summary>
        /// Stamped into version after every successful Read, so the next Write stores this value.
        /// </summary>
        public const int SAVEGAME_CURRENTVERSION = 0;
        public int version; // Default value = 0

        // Palette
        private byte playerPalette;

        // Stars
        private int stars;

        // Experience (not used)
        private int experienceLevel;
        private int experience;

        // Options
        private int difficulty = 1;
        private bool vibrate = true;
        private bool padSpeaker = true;

        // Filename : GameSave<PlayerIndex>_<Slot>.sav
        public override string Filename {
            // Example: player index 1, slot 2 gives "GameSave1_2.sav".
            get { return "GameSave" + PlayerIndex + "_"
                + SaveSlot + ".sav"; }
        }

        // Accessors
        public int Difficulty {
            get { return this.difficulty; }
            set { this.difficulty = value; }
        }
        public byte PlayerPalette {
            get { return this.playerPalette; }
            set { this.playerPalette = value; }
        }
        public bool Vibration {
            get { return this.vibrate; }
            set { this.vibrate = value; }
        }
        public bool PadSpeaker {
            get { return this.padSpeaker; }
            set { this.padSpeaker = value; }
        }
        public int Stars {
            get { return this.stars; }
            set { this.stars = value; }
        }
        public int ExperienceLevel {
            get { return this.experienceLevel; }
            set { this.experienceLevel = value; }
        }
        public int Experience {
            get { return this.experience; }
            set { this.experience = value; }
        }
        
        /// <summary>
        /// A new save starts from the defaults in Reset until Read overwrites them.
        /// </summary>
        public SaveGame(int playerIndex) : base(playerIndex) {
            Reset();
        }
        /// <summary>
        /// Defaults are 100 stars and palette A, with vibration and pad speaker on.
        /// </summary>
        public override void Reset() {
            base.Reset();
            
            // Reset options
            this.vibrate = true;
            this.padSpeaker = true;
            this.playerPalette = (byte)Actor.Player.Palettes.A;
            this.stars = 100;

            // Reset XP
            this.experienceLevel = 0;
            this.experience = 0;
        }
        /// <summary>
        /// Field order here is the file layout, and Read must mirror it exactly. An added, removed
        /// or reordered field shifts everything after it.
        /// </summary>
        public override void Write(BinaryWriter i_writer) {
            base.Write(i_writer);

            // Write our version
            i_writer.Write(version);

            // The username is present only when a leaderboard manager exists. Read uses the same
            // test, so a file reads back correctly only if that presence matches on both sides.
            if (LeaderboardManagerBase.Singleton != null) {
                i_writer.Write(LeaderboardManagerBase.Singleton.Username);
            }

            // Write our achievement state
            i_writer.Write(AchievementLockState.Length);
            // Thread Safe
            lock (AchievementManager.Singleton.ThreadLock) {
                foreach (LockState lockState in AchievementLockState) {
                    i_writer.Write((int)lockState);
                }
            }

            // Save Game Specific
            i_writer.Write(this.difficulty);
            // GameInfo's Singleton
            GameInfo.Singleton.Write(i_writer);

            // Player info archiving
            i_writer.Write(this.playerName);
            i_writer.Write(this.playerPalette);
            i_writer.Write(this.vibrate);
            i_writer.Write(this.padSpeaker);
            // Two zero ints keep the layout fixed. Read consumes and discards them.
            i_writer.Write(0);
            i_writer.Write(0);

            // Stars
            i_writer.Write(this.stars);

            // Experience level and xp
            i_writer.Write(this.experienceLevel);
            i_writer.Write(this.experience);

            // PlayerStats Singleton
            base.WriteStats(i_writer);

            // We're done writing !
            loaded = true;
        }
        /// <summary>
        /// Returns false and falls back to defaults when the base header fails. Otherwise every
        /// field is read in Write's order.
        /// </summary>
        public override bool Read(BinaryReader i_reader) {
            if (base.Read(i_reader)) {
                // Get our version
                this.version = i_reader.ReadInt32();

                // Username has to be read before achievements data since our leaderboard state changes
                // based on our name (so we can make unlocking achievements work based on leaderboard
                // used since GFWL can only sync based on leaderboard)
                if (LeaderboardManagerBase.Singleton != null) {
                    LeaderboardManagerBase.Singleton.Username = i_reader.ReadString();
                }

                // Read our achievement state
                int lockStateSize = i_reader.ReadInt32();
                // Thread Safe
                lock (AchievementManager.Singleton.ThreadLock) {
                    for (int i = 0; i < lockStateSize; ++i) {
                        LockState lockState = (LockState)i_reader.ReadInt32();
                        // Extra stored entries are read and dropped to stay in step with the
                        // stream. Entries the file lacks keep their current lock state.
                        if (i < AchievementLockState.Length) {
                            AchievementLockState[i] = lockState;
                        }
                    }
                }

                // Save Game Specific
                this.difficulty = i_reader.ReadInt32();
                // GameInfo's Singleton
                GameInfo.Singleton.Read(i_reader);

                 // Player info unarchiving
                this.playerName = i_reader.ReadString();
                this.playerPalette = i_reader.ReadByte();
                this.vibrate = i_reader.ReadBoolean();
                this.padSpeaker = i_reader.ReadBoolean();
                i_reader.ReadInt32(); i_reader.ReadInt32(); // -
               
                // Stars
                this.stars = i_reader.ReadInt32();

                // Experience level and xp
                this.experienceLevel = i_reader.ReadInt32();
                this.experience = i_reader.ReadInt32();

                // PlayerStats Singleton
                base.ReadStats(i_reader);

                // We're done reading !
                this.version = SAVEGAME_CURRENTVERSION;
                return true;
            } else {
                // Ooops sorry :(
                Reset();
            }
            return false;
        }

        /// <summary>
        /// Name and palette go first. ReadPacket reads them in the same order before the base data.
        /// </summary>
        public override void WritePacket(BinaryWriter i_writer, PlayerInfo i_playerInfo) {
            // Write player name (for multiplayer usage)
            i_writer.Write(this.PlayerName);
            // Write player palette
            i_writer.Write(this.playerPalette);

            // Write the rest
            base.WritePacket(i_writer, i_playerInfo);
        }
        public override void ReadPacket(BinaryReader i_reader) {
            // Read player name (for multiplayer usage)
            this.playerName = i_reader.ReadString();
            // Read player palette
            this.playerPalette = i_reader.ReadByte();

            // Read the rest
            base.ReadPacket(i_reader);
        }
    }
}
