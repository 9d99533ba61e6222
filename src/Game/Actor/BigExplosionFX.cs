/*
 * Plays a boss-weapon or boss-death explosion burst. A pooled object is spawned at a position with
 * a Patterns value and drives its FSM into the matching state, whose Enter step fills a list of
 * ExplosionVector rays. Each Tick then runs PatternTick, which spawns one center GameFX, starts
 * each ray when the center animation reaches that ray's start frame, and extends each ray one
 * explosion at a time as the ray's latest explosion reaches a chosen frame. All spawned explosions
 * are kept in a list that GetAttackBox and GetVisibilityZone union into one rectangle. The object
 * sets itself inactive once every ray has spawned its full count; SoundItem is a small holder for
 * a sound id.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Paris.AnimationData;
using Paris.Engine;
using Paris.Engine.Scene;
using Paris.System.FSM;

namespace Paris.Game.Actor
{
    //Boss weapons - spawned FX
    public class BigExplosionFX : GameObject2d
    {
        /// <summary>
        /// The order of these values matches the order in which Init adds FSM states, and Spawn
        /// picks the state by casting the value to byte, so a new pattern must be added at the same
        /// position in both places.
        /// </summary>
        public enum Patterns
        {
            Pattern1,
            Pattern2,
            Pattern3,
            MegaLooperPattern,
            BigWardroidBullet,
            MegaMandrakeDeath,
            ExosuitDeath,
            WardroidDeath,
            MunsterLanderDeath,
            DogTankDeath,
            EliminatorDeath,
            NeilDeath
        }

        /// <summary>
        /// Used as an index into ANIM_CORRESPONDANCE, so only the first four values are valid
        /// indexes; Count has no entry there.
        /// </summary>
        private enum Animation
        {
            ExplosionSmall = 0,
            ExplosionBig,
            ExplosionBigRed,
            BloodBig,
            Count
        }

        private static NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();


        /// <summary>
        /// Spacing between successive small explosions on a ray; EXPLOSION_B_WIDTH below plays the
        /// same role for big ones and is halved or quartered by some patterns.
        /// </summary>
        private static readonly float EXPLOSION_A_WIDTH = 24.0f;
        private static readonly float EXPLOSION_B_WIDTH = 40.0f;

        
        /// <summary>
        /// Maps each Animation value, by position, to the explosion animation actually played;
        /// ExplosionBigRed and BloodBig both resolve to the same BloodExplosion entry.
        /// </summary>
        private static readonly int[] ANIM_CORRESPONDANCE = 
        { 
            (int)ExplosionsAnimList.ExA,
            (int)ExplosionsAnimList.ExB,
            (int)ExplosionsAnimList.BloodExplosion,
            (int)ExplosionsAnimList.BloodExplosion
        };

        /// <summary>
        /// One state per Patterns value, added once in Init; each state's Enter builds the rays and
        /// its Tick advances them.
        /// </summary>
        FSM mFSM = new FSM();

        /// <summary>
        /// Overwritten by SpawnExplosion with the animation of the most recently spawned explosion.
        /// </summary>
        Animation mPlaySound;

        /// <summary>
        /// Animation used for the center explosion; Reset sets it to ExplosionBig and some death
        /// states override it on Enter.
        /// </summary>
        Animation mCenterFXAnim;

        /// <summary>
        /// Created lazily on the first unpaused PatternTick, so null here means the burst has not
        /// visibly started yet.
        /// </summary>
        GameFX mCenterFX;

        /// <summary>
        /// Rays filled by the current state's Enter step and consumed by PatternTick.
        /// </summary>
        List<ExplosionVector> mExplosionVectors;

        /// <summary>
        /// Every explosion spawned by this object, center included, kept for pausing and for the
        /// attack and visibility rectangles.
        /// </summary>
        List<GameFX> mSpawnedExplosions;

        public BigExplosionFX() : base()
        {
        }

        /// <summary>
        /// One ray of explosions going out from the center: it starts when the center animation
        /// hits FirstFrameSpawn and then grows one explosion at a time, each placed SelfOffset
        /// further along Direction than the last.
        /// </summary>
        private class ExplosionVector
        {
            public Animation Anim;
            public Vector3 Direction;
            public int TotalFXCount;
            public int DoneFXCount;
            public float StartOffset;
            public float SelfOffset;
            /// <summary>
            /// Frame of the center explosion's animation on which this ray spawns its first
            /// StartCount explosions.
            /// </summary>
            public int FirstFrameSpawn;
            /// <summary>
            /// Link to the tip of the ray; the next explosion is placed relative to it and spawned
            /// when it reaches FrameInterval.
            /// </summary>
            public GameFX LastExplosion;
            /// <summary>
            /// Frame of LastExplosion's animation that triggers the next spawn, so smaller values
            /// make the ray grow faster.
            /// </summary>
            public int FrameInterval;
            /// <summary>
            /// Added to the owner's render priority for every explosion in this ray; patterns use
            /// plus or minus 0.001 to place rays just around the owner.
            /// </summary>
            public float RenderPriority;
            /// <summary>
            /// How many explosions are chained in the same tick when the ray starts; each one
            /// extends from the previous, so three give offsets of one, two and three SelfOffset
            /// steps past StartOffset.
            /// </summary>
            public int StartCount;

            /// <summary>
            /// Defaults: start on center frame 0, spawn on frame 2 of the previous explosion, no
            /// priority offset, one explosion at start.
            /// </summary>
            public ExplosionVector(Vector3 dir, int fxCount, float startOffset, float selfOffset, Animation anim = Animation.ExplosionSmall)
            {
                Anim = anim;
                DoneFXCount = 0;
                FirstFrameSpawn = 0;
                LastExplosion = null;
                FrameInterval = 2;
                
                TotalFXCount = fxCount;
                StartOffset = startOffset;
                SelfOffset = selfOffset;
                Direction = dir;
                RenderPriority = 0.0f;
                StartCount = 1;
            }
        }

        public override GameRenderPriority.GamePriority GamePriority
        {
            get 
            {
                return GameRenderPriority.GamePriority.BigExplosionFX;
            }
        }

        /// <summary>
        /// Takes an instance from the pool filled by AllocateInstances under the same
        /// "FX\\BigExplosionFX" key and selects the pattern's state; it relies on the pool
        /// returning a BigExplosionFX.
        /// </summary>
        public static BigExplosionFX Spawn(Vector3 pos, Patterns pattern)
        {
            BigExplosionFX FX = GameObjectPoolManager.Singleton.SpawnObject("FX\\" + typeof(BigExplosionFX).Name, pos) as BigExplosionFX;

            FX.mFSM.SetState((byte)pattern);

            return FX;
        }

        /// <summary>
        /// Must run before Spawn; also reserves 20 Explosion GameFX, which all patterns draw from
        /// through SpawnExplosion.
        /// </summary>
        public static void AllocateInstances(int count)
        {
            GameObjectPoolManager.Singleton.AddPool("FX\\" + typeof(BigExplosionFX).Name, count);

            GameFX.AllocateFX(GameFX.Types.Explosion, 20);
        }
        
        /// <summary>
        /// The FSM is reinitialised on every Init, but states are added only while Initialized is
        /// still false, so a reused pooled instance does not register its twelve states twice.
        /// </summary>
        public override void Init()
        {
            mFSM.Init();

            if (!Initialized)
            {
                mFSM.AddState(new FSM.State(this.StatePattern1));
                mFSM.AddState(new FSM.State(this.StatePattern2));
                mFSM.AddState(new FSM.State(this.StatePattern3));
                mFSM.AddState(new FSM.State(this.StateMegaLooperPattern));
                mFSM.AddState(new FSM.State(this.StateBigWardroidBullet));
                mFSM.AddState(new FSM.State(this.StateMegaMandrakeDeath));
                mFSM.AddState(new FSM.State(this.StateExosuitDeath));
                mFSM.AddState(new FSM.State(this.StateWardroidDeath));
                mFSM.AddState(new FSM.State(this.StateMunsterLanderDeath));
                mFSM.AddState(new FSM.State(this.StateDogTankDeath));
                mFSM.AddState(new FSM.State(this.StateEliminatorDeath));
                mFSM.AddState(new FSM.State(this.StateNeilDeath));
                
            }

            base.Init();
        }

        /// <summary>
        /// Fresh lists and a null center are needed because pooled instances are reused, and states
        /// such as StateMegaMandrakeDeath and StateNeilDeath change mCenterFXAnim, which must go
        /// back to ExplosionBig.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            mExplosionVectors = new List<ExplosionVector>();
            mSpawnedExplosions = new List<GameFX>();
            mCenterFX = null;
            mCenterFXAnim = Animation.ExplosionBig;
        }

        public override void Render()
        {
            base.Render();

            mFSM.Render();
        }

        /// <summary>
        /// Union of the attack boxes of all still-active spawned explosions, so the damaging area
        /// grows as rays extend and shrinks as explosions finish.
        /// </summary>
        public override Rectangle GetAttackBox()
        {
            // Seeds the union with Rectangle.Empty offset by Position, which anchors the result at
            // this object's position even when no explosion is active.
            Rectangle intersect = ParisMath.Offset(Rectangle.Empty, Position);

            for (int i = 0; i < mSpawnedExplosions.Count; i++)
            {
                GameFX fx = mSpawnedExplosions[i];
                if (fx.Active)
                {
                    intersect = Rectangle.Union(fx.Animator.GetAttackBox(), intersect);
                }
            }

            return intersect;
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            mFSM.Tick(deltaTime);
        }

        public override void Uninit()
        {
            base.Uninit();

            mFSM.Uninit();
        }

        /// <summary>
        /// Same union as GetAttackBox, but over each active explosion's current frame rectangle, so
        /// the object counts as visible wherever any of its explosions is drawn.
        /// </summary>
        public override Rectangle GetVisibilityZone()
        {
            Rectangle intersect = ParisMath.Offset(Rectangle.Empty, Position);

            for (int i = 0; i < mSpawnedExplosions.Count; i++)
            {
                GameFX fx = mSpawnedExplosions[i];
                if (fx.Active)
                {
                    intersect = Rectangle.Union(fx.Animator.GetCurrentFrameRect(true), intersect);
                }
            }

            return intersect;
        }

        /// <summary>
        /// Every explosion, center or ray, goes through here so that it gets its animation from
        /// ANIM_CORRESPONDANCE and is recorded in mSpawnedExplosions.
        /// </summary>
        private GameFX SpawnExplosion(Vector3 pos, Animation anim)
        {
            GameFX explo = GameFX.Spawn(GameFX.Types.Explosion, pos);
            explo.Animator.CurrentAnimation = ANIM_CORRESPONDANCE[(int)anim];

            mPlaySound = anim;

            mSpawnedExplosions.Add(explo);

            return explo;
        }

        //Start an explosion far from the center
        private void SpawnNext(ExplosionVector vect)
        {
            // The first explosion of a ray starts from Position moved StartOffset along Direction;
            // later ones start from the previous explosion. With StartOffset 20 and SelfOffset 40,
            // explosions land at Position plus Direction times 60, 100, 140 and so on.
            Vector3 startPos = (vect.LastExplosion != null) ? vect.LastExplosion.Position : Position + vect.Direction * vect.StartOffset;

            Vector3 pos = startPos + vect.Direction * vect.SelfOffset;

            GameFX explo = SpawnExplosion(pos, vect.Anim);
            // Ray explosions are layered relative to the owner's priority, which also keeps them
            // around the center explosion placed 0.001 below it.
            explo.SetPriorityOverride(GetRenderPriority() + vect.RenderPriority);
            
            vect.LastExplosion = explo;

            vect.DoneFXCount++;
        }

        /// <summary>
        /// Called from every state's Tick step; the states differ only in the rays they build on
        /// Enter.
        /// </summary>
        private void PatternTick(float time)
        {
            // A non-transparent scene flash freezes the whole burst: all explosion animations are
            // paused, and the early return stops new spawns until the flash alpha drops back to
            // zero, when the animations resume.
            bool scareEffectActive = Scene2d.Active.FlashColor.A > 0;
            foreach (var exp in mSpawnedExplosions)
            {
                exp.Animator.Paused = scareEffectActive;
            }
            if (scareEffectActive)
            {
                return;
            }
            // The center explosion is created here rather than on Enter, so it uses mCenterFXAnim
            // as left by the state's Enter step.
            if (mCenterFX == null)
            {
                mCenterFX = SpawnExplosion(Position, mCenterFXAnim);
                // Slightly lower priority than the owner.
                mCenterFX.SetPriorityOverride(GetRenderPriority() - .001f); 
            }


            // Rays can only be started while the center explosion is still playing, and only on
            // ticks where its frame has just changed.
            if (mCenterFX.Active)
            {
                //Starting points
                if (mCenterFX.Animator.HasJustChangedFrame)
                {
                    for (int i = 0; i < mExplosionVectors.Count; i++)
                    {
                        ExplosionVector vect = mExplosionVectors[i];
                        // DoneFXCount == 0 makes each ray start at most once, even if the center
                        // frame matches again.
                        if (vect.DoneFXCount == 0 && mCenterFX.Animator.CurrentFrameID == vect.FirstFrameSpawn)
                        {
                            // Chains StartCount explosions immediately, each extending from the
                            // one just spawned.
                            while (vect.DoneFXCount < vect.StartCount)
                                SpawnNext(vect);
                        }
                    }
                }
            }


            //Then loop for each ExplosionVector
            foreach (var vect in mExplosionVectors.Where(v => v.LastExplosion != null))
            {
                // Only rays that have already started are visited here.
                GameFX last = vect.LastExplosion;

                // The ray grows only on the tick the tip explosion enters frame FrameInterval.
                // With FrameInterval 1 the next explosion appears a frame sooner than with the
                // default 2.
                if (last.Animator.HasJustChangedFrame && last.Animator.CurrentFrameID == vect.FrameInterval)
                {
                    // Stops the ray at TotalFXCount; the tip stays set, so later ticks still check
                    // it but spawn nothing.
                    if (vect.DoneFXCount < vect.TotalFXCount)
                        SpawnNext(vect);
                }
            }

            //if all fx are spawned, disable tick
            bool done = true;
            // done stays true only if every ray has reached its total, and is also true when the
            // list is empty.
            for (int i = 0; i < mExplosionVectors.Count; i++)
            {
                ExplosionVector vect = mExplosionVectors[i];
                done &= (vect.DoneFXCount >= vect.TotalFXCount);   
            }

            // Deactivates the object once all rays are complete; explosions already spawned are
            // separate GameFX and keep playing.
            Active = !done;
        }

        public void StatePattern1(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                    /* Pattern: *    

                    *******
                    *    * *
                    ** * * *
                     **  * *
                      **** *
                       ** *
                        ***
                    */
                case FSM.StateStep.Enter:
                    // Distance of the point (25, 25), about 35.36, used as the start offset of
                    // each diagonal ray.
                    float distToO = new Vector3(25.0f, 25.0f, 0.0f).Length();

                    // Four diagonal rays at π/4 plus multiples of π/2, four small explosions each,
                    // starting on center frame 4. With SelfOffset 24 they sit at about 59.4, 83.4,
                    // 107.4 and 131.4 along Direction.
                    for (int i = 0; i < 4; i++)
                    {
                        float deg = ParisMath.PIOn2 * i + ParisMath.PIOn4;

                        Vector3 dir = ParisMath.Vector3FromAngle(deg);

                        ExplosionVector vect = new ExplosionVector(dir, 4, distToO, EXPLOSION_A_WIDTH, Animation.ExplosionSmall) ;

                        vect.FirstFrameSpawn = 4;
                        vect.RenderPriority = -1/1000.0f;

                        mExplosionVectors.Add(vect);
                    }

                    break;

                case FSM.StateStep.Tick:

                    PatternTick(deltaTime);
                    break;
            }
        }

        public void StatePattern2(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                /* Pattern: *    

                   * *
                    * *
                    *** * 
                 **** * *
                *     + *
                 **** * *
                    *** * 
                    * *
                   * *
                */
                case FSM.StateStep.Enter:
                    

                    // Four rays at multiples of π/2.
                    for (int i = 0; i < 4; i++)
                    {
                        float deg = ParisMath.PIOn2 * i;

                        Vector3 dir = ParisMath.Vector3FromAngle(deg);

                        // Rays at angles 0 and π get 3 explosions and the other two get 5, all
                        // beginning 35 + 24 = 59 out along Direction.
                        ExplosionVector vect = new ExplosionVector(dir, i % 2 == 0 ? 3 : 5, 35.0f, EXPLOSION_A_WIDTH, Animation.ExplosionSmall);

                        vect.FirstFrameSpawn = 4;
                        // The longer odd rays also grow on frame 1 rather than 2, so they are
                        // spawned faster than the shorter ones.
                        vect.FrameInterval = (i % 2 == 0 ? 2 : 1);
                        vect.RenderPriority = -1/1000.0f;
                        mExplosionVectors.Add(vect);
                    }

                    break;

                case FSM.StateStep.Tick:

                    PatternTick(deltaTime);
                    break;
            }
        }

        /// <summary>
        /// The only virtual pattern state, so a subclass can replace this pattern.
        /// </summary>
        public virtual void StatePattern3(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                /* Pattern: *    

                      **
                     * **
                    **** **    
                 ** *  *  * **
                *   *  +  *   * 
                 ** *  *  * **
                    **** **    
                     * **
                      **
                */
                case FSM.StateStep.Enter:

                    // Diagonal start offset from the point (31, 31), about 43.84, so the first
                    // small explosion is about 67.84 out along Direction.
                    float distToO1 = new Vector2(EXPLOSION_A_WIDTH + 7, EXPLOSION_A_WIDTH + 7).Length();

                    for (int i = 0; i < 4; i++)
                    {
                        float deg = ParisMath.PIOn2 * i + ParisMath.PIOn4;

                        Vector3 dir = ParisMath.Vector3FromAngle(deg);

                        ExplosionVector vect = new ExplosionVector(dir, 3, distToO1, EXPLOSION_A_WIDTH, Animation.ExplosionSmall);

                        vect.FirstFrameSpawn = 3;
                        vect.RenderPriority = -1/1000.0f;

                        mExplosionVectors.Add(vect);
                    }

                    for (int i = 0; i < 4; i++)
                    {
                        float deg = ParisMath.PIOn2 * i;

                        Vector3 dir = ParisMath.Vector3FromAngle(deg);

                        // Four single big explosions on the axes; with SelfOffset 0 each lands
                        // exactly 25 along Direction, and the default FirstFrameSpawn of 0
                        // applies.
                        ExplosionVector vect = new ExplosionVector(dir, 1, 25.0f, 0.0f, Animation.ExplosionBig);

                        mExplosionVectors.Add(vect);
                    }

                    break;

                case FSM.StateStep.Tick:

                    PatternTick(deltaTime);
                    break;
            }
        }

        public void StateMegaLooperPattern(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:

                    // Diagonal rays: two big explosions each at 20 + 40 = 60 and 100 along
                    // Direction, with a positive priority offset and default start frame 0.
                    for (int i = 0; i < 4; i++)
                    {
                        float deg = ParisMath.PIOn2 * i + MathHelper.PiOver4;

                        Vector3 dir = ParisMath.Vector3FromAngle(deg);

                        ExplosionVector vect = new ExplosionVector(dir, 2, EXPLOSION_B_WIDTH / 2.0f, EXPLOSION_B_WIDTH, Animation.ExplosionBig);

                        vect.FrameInterval = 2;
                        vect.Anim = Animation.ExplosionBig;
                        vect.RenderPriority = 1 / 1000.0f;

                        mExplosionVectors.Add(vect);
                    }

                    for (int i = 0; i < 4; i++)
                    {
                        Vector3 dir = ParisMath.Vector3FromAngle(ParisMath.PIOn2 * i);

                        // Rays at angles 0 and π get five big explosions; those at π/2 and 3π/2
                        // get one, all starting on center frame 1.
                        bool isBig = ((i % 2) == 0);

                        ExplosionVector vect = new ExplosionVector(dir, isBig ? 5 : 1, EXPLOSION_B_WIDTH / 2.0f, EXPLOSION_B_WIDTH, Animation.ExplosionBig);

                        vect.FirstFrameSpawn = 1;
                        vect.FrameInterval = 2;

                        mExplosionVectors.Add(vect);
                    }

                    break;

                case FSM.StateStep.Tick:

                    PatternTick(deltaTime);
                    break;
            }
        }

        public void StateBigWardroidBullet(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:

                    // Diagonal rays of two big explosions at 10 + 20 = 30 and 50 along Direction.
                    for (int i = 0; i < 4; i++)
                    {
                        float deg = ParisMath.PIOn2 * i + MathHelper.PiOver4;

                        Vector3 dir = ParisMath.Vector3FromAngle(deg);

                        ExplosionVector vect = new ExplosionVector(dir, 2, EXPLOSION_B_WIDTH / 4, EXPLOSION_B_WIDTH / 2, Animation.ExplosionBig);

                        vect.FirstFrameSpawn = 2;
                        vect.FrameInterval = 2;
                        vect.Anim = Animation.ExplosionBig;
                        vect.RenderPriority = 1 / 1000.0f;

                        mExplosionVectors.Add(vect);
                    }

                    for (int i = 0; i < 4; i++)
                    {
                        Vector3 dir = ParisMath.Vector3FromAngle(ParisMath.PIOn2 * i);

                        // Axis rays of three small explosions at 48, 72 and 96 along Direction;
                        // both groups start on center frame 2.
                        ExplosionVector vect = new ExplosionVector(dir, 3, EXPLOSION_A_WIDTH, EXPLOSION_A_WIDTH, Animation.ExplosionSmall);

                        vect.FirstFrameSpawn = 2;
                        vect.FrameInterval = 2;

                        mExplosionVectors.Add(vect);
                    }
                    break;

                case FSM.StateStep.Tick:

                    PatternTick(deltaTime);
                    break;
            }
        }

        public void StateMegaMandrakeDeath(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    // Uses the blood animation for the center as well as the rays.
                    mCenterFXAnim = Animation.BloodBig;

                    float off = 30.0f;

                    for (int i = 0; i < 8;i++ )
                    {
                        

                        Vector3 dir = ParisMath.Vector3FromAngle(MathHelper.PiOver4 * i);

                        // Eight rays at 45° steps; the rays at angles 0 and π have 9 explosions,
                        // reaching 15 + 9 × 30 = 285 along Direction, while the others have 6.
                        int count = (i == 0 || i == 4) ? 9 : 6;

                        ExplosionVector vect = new ExplosionVector(dir, count, off / 2, off, Animation.BloodBig);

                        vect.FirstFrameSpawn = 1;
                        vect.FrameInterval = 2;

                        vect.RenderPriority = 1 / 1000.0f;

                        mExplosionVectors.Add(vect);
                    }

                    break;

                case FSM.StateStep.Tick:

                    PatternTick(deltaTime);
                    break;
            }
        }

        public void StateExosuitDeath(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:

                    for (int i = 0; i < 8; i++)
                    {
                        

                        Vector3 dir = ParisMath.Vector3FromAngle(MathHelper.PiOver4 * i);

                        // Eight rays of six big explosions each, at 50, 80 and so on up to 200
                        // along Direction.
                        ExplosionVector vect = new ExplosionVector(dir, 6, 20.0f, 30.0f, Animation.ExplosionBig);

                        vect.FirstFrameSpawn = 2;
                        vect.FrameInterval = 2;
                        vect.RenderPriority = -1 / 1000.0f;
                        mExplosionVectors.Add(vect);
                    }

                    break;

                case FSM.StateStep.Tick:

                    PatternTick(deltaTime);
                    break;
            }
        }
        
        public void StateWardroidDeath(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:
                    // Twelve equal angle steps over ParisMath.FullCircle.
                    float deg = (ParisMath.FullCircle / 12);

                    // Explosion count per ray indexed by step, so this array must stay twelve
                    // entries long to match the loop.
                    int[] counts = { 9, 4, 3, 2, 3, 4, 8, 5, 8, 5, 9, 5 };

                    for (int i = 0; i < 12; i++)
                    {
                        

                        float angle = i * deg;

                        Vector3 dir = ParisMath.Vector3FromAngle(angle);

                        // Each ray starts at 15 + 30 = 45 along Direction; the first ray gets 9
                        // explosions, reaching 285.
                        ExplosionVector vect = new ExplosionVector(dir, counts[i], 15.0f, 30.0f, Animation.ExplosionBig) { 
                            FirstFrameSpawn = 1, 
                            FrameInterval = 2,
                            RenderPriority = -1 / 1000.0f,
                        };

                        mExplosionVectors.Add(vect);
                    }

                    break;

                case FSM.StateStep.Tick:

                    PatternTick(deltaTime);
                    break;
            }
        }

        public void StateMunsterLanderDeath(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:

                    // A single big explosion along Vector3.UnitY, 60 units from Position.
                    mExplosionVectors.Add(new ExplosionVector(Vector3.UnitY, 1, 20.0f, 40.0f, Animation.ExplosionBig) { FirstFrameSpawn = 0, RenderPriority = -1 / 1000.0f });

                    int count = 5;
                    for (int i = 0; i < count; i++)
                    {
                        // Five rays at angles 0, -π/4, -π/2, -3π/4 and -π, five big explosions
                        // each, starting at 65 along Direction.
                        float degr = -MathHelper.PiOver4 * i;
                        Vector3 dir = ParisMath.Vector3FromAngle(degr);

                        ExplosionVector vect = new ExplosionVector(dir, 5, 25.0f, 40.0f, Animation.ExplosionBig) { FirstFrameSpawn = 0, FrameInterval = 2, RenderPriority = -1 / 1000.0f };
                        mExplosionVectors.Add(vect);
                    }

                    for (int i = 0; i < 2; i++)
                    {
                        // Two short rays at -π/4 and -3π/4 with explosions at 25 and 45,
                        // overlapping the big rays at those angles.
                        float degr = -MathHelper.PiOver4 - MathHelper.PiOver2 * i;
                        Vector3 dir = ParisMath.Vector3FromAngle(degr);

                        ExplosionVector vect = new ExplosionVector(dir, 2, 5, 20.0f, Animation.ExplosionSmall) { FirstFrameSpawn = 0, FrameInterval = 2, RenderPriority = -1 / 1000.0f };
                        mExplosionVectors.Add(vect);
                    }

                    for (int i = 0; i < 4; i++)
                    {
                        // Four diagonal rays starting on center frame 1 with a positive priority
                        // offset, unlike the other groups in this pattern.
                        float degr = MathHelper.PiOver4 + MathHelper.PiOver2 * i;
                        Vector3 dir = ParisMath.Vector3FromAngle(degr);

                        ExplosionVector vect = new ExplosionVector(dir, 4, 20.0f, 20.0f, Animation.ExplosionSmall) { FirstFrameSpawn = 1, FrameInterval = 2, RenderPriority = 1 / 1000.0f };
                        mExplosionVectors.Add(vect);
                    }

                    break;

                case FSM.StateStep.Tick:

                    PatternTick(deltaTime);
                    break;
            }
        }

        public void StateDogTankDeath(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:

                    int count = 3;
                    for (int i = 0; i < count; i++)
                    {
                        // Three big rays at angles 0, -π/2 and -π, six explosions each at 65, 90
                        // and so on up to 190 along Direction.
                        float degr = -MathHelper.PiOver2 * i;
                        Vector3 dir = ParisMath.Vector3FromAngle(degr);

                        ExplosionVector vect = new ExplosionVector(dir, 6, 40.0f, 25.0f, Animation.ExplosionBig) { FirstFrameSpawn = 0, FrameInterval = 2, RenderPriority = -1 / 1000.0f };
                        mExplosionVectors.Add(vect);
                    }

                    count = 4;
                    for (int i = 0; i < count; i++)
                    {
                        float degr = -MathHelper.PiOver4 -MathHelper.PiOver2 * i;
                        Vector3 dir = ParisMath.Vector3FromAngle(degr);
                        // Diagonals whose direction has positive Y get three small explosions and
                        // the others get five; these rays wait for center frame 3.
                        int c = dir.Y > 0 ? 3 : 5;
                        ExplosionVector vect = new ExplosionVector(dir, c, 40.0f, 20.0f, Animation.ExplosionSmall) { FirstFrameSpawn = 3, FrameInterval = 2, RenderPriority = -1 / 1000.0f };
                        mExplosionVectors.Add(vect);
                    }

                    {
                        // One small ray at angle 3π/2 with explosions at 45, 65 and 85 along
                        // Direction.
                        float degr = MathHelper.Pi + MathHelper.PiOver2;
                        Vector3 dir = ParisMath.Vector3FromAngle(degr);

                        ExplosionVector vect = new ExplosionVector(dir, 3, 25.0f, 20.0f, Animation.ExplosionSmall) { FirstFrameSpawn = 0, FrameInterval = 2, RenderPriority = -1 / 1000.0f };
                        mExplosionVectors.Add(vect);
                    }

                    count = 2;
                    for (int i = 0; i < count; i++)
                    {
                        float degr = -MathHelper.PiOver4 - MathHelper.PiOver2 * i;
                        Vector3 dir = ParisMath.Vector3FromAngle(degr);

                        // Two late big rays starting on center frame 5 at 110, 135 and 160 along
                        // Direction, at -π/4 and -3π/4.
                        ExplosionVector vect = new ExplosionVector(dir, 3, 85.0f, 25.0f, Animation.ExplosionBig) { FirstFrameSpawn = 5, FrameInterval = 2, RenderPriority = -1 / 1000.0f };
                        mExplosionVectors.Add(vect);
                    }

            

                    break;

                case FSM.StateStep.Tick:

                    PatternTick(deltaTime);
                    break;
            }
        }

        public void StateEliminatorDeath(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:

                    for (int i = 0; i < 8; i++)
                    {
                        float deg = MathHelper.PiOver4 * i;
                        Vector3 dir = ParisMath.Vector3FromAngle(deg);

                        // Odd rays start on center frame 0 and grow on frame 2. Even rays start a
                        // frame later and grow on frame 3, so the two groups alternate in timing.
                        bool IsFast = (i % 2) == 1;
                        ExplosionVector vect = new ExplosionVector(dir, 2, 20.0f, 40.0f, Animation.ExplosionBig) { FirstFrameSpawn = IsFast ? 0 : 1, FrameInterval = IsFast ? 2 : 3, RenderPriority = -1 / 1000.0f };
                        mExplosionVectors.Add(vect);
                    }

                    break;

                case FSM.StateStep.Tick:

                    PatternTick(deltaTime);
                    break;
            }
        }

        public void StateNeilDeath(FSM.StateStep stateStep, float deltaTime)
        {
            switch (stateStep)
            {
                case FSM.StateStep.Enter:

                    // ExplosionBigRed maps to the same BloodExplosion animation as BloodBig.
                    mCenterFXAnim = Animation.ExplosionBigRed;

                    for (int i = 0; i < 8; i++)
                    {
                        float deg = MathHelper.PiOver4 * i;
                        Vector3 dir = ParisMath.Vector3FromAngle(deg);

                        // Rays at angles 0 and π have eight explosions with StartCount 3, so three
                        // appear at once at 55, 90 and 125 along Direction; the other six rays
                        // have four explosions starting with one.
                        bool IsFast = (i == 0 || i == 4);
                        int count = IsFast ? 8 : 4;
                        ExplosionVector vect = new ExplosionVector(dir, count, 20.0f, 35.0f, Animation.ExplosionBigRed) { FirstFrameSpawn = 0, FrameInterval = 2, RenderPriority = 1 / 1000.0f, StartCount = IsFast ? 3 : 1};
                        mExplosionVectors.Add(vect);
                    }

                    break;

                case FSM.StateStep.Tick:

                    PatternTick(deltaTime);
                    break;
            }
        }
    }

    /// <summary>
    /// Holds one Data.SndID, which defaults to Data.SndID.Custom when built without an argument.
    /// </summary>
    public class SoundItem
    {
        Data.SndID snd;

        public SoundItem()
        {
            snd = Data.SndID.Custom;
        }

        public SoundItem(Data.SndID snd)
        {
            this.snd = snd;
        }

        /// <summary>
        /// Text for the item is the sound id's own string form.
        /// </summary>
        public override string ToString()
        {
            return Snd.ToString();
        }


        public Data.SndID Snd
        {
            get { return snd; }
            set { snd = value; }
        }
    }
}
