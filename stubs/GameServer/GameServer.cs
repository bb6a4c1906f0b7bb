// Stand-in for the game's server: keeps one player's record in memory and changes it as each request says.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;

/// <summary>
/// Listens on 127.0.0.1 at the given port. Each request is a POST of JSON fields to
/// /&lt;request name&gt;; its handler changes the player's record, seeded from player.json beside
/// the program, and the reply carries the record's common fields (coin, cash, stamina, ...) and
/// what the client reads from that request. Prices and rewards come from the request or from the
/// design tables in Assets/Tables.
/// </summary>
public partial class GameServer
{
    const int ERROR_NONE = 0, ERROR_UNKNOWN_REQUEST = 2, ERROR_NOT_FOUND = 3, ERROR_NOT_ENOUGH_PRICE = 4;

    HttpListener m_Listener = new HttpListener();
    volatile bool m_Stopped;
    Dictionary<string, Func<JsonData, JsonData>> m_Handlers = new Dictionary<string, Func<JsonData, JsonData>>();
    Dictionary<string, JsonData> m_Sheets = new Dictionary<string, JsonData>();
    JsonData P;

    /// <summary>
    /// The player's record, as the handlers keep it.
    /// </summary>
    public JsonData Record
    {
        get { return P; }
    }

    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]));
        Console.WriteLine("GameServer on 127.0.0.1:" + args[0]);
        Thread.Sleep(Timeout.Infinite);
    }

    public static GameServer Start(int port)
    {
        GameServer server = new GameServer();
        server.P = JsonMapper.ToObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "player.json")));
        server.AddHandlers();
        server.m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.m_Listener.Start();
        new Thread(server.Serve) { IsBackground = true }.Start();
        return server;
    }

    public void Stop()
    {
        m_Stopped = true; // before the listener cuts the connections, which it does while still listening
        m_Listener.Close();
    }

    void Serve()
    {
        while (m_Listener.IsListening)
        {
            HttpListenerContext context;
            try { context = m_Listener.GetContext(); }
            catch (HttpListenerException) { return; }
            catch (ObjectDisposedException) { return; }

            string name = context.Request.Url.AbsolutePath.Trim('/');
            string text;
            try { text = new StreamReader(context.Request.InputStream).ReadToEnd(); }
            catch (HttpListenerException) { return; }
            catch (ObjectDisposedException) { return; }
            catch (IOException) { return; }
            // A request cut off as the server stops goes unanswered.
            if (m_Stopped)
                return;
            JsonData request = JsonMapper.ToObject(text);
            JsonData reply;
            lock (this)
            {
                Func<JsonData, JsonData> handler;
                reply = m_Handlers.TryGetValue(name, out handler) ? handler(request) : Error(ERROR_UNKNOWN_REQUEST);
            }
            byte[] body = Encoding.UTF8.GetBytes(reply.ToJson());
            try
            {
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (HttpListenerException) { return; } // stopped while answering
            catch (ObjectDisposedException) { return; }
        }
    }

    #region Replies
    static JsonData Error(int code)
    {
        JsonData reply = new JsonData();
        reply["ERROR"] = code;
        return reply;
    }

    /// <summary>
    /// A success reply: the record's common fields, then the given name/value pairs.
    /// </summary>
    JsonData Reply(params object[] fields)
    {
        int seconds = ChargeStamina();
        JsonData reply = new JsonData();
        reply["ERROR"] = ERROR_NONE;
        foreach (string key in new[] { "ci", "cs", "sp", "st", "mst", "st2", "evt_it", "evt_sd", "evt_ed", "b_coin" })
        {
            reply[key] = P[key];
        }
        reply["sts"] = seconds;
        reply["sdt"] = DateTime.Now.ToString("s");
        for (int i = 0; i < fields.Length; i += 2)
        {
            reply[(string)fields[i]] = fields[i + 1] is JsonData ? (JsonData)fields[i + 1] : new JsonData(fields[i + 1]);
        }
        return reply;
    }

    /// <summary>
    /// Adds the stamina charged since st_at, one point per StaminaChargingTime minutes up to
    /// RechargeableMaxStamina, and returns the seconds left until the next point (0 when full).
    /// </summary>
    int ChargeStamina()
    {
        int period = Config("StaminaChargingTime") * 60, max = Config("RechargeableMaxStamina");
        DateTime start = DateTime.Parse((string)P["st_at"]);
        if ((int)P["st"] >= max || period <= 0)
        {
            P["st_at"] = DateTime.Now.ToString("s");
            return 0;
        }
        int points = (int)((DateTime.Now - start).TotalSeconds / period);
        P["st"] = Math.Min(max, (int)P["st"] + points);
        P["st_at"] = start.AddSeconds(points * period).ToString("s");
        return (int)P["st"] >= max ? 0 : period - (int)(DateTime.Now - start.AddSeconds(points * period)).TotalSeconds;
    }
    #endregion

    #region Record
    long NextUid()
    {
        long uid = (long)P["nextuid"];
        P["nextuid"] = uid + 1;
        return uid;
    }

    static JsonData Find(JsonData list, string field, long value)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (Convert.ToInt64(Value(list[i][field])) == value)
                return list[i];
        }
        return null;
    }

    static void Remove(JsonData list, JsonData item)
    {
        JsonData rest = new JsonData();
        rest.SetJsonType(JsonType.Array);
        foreach (JsonData entry in list)
        {
            if (!ReferenceEquals(entry, item))
                rest.Add(entry);
        }
        list.Clear();
        foreach (JsonData entry in rest)
            list.Add(entry);
    }

    static object Value(JsonData data)
    {
        if (data.IsInt) return (int)data;
        if (data.IsLong) return (long)data;
        if (data.IsDouble) return (double)data;
        if (data.IsBoolean) return (bool)data;
        return (string)data;
    }

    static long Long(JsonData request, string field)
    {
        return Convert.ToInt64(Value(request[field]));
    }

    static int Int(JsonData request, string field)
    {
        return Convert.ToInt32(Value(request[field]));
    }

    static JsonData Array()
    {
        JsonData list = new JsonData();
        list.SetJsonType(JsonType.Array);
        return list;
    }

    static JsonData Object(params object[] fields)
    {
        JsonData item = new JsonData();
        for (int i = 0; i < fields.Length; i += 2)
            item[(string)fields[i]] = new JsonData(fields[i + 1]);
        return item;
    }

    /// <summary>
    /// Takes price from the record's field for the currency, or answers false when there is not
    /// enough of it.
    /// </summary>
    bool Pay(string currency, long price)
    {
        if (Convert.ToInt64(Value(P[currency])) < price)
            return false;
        P[currency] = Convert.ToInt64(Value(P[currency])) - price;
        return true;
    }

    /// <summary>
    /// Adds count of an item where its kind belongs: a currency field, the characters, treasures,
    /// buddies, or a stack of materials or consumables.
    /// </summary>
    void Give(int itemId, int count)
    {
        string kind = ItemKind(itemId);
        switch (kind)
        {
            case "characterlist":
                if (Find(P[kind], "i", itemId) == null)
                    P[kind].Add(Object("u", NextUid(), "i", itemId, "n", 1, "l", 1, "e", 0, "s", 0, "g", Int(Row("Item", "ItemId", itemId), "Grade"), "b", 0, "sk", ""));
                break;
            case "treasurelist":
                for (int i = 0; i < count; i++)
                    P[kind].Add(Object("u", NextUid(), "i", itemId, "n", 1, "l", 0, "e", 0, "s", 0, "sk", ""));
                break;
            case "buddyList":
                for (int i = 0; i < count; i++)
                    P[kind].Add(Object("u", NextUid(), "i", itemId, "cu", 0, "ci", 0, "eq", 0, "sm", 0, "a0", StartingAbility(itemId), "a1", 0, "a2", 0, "a3", 0, "el", 0, "ev", 0, "et", DateTime.Now.ToString("s")));
                break;
            case "materiallist":
            case "consumableItemList":
                JsonData stack = Find(P[kind], "i", itemId);
                if (stack == null)
                    P[kind].Add(Object("u", NextUid(), "i", itemId, "n", count));
                else
                    stack["n"] = (int)stack["n"] + count;
                break;
            default:
                P[kind] = Convert.ToInt64(Value(P[kind])) + count;
                break;
        }
    }

    /// <summary>
    /// Gives, times over, the items of a table's JSON cell {"Items":[[item id, number, gacha flag]]}:
    /// with the flag 1 the id is a gacha's, which is drawn, or, given a mail's text, sent as a draw
    /// mail (gachamaillist) that the mailbox's draw tab opens.
    /// </summary>
    void GiveItems(string json, int times, string drawMailText = null)
    {
        foreach (JsonData item in JsonMapper.ToObject(json)["Items"])
        {
            int itemId = (int)item[0], count = (int)item[1] * times;
            if (item.Count > 2 && (int)item[2] == 1 && drawMailText != null)
                AddMail("gachamaillist", drawMailText, itemId.ToString(), count.ToString());
            else if (item.Count > 2 && (int)item[2] == 1)
                Draw(itemId, count);
            else
                Give(itemId, count);
        }
    }

    /// <summary>
    /// Takes count of a stacked material or consumable, or answers false when there are fewer.
    /// </summary>
    bool Take(string list, int itemId, int count)
    {
        JsonData stack = Find(P[list], "i", itemId);
        if (stack == null || (int)stack["n"] < count)
            return false;
        stack["n"] = (int)stack["n"] - count;
        if ((int)stack["n"] == 0)
            Remove(P[list], stack);
        return true;
    }
    #endregion
}
