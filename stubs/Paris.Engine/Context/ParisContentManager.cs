// Stand-in for the missing Paris engine: content loading from loose files, with blank placeholders for missing art.
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Paris.Engine
{
    public class ParisContentManager : ContentManager
    {
        static readonly JsonSerializerOptions JSON = new JsonSerializerOptions { IncludeFields = true };

        public ParisContentManager(IServiceProvider services, string root)
            : base(services, root)
        {
        }

        /// <summary>Loads `path` (relative to the content root, backslashes allowed): a Texture2D from `path.png`
        /// (else a blank 1x1 transparent texture), a SoundEffect from `path.wav` (else 0.1 s of silence), both cached
        /// per path; any other T through its `public static T Load(string jsonFile)` if it has one, else read from
        /// `path.json`, or `new T()` when that file does not exist.</summary>
        public override T Load<T>(string path)
        {
            string key = path.Replace('\\', '/');
            object asset;
            if (LoadedAssets.TryGetValue(key, out asset))
            {
                return (T)asset;
            }
            string file = Path.Combine(AppContext.BaseDirectory, RootDirectory, key);
            if (typeof(T) == typeof(Texture2D))
            {
                GraphicsDevice device = ((IGraphicsDeviceService)ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;
                if (File.Exists(file + ".png"))
                {
                    using (FileStream stream = File.OpenRead(file + ".png"))
                    {
                        asset = Texture2D.FromStream(device, stream);
                    }
                }
                else
                {
                    Texture2D blank = new Texture2D(device, 1, 1);
                    blank.SetData(new[] { Microsoft.Xna.Framework.Color.Transparent });
                    asset = blank;
                }
            }
            else if (typeof(T) == typeof(SoundEffect))
            {
                if (File.Exists(file + ".wav"))
                {
                    using (FileStream stream = File.OpenRead(file + ".wav"))
                    {
                        asset = SoundEffect.FromStream(stream);
                    }
                }
                else
                {
                    asset = new SoundEffect(new byte[4410], 22050, AudioChannels.Mono);
                }
            }
            else
            {
                MethodInfo load = typeof(T).GetMethod("Load", BindingFlags.Public | BindingFlags.Static, new[] { typeof(string) });
                if (load != null && typeof(T).IsAssignableFrom(load.ReturnType))
                {
                    return (T)load.Invoke(null, new object[] { file + ".json" });
                }
                return File.Exists(file + ".json")
                    ? JsonSerializer.Deserialize<T>(File.ReadAllText(file + ".json"), JSON)
                    : Activator.CreateInstance<T>();
            }
            LoadedAssets[key] = asset;
            return (T)asset;
        }
    }
}
