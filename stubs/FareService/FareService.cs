// Stand-in for the fare calculation web service that WeldeLio talks to, which can't be had here.
// It keeps one account, issues tokens, parses the tariff, distance and profile files it is sent
// and computes the fares from them. Run it with mono; its first argument is the prefix to listen on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace WeldeLio.Stubs
{
    public class FareService
    {
        public const string Name = "demo", Password = "demo", ExpiryDate = "20991231";
        // Error codes of the answers; 0 is success.
        const int WrongCredentials = 1, NoToken = 2, OverLimit = 3, Unreadable = 4, NotRegistered = 5, NoFare = 6;
        static readonly string[] ProfileTypes = { "tsumiawase", "parcel", "area", "code" };

        public int MaxToken = 2, MaxCalcCount = 1000, MaxCalcRecord = 4, MaxTariff = 1, MaxDistance = 1, MaxProfile = 1;

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        private string basePath;
        private int calcCount;

        class Session
        {
            public Dictionary<string, Dictionary<string, Table>> Tariffs = new Dictionary<string, Dictionary<string, Table>>();
            public Dictionary<string, Dictionary<string, decimal>> Distances = new Dictionary<string, Dictionary<string, decimal>>();
            public Dictionary<string, Dictionary<string, string>> Profiles = new Dictionary<string, Dictionary<string, string>>();
        }

        class Table
        {
            public string[] Columns;
            public List<(decimal[] Bound, decimal[] Fares)> Rows = new List<(decimal[] Bound, decimal[] Fares)>();
        }

        class ServiceError : Exception
        {
            public readonly int Status, Code;
            public ServiceError(int status, int code, string message) : base(message) { Status = status; Code = code; }
        }

        static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://localhost:5080/";
            new FareService().Start(prefix);
            Console.WriteLine($"Fare service stand-in on {prefix}, account {Name} / {Password}");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(string prefix)
        {
            basePath = new Uri(prefix).AbsolutePath;
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // Stop closed the listener.
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath.Substring(basePath.Length);
            Dictionary<string, object> body;
            try
            {
                string text;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    text = reader.ReadToEnd();
                }
                body = Dispatch(request.HttpMethod + " " + path, request, text);
                body["errorCode"] = 0;
            }
            catch (Exception e)
            {
                var error = e as ServiceError ?? new ServiceError(400, Unreadable, $"{path}: the request could not be read: {e.Message}");
                context.Response.StatusCode = error.Status;
                body = new Dictionary<string, object> { ["errorCode"] = error.Code, ["errorMessage"] = error.Message };
            }
            Console.WriteLine($"{request.HttpMethod} {path} {body["errorCode"]}");
            var bytes = JsonSerializer.SerializeToUtf8Bytes(body);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private Dictionary<string, object> Dispatch(string route, HttpListenerRequest request, string text)
        {
            var credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(Name + ":" + Password));
            if (request.Headers["X-ACT-Authorization"] != credentials)
                throw new ServiceError(401, WrongCredentials, "the user name or password is wrong");
            if (route == "GET information")
            {
                return new Dictionary<string, object>
                {
                    ["name"] = Name, ["expiryDate"] = ExpiryDate, ["maxToken"] = MaxToken, ["maxCalcCount"] = MaxCalcCount,
                    ["calcCount"] = calcCount, ["maxCalcRecord"] = MaxCalcRecord, ["maxTariff"] = MaxTariff,
                    ["maxDistance"] = MaxDistance, ["maxProfile"] = MaxProfile,
                };
            }
            if (route == "POST token")
            {
                if (sessions.Count >= MaxToken) throw new ServiceError(403, OverLimit, $"no more than {MaxToken} tokens may be live");
                var token = Guid.NewGuid().ToString("N");
                sessions[token] = new Session();
                return new Dictionary<string, object> { ["token"] = token };
            }

            var tokenName = request.Headers["X-MIREVIO-Token"];
            if (string.IsNullOrEmpty(tokenName) || !sessions.TryGetValue(tokenName, out var session))
                throw new ServiceError(401, NoToken, "the token is missing or not live");
            switch (route)
            {
                case "DELETE token":
                    sessions.Remove(tokenName);
                    return new Dictionary<string, object>();
                case "POST tariff":
                    return Register(session.Tariffs, Lines(text), ParseTariff, MaxTariff, "tariffs");
                case "POST distance":
                    return Register(session.Distances, Lines(text), ParseDistance, MaxDistance, "distance tables");
                case "POST profile":
                    return Register(session.Profiles, Lines(text), ParseProfile, MaxProfile, "profiles");
                case "POST profile/calc":
                    return Calc(session, JsonDocument.Parse(text).RootElement);
            }
            throw new ServiceError(404, NotRegistered, $"{route} is not a service of this stand-in");
        }

        // The lines of an uploaded file, the first of them "id=...".
        private static string[] Lines(string text)
        {
            var lines = text.TrimStart('\uFEFF').Split('\n').Select(l => l.Trim()).Where(l => l != "").ToArray();
            if (lines.Length == 0 || !lines[0].StartsWith("id=") || lines[0] == "id=")
                throw new ServiceError(400, Unreadable, "the file does not begin with an id line");
            return lines;
        }

        // The same id again replaces the one kept; a new id counts against the limit.
        private static Dictionary<string, object> Register<T>(Dictionary<string, T> kept, string[] lines, Func<string[], T> parse, int max, string kind)
        {
            var id = lines[0].Substring(3);
            T item;
            try
            {
                item = parse(lines);
            }
            catch (Exception e)
            {
                throw new ServiceError(400, Unreadable, $"{id}: the file could not be read: {e.Message}");
            }
            if (!kept.ContainsKey(id) && kept.Count >= max)
                throw new ServiceError(403, OverLimit, $"no more than {max} {kind} may be registered under one token");
            kept[id] = item;
            return new Dictionary<string, object>();
        }

        // Tables opened by "table=KEY", each a header ",col1,col2,..." and rows "bound,fare1,fare2,...".
        private static Dictionary<string, Table> ParseTariff(string[] lines)
        {
            var tables = new Dictionary<string, Table>();
            Table table = null;
            foreach (var line in lines.Skip(1))
            {
                if (line.StartsWith("table="))
                {
                    table = new Table();
                    tables[line.Substring(6)] = table;
                    continue;
                }
                var cells = line.Split(',');
                if (table == null) throw new FormatException($"'{line}' stands before any table= line");
                if (table.Columns == null)
                {
                    if (cells[0] != "") throw new FormatException($"the header '{line}' does not begin with a comma");
                    table.Columns = cells.Skip(1).ToArray();
                    continue;
                }
                if (cells.Length != table.Columns.Length + 1) throw new FormatException($"the row '{line}' does not match its header");
                table.Rows.Add((cells[0].Split('/').Select(Parse).ToArray(), cells.Skip(1).Select(Parse).ToArray()));
            }
            if (tables.Count == 0) throw new FormatException("no table= line");
            return tables;
        }

        // Lines "fromCode,toCode,km"; a pair is found either way round.
        private static Dictionary<string, decimal> ParseDistance(string[] lines)
        {
            var distances = new Dictionary<string, decimal>();
            foreach (var line in lines.Skip(1))
            {
                var cells = line.Split(',');
                if (cells.Length != 3) throw new FormatException($"'{line}' is not fromCode,toCode,km");
                distances[cells[0] + "," + cells[1]] = distances[cells[1] + "," + cells[0]] = Parse(cells[2]);
            }
            return distances;
        }

        // Lines "key=value": type, tariff and, for tsumiawase, distance.
        private static Dictionary<string, string> ParseProfile(string[] lines)
        {
            var profile = new Dictionary<string, string>();
            foreach (var line in lines)
            {
                var at = line.IndexOf('=');
                if (at < 0) throw new FormatException($"'{line}' is not key=value");
                profile[line.Substring(0, at)] = line.Substring(at + 1);
            }
            if (!profile.TryGetValue("type", out var type) || !ProfileTypes.Contains(type)) throw new FormatException("no known type=");
            if (!profile.ContainsKey("tariff")) throw new FormatException("no tariff=");
            if (type == "tsumiawase" && !profile.ContainsKey("distance")) throw new FormatException("no distance=");
            return profile;
        }

        private static decimal Parse(string number)
        {
            return decimal.Parse(number, NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        private Dictionary<string, object> Calc(Session session, JsonElement request)
        {
            var records = request.GetProperty("records").EnumerateArray().Select(r => r.EnumerateArray().ToArray()).ToList();
            if (records.Count > MaxCalcRecord)
                throw new ServiceError(403, OverLimit, $"no more than {MaxCalcRecord} records may be sent at once");
            if (calcCount + records.Count > MaxCalcCount)
                throw new ServiceError(403, OverLimit, $"{records.Count} more records would pass the account's {MaxCalcCount}");
            var id = request.GetProperty("id").GetString();
            if (!session.Profiles.TryGetValue(id, out var profile))
                throw new ServiceError(404, NotRegistered, $"profile {id} is not registered");
            if (!session.Tariffs.TryGetValue(profile["tariff"], out var tariff))
                throw new ServiceError(404, NotRegistered, $"tariff {profile["tariff"]} is not registered");
            Dictionary<string, decimal> distances = null;
            if (profile["type"] == "tsumiawase" && !session.Distances.TryGetValue(profile["distance"], out distances))
                throw new ServiceError(404, NotRegistered, $"distance table {profile["distance"]} is not registered");

            var fares = new List<decimal>();
            var used = new List<decimal>();
            for (var i = 0; i < records.Count; i++)
            {
                try
                {
                    var (fare, distance) = Fare(profile["type"], tariff, distances, records[i]);
                    fares.Add(fare);
                    used.Add(distance);
                }
                catch (Exception e)
                {
                    throw new ServiceError(400, NoFare, $"record {i + 1}: {e.Message}");
                }
            }
            calcCount += records.Count;
            var response = new Dictionary<string, object> { ["fares"] = fares };
            if (request.TryGetProperty("outputDistances", out var output) && output.GetBoolean()) response["distances"] = used;
            return response;
        }

        // The fare of one record and the distance it used (0 where none is used).
        private static (decimal, decimal) Fare(string type, Dictionary<string, Table> tariff, Dictionary<string, decimal> distances, JsonElement[] record)
        {
            switch (type)
            {
                case "tsumiawase":
                    // [key, weight, distance, fromCode, toCode]; a negative distance is looked up.
                    var distance = record[2].GetDecimal();
                    if (distance < 0)
                    {
                        var pair = record[3].GetString() + "," + record[4].GetString();
                        if (!distances.TryGetValue(pair, out distance)) throw new KeyNotFoundException($"no distance for {pair}");
                    }
                    return (Lookup(tariff, Key(record[0]), bound => bound[0] >= record[1].GetDecimal(), column => Parse(column) >= distance), distance);
                case "parcel":
                    // [weight, size, fromCode, toCode]; rows "size/weight", columns "fromPref-toPref".
                    var prefectures = record[2].GetString().Substring(0, 2) + "-" + record[3].GetString().Substring(0, 2);
                    return (Lookup(tariff, "", bound => bound[0] >= record[1].GetDecimal() && bound[1] >= record[0].GetDecimal(), column => column == prefectures), 0);
                default:
                    // area [key, weight, toCode] and code [key, quantity, code].
                    return (Lookup(tariff, Key(record[0]), bound => bound[0] >= record[1].GetDecimal(), column => column == record[2].GetString()), 0);
            }
        }

        private static string Key(JsonElement key)
        {
            return key.ValueKind == JsonValueKind.Null ? "" : key.GetString();
        }

        // The fare in the first row and column that fit, in the table of the record's key.
        private static decimal Lookup(Dictionary<string, Table> tariff, string key, Func<decimal[], bool> rowFits, Func<string, bool> columnFits)
        {
            if (!tariff.TryGetValue(key, out var table)) throw new KeyNotFoundException($"no table '{key}'");
            var row = table.Rows.FirstOrDefault(r => rowFits(r.Bound));
            var column = Array.FindIndex(table.Columns, c => columnFits(c));
            if (row.Fares == null || column < 0) throw new KeyNotFoundException($"no row or column of table '{key}' fits");
            return row.Fares[column];
        }
    }
}
