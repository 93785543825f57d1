/*
 * String key constants whose values differ from their identifiers. For example, FAVORITE_LANG
 * holds a shared prefix followed by "_Lang".
 */
namespace CyneTor.Helper
{
    public static class PrefHelper
    {
        /// <summary>
        /// TUTORIALS is the only value without the shared prefix, and it is mixed-case.
        /// </summary>
        public const string TUTORIALS = "Tutorials";
        public const string FAVORITE_LANG = "SELDATEC_Lang";
        public const string FIRST_SESSION = "SELDATEC_First_Session";
        public const string SESSION_LAST_DATE = "SELDATEC_Session_Last_Date";
        public const string SESSION_DAILY_COUNT = "SELDATEC_Session_Daily_Count";
        public const string GDPR = "SELDATEC_GDPR";
        public const string SURVEY = "SELDATEC_Survey";
        public const string RATING = "SELDATEC_Rating";
        public const string RATING_POPULATION = "SELDATEC_Rating_Population";
        public const string PLAYTIME = "SELDATEC_Playtime";
        public const string MUSIC_VOLUME = "SELDATEC_MusicVolume";
        public const string SFX_VOLUME = "SELDATEC_SfxVolume";
    }
}
