/*
 * Menu object that hosts a Dialog text box and exposes its settings as editor-visible instance
 * properties. Most properties forward straight to the Dialog. Those that change the shown text or
 * its fit in the box also call ResetLoc, which replays the localized string and jumps to the end
 * of its block, or stops the dialog when Text is LocID.Count. Init, Tick, Render and RenderEditor
 * pass through to the Dialog alongside the base MenuObject. Accept skips to the end of a block
 * that is still playing.
 */
using System;

using Microsoft.Xna.Framework;
using Paris.Engine;
using Paris.Engine.DialogSystem;
using Paris.Game.Data;
using Paris.Engine.Graphics.Animations;
using Paris.Engine.Types;
using Paris.Engine.System.Localisation;
using Paris.Engine.Graphics;
using System.ComponentModel;

namespace Paris.Game.Menu.Control
{
    public class DialogControl : MenuObject
    {
        /// <summary>
        /// Created along with the control, so property setters called from the constructor already
        /// have a Dialog to write to.
        /// </summary>
        Dialog dialog = new Dialog();

        /// <summary>
        /// LocID.Count marks no text; ResetLoc stops the dialog in that case.
        /// </summary>
        LocID locId = LocID.Count;

        public DialogControl()
        {
            // This goes through the BoxSize setter, so ResetLoc runs here too; with Text still at
            // LocID.Count it only stops the dialog.
            BoxSize = new Vector2(208, 48);
        }


        #region Properties

        /// <summary>
        /// Setting the box size also replays the text through ResetLoc.
        /// </summary>
        [global::System.ComponentModel.Description("Size of the box to render dialog text.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [global::System.ComponentModel.Category("Instance")]
        public Vector2 BoxSize { get { return dialog.BoxSize; } set { dialog.BoxSize = value; ResetLoc(); } }

        /// <summary>
        /// Stored in the Dialog as an int; the getter casts it back to SndID.
        /// </summary>
        [global::System.ComponentModel.Description("Sound used when drawing a new character.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [global::System.ComponentModel.Category("Instance")]
        public SndID TextSound { get { return (SndID)dialog.TextSound; } set { dialog.TextSound = (int)value; } }

        [global::System.ComponentModel.Description("Color of text.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [global::System.ComponentModel.Category("Instance")]
        public Color TextColor { get { return dialog.TextColor; } set { dialog.TextColor = value; } }

        [global::System.ComponentModel.Description("Draw text with this font.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [global::System.ComponentModel.Category("Instance")]
        public FontData.FontType TextFont { get { return (FontData.FontType)dialog.FontType; } set { dialog.FontType = (int)value; ResetLoc(); } }

        [global::System.ComponentModel.Description("Text to draw.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [global::System.ComponentModel.Category("Instance")]
        public LocID Text { get { return locId; } set { locId = value; ResetLoc(); } }

        /// <summary>
        /// Unlike Text or BoxSize, this setter does not replay the dialog.
        /// </summary>
        [global::System.ComponentModel.Description("Speed to write letters.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [global::System.ComponentModel.Category("Instance")]
        public float TextSpeed { get { return dialog.TextSpeed; } set { dialog.TextSpeed = value; } }
        
        [global::System.ComponentModel.Description("Text offset inside the box. Reduces the scale of the box.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [global::System.ComponentModel.Category("Instance")]
        public Vector2 TextOffset { get { return dialog.TextOffset; } set { dialog.TextOffset = value; ResetLoc(); } }

        [global::System.ComponentModel.Description("Offset applied for each line.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [global::System.ComponentModel.Category("Instance")]
        public Vector2 LineOffset { get { return dialog.LineOffset; } set { dialog.LineOffset = value; ResetLoc(); } }

        [global::System.ComponentModel.Description("Offset of text and arrow.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [global::System.ComponentModel.Category("Instance")]
        public Vector2 Offset { get { return dialog.Offset; } set { dialog.Offset = value; } }

        [global::System.ComponentModel.Description("Sets the text alignement to centered.")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [global::System.ComponentModel.Category("Instance")]
        public bool CenterText { get { return dialog.CenterText; } set { dialog.CenterText = value; } }

        [global::System.ComponentModel.Description("Offset of drop shadow. (0,0 to have none")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [global::System.ComponentModel.Category("Instance")]
        public Vector2 DropShadowOffset { get { return dialog.DropShadowOffset; } set { dialog.DropShadowOffset = value; } }
        
        [global::System.ComponentModel.Description("Box texture file path")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [FilePath("", "PNG (.png)|*.png")]
        [global::System.ComponentModel.Category("Instance")]
        public string BoxTexturePath { get { return dialog.BoxTexture; } set { dialog.BoxTexture = value; } }


        [global::System.ComponentModel.Description("Animation set for the more text arrow")]
        [GameObjectAttributes(GameObjectAttributes.PropertyScope.OnlyInstance)]
        [FilePath("2d\\Animations\\", "JSON (.json)|*.json")]
        [global::System.ComponentModel.Category("Instance")]
        public string MoreArrowPath { get { return dialog.MoreArrowPath; } set { dialog.MoreArrowPath = value; } }


        /// <summary>
        /// Each set copies X and Y into the Dialog's 2D position; Z is not passed on.
        /// </summary>
        public override Vector3 Position {
            get
            {
                return base.Position;
            }
            set 
            {
                base.Position = value;
                dialog.Position = new Vector2(Position.X, Position.Y);
            }
        }

        public Dialog Dlg { get { return dialog; } }

        #endregion

        #region Methods
        public override void Init()
        {
            base.Init();
            dialog.Init();
        }

        public override void Reset()
        {
            base.Reset();
            // Replays the current Text so a reset control starts from its localized string again.
            ResetLoc();
        }

        /// <summary>
        /// Fetches the localized string for locId and plays it with a null second argument, then
        /// jumps straight to the end of the current block. When locId is LocID.Count it stops the
        /// dialog instead.
        /// </summary>
        void ResetLoc()
        {
            if (locId != LocID.Count)
            {
                dialog.Play(LocManager.Singleton.GetString((int)locId), null); 
                dialog.GoToEndOfBlock();
            }
            else
            {
                dialog.Stop();
            }
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            dialog.Tick(deltaTime);
        }


        public override void Render()
        {
            // The dialog is drawn before the base object, so anything the base draws lands on top.
            dialog.Render();

            base.Render();
        }

        /// <summary>
        /// Draw editor bits.
        /// </summary>
        public override void RenderEditor()
        {
            // Passes this object's Selected state to the Dialog's editor drawing.
            dialog.RenderEditor(Selected);

            base.RenderEditor();
        }

        #endregion

         public override void Accept()
		{
            base.Accept();

            // Accepting while text is still playing jumps to the end of the block; when nothing is
            // playing, only the base Accept runs.
            if (Dlg.IsPlaying)
            {
                Dlg.GoToEndOfBlock();
            }
        }

        public override Rectangle GetSelectionZone()
        {
            // The hit zone is the box itself at Position, with X, Y and size truncated to whole
            // pixels. For example, Position (10.7, 20.2) with the default 208 by 48 box gives (10,
            // 20, 208, 48).
            return new Rectangle((int)Position.X, (int)Position.Y, (int)BoxSize.X, (int)BoxSize.Y);
        }
    }
}
