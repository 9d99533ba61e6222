/*
 * Declares a trigger subtype that adds nothing, inheriting Trigger's zone, target notification and
 * activation cooldown unchanged.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Game.HUD;
using Paris.Game.Actor;

namespace Paris.Game.Actor.Triggers
{
    public class GoalTrigger : Trigger
    {
        public GoalTrigger()
        {
        }
    }
}
