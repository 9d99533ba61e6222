// Stand-in for the missing Paris engine: networking with no peers (hosting works locally, a search finds no sessions).
using System.Collections.Generic;
using System.IO;
using Paris.Engine.Messaging;

namespace Paris.Engine.System.Networking
{
    public enum NetworkSessionState
    {
        None,
        Lobby,
        Playing
    }

    public enum NetworkGameType
    {
        MultiPlayerCoOp
    }

    // Engine packet ids; the game's packets are numbered after Count.
    public enum ParisPacket : byte
    {
        ADD_PLAYER,
        REQUEST_SAVE,
        Count
    }

    public class PacketBase
    {
        public virtual void Write(BinaryWriter i_writer, MessageInfo i_info)
        {
        }
    }

    public class PacketMan
    {
        public List<PacketBase> GamePackets { get; } = new List<PacketBase>();

        // Packets written since the last tick (there is nobody to send them to).
        public MemoryStream Outgoing { get; } = new MemoryStream();

        public void AddGamePackets(PacketBase[] i_packets)
        {
            GamePackets.AddRange(i_packets);
        }

        public void Write(byte i_type, MessageInfo i_info, bool i_reliable)
        {
            BinaryWriter writer = new BinaryWriter(Outgoing);
            writer.Write(i_type);
            if (i_type >= (byte)ParisPacket.Count)
            {
                GamePackets[i_type - (byte)ParisPacket.Count].Write(writer, i_info);
            }
        }
    }

    public class NetworkManagerBase
    {
        private bool createReady;
        private bool lobbyListReady;

        public static NetworkManagerBase Singleton { get; } = new NetworkManagerBase();

        public PacketMan PacketMan { get; } = new PacketMan();
        public NetworkSessionState CurrentNetState { get; private set; }
        public bool IsConnected => CurrentNetState != NetworkSessionState.None;
        public bool IsHost { get; private set; }
        public Dictionary<string, object> LobbyList { get; } = new Dictionary<string, object>();

        public void HostGame(NetworkGameType i_type, int i_maxPlayers)
        {
            IsHost = true;
            CurrentNetState = NetworkSessionState.Lobby;
            createReady = true;
        }

        // Reports the hosted session once.
        public bool IsCreateGameReady()
        {
            bool ready = createReady;
            createReady = false;
            return ready;
        }

        public void FindGames()
        {
            LobbyList.Clear();
            lobbyListReady = true;
        }

        public bool IsLobbyListReady()
        {
            return lobbyListReady;
        }

        // Only sessions from LobbyList can be joined, and a search finds none.
        public void JoinGame(object i_session)
        {
        }

        public bool IsJoinGameReady()
        {
            return CurrentNetState == NetworkSessionState.Lobby && !IsHost;
        }

        public void Disconnect()
        {
            CurrentNetState = NetworkSessionState.None;
            IsHost = false;
        }

        public void Dispose()
        {
            Disconnect();
        }

        public void Tick(float deltaTime)
        {
            PacketMan.Outgoing.SetLength(0);
        }
    }
}
