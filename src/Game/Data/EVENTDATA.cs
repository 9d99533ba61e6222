/*
 * Holds each event's script as a static list. An event is an ordered list of lines, each pairing a
 * face animation with a text animation from DialognpcAnimList, plus the minigame that follows the
 * lines. The list is meant to be indexed by the Events enum, so its entries must keep the same
 * order as that enum; the comments inside it name each entry. The first entry uses
 * MiniGameId.Count, meaning no minigame follows it.
 */
using System.Collections.Generic;
using Paris.AnimationData;

namespace Paris.Game.Data
{
    /// <summary>
    /// The dialogue of each event: lines of text and face animations, then the minigame it starts.
    /// </summary>
    public static class EVENTDATA
    {
        public class Line
        {
            /// <summary>
            /// Face and Text are both DialognpcAnimList values, so a line's text is picked as an
            /// animation, not given as a string.
            /// </summary>
            public DialognpcAnimList Face;
            public DialognpcAnimList Text;

            /// <summary>
            /// Stores the two values as given; nothing here ties a face to its text, so each pair,
            /// such as Npc2startface with Npc2start, is matched only by the table below.
            /// </summary>
            public Line(DialognpcAnimList i_face, DialognpcAnimList i_text)
            {
                Face = i_face;
                Text = i_text;
            }
        }

        public class Event
        {
            /// <summary>
            /// Lines in the order they come; every event in EVENT has at least one, and the first
            /// has five.
            /// </summary>
            public List<Line> Lines;
            /// <summary>Minigame played after the lines; Count for none.</summary>
            public MiniGameId MG;
        }

        /// <summary>Index = Events.</summary>
        public static readonly List<Event> EVENT = new List<Event>
        {
            // Instruction
            new Event { MG = MiniGameId.Count, Lines = new List<Line>
            {
                new Line(DialognpcAnimList.Introface, DialognpcAnimList.Intro1),
                new Line(DialognpcAnimList.Introface, DialognpcAnimList.Intro2),
                new Line(DialognpcAnimList.Introface, DialognpcAnimList.Intro3),
                new Line(DialognpcAnimList.Instructionsface, DialognpcAnimList.Instructions1),
                new Line(DialognpcAnimList.Instructionsface, DialognpcAnimList.Instructions2),
            } },
            // Sandra
            new Event { MG = MiniGameId.ButtonMash, Lines = new List<Line>
            {
                new Line(DialognpcAnimList.Npc1startface, DialognpcAnimList.Npc1start),
            } },
            // Thug
            new Event { MG = MiniGameId.ButtonMash, Lines = new List<Line>
            {
                new Line(DialognpcAnimList.Npc2startface, DialognpcAnimList.Npc2start),
            } },
            // Driver
            new Event { MG = MiniGameId.DDR, Lines = new List<Line>
            {
                new Line(DialognpcAnimList.Npc3startface, DialognpcAnimList.Npc3start),
            } },
            // Worker
            new Event { MG = MiniGameId.DDR, Lines = new List<Line>
            {
                new Line(DialognpcAnimList.Npc4startface, DialognpcAnimList.Npc4start),
            } },
        };
    }
}
