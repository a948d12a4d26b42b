/*
 * Supplies the keys for analytics event parameters as compile-time constants. They serve as
 * dictionary keys in the parameter maps that TrackingManager passes to AnalyticsManager, as
 * TrackingScreenView does with SCREEN_ID, and TrackingGameEvent takes such a key with its value.
 * Those methods accept any string, so nothing ties a key to the events it belongs with or checks
 * its spelling. Changing a value changes the key sent wherever the constant is used, while every
 * caller keeps compiling.
 */
namespace MisaVan
{
    /// <summary>
    /// Analytics parameter names; each value is its own name.
    /// </summary>
    public static class ParameterTrackingName
    {
        public const string ACHIEV_ID = "ACHIEV_ID";
        public const string ACTION_ID = "ACTION_ID";
        public const string AD_NETWORK = "AD_NETWORK";
        public const string AD_TYPE = "AD_TYPE";
        public const string AF_REVENUE = "AF_REVENUE";
        public const string AMOUNT = "AMOUNT";
        public const string BEST_SCORE = "BEST_SCORE";
        public const string CONTENT_ID = "CONTENT_ID";
        public const string CPC_VALUE = "CPC_VALUE";
        public const string DAY_0_TIME_SPEND = "DAY_0_TIME_SPEND";
        public const string DAYS_FROM_FIRST_LAUNCH = "DAYS_FROM_FIRST_LAUNCH";
        public const string DURATION = "DURATION";
        public const string DURATION_IN_MINUTES = "DURATION_IN_MINUTES";
        public const string ERROR_MESSAGE = "ERROR_MESSAGE";
        public const string FLOW = "FLOW";
        public const string HIGH_SCORE = "HIGH_SCORE";
        public const string HTTP_ERROR_CODE = "HTTP_ERROR_CODE";
        public const string ITEM_CATEGORY = "ITEM_CATEGORY";
        public const string ITEM_NAME = "ITEM_NAME";
        public const string MODE = "MODE";
        /// <summary>
        /// Each MULTI_ set lists numbered keys and then an _ABOVE key, but the sets start and stop
        /// at different numbers: GEMS has no 2 and TIMES no 4, so a new count needs its own
        /// constant here.
        /// </summary>
        public const string MULTI_COLORS_2 = "MULTI_COLORS_2";
        public const string MULTI_COLORS_3 = "MULTI_COLORS_3";
        public const string MULTI_COLORS_4 = "MULTI_COLORS_4";
        public const string MULTI_COLORS_ABOVE = "MULTI_COLORS_ABOVE";
        public const string MULTI_GEMS_3 = "MULTI_GEMS_3";
        public const string MULTI_GEMS_4 = "MULTI_GEMS_4";
        public const string MULTI_GEMS_ABOVE = "MULTI_GEMS_ABOVE";
        public const string MULTI_LINES_2 = "MULTI_LINES_2";
        public const string MULTI_LINES_3 = "MULTI_LINES_3";
        public const string MULTI_LINES_4 = "MULTI_LINES_4";
        public const string MULTI_LINES_ABOVE = "MULTI_LINES_ABOVE";
        public const string MULTI_TIMES_2 = "MULTI_TIMES_2";
        public const string MULTI_TIMES_3 = "MULTI_TIMES_3";
        public const string MULTI_TIMES_ABOVE = "MULTI_TIMES_ABOVE";
        public const string NUM_GAME = "NUM_GAME";
        public const string NUM_GAMEOVER_FROM_FIRST_LAUNCH = "NUM_GAMEOVER_FROM_FIRST_LAUNCH";
        public const string OFFER_ID = "OFFER_ID";
        public const string PRICE = "PRICE";
        public const string RATE = "RATE";
        public const string RESULT = "RESULT";
        public const string SCORE = "SCORE";
        public const string SCORE_RANGE = "SCORE_RANGE";
        public const string SCREEN_ID = "SCREEN_ID";
        public const string SERVICE = "SERVICE";
        public const string SESSION_OF_DAY = "SESSION_OF_DAY";
        public const string SOURCES = "SOURCES";
        public const string STEP_INDEX = "STEP_INDEX";
        public const string TIME_OF_DAY = "TIME_OF_DAY";
        public const string TOTAL_AMOUNT = "TOTAL_AMOUNT";
        public const string URL_PART_1 = "URL_PART_1";
        public const string URL_PART_2 = "URL_PART_2";
    }
}
