using Microsoft.Xna.Framework.Input;

namespace Paris.Game.Data
{
    public static class GameKeysData
    {
        /// <summary>Remappable game actions.</summary>
        public enum GameKeys
        {
            Confirm,
            Cancel,
            Jump,
            ShowInventory,
            Shoot,
            Roll,
            Melee,
            Reload,
            StartMenu,
            SubMenu,
            SpeakMenu,
            SwitchToGun,
            SwitchToTransceiver,
            SwitchToLeftItemSlot,
            SwitchToRightItemSlot,
            MenuUp,
            MenuLeft,
            MenuDown,
            MenuRight,
            MenuAction,
            CameraUp,
            CameraLeft,
            CameraDown,
            CameraRight,
            Count
        }

        /// <summary>
        /// Keyboard key shown for each menu button, in MenuButtons bit order
        /// (Cancel, Confirm, Talk, MenuActionX, MenuActionY, Back, RS); defaults of PlayerController.MKKeyboardConfig.
        /// </summary>
        public static readonly Keys[] MENU_KEYBOARD_BUTTONS = new Keys[]
        {
            Keys.L,
            Keys.K,
            Keys.J,
            Keys.Space,
            Keys.None,
            Keys.Space,
            Keys.None
        };
    }
}
