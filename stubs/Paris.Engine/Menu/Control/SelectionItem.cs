// Stand-in for the missing Paris engine: SelectionItem, one entry of a SelectionMenuControl.
using System;
using Microsoft.Xna.Framework;

namespace Paris.Engine.Menu.Control
{
    public class SelectionItem : MenuObject
    {
        public bool Disabled { get; set; }

        public bool Hidden { get; set; }

        public object Tag { get; set; }

        /// <summary>Called by SelectionMenuControl.Select() when this item is the selection.</summary>
        public Action<SelectionItem> SelectCallback { get; set; }

        public virtual void Tick(bool i_bSelected, float deltaTime)
        {
        }

        /// <summary>Marks the selected item with a box to the left of its position; derived items draw the rest.</summary>
        public virtual void Render(Vector2 i_vPos, bool i_bSelected, bool i_bCentered)
        {
            if (i_bSelected)
            {
                Vector2 pos = i_vPos + Position2D;
                Graphics.Renderer.Singleton.DrawBox(new Rectangle((int)pos.X - 10, (int)pos.Y + 1, 6, 6), Color.White);
            }
        }

        public virtual void PressedLeft()
        {
        }

        public virtual void PressedRight()
        {
        }

        public virtual Rectangle GetSelectionZone(Vector2 i_vPos, bool i_bCentered)
        {
            Vector2 pos = i_vPos + Position2D;
            return new Rectangle((int)pos.X, (int)pos.Y, 0, 0);
        }
    }
}
