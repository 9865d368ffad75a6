/*
 * Serializable request that carries a DataChangeEntity and its DbInfo through the dispatcher queue
 * to the request service.
 */
using Kingdee.BOS.Apm.DataChange;
using System;

namespace Kingdee.BOS.Apm
{
    [Serializable]
    public class DispatcherDataChangeRequest : IDispatcherRequest
    {
        /// <summary>
        /// 数据库连接信息
        /// </summary>
        public IDbInfo DbInfo { get ; set; }

        /// <summary>
        /// 数据变更实体对象
        /// </summary>
        public DataChangeEntity DataChangeEntity { get; set; }

        /// <summary>
        /// Leaves both properties null; the other constructor creates an empty entity, which the
        /// mapper's initializer then replaces.
        /// </summary>
        public DispatcherDataChangeRequest()
        {

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dbInfo">数据库连接信息接口</param>
        public DispatcherDataChangeRequest(IDbInfo dbInfo)
        {
            this.DbInfo = dbInfo;
            this.DataChangeEntity = new DataChangeEntity();
        }
    }
}
