/*
 * Runs the cascade adjustment for requirement order bills. GetBillAdjustRow keeps adjustment rows
 * that pass the base filter and have no linked entry. EditBillData changes the loaded bill
 * packages in place, matching each row to its bill by Id. It returns Id/object pairs only for rows
 * of type "C". SetBillStatus sends the pairs it is given to the status service with the
 * "HandClose" operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using KDSystem = Kingdee.BOS.Resource.SubSystemType;

namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
    public class RequirementOrderEditAction : AbstractCascadeToEdit
    {
        /// <summary>
        /// The base class receives the form id "PLN_REQUIREMENTORDER", which selects the bill
        /// metadata used later as billMetaData.
        /// </summary>
        public RequirementOrderEditAction(Context ctx)
            : base(ctx, "PLN_REQUIREMENTORDER")
        {
           
        }

        public override List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
        {
            List<DynamicObject> lstAdjust = new List<DynamicObject>();
            if (ListUtils.IsEmpty(adjEntryData))
            {
                return lstAdjust;
            }
            // 搜索没有已对应的行

            adjEntryData = base.GetBillAdjustRow(adjEntryData);
           
            // The base class filters the rows first. Of those, only rows whose ARelationEntryId is
            // null, empty or whitespace are kept.
            foreach (var row in adjEntryData)
            {
                string strRelationID = row.GetDynamicValue<string>("ARelationEntryId");
                if (string.IsNullOrWhiteSpace(strRelationID))
                {
                    lstAdjust.Add(row);
                }
            }

            return lstAdjust;
        }
        /// <summary>
        /// 需求单体的更新逻辑实现
        /// 规则：1、获取需求单对应的调整记录
        ///       2、执行编辑更新操作
        /// </summary>
        /// <param name="lstAjdRows">要调整的记录集</param>
        /// <param name="lstBillData">需求单数据包</param>
        /// <returns>返回由于调整导致的生成/编辑单据数据包的键值对集合</returns>
        public override List<KeyValuePair<object, object>> EditBillData(List<DynamicObject> lstAjdRows, List<DynamicObject> lstBillData)
        {
            var result = new List<KeyValuePair<object, object>>();
            if (ListUtils.IsEmpty(lstBillData))
            {
                return result;
            }
            // ToDictionary throws if two bill packages share an Id. The lookup below throws if a
            // row's ARelationInterId has no loaded bill.
            var editObject = lstBillData.ToDictionary(p => p.GetDynamicValue<long>("Id"));
            foreach (var ajdRow in lstAjdRows)
            {
                long parentId = ajdRow.GetDynamicValue<long>("ARelationInterId");
                DynamicObject curObject = editObject[parentId];
                // The cascade text is appended to the Description for the user's locale on every
                // matched row, so a bill hit by two rows gets it twice.
                curObject.SetDynamicObjectItemValue("Description", curObject.GetDynamicValue<LocaleValue>("Description")[_context.UserLocale.LCID]
                    + ResManager.LoadKDString("级联调整", "015094000026827", KDSystem.MFG));
                string strAdjType = ajdRow.GetDynamicValue<string>("AdjType");
                // A type "C" row only queues the bill for the status change and skips the quantity
                // and date edits.
                if (strAdjType == "C")
                {
                    result.Add(new KeyValuePair<object, object>(curObject["Id"], curObject));
                }
                else
                {
                    decimal decBaseQty = ajdRow.GetDynamicValue<decimal>("ABaseQty");
                    decimal decUnitAdjust = ajdRow.GetDynamicValue<decimal>("AAdjustQty");
                    decimal decBaseAdjust = ajdRow.GetDynamicValue<decimal>("ABaseAdjustQty");
                    // For example, with ABaseQty 10 and AAdjustQty 8, FirmQty and ReMainQty become
                    // 8, and both base fields take ABaseAdjustQty. A zero or unchanged quantity
                    // leaves all four fields as they are.
                    if (decUnitAdjust > 0 && decBaseQty != decUnitAdjust)
                    {
                        curObject["FirmQty"] = decUnitAdjust;
                        curObject["BaseFirmQty"] = decBaseAdjust;
                        curObject["ReMainQty"] = decUnitAdjust;
                        curObject["ReMainBaseQty"] = decBaseAdjust;
                    }
                    DateTime dtFinishDate = ajdRow.GetDynamicValue<DateTime>("ADsAdjDate");
                    DateTime dtmAdjDate = ajdRow.GetDynamicValue<DateTime>("ADate");
                    // DateTime.MinValue marks an unset ADsAdjDate. Dates change only when a set
                    // value differs from ADate, and DemandDate then takes APlanStartDate.
                    if (dtFinishDate > DateTime.MinValue && dtFinishDate != dtmAdjDate)
                    {
                        curObject["DemandDate"] = ajdRow.GetDynamicValue<DateTime>("APlanStartDate"); ;
                        curObject["FirmFinishDate"] = dtFinishDate;
                    }
                }

            }

            // Edits from rows that are not "C" stay in the objects of lstBillData and are not part
            // of this list.
            return result;
        }

        /// <summary>
        /// 生成 - 状态变更结果
        /// </summary>
        public override IOperationResult SetBillStatus(List<KeyValuePair<object, object>> kvp)
        {
            // The service's operation result is returned to the caller unchanged.
            IOperationResult result = AppServiceContext.SetStatusService.SetBillStatus(_context, billMetaData.BusinessInfo,
               kvp, null, "HandClose", OperateOption.Create());

            return result;
        }
    }
}
