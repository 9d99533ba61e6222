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

        public virtual void Render(Vector2 i_vPos, bool i_bSelected, bool i_bCentered)
        {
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
