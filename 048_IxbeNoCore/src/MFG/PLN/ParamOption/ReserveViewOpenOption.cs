/*
 * Parameters for opening the reservation view from a business bill: its business info, entry key,
 * bill and entry IDs, the reserve type field key and the return type.
 */
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PLN.ParamOption
{
    [Serializable]
    public class ReserveViewOpenOption
    {
        /// <summary>
        /// Only Option is created. OperationBillInfo and the other reference properties stay null
        /// until the caller sets them.
        /// </summary>
        public ReserveViewOpenOption()
        {
            //初始化
            this.Option = OperateOption.Create();
        }

        /// <summary>
        /// 返回类型
        /// </summary>
        public string ReturnType { get; set; }

        /// <summary>
        /// 业务单据数据实体
        /// </summary>
        public BusinessInfo OperationBillBusinessInfo { get; set; }

        /// <summary>
        /// 业务单据entrykey
        /// </summary>
        public string OperationEntryKey { get; set; }

        /// <summary>
        /// 业务单据内码、分录内码
        /// </summary>
        public List<OriBillInfo> OperationBillInfo { get; set; }

        /// <summary>
        /// 预留类型所在字段Key
        /// </summary>
        public string ReserveTypeFieldKey { get; set; }

        /// <summary>
        /// 操作选项
        /// </summary>
        public OperateOption Option { get; set; }
    }
}
