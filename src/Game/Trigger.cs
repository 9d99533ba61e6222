using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Graphics.Playfield;
using Paris.Engine.Physic;
using Paris.Engine.Graphics;

namespace Paris.Game
{
    /// <summary>trigger type of object. Triggers rise a flag on activation, and lower it on deactivation, if it CAN be flagged off.</summary>
    public class Trigger : GameObject2d, IObjectWithBodyComponent
    {
        /// <summary>
        /// Static, so the depth is shared by every trigger. A chain of triggers setting off others
        /// stops after 5 nested levels.
        /// </summary>
        private static int recursionDepth = 0;

        private int MAX_TRIGGER_RECURSION = 5;


        /// <summary>
        /// Empty constructor for pool management.
        /// </summary>
        public Trigger()
        {
            // The default zone is 20 by 20, centred on the object.
            this.Zone = new Rectangle(-10, -10, 20, 20);
            this.Targets = new List<GameObject.GameObjectHandle>();
        }

        #region Methods

        /// <summary>For pool management.</summary>
        public override bool Active
        {
            get
            {
                return base.Active;
            }
            set
            {
                base.Active = value;
                if (this.BodyComponent != null)
                {
                    // The body follows Active, so an inactive pooled trigger stops colliding.
                    this.BodyComponent.Enabled = value;
                }
            }
        }

        /// <summary>Enable rect translated at object's position.</summary>
        [Description("Zone to trigger"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance), Category("Instance")]
        public virtual Rectangle Zone { get; set; }

        [Category("Instance"), Description("Triggerable objects"), GameObjectAttributes(GameObjectAttributes.PropertyScope.Instance)]
        public List<GameObject.GameObjectHandle> Targets { get; set; }

        /// <summary>Collision body component</summary>
        public RigidBody BodyComponent
        {
            get;
            set;
        }

        /// <summary>
        /// Starts at 0 and Activate needs it below 0, so activation is only possible after at least
        /// one Tick.
        /// </summary>
        private float activationCooldownTimer;
        /// <summary>
        /// Minimum time in seconds between two successful activations.
        /// </summary>
        private float ACTIVATION_COOLDOWN_TIMER = 0.2f;

        /// <summary>
        /// Initialize this object.
        /// </summary>
        public override void Init()
        {
            TileLayer.SnapMode[] snaps = GetSnapMode();
            if (snaps != null)
            {
                // The zone is snapped before the body is built, so the body uses the snapped rect.
                this.Zone = TileLayer.SnapRectToTile(this.Position, this.Zone, snaps[0], snaps[1]);
            }
            this.BodyComponent = new RigidBody(this, this.Zone);
            BodyComponent.CollisionType = CollisionMask.TRIGGER | CollisionMask.ENEMY | CollisionMask.HERO;
            BodyComponent.CollideWith = CollisionMask.VULNERABLE | CollisionMask.BULLET;
            BodyComponent.CollideWithTiles = PlayfieldMask.None;
            BodyComponent.Position = Position;
            // Non-triggerable targets are dropped before base.Init.
            CleanupTargets();
            base.Init();
        }

        /// <summary>
        /// Uninitialize this object.
        /// </summary>
        public override void Uninit()
        {
            base.Uninit();

            if (this.BodyComponent != null)
            {
                BodyComponent.Destroy();
                BodyComponent = null;
            }
        }

        /// <summary>Reset the trigger. activates it with default mode.</summary>
        public override void Reset()
        {
            // Requires the body created by Init; Uninit sets it to null.
            this.BodyComponent.Enabled = true;
            base.Reset();
        }

        /// <summary>
        /// Get the position to hit if an hookshot is fired at this object.
        /// </summary>
        /// <returns>the Position where to hook</returns>
        public override Vector2 GetHookPoint()
        {
            if (this.BodyComponent == null)
            {
                return base.GetHookPoint();
            }
            return BodyComponent.GetCollisionAtWorldPos().Center.ToVector2();
        }

        /// <summary>
        /// Any collidable object that are colliding with this trigger fires up the OnTriggerEnter function.
        /// </summary>
        /// <param name="bodyContact">Other object body</param>
        /// <returns>true if trigger state changed.</returns>
        public override bool OnCollision(RigidBody bodyContact)
        {

            GameObject2d gameObj = bodyContact.Owner;
            if (gameObj != null)
            {
                // A collision doesn't activate the trigger directly; it sends a message. It always
                // returns false.
                this.SendMessage(gameObj, Messaging.Messages.TRIGGER_COLLIDES_OBJECT, null);
            }

            return false;
        }


        /// <summary>
        /// Send the setup() messages to triggerable targets.
        /// </summary>
        protected void SetupTriggerables()
        {
            if (recursionDepth >= MAX_TRIGGER_RECURSION)
            {
                return;
            }
            // The increment and decrement wrap the loop, so nested calls see the current depth.
            recursionDepth++;
            for (int i = 0; i < Targets.Count; i++)
            {
                ITriggerable triggered = Targets[i].Object as ITriggerable;
                if (triggered != null)
                {
                    triggered.OnTriggerSetup(this);
                }
            }
            recursionDepth--;
        }

        /// <summary>
        /// Send the change() messages to triggerable targets.
        /// </summary>
        /// <param name="activator">Reason for this flagChange.</param>
        protected void ChangeTriggerables(GameObject2d activator)
        {
            if (recursionDepth >= MAX_TRIGGER_RECURSION)
            {
                return;
            }
            recursionDepth++;
            for (int i = 0; i < Targets.Count; i++)
            {
                ITriggerable triggered = Targets[i].Object as ITriggerable;
                if (triggered != null)
                {
                    triggered.OnTriggerChange(this, activator);
                }
            }
            recursionDepth--;
        }

        /// <summary>
        /// Override this to perform checks on entering objects, if the trigger shouldn't activate on all collisions.
        /// </summary>
        /// <param name="activator">object that collided with the trigger.</param>
        /// <returns>true if the trigger should be activated.</returns>
        /// <remarks>Base implementation always returns true.</remarks>
        protected virtual bool AcceptActivation(GameObject2d activator)
        {
            return true;
        }

        /// <summary>
        /// activate the triggerable according to the chosen method. Triggers are deactivatable in this implementation..
        /// </summary>
        /// <param name="activator">Object that collided.</param>
        public void Activate(GameObject2d activator)
        {
            // Both the cooldown and AcceptActivation must pass. The cooldown restarts only when
            // activation succeeds.
            if (this.activationCooldownTimer < 0 && AcceptActivation(activator))
            {
                activationCooldownTimer = ACTIVATION_COOLDOWN_TIMER;
                ChangeTriggerables(activator);
            }
        }

        /// <summary>
        /// Get Editor Graphic for this trigger
        /// </summary>
        /// <returns>Path to image</returns>
        public override string GetEditorTexture()
        {
            return "Editor" + Animation.FsSeparator + "Objects" + Animation.FsSeparator + "Trigger";
        }

        /// <summary>
        /// Render the editor icon for this object.
        /// </summary>
        public override void RenderEditor()
        {
            base.RenderEditor();

            if (this.Selected)
            {
                RenderTriggerBox(Color.Red);
                for (int i = 0; i < Targets.Count; i++)
                {
                    RenderTarget(Targets[i].Object, Color.White);
                }
                // Prunes targets that stopped being triggerable while editing.
                CleanupTargets();
            }
        }

        /// <summary>Render the trigger box.</summary>
        /// <param name="color">color to render the box</param>
        protected void RenderTriggerBox(Color color)
        {
            Rectangle trigRect = Zone;
            TileLayer.SnapMode[] snaps = GetSnapMode();
            if (snaps != null)
            {
                trigRect = TileLayer.SnapRectToTile(this.Position, Zone, snaps[0], snaps[1]);
            }
            // Zone is relative to the object, so it is moved to the object's position for drawing.
            trigRect.X += (int)Position.X;
            trigRect.Y += (int)Position.Y;

            Renderer.Singleton.DrawRectangle(trigRect, color);
        }


        /// <summary>Render a line with boxes around a target</summary>
        protected void RenderTarget(GameObject2d obj, Color color)
        {
            if (obj == null)
            {
                return;
            }
            Rectangle ourZone = this.GetSelectionZone();
            Rectangle selZone = obj.GetSelectionZone();
            Renderer.Singleton.DrawRectangle(selZone, color);
            Renderer.Singleton.DrawLine(this.Position2D, obj.Position2D, color);
            Renderer.Singleton.DrawBox(new Rectangle(ourZone.Center.X - 2, ourZone.Center.Y - 2, 4, 4), color);
            Renderer.Singleton.DrawBox(new Rectangle(selZone.Center.X - 2, selZone.Center.Y - 2, 4, 4), color);
        }

        /// <summary>
        /// Override to tell if collisions should snap tpo (full)GameInfo.Singleton.TileSize, GameInfo.Singleton.TileSize pixels, or to let it custom if REturns null.
        /// </summary>
        /// <returns>null if no snapping is to be performed, an snapping mode for x and one for y.</returns>
        public virtual TileLayer.SnapMode[] GetSnapMode()
        {
            return null;
        }

        /// <summary>Cleans the Targets list removing inalid targets.</summary>
        public void CleanupTargets()
        {
            // Walks backwards so RemoveAt doesn't skip the next entry.
            for (int i = Targets.Count - 1; i >= 0; i--)
            {
                if (!(Targets[i].Object is ITriggerable))
                {
                    Targets.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Tick the object..
        /// </summary>
        /// <param name="deltaTime">elapsed time since last tick.(in seconds)</param>
        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            activationCooldownTimer -= deltaTime;
        }

        /// <summary>
        /// Used by editor to edit the property.
        /// </summary>
        public override bool EditProperty(string propertyName, Vector2 mousePos, GameObject.GameObjectHandle linkedObject)
        {
            // An empty name or "Target" toggles the link: a linked object is removed, otherwise it
            // is added if it is triggerable.
            if (propertyName == "" || propertyName == "Target")
            {
                int index = this.Targets.IndexOf(linkedObject);

                if (index >= 0)
                {
                    this.Targets.RemoveAt(index);
                }
                else
                {
                    if (linkedObject.Object is ITriggerable)
                    {
                        this.Targets.Add(linkedObject);
                    }
                }
                CleanupTargets();
                return true;
            }
            return base.EditProperty(propertyName, mousePos, linkedObject);
        }

        #endregion
    }
}
