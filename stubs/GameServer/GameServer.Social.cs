// Stand-in for the game's server: the other players (friends, requests, recommendations and the
// episode rankings), hearts sent to friends, and the quest lists' daily and weekly refresh.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

public partial class GameServer
{
    /// <summary>
    /// The rows of a ranking's page, and the recommended players shown at once.
    /// </summary>
    const int RankPageSize = 5, RecommendCount = 3;

    #region Friends
    /// <summary>
    /// A player of the record's players as the client lists one (FriendInfo), with a score and
    /// whether the player sent a heart to the friend today.
    /// </summary>
    JsonData Entry(JsonData player, long score)
    {
        JsonData entry = Object("r", 0, "bs", score, "gs", Has(P["heartsent"], (int)player["u"]) ? 1 : 0);
        foreach (string key in new[] { "u", "p", "n", "cc", "i", "rc", "rb", "ei", "es", "el", "ee" })
            entry[key] = player[key];
        return entry;
    }

    JsonData Entries(JsonData userIds)
    {
        JsonData list = Array();
        foreach (JsonData id in userIds)
            list.Add(Entry(Find(P["players"], "u", (int)id), 0));
        return list;
    }

    static bool Has(JsonData userIds, int userId)
    {
        foreach (JsonData id in userIds)
        {
            if ((int)id == userId)
                return true;
        }
        return false;
    }

    static void RemoveId(JsonData userIds, int userId)
    {
        foreach (JsonData id in userIds.Cast<JsonData>().Where(id => (int)id == userId).ToList())
            Remove(userIds, id);
    }

    /// <summary>
    /// The user ids of a request's comma list that are in the record's list.
    /// </summary>
    static List<int> Listed(JsonData request, string field, JsonData userIds)
    {
        return ((string)request[field]).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).Where(id => Has(userIds, id)).ToList();
    }

    /// <summary>
    /// A new day forgets the hearts sent and the social points received the day before.
    /// </summary>
    void NewSocialDay()
    {
        if ((string)P["socialday"] == DateTime.Today.ToString("s"))
            return;
        P["socialday"] = DateTime.Today.ToString("s");
        P["heartsent"].Clear();
        P["socialofday"] = 0;
    }

    JsonData Friends()
    {
        NewSocialDay();
        return Reply("friendlist", Entries(P["friendlist"]), "allinvitefriends", P["allinvitefriends"], "platformfriendlist", Array(), "totalfbcount", 0, "socialofday", P["socialofday"]);
    }

    /// <summary>
    /// Sends a heart to each listed friend not sent one today; each heart gives the sender
    /// SendSocialPointValue social points, as long as the day's points stay within
    /// MaxSocialpointDaily and all of them within MaxSocialPoint.
    /// </summary>
    void SendHearts(List<int> friends)
    {
        NewSocialDay();
        foreach (int id in friends.Where(id => !Has(P["heartsent"], id)))
        {
            P["heartsent"].Add(id);
            int points = Math.Min(Config("SendSocialPointValue"), Math.Min(Config("MaxSocialpointDaily") - (int)P["socialofday"], Config("MaxSocialPoint") - (int)P["sp"]));
            if (points <= 0)
                continue;
            P["sp"] = (int)P["sp"] + points;
            P["socialofday"] = (int)P["socialofday"] + points;
        }
    }

    /// <summary>
    /// The players recommended: those kept from the last time while they are still neither
    /// friends nor asked, else the first RecommendCount of the others; refreshed, the others first.
    /// </summary>
    JsonData Recommended(bool refresh)
    {
        List<int> free = new List<int>();
        foreach (JsonData player in P["players"])
        {
            int id = (int)player["u"];
            if (!Has(P["friendlist"], id) && !Has(P["waitingfriends"], id) && !Has(P["appliedfriends"], id))
                free.Add(id);
        }
        List<int> kept = free.Where(id => Has(P["recommendfriends"], id)).ToList();
        List<int> chosen = refresh ? free.Where(id => !kept.Contains(id)).Concat(kept).Take(RecommendCount).ToList() : kept.Count > 0 ? kept : free.Take(RecommendCount).ToList();
        P["recommendfriends"].Clear();
        foreach (int id in chosen)
            P["recommendfriends"].Add(id);
        return Entries(P["recommendfriends"]);
    }

    JsonData Requests()
    {
        return Reply("recommendfriends", Recommended(false), "waitingfriends", Entries(P["waitingfriends"]));
    }
    #endregion

    #region Rankings
    /// <summary>
    /// An episode's board of the period (1 daily, 2 weekly), ranked by score: the players with a
    /// score on it, each player's record giving [daily, weekly] best scores by episode, and the
    /// player (the runner chosen, then the relay runners), whose one best score of the episode the
    /// record keeps stands on both. A friends' board holds the given friends, with a score or not,
    /// and the player.
    /// </summary>
    List<JsonData> Board(int episodeId, int type, List<int> friends)
    {
        List<JsonData> rows = new List<JsonData>();
        foreach (JsonData player in P["players"])
        {
            JsonData best = player["best"].ContainsKey(episodeId.ToString()) ? player["best"][episodeId.ToString()] : null;
            long score = best == null ? 0 : Convert.ToInt64(Value(best[type == 1 ? 0 : 1]));
            if (friends != null ? friends.Contains((int)player["u"]) : score > 0)
                rows.Add(Entry(player, score));
        }
        JsonData mine = Find(P["myepisodebestscore"], "e", episodeId);
        string runners = string.Join(",", new[] { P["characterid"].ToString() }.Concat(((string)P["RelayCharacterId"]).Split(',').Where(id => id != "0")));
        rows.Add(Object("u", (int)P["userid"], "p", "", "n", (string)P["nickname"], "cc", (string)P["cc"], "i", (int)P["characterid"], "r", 0, "bs", mine == null ? 0L : Convert.ToInt64(Value(mine["s"])),
            "rc", runners, "rb", "", "ei", "", "es", "", "el", "", "ee", "", "gs", 0));
        rows = rows.OrderByDescending(row => Convert.ToInt64(Value(row["bs"]))).ToList();
        for (int i = 0; i < rows.Count; i++)
            rows[i]["r"] = i + 1;
        return rows;
    }

    static int PageCount(List<JsonData> board)
    {
        return Math.Max(1, (board.Count + RankPageSize - 1) / RankPageSize);
    }

    /// <summary>
    /// The rows of a page; a page out of the board's shows the first or the last.
    /// </summary>
    static JsonData Page(List<JsonData> board, int page)
    {
        JsonData rows = Array();
        foreach (JsonData row in board.Skip((Math.Min(Math.Max(page, 1), PageCount(board)) - 1) * RankPageSize).Take(RankPageSize))
            rows.Add(row);
        return rows;
    }

    JsonData MyRank(List<JsonData> board)
    {
        JsonData me = board.Find(row => (int)row["u"] == (int)P["userid"]);
        return Object("rank", ((int)me["r"]).ToString(), "score", Convert.ToInt64(Value(me["bs"])), "page", ((int)me["r"] - 1) / RankPageSize + 1);
    }

    List<int> FriendIds()
    {
        return P["friendlist"].Cast<JsonData>().Select(id => (int)id).ToList();
    }
    #endregion

    #region Quests
    /// <summary>
    /// A new day sets the daily quests back to no progress and no reward taken, and a new week
    /// (from Monday) the weekly ones; the first time asked, the day and week are only noted.
    /// </summary>
    void RefreshQuests()
    {
        string today = DateTime.Today.ToString("s"), monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7)).ToString("s");
        foreach (string[] period in new[] { new[] { "dailyllist", "questday", today }, new[] { "weeklyllist", "questweek", monday } })
        {
            bool known = P.ContainsKey(period[1]);
            if (known && (string)P[period[1]] == period[2])
                continue;
            P[period[1]] = period[2];
            if (!known)
                continue;
            foreach (JsonData quest in P[period[0]])
            {
                quest["v"] = 0;
                quest["r"] = 0;
            }
        }
    }
    #endregion
}
