namespace GameAnalyticsSDK
{
    /// <summary>
    /// This error class make sure that C# classes can call the GAWrapper and the real SDK.
    /// </summary>
    public static class GA_Error
    {
        /// <summary>
        /// Values run from 1 for debug up to 5 for critical; none is defined as zero.
        /// </summary>
        public enum GAErrorSeverity
        {
            GAErrorSeverityDebug = 1,
            GAErrorSeverityInfo = 2,
            GAErrorSeverityWarning = 3,
            GAErrorSeverityError = 4,
            GAErrorSeverityCritical = 5
        };

        /// <summary>
        /// Events pass through to GA_Wrapper unchanged; severity and message are not checked here.
        /// </summary>
        public static void NewEvent(GAErrorSeverity severity, string message)
        {
            CreateNewEvent(severity, message);
        }

        private static void CreateNewEvent(GAErrorSeverity severity, string message)
        {
            GA_Wrapper.AddErrorEvent(severity, message);
        }
    }
}
