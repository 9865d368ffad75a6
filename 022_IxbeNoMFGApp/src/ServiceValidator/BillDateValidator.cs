/*
 * Checks each bill's date against the stock close date and stock start date of its inventory
 * organisation. It also checks it against the accounting close dates of each entry's owner and
 * parent owner when their type is BD_OwnerOrg. Validate first gathers all organisation and owner
 * ids and fetches the four date maps in bulk. It then walks every entry of every bill, loading one
 * shared ValidateParams object and passing it to ValidateCloseDates and ValidateStockStartDate.
 * Those return label and message pairs, which become errors on the bill. All six key properties
 * must be set, and Entity must name the entry collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// 日期校验
    /// </summary>
    public class BillDateValidator : AbstractMfgServiceValidator
    {
        public string BillDateOrmKey { get; set; }

        public string OrgOrmKey { get; set; }

        public string OwnerTypeOrmKey { get; set; }

        public string OwnerIdOrmKey { get; set; }

        public string ParentOwnerTypeOrmKey { get; set; }

        public string ParentOwnerIdOrmKey { get; set; }

        /// <summary>
        /// 需要校验的单据体标识
        /// </summary>
        public string Entity { get; set; }

        /// <summary>
        /// 物料标识
        /// </summary>

        public string FMaterialId { get; set; }
        /// <summary>
        /// base.Validate is not called here; a null array or any blank key among the six skips the
        /// whole check.
        /// </summary>
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            if (dataEntities == null ||
                string.IsNullOrWhiteSpace(BillDateOrmKey) ||
                string.IsNullOrWhiteSpace(OrgOrmKey) ||
                string.IsNullOrWhiteSpace(OwnerTypeOrmKey) ||
                string.IsNullOrWhiteSpace(OwnerIdOrmKey) ||
                string.IsNullOrWhiteSpace(ParentOwnerTypeOrmKey) ||
                string.IsNullOrWhiteSpace(ParentOwnerIdOrmKey))
            {
                return;
            }

            // 补全 _Id
            OrgOrmKey = OrgOrmKey + "_Id";
            // The three id keys are rewritten in place with the _Id suffix before any value is
            // read, so every id read below uses the suffixed names while the type keys stay as
            // set.
            OwnerIdOrmKey = OwnerIdOrmKey + "_Id";
            ParentOwnerIdOrmKey = ParentOwnerIdOrmKey + "_Id";

            // 错误消息
            var models = new List<string[]>();

            // One ValidateParams instance serves every bill and entry. Each field is overwritten
            // before the checks that read it, so no value carries over from a previous row.
            var validateParams = new ValidateParams();

            // 获得列表的库存组织 Ids
            var orgIds = dataEntities.Select(w => w.DataEntity.GetDynamicObjectItemValue<long>(OrgOrmKey, 0)).ToList();

            // 获得列表的货主 和 产品所有者 Ids
            var ownerIds = new List<long>();
            
            var parentOwnerIds = new List<long>();

            // Owner ids are collected only from entries whose type is BD_OwnerOrg, matching the
            // rows that ValidateCloseDates later looks up in the owner maps.
            foreach (var e in dataEntities)
            {
                var dataEntity = e.DataEntity.GetDynamicValue<DynamicObjectCollection>(Entity);

                ownerIds.AddRange(dataEntity
                    .Where(w => w.GetDynamicValue<string>(OwnerTypeOrmKey) == "BD_OwnerOrg")
                    .Select(w => w.GetDynamicValue<long>(OwnerIdOrmKey)));

                parentOwnerIds.AddRange(dataEntity
                    .Where(w => w.GetDynamicValue<string>(ParentOwnerTypeOrmKey) == "BD_OwnerOrg")
                    .Select(w => w.GetDynamicValue<long>(ParentOwnerIdOrmKey)));
            }

            // 获得库存组织的库存关账日期
            validateParams.DicOrgSTKCloseDates = AppServiceContext.SCGaldeRo.GetMaxCloseDateByOrgId(ctx, orgIds.Distinct().ToList(), "STK");

            // 获得货主的核算关账日期
            validateParams.DicOwnerHSCloseDates = AppServiceContext.SCGaldeRo.GetMaxCloseDateByOrgId(ctx, ownerIds.Distinct().ToList(), "HS");

            // 获得产品所有者的核算关账日期
            validateParams.DicParentOwnerHSCloseDates = AppServiceContext.SCGaldeRo.GetMaxCloseDateByOrgId(ctx, parentOwnerIds.Distinct().ToList(), "HS");

            // 得到库存组织的库存启用日期
            validateParams.DicOrgStartDates = AppServiceContext.SCGaldeRo.GetStockStartDates(ctx, orgIds.Distinct().ToList());

            // models is cleared per bill, so each bill gets only its own errors. A bill with three
            // entries that all fail the same organisation check gets three errors, one per entry
            // row number.
            foreach (var extendedDataEntity in dataEntities)
            {
                models.Clear();

                validateParams.OrgId = extendedDataEntity.DataEntity.GetDynamicValue<long>(OrgOrmKey);
                validateParams.BillDate = extendedDataEntity.DataEntity.GetDynamicValue<DateTime>(BillDateOrmKey);

                var dataEntity = extendedDataEntity.DataEntity.GetDynamicValue<DynamicObjectCollection>(Entity);

                foreach (var dynamicObject in dataEntity)
                {
                    validateParams.OwnerType = dynamicObject.GetDynamicValue<string>(OwnerTypeOrmKey);
                    validateParams.OwnerId = dynamicObject.GetDynamicValue<long>(OwnerIdOrmKey);

                    validateParams.ParentOwnerType = dynamicObject.GetDynamicValue<string>(ParentOwnerTypeOrmKey);
                    validateParams.ParentOwnerId = dynamicObject.GetDynamicValue<long>(ParentOwnerIdOrmKey);

                    // Seq is the entry's sequence number and fills the {0} slot of every message,
                    // so the user can tell which entry failed.
                    validateParams.RowIndex = dynamicObject.GetDynamicObjectItemValue<int>("Seq");

                    // 关账日期校验
                    var closeDateResult = ValidateCloseDates(validateParams);
                    models.AddRange(closeDateResult);

                    // 启用日期校验
                    var stockStartDateResult = ValidateStockStartDate(validateParams);
                    models.AddRange(stockStartDateResult);
                }

                // 添加错误消息
                foreach (var error in models)
                {
                    // Each pair becomes one error on the bill: element 1, the formatted sentence,
                    // is the message and element 0, the short label, is the heading. FMaterialId
                    // is given as the field key and the bill's primary key as the record id; the
                    // row index passed is 0, so the entry is named only in the text.
                    validateContext.AddError(extendedDataEntity.DataEntity,
                        new ValidationErrorInfo(
                            FMaterialId,
                            GetPkValue<long>(extendedDataEntity, 0L).ToString(),
                            extendedDataEntity.DataEntityIndex,
                            0,
                            "BillDateError",
                            error[1],
                            error[0]
                            ));
                }
            }
        }

        /// <summary>
        /// Returns up to three label and message pairs. A bill date on or before a close date
        /// fails, so a bill dated the same day as the organisation's close date is rejected. An
        /// organisation or owner missing from its map falls back to the minimum system date, so any
        /// bill date later than that passes.
        /// </summary>
        private List<string[]> ValidateCloseDates(ValidateParams validateParams)
        {
            var result = new List<string[]>();

            // 库存组织关账日期
            DateTime stkCloseDate;

            if (!validateParams.DicOrgSTKCloseDates.TryGetValue(validateParams.OrgId, out stkCloseDate))
                stkCloseDate = KDTimeZone.MinSystemDateTime;

            // IsAcct is false only for the maximum system date, so a close date stored as that
            // value counts as no closing and never blocks the bill.
            if (IsAcct(stkCloseDate) && validateParams.BillDate <= stkCloseDate)
            {
                result.Add(new[] { ResManager.LoadKDString("单据日期", "015064000001285", SubSystemType.MFG), string.Format(ResManager.LoadKDString("第{0}条分录单据日期要求大于库存组织的库存最后关账日期{1}", "015064000018962", SubSystemType.MFG), validateParams.RowIndex, stkCloseDate.ToShortDateString()) });
            }

            // 货主的核算关账日期 
            bool isOwnerOrg = false;
            if (validateParams.OwnerType == "BD_OwnerOrg")
            {
                isOwnerOrg = true;
            }

            // Owner checks run only for BD_OwnerOrg owners; other owner types produce no
            // close-date error.
            if (isOwnerOrg)
            {
                DateTime hscloseDate;

                if (!validateParams.DicOwnerHSCloseDates.TryGetValue(validateParams.OwnerId, out hscloseDate))
                    hscloseDate = KDTimeZone.MinSystemDateTime;

                if (IsAcct(hscloseDate) && validateParams.BillDate <= hscloseDate)
                {
                    result.Add(new[] { ResManager.LoadKDString("单据日期", "015064000001285", SubSystemType.MFG), string.Format(ResManager.LoadKDString("第{0}条分录单据日期要求大于货主的核算最后关账日期{1}", "015064000018963", SubSystemType.MFG), validateParams.RowIndex, hscloseDate.ToShortDateString()) });
                }
            }

            // 产品所有者的核算关账日期
            bool parentIsOwnerOrg = false;
            if (validateParams.ParentOwnerType == "BD_OwnerOrg")
            {
                parentIsOwnerOrg = true;
            }

            if (parentIsOwnerOrg)
            {
                DateTime hscloseDate;

                if (!validateParams.DicParentOwnerHSCloseDates.TryGetValue(validateParams.ParentOwnerId, out hscloseDate))
                    hscloseDate = KDTimeZone.MinSystemDateTime;

                if (IsAcct(hscloseDate) && validateParams.BillDate <= hscloseDate)
                {
                    result.Add(new[] { ResManager.LoadKDString("单据日期", "015064000001285", SubSystemType.MFG), string.Format(ResManager.LoadKDString("第{0}条分录单据日期要求大于产品货主的核算最后关账日期{1}", "015064000018964", SubSystemType.MFG), validateParams.RowIndex, hscloseDate.ToShortDateString()) });
                }
            }

            return result;
        }

        private List<string[]> ValidateStockStartDate(ValidateParams validateParams)
        {
            var result = new List<string[]>();

            // 库存组织启用日期
            DateTime stkStartDate;

            // A missing start date falls back to the maximum system date. The next test then
            // reports it as an unmaintained start date instead of comparing dates.
            if (!validateParams.DicOrgStartDates.TryGetValue(validateParams.OrgId, out stkStartDate))
                stkStartDate = KDTimeZone.MaxSystemDateTime;
            
            // 判断库存组织库存是否已开启
            if (stkStartDate == KDTimeZone.MaxSystemDateTime)
            {
                result.Add(new[] { ResManager.LoadKDString("参数设置", "015064000001297", SubSystemType.MFG), string.Format(ResManager.LoadKDString("第{0}条分录所选库存组织未维护库存启用日期{1}", "015064000018965", SubSystemType.MFG), validateParams.RowIndex, stkStartDate.ToShortDateString()) });
            }
            else if (validateParams.BillDate < stkStartDate)
            {
                result.Add(new[] { ResManager.LoadKDString("单据日期", "015064000001285", SubSystemType.MFG), string.Format(ResManager.LoadKDString("第{0}条分录单据日期要求大于等于库存组织的库存启用日期{1}", "015064000018966", SubSystemType.MFG), validateParams.RowIndex, stkStartDate.ToShortDateString()) });
            }

            return result;
        }

        /// <summary>
        /// 是否启用核算, True 为启用, False 为未启用
        /// </summary>
        private bool IsAcct(DateTime lastCloseDate) => !(lastCloseDate == KDTimeZone.MaxSystemDateTime);
    }

    /// <summary>
    /// Carries the preloaded date maps, the current bill's organisation and date, and the current
    /// entry's owners and row number from Validate into the two check methods.
    /// </summary>
    internal class ValidateParams
    {
        /// <summary>
        /// 库存组织的关账日期键值对
        /// </summary>
        public Dictionary<long, DateTime> DicOrgSTKCloseDates { get; set; }

        /// <summary>
        /// 货主/库存组织的核算关账日期键值对
        /// </summary>
        public Dictionary<long, DateTime> DicOwnerHSCloseDates { get; set; }

        /// <summary>
        /// 产品所有者/货权方/物料所属组织的核算关账日期键值对
        /// </summary>
        public Dictionary<long, DateTime> DicParentOwnerHSCloseDates { get; set; }

        /// <summary>
        /// 库存组织的启用日期键值对
        /// </summary>
        public Dictionary<long, DateTime> DicOrgStartDates { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime BillDate { get; set; }

        /// <summary>
        /// 库存组织 ID
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// BOS 货主类型
        /// </summary>
        public string OwnerType { get; set; }

        /// <summary>
        /// BOS 货主
        /// </summary>
        public long OwnerId { get; set; }

        /// <summary>
        /// BOS 产品所有者类型
        /// </summary>
        public string ParentOwnerType { get; set; }

        /// <summary>
        /// BOS 产品所有者
        /// </summary>
        public long ParentOwnerId { get; set; }

        /// <summary>
        /// 当前行号
        /// </summary>
        public int RowIndex { get; set; }
    }
}
