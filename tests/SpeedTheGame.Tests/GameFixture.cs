using System;
using Paris.Engine.Context;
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
            global::Paris.Paris.StartWindowed = true;
            Game = new global::Paris.Paris();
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
            manager.SwitchToContext(name, 0f, Microsoft.Xna.Framework.Color.Black);
            do
            {
                Tick(0.1f);
            }
            while (!manager.ContextLoaded);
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

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
