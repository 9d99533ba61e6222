// Stand-in for the missing Paris engine: the local players, their controllers and saves.
using System;
using System.Collections.Generic;
using Paris.Engine.Controller;
using Paris.Engine.Save;
using Paris.Engine.Scene;
using Paris.System.Input;

namespace Paris.Engine.System
{
    public class PlayerInfo
    {
        public int PlayerID { get; set; }
        public byte PlayerNetID { get; set; } = 255; // no network id outside a session
        public ParisInputType Input { get; set; }
        public BaseController Controller { get; set; }
        public PlayerSave Save { get; set; }
        public GameCamera2d Camera { get; set; }
        public bool IsLocalPlayer { get; set; }
        public bool IsNetworkPlayer => !IsLocalPlayer;
    }

    public class PlayerManager
    {
        public static PlayerManager Singleton { get; } = new PlayerManager();

        public static Type SaveGameType { get; set; }
        public static Type LocalControllerType { get; set; }
        public static Type NetworkControllerType { get; set; }

        public List<PlayerInfo> Players { get; } = new List<PlayerInfo>();

        public PlayerInfo HostPlayer => Players.Find(p => p.IsLocalPlayer);

        // Synched once every remote player's save has arrived.
        public bool Synched => Players.TrueForAll(p => p.IsLocalPlayer || (p.Save != null && p.Save.Loaded));

        /// <summary>Adds a local player on that input, unless one already plays on it.</summary>
        public void AddPlayer(ParisInputType i_input)
        {
            if (Players.Exists(p => p.Input == i_input))
            {
                return;
            }
            int id = 0;
            while (Players.Exists(p => p.PlayerID == id))
            {
                id++;
            }
            BaseController controller = (BaseController)Activator.CreateInstance(LocalControllerType, true);
            controller.SetController(i_input);
            Players.Add(new PlayerInfo { PlayerID = id, Input = i_input, Controller = controller, IsLocalPlayer = true });
        }

        public void RemovePlayer(int i_playerId)
        {
            Players.RemoveAll(p => p.PlayerID == i_playerId);
        }

        public void Tick(float deltaTime)
        {
            foreach (PlayerInfo player in Players)
            {
                player.Controller?.Tick(deltaTime);
            }
        }
    }
}
