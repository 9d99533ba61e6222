// Stand-in for the missing Paris engine: SelectionMenuControl, a vertical list of SelectionItems with one selected.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Paris.Engine.Menu.Control
{
    public class SelectionMenuControl : MenuObject
    {
        private int lastSelection;

        public List<SelectionItem> Items { get; set; } = new List<SelectionItem>();

        /// <summary>Step between two shown items.</summary>
        public Vector2 Offset { get; set; } = new Vector2(0, 32);

        public int Selection { get; set; }

        /// <summary>True from the Tick where the selection moved until the next Tick.</summary>
        public bool Changed { get; set; }

        public void Add(SelectionItem i_item)
        {
            Items.Add(i_item);
            RefreshPositioning();
        }

        public void Clear()
        {
            Items.Clear();
            Selection = 0;
        }

        /// <summary>Places the shown items one Offset apart, hidden items take no room.</summary>
        public void RefreshPositioning()
        {
            int row = 0;
            foreach (SelectionItem item in Items)
            {
                if (!item.Hidden)
                {
                    item.Position2D = Offset * row++;
                }
            }
        }

        private bool CanSelect(int i)
        {
            return !Items[i].Hidden && !Items[i].Disabled;
        }

        private void Move(int step)
        {
            for (int n = 1; n <= Items.Count; ++n)
            {
                int i = ((Selection + step * n) % Items.Count + Items.Count) % Items.Count;
                if (CanSelect(i))
                {
                    Selection = i;
                    return;
                }
            }
        }

        public void MoveUp()
        {
            Move(-1);
        }

        public void MoveDown()
        {
            Move(1);
        }

        public void ResetSelection()
        {
            Selection = 0;
            if (Items.Count > 0 && !CanSelect(0))
            {
                Move(1);
            }
        }

        public void Select()
        {
            if (Selection < Items.Count && CanSelect(Selection) && Items[Selection].SelectCallback != null)
            {
                Items[Selection].SelectCallback(Items[Selection]);
            }
        }

        public void PressedLeft()
        {
            if (Selection < Items.Count)
            {
                Items[Selection].PressedLeft();
            }
        }

        public void PressedRight()
        {
            if (Selection < Items.Count)
            {
                Items[Selection].PressedRight();
            }
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            Changed = Selection != lastSelection;
            lastSelection = Selection;
            for (int i = 0; i < Items.Count; ++i)
            {
                Items[i].Tick(i == Selection, deltaTime);
            }
        }

        public override void Render()
        {
            base.Render();
            RefreshPositioning();
            for (int i = 0; i < Items.Count; ++i)
            {
                if (!Items[i].Hidden)
                {
                    Items[i].Render(Position2D, i == Selection, false);
                }
            }
        }
    }
}
