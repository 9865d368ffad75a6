namespace Kingdee.BOS.NotePrinting.Model.Framework
{
    /// <summary>
    /// 云ide集成构建版本号
    /// </summary>
    internal class CloudIDEBuildVerType
    {
        /// <summary>
        /// 202410集成版本号
        /// </summary>
        internal const string Ver_2410 = "BUILDVERKEY_20241010";
        /// <summary>
        /// 20242月集成版本号
        /// </summary>
        internal const string Ver_2407 = "BUILDVERKEY_20240711";

        /// <summary>
        /// 20241月集成版本号
        /// </summary>
        internal const string Ver_2311 = "BUILDVERKEY_20231109";

        /// <summary>
        /// 202409集成版本号
        /// </summary>
        internal const string Ver_2309 = "BUILDVERKEY_20230921";

        /// <summary>
        /// 202406集成版本号
        /// </summary>
        internal const string Ver_2306 = "BUILDVERKEY_20230608";

        /// <summary>
        /// 202404集成版本号
        /// </summary>
        internal const string Ver_2304 = "BUILDVERKEY_EngOneFour";
        /// <summary>
        /// 202403集成版本号
        /// </summary>
        internal const string Ver_2303 = "BUILDVERKEY_EngOneThree";
        /// <summary>
        /// 202402集成版本号
        /// </summary>
        internal const string Ver_2301 = "BUILDVERKEY_EngOneTwo";
        /// <summary>
        /// 202311集成版本号
        /// </summary>
        internal const string Ver_2211 = "BUILDVERKEY_EngOneOne";

        /// <summary>
        /// 202309集成版本号
        /// </summary>
        internal const string Ver_2209 = "BUILDVERKEY_EngZeroSix";

        /// <summary>
        /// 202308集成版本号
        /// </summary>
        internal const string Ver_2208 = "BUILDVERKEY_EngZeroFive";

        /// <summary>
        /// 202306集成版本号
        /// </summary>
        internal const string Ver_2206 = "BUILDVERKEY_EngZeroFour";

        /// <summary>
        /// 202305集成版本号
        /// </summary>
        internal const string Ver_2205 = "BUILDVERKEY_EngZeroThree";

        /// <summary>
        /// 202303集成版本号
        /// </summary>
        internal const string Ver_2203 = "BUILDVERKEY_EngZeroTwo";

        /// <summary>
        /// 202302集成版本号
        /// </summary>
        internal const string Ver_2202 = "BUILDVERKEY_EngZeroOne";
    }
}
