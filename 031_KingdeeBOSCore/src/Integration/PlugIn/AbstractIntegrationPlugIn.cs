using Kingdee.BOS.Core.Integration.PlugIn.Args;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Integration.PlugIn
{
    /// <summary>
    /// 协同中间件组件插件
    /// </summary>
    public abstract class AbstractIntegrationPlugIn
    {
        /// <summary>
        /// The context is assigned by the host. The class itself never sets it.
        /// </summary>
        public Context CTX { get; set; }

        /// <summary>
        /// 关联单据临时表
        /// Key 单据标识; Value 临时表名
        /// </summary>
        public Dictionary<string, string> BillTempTableDic { get; set; }

        /// <summary>
        /// 单据实体中IDS赋值前
        /// </summary>
        /// <param name="e"></param>

        public virtual void BeforeUpdateIds(BeforeUpdateIdsEventArgs e)
        {

        }

        /// <summary>
        /// 单据实体中IDS赋值后
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterUpdateIds(AfterUpdateIdsEventArgs e)
        {

        }

        /// <summary>
        /// 单据同步到业务系统前
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeSynToBill(BeforeSynToBillEventArgs e)
        {

        }

        /// <summary>
        /// 单据同步到业务系统后
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterSynToBill(AfterSynToBillEventArgs e)
        {

        }
    }
}
