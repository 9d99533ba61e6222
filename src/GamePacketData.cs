/*
 * Provides an empty array of game-specific network packets.
 */
using Paris.Engine.System.Networking;
using Paris.Engine.System;

namespace Paris {
    public static class GamePacketData {
        public static readonly PacketBase[] GAMEPACKETS = new PacketBase[0];
    }
}
