/*
 * Integer enumerations for player kinds, mini-games, sound cues, combinable menu input bits and
 * text casing.
 */
using System.ComponentModel;
using Paris.Game.Data;
using Paris.Game.Menu.Control;
using Paris.Menu;
namespace Paris.Game.Data
{
    public enum PlayerType
    {
        King = 0,
        Empress = 1,
        /// <summary>
        /// Count equals the number of real members, since values start at zero.
        /// </summary>
        Count = 2,
    }
    public enum MiniGameId
    {
        DDR = 0,
        ButtonMash = 1,
        Count = 2
    }
    public enum SndID
    {
        BusT_engineloop = 0,
        BusT_sfx_explosion = 1,
        BusT_sfx_impact_car1 = 2,
        BusT_sfx_impact_cone = 3,
        BusT_sfx_impact_fence = 4,
        BusT_sfx_impact_tree = 5,
        BusT_sfx_warning = 6,
        /// <summary>
        /// Custom and None share the value 7; the attribute hides Custom from property grids.
        /// </summary>
        [BrowsableAttribute(false)]
        Custom = 7,
        None = 7
    }
}
namespace Paris.Game.Menu.Control
{
    public enum MenuButtons
    {
        /// <summary>
        /// Buttons are powers of two, so they combine, e.g. Confirm | Back gives 34.
        /// </summary>
        None = 0,
        Cancel = 1,
        Confirm = 2,
        Talk = 4,
        MenuActionX = 8,
        MenuActionY = 16,
        Back = 32,
        RS = 64,
        /// <summary>
        /// Counts the seven single-button flags, Cancel through RS.
        /// </summary>
        Count = 7,
        All = 0x7FFFFFFF
    }
}
namespace Paris.Menu
{
    public enum TextCase
    {
        Normal = 0,
        /// <summary>
        /// Text will be lowercase
        /// </summary>
        Lowercase,
        /// <summary>
        /// Text will be uppercase.
        /// </summary>
        Uppercase
    }
}
