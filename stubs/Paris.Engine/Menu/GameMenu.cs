// Stand-in for the missing Paris engine: GameMenu, a menu layout (a tree of MenuObjects) loaded from a JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Microsoft.Xna.Framework;
using Paris.Engine.Controller;
using Paris.Engine.Menu.Control;
using Paris.Engine.Scene;

namespace Paris.Engine.Context
{
    /// <summary>
    /// Layout file: a JSON array of objects, each {"Type": full type name, "Name": ..., "Children": [...],
    /// any other key: a public property of that type, e.g. "Position2D": {"X": 10, "Y": 20}}.
    /// </summary>
    public class GameMenu
    {
        /// <summary>Top-level objects; each one's Children are shown and hidden with it.</summary>
        public List<MenuObject> ObjectList { get; set; } = new List<MenuObject>();

        /// <summary>The list that Ctrl's menu directions move.</summary>
        public SelectionMenuControl Focus { get; set; }

        public BaseController Ctrl { get; set; }

        public static GameMenu Load(string file)
        {
            GameMenu menu = new GameMenu();
            if (File.Exists(file))
            {
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
                foreach (JsonElement element in doc.RootElement.EnumerateArray())
                {
                    menu.ObjectList.Add(CreateObject(element));
                }
            }
            return menu;
        }

        /// <summary>A menu object of the named type, with the other keys as its properties and its Children nested.</summary>
        private static MenuObject CreateObject(JsonElement element)
        {
            Type type = GameObjectPoolManager.FindType(element.GetProperty("Type").GetString(), typeof(MenuObject));
            MenuObject obj = (MenuObject)Activator.CreateInstance(type, true);
            GameObjectPoolManager.Apply(obj, element);
            if (element.TryGetProperty("Children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    obj.Children.Add(CreateObject(child));
                }
            }
            return obj;
        }

        private static MenuObject Find(List<MenuObject> list, string name)
        {
            foreach (MenuObject obj in list)
            {
                MenuObject found = obj.Name == name ? obj : Find(obj.Children, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public MenuObject GetGameObjectByName(string name)
        {
            return Find(ObjectList, name);
        }

        private static void ForAll(List<MenuObject> list, Action<MenuObject> action)
        {
            foreach (MenuObject obj in list)
            {
                action(obj);
                ForAll(obj.Children, action);
            }
        }

        public void Init()
        {
            ForAll(ObjectList, obj => obj.Init());
        }

        public void Reset()
        {
            ForAll(ObjectList, obj => obj.Reset());
        }

        public void Uninit()
        {
            ForAll(ObjectList, obj => obj.Uninit());
        }

        public void Tick(float deltaTime)
        {
            if (Focus != null && Ctrl != null)
            {
                Vector2 dir = Ctrl.GetMenuDirection(true);
                if (dir.Y > 0)
                {
                    Focus.MoveUp();
                }
                else if (dir.Y < 0)
                {
                    Focus.MoveDown();
                }
                else if (dir.X < 0)
                {
                    Focus.PressedLeft();
                }
                else if (dir.X > 0)
                {
                    Focus.PressedRight();
                }
            }
            ForAll(ObjectList, obj => obj.Tick(deltaTime));
        }

        private static void Render(List<MenuObject> list)
        {
            foreach (MenuObject obj in list)
            {
                if (obj.Visible)
                {
                    obj.Render();
                    Render(obj.Children);
                }
            }
        }

        public void Render()
        {
            Render(ObjectList);
        }
    }
}
