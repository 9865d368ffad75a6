using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
    /// <summary>
    /// 单据操作状态事件参数
    /// </summary>
    public class BeforeSetStatusEventArgs : OperationEventArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="obj">单据数据</param>
        /// <param name="entityKey">表单标识</param>
        /// <param name="pkEntryIds">单据主键集合及对应分录主键集合</param>
        /// <param name="paras">附加参数</param>
        public BeforeSetStatusEventArgs(DynamicObject[] obj, string entityKey, List<KeyValuePair<object, object>> pkEntryIds, List<object> paras)
        {
            // Paras carries extra operation parameters and may be null. All lists are shared, not
            // copied, and only Cancel and ignoreWarning are writable by plug-ins.
            DynamicObjects = obj;
            EntityKey = entityKey;
            PkEntryIds = pkEntryIds;
            Paras = paras;
        }

        /// <summary>
        /// 取消操作
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 业务对象
        /// </summary>
        public DynamicObject[] DynamicObjects { get; private set; }

        /// <summary>
        /// 忽略警告
        /// </summary>
        public bool ignoreWarning { get; set; }

        /// <summary>
        /// 实体标识
        /// </summary>
        public string EntityKey { get;private set; }

        /// <summary>
        /// 单据主键、分录主键集合
        /// </summary>
        public List<KeyValuePair<object, object>> PkEntryIds { get;private set; }

        /// <summary>
        /// 附加参数
        /// </summary>
        public List<object> Paras { get;private set; }
    }
}
