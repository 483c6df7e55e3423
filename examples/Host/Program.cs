// The program's start: settings, stand-in servers, then one command a line from stdin.
using System;
using UnityEngine;

namespace Host
{
	static class Program
	{
		static void Main(string[] args)
		{
			var settings = GameSettings.From(args);
			StandInServers servers = null;
			if (!args.Contains("--no-servers"))
			{
				servers = StandInServers.Start();
				string proxy = "http://127.0.0.1:" + servers.Port;
				Environment.SetEnvironmentVariable("HTTP_PROXY", proxy);
				Environment.SetEnvironmentVariable("HTTPS_PROXY", proxy);
			}
			Game.Start(settings);
			string line;
			while (!Runtime.Quit && (line = Console.ReadLine()) != null)
			{
				Runtime.Print("> " + line);
				if (line.Split('#')[0].Trim() == "quit") break;
				Game.Do(line);
			}
			servers?.Dispose();
		}
	}
}
