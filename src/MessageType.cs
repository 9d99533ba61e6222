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
using Paris.Game.Data.Network;
using Paris.Engine.System.Networking;
using Paris.Game.Data.Effects;
using Paris.Game.Particles;

#region RetailCode

namespace Paris
{
    /// <summary>
    /// Values of must be the same as MessageType
    /// </summary>
    public enum MessageType
    {
        Trigger = 9,
        DidDamage,
        Died,
        StartingMission,
        Pickup,
        HookAttached,
        Crashed,

        Count
    }
}

#endregion
