namespace DrMazing
{
    /// <summary>
    /// Starts the game with the stand-in pads: `dotnet run --project stubs/Pads`.
    /// </summary>
    static class PadsProgram
    {
        static void Main(string[] args)
        {
            using (Game1 game = new Game1())
            {
                game.Components.Add(new Pads(game));
                game.Run();
            }
        }
    }
}
