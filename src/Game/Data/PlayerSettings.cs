/*
 * Holds the player's tuning values in one static class with no logic, only field initializers. The
 * values fall into general, melee, hook and movement groups, followed by weapon, FX and subweapon
 * tables. Const members are copied into the code that uses them when that code is compiled. Static
 * readonly and plain static fields are read at run time, and the plain static ones can be
 * reassigned by any caller. PLAYER_COLORS has four entries, matching the four player slots
 * GameInfo allocates, and the subweapon arrays line up with the SubWeapons enum.
 */
using System;
using Paris.Game.Effects;
using NLog;
using Paris.Engine.Effects;
using Paris.Engine;
using Paris.Engine.Graphics;
using Paris.Game.HUD;
using Paris.Engine.Input;
using Microsoft.Xna.Framework.Input;
using Paris.Engine.Audio;
using System.Dynamic;
using Microsoft.Xna.Framework;
using Paris.Engine.Context;


namespace Paris.Game.Data
{
    /// <summary>
    /// Static, so it has no instances and every value is reached as PlayerSettings.NAME.
    /// </summary>
    public static class PlayerSettings
    {
        /// <summary>
        /// Default enum numbering makes Normal 0 and GunFlash 1.
        /// </summary>
        public enum PlayerTexture
        {
            Normal,
            GunFlash
        }

        //-----------------------------------------------------------
        // CONSTANTS            
        //-----------------------------------------------------------

        // Colors
        public static readonly Color[] PLAYER_COLORS =
        {
            new Color(50, 255, 0),      // Player 1 Color
            new Color(255, 0, 0),       // Player 2 Color
            new Color(255, 166, 0),     // Player 3 Color
			new Color(0, 77, 167)       // Player 4 Color
        };

        // Player HP
        public const int MAX_HP_START = 70;
        public const int MAX_BATTERY_START = 10;
        public const int ARMOR_START = 1;

        /// <summary>
        /// The starting stats are plain ints: 10 battery, 1 armor, 1750 credits and 100 stars.
        /// </summary>
        public const int CREDITS_START = 1750;

        /// <summary>
        /// At DANGER_LEVEL_INCREASE_PER_MISSION_COMPLETE (32) per step from zero, 104 falls between
        /// the third step (96) and the fourth (128).
        /// </summary>
        public const int DANGER_LEVEL_MAX = 104;

        public const int EXPERIENCE_TO_NEXT_LEVEL = 3000;

        public const int STARS_START = 100;

        // Misc
        public const int NUMBER_OF_TRIES = 3;

        // Health slow down
        public const float BACKBUFFER_DURATION = 0.15f;

        // Sniping setting
        public const float CAMERA_SIGHT_DEFAULT_MAX = 60;
        /// <summary>
        /// The sniper sight maximum of 240 is four times the default maximum of 60.
        /// </summary>
        public const float CAMERA_SIGHT_SNIPER_MAX = 240;
        public const float CAMERA_SIGHT_MOVE_SPEED = 200;

        // Camera follow
        public static readonly Vector2 CAMERAFOLLOW_OFFSET = new Vector2(0, 32);

        // Dramatic pause settings
        public const float DRAMATIC_PAUSE_SUCCESSFUL_HIT_DURATION = 0.04f;
        /// <summary>
        /// The three pause durations run from 0.02 to 0.08 seconds, so the hurt pause is four times
        /// the danger-trigger pause.
        /// </summary>
        public const float DRAMATIC_PAUSE_TRIGGER_DANGER_DURATION = 0.02f;
        public const float DRAMATIC_PAUSE_HURT_DURATION = 0.08f;
        /// <summary>
        /// Zero, written as an integer literal that converts implicitly to float.
        /// </summary>
        public const float DRAMATIC_PAUSE_SPEED_RATIO = 0;

        public const int DANGER_LEVEL_INCREASE_PER_MISSION_COMPLETE = 32;

        public const float DANGER_LEVEL_BATTLE_ROOM_INCREASE_INTERVAL = 3;

        //-----------------------------------------------------------
        // MELEE
        //-----------------------------------------------------------

        public const string MELEE_TEMPLATE = "Melee\\Melee";
        public const float MELEE_ATTACK_DAMAGE = 20f;
        /// <summary>
        /// MELEE_DELAY (0.05) is a quarter of this 0.2 attack duration.
        /// </summary>
        public const float MELEE_ATTACK_DURATION = 0.2f;
        public const float MELEE_DELAY = 0.05f;
        public const float MELEE_DETECTION_RANGE = 45;
        /// <summary>
        /// The super-close range of 8 sits well inside the 45 detection range above.
        /// </summary>
        public const float MELEE_DETECTION_SUPER_CLOSE_RANGE = 8;

        //-----------------------------------------------------------
        // HOOK
        //-----------------------------------------------------------

        public const string HOOK_TEMPLATE = "Hooks\\Hook";

        // Hook Settings
        public const int HOOK_DEFLECT_CORRECTION_STEPS = 12;
        /// <summary>
        /// Miss correction takes 16 steps against 12 for deflects, which at the 2-degree increment
        /// adds up to 32 and 24 degrees.
        /// </summary>
        public const int HOOK_MISS_CORRECTION_STEPS = 16;
        public const float HOOK_CORRECTION_ANGLE_INCREMENT = (float)(Math.PI / 90);    // 2 degrees in radians
        public const float HOOK_CORRECTION_EXTRA_LENGTH = 32;

        /// <summary>
        /// HOOK_PREVIEW_LENGTH is defined from this constant, so changing it also changes the
        /// preview length.
        /// </summary>
        public const float HOOK_MAX_LENGTH = 75;
        public const float HOOK_DURATION = 0.1f;
        /// <summary>
        /// The cooldown of 0.35 s is three and a half times the 0.1 s HOOK_DURATION.
        /// </summary>
        public const float HOOK_COOLDOWN = 0.35f;
        public static readonly Color HOOK_RETURN_FLASH_COLOR = new Color(44, 138, 255);

        // Returning Animation Static
        public const float HOOK_RETURN_STATIC_PAUSE_DURATION = 0.15f;
        public const int HOOK_RETURN_STATIC_FLASH_FRAMES = 6;

        // Returning Animation Moving
        public const float HOOK_RETURN_MOVING_PAUSE_DURATION = 0.1f;
        public const int HOOK_RETURN_MOVING_FLASH_FRAMES = 6;
        /// <summary>
        /// Converts 2000 degrees to radians, about 34.9. The cast to float applies to the finished
        /// double expression, which a const float needs.
        /// </summary>
        public const float HOOK_RETURN_MOVING_ROTATION_RATE = (float)(Math.PI * 2000 / 180);
        public const float HOOK_RETURN_MOVING_START_SPEED = 200;
        public const float HOOK_RETURN_MOVING_ACCEL = 100;

        // Deflect Animation
        public const float HOOK_DEFLECT_PAUSE_DURATION = 0.01f;
        public const int HOOK_DEFLECT_FLASH_FRAMES = 3;
        public const float HOOK_DEFLECT_MOVING_ROTATION_RATE = 2000;
        public const float HOOK_DEFLECT_START_SPEED = 300;
        public const float HOOK_DEFLECT_ACCEL = 200;
        public const float HOOK_DEFLECT_ANGLE = 180;

        // Attach Pull Logic and Properties
        public const float HOOK_ATTACH_SPEED = 300f;
        public const float HOOK_ATTACH_ENEMY_FREEZE_DURATION = 0.125f;
        public const float HOOK_ATTACH_CONNECTION_OFFSET = 20;

        // Attach Pull Animation
        public const float HOOK_PULL_TUG_FRAME_DELAY = 0.02f;
        public const float HOOK_PULL_TUG_DURATION = 0.16f;
        public const float HOOK_PULL_YANK_ANIMATION_START_TIME = 0.12f;
        /// <summary>
        /// Readonly fixes only the array reference, so its elements can still be overwritten at run
        /// time. The same holds for every readonly array in this class.
        /// </summary>
        public static readonly float[] HOOK_PULL_TUG_OFFSETS = { 0, -1 };

        // Super Hard Slam (E.D.) procedure and properties
        public const float HOOK_SLAM_SPEED_X = 250f;

        public const float HOOK_SLAM_ABOVE_CONTROL_DELAY = 0.15f;
        public const float HOOK_SLAM_BELOW_CONTROL_DELAY = 0.15f;
        public const float HOOK_SLAM_ABOVE_INVULNERABILITY = 0.2f;
        public const float HOOK_SLAM_BELOW_INVULNERABILITY = 0.3f;
        /// <summary>
        /// The slam impulses are negative like JUMP_IMPULSE. The impulse below (-300) is twice the
        /// one above (-150), and the power jump below reaches -500.
        /// </summary>
        public const float HOOK_SLAM_ABOVE_IMPULSE = -150;
        public const float HOOK_SLAM_BELOW_IMPULSE = -300;
        public const float HOOK_SLAM_BELOW_POWER_JUMP = -500;

        // Hook Preview
        public const float HOOK_PREVIEW_LENGTH = HOOK_MAX_LENGTH;
        /// <summary>
        /// Five dots are spread over a preview length equal to HOOK_MAX_LENGTH (75).
        /// </summary>
        public const int HOOK_PREVIEW_DOT_COUNT = 5;
        public static readonly Color HOOK_PREVIEW_COLOR = Color.Yellow;
        public static readonly Color HOOK_PREVIEW_AIM_MODE_COLOR = Color.Orange;

        // Hook Rope Colors
        public static readonly Color HOOK_ROPE_COLOR_NORMAL = new Color(104, 107, 240);
        /// <summary>
        /// Each component of the dark rope color is close to half of the normal one: 104→56,
        /// 107→56, 240→124.
        /// </summary>
        public static readonly Color HOOK_ROPE_COLOR_DARK = new Color(56, 56, 124);

        //-----------------------------------------------------------
        // MOVEMENT
        //-----------------------------------------------------------

        // Collisions
        public static readonly string PLAYER_TEMPLATE = "Jupiter";
        /// <summary>
        /// DASH_DURATION times DASH_SPEED is 0.002 × 500 = 1.
        /// </summary>
        public const float DASH_DURATION = 0.002f;
        public const float DASH_SPEED = 500f;
        public const float DELAY_FALL = 0.05f;

        // Wall Jump settings
        public const float WALL_JUMP_SPEED_X = 125;
        public const float WALL_JUMP_CONTROL_DELAY = 0.1f;
        public const float WALL_JUMP_ANIMATION_DURATION = 0.05f;

        // Enemy Bounce
        public const bool ENEMY_BOUNCE_ENABLED = false;

        public const int ENEMY_BOUNCE_TOP_TOLERANCE = 14;
        public const float ENEMY_BOUNCE_DIVE_THRESHOLD = 5f;

        /// <summary>
        /// Both horizontal bounce speeds are zero.
        /// </summary>
        public const float ENEMY_BOUNCE_DIVE_SPEED_X = 0;
        public const float ENEMY_BOUNCE_LAND_SPEED_X = 0;

        public const float ENEMY_BOUNCE_CONTROL_DELAY = 0.05f;
        public const float ENEMY_BOUNCE_IMPULSE = -150;


        /// <summary>
        /// Y is negative, in the same direction as the jump impulses, and the directional impulse
        /// is a separate scalar of 175.
        /// </summary>
        public static readonly Vector3 MINE_THROW_EXTRA_IMPULSE = new Vector3(0, -200, 0);
        public static readonly float MINE_THROW_DIRECTIONAL_IMPULSE = 175;

        /// <summary>
        /// Bounce and slide share a Y component of 750 and differ only in X (25 against 75).
        /// </summary>
        public static readonly Vector3 MINE_BOUNCE_ACCEL = new Vector3(25, 750, 0);
        public static readonly Vector3 MINE_SLIDE_ACCEL = new Vector3(75, 750, 0);
        /// <summary>
        /// The mine's Y cap of 250 is higher than the player's GRAVITY_MAX of 175.
        /// </summary>
        public static readonly Vector3 MINE_GRAVITY_MAX = new Vector3(0, 250, 0);

        // Run settings
        public const float RUNSPEED = 120;
        public const float RUNACCEL = 2500;

        // In-air settings
        public const float INAIRSPEED = 110;
        public const float INAIRACCEL = 2500;
        public static readonly Vector3 GRAVITY_ACCEL = new Vector3(0, 695, 0);
        public static readonly Vector3 GRAVITY_MAX = new Vector3(0, 175, 0);
        /// <summary>
        /// The _PRESSING_DOWN pair raises the acceleration from 695 to 1145 and doubles the cap
        /// from 175 to 350.
        /// </summary>
        public static readonly Vector3 GRAVITY_ACCEL_PRESSING_DOWN = new Vector3(0, 1145, 0);
        public static readonly Vector3 GRAVITY_MAX_PRESSING_DOWN = new Vector3(0, 350, 0);

        // Roll settings
        public const float ROLLSPEED = 150;

        // Boost settings
        public const float SLOWDOWN_TIME_RATIO = 0.4f;
        public const float SLOWDOWN_RUN_SPEED_RATIO = 1f;
        public const float SLOWDOWN_HOOK_ATTACH_SPEED_RATIO = 1.1f;
        public const float SLOWDOWN_PROJECTILE_COOLDOWN_SPEED_RATIO = 1.5f;
        public const float SLOWDOWN_PLAYER_PROJECTILE_MOVEMENT_SPEED_RATIO = 1f;

        /// <summary>
        /// As fractions of this 200 maximum, the warning (0.5) and critical (0.3) marks correspond
        /// to 100 and 60.
        /// </summary>
        public const int SLOWDOWN_MAX_ENERGY = 200;
        public const float SLOWDOWN_WARNING = 0.5f;
        public const float SLOWDOWN_CRITICAL = 0.3f;

        public const float SLOWDOWN_DRAIN_SPEED = 50f;
        /// <summary>
        /// Regeneration speed is four times the drain speed (200 against 50).
        /// </summary>
        public const float SLOWDOWN_REGEN_SPEED = 200f;
        public const float SLOWDOWN_REGEN_DELAY = 0.5f;
        /// <summary>
        /// The overuse delay of 1 s is double the normal 0.5 s regeneration delay.
        /// </summary>
        public const float SLOWDOWN_OVERUSE_REGEN_DELAY = 1f;

        // Instant Aim Freeze 
        public const float AIM_FREEZE_DURATION = 0.06f;
        /// <summary>
        /// The cooldown of 0.6 s is ten times the 0.06 s freeze.
        /// </summary>
        public const float AIM_FREEZE_COOLDOWN = 0.6f;

        // Hurt settings
        public const float HURT_DURATION = 0.8f;
        /// <summary>
        /// Float division gives about 0.0333. The same written with integer literals, 1/30, would
        /// evaluate to 0.
        /// </summary>
        public const float HURT_BLINK_SPEED = 1.0f / 30.0f;
        public static readonly Vector3 HURT_IMPULSE = new Vector3(-40, -68, 0);
        public const float HURT_INAIR_RECOVER_DELAY = 0.1f;

        // Jump/Land settings
        public const float JUMP_IMPULSE = -215;
        /// <summary>
        /// The power jump of -1500 is about seven times the normal -215 jump impulse.
        /// </summary>
        public const float POWER_JUMP = -1500;
        public const float POWER_JUMP_LOSS = 0.35f;

        public const float JUMP_BEGIN_DURATION = 0f;
        public const int ZIPLINE_OFFSET_Y = 52;

        public const float LAND_DURATION = 0.1f;

        /// <summary>
        /// HARD_LAND_HEIGHT (160) is five times FORCE_DROP_HEIGHT (32).
        /// </summary>
        public const float HARD_LAND_HEIGHT = 160;
        public const float FORCE_DROP_HEIGHT = 32;
        public const float HARD_LAND_PENALTY_DURATION = 0.5f;
        public const float HARD_LAND_DURATION = 0.5f;
        public const float FALL_TOLERANCE_TIME = 0.0935f;

        // Ladders
        public const float LADDER_LOOP_SIZE = 64.0f;     // Our ladder col flies accross the screen and back again, this is how wide it is
        public const float LADDER_MAGNET_SPEED = 300f;   // When grabbing a ladder, S.A.N.D.R.A. magnetizes in at this speed to be perfectly aligned
        public const float LADDER_MOVE_SPEED = 120f;     // S.A.N.D.R.A. climbs the ladder at this speed
        public const int LADDER_CLIMB_END_MOVE_OFFSET = -40; // How far S.A.N.D.R.A. moves up before climbing off the ladder top
        public const float LADDER_SHOOT_BEFORE_MOVE_TIMER = 0.2f;    // How long the player stops when shooting on the ladder

        // Duck/Roll settings
        public const int CROUCH_HEIGHT = 10;
        public const int ROLL_HEIGHT = 14;
        /// <summary>
        /// 0.1667 is about one sixth of a second.
        /// </summary>
        public const float ROLL_INVULNERABLE_DURATION = 0.1667f;

        // Guns
        public const float GUN_FLASH_DURATION = 0.1f;

        // Dust
        public const float DUST_INTERVAL = 0.2f;

        // Throw / Drop
        public const int THROW_FRAME = 8;
        public static readonly Vector3 THROW_DIRECTION = new Vector3(200, -100, 0);
        public static readonly Vector3 THROW_OFFSET = new Vector3(15, -11, 0);
        public static readonly Vector3 DROP_C4_OFFSET = new Vector3(15, 0, 0);
        /// <summary>
        /// C4 uses frame 2 and its own offset with Y 0, while a throw uses frame 8 with Y -11.
        /// </summary>
        public const int DROP_C4_FRAME = 2;

        // Run and Punch - Misc
        public const float PIXEL_TO_KM_RATIO = 12000f;

        // Mine
        public const float MINE_DMG = 40;
        public const float MINE_EXPLODE_DELAY = 1.5f;
        /// <summary>
        /// The bounce ratio range runs from 0.6 to 0.75.
        /// </summary>
        public const float MINE_BOUNCE_RATIO_MIN = 0.6f;
        public const float MINE_BOUNCE_RATIO_MAX = 0.75f;


        // EMP
        public const float EMP_DMG = 0;
        public const float EMP_EXPLODE_DELAY = 0.2f;
        public const float EMP_EXPLODE_DURATION = 3f;
        public const float EMP_RADIUS = 106;

        // Spinning Buddy
        public const int SPINNING_BUDDY_COUNT = 3;

        public const float SPINNING_BUDDY_MAX_DISTANCE = 32;
        public const float SPINNING_BUDDY_TRAVEL_SPEED = 100f;
        public const float SPINNING_BUDDY_TRAVEL_ACCEL = 0f;

        /// <summary>
        /// Three revolutions per second is 6π, about 18.85 radians per second. Both acceleration
        /// values in this group are zero.
        /// </summary>
        public const float SPINNING_BUDDY_ROTATION_SPEED = 3f;   // in revolutions per second
        public const float SPINNING_BUDDY_ROTATION_ACCEL = 0f;

        public const float SPINNING_BUDDY_DURATION = 25f;
        /// <summary>
        /// The warning blink covers the last 2 s of the 25 s duration.
        /// </summary>
        public const float SPINNING_BUDDY_WARNING_BLINK_DURATION = 2f;
        public const float SPINNING_BUDDY_DEATH_BLINK_DURATION = 0.5f;

        public const float SPINNING_BUDDY_DMG = 20;

        // Grenade
        public const float GRENADE_ELM_DMG = 0;
        /// <summary>
        /// Eleven entries rise in steps of 300 from 1000 to 4000. Valid indices are 0 to 10, and
        /// any higher index throws IndexOutOfRangeException.
        /// </summary>
        public static readonly float[] GRENADE_RAW_DMG =
        {
	        1000,
	        1300,
            1600,
            1900,
            2200,
            2500,
            2800,
            3100,
            3400,
            3700,
            4000
        };

        // Reload
        public const float ACTIVE_RELOAD_DURATION = 15f;
        public const float ACTIVE_RELOAD_RAW_DAMAGE_BOOST = 1.1f;
        public const float SLOW_RELOAD_SPEED = 4;
        public const float BEAT_TIME_LOOT_CHANCE_INCREASE = 1.1f;

        // Skullbuddy
        public static float SKULLBUDDY_SPEED = 2;
        /// <summary>
        /// The skullbuddy and projectile values are static but neither const nor readonly. Any code
        /// can change them at run time, and every later reader sees the change.
        /// </summary>
        public static float SKULLBUDDY_SCALE = 0.5f;
        public static float SKULLBUDDY_DISTANCE = 40;
        public static float SKULLBUDDY_DURATION = 15;
        public static Vector3 SKULLBUDDY_OFFSET = new Vector3(0, -16, 0);

        // Projectile
        public static float PROJECTILE_SPEED = 400;
        public static float PROJECTILE_DMG = 10;
        public static float PROJECTILE_SECONDARY_DMG = 5;
        public static Vector3 PROJECTILE_OFFSET = new Vector3(10, -8, 0);
        public static float PROJECTILE_RANGE = 120;
        public static float PROJECTILE_COOLDOWN = 0.16f;
        public static bool PROJECTILE_SNAP_AIMING = false;

        /// <summary>
        /// π/4 is about 0.785 radians, or 45 degrees.
        /// </summary>
        public static float PROJECTILE_SCATTER_MAX = (float)(Math.PI/4.0);

        /// <summary>
        /// The normal scatter ratio is 0 and the instability ratio is 0.2.
        /// </summary>
        public static float PROJECTILE_NORMAL_SCATTER_RATIO = 0.0f;
        public static float PROJECTILE_INSTABILITY_SCATTER_RATIO = .2f;
        public static float PROJECTILE_INSTABILITY_COOLDOWN = .4f;

        public static float ARM_GUN_ANIMATION_TIME = 2.5f;
        public static float BODY_GUN_FLASH_ANIMATION_TIME = 0.1f;
        public static float ARM_HOOK_ANIMATION_TIME = 0.2f;
        public static float ARM_ROTATION_SPEED = 30;

        public static float GUN_HOLSTER_ANIMATION_TIME = 0.017f;
        public static float GUN_HOLSTER_HIDE_TIME = 0.2f;
        public static float GUN_RECOIL_ANIMATION_TIME = 0.032f;

        /// <summary>
        /// The holster offsets hold two entries and the recoil offsets three.
        /// </summary>
        public static readonly float[] GUN_HOLSTER_OFFSETS = { 1, -4 };
        public static readonly float[] GUN_RECOIL_OFFSETS = { -2, -1, 1 };

        // Enemy HP Multiplayer Boost
        public static readonly float[] ENEMY_MULTIPLAYER_HP_BOOST = { 1, 1.35f, 1.7f, 2.05f };
        public static readonly float[] BOSS_MULTIPLAYER_HP_BOOST = { 1, 1.75f, 2.5f, 3.25f };

        // Throw item chain
        public static readonly int[] CHAIN_MILESTONES = { 0, 5, 10, 25, 50 };
        /// <summary>
        /// The milestone, scale and experience arrays each hold five entries. Adding a milestone
        /// means extending all three to keep their lengths equal.
        /// </summary>
        public static readonly float[] CHAIN_MILESTONE_SCALES = { 1.0f, 2.0f, 2.0f, 2.0f, 3.0f };
        public static readonly int[] CHAIN_MILESTONE_EXP_REWARDS = { 0, 50, 150, 400, 1000 };

        // FX
        public const string GRENADE_TEMPLATE = "Objects\\Grenade";
        public const string C4_TEMPLATE = "Objects\\C4";
        public const string MINE_TEMPLATE = "Objects\\Mine";
        public const string EMP_TEMPLATE = "Objects\\EMP";
        public const string SPINNING_BUDDY_TEMPLATE = "Objects\\SpinningBuddy";
        public const string SUPPLYCRATE_TEMPLATE = "Objects\\TransceiverSupplyCrate";
        public const string DUSTFX_TEMPLATE = "FX\\DustFX";
        public const string SPLASHFX_TEMPLATE = "FX\\SplashFX";
        public const int SPLASH_Y_OFFSET = 5;
        public const string HEALFX_TEMPLATE = "FX\\HealFX";
        public static readonly Vector3 HEALFX_OFFSET = new Vector3(0, -16, 0);
        /// <summary>
        /// The heal, hurt and danger FX groups each start at alpha 255 and last 0.45 s, 0.2 s and
        /// 0.1 s respectively.
        /// </summary>
        public const int HEALFX_ALPHA_INITIAL = 255;
        public const float HEALFX_DURATION = 0.45f;
        public static readonly Color HEALFX_COLOR_FX = new Color(132, 232, 154);
        public const int HURTFX_ALPHA_INITIAL = 255;
        public const float HURTFX_DURATION = 0.2f;
        public static readonly Color HURTFX_COLOR_FX = new Color(255, 0, 0);
        public const int DANGERFX_ALPHA_INITIAL = 255;
        public const float DANGERFX_DURATION = 0.1f;
        public static readonly Color DANGERFX_COLOR_FX = new Color(255, 255, 0);

        // Subweapon indexes
        public enum SubWeapons
        {
            SkullBuddy,
            Projectile,
            SpreadShot,
            /// <summary>
            /// Count comes last, so its value is 3, the number of real subweapons. SUBWEAPON_COSTS,
            /// SUBWEAPON_ITEMHUB and SUBWEAPON_ITEMHUB_NAMES each hold three entries in this enum's
            /// order.
            /// </summary>
            Count
        }

        // Subweapon Costs
        public static readonly int[] SUBWEAPON_COSTS = { 2, 1, 1 };

        // Subweapon HUD
        public static readonly ButtonRender.BRButtons[] SUBWEAPON_ITEMHUB = { ButtonRender.BRButtons.BUTTON_SELECT, ButtonRender.BRButtons.Y, ButtonRender.BRButtons.BUTTON_DPAD_LEFT };
        /// <summary>
        /// The names follow the enum order by position: SkullBuddy, Projectile, SpreadShot.
        /// </summary>
        public static readonly string[] SUBWEAPON_ITEMHUB_NAMES = { "Skull Buddy", "Projectile", "Spread Shot" };

        // Projectiles with the D-PAD
        public enum ProjectileDpadSetting
        {
            Normal,
            AimOnly,
            QuickFire
        }

        /// <summary>
        /// This is a mutable static with AimOnly as the starting value, and any code may reassign
        /// it.
        /// </summary>
        public static ProjectileDpadSetting PROJECTILE_DPAD_SETTING = ProjectileDpadSetting.AimOnly;
    }

}
