using System;
using System.Collections.Generic;

using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Core.BusinessFlow.ServiceArgs
{
    /// <summary>
    /// 创建关联关系追溯临时表服务参数
    /// </summary>
    [Serializable]
    public class BuildBFTrackerTempTableArgs
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="formId">业务对象标识</param>
        /// <param name="entityKey">单据体标识</param>
        /// <param name="entityIds">ID数组</param>
        public BuildBFTrackerTempTableArgs(string formId, string entityKey, long[] entityIds)
        {
            // Caps the relation rows a single trace can return at 2000, which limits how deep and
            // complete drill-down and summary results can be.
            this.TopRecordCount = 2000;
            this.FormId = formId;
            this.EntityKey = entityKey;
            this.EntityIds = entityIds;
            // Starts with an empty list that callers fill; it can't be replaced from outside
            // because its setter is private.
            this.TableNames = new List<string>();
            // This constructor sets IsInt64 to false explicitly, while the temp-table constructor
            // leaves it at its default of false too.
            this.IsInt64 = false;
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="formId">业务对象标识</param>
        /// <param name="entityKey">单据体标识</param>
        /// <param name="idsTempTableName">ID集合临时表名称</param>
        public BuildBFTrackerTempTableArgs(string formId, string entityKey, string idsTempTableName)
        {
            // IDs come from the named temp table here, so EntityIds stays null; callers must not
            // assume both are set.
            this.TopRecordCount = 2000;
            this.FormId = formId;
            this.EntityKey = entityKey;
            this.IdsTempTableName = idsTempTableName;
            this.TableNames = new List<string>();
        }

        /// <summary>
        /// 业务对象标识
        /// </summary>
        public string FormId { get; set; }
        /// <summary>
        /// 单据体标识
        /// </summary>
        public string EntityKey { get; set; }
        /// <summary>
        /// ID集合
        /// </summary>
        public long[] EntityIds { get; set; }
        /// <summary>
        /// ID集合临时表名称
        /// </summary>
        public string IdsTempTableName { get; set; }
        /// <summary>
        /// 查询关系的最大行数，默认2000。
        /// 此限制为了可控制用户单次可查询到的关联关系深度、完整性。
        /// 一般的是影响下钻、汇总的结果和操作。
        /// </summary>
        public int TopRecordCount { get; set; }
        /// <summary>
        /// 要创建的临时表集合名称
        /// </summary>
        public List<string> TableNames { get; private set; }
        /// <summary>
        /// 一次下钻的流水表
        /// </summary>
        public string FirstTableName { get; set; }
        /// <summary>
        /// 下钻跟查询条件目标对象日期的时点.true:差异时点。false:一般地下钻查询
        /// </summary>
        public bool OnTime { get; set; }
        /// <summary>
        /// ID是否整数：true：长整型，false：普通整型
        /// </summary>
        public bool IsInt64
        { 
            // When true the IDs are 64-bit integers; when false they are ordinary integers.
            get;
            set;
        }


        /// <summary>
        /// 是否是新的关联关系追溯
        /// </summary>
        public bool IsNewTracker
        {
            get;set;
        }
    }
}
