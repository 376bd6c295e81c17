using System;

/// <summary>
/// Runs the game: settings from the environment (GAME_PERSISTENT_DATA_PATH, GAME_SHEETS_PATH,
/// DISCORD_WEBHOOK_URL) and the version from this build, then the player's commands from standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Start.Boot();
        Start.Run(Console.In, Console.Out);
    }
}
