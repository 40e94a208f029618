// Stands in for the game's servers: the program that starts them. Arguments: --http N --gate N --connector N --update N --maintenance MINUTES --maintenance-in MINUTES --days N --rank-minutes N --level N --boss-seconds N --race-minutes N --match-seconds N --titles KINDS.
using System;
using System.Threading;

namespace Servers
{
    static class Program
    {
        static int Main(string[] args)
        {
            int[] titles = new int[0];
            int update = 0, maintenance = 0, maintenanceIn = 0, days = 0, rankMinutes = 0, level = 1, bossSeconds = 90, raceMinutes = 0, matchSeconds = 60, http = GameServers.DefaultHttpPort, gate = GameServers.DefaultGatePort, connector = GameServers.DefaultConnectorPort;
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--http": http = int.Parse(value); i++; break;
                    case "--gate": gate = int.Parse(value); i++; break;
                    case "--connector": connector = int.Parse(value); i++; break;
                    case "--update": update = int.Parse(value); i++; break;
                    case "--maintenance": maintenance = int.Parse(value); i++; break;
                    case "--maintenance-in": maintenanceIn = int.Parse(value); i++; break;
                    case "--days": days = int.Parse(value); i++; break;
                    case "--rank-minutes": rankMinutes = int.Parse(value); i++; break;
                    case "--level": level = int.Parse(value); i++; break;
                    case "--boss-seconds": bossSeconds = int.Parse(value); i++; break;
                    case "--race-minutes": raceMinutes = int.Parse(value); i++; break;
                    case "--match-seconds": matchSeconds = int.Parse(value); i++; break;
                    case "--titles": titles = Array.ConvertAll(value.Split(','), int.Parse); i++; break;
                    default:
                        Console.Error.WriteLine("usage: Servers [--http N] [--gate N] [--connector N] [--update 0|1|2] [--maintenance MINUTES] [--maintenance-in MINUTES] [--days N] [--rank-minutes N] [--level N] [--boss-seconds N] [--race-minutes N] [--match-seconds N] [--titles 1|2|1,2]");
                        return 1;
                }
            }
            using (GameServers servers = GameServers.Start(http, gate, connector))
            {
                servers.UpdateType = update;
                servers.PlayerDays = days;
                if (rankMinutes > 0)
                    servers.RankRound = TimeSpan.FromMinutes(rankMinutes);
                servers.PlayerLevel = level;
                servers.BossSeconds = bossSeconds;
                if (raceMinutes > 0)
                    servers.RaceDay = TimeSpan.FromMinutes(raceMinutes);
                servers.MatchSeconds = matchSeconds;
                servers.PlayerTitles = titles;
                // a window that starts later lasts half an hour unless --maintenance says how long
                if (maintenance > 0 || maintenanceIn > 0)
                    servers.Maintain(maintenance > 0 ? maintenance : 30, maintenanceIn);
                Console.WriteLine("servers on 127.0.0.1: http " + servers.HttpPort + ", gate " + servers.GatePort + ", connector " + servers.ConnectorPort);
                ManualResetEvent quit = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };
                quit.WaitOne();
            }
            return 0;
        }
    }
}
