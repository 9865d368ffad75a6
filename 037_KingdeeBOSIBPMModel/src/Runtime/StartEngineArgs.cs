using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.IBPM.Model.Runtime
{
    /// <summary>
    /// 流程启动参数
    /// </summary>
    public class StartEngineArgs
    {

        /// <summary>
        /// 单据内码
        /// </summary>
        public string FomrId { get; set; }
        /// <summary>
        /// 主键
        /// </summary>
        public string KeyValue { get; set; }
        /// <summary>
        /// 流程启动操作
        /// </summary>
        public OperateOption OperateOption { get; set; }
        /// <summary>
        /// 流程启动版本控制 版本控制时提供version id，否则传空，则默认拿当前定义已发布的最新版本
        /// </summary>
        public string ProcVerId { get; set; }

        /// <summary>
        /// 流程实例Id
        /// </summary>
        public string ProcInstId { get; set; }
    }
}
