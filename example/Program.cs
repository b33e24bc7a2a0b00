// Starts the game as the engine would: level 0 first, then one frame after each typed command.
// Usage: dotnet run --project example [-- PREFS_FILE]   (default PlayerPrefs.txt here)
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Commands.Start(args.Length > 0 ? args[0] : "PlayerPrefs.txt");
        for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
        {
            try
            {
                Console.Write(Commands.Run(line));
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException || e is NullReferenceException)
            {
                Console.WriteLine("cannot do that: " + e.Message);
            }
        }
    }
}
