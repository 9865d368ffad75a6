namespace Kingdee.BOS.NotePrinting.Model.Framework
{
    /// <summary>
    /// 云ide集成发布日期
    /// </summary>
    internal class CloudIDEPublicDate
    {
        /// <summary>
        /// 202311日的发布日期，公开给客户和伙伴的日期
        /// </summary>
        internal const string Date_2311 = "PUBLICKEY_20231109";
        /// <summary>
        /// 202309的发版日期
        /// </summary>
        internal const string Date_2309 = "PUBLICKEY_20230907";

        /// <summary>
        /// 202306的发版日期
        /// </summary>
        internal const string Date_2306 = "PUBLICKEY_EngOneSixEight";

        /// <summary>
        /// 202404的发版日期
        /// </summary>
        internal const string Date_2304 = "PUBLICKEY_EngOneFourTwenty";

        /// <summary>
        /// 202403的发版日期
        /// </summary>
        internal const string Date_2303 = "PUBLICKEY_EngOneThreeNine";

        /// <summary>
        /// 202402的发版日期
        /// </summary>
        internal const string Date_2301 = "PUBLICKEY_EngOneOneTwelve";

        /// <summary>
        /// 202309的发版日期
        /// </summary>
        internal const string Date_2209 = "PUBLICKEY_EngZeroNineTwentyTwo";
    }
}
