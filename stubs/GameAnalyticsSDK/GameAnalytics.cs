// A stand-in for the GameAnalytics service (its SDK is not served by any registry). Compiled into the
// game's assembly by src/Game.csproj together with the SDK's own classes in src/GameAnalyticsSDK/.
// Events go through GA_Design to GA_Wrapper, which records and logs them; nothing is sent anywhere.

namespace GameAnalyticsSDK
{
    /// <summary>The entry point the game's scripts call for design events.</summary>
    public static class GameAnalytics
    {
        /// <summary>A design event without a value.</summary>
        public static void NewDesignEvent(string eventName)
        {
            GA_Design.NewEvent(eventName);
        }

        /// <summary>A design event with a value (for example the seconds a level took).</summary>
        public static void NewDesignEvent(string eventName, float eventValue)
        {
            GA_Design.NewEvent(eventName, eventValue);
        }
    }
}
