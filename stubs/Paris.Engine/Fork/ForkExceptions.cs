// Stand-in for the missing Paris engine: the MonoGame fork's exceptions for a failed OpenAL start and a missing GL extension.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public class OpenALInitException : Exception
    {
    }
}

namespace Microsoft.Xna.Framework.Graphics
{
    public class MonoGameUnsupportedGLExtension : Exception
    {
        public string ExtensionName { get; set; }
    }
}
