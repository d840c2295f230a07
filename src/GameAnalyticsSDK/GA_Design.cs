namespace GameAnalyticsSDK
{
    /// <summary>
    /// This design class make sure that C# classes can call the GAWrapper and the real SDK.
    /// </summary>
    public static class GA_Design
    {
        public static void NewEvent(string eventName, float eventValue)
        {
            CreateNewEvent(eventName, eventValue);
        }

        public static void NewEvent(string eventName)
        {
            // Null routes to the value-less wrapper call rather than sending zero.
            CreateNewEvent(eventName, null);
        }

        private static void CreateNewEvent(string eventName, float? eventValue)
        {
            // The nullable lets one helper choose between the two wrapper overloads.
            if (eventValue.HasValue)
            {
                GA_Wrapper.AddDesignEvent(eventName, eventValue.Value);
            } 
            else 
            {
                GA_Wrapper.AddDesignEvent(eventName);
            }
        }
    }
}
