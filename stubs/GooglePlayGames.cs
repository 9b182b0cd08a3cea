// Stand-in for Google Play Games: there is no Play Games service. A local player signs in, scores
// are kept for this run only, and the leaderboard is printed on one line. The other types are names
// only, for src/GooglePlayGames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration { }

    public enum CommonStatusCodes { Success }

    public class PlayerStats { }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameClient { }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration { }
}

namespace GooglePlayGames
{
    public class TokenClient { }

    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance = new PlayGamesPlatform();

        private bool isSignedIn;
        private readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

        public void Authenticate(Action<bool> callback)
        {
            isSignedIn = true;
            callback(true);
        }

        public bool IsAuthenticated() { return isSignedIn; }

        public void SignOut() { isSignedIn = false; }

        /// <summary>
        /// Keeps the score while signed in; otherwise drops it and answers false.
        /// </summary>
        public void ReportScore(long score, string boardId, Action<bool> callback)
        {
            if (isSignedIn)
            {
                if (!scores.ContainsKey(boardId))
                {
                    scores[boardId] = new List<long>();
                }
                scores[boardId].Add(score);
            }
            callback(isSignedIn);
        }

        /// <summary>
        /// Prints "Leaderboard id: s1 s2 ..." with the kept scores, highest first.
        /// </summary>
        public void ShowLeaderboardUI(string boardId)
        {
            List<long> kept;
            scores.TryGetValue(boardId, out kept);
            string shown = kept == null ? "no scores" : string.Join(" ", kept.OrderByDescending(s => s));
            Console.WriteLine("Leaderboard " + boardId + ": " + shown);
        }
    }
}
