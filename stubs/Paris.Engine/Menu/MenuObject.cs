// Stand-in for the missing Paris engine: MenuObject, the base of every control placed in a menu layout.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Paris.Engine
{
    public class MenuObject : ParisObject
    {
        private Vector3 position;

        public string Name { get; set; }

        public bool Visible { get; set; } = true;

        public bool Selected { get; set; }

        /// <summary>Objects shown and hidden with this one (nested in the layout).</summary>
        public List<MenuObject> Children { get; } = new List<MenuObject>();

        public virtual Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Vector2 Position2D
        {
            get { return new Vector2(Position.X, Position.Y); }
            set { Position = new Vector3(value, Position.Z); }
        }

        public virtual void Tick(float deltaTime)
        {
        }

        public virtual void Render()
        {
        }

        public virtual void RenderEditor()
        {
        }

        public virtual void Reset()
        {
        }

        public virtual void Accept()
        {
        }

        public virtual Rectangle GetSelectionZone()
        {
            return new Rectangle((int)Position.X, (int)Position.Y, 0, 0);
        }
    }
}
