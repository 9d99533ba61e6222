using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Paris.Engine.Context;
using Paris.System.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SpeedTheGame.Tests
{
    /// <summary>The one MonoGame Game of the test process: the real game, started windowed and run frame by frame.</summary>
    public class GameFixture : IDisposable
    {
        public global::Paris.Paris Game { get; }

        public GameFixture()
        {
            // This must be set before the game object is constructed.
            global::Paris.Paris.StartWindowed = true;
            Game = new global::Paris.Paris();
            // Two frames run so the game has updated and drawn before any test begins.
            Frames(2);
        }

        /// <summary>Runs whole frames of the game loop (update and draw).</summary>
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>Switches to a context and runs the context manager until the switch is done.</summary>
        public Context SwitchTo(string name)
        {
            ContextManager manager = ContextManager.Singleton;
            // A zero-length fade, so the switch waits only on loading.
            manager.SwitchToContext(name, 0f, Microsoft.Xna.Framework.Color.Black);
            // At least one tick always runs, so a ContextLoaded flag still set by the previous
            // context cannot end the wait before the switch begins.
            do
            {
                Tick(0.1f);
            }
            while (!manager.ContextLoaded);
            // One more tick lets the new context run once after loading.
            Tick(0.1f);
            return manager.CurrentContext;
        }

        /// <summary>Ticks the context manager (the game's fixed step) without waiting for real time.</summary>
        public void Tick(float deltaTime, int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                ContextManager.Singleton.Tick(deltaTime);
            }
        }

        /// <summary>Holds these keys and pad-0 buttons this frame, with nothing held the frame before.</summary>
        public static void Hold(Keys[] keys, params Buttons[] buttons)
        {
            // Tests outside the Game collection may run before any InputManager exists, so one is
            // created in that case.
            InputManager input = InputManager.Singleton ?? new InputManager();
            // Triggers are analog values rather than button bits, so a listed trigger is held
            // fully down (1).
            GamePadTriggers triggers = new GamePadTriggers(buttons.Contains(Buttons.LeftTrigger) ? 1 : 0, buttons.Contains(Buttons.RightTrigger) ? 1 : 0);
            GamePadState[] pads = new GamePadState[4];
            // The seed of 0 lets an empty button list mean "nothing held".
            pads[0] = new GamePadState(new GamePadThumbSticks(), triggers, new GamePadButtons(buttons.Aggregate((Buttons)0, (a, b) => a | b)), new GamePadDPad());
            // The old states are empty, so every held key or button counts as just pressed.
            SetField(input, "mOldKeys", new KeyboardState());
            SetField(input, "mKeys", new KeyboardState(keys));
            SetField(input, "mOldPads", new GamePadState[4]);
            SetField(input, "mPads", pads);
        }

        /// <summary>
        /// This walks up the base types, because GetField does not return a base class's private
        /// fields. An unknown name throws NullReferenceException once the walk passes object.
        /// </summary>
        static FieldInfo FindField(Type type, string name)
        {
            FieldInfo field = null;
            for (; field == null; type = type.BaseType)
            {
                field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            }
            return field;
        }

        /// <summary>A private field of the game's own objects, read as the code under test left it.</summary>
        public static T Field<T>(object obj, string name)
        {
            return (T)FindField(obj.GetType(), name).GetValue(obj);
        }

        static void SetField(object obj, string name, object value)
        {
            FindField(obj.GetType(), name).SetValue(obj, value);
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    /// <summary>
    /// Every class in the "Game" collection shares this one GameFixture. With parallelization off,
    /// they run one at a time.
    /// </summary>
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
