using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
    /// <summary>
    /// 单据操作状态事件参数
    /// </summary>
    public class AfterSetStatusEventArgs : OperationEventArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="obj">单据数据</param>
        /// <param name="entityKey">表单标识</param>
        /// <param name="pkEntryIds">单据主键集合及对应分录主键集合</param>
        public AfterSetStatusEventArgs(Orm.DataEntity.DynamicObject[] obj, string entityKey, List<KeyValuePair<object, object>> pkEntryIds)
        {
            // PkEntryIds pairs each bill key with its entry keys. The list is shared with the
            // caller, not copied.
            DynamicObjects = obj;
            EntityKey = entityKey;
            PkEntryIds = pkEntryIds;
        }
        
        /// <summary>
        /// 业务对象
        /// </summary>
        public Orm.DataEntity.DynamicObject[] DynamicObjects { get; private set; }

        /// <summary>
        /// 实体标识
        /// </summary>
        public string EntityKey { get;private set; }

        /// <summary>
        /// 单据主键、分录主键集合
        /// </summary>
        public List<KeyValuePair<object, object>> PkEntryIds { get;private set; }
    }
}
