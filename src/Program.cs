/*
 * Builds the game, attaches phone input as a component, runs it, then disposes it.
 */
namespace Ludum22
{
    static class Program
    {
        static void Main()
        {
            using (var game = new Game1())
            {
                game.Components.Add(new PhoneInput(game));
                game.Run();
            }
        }
    }
}
