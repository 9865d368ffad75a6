using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Runtime.CompilerServices;

namespace Kingdee.BOS.BusinessEntity.BaseData
{
    /// <summary>
    /// 追加-批量修改记录
    /// </summary>
    public class BatchEdit
    {
        /// <summary>
        /// 业务对象ID
        /// </summary>
        public string FormID { get; set; }

        /// <summary>
        /// 业务对象标题
        /// </summary>
        public string FormName { get; set; }

        /// <summary>
        /// 字段Key
        /// </summary>
        public string FieldKey { get; set; }

        /// <summary>
        /// 字段名
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// 修改人ID
        /// </summary>
        public long ModifierID { get; set; }

        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime ModifyDate { get; set; }
    }

    /// <summary>
    /// 追加-批量修改记录明细
    /// </summary>
    public class BatchEditDetail
    {
        /// <summary>
        /// 业务对象数据Id
        /// </summary>
        public string DataID { get; set; }

        /// <summary>
        /// 业务对象数据Number
        /// </summary>
        public string DataNumber { get; set; }

        /// <summary>
        /// 批量修改结果
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// 批量修改消息
        /// </summary>
        public string Message { get; set; }
    }
}
