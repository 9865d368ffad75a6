/*
 * Abstract base validator that collects the distinct positive key values, read through OrmKeyName,
 * from the entities being validated into lstKeyId, then calls the overridable
 * ValidatePPBomEntityMinIssueQty hook so subclasses can check against that list; the hook is not
 * called when OrmKeyName is blank or no positive key is found.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Validation;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App.ServiceValidator {
    /// <summary>
    /// 生产用料清单-分录数量校验器
    /// </summary>
    public abstract class BasePPBomEntityQtyValidator : AbstractMfgServiceValidator {
        /// <summary>
        /// 错误提示中显示信息
        /// </summary>
        public string OrmKeyName { get; set; }
        /// <summary>
        /// Filled by Validate just before the hook runs, so overrides can read it only during that
        /// call.
        /// </summary>
        protected List<long> lstKeyId { get; set; }
        public override void Validate(Kingdee.BOS.Core.ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx) {
            base.Validate(dataEntities, validateContext, ctx);
            //因为没有表头的字段为参考方式，所以OrmKeyName不能为空
            if (string.IsNullOrWhiteSpace(this.OrmKeyName)) {
                return;
            }
            // A missing key reads as 0 and is dropped by the > 0 filter, and repeats collapse, so
            // keys 5, 5, 0, 7 give [5, 7].
            lstKeyId = (from e in dataEntities where e.DataEntity.GetDynamicObjectItemValue(this.OrmKeyName, 0L) > 0 select e.DataEntity.GetDynamicObjectItemValue(this.OrmKeyName, 0L)).Distinct().ToList();
            if (lstKeyId == null || lstKeyId.Count <= 0) {
                return;
            }
            if (lstKeyId.Count > 0) {
                ValidatePPBomEntityMinIssueQty();
            }
        }
        protected virtual void ValidatePPBomEntityMinIssueQty() {

        }
    }
}
