/*
 * Drives the in-game HUD: it loads a menu layout, looks up its controls by name, and on each tick
 * copies health, fuel and distance from GameInfo into them. A four-state FSM runs events.
 * StartEvent enters Dialog, which steps through the event's lines on a timer or an Accept press,
 * then either returns to Idle or, through StartMiniGame, passes through a one-tick transition into
 * Minigame. The Minigame state resets the chosen minigame on entry, ticks and renders it, and when
 * it finishes applies a reward based on the NPC type and returns to Idle. Init must run before
 * Tick or the render calls, because it creates the controls and registers the states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

using Paris;
using Paris.Payload;
using Paris.Menu;
using Paris.Engine;
using Paris.Engine.Scene.HUD;
using Paris.Engine.Context;
using Paris.Engine.Menu;
using Paris.Engine.Menu.Control;
using Paris.Engine.Graphics;
using Paris.Game.Data;
using Paris.System.FSM;
using Paris.Game.Actor;
using Paris.Game.System.Minigames;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.System;
using Paris.Engine.Messaging;

namespace Paris.Game.HUD
{
    class MainHUD : GameHUD
    {
        /// <summary>
        /// States are registered in Init in the order of the States enum, and every SetState or
        /// ChangeState call passes a States value cast to byte, so keep the two in step when adding
        /// a state.
        /// </summary>
        private FSM fsm = new FSM();
        private GameMenu m_menu; ///< The body of this HUD
        private AnimatedObjectControl m_dialog;
        private AnimatedObjectControl m_face;
        private AnimatedObjectControl m_heartAnim;
        private FloatTextControl m_heartValue;
        private FloatTextControl m_kmIntValue;
        private FloatTextControl m_kmDecValue;
        private MenuTextureControl m_fuelLight;

        /// <summary>
        /// Index into m_minigames, taken from a MiniGameId cast to int, so only ids below the list
        /// count (two entries) select a minigame.
        /// </summary>
        private int m_currentMiniGame = 0;
        /// <summary>
        /// Event being played, and the index of its current entry in EVENTDATA.EVENT[event].Lines;
        /// Dialog's Enter resets the index to 0.
        /// </summary>
        private Events m_currentEvent;
        private int m_currentEventLine = 0;
        /// <summary>
        /// NPC tied to the current event; when null, the minigame runs with no activity calls and
        /// no reward.
        /// </summary>
        NPC m_npc = null;

        /// <summary>
        /// Filled once by FindMiniGames; list positions are used directly as MiniGameId values.
        /// </summary>
        List<MiniGameBase> m_minigames =new List<MiniGameBase>();

        
        enum States
        {
            Idle,
            Dialog,
            TransitionToMinigame,
            Minigame
        }


        /// <summary>
        /// True when no dialog or minigame is under way.
        /// </summary>
        public bool IsIdle
        {
            get
            {
                return fsm.IsInState((byte)States.Idle);
            }
        }

        /// <summary>
        /// Initialisation of the HUD; you can add messages and states if you'd like.
        /// </summary>
        public override void Init()
        {
            base.Init();

            // The layout must contain each of these named controls with the type it is cast to; a
            // missing name gives a null that the following property sets dereference.
            m_menu = ContextManager.Singleton.LoadContent<GameMenu>("Menu/Project/MainHUD");
            m_dialog = (AnimatedObjectControl)m_menu.GetGameObjectByName("Dialog");
            m_face = (AnimatedObjectControl)m_menu.GetGameObjectByName("FaceControl");
            m_face.Visible = false;
            m_kmIntValue = (FloatTextControl)m_menu.GetGameObjectByName("KmInt");
            // Pads whole kilometres to six digits, e.g. 42 shows as 000042.
            m_kmIntValue.Format = "{0:000000}";
            m_kmDecValue = (FloatTextControl)m_menu.GetGameObjectByName("KmDec");
            m_heartValue = (FloatTextControl)m_menu.GetGameObjectByName("HealthNumber");
            m_heartAnim = (AnimatedObjectControl)m_menu.GetGameObjectByName("HealthHeart");
            // Base heartbeat speed; Tick raises it as health falls.
            m_heartAnim.Animator.PlaySpeed = 1.0f;
            m_heartValue.Format = "{0:000}";
            m_heartValue.Value = GameInfo.Singleton.SandraHP;
            m_fuelLight = (MenuTextureControl)m_menu.GetGameObjectByName("FuelLight");
            m_fuelLight.Visible = false;


            // Subscribes to the screen-shake messages handled in ProcessMessage.
            LinkMessage(((int)PayloadType.SCREENSHAKE));
            fsm.AddState(new FSM.State(StateIdle));
            fsm.AddState(new FSM.State(StateDialog));
            fsm.AddState(new FSM.State(StateTransitionToMinigame));
            fsm.AddState(new FSM.State(StateMinigame));
            fsm.SetState((byte)States.Idle);

            // Built last, once the states exist; StartMiniGame later picks from this list.
            FindMiniGames();
        }

        /// <summary>
        /// Process messages that were sent to us. The switch only has one type.
        /// </summary>
        public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
        {
            base.ProcessMessage(sender, messageType, param);
            switch (((PayloadType)messageType))
            {
                case PayloadType.SCREENSHAKE:
                    {
                        // The payload is cast to a Bus crash info, so only that type may be sent
                        // with SCREENSHAKE. Strength scales with weight: a weight of 100 gives
                        // fWeight 0.5, a shake vector of (9,15) and a second argument of 0.35.
                        Actor.Bus.CrashExtraInfo info = (Actor.Bus.CrashExtraInfo)param;
                        float fWeight = info.Weight / 200.0f;
                        AttachedCam.ApplyCameraShake(new Vector2(18,30) * fWeight, 0.7f * fWeight);
                        break;
                    }
            }
        }

        void FindMiniGames()
        {
            // The count check keeps repeated calls from adding duplicates; the order of the Add
            // calls fixes the indices, 0 for DDR and 1 for Tap.
            if (m_minigames.Count == 0)
            {
                m_minigames.Add(new DDRMinigame());
                m_minigames[0].Init();

                m_minigames.Add(new TapMinigame());
                m_minigames[1].Init();
            }
        }
        public void StartEvent(Events evt, NPC npc)
        {

            // Events.Count acts as the "no event" value and leaves the current state untouched.
            if (evt == Events.Count)
                return;
            m_npc = npc;
            m_currentEvent = evt;
            fsm.ChangeState((byte)States.Dialog);

        }

        public void StartMiniGame(MiniGameId id)
        {
            // No range check here; the id is used as a list index when the Minigame state is
            // entered.
            m_currentMiniGame = (int)id;
            // Goes through the transition state, which moves on to Minigame at its first Tick.
            fsm.ChangeState((byte)States.TransitionToMinigame);
        }
        /// <summary>
        /// Runs maintenance tick on this HUD. We also make sure we tick our FSM.
        /// </summary>
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            // The menu ticks before the FSM, so a state change made this tick takes effect after
            // the layout has updated.
            m_menu.Tick(deltaTime);
            fsm.Tick(deltaTime);
            
            // Heartbeat speeds up as health drops: 100 HP gives 1.0, and 40 HP gives 1 + 60/30 =
            // 3.0. Health above 100 slows it below 1; 130 HP gives 0.
            m_heartAnim.Animator.PlaySpeed  = 1.0f + (100 - GameInfo.Singleton.SandraHP) / 30.0f;
            m_heartValue.Value = GameInfo.Singleton.SandraHP;

            // Low-fuel warning shows while fuel is under 10.
            m_fuelLight.Visible = (GameInfo.Singleton.Fuel < 10.0f);

            // Tenths digit: a distance of 12.37 gives 123.7 % 10 = 3.7, shown as 3, while the
            // integer part shows as 000012.
            m_kmDecValue.Value = (int)((GameInfo.Singleton.DistanceTravelled * 10) % 10);
            m_kmIntValue.Value = (int)GameInfo.Singleton.DistanceTravelled;
        }

        /// <summary>
        /// Render under the actual game view.
        /// </summary>
        public override void RenderUnderGame()
        {
            base.RenderUnderGame();
            // The FSM renders after the menu body, so the dialog state or a minigame draws after
            // the HUD layout.
            m_menu.Render();
            fsm.Render();
        }

        /// <summary>
        /// Idle does nothing in any step; the HUD only shows stats from Tick.
        /// </summary>
        public void StateIdle(FSM.StateStep i_stateStep, float i_fDeltaTime)
        {
            switch (i_stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        break;
                    }
                case FSM.StateStep.Render:
                    {
                        break;
                    }
                case FSM.StateStep.Tick:
                    {
                        break;
                    }
                case FSM.StateStep.Exit:
                    {
                        break;
                    }
            }
        }
        /// <summary>
        /// Works as a one-tick delay: Enter, Render and Exit do nothing, and the first Tick
        /// switches to Minigame.
        /// </summary>
        public void StateTransitionToMinigame(FSM.StateStep i_stateStep, float i_fDeltaTime)
        {
            switch (i_stateStep)
            {
                default:
                    {
                        break;
                    }
                case FSM.StateStep.Tick:
                    {
                        // Leave transition state
                        fsm.ChangeState((byte)States.Minigame);
                        break;
                    }
            }
        }



        public void StateMinigame(FSM.StateStep i_stateStep, float i_fDeltaTime)
        {
            switch (i_stateStep)
            {
                default:
                    {
                        break;
                    }
                case FSM.StateStep.Enter:
                    {
                        // Minigame instances are reused across plays, so each entry resets the
                        // selected one before its first tick.
                        m_minigames[m_currentMiniGame].Reset();
                        if (m_npc != null)
                        {
                            m_npc.StartActivity();
                        }
                        break;
                    }
                case FSM.StateStep.Exit:
                    {
                        break;
                    }
                case FSM.StateStep.Tick:
                    {
                        // A true return from Tick means the minigame finished. A Worker spawns a
                        // FuelTank only when the current context is a TerminusContext, Sandra
                        // gains 15 HP with no cap applied here, and other NPC types get nothing.
                        if (m_minigames[m_currentMiniGame].Tick(i_fDeltaTime))
                        {
                            if (m_npc != null)
                            {
                                switch (m_npc.NPCT)
                                {
                                    case NPC.NPCType.Worker:
                                        if (ContextManager.Singleton.CurrentContext is TerminusContext)
                                        {
                                            TerminusContext t = (TerminusContext)ContextManager.Singleton.CurrentContext;
                                            t.SpawnItemInRandomLane("FuelTank");
                                        }
                                        break;
                                    case NPC.NPCType.Sandra:
                                        GameInfo.Singleton.SandraHP += 15;
                                        break;
                                }

                                // Pairs with StartActivity on Enter; it is called whatever the NPC
                                // type.
                                m_npc.DoneActivity();
                            }

                            fsm.ChangeState((byte)States.Idle);
                        }
                        break;
                    }
                case FSM.StateStep.Render:
                    {
                        m_minigames[m_currentMiniGame].Render();
                        break;
                    }
            }
        }

        /// <summary>
        /// A line's Face and Text values select animations in the two controls; resetting the timer
        /// gives each new line its full three seconds.
        /// </summary>
        void SetEventLine()
        {
            m_face.Animator.CurrentAnimation = (int)EVENTDATA.EVENT[(int)m_currentEvent].Lines[m_currentEventLine].Face;
            m_dialog.Animator.CurrentAnimation = (int)EVENTDATA.EVENT[(int)m_currentEvent].Lines[m_currentEventLine].Text;
            m_fLocalTimer = 0.0f;
        }
        float m_fLocalTimer = 0.0f;
        public void StateDialog(FSM.StateStep i_stateStep, float i_fDeltaTime)
        {
            switch (i_stateStep)
            {
                default:
                    {
                        break;
                    }
                case FSM.StateStep.Enter:
                    {
                        m_currentEventLine = 0;
                        m_face.Visible = true;
                        SetEventLine();
                        break;
                    }
                case FSM.StateStep.Tick:
                    {
                        // The host player's controller is cast to MainController, so Accept only
                        // works with that controller type; with no controller, lines advance on
                        // the timer alone.
                        m_fLocalTimer += i_fDeltaTime;
                        bool bAccept = false;
                        if (Engine.System.PlayerManager.Singleton.HostPlayer.Controller != null)
                        {
                            bAccept = ((Game.Controller.MainController)Engine.System.PlayerManager.Singleton.HostPlayer.Controller).Accept();
                        }
                        if (m_fLocalTimer > 3.0f || bAccept) // Could use Skip or Accept.
                        {
                            m_currentEventLine++;
                            // Past the last line: for an event with two lines, advancing from
                            // index 1 makes the index 2, which is at least Count. The instruction
                            // flag is then set, and the event's MG either starts a minigame or,
                            // when it equals MiniGameId.Count, returns to Idle.
                            if (m_currentEventLine >= EVENTDATA.EVENT[(int)m_currentEvent].Lines.Count)
                            {
                                if (m_currentEvent == Events.Instruction)
                                {
                                    GameInfo.Singleton.PlayedInstructions = true;
                                }
                                if (EVENTDATA.EVENT[(int)m_currentEvent].MG != MiniGameId.Count)
                                {
                                    // Leaving Dialog through StartMiniGame still runs Exit, which
                                    // hides the face.
                                    StartMiniGame(EVENTDATA.EVENT[(int)m_currentEvent].MG);
                                }
                                else
                                {
                                    fsm.ChangeState((byte)States.Idle);
                                }

                            }
                            else
                            {
                                SetEventLine();
                            }
                        }
                        break;
                    }
                case FSM.StateStep.Exit:
                    {
                        // Runs on every way out of Dialog, to either Idle or the transition.
                        m_face.Visible = false;
                        break;
                    }
            };
        }
    }
}
