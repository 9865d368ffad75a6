/*
 * Serializable carrier for an operation request: a form id, comma-separated primary key ids, the
 * operation code and id, and optional data objects.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.MessageCenter.Model
{
    [Serializable]
    public class OperationActionData
    {
        public OperationActionData()
        {

        }
        /// <summary>
        /// 业务对象标识（单据对象的话就是单据标识，等其他类型的OP需求）
        /// </summary>
        public string FormId { get; set; }
        /// <summary>
        /// ID集合，多个用逗号隔开
        /// </summary>
        public string PKIds { get; set; }


        /// <summary>
        /// 操作编码
        /// </summary>
        public string OperationCode { get; set; }

        public long OperationId { get; set; }

        public DynamicObject[] Datas { get; set; }
    }
}
