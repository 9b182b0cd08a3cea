// The start: `dotnet run --project host [--data DIR] [--seed N] [--debug]`, then commands on
// standard input, one a line (see README). A command that cannot run prints `error: ` and why.
using System;
using System.IO;

public static class Program {
    public static void Main(string[] args) {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ring-game");
        int? seed = null;
        bool debug = false;
        for (int i = 0; i < args.Length; i++) {
            if (args[i] == "--data") data = args[++i];
            else if (args[i] == "--seed") seed = int.Parse(args[++i]);
            else if (args[i] == "--debug") debug = true;
        }
        var game = new Game(data, seed, debug);
        string line;
        while ((line = Console.ReadLine()) != null) {
            try {
                Console.Write(game.Run(line));
            } catch (Exception e) {
                Console.WriteLine("error: " + e.GetBaseException().Message);
            }
        }
    }
}
