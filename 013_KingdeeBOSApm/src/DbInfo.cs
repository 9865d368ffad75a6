using System;

namespace Kingdee.BOS.Apm
{
    /// <summary>
    /// Connection and user details that go with every dispatched request.
    /// </summary>
    [Serializable]
    public class DbInfo : IDbInfo
    {
        /// <summary>
        /// 账套Id
        /// </summary>
        public string DbId { get; set; }
        /// <summary>
        /// 日志库账套Id
        /// </summary>
        public string LogDbId { get; set; }
        /// <summary>
        /// 当前用户Id
        /// </summary>
        public long UserId { get; set; }
        /// <summary>
        /// 当前用户区域
        /// </summary>
        public System.Globalization.CultureInfo UserLocale { get; set; }

        /// <summary>
        /// Private parameterless constructor. It sets empty ids and user 0 as defaults for
        /// instances created without arguments.
        /// </summary>
        private DbInfo()
        {
            this.DbId = string.Empty;
            this.LogDbId = string.Empty;
            this.UserId = 0;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dbId">账套Id</param>
        /// <param name="logDbId">日志库账套Id</param>
        /// <param name="userId">当前用户Id</param>
        public DbInfo(string dbId, string logDbId, long userId)
        {
            // The arguments are stored without checks, so null ids are kept as null.
            this.DbId = dbId;
            this.LogDbId = logDbId;
            this.UserId = userId;
        }
        /// <summary>
        /// 来源客户端类型
        /// </summary>
        public int ClientType { get; set; }
    }
}
