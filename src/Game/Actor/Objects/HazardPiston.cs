/*
 * A piston variant of HazardSpout. It reuses the timer, Direction, rotation and two-state FSM of
 * its base but plays the piston animations. Idle shows CutterUp, or CutterDown in the editor, and
 * uses the base tick to wait SpoutDelay before switching to Spout. Spout starts on CutterUpIdle,
 * holds it for SpoutDuration, steps to CutterDown, and returns to Idle when that finishes. Its
 * vulnerability box is rotated like the attack box. DoDamage records each damage ID once and never
 * reports damage taken.
 */
using Paris.AnimationData;

using Paris.Engine.Physic;
using Paris.Engine;
using Microsoft.Xna.Framework;
using Paris.System.FSM;
using Paris.Engine.Context;
using Paris.Damage;


namespace Paris.Game.Actor.Objects
{
    class HazardPiston : HazardSpout
    {
        #region Public methodes
        public HazardPiston()
        {
        }

        #region Overrides
        public override void Init()
        {
            base.Init();
        }


        // Triggered, not a Damager
        // We need to update animation only 
        public override CollisionMask GetVulnerabilityType()
        {
            return CollisionMask.ExplosionNoDmg;
        }

        public override Rectangle GetVulnerabilityBox()
        {
            // The animator's box is authored for Direction Up. It is moved to local space, rotated
            // by TurnRect, and moved back.
            Rectangle rect = ParisMath.Offset(this.Animator.GetVulnerabilityBox(), -Position);

            return ParisMath.Offset(TurnRect(rect, Direction), Position);
        }

        public override bool DoDamage(GameObject2d hurtFrom, DamageInfo dmg)
        {
            // A damage ID already seen is ignored. A new one is recorded. Either way the result is
            // false, so no damage is applied.
            if (HitAlreadyProcessed(dmg.DamageID))
            {
                return false;
            }
            AddHitToProcessed(dmg.DamageID);

            return false;
        }
        #endregion

        #region FSM state
        public override void StateIdle(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        // The base Enter is not called, so visibility and pause are left unchanged
                        // here, unlike in HazardSpout's Idle.
                        this.mTimer = 0;
                        if (!ContextManager.Singleton.EditorMode)
                        {
                            this.Animator.CurrentAnimation = (int)PistonAnimList.CutterUp;
                        }
                        else
                        {
                            this.Animator.CurrentAnimation = (int)PistonAnimList.CutterDown;
                        }

                        
                        UpdateAnimationRotation();
                    }
                    break;
                case FSM.StateStep.Tick:
                    // The base tick adds time to mTimer and switches to Spout once it exceeds
                    // SpoutDelay.
                    base.StateIdle(stateStep, deltaTime);
                    break;
            }
        }

        public override void StateSpout(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    {
                        this.Animator.CurrentAnimation = (int)PistonAnimList.CutterUpIdle;
                        UpdateAnimationRotation();
                    }
                    break;
                case FSM.StateStep.Tick:

                    {
                        // Each step advances CurrentAnimation by one, and the next tick handles
                        // the new value in this switch. Any value not listed throws.
                        switch ((PistonAnimList)this.Animator.CurrentAnimation)
                        {
                            case PistonAnimList.CutterUp:
                                if (this.Animator.Finished)
                                {
                                    this.Animator.CurrentAnimation ++;
                                    UpdateAnimationRotation();
                                }
                                break;
                            case PistonAnimList.CutterUpIdle:
                                if (this.mTimer > this.SpoutDuration)
                                {
                                    this.Animator.CurrentAnimation++;                               
                                    UpdateAnimationRotation();
                                }
                                else
                                {
                                    this.mTimer += deltaTime;
                                }
                                break;
                            case PistonAnimList.CutterDown:
                                if (this.Animator.Finished)
                                {
                                    // Returning to Idle resets mTimer and shows CutterUp again
                                    // outside the editor.
                                    this.mFsm.ChangeState((byte)HazardSpoutStates.Idle);
                                }
                                break;
                            default :
                                throw new global::System.IndexOutOfRangeException();
                        }
                    }
                    break;
            }
        }
        #endregion
        #endregion 
    }
}
