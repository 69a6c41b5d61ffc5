namespace TheCollector
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            using (TheCollector game = new TheCollector())
            {
                // Run blocks until the game exits; the using block then disposes the game and its
                // graphics resources.
                game.Run();
            }
        }
    }
}
