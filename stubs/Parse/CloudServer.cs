// Stand-in for the game's Parse cloud code: the functions ParseServer calls, over an in-memory store.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Parse
{
    public static class CloudServer
    {
        /// <summary>Challenge rating of a player who has not had one yet.</summary>
        public const long StartRating = 1000;

        /// <summary>How many rows a top list holds.</summary>
        public const int TopSize = 100;

        /// <summary>What ping hands a player (by uid), once; the host sets it.</summary>
        public static readonly Dictionary<string, Dictionary<string, object>> Prizes = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>Premium a player (by social id) gets once for having been invited; the host sets it.</summary>
        public static readonly Dictionary<string, long> InvitePrizes = new Dictionary<string, long>();

        private static readonly object sync = new object();
        private static readonly Dictionary<string, Dictionary<string, object>> ghosts = new Dictionary<string, Dictionary<string, object>>();
        private static readonly Dictionary<string, ParseObject> users = new Dictionary<string, ParseObject>();
        private static readonly Dictionary<string, long> ratings = new Dictionary<string, long>();
        private static readonly Dictionary<string, long> weekly = new Dictionary<string, long>();
        private static readonly Dictionary<string, string> progress = new Dictionary<string, string>();

        internal static void Reset()
        {
            lock (sync)
            {
                foreach (System.Collections.IDictionary store in new System.Collections.IDictionary[] { Prizes, InvitePrizes, ghosts, users, ratings, weekly, progress })
                {
                    store.Clear();
                }
            }
        }

        internal static object Call(string name, Dictionary<string, object> p)
        {
            lock (sync)
            {
                string userId = p.GetValueOrDefault("userId") as string;
                var ids = ((p.GetValueOrDefault("userIds") as List<object>) ?? new List<object>()).Cast<string>().ToList();
                switch (name)
                {
                    case "saveUserGhost": return SaveGhost(p);
                    case "getUserGhosts": return Rows(ids.Where(ghosts.ContainsKey).Select(id => Ghost(ghosts[id])));
                    case "getGhostResults":
                        return Rows(Ranked(ids.Where(ghosts.ContainsKey).Select(id => Ghost(ghosts[id])).Where(g => Equals(g["seed"], p["seed"]))));
                    case "getGhostTops":
                        return Rows(Ranked(ghosts.Values.Select(Ghost)).Take(TopSize));
                    case "getGhostRating": return Rows(ghosts.Values.Select(Ghost).OrderByDescending(g => (long)g["rating"]).Take(TopSize));
                    case "findRivals": return FindRivals(userId, p["carId"] as string);
                    case "finishChallenge": return FinishChallenge((string)p["winnerId"], (string)p["loserId"], Convert.ToSingle(p["result"]));
                    case "updateUser": return UpdateUser(userId, p);
                    case "updateWeeklyResult":
                        weekly[userId] = Math.Max(weekly.GetValueOrDefault(userId, long.MinValue), (long)p["result"]);
                        return Row("userId", userId, "result", weekly[userId]);
                    case "getUserPrizes": return WeeklyPlace(userId, ids);
                    case "getUsers":
                        string key = (string)p["orderKey"];
                        return Rows(ids.Where(users.ContainsKey).Select(id => users[id]).OrderByDescending(u => u.ContainsKey(key) ? Convert.ToDouble(u[key]) : 0));
                    case "saveProgress":
                        if (userId == null || !(p.GetValueOrDefault("save") is string))
                        {
                            return false;
                        }
                        progress[userId] = (string)p["save"];
                        return true;
                    case "isProgressFound": return userId != null && progress.ContainsKey(userId);
                    case "getProgress": return userId == null ? null : progress.GetValueOrDefault(userId);
                    case "ping": return Prizes.Remove(userId ?? "", out var prize) ? prize : new Dictionary<string, object>();
                    case "getPrizeForBeingInvited":
                        return InvitePrizes.Remove(userId ?? "", out long value) ? new Dictionary<string, object> { { "value", value } } : new Dictionary<string, object>();
                    default: throw new InvalidOperationException("unknown cloud function " + name);
                }
            }
        }

        /// <summary>Keeps a player's ghost run: a new week's seed replaces it, else only a better run.</summary>
        private static bool SaveGhost(Dictionary<string, object> data)
        {
            string userId = data.GetValueOrDefault("userId") as string;
            if (userId == null)
            {
                return false;
            }
            if (ghosts.TryGetValue(userId, out var old) && Equals(old["seed"], data["seed"]))
            {
                ParseObject before = Ghost(old), now = Ghost(data);
                bool better = (bool)now["finished"] && (!(bool)before["finished"] || (double)now["time"] < (double)before["time"]);
                if (!better)
                {
                    return true;
                }
            }
            ghosts[userId] = data;
            return true;
        }

        private static ParseObject Ghost(Dictionary<string, object> data)
        {
            string userId = (string)data["userId"];
            return Row("userId", userId, "time", Convert.ToDouble(data.GetValueOrDefault("finishTime") ?? 0.0),
                "seed", data.GetValueOrDefault("seed") ?? 0L, "finished", data.GetValueOrDefault("finished") ?? false,
                "rating", Rating(userId), "data", data);
        }

        /// <summary>Ghost rows ranked: finished runs first, then the fastest.</summary>
        private static IEnumerable<ParseObject> Ranked(IEnumerable<ParseObject> rows)
        {
            return rows.OrderBy(g => !(bool)g["finished"]).ThenBy(g => (double)g["time"]);
        }

        /// <summary>The player's ghost row and the closest-rated other player's, same car first.</summary>
        private static Dictionary<string, object> FindRivals(string userId, string carId)
        {
            ParseObject me = ghosts.ContainsKey(userId) ? Ghost(ghosts[userId])
                : Row("userId", userId, "time", 0.0, "seed", 0L, "finished", false, "rating", Rating(userId));
            ParseObject rival = ghosts.Values.Where(g => (string)g["userId"] != userId)
                .OrderBy(g => !Equals(g.GetValueOrDefault("carId"), carId))
                .ThenBy(g => Math.Abs(Rating((string)g["userId"]) - Rating(userId)))
                .Select(Ghost).FirstOrDefault();
            if (rival == null)
            {
                throw new InvalidOperationException("no rival found");
            }
            return new Dictionary<string, object> { { "me", me }, { "rival", rival } };
        }

        /// <summary>
        /// Moves the rating change from loser to winner by the client's own rule (PVPData.CalculateDelta,
        /// an Elo rating) and answers the winner's new rating.
        /// </summary>
        private static long FinishChallenge(string winnerId, string loserId, float result)
        {
            long winner = Rating(winnerId), loser = Rating(loserId);
            long delta = 0;
            if (Math.Abs(winner - loser) < 400)
            {
                float expected = 1.0f / (1 + MathF.Pow(10, (loser - winner) * 1.0f / 400));
                float k = winner > 2400 ? 10f : winner > 2100 ? 20f : 40f;
                delta = (long)Math.Round(k * (result - expected));
            }
            ratings[winnerId] = winner + delta;
            ratings[loserId] = loser - delta;
            return winner + delta;
        }

        private static ParseObject UpdateUser(string userId, Dictionary<string, object> fields)
        {
            if (!users.TryGetValue(userId ?? "", out var user))
            {
                users[userId] = user = new ParseObject();
            }
            foreach (var field in fields)
            {
                user[field.Key] = field.Value;
            }
            return user;
        }

        /// <summary>The player's best weekly result and place among the given friends (0: no result).</summary>
        private static Dictionary<string, object> WeeklyPlace(string userId, List<string> friends)
        {
            if (userId == null || !weekly.TryGetValue(userId, out long mine))
            {
                return new Dictionary<string, object> { { "result", 0L }, { "place", 0L } };
            }
            long place = 1 + friends.Distinct().Count(id => id != userId && weekly.GetValueOrDefault(id, long.MinValue) > mine);
            return new Dictionary<string, object> { { "result", mine }, { "place", place } };
        }

        private static long Rating(string userId)
        {
            return ratings.GetValueOrDefault(userId ?? "", StartRating);
        }

        private static List<object> Rows(IEnumerable<ParseObject> rows)
        {
            return rows.Cast<object>().ToList();
        }

        private static ParseObject Row(params object[] pairs)
        {
            var row = new ParseObject();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                row[(string)pairs[i]] = pairs[i + 1];
            }
            return row;
        }
    }
}
