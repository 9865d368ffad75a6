/*
 * Checks each bill's business date against the last close dates and stock start dates of the
 * organisations named on its detail rows. A first pass over all entities collects the stock org
 * ids, plus the owner and parent-owner ids of rows whose type is BD_OwnerOrg. Each of the four
 * date lookups is then fetched once for the whole batch. A second pass reuses one ValidateParams
 * object for every row and runs ValidateCloseDates and ValidateStockStartDate on it. Each
 * resulting caption and message pair is reported against the entity that owns the row.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App.ServiceValidator {
    /// <summary>
    /// 跟库存组织，货主和产品货主关账日期及库存启用日期比较
    /// </summary>
    public class BillDateEntryValidator : AbstractMfgServiceValidator {
        /// <summary>
        /// 业务日期orm key
        /// </summary>
        public string BillDateOrmKey { get; set; }
        /// <summary>
        /// 库存组织orm key 做为传进来的org，分别用 org_ID，ownertype, ownerid, parentownertype, parentownerid等计算一条分录多个组织
        /// </summary>
        public string OrgOrmKey { get; set; }
        /// <summary>
        /// 所有者类型orm key
        /// </summary>
        public string OwnerTypeOrmKey { get; set; }
        /// <summary>
        /// 所有者标识orm key
        /// </summary>
        public string OwnerIdOrmKey { get; set; }
        /// <summary>
        /// 用料清单货主所有者类型orm key
        /// </summary>
        public string ParentOwnerTypeOrmKey { get; set; }
        /// <summary>
        /// 用料清单货主所有者标识orm key
        /// </summary>
        public string ParentOwnerIdOrmKey { get; set; }
        /// <summary>
        /// 表体分录
        /// </summary>
        public string Entity { get; set; }

        /// <summary>
        /// Passed as the error field key for every error this validator raises.
        /// </summary>
        public string FMaterialId { get; set; }

        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx) {

            // If any required ORM key is blank or there are no entities, nothing is validated;
            // Entity and FMaterialId are not checked here.
            if (dataEntities == null || string.IsNullOrWhiteSpace(this.BillDateOrmKey) || string.IsNullOrWhiteSpace(this.OrgOrmKey) || string.IsNullOrWhiteSpace(this.OwnerTypeOrmKey)
                  || string.IsNullOrWhiteSpace(this.OwnerIdOrmKey) || string.IsNullOrWhiteSpace(this.ParentOwnerTypeOrmKey) || string.IsNullOrWhiteSpace(this.ParentOwnerIdOrmKey)) {
                return;
            }
            // 加后缀_Id
            this.OrgOrmKey += "_Id";
            // These properties are changed in place, so after Validate they keep the _Id suffix,
            // and the row reads below use the suffixed names.
            this.OwnerIdOrmKey += "_Id";
            this.ParentOwnerIdOrmKey += "_Id";

            List<string[]> validateResults = new List<string[]>();

            ValidateParams validateParams = new ValidateParams();
            List<long> lstStockOrg = new List<long>();
            List<long> lstOwnerOrg = new List<long>();
            List<long> lstParentOwnerOrg = new List<long>();
            // First pass only gathers ids so the date lookups can be batched instead of queried
            // per row.
            foreach (ExtendedDataEntity model in dataEntities) {
                DynamicObjectCollection details = model.DataEntity.GetDynamicValue<DynamicObjectCollection>(this.Entity, null);
                // Every row's stock org is taken, including 0 when the field is missing.
                lstStockOrg.AddRange(details.Select(w => w.GetDynamicValue<long>(this.OrgOrmKey, 0)));
                // Only owners of type BD_OwnerOrg are collected, which is the same condition
                // ValidateCloseDates uses before it looks an owner up.
                lstOwnerOrg.AddRange(details.Where(w => w.GetDynamicValue<string>(this.OwnerTypeOrmKey, null) == "BD_OwnerOrg")
                    .Select(w => w.GetDynamicValue<long>(this.OwnerIdOrmKey, 0)));
                lstParentOwnerOrg.AddRange(details.Where(w => w.GetDynamicValue<string>(this.ParentOwnerTypeOrmKey, null) == "BD_OwnerOrg")
                    .Select(w => w.GetDynamicValue<long>(this.ParentOwnerIdOrmKey, 0)));
            }
            // 核算系统关账日期DicOrgSTKCloseDates
            validateParams.DicOrgSTKCloseDates = AppServiceContext.SCGaldeRo.GetMaxCloseDateByOrgId(ctx, lstStockOrg.Distinct().ToList(), "STK");
            // 核算系统关账日期货主DicOwnerHSCloseDates
            validateParams.DicOwnerHSCloseDates = AppServiceContext.SCGaldeRo.GetMaxCloseDateByOrgId(ctx, lstOwnerOrg.Distinct().ToList(), "HS");
            // 核算系统关账日期用料清单货主DicParentOwnerHSCloseDates
            validateParams.DicParentOwnerHSCloseDates = AppServiceContext.SCGaldeRo.GetMaxCloseDateByOrgId(ctx, lstParentOwnerOrg.Distinct().ToList(), "HS");

            // 库存启用日期DicOrgStartDates
            validateParams.DicOrgStartDates = AppServiceContext.SCGaldeRo.GetStockStartDates(ctx, lstStockOrg.Distinct().ToList());


            foreach (ExtendedDataEntity model in dataEntities) {
                // Cleared per entity so each AddError below is attached only to the entity whose
                // rows produced it.
                validateResults.Clear();
                // The header date applies to every row of this entity; if it is missing it becomes
                // default(DateTime).
                validateParams.BillDate = model.DataEntity.GetDynamicValue<DateTime>(this.BillDateOrmKey, default(DateTime));

                DynamicObjectCollection details = model.DataEntity.GetDynamicValue<DynamicObjectCollection>(this.Entity, null);
                foreach (DynamicObject detail in details) {
                    // The same params object is overwritten for each row, while the four
                    // dictionaries filled earlier stay in place.
                    validateParams.OrgId = detail.GetDynamicValue<long>(this.OrgOrmKey, 0);
                    validateParams.OwnerType = detail.GetDynamicValue<string>(this.OwnerTypeOrmKey, null);
                    validateParams.OwnerId = detail.GetDynamicValue<long>(this.OwnerIdOrmKey, 0);
                    validateParams.ParentOwnerType = detail.GetDynamicValue<string>(this.ParentOwnerTypeOrmKey, null);
                    validateParams.ParentOwnerId = detail.GetDynamicValue<long>(this.ParentOwnerIdOrmKey, 0);
                    // The row's Seq value is shown in the messages as the entry number.
                    validateParams.RowIndex = detail.GetDynamicObjectItemValue<int>("Seq", 0);
                    // 可传入组织id,业务日期，库存组织关账日期，业务日期不能小于等于库存组织最后关账日期
                    // 可传入所有者类型，所有者id,业务日期，所有者组织核算最后关账日期，业务日期不能小于等于所有者组织最后关账日期
                    // 可传入组织id,业务日期，组织库存启用日期，业务日期不能小于组织库存启用日期
                    List<string[]> closeDateResults = this.ValidateCloseDates(validateParams);
                    validateResults.AddRange(closeDateResults);

                    List<string[]> startDateResults = this.ValidateStockStartDate(validateParams);
                    validateResults.AddRange(startDateResults);
                }

                // Each pair is built as [caption, message], so index 1 is the message text and
                // index 0 the caption.
                foreach (string[] errorMessages in validateResults) {
                    validateContext.AddError(model.DataEntity, new ValidationErrorInfo(
                                      this.FMaterialId,
                                      this.GetPkValue<long>(model, 0L).ToString(),
                                      model.DataEntityIndex,
                                      0,
                                      "BillDateError",
                                      errorMessages[1],
                                      errorMessages[0],
                                      ErrorLevel.Error));
                }
            }

        }
        /// <summary>
        /// 验证是否小于可用日期
        /// </summary>
        /// <param name="validateParams"></param>
        private List<string[]> ValidateCloseDates(ValidateParams validateParams) {
            // Up to three checks run: the stock org check always, and the owner and parent-owner
            // checks only when their type is BD_OwnerOrg. Each failing check adds one pair.
            List<string[]> validateResults = new List<string[]>();
            DateTime orgCloseDate;
            // An org with no close date falls back to MinSystemDateTime, which still passes
            // IsAcct, so only a bill date at or before that minimum would fail.
            if (!validateParams.DicOrgSTKCloseDates.TryGetValue(validateParams.OrgId, out orgCloseDate)) {
                orgCloseDate = KDTimeZone.MinSystemDateTime;
            }
            // Because of <=, a bill dated on the close date itself is rejected, and one dated the
            // next day passes.
            if (this.IsAcct(orgCloseDate) && validateParams.BillDate <= orgCloseDate) {
                validateResults.Add(new string[] { ResManager.LoadKDString("转出日期", "015064000029604", SubSystemType.MFG), string.Format(ResManager.LoadKDString("第{0}条分录转出日期要求大于库存组织的库存最后关账日期{1}", "015064000029605", SubSystemType.MFG),
                       validateParams.RowIndex, orgCloseDate.ToShortDateString()) });
            }

            if (validateParams.OwnerType == "BD_OwnerOrg") {
                DateTime ownerCloseDate;
                // Same fallback and comparison as the stock org check, using the owner's HS close
                // date.
                if (!validateParams.DicOwnerHSCloseDates.TryGetValue(validateParams.OwnerId, out ownerCloseDate)) {
                    ownerCloseDate = KDTimeZone.MinSystemDateTime;
                }

                if (this.IsAcct(ownerCloseDate) && validateParams.BillDate <= ownerCloseDate) {
                    validateResults.Add(new string[] { ResManager.LoadKDString("转出日期", "015064000029604", SubSystemType.MFG), string.Format(ResManager.LoadKDString("第{0}条分录转出日期要求大于货主的核算最后关账日期{1}", "015064000029606", SubSystemType.MFG),
                       validateParams.RowIndex, ownerCloseDate.ToShortDateString()) });
                }
            }

            if (validateParams.ParentOwnerType == "BD_OwnerOrg") {
                DateTime parentOwnerCloseDate;
                // Same rule for the parent owner, looked up in its own HS dictionary.
                if (!validateParams.DicParentOwnerHSCloseDates.TryGetValue(validateParams.ParentOwnerId, out parentOwnerCloseDate)) {
                    parentOwnerCloseDate = KDTimeZone.MinSystemDateTime;
                }

                if (this.IsAcct(parentOwnerCloseDate) && validateParams.BillDate <= parentOwnerCloseDate) {
                    validateResults.Add(new string[] { ResManager.LoadKDString("转出日期", "015064000029604", SubSystemType.MFG), string.Format(ResManager.LoadKDString("第{0}条分录转出日期要求大于产品货主的核算最后关账日期{1}", "015064000029607", SubSystemType.MFG),
                   validateParams.RowIndex, parentOwnerCloseDate.ToShortDateString()) });
                }
            }

            return validateResults;

        }

        private List<string[]> ValidateStockStartDate(ValidateParams validateParams) {
            // A missing start date becomes MaxSystemDateTime and is reported as not maintained,
            // with that value shown in the message. Otherwise only a bill date strictly before the
            // start date fails, so a bill on the start date passes.
            List<string[]> validateResults = new List<string[]>();
            DateTime orgStartDate;
            if (!validateParams.DicOrgStartDates.TryGetValue(validateParams.OrgId, out orgStartDate)) {
                orgStartDate = KDTimeZone.MaxSystemDateTime;
            }

            if (orgStartDate == KDTimeZone.MaxSystemDateTime) {
                validateResults.Add(new string[] { ResManager.LoadKDString("参数设置", "015064000001297", SubSystemType.MFG), string.Format(ResManager.LoadKDString("第{0}条分录所选库存组织未维护库存启用日期{1}", "015064000018965", SubSystemType.MFG),
                        validateParams.RowIndex, orgStartDate.ToShortDateString()) });
            }
            else if (validateParams.BillDate < orgStartDate) {
                validateResults.Add(new string[] { ResManager.LoadKDString("转出日期", "015064000029604", SubSystemType.MFG), string.Format(ResManager.LoadKDString("第{0}条分录转出日期要求大于等于库存组织的库存启用日期{1}", "015064000029608", SubSystemType.MFG),
                        validateParams.RowIndex, orgStartDate.ToShortDateString()) });
            }

            return validateResults;

        }
        private bool IsAcct(DateTime lastCloseDate) {
            // MaxSystemDateTime marks "no close date"; every other value, MinSystemDateTime
            // included, counts as closed.
            return lastCloseDate != KDTimeZone.MaxSystemDateTime;
        }

    }
}
