// Stand-in for the game's three servers: server time (billing-api.example), coupons
// (coupon-api.example) and timed events (event-api.example). It listens on 127.0.0.1 and is
// meant to be the HTTP proxy of the game process (http_proxy=http://127.0.0.1:PORT), so it
// accepts absolute-form targets ("GET http://host/path HTTP/1.1") as well as origin-form
// ("GET /path") and routes by the path only. Every answer is computed: the clock's time, a new
// user number per request, the coupon codes and events given in its own settings.
//
// Usage: Server [settings.json] [--exit-on-stdin-eof] [--log]
//   settings: {"port":18080,"coupons":[{"code":"..."}],"events":[{"appId":..,"evtId":..,...}]}
//   (without an argument, settings.json next to the program is read if present);
//   env GAME_SERVER_PORT overrides the port (0 = any free port; the line printed tells which).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

public static class Program
{
    class Coupon { public string Code; public string UsedBy; public bool Confirmed; }

    static readonly object Gate = new object();
    static readonly Dictionary<string, Coupon> Coupons = new Dictionary<string, Coupon>(StringComparer.OrdinalIgnoreCase);
    static readonly List<JsonObject> Events = new List<JsonObject>();
    static readonly HashSet<string> ConfirmedEvents = new HashSet<string>();
    static int lastUserNo;
    static bool log;

    static readonly JsonSerializerOptions JsonOut = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static async Task<int> Main(string[] args)
    {
        bool exitOnEof = args.Contains("--exit-on-stdin-eof");
        log = args.Contains("--log");
        string path = args.FirstOrDefault(a => !a.StartsWith("--"));
        if (path == null && File.Exists(Path.Combine(AppContext.BaseDirectory, "settings.json")))
            path = Path.Combine(AppContext.BaseDirectory, "settings.json");

        int port = 18080;
        if (path != null)
        {
            JsonNode settings = JsonNode.Parse(File.ReadAllText(path));
            if (settings["port"] != null) port = (int)settings["port"];
            foreach (JsonNode c in settings["coupons"]?.AsArray() ?? new JsonArray())
            {
                string code = Str(c["code"]);
                if (code != "") Coupons[code] = new Coupon { Code = code };
            }
            foreach (JsonNode e in settings["events"]?.AsArray() ?? new JsonArray())
                Events.Add(e.AsObject());
        }
        string envPort = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        if (!string.IsNullOrEmpty(envPort) && !int.TryParse(envPort, out port))
        {
            Console.Error.WriteLine("GAME_SERVER_PORT is not a number: " + envPort);
            return 2;
        }

        var listener = new TcpListener(IPAddress.Loopback, port);
        try { listener.Start(); }
        catch (SocketException ex) { Console.Error.WriteLine("cannot listen on 127.0.0.1:" + port + ": " + ex.Message); return 1; }

        var stop = new CancellationTokenSource();
        Action<PosixSignalContext> onSignal = ctx => { ctx.Cancel = true; stop.Cancel(); };
        using var sigInt = PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal);
        using var sigTerm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal);
        if (exitOnEof)
            new Thread(() => { while (Console.In.ReadLine() != null) { } stop.Cancel(); }) { IsBackground = true }.Start();

        Console.WriteLine("listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        Console.Out.Flush();
        try
        {
            while (true)
            {
                TcpClient client = await listener.AcceptTcpClientAsync(stop.Token);
                _ = Task.Run(() => HandleAsync(client));
            }
        }
        catch (OperationCanceledException) { }
        listener.Stop();
        return 0;
    }

    // ---- HTTP/1.1: request line, headers, Content-Length body; one request per connection ----

    static async Task HandleAsync(TcpClient client)
    {
        using (client)
        using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(15)))
        {
            NetworkStream stream = client.GetStream();
            int status = 400; string body = "{\"error\":\"bad request\"}", line = "";
            try
            {
                byte[] buf = new byte[16384];
                int len = 0, headerEnd = -1;
                while (headerEnd < 0)
                {
                    if (len == buf.Length) { status = 431; body = "{\"error\":\"headers too large\"}"; throw new InvalidDataException(); }
                    int n = await stream.ReadAsync(buf.AsMemory(len), timeout.Token);
                    if (n == 0) return;
                    len += n;
                    headerEnd = IndexOf(buf, len, "\r\n\r\n"u8);
                }
                string[] lines = Encoding.Latin1.GetString(buf, 0, headerEnd).Split("\r\n");
                line = lines[0];
                string[] parts = line.Split(' ');
                if (parts.Length != 3 || !parts[2].StartsWith("HTTP/")) throw new InvalidDataException();
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string h in lines.Skip(1))
                {
                    int colon = h.IndexOf(':');
                    if (colon > 0) headers[h.Substring(0, colon).Trim()] = h.Substring(colon + 1).Trim();
                }
                // Any request with a Transfer-Encoding header gets 411 here, so chunked bodies are
                // never read. HTTP/1.1 expects a server to parse chunked bodies, so a client of
                // this server must send Content-Length instead.
                if (headers.ContainsKey("Transfer-Encoding")) { status = 411; body = "{\"error\":\"Content-Length required\"}"; throw new InvalidDataException(); }
                int contentLength = headers.TryGetValue("Content-Length", out string cl) ? int.Parse(cl, CultureInfo.InvariantCulture) : 0;
                if (contentLength < 0 || contentLength > 1 << 20) throw new InvalidDataException();
                int bodyStart = headerEnd + 4;
                if (bodyStart + contentLength > buf.Length) Array.Resize(ref buf, bodyStart + contentLength);
                if (len < bodyStart + contentLength && headers.TryGetValue("Expect", out string expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                    await stream.WriteAsync("HTTP/1.1 100 Continue\r\n\r\n"u8.ToArray(), timeout.Token);
                while (len < bodyStart + contentLength)
                {
                    int n = await stream.ReadAsync(buf.AsMemory(len, bodyStart + contentLength - len), timeout.Token);
                    if (n == 0) throw new InvalidDataException();
                    len += n;
                }

                // Absolute form (proxy): drop "scheme://authority"; origin form is kept as is.
                string target = parts[1];
                int scheme = target.IndexOf("://", StringComparison.Ordinal);
                if (scheme > 0)
                {
                    int slash = target.IndexOf('/', scheme + 3);
                    target = slash < 0 ? "/" : target.Substring(slash);
                }
                int q = target.IndexOf('?');
                string pathOnly = q < 0 ? target : target.Substring(0, q);
                var fields = new Dictionary<string, string>();
                if (q >= 0) ParseForm(target.Substring(q + 1), fields);
                string contentType = headers.TryGetValue("Content-Type", out string ct) ? ct : "";
                if (contentLength > 0 && (contentType == "" || contentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase)))
                    ParseForm(Encoding.UTF8.GetString(buf, bodyStart, contentLength), fields);

                (status, body) = Route(parts[0].ToUpperInvariant(), pathOnly, fields);
            }
            catch (Exception ex) when (ex is InvalidDataException || ex is FormatException || ex is OverflowException) { }
            catch (Exception) { return; } // timeout or connection dropped: nothing to answer

            if (log) Console.Error.WriteLine(line + " -> " + status + " " + body);
            byte[] payload = Encoding.UTF8.GetBytes(body);
            // Each answer carries Connection: close, and the socket is shut down after one
            // request. HTTP/1.1 keeps connections open by default, but here a client must open a
            // new connection for every request.
            string head = "HTTP/1.1 " + status + " " + Reason(status) + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: "
                + payload.Length + "\r\nConnection: close\r\n\r\n";
            try
            {
                await stream.WriteAsync(Encoding.ASCII.GetBytes(head), timeout.Token);
                await stream.WriteAsync(payload, timeout.Token);
                client.Client.Shutdown(SocketShutdown.Send);
            }
            catch (Exception) { }
        }
    }

    static int IndexOf(byte[] buf, int len, ReadOnlySpan<byte> what) => buf.AsSpan(0, len).IndexOf(what);

    static void ParseForm(string s, Dictionary<string, string> into)
    {
        foreach (string pair in s.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string k = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            into[k] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
    }

    static string Reason(int status) => status switch
    {
        200 => "OK", 404 => "Not Found", 405 => "Method Not Allowed", 411 => "Length Required",
        431 => "Request Header Fields Too Large", _ => "Bad Request"
    };

    // ---- the three servers ----

    static (int, string) Route(string method, string path, Dictionary<string, string> f)
    {
        string user = f.GetValueOrDefault("userId", "").Trim();
        string coupon = f.GetValueOrDefault("couponNum", "").Trim();
        lock (Gate)
        {
            switch (path)
            {
                case "/GetServerTimer":
                    return Ok(new JsonObject { ["Item"] = new JsonArray(new JsonObject {
                        ["msgcode"] = "10000", ["msg"] = "success",
                        ["servertime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) }) });

                // Coupons: Coupon_Event reads "code" ("N" = failure on generate, "NUC" = usable on
                // check, "Y" = success on use and confirm; any other code is shown as a message key)
                // and, from generate, the user number in "desc".
                case "/becomeCoupon/init/excuteGenerateUser.ctv":
                    return CouponAnswer("Y", (++lastUserNo).ToString(CultureInfo.InvariantCulture));
                case "/becomeCoupon/couponUs/excuteChkCoupon.ctv":
                case "/becomeCoupon/couponUs/excuteUseCoupon.ctv":
                case "/becomeCoupon/couponUs/excuteUseCouponConf.ctv":
                {
                    if (user == "") return CouponAnswer("N", "no user id");
                    if (!Coupons.TryGetValue(coupon, out Coupon c)) return CouponAnswer("NC", "unknown coupon code: " + coupon);
                    if (path.EndsWith("Conf.ctv"))
                    {
                        if (c.UsedBy == null) return CouponAnswer("NUC", "coupon not used yet");
                        if (c.UsedBy != user || c.Confirmed) return CouponAnswer("UC", "coupon already used");
                        c.Confirmed = true;
                        return CouponAnswer("Y", "coupon use confirmed");
                    }
                    if (c.UsedBy != null) return CouponAnswer("UC", "coupon already used");
                    if (path.EndsWith("ChkCoupon.ctv")) return CouponAnswer("NUC", "coupon not used yet");
                    if (f.GetValueOrDefault("certFlag", "") != "Y") return CouponAnswer("N", "certFlag must be Y");
                    c.UsedBy = user;
                    return CouponAnswer("Y", "coupon used");
                }

                // Timed events: TimeEventManager reads "msgCode" (10000 = success), "userId",
                // "eventTotalCnt" and, per entry of "item", appId, evtId, evtNm, useFromYmd, useToYmd
                // (DataServerEvent.Parse reads evtName, evtStartTime, evtEndTime and compList).
                case "/becomeEventNew/evt/createUserInfo.ctv":
                {
                    string id = (++lastUserNo).ToString(CultureInfo.InvariantCulture);
                    return Ok(new JsonObject { ["msgCode"] = "10000", ["msg"] = "success", ["userId"] = id,
                        ["item"] = new JsonArray(new JsonObject { ["userId"] = id }) });
                }
                case "/becomeEventNew/evt/excuteGetEvt.ctv":
                {
                    if (user == "") return EventFailure("10002", "no user id");
                    var items = new JsonArray();
                    foreach (JsonObject e in Events)
                        if (IsActive(e) && !ConfirmedEvents.Contains(user + "\n" + Str(e["appId"]) + "\n" + Str(e["evtId"])))
                            items.Add(EventItem(e));
                    return Ok(new JsonObject { ["msgCode"] = "10000", ["msg"] = "success", ["userId"] = user,
                        ["eventTotalCnt"] = items.Count.ToString(CultureInfo.InvariantCulture), ["item"] = items });
                }
                case "/becomeEventNew/evt/excuteConfEvtOne.ctv":
                {
                    if (user == "") return EventFailure("10002", "no user id");
                    string appId = f.GetValueOrDefault("appId", ""), evtId = f.GetValueOrDefault("evtId", "");
                    JsonObject e = Events.FirstOrDefault(x => Str(x["evtId"]) == evtId && (appId == "" || Str(x["appId"]) == appId));
                    if (e == null) return EventFailure("20000", "unknown event: " + evtId);
                    ConfirmedEvents.Add(user + "\n" + Str(e["appId"]) + "\n" + Str(e["evtId"]));
                    return Ok(new JsonObject { ["msgCode"] = "10000", ["msg"] = "success", ["userId"] = user,
                        ["appId"] = Str(e["appId"]), ["evtId"] = evtId });
                }
            }
        }
        return (404, JsonSerializer.Serialize(new JsonObject { ["error"] = "no such path: " + path }, JsonOut));
    }

    static (int, string) Ok(JsonObject o) => (200, o.ToJsonString(JsonOut));
    static (int, string) CouponAnswer(string code, string desc) => Ok(new JsonObject { ["code"] = code, ["desc"] = desc });
    static (int, string) EventFailure(string code, string msg) => Ok(new JsonObject { ["msgCode"] = code, ["msg"] = msg, ["eventTotalCnt"] = "0", ["item"] = new JsonArray() });

    static JsonObject EventItem(JsonObject e)
    {
        string name = Str(e["evtNm"] ?? e["evtName"]);
        string from = Str(e["useFromYmd"] ?? e["evtStartTime"]), to = Str(e["useToYmd"] ?? e["evtEndTime"]);
        return new JsonObject
        {
            ["appId"] = Str(e["appId"]), ["evtId"] = Str(e["evtId"]),
            ["evtNm"] = name, ["useFromYmd"] = from, ["useToYmd"] = to,
            ["evtName"] = name, ["evtStartTime"] = from, ["evtEndTime"] = to,
            ["compList"] = e["compList"]?.DeepClone() ?? new JsonArray()
        };
    }

    // An event is handed out on the days from useFromYmd to useToYmd (inclusive); a missing
    // bound is open.
    static bool IsActive(JsonObject e)
    {
        DateTime today = DateTime.Now.Date;
        DateTime? from = ParseDay(Str(e["useFromYmd"] ?? e["evtStartTime"])), to = ParseDay(Str(e["useToYmd"] ?? e["evtEndTime"]));
        return (from == null || from.Value.Date <= today) && (to == null || to.Value.Date >= today);
    }

    static DateTime? ParseDay(string s) =>
        DateTime.TryParseExact(s, new[] { "yyyyMMdd", "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "yyyyMMddHHmmss" },
            CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) ? d : (DateTime?)null;

    // Settings values may be JSON strings or numbers; answers always carry them as strings.
    static string Str(JsonNode n) =>
        n == null ? "" : n.GetValueKind() == JsonValueKind.String ? (string)n : n.ToJsonString();
}
