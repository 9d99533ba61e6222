/*
 * Reads command-line switches into static startup settings; Program calls it before the game
 * object is built, so values such as the windowed flag are already in place when the Paris
 * constructor reads them.
 */
using System;
using Paris.Engine.Graphics;
using Paris.Engine.Context;
using Paris.Engine.Audio;

namespace Paris
{
    public static class ParamManager
    {
        public static void ParseParams(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                // Switches match case-insensitively; unknown arguments are ignored, and when a
                // switch is repeated the last one wins.
                if (args[i].ToLower() == "-windowed")
                {
                    Paris.StartWindowed = true;
                }
               
                else if (args[i].ToLower() == "-singlethread")
                {
                    ContextManager.ThreadedLoad = false;
                }
                else if (args[i].ToLower().StartsWith("-scale="))
                {
                    string scaleString = args[i].Substring("-scale=".Length);

                    // A non-numeric value leaves the result at 0, which the check below rejects,
                    // so "-scale=abc" or "-scale=0" keep the default scale.
                    int.TryParse(scaleString, out int l_iScale);

                    if (l_iScale > 0)
                    {
                        Renderer.ForcedScale = l_iScale;
                    }
                }
                else if (args[i].ToLower().StartsWith("-context="))
                {
                    // The name is cut from the original argument rather than the lowered copy, so
                    // its case is kept.
                    Paris.StartContext = args[i].Substring("-context=".Length);
                }
                else if (args[i].ToLower() == "-nosound")
                {
                    AudioManager.Singleton.NoSound = true;
                }
            }
        }
    }
}
