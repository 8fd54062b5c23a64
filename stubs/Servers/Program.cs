// Stand-in for the game's leaderboard server and the weather service it asks (not the real servers).
namespace Servers
{
    public static class Program
    {
        // Args: --urls URL (default http://127.0.0.1:5080), --icon ICON (default 01d).
        public static void Main(string[] args)
        {
            string url = "http://127.0.0.1:5080", icon = "01d";
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--urls") url = args[++i];
                else if (args[i] == "--icon") icon = args[++i];
            }
            Console.WriteLine($"Stand-in servers listening on {url}, weather icon {icon}");
            StandIns.Create(url, icon).Run();
        }
    }
}
