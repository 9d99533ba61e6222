// Stand-in for the missing Paris engine: messages between objects (extra infos, the broadcast system, engine message ids).
using System.Collections.Generic;
using Paris.Engine.System;

namespace Paris.Engine.Messaging
{
    public class MessageExtraInfo
    {
    }

    public class JoinLeaveGameExtraInfo : MessageExtraInfo
    {
        public PlayerInfo PlayerInfo { get; set; }

        public JoinLeaveGameExtraInfo(PlayerInfo playerInfo)
        {
            PlayerInfo = playerInfo;
        }
    }

    /// <summary>A message as sent over the network (there are no peers to read it here).</summary>
    public class MessageInfo
    {
        public MessageInfo(ParisObject sender, MessageExtraInfo extraInfo, int messageType)
        {
        }
    }

    /// <summary>Delivers broadcast messages to the objects linked to their type.</summary>
    public class MessageSystem
    {
        public static MessageSystem Singleton { get; } = new MessageSystem();

        private readonly Dictionary<int, List<ParisObject>> listeners = new Dictionary<int, List<ParisObject>>();

        internal void Link(int messageType, ParisObject listener)
        {
            if (!listeners.TryGetValue(messageType, out List<ParisObject> list))
            {
                list = new List<ParisObject>();
                listeners[messageType] = list;
            }
            if (!list.Contains(listener))
            {
                list.Add(listener);
            }
        }

        internal void Unlink(ParisObject listener)
        {
            foreach (List<ParisObject> list in listeners.Values)
            {
                list.Remove(listener);
            }
        }

        /// <summary>networked: also send to the peers; there are none in the stand-in.</summary>
        public void SendMessage(ParisObject sender, int messageType, MessageExtraInfo param, bool networked)
        {
            if (listeners.TryGetValue(messageType, out List<ParisObject> list))
            {
                foreach (ParisObject listener in list.ToArray())
                {
                    listener.ProcessMessage(sender, messageType, param);
                }
            }
        }
    }
}

namespace Paris.Messaging
{
    /// <summary>Engine message ids (0-8; the game's MessageType starts at 9).</summary>
    public static class Messages
    {
        public const int TRIGGER_COLLIDES_OBJECT = 7;
    }
}

namespace Paris.Payload
{
    /// <summary>Engine message ids carried with a payload (extra info).</summary>
    public enum PayloadType
    {
        SCREENSHAKE = 8,
    }
}
