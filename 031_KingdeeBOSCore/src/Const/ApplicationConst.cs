/*
 * Builds per-data-center cache keys by joining a fixed prefix and the data center id with a
 * hyphen.
 */
namespace Kingdee.BOS.Core.Const
{
    /// <summary>
    /// 缓存key值
    /// </summary>
    public  static class ApplicationConst
    {
        private const string SendUserExpaInfo = "SendUserExpaInfo";
        /// <summary>
        /// 拼接同一个数据中心下的缓存key
        /// </summary>
        /// <param name="DBId">数据中心Id</param>
        /// <returns></returns>
        public static string GetDBSendUserExpaInfo(string DBId)
        {
            // A DBId of "A1" gives "SendUserExpaInfo-A1".
            return string.Format("{0}-{1}", SendUserExpaInfo, DBId);
        }
    }
}
