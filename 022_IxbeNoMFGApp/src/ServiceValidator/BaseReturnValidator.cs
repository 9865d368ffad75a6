/*
 * Abstract base validator that selects the entities whose source-bill-type field equals
 * SrcBillTypeKeyValue and gathers their distinct OrmKeyName values into lstReturnKeyId. It then
 * calls the overridable ValidateStatus hook, but only when that list and BillStatus are both
 * non-empty. Subclasses can use BillStatusMsg, which turns the BillStatus enum values into
 * readable text through the common service, to build their messages.
 */
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.Enums;


namespace IxbeNo.MFG.App.ServiceValidator {
    /// <summary>
    /// MO操作检查，被锁定关闭以及作废不能操作
    /// </summary>
    public abstract class BaseReturnValidator : AbstractMfgServiceValidator {
        /// <summary>
        /// 错误提示中显示信息
        /// </summary>
        public string OrmKeyName { get; set; }
        /// <summary>
        /// 单据状态
        /// </summary>
        public List<BOSEnums.Enu_BillStatus> BillStatus { get; set; }
        /// <summary>
        /// 来源单据字段名
        /// </summary>
        public string OrmSrcBillType { get; set; }
        /// <summary>
        /// 来源单据类型关键字值
        /// </summary>
        public string SrcBillTypeKeyValue { get; set; }
        /// <summary>
        /// 参数为需要过滤的单据状态枚举值的集合，该集合可以单个值，也可是多个值
        /// 返回指定状态对应的中文说明
        /// </summary>
        public List<string> BillStatusMsg {
            get {
                // Not cached: each read calls the common service again with the current BillStatus
                // list.
                return MFGServiceFactory.GetCommonService(this.Context).GetBillStatusMsg(this.BillStatus);
            }
        }

        /// <summary>
        /// Written by Validate and meant to be read by ValidateStatus overrides during the same
        /// call.
        /// </summary>
        protected List<long> lstReturnKeyId { get; set; }
        public override void Validate(Kingdee.BOS.Core.ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx) {
            base.Validate(dataEntities, validateContext, ctx);
            // Only entities whose source-bill-type field matches contribute. Unlike the key filter
            // in the quantity base, a missing key (read as 0) is kept, so it can appear once as 0
            // after Distinct.
            lstReturnKeyId = (from w in dataEntities where w.DataEntity.GetDynamicObjectItemValue<string>(this.OrmSrcBillType, null) == this.SrcBillTypeKeyValue select w.DataEntity.GetDynamicObjectItemValue(this.OrmKeyName, 0L)).Distinct().ToList();

            if (lstReturnKeyId == null || lstReturnKeyId.Count <= 0) {
                return;
            }
            // An empty BillStatus list leaves nothing to check, so the hook is skipped.
            if (BillStatus.Count > 0 && lstReturnKeyId.Count > 0) {
                this.ValidateStatus();
            }

        }
        /// <summary>
        /// 验证状态，如果单据（可以是多个）的状态在规定集合范围内，提示：有多少（即列出单据号）是已经关闭锁定或作废状态，请检查，不能操作
        /// </summary>
        public virtual void ValidateStatus() {

        }



        protected BaseReturnValidator() {

        }
    }
}
