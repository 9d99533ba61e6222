// Stand-in for the missing Paris engine: the playfield of a scene (its game object layer) and tile snapping.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Paris.Engine.Graphics.Playfield
{
    public class GameObject : ParisObject
    {
        /// <summary>A link to an object of the scene (editor links such as trigger targets).</summary>
        public class GameObjectHandle
        {
            public GameObject2d Object { get; set; }
        }
    }

    /// <summary>The game objects of a scene, in the order they are ticked and placed.</summary>
    public class GameObjectLayer
    {
        public class GameObjectData
        {
            public GameObject2d gameObject;

            /// <summary>The object belongs to a pool of GameObjectPoolManager.</summary>
            public bool poolObject;
        }

        public List<GameObjectData> Objects { get; } = new List<GameObjectData>();

        public void AddGameObject(GameObject2d gameObject)
        {
            Objects.Add(new GameObjectData { gameObject = gameObject });
        }
    }

    public class Playfield2d
    {
        public GameObjectLayer GOLayer { get; } = new GameObjectLayer();
    }

    public class TileLayer
    {
        public const int TILE_SIZE = 16;

        /// <summary>Left: an edge goes to the tile line before it; Right: to the line after it.</summary>
        public enum SnapMode
        {
            Left,
            Right,
        }

        /// <summary>rect (relative to position) with its X edges snapped by snapX and its Y edges by snapY, on the world tile grid.</summary>
        public static Rectangle SnapRectToTile(Vector3 position, Rectangle rect, SnapMode snapX, SnapMode snapY)
        {
            int left = Snap(position.X + rect.Left, snapX);
            int right = Snap(position.X + rect.Right, snapX);
            int top = Snap(position.Y + rect.Top, snapY);
            int bottom = Snap(position.Y + rect.Bottom, snapY);
            return new Rectangle(left - (int)position.X, top - (int)position.Y, right - left, bottom - top);
        }

        private static int Snap(float value, SnapMode mode)
        {
            float tiles = value / TILE_SIZE;
            return TILE_SIZE * (int)(mode == SnapMode.Left ? Math.Floor(tiles) : Math.Ceiling(tiles));
        }
    }
}
