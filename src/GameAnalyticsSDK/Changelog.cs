/*
 * Declares two platform enums, GAPlatform with explicit values and GAPlatformSignUp with implicit
 * ones.
 */
namespace GameAnalyticsSDK 
{
   
    public enum GAPlatform
    {
        
        None = 0,
        iOS = 1,
        Android = 2,
    }

    public enum GAPlatformSignUp
    {
        iOS,
        Android,
    }
}
