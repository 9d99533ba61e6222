/*
 * Drives a player character through a small state machine: Idle and Run follow the controller's
 * horizontal direction, and Dead is forced once the game has started and its speed drops below
 * Bus.MIN_SPEED. The controller is bound lazily in Tick from PlayerInfo once a host player exists,
 * and the base tick is skipped until then. NPC contacts are recorded in OnCollision and cleared at
 * the end of every Tick, so a talk request only acts on a contact seen since the previous tick
 * ended.
 */
using System;
using Microsoft.Xna.Framework;
using Paris;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Audio;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Input;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Game.Controller;
using Paris.Game.Data;
using Paris.Game.HUD;
using Paris.System.FSM;

namespace Paris.Game.Actor
{
    public class Player : Character
    {
        public enum Palettes { A, B, C, D }
        #region Definitions
        /// <summary>States of the player object</summary>
        protected enum PlayerStates : int
        {
            Idle = 0,
            Dead = 1,
            /// <summary>
            /// Value passed to ChangeState to enter StateRun, which AddStates registers after the
            /// base class states.
            /// </summary>
            Run = 2,
        }

        /// <summary>Run speed</summary>
        const float RUN_SPEED = 120.0f;

        #endregion

        #region Attributes

        /// <summary>Player controller</summary>
        MainController controller;

        /// <summary>
        /// NPC touched while the player had control and the NPC was ready; set by OnCollision,
        /// cleared at the end of Tick and by Reset.
        /// </summary>
        NPC npcConnection;

        /// <summary>Controller</summary>
        public MainController Controller
        {
            // Assigned together with the private controller field in Tick; the field, not this
            // property, decides whether binding has happened.
            get;
            set;
        }

        /// <summary>
        /// Must be set before Tick runs with a host player present, since the controller binding
        /// and PlayerNetID both read through it.
        /// </summary>
        PlayerInfo playerInfo;

        /// <summary>
        /// Player information, score, ID etc..
        /// </summary>
        public PlayerInfo PlayerInfo
        {
            get { return playerInfo; }
            set { playerInfo = value; }
        }

        /// <summary>
        /// Get the player net id (0 on host, 1 on client)
        /// </summary>
        public byte PlayerNetID
        {
            get { return PlayerInfo.PlayerNetID; }
        }

        /// <summary>
        /// Game camera
        /// </summary>
        public GameCamera2d Camera
        {
            get;
            set;
        }

        /// <summary>
        /// Is that player able to interact with an NPC?
        /// </summary>
        public bool HasNPCAction
        {
            get
            {
                return this.npcConnection != null;
            }
        }

        #endregion
        
        #region Methods

        /// <summary>
        /// Initialize this object.
        /// </summary>
        public override void Init()
        {
            base.Init();
            // Relies on base.Init having created BodyComponent; the player becomes a vulnerable
            // target that only collides with AI walls.
            BodyComponent.CollisionType = CollisionMask.VULNERABLE;
            BodyComponent.CollideWith = CollisionMask.AI_WALL;
        }

        /// <summary>
        /// Called when this object collides with another.. 
        /// </summary>
        /// <param name="bodyContact">body with which we collided</param>
        public override bool OnCollision(RigidBody bodyContact)
        {
            // The NPC is recorded only while the player has control and the NPC reports it is
            // ready; every contact still goes to the base handler, whose result is returned.
            if ((bodyContact.Owner is NPC) && HasControl && ((NPC)bodyContact.Owner).IsReadyForAction())
            {
                this.npcConnection = (NPC)bodyContact.Owner;
            }
            return base.OnCollision(bodyContact);
        }

        /// <summary>
        /// Add various states.
        /// </summary>
        protected override void AddStates()
        {
            base.AddStates();
            this.fsm.AddState(new FSM.State(StateRun));
        }

        /// <summary>
        /// Reset this object.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            this.npcConnection = null;
            this.fsm.SetState((byte)PlayerStates.Idle);
        }

        /// <summary>
        /// Tick the object.
        /// </summary>
        /// <param name="deltaTime">elapsed time since last tick.(in seconds)</param>
        public override void Tick(float deltaTime)
        {
            // Binding waits for PlayerManager to have a host player, and no base tick runs until
            // it succeeds.
            if (controller == null)
            {
                if (PlayerManager.Singleton.HostPlayer != null)
                {
                    // The cast requires PlayerInfo to hold a MainController; the field is never
                    // cleared in this class, so this binding runs once.
                    this.Controller = this.controller = (MainController)PlayerInfo.Controller;
                    // Matches on-screen button glyphs to the bound controller, then opens the
                    // instruction event, which requires the active HUD to be a MainHUD.
                    Renderer.Singleton.ButtonRender.CurrentPadType = controller.GetButtonType();
                    ((MainHUD)Scene2d.Active.HUD).StartEvent(Data.Events.Instruction, null);
                }
            }
            else
            {
                base.Tick(deltaTime);
                // The state check stops ChangeState from re-entering Dead on every later tick
                // while the speed stays low.
                if (GameInfo.Singleton.GameStarted && GameInfo.Singleton.Speed < Bus.MIN_SPEED)
                {
                    if (!fsm.IsInState((byte)PlayerStates.Dead))
                    {
                        fsm.ChangeState((byte)PlayerStates.Dead);
                    }
                }
                else
                {
                    // Talk is polled only while a contact is recorded; the HUD event comes from
                    // the NPC and receives the NPC itself as context.
                    if (HasNPCAction && this.controller.Talk())
                    {
                        MainHUD hud = (MainHUD)Scene2d.Active.HUD;
                        hud.StartEvent(this.npcConnection.GetEvent(), npcConnection);
                    }
                }
            }
            // Cleared on every tick, whether or not the controller is bound, so a collision must
            // renew the contact before the next Tick can use it.
            this.npcConnection = null;
        }

        /// <summary>
        /// Render this object.
        /// </summary>
        public override void Render()
        {
            base.Render();
            Renderer renderer = Renderer.Singleton;
            if (HasNPCAction)
            {
                // The prompt is drawn centred 16 units below the player whenever a contact is
                // recorded at render time.
                renderer.DrawTextAligned((int)FontData.FontType.Regular, this.Position2D + new Vector2(0, 16) , "|[x] Action", Color.White, Renderer.Alignment.Center);
            }
            
        }

        #endregion


        #region States

        /// <summary>
        /// Active state function.
        /// </summary>
        /// <param name="i_stateStep">state step</param>
        /// <param name="i_fDeltaTime">elapsed time since last tick.(in seconds)</param>
        public override void StateIdle(FSM.StateStep i_stateStep, float i_fDeltaTime)
        {
            base.StateIdle(i_stateStep, i_fDeltaTime);
            switch (i_stateStep)
            {
                case FSM.StateStep.Tick:
                    {
                        // Idle does not check HasControl: any nonzero horizontal input switches to
                        // Run, and Run checks control.
                        Vector2 vDirection = this.controller.GetRightDirection();

                        if (vDirection.X != 0)
                        {
                            fsm.ChangeState((byte)PlayerStates.Run);
                        }
                        break;
                    }
                case FSM.StateStep.Enter:
                case FSM.StateStep.INIT:
                case FSM.StateStep.Exit:
                    {
                        break;
                    }
            }
        }



        /// <summary>
        /// Running state function.
        /// </summary>
        /// <param name="i_stateStep">state step</param>
        /// <param name="i_fDeltaTime">elapsed time since last tick.(in seconds)</param>
        public void StateRun(FSM.StateStep i_stateStep, float i_fDeltaTime)
        {
            switch (i_stateStep)
            {
                case FSM.StateStep.Tick:
                    {
                        Vector2 vDirection = Vector2.Zero;
                        if (HasControl)
                        {
                            // Without control the direction stays zero, so this same tick zeroes
                            // the speed and returns to Idle.
                            vDirection = this.controller.GetRightDirection();
                        }
                       
                        // Example: X = -0.5 gives a speed of -60 on X, stored as both speed and
                        // max speed, and sets HorizontalFlipped.
                        BodyComponent.Displacement.Speed = new Vector3(vDirection.X * RUN_SPEED, 0, 0);
                        BodyComponent.Displacement.MaxSpeed = BodyComponent.Displacement.Speed;

                        if (vDirection.X == 0)
                        {
                            fsm.ChangeState((byte)PlayerStates.Idle);
                        }
                        else
                        {
                            Animator.HorizontalFlipped = vDirection.X < 0;
                        }
                        break;
                    }
                case FSM.StateStep.Exit:
                    {
                        // Clears the speed when leaving Run so the next state does not inherit the
                        // running velocity; max speed keeps its last value.
                        BodyComponent.Displacement.Speed = Vector3.Zero;
                        break;
                    }
            }
        }
        /// <summary>
        /// Dying state function.
        /// </summary>
        /// <param name="i_stateStep">state step</param>
        /// <param name="i_fDeltaTime">elapsed time since last tick.(in seconds)</param>
        public override void StateDead(FSM.StateStep i_stateStep, float i_fDeltaTime)
        {
            // The base dead handler runs first for every step, then the local timer paces the
            // explosions.
            base.StateDead(i_stateStep, i_fDeltaTime);
            switch (i_stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        this.m_fLocalTimer = 0.0f;
                        break;
                    }
                case FSM.StateStep.Tick:
                    {
                        m_fLocalTimer += i_fDeltaTime;
                        // The timer restarts at zero instead of subtracting 0.2, so the excess is
                        // lost; with 0.07 s ticks it reads 0.07, 0.14 and 0.21, and fires on the
                        // third tick.
                        if (m_fLocalTimer > 0.2f)
                        {
                            this.m_fLocalTimer = 0.0f;
                            // Each explosion goes to a point ParisMath.GetRandom takes from a
                            // fixed 176 by 65 rectangle at (0, 38), not offset by the player's
                            // position.
                            GameFX.Spawn(GameFX.Types.Explosion, ParisMath.ToVector3(ParisMath.GetRandom(new Rectangle(0, 38, 176, 65))));
                        }
                        break;
                    }
            }
        }
        #endregion

        bool HasControl
        {
            get
            {
                // Control is withheld only while the active HUD is a MainHUD that is not idle; any
                // other HUD leaves the player in control.
                if (Scene2d.Active.HUD is MainHUD)
                {
                    MainHUD hud = (MainHUD)Scene2d.Active.HUD;
                    return hud.IsIdle;
                }else
                return true;
            }
        }

        /// <summary>
        /// Seconds spent in Dead since the last explosion spawn; reset on Enter and after each
        /// spawn.
        /// </summary>
        private float m_fLocalTimer;
    }
}
