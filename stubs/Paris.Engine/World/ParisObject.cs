// Stand-in for the missing Paris engine: ParisObject, the base of game objects, menu objects and contexts (init and messages).
using Paris.Engine.Messaging;

namespace Paris.Engine
{
    public class ParisObject
    {
        public virtual void Init()
        {
        }

        public virtual void Uninit()
        {
            MessageSystem.Singleton.Unlink(this);
        }

        /// <summary>Receive the messages of this type that are sent to no one in particular.</summary>
        public void LinkMessage(int messageType)
        {
            MessageSystem.Singleton.Link(messageType, this);
        }

        public virtual void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
        {
        }

        /// <summary>Send a message to target, or to every object linked to the type when target is null.</summary>
        public void SendMessage(ParisObject target, int messageType, MessageExtraInfo param)
        {
            if (target != null)
            {
                target.ProcessMessage(this, messageType, param);
            }
            else
            {
                MessageSystem.Singleton.SendMessage(this, messageType, param, false);
            }
        }
    }
}
