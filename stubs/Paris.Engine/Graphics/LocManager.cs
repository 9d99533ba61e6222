// Stand-in for the missing Paris engine: localisation (strings by id from the game's LocData tables).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Paris.Engine.Graphics
{
    public class LocManager
    {
        public static LocManager Singleton { get; } = new LocManager();

        Dictionary<int, string>[] languages = new Dictionary<int, string>[0];
        string[] codeNames = new string[0];

        /// <summary>Index of the current language in the tables given to Init.</summary>
        public int CurrentLanguage { get; set; }

        public string LanguageCodeName
        {
            get { return codeNames[CurrentLanguage]; }
        }

        /// <summary>languages: one string table (id to text) per language; codeNames: the language code of each
        /// (SetLanguage/LanguageCodeName). The font lists are the game's; text here is drawn as glyph boxes.</summary>
        public void Init(Dictionary<int, string>[] languages, string[] codeNames, IList languageFonts, IList fonts, int defaultLanguage)
        {
            this.languages = languages;
            this.codeNames = codeNames;
            CurrentLanguage = defaultLanguage;
        }

        /// <summary>Selects the language whose code is given; an unknown code keeps the current one.</summary>
        public void SetLanguage(string codeName)
        {
            int index = Array.IndexOf(codeNames, codeName);
            if (index >= 0)
            {
                CurrentLanguage = index;
            }
        }

        /// <summary>The text of a string id in the current language; an id the table lacks gives "".</summary>
        public string GetString(int id)
        {
            string text;
            return languages[CurrentLanguage].TryGetValue(id, out text) ? text : "";
        }
    }
}
