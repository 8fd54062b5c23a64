// Stand-in for the game's leaderboard server and the weather service it asks (not the real servers).
using System.Text.Json;

namespace Servers
{
    public static class StandIns
    {
        // Builds (does not start) the app bound to url; icon is what the weather answers.
        public static WebApplication Create(string url, string icon)
        {
            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            var best = new Dictionary<string, int>();

            app.MapGet("/post", (string name, string score) =>
            {
                if (string.IsNullOrEmpty(name) || !int.TryParse(score, out int s))
                    return Results.BadRequest();
                lock (best)
                {
                    if (!best.TryGetValue(name, out int old) || s > old)
                        best[name] = s;
                }
                return Results.Text("OK");
            });

            app.MapGet("/list", (string name) =>
            {
                List<KeyValuePair<string, int>> all;
                lock (best)
                    all = best.OrderByDescending(e => e.Value)
                        .ThenBy(e => e.Key, StringComparer.Ordinal).ToList();
                int me = all.FindIndex(e => e.Key == name) + 1;
                var rows = new List<object>();
                for (int r = 1; r <= all.Count; r++)
                {
                    // top ten, plus ranks within two of the player's
                    if (r <= 10 || (me > 10 && Math.Abs(r - me) <= 2))
                        rows.Add(new { rank = r, name = all[r - 1].Key, score = all[r - 1].Value });
                }
                return Results.Text(JsonSerializer.Serialize(rows), "application/json");
            });

            // Path routing also covers proxy-form targets ("GET http://api.openweathermap.org/...").
            app.MapGet("/data/2.5/weather", () =>
                Results.Text(JsonSerializer.Serialize(new { weather = new[] { new { icon } } }), "application/json"));

            return app;
        }
    }
}
