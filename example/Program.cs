// The console program: plays Unity's part for the game's scripts; reads commands from standard input, prints the screen.
using System;
using System.IO;

public static class Program
{
	public static void Main(string[] args)
	{
		string save = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dead2048");
		bool quiet = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--save" && i + 1 < args.Length) save = args[++i];
			else if (args[i] == "--quiet") quiet = true;
			else { Console.WriteLine("usage: Example [--save DIR] [--quiet]\n" + ExampleGame.Help); return; }
		}
		ExampleGame.Start(save, quiet);
		Console.Write(ExampleGame.Help + ExampleGame.Screen());
		for (string line; (line = Console.ReadLine()) != null;)
		{
			if (line.Trim() == "") continue;
			Console.Write("> " + line.Trim() + "\n" + ExampleGame.Command(line));
			if (line.Trim() == "quit") break;
		}
	}
}
