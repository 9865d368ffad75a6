/*
 * Base for pick bill validators: Validate keeps only entities whose OrmSrcBillType value equals
 * SrcBillTypeKeyValue and gathers their distinct OrmKeyName ids into lstPickKeyId. It then calls
 * the ValidateStatus hook when BillStatus holds any status. Subclasses override the hook and use
 * BillStatusMsg for the text of those statuses.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Contracts;
using Enu_BillStatus = Kingdee.BOS.Core.Enums.BOSEnums.Enu_BillStatus;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// 领料单校验器基类
    /// </summary>
    public abstract class BasePickValidator : AbstractMfgServiceValidator
    {
        /// <summary>
        /// 关键字段
        /// </summary>
        public string OrmKeyName { get; set; }

        /// <summary>
        /// 作业单据状态
        /// </summary>
        public List<Enu_BillStatus> BillStatus { get; set; }

        /// <summary>
        /// 来源单据类型
        /// </summary>
        public string OrmSrcBillType { get; set; }

        public string SrcBillTypeKeyValue { get; set; }

        protected List<string> BillStatusMsg
        {
            get
            {
                return MFGServiceFactory.GetCommonService(this.Context).GetBillStatusMsg(this.BillStatus);
            }
        }

        protected List<long> lstPickKeyId { get; set; }

        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            base.Validate(dataEntities, validateContext, ctx);

            // The string comparison is exact and ordinal, so rows from other source bill types are
            // left out of the check entirely. So are rows with a null value when
            // SrcBillTypeKeyValue is set.
            this.lstPickKeyId = dataEntities
                .Where(w => w.DataEntity.GetDynamicObjectItemValue<string>(OrmSrcBillType) == SrcBillTypeKeyValue)
                .Select(e => e.DataEntity.GetDynamicObjectItemValue<long>(OrmKeyName)).Distinct().ToList();

            if (this.lstPickKeyId == null || this.lstPickKeyId.Count <= 0)
            {
                return;
            }
            // BillStatus must be assigned before Validate, since its Count is read here without a
            // null check.
            if (this.BillStatus.Count > 0 && this.lstPickKeyId.Count > 0)
            {
                ValidateStatus();
            }
        }

        /// <summary>
        /// 领料单状态
        /// </summary>
        public virtual void ValidateStatus() { }
    }
}
