/*
 * Menu entry drawn as a 2D animation instead of text. Tick advances the animator every frame, even
 * while the item is hidden. Render picks one of three animation IDs from the item's state, then
 * places and draws the animator. StayOnAnim lets code that drives Animator directly keep the
 * animation it chose. The hit zone comes from the current animation frame.
 */
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Engine.Graphics.Animations;

using Microsoft.Xna.Framework;
using Paris.Engine.Menu.Control;

namespace Paris.Game.Menu.Control
{
    public class AnimatedSelectionItem : SelectionItem
    {
        int selectedAnimID;
        int unselectedAnimID;
        int disabledAnimID;

        bool stayOnAnim = false;

        AnimatedObject2d anim = new AnimatedObject2d();

        public AnimatedSelectionItem(string path, int selectedAnimID, int unselectedAnimID, int disabledAnimID)
        {
            anim.AnimationSetPath = path;

            this.selectedAnimID = selectedAnimID;
            this.unselectedAnimID = unselectedAnimID;
            this.disabledAnimID = disabledAnimID;
        }


        public AnimatedObject2d Animator
        {
            get
            {
                return anim;
            }
        }

		public bool StayOnAnim
		{
			get
			{
				return stayOnAnim;
			}
			set
			{
				stayOnAnim = value;
			}
		}

        public override void Tick(bool i_bSelected, float deltaTime)
        {
            base.Tick(i_bSelected, deltaTime);

            Animator.Tick(deltaTime);
        }

        public override void Render(Vector2 i_vPos, bool i_bSelected, bool i_bCentered)
        {
            base.Render(i_vPos, i_bSelected, i_bCentered);

			if (!Hidden)
			{
            	// Disabled wins over selected, so a disabled item under the cursor still shows
            	// disabledAnimID.
            	if (!StayOnAnim)
            	{
                	// Decide which anim to select.
                	int animId = unselectedAnimID;
                	if (Disabled)
                	{
                    	animId = disabledAnimID;
                	}
                	else if (i_bSelected)
                	{
                    	animId = selectedAnimID;
                	}

                	// The animation is assigned only when it changes, so an unchanged state leaves
                	// the running animation as it is.
                	if (Animator.CurrentAnimation != animId)
                	{
                    	Animator.CurrentAnimation = animId;
                	}
            	}

            	// Position2D is added to the position passed in by the caller.
            	Animator.SetPosition(i_vPos + Position2D);
            	Animator.Render();
			}
        }

        /// <summary>
        /// Both arguments are ignored; the zone is the current frame's rectangle from the animator.
        /// </summary>
        public override Rectangle GetSelectionZone(Vector2 i_vPos, bool i_bCentered)
        {
            return Animator.GetCurrentFrameRect(true);
        }
    }
}
