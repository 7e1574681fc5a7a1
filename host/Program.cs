// The console start: `dotnet run --project host` loads the Splash scene as the device does;
// `dotnet run --project host -- SCENE` starts behind the licence check at SCENE. Then one command a line.
using System;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			GamePlayer player = new GamePlayer();
			if (args.Length > 0)
				player.StartBehindCheck(args[0]);
			else
				player.Start();
			string line;
			while (!player.Quit && !EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
				Console.Write(player.Run(line));
			return 0;
		}
	}
}
