using System;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.Operation
{
    /// <summary>
    /// 发送邮件操作的参数：缺省收件人类型与取收件人的字段
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class SendMailParameter : OperationParameter
    {
        /// <summary>缺省收件人类型</summary>
        [SimpleProperty]
        public string DefaultType { get; set; }

        /// <summary>供应商字段标识</summary>
        [SimpleProperty]
        public string SupplierFieldKey { get; set; }

        /// <summary>客户字段标识</summary>
        [SimpleProperty]
        public string CustomerFieldKey { get; set; }

        /// <summary>收件人字段标识</summary>
        [SimpleProperty]
        public string ReceiverFieldKey { get; set; }
    }
}
