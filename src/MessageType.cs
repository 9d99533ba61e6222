/*
 * Numbers the message kinds, with an explicit jump that leaves a gap in the sequence of values.
 */
using Paris.Engine.Audio;
using Paris.Engine.Context;
using Paris.Engine;
using Paris.Engine.System.Localisation;
using Paris.Engine.Graphics;
using Paris.Engine.System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Paris.System;
using Paris.Game;
using Paris.Game.Menu;
using Paris.System.Helper;
using Paris.Game.Data;
using Paris.Game.Controller;
using Paris.System.Input;
using Paris.Engine.Input;
using Paris.Engine.System.Serializer;
using Paris.Engine.System.Leaderboards;
using MonoGame;
using Paris.Engine.System.Achievements;
using System.Xml.Serialization;
using Paris.Engine.System.Networking;

#region RetailCode

namespace Paris
{
    /// <summary>
    /// Values of must be the same as MessageType
    /// </summary>
    public enum MessageType
    {
        MSG_BROADCAST = 0,
        Impact,
        BonusEffect,
        /// <summary>
        /// Trigger restarts numbering at 9, so values 3 to 8 have no name; DidDamage is then 10 and
        /// Crashed 15.
        /// </summary>
        Trigger = 9,
        DidDamage,
        Died,
        StartingMission,
        Pickup,
        HookAttached,
        Crashed,

        /// <summary>
        /// Count comes out as 16, one past Crashed, rather than the ten named members.
        /// </summary>
        Count
    }
}

#endregion
