/*
 * Keeps game-wide state in one GameInfo instance. That state covers four per-player records, run
 * values such as speed, fuel and HP that their setters clamp, a level list loaded on first use,
 * and a randomly generated triangular graph of PlanetInfo nodes. ResetLevel rebuilds that graph
 * and resets the run. LoadPlanet and LoadHubShip choose a loading cutscene and ask the context
 * manager to switch scenes. SwitchMusic changes the song only when the name differs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Paris.Engine;
using Paris.Game.Data;
using Paris.Engine.Scene;
using Paris.Engine.Context;
using Paris.Engine.Input;
using Paris.Engine.Audio;
using Microsoft.Xna.Framework;

namespace Paris.Game
{
    public class PlanetInfo
    {
        // meta
        public Vector2 Position;
        public string Name;
        public DifficultyLevel Difficulty;
        public PlanetSize Size;
        public PlanetEnvironment Environment;
        public bool Cleared;
        public int Depth;
        /// <summary>
        /// Each entry is an index into GameInfo.Planets.
        /// </summary>
        public List<int> Neighbours; 

        /// <summary>
        /// These defaults are overwritten for every node by GeneratePlanets, apart from the
        /// position fields that method leaves alone.
        /// </summary>
        public PlanetInfo()
        {
            Position = Vector2.Zero;
            Name = "";
            Difficulty = DifficultyLevel.Easy;
            Size = PlanetSize.Small;
            Environment = PlanetEnvironment.RandomStart;
            Cleared = false;
            Depth = 0;
            Neighbours = new List<int>();
        }
        
    }


    public class GameInfo
    {
        public const int GAMEINFO_MAX_NB_PLAYERS = 4;
        public const int INVALID_MISSION = -1;
        public const string LEVEL_CONTEXT = "Paris.SPGameContext";


        /// <summary>
        /// Each construction overwrites the static singleton, so Singleton returns the most
        /// recently built GameInfo. Filling the Players slots here means none of them is null.
        /// </summary>
        public GameInfo()
        {
            singleton = this;
            m_fSpeed = 0;

            for (int i = 0; i < GAMEINFO_MAX_NB_PLAYERS; i++ )
            {
                Players[i] = new PlayerGameInfo();
            }

            planets = new List<PlanetInfo>();
        }

        // Our player
        public class PlayerGameInfo
        {
            public int HP;
            public int MaxHP;

            public int TotalCredits;
            public int CollectedCredits;

            public int DangerLevel;

            public int Shield;
            public int Battery;
            public int MaxBattery;

            public float SlowdownEnergy;        // 0 -> SlowdownMaxEnergy
            public float SlowdownMaxEnergy;
            public float SlowdownRegenDelay;

            public int ChainCounter;

            public int KeysCollected;
        }


        // 2D shit        
        public PlayerGameInfo[] Players = new PlayerGameInfo[GAMEINFO_MAX_NB_PLAYERS];


        private float m_fSpeed;
        private float m_fFuel = 100;
        private int m_iSandraHP = 100;
        public float Speed
        {
            get
            {
                return(m_fSpeed);
            }

            set
            {
                // Setting 80 stores 72 and setting -5 stores 0. Fuel and SandraHP clamp to the
                // range 0 to 100 in the same way.
                m_fSpeed = ParisMath.Clamp(value, 0, 72);
            }
        }
        public float Fuel
        {
            get
            {
                return (m_fFuel);
            }

            set
            {
                m_fFuel = ParisMath.Clamp(value, 0, 100);
            }
        }
        public int SandraHP
        {
            get
            {
                return (m_iSandraHP);
            }

            set
            {
                m_iSandraHP = ParisMath.Clamp(value, 0, 100);
            }
        }
        public static GameInfo Singleton
        {
            get
            {
                // The new instance stores itself in singleton through the constructor, so later
                // calls return that same object.
                if (singleton == null)
                    return (new GameInfo());

                return (singleton);
            }
        }
        public List<Data.LevelInfo> Levels
        {
            get
            {
                if (this.levels == null)
                    this.levels = ContextManager.Singleton.LoadContent<List<Data.LevelInfo>>("LevelInfo");

                return (this.levels);
            }
        }
        public List<PlanetInfo> Planets
        {
            get
            {
                return (this.planets);
            }
        }
        public int CurrentPlanetID
        {
            get
            {
                return (this.currentPlanetIndex);
            }
        }
        public bool PlayedInstructions
        {
            get
            {
                return playedInstructions;
            }

            set
            {
                playedInstructions = value;
            }
        }
        public bool GameStarted
        {
            get
            {
                return gameStarted;
            }

            set
            {
                gameStarted = value;
            }
        }
        public float DistanceTravelled
        {
            get
            {
                return distanceTravelled;
            }
            set
            {
                distanceTravelled = value;
            }
        }

        public void ResetLevel()
        {
            // Planets are regenerated first so that index 0 exists when it is marked cleared at
            // the end.
            GeneratePlanets();

            // reset values
            Speed = 0.0f;
            Fuel = 100.0f;
            GameStarted = false;
            distanceTravelled = 0;
            playedInstructions = false;
            currentPlanetIndex = 0;
            SandraHP = 100;

            planets[currentPlanetIndex].Cleared = true;
        }

        public void GeneratePlanets()
        {
            planets.Clear(); 

            // generate a deeper graph of planets
            int length = ParisMath.GetRandom(5, 8);
            for (int i = 0; i < length; i++)
            {
                for (int j = 0; j < i+1; j++)
                {
                    PlanetInfo planetInfo = new PlanetInfo();
                    planetInfo.Cleared = false;
                    planetInfo.Depth = i;
                    // x is the row index and y spreads the row evenly from -i/2 to +i/2. For i =
                    // 4, j = 0..4 gives y = -2, -1, 0, 1, 2. Row 0 is special-cased because j/i
                    // would divide by zero.
                    planetInfo.Position = new Vector2(i * 1.0f, i == 0 ? 0 : (((float)j / (float)i) - 0.5f) * i * 1.0f);

                    // set everything randomly except the initial planet
                    if (j == 0 && i == 0)
                    {
                        planetInfo.Cleared = true;
                        planetInfo.Size = PlanetSize.Small;
                        planetInfo.Difficulty = DifficultyLevel.Easy;
                        planetInfo.Environment = PlanetEnvironment.MoonBase;
                    }
                    else
                    {
                        planetInfo.Cleared = false;
                        planetInfo.Size = (PlanetSize)ParisMath.GetRandom(0, 2);
                        planetInfo.Difficulty = (DifficultyLevel)ParisMath.GetRandom(0, 2);
                        planetInfo.Environment = (PlanetEnvironment)ParisMath.GetRandom(1, 4);
                    }

                    planets.Add(planetInfo);
                }
            }

            // add connections
            int it = 1;
            int offset = 0;
            for (int i = 0; i < planets.Count; i++) 
            {
                PlanetInfo pi = planets[i];

                if (i == it)
                {
                    offset++;
                    it += offset + 1;
                }

                // Planets in the last row fail this test and get no neighbours; with 15 planets,
                // i=10 in row 4 gives 16.
                if(i + offset + 2 >= planets.Count) continue;

                pi.Neighbours.Add(i + offset + 1);
                pi.Neighbours.Add(i + offset + 2);
            }
        
        }
        public void LoadHubShip(bool i_bPlayAnimation)
        {
            // The cast throws InvalidCastException if the context manager is not a
            // GameContextManager. LoadPlanet has the same requirement.
            GameContextManager gcm = (GameContextManager)ContextManager.Singleton;
            gcm.SetLoadingCutscene((i_bPlayAnimation ? GameLoadingCutscene.HubShipDivider : GameLoadingCutscene.None));

            ContextManager.Singleton.SwitchToContext(
                "2d\\Level\\Scene2d\\Gym\\Dom\\HubShip",
                1.0f, Color.Black);
        }
        public void LoadPlanet(int l_planetIndex, bool i_successAnimation)
        {
            // The index is stored before the switch, so CurrentPlanetID reports the requested
            // planet from this point on.
            currentPlanetIndex = l_planetIndex;

            GameContextManager gcm = (GameContextManager)ContextManager.Singleton;
            gcm.SetLoadingCutscene((i_successAnimation ? GameLoadingCutscene.HubShipToPlanet : GameLoadingCutscene.None));

            ContextManager.Singleton.SwitchToContext(
                LEVEL_CONTEXT,
                1.0f, Color.Black);
        }
        public void SwitchMusic(String filename)
        {
            // Only a different song name stops and restarts the music, so a call naming the
            // current song leaves it playing uninterrupted.
            if(AudioManager.Singleton.CurrentSongName!=filename)
            {
                AudioManager.Singleton.StopMusic(true);
                AudioManager.Singleton.PlayMusic(filename, true);
            }
        }
        public void PlayLevelMusic()
        {
            // Hub levels get the "Hub" song and every other level type gets "Level".
            if(Scene2d.Active.TypeOfLevel==Scene2d.LevelType.Hub)
            {
                SwitchMusic("Hub");
            }
            else
            {
                SwitchMusic("Level");
            }
        }

        // Serialization
        public void Write(global::System.IO.BinaryWriter i_writer)
        {
        }
        public void Read(global::System.IO.BinaryReader i_reader)
        {
        }

        // Singleton
        private bool gameStarted;
        private static GameInfo singleton;
        private List<Data.LevelInfo> levels;
        private List<PlanetInfo> planets;
        private int currentPlanetIndex;
        private float distanceTravelled;
        private bool playedInstructions = false;
    }
}
