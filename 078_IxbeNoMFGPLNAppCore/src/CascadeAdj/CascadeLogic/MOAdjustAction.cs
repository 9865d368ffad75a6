/*
 * Sorts cascade adjustment rows down to production orders that are audited and not of the excluded
 * bill types, shapes the change bills generated for those rows, and records which change bill
 * entry each row produced. GetBillAdjustRow runs first and decides which rows go on.
 * EditChangeBillData matches each change bill entry to an adjustment row by order id and entry id,
 * then removes, retypes or updates it. RecordRelation runs after the save and writes the change
 * bill number, sequence and ids back onto the same adjustment rows. Audits of the target bill are
 * asked to run without a transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using Kingdee.BOS.Util;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
    /// <summary>
    /// 生产订单级联调整动作（订单层级）
    /// </summary>
    public class MOAdjustAction : AbstractCascadeToChange
    {
        /// <summary>
        /// The target form is fixed to PRD_MO; the change bill form id goes to the base unchanged.
        /// </summary>
        public MOAdjustAction(Kingdee.BOS.Context ctx, string changeBillFormId)
            : base(ctx, "PRD_MO", changeBillFormId)
        {
        }

        protected override string TargetDefaultBillType
        {
            get { return "8598879ae671415f8aa98ac0cfb6a0c0"; }
        }

        public override List<Kingdee.BOS.Orm.DataEntity.DynamicObject> GetBillAdjustRow(IEnumerable<Kingdee.BOS.Orm.DataEntity.DynamicObject> adjEntryData)
        {
            List<Kingdee.BOS.Orm.DataEntity.DynamicObject> lstData = new List<Kingdee.BOS.Orm.DataEntity.DynamicObject>();
            var lstAjdRows = base.GetBillAdjustRow(adjEntryData);
            // An empty base result returns the empty list before any bill types or orders are
            // loaded.
            if (lstAjdRows.IsEmpty()) return lstData;

            //获取变更生成的生产订单的单据类型ID
            var lstBillType = AppServiceContext.BusinessDataService.GetBillTypeInfos(
                this._context,
                "PRD_MO",
                "ProductType",
                "2",
                "MoBillTypeParaSetting");

            // Only document status and bill type are loaded for the referenced orders, because the
            // filter below reads nothing else; the PRD_MO bill types fetched above for ProductType
            // 2 under MoBillTypeParaSetting are the ones excluded.
            BusinessInfo oldOrderMeta = base.GetFormMetadataByFormId(this.BillFormId).BusinessInfo.GetSubBusinessInfo(
                    new List<string>() { "FDocumentStatus", "FBillType" });
            // Distinct loads each order once even when several of its entries are being adjusted.
            var lstARelationInterId = lstAjdRows.Select(p => p["ARelationInterId"]).Distinct().ToArray();
            var entitys = AppServiceContext.ViewService.Load(this._context, lstARelationInterId, oldOrderMeta.GetDynamicObjectType());
            var dicBills = entitys.ToDictionary(p => p.GetDynamicValue<long>("Id", 0));
            foreach (var item in lstAjdRows)
            {
                DynamicObject bill = null;
                long intId = item.GetDynamicValue<long>("ARelationInterId", 0);
                // Every ARelationInterId must have loaded an order, since the indexer throws
                // KeyNotFoundException on a missing id.
                bill = dicBills[intId];
                string billTypeId = bill.GetDynamicValue<string>("BillType_Id", null);
                // A row is kept only when its order has status C and a bill type outside the
                // excluded list; MOEditViewAction uses the opposite status test with the same bill
                // type exclusion.
                if (bill.GetDynamicValue<string>("DocumentStatus", null).EqualsIgnoreCase("C")   //已审核
                    && !lstBillType.Any(p => p.Id.EqualsIgnoreCase(billTypeId)))
                {
                    lstData.Add(item);
                }
            }
            return lstData;
        }

        /// <summary>
        /// 重写级联主键获取逻辑
        /// </summary>
        /// <returns>级联主键fieldkey</returns>
        public override string GetPushPrimaryEntityKey()
        {
            return "FTreeEntity";
        }

        /// <summary>
        /// 编辑变更单，补充变更单级联的信息
        /// </summary>
        /// <param name="lstAjdRows">制单级联返回的行数据</param>
        /// <param name="lstChangeBillData">变更生成的目标单数据包</param>
        public override void EditChangeBillData(List<Kingdee.BOS.Orm.DataEntity.DynamicObject> lstAjdRows, IEnumerable<Kingdee.BOS.Orm.DataEntity.DynamicObject> lstChangeBillData)
        {
            if (lstChangeBillData.IsEmpty()) return;
            // Keys join order id and entry id, for example "1001_5", which must match the
            // MoId_MoEntryId form built from change bill entries; ToDictionary throws if two
            // adjustment rows share the same pair.
            var dicAjdRows = lstAjdRows.ToDictionary(p =>
                p.GetDynamicValue<string>("ARelationInterId", null) + "_" +
                    p.GetDynamicValue<string>("ARelationEntryId", null));
            foreach (DynamicObject changeBill in lstChangeBillData)
            {
                var mfgChangeBill = changeBill["Entity"] as DynamicObjectCollection;     //变更级联订单
                // A copy is iterated because entries are removed from mfgChangeBill inside the
                // loop, which would break enumeration of the live collection.
                var lstChangeBillEntry = mfgChangeBill.ToList();
                bool IsHandled = false;     //是否处理
                foreach (var entryRow in lstChangeBillEntry)
                {
                    var dicChangeType = entryRow.GetDynamicValue<string>("ChangeType", null);   //变更类型
                    // Entries with ChangeType "1" are left untouched, as are entries with no
                    // matching adjustment row.
                    if (!dicChangeType.EqualsIgnoreCase("1"))
                    {
                        var fieldkey = string.Format("{0}_{1}", entryRow.GetDynamicValue<string>("MoId", null),
                            entryRow.GetDynamicValue<string>("MoEntryId", null));
                        DynamicObject dicRow = null;
                        if (dicAjdRows.TryGetValue(fieldkey, out dicRow))
                        {
                            var dicAdjType = dicRow.GetDynamicValue<string>("AdjType", null);
                            // For AdjType "C" a ChangeType "2" entry is dropped and the bill
                            // flagged for renumbering, any other entry becomes ChangeType "4", and
                            // continue skips the quantity and date updates.
                            if (dicAdjType == "C")
                            {
                                if (dicChangeType.EqualsIgnoreCase("2"))
                                {
                                    mfgChangeBill.Remove(entryRow);
                                    IsHandled = true;
                                }
                                else
                                {
                                    entryRow["ChangeType"] = "4";
                                }
                                continue;
                            }
                            //修改数据
                            if (!dicChangeType.EqualsIgnoreCase("2"))  //非删除行，进行处理
                            {
                                var baseQ = dicRow.GetDynamicValue<decimal>("ABaseQty", 0); //源参考数量
                                var curQ = dicRow.GetDynamicValue<decimal>("AAdjustQty", 0); //制造订单数量
                                var baseCurQ = dicRow.GetDynamicValue<decimal>("ABaseAdjustQty", 0);    //源订单数量
                                // Quantities are rewritten only when the adjusted quantity is
                                // positive and differs from the reference, e.g. ABaseQty 100 with
                                // AAdjustQty 120 rewrites them, while AAdjustQty 0 leaves them.
                                if (curQ > 0 && baseQ != curQ)
                                {
                                    var dicMaterial = entryRow["MaterialId"] as DynamicObject;
                                    var dicProduce = dicMaterial["MaterialProduce"] as DynamicObjectCollection;
                                    var dicProduceData = dicProduce.FirstOrDefault();
                                    // Both rates are percentages read from the first produce
                                    // record of the entry's material.
                                    var finishReceiptOverRate = dicProduceData.GetDynamicValue<decimal>("FinishReceiptOverRate", 0);
                                    var finishReceiptShortRate = dicProduceData.GetDynamicValue<decimal>("FinishReceiptShortRate", 0);
                                    // Stock-in limits follow the new quantity: Qty 120 with over
                                    // rate 5 and short rate 3 gives an upper limit of 126 and a
                                    // lower limit of 116.4.
                                    entryRow["Qty"] = curQ;	//数量
                                    entryRow["BaseQty"] = baseCurQ;	//基本单位数量
                                    // Qualified quantity is the base quantity times the yield
                                    // percentage, e.g. 200 at YieldRate 95 gives 190.
                                    entryRow["BaseYieldQty"] = baseCurQ * entryRow.GetDynamicValue<decimal>("YieldRate", 0) / 100;	//基本单位合格数量
                                    //入库上限
                                    entryRow["StockInLimitH"] = curQ * (1 + finishReceiptOverRate / 100);
                                    //入库下限
                                    entryRow["StockInLimitL"] = curQ * (1 - finishReceiptShortRate / 100);
                                    // The base-unit limits apply the same rates to ABaseAdjustQty
                                    // instead of AAdjustQty.
                                    entryRow["BaseStockInLimitH"] = baseCurQ * (1 + finishReceiptOverRate / 100);
                                    entryRow["BaseStockInLimitL"] = baseCurQ * (1 - finishReceiptShortRate / 100);
                                }
                                var baseDate = dicRow.GetDynamicValue<DateTime>("ADsAdjDate", default(DateTime));
                                var curDate = dicRow.GetDynamicValue<DateTime>("ADate", default(DateTime));
                                // A default DateTime equals MinValue, so this tests that
                                // ADsAdjDate was filled; only then, and if it differs from ADate,
                                // are the start date taken from APlanStartDate and the finish date
                                // set to ADsAdjDate.
                                if (baseDate > DateTime.MinValue && baseDate != curDate)
                                {
                                    entryRow["PlanStartDate"] = dicRow.GetDynamicValue<DateTime>("APlanStartDate", default(DateTime));
                                    entryRow["PlanFinishDate"] = baseDate;
                                }
                            }
                        }
                    }
                }
                // After removals Seq is renumbered from 1 in collection order, so entries 1, 2, 3
                // with the second removed become 1, 2.
                if (IsHandled) //如果进行过处理，则需要更改序号
                {
                    int i = 1;
                    foreach (var r in mfgChangeBill)
                    {
                        r["Seq"] = i;
                        i += 1;
                    }
                    IsHandled = false;
                }
            }
        }

        /// <summary>
        /// 目标单审核的时候，不开启事务
        /// </summary>
        /// <returns></returns>
        public override OperateOption GetAuditOperateOption()
        {
            OperateOption option = OperateOption.Create();
            // ForceNoTransaction is set to true on the option handed to the target bill audit.
            option.SetVariableValue("ForceNoTransaction", true);
            return option;
        }

        /// <summary>
        /// 记录变更单与级联记录的关系
        /// </summary>
        /// <param name="lstAjdRows">制单级联返回的行数据</param>
        /// <param name="operationResult">保存结果集</param>
        public override void RecordRelation(List<Kingdee.BOS.Orm.DataEntity.DynamicObject> lstAjdRows, Kingdee.BOS.Core.DynamicForm.IOperationResult operationResult)
        {
            // Nothing is recorded when the save reported any validation error or saved no bill.
            if (!operationResult.ValidationErrors.IsEmpty() || operationResult.SuccessDataEnity.IsEmpty()) return;
            var dicAjdRows = lstAjdRows.ToDictionary(p =>
                p.GetDynamicValue<string>("ARelationInterId", null) + "_" +
                    p.GetDynamicValue<string>("ARelationEntryId", null));
            foreach (var bill in operationResult.SuccessDataEnity)
            {
                var mfgChangeBill = bill["Entity"] as DynamicObjectCollection;
                foreach (var row in mfgChangeBill)
                {
                    string fieldkey = string.Format("{0}_{1}", row.GetDynamicValue<string>("MoId", null),
                        row.GetDynamicValue<string>("MoEntryId", null));
                    DynamicObject dicRow = null;
                    if (dicAjdRows.TryGetValue(fieldkey, out dicRow))
                    {
                        // AdjBillInfo holds the bill number and entry Seq joined by "/", so Seq 3
                        // ends in "/3"; the Seq is the one saved after any renumbering.
                        dicRow["AdjBillInfo"] = bill.GetDynamicValue<string>("BillNo", null) + "/" + row.GetDynamicValue<string>("Seq", null);
                        dicRow["ChangeFormId_Id"] = this.ChangeBillFormdId;
                        dicRow["ChangeBillId"] = bill["Id"];
                        dicRow["ChangeEntryId"] = row["Id"];
                    }
                }
            }
        }
    }
}
