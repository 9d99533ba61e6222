/*
 * Subscribes an object to broadcast messages when it is constructed. Its handler passes everything
 * on to the base ParisObject processing unchanged.
 */
using Paris;
using Paris.Engine;
using Paris.Engine.Messaging;

namespace Paris {
    public class MessageDispatcher : ParisObject {
        public MessageDispatcher() {
            LinkMessage((int)MessageType.MSG_BROADCAST);
        }
        public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param) {
            base.ProcessMessage(sender, messageType, param);
        }
    }
}
