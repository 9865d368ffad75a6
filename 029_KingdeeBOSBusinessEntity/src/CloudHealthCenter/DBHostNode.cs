/*
 * Adds a database type and a server instance name to the host topology node.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    [Serializable]
    public class DBHostNode: AppHostNode
    {
        public DatabaseType DatabaseType { get; set; }
        /// <summary>
        /// 数据库实例
        /// </summary>
        public string ServerInstance { get; set; }
    }
}
