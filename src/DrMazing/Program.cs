#region Using Statements
#endregion

namespace DrMazing
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // The using block disposes the game and its resources once Run returns.
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}
