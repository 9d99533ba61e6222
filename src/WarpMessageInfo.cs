/*
 * Message payload carrying a single 2D game object reference.
 */
using Paris.Engine;
using Paris.Engine.Messaging;

namespace Paris
{
    public class WarpMessageInfo : MessageExtraInfo
    {
        public GameObject2d gameObject;
    }
}
