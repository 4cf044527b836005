using System;

/// <summary>
/// The program's start: reads one command a line until quit or the end of input.
/// </summary>
public static class Program
{
	public static int Main()
	{
		var game = new Game();
		game.Start();
		string line;
		while ((line = Console.ReadLine()) != null && game.Do(line))
		{
		}
		return 0;
	}
}
