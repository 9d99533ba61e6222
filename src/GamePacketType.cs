using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine;
using Paris.Engine.System.Saves;
using Paris.System.Security;
using Paris.Engine.System.Input;
using Paris.Engine.System.Localisation;
using Paris.System.Collision;
using Paris.Engine.Graphics;
using Paris.Engine.System;
using Paris.Engine.Database;
using Paris.Engine.Graphics.ColorEffectAnims;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Paris.System;
using Paris.Game;
using Paris.Game.Menu;
using Paris.Game.Menu.PinballMenu;
using Paris.Game.Attribs;
using Paris.System.Helper;
using Paris.Game.Data;
using Paris.Game.Controller;
using Paris.System.Input;
using Paris.Game.Menu.Options;
using Paris.System.Resources;
using Paris.Engine.Serialization;
using Paris.Engine.Input;
using Paris.Engine.System.Notifications;
using Paris.Engine.System.Serializer;
using Paris.Engine.System.Leaderboards;
using MonoGame;
using Paris.Engine.System.Achievements;
using System.Xml.Serialization;
using Paris.System.Localisation;
using Paris.Engine.System.Networking.SystemDialog;
using Paris.Engine.System.Networking.SimulatedNetwork;
using Paris.Game.Menu.Lobby;
using Paris.Engine.Save;
using Paris.System.Resources.Shaders;
using Microsoft.Xna.Framework.Utilities;
using NLog;
using Paris.Engine.Webservice;

#region RetailCode

namespace Paris
{
    /// <summary>
    /// Values of must be the same as GamePacket
    /// </summary>
    public enum GamePacketType
    {
        Count = 9,
    }
}

#endregion
