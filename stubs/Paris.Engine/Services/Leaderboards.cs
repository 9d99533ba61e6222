// Stand-in for the missing Paris engine: leaderboards whose scores are kept locally, fetched a page at a time.
using System;
using System.Collections.Generic;

namespace Paris.Engine.System.Leaderboards
{
    // A score shown with its board's display format.
    public struct ScoreValue
    {
        public double Value;
        public string Format;

        public override string ToString()
        {
            return string.Format(Format, Value);
        }
    }

    public class HighScore
    {
        public int rank;
        public string name;
        public ScoreValue value;
    }

    public class LeaderboardBase
    {
        public const int PAGE_SIZE = 50;

        public string Name { get; }
        public string Key { get; }
        public bool HighestFirst { get; }
        public string DisplayFormat { get; }

        // Every posted score, best first.
        public List<HighScore> Scores { get; } = new List<HighScore>();

        // The fetched page.
        public List<HighScore> HighScores { get; private set; } = new List<HighScore>();
        public LeaderboardManagerBase.FilterType FetchType { get; private set; }
        public int FetchedBaseRank { get; private set; }
        public int UserPosition { get; private set; } = -1;
        public bool HasNextPage { get; private set; }
        public bool HasPreviousPage => FetchedBaseRank > 0;
        public bool Refreshing { get; private set; } // fetches from local scores end at once

        public LeaderboardBase(string i_name, string i_key, bool i_highestFirst, string i_displayFormat)
        {
            Name = i_name;
            Key = i_key;
            HighestFirst = i_highestFirst;
            DisplayFormat = i_displayFormat;
        }

        public void PostScore(string i_name, double i_value)
        {
            Scores.Add(new HighScore { name = i_name, value = new ScoreValue { Value = i_value, Format = DisplayFormat } });
            Scores.Sort((a, b) => HighestFirst ? b.value.Value.CompareTo(a.value.Value) : a.value.Value.CompareTo(b.value.Value));
        }

        public void Fetch(LeaderboardManagerBase.FilterType i_filter, int i_baseRank)
        {
            string user = LeaderboardManagerBase.Singleton.Username;
            List<HighScore> rows = new List<HighScore>();
            for (int i = 0; i < Scores.Count; i++)
            {
                // No friends service: the Friends filter keeps the user's own scores.
                if (i_filter != LeaderboardManagerBase.FilterType.Friends || Scores[i].name == user)
                {
                    rows.Add(new HighScore { rank = i + 1, name = Scores[i].name, value = Scores[i].value });
                }
            }
            FetchType = i_filter;
            FetchedBaseRank = Math.Max(0, Math.Min(i_baseRank, rows.Count - 1));
            HighScores = rows.GetRange(FetchedBaseRank, Math.Min(PAGE_SIZE, rows.Count - FetchedBaseRank));
            HasNextPage = FetchedBaseRank + PAGE_SIZE < rows.Count;
            UserPosition = rows.FindIndex(r => r.name == user);
        }

        public void GetNextPage()
        {
            Fetch(FetchType, FetchedBaseRank + PAGE_SIZE);
        }

        public void GetPreviousPage()
        {
            Fetch(FetchType, FetchedBaseRank - PAGE_SIZE);
        }
    }

    public class Leaderboard : LeaderboardBase
    {
        public Leaderboard(string i_name, string i_key, bool i_highestFirst, string i_displayFormat)
            : base(i_name, i_key, i_highestFirst, i_displayFormat)
        {
        }
    }

    public class LeaderboardManagerBase
    {
        public enum FilterType
        {
            Global,
            Friends,
            Count
        }

        public static LeaderboardManagerBase Singleton { get; private set; }

        public List<LeaderboardBase> Leaderboards { get; } = new List<LeaderboardBase>();
        public FilterType CurrentFilter { get; set; }
        public string Username { get; set; } = Environment.UserName;

        public LeaderboardManagerBase()
        {
            Singleton = this;
        }

        public void Refresh(int i_leaderboard)
        {
            Leaderboards[i_leaderboard].Fetch(CurrentFilter, 0);
        }

        public void Tick()
        {
        }
    }

    public class LeaderboardManager : LeaderboardManagerBase
    {
        public void Init(string i_appId, string i_secret)
        {
        }

        public void Add(Leaderboard i_leaderboard)
        {
            Leaderboards.Add(i_leaderboard);
        }
    }
}
