/*
 * Seven string constants whose values share one pattern, a "user_" prefix plus a short name such
 * as period, org or sortby; being const, they are compiled into callers.
 */
namespace IxbeNo.Core.Mobile.Const
{
    public class AIConst
    {
        public const string KEY_USER_PERIOD = "user_period";
        public const string KEY_USER_ORGANIZATION = "user_org";
        public const string KEY_USER_UNIT = "user_unit";
        public const string KEY_USER_MATERIAL = "user_material";
        public const string KEY_USER_SORTBY = "user_sortby";
        public const string KEY_USER_SORTORDER = "user_sortorder";
        public const string KEY_USER_LIVE_CARD = "user_live_card";
    }
}
