// A stand-in for the GameAnalytics service: a game of a studio, as src/GameAnalyticsSDK/Studio.cs
// reads it (only its Name).

namespace GameAnalyticsSDK
{
    public class Game
    {
        public string Name { get; private set; }

        public Game(string name)
        {
            Name = name;
        }
    }
}
