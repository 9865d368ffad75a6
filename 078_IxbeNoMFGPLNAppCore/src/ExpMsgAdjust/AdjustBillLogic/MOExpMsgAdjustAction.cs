/*
 * Adjusts production orders (PRD_MO) from exception-message rows by building change-bill data and
 * recording what was changed. GetBillAdjustRow narrows the base class's rows to orders whose
 * status is "C" and whose bill type is not in a set returned by the business-data service.
 * EditChangeBillData then walks the pushed change bills and matches each entry's MoId_MoEntryId to
 * an adjustment row's BillId_BillEId. For each match it removes the entry, sets ChangeType "4", or
 * rewrites quantities and plan dates, converting units through GetUnitRate. After the audit, which
 * ignores warnings, either RecordRelation overload marks each matched row AdjustStatus "Y" and
 * saves one record that links it to the change-bill entry.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustBillLogic
{ 
    /// <summary>
    /// 生产订单的异常消息调整
    /// </summary>
    public class MOExpMsgAdjustAction : AbstractExpMsgAdjToChange
    {
        /// <summary>
        /// 关键字生成格式 物料内码_源计量单位_目标计量单位
        /// </summary>
        private string keyStringFormat = "{0}_{1}_{2}";
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="changeBillFormId"></param>
        public MOExpMsgAdjustAction(Context ctx,string changeBillFormId):base(ctx, "PRD_MO",changeBillFormId)
        {
            
        }
        /// <summary>
        /// 获得安排缺料变更单据类型
        /// </summary>
        protected override string TargetDefaultBillType => "8598879ae671415f8aa98ac0cfb6a0c0";

        /// <summary>
        /// 获得调整的异常消息
        /// </summary>
        /// <param name="adjEntryData"></param>
        /// <returns></returns>
        public override List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
        {
            // Stays empty and is returned unchanged when the base class yields no rows.
            List<DynamicObject> result = new List<DynamicObject>();
            //获得配置的异常调整的数据
            List<DynamicObject> filterAdjustData = base.GetBillAdjustRow(adjEntryData);
            if (ListUtils.IsEmpty(filterAdjustData))
            {
                return result;
            }
            //返回生产类型为普通生产订单的可以被变更单使用的单据类型
            List<SimpleBillType> lstBillType = AppServiceContext.BusinessDataService.GetBillTypeInfos(_context, "PRD_MO",
                "ProductType", "2", "MoBillTypeParaSetting");
            // Only document status and bill type are loaded, since those two fields are all the
            // filter below reads.
            BusinessInfo moBillInfo = GetFormMetadataByFormId(BillFormId).BusinessInfo
                .GetSubBusinessInfo(new List<string>() { "FDocumentStatus", "FBillType" });
            //读取订单数据
            var billIds = filterAdjustData.Select(p => p["BillId"])
                .Distinct().ToArray();
            // Distinct ids mean an order referenced by several rows is loaded once.
            var moBills = AppServiceContext.ViewService.Load(_context, billIds, moBillInfo.GetDynamicObjectType());
            // ToDictionary needs each loaded order to have a unique Id; the lookup below expects
            // every BillId in the rows to be present here.
            var dicMOBill = moBills.ToDictionary(p => p.GetDynamicValue("Id", 0L));
            //只有已审核且单据类型不在上述范围内的单据可以调整,剔除掉不需要调整的单据
            foreach (var entryObj in filterAdjustData)
            {
                DynamicObject mo = null;
                long moId = entryObj.GetDynamicValue("BillId", 0L);
                //获得对应的订单
                mo = dicMOBill[moId];
                // A row is kept only when the order's status equals "C" and its bill type matches
                // none of the ids in lstBillType, both compared ignoring case.
                string billType = mo.GetDynamicValue<string>("BillType_Id");
                //单据已审核
                if (StringUtils.EqualsIgnoreCase(mo.GetDynamicValue<string>("DocumentStatus"), "C")
                    //单据类型不在返回的单据类型范围内
                    && !lstBillType.Any(p => StringUtils.EqualsIgnoreCase(p.Id, billType)))
                {
                    // Rows are added in their original order, so the result is an ordered subset
                    // of the base class's rows.
                    result.Add(entryObj);
                }
            }

            return result;
        }
        /// <summary>
        /// 获得推送生产订单时对应关系中的主键字段标识
        /// </summary>
        /// <returns></returns>
        public override string GetPushPrimaryEntityKey()
        {
            // Names the order's entry entity whose rows serve as the primary entity when pushing
            // to the change bill.
            return "FTreeEntity";
        }
        /// <summary>
        /// 构建编辑变更单据的数据
        /// </summary>
        /// <param name="lstAjdRows"></param>
        /// <param name="lstChangeBillData"></param>
        public override void EditChangeBillData(List<DynamicObject> lstAjdRows, IEnumerable<DynamicObject> lstChangeBillData)
        {
            // A null or empty set of change bills leaves nothing to edit.
            if (ListUtils.IsEmpty(lstChangeBillData))
            {
                return;
            }
            //构建源单变更数据关键字，单据内码_分录内码
            Dictionary<string, DynamicObject> dicAjdRows = lstAjdRows.ToDictionary(p => p.GetDynamicValue<string>("BillId") + "_" + p.GetDynamicValue<string>("BillEId"));
            //只有取消分录、修改分录的才需要调整变更单对应的数据：变更数量、需求日期、需求时间
            foreach (var data in lstChangeBillData)
            {
                // modifyRows is the live entry collection of the change bill; removing from it
                // changes the saved data.
                var modifyRows = data["Entity"] as DynamicObjectCollection;
                // Iterating a copied list lets entries be removed from modifyRows inside the loop
                // without breaking enumeration.
                var entryData = modifyRows.ToList();
                // Conversion rates are fetched in one batch per change bill, keyed in the same
                // material_baseUnit_unit format used for the lookup below.
                Dictionary<string, UnitConvert> dicRate = GetUnitRate(entryData);
                bool hasDeletedEntry = false;
                foreach (var entry in entryData)
                {
                    //变更类型
                    string changeType = entry.GetDynamicValue<string>("ChangeType");
                    //取消类型不用修改
                    if (StringUtils.EqualsIgnoreCase(changeType, "1"))
                    {
                        // Entries with ChangeType "1" are left exactly as pushed.
                        continue;
                    }
                    //构造查找异常消息数据的键值，生产订单内码_生产订单分录内码
                    string keyStr = string.Format("{0}_{1}",
                        entry.GetDynamicValue<string>("MoId"),
                        entry.GetDynamicValue<string>("MoEntryId"));
                    DynamicObject ajdRow = null;
                    // Entries with no matching adjustment row are not touched.
                    if (dicAjdRows.TryGetValue(keyStr, out ajdRow))
                    {
                        decimal shortageQty = ajdRow.GetDynamicValue("BaseSuggestQty", 0m);
                        //缺料数量为零并且类型为修改的分录需删除
                        if (shortageQty == 0)
                        {
                            // Zero suggested quantity: an entry of type "2" is dropped from the
                            // change bill, while any other type is kept but set to ChangeType "4".
                            if (StringUtils.EqualsIgnoreCase(changeType, "2"))
                            {
                                modifyRows.Remove(entry);
                                hasDeletedEntry = true;
                            }
                            else
                            {
                                entry["ChangeType"] = "4";
                            }
                        }
                        //缺料数量不为零,非修改类型的分录修改数量
                        else if (!StringUtils.EqualsIgnoreCase(changeType, "2"))
                        {
                            //缺料数量等于0时无需更新数量
                            decimal baseQty = ajdRow.GetDynamicValue("BaseBusinessQty", 0m);
                            // Read again from the same field as shortageQty; it is the base-unit
                            // target that the entry is rewritten to.
                            decimal baseSuggestQty = ajdRow.GetDynamicValue("BaseSuggestQty", 0m);
                            //生产订单数量等于建议数量无需更新数量
                            if (baseSuggestQty > 0 && baseQty != baseSuggestQty)
                            {
                                // Both quantity limits come from the first production record of
                                // the material, as percentages.
                                DynamicObject material = entry["MaterialId"] as DynamicObject;
                                DynamicObject materialProduce = (material["MaterialProduce"] as DynamicObjectCollection).FirstOrDefault();
                                decimal overRate = materialProduce.GetDynamicValue<decimal>("FinishReceiptOverRate", 0);
                                decimal shortRate = materialProduce.GetDynamicValue<decimal>("FinishReceiptShortRate", 0);
                                long matId = material.GetDynamicValue("msterID", 0L);
                                //获得关键字
                                string key = string.Format(keyStringFormat, matId, entry.GetDynamicValue("BaseUnitId_Id", 0L), entry.GetDynamicValue("UnitId_Id", 0L));
                                // The indexer needs the key built from this entry's material and
                                // units to be among those GetUnitRate returned.
                                var unitProperty = dicRate[key];
                                // Qty is in the entry's business unit, converted from the
                                // base-unit suggestion.
                                entry["Qty"] = unitProperty.ConvertQty(baseSuggestQty, "");
                                entry["BaseQty"] = baseSuggestQty;
                                // YieldRate is a percentage: with 100 suggested and YieldRate 98,
                                // BaseYieldQty becomes 98.
                                entry["BaseYieldQty"] = baseSuggestQty
                                    * entry.GetDynamicValue("YieldRate", 0m) / 100.0m;
                                // Example: 100 suggested with over-receipt rate 5 and
                                // short-receipt rate 3 gives upper limit 105 and lower limit 97.
                                entry["BaseStockInLimitH"] = baseSuggestQty * (1.0m + overRate / 100.0m);
                                entry["BaseStockInLimitL"] =baseSuggestQty * (1.0m - shortRate / 100.0m);
                                // The business-unit limits are converted from the base-unit limits
                                // just written, so they must be set after those two lines.
                                entry["StockInLimitH"] = unitProperty.ConvertQty(entry.GetDynamicValue("BaseStockInLimitH", 0m), "");
                                entry["StockInLimitL"] = unitProperty.ConvertQty(entry.GetDynamicValue("BaseStockInLimitL", 0m), "");
                            }
                            //检查需求日期是否改变
                            DateTime adjStartTime = ajdRow.GetDynamicValue("AdjPlanStartDate", DateTime.MinValue);
                            // An unset adjusted start date (MinValue) means plan dates are left as
                            // pushed.
                            if (!adjStartTime.Equals(DateTime.MinValue))
                            {
                                DateTime startTime = ajdRow.GetDynamicValue("PlanStartDate", DateTime.MinValue);
                                DateTime adjEndTime = ajdRow.GetDynamicValue("AdjPlanFinishDate", DateTime.MinValue);
                                //需求日期不等于调整后的日期时更新
                                DateTime endTime = ajdRow.GetDynamicValue("PlanFinishDate", DateTime.MinValue);
                                // Both dates are written together when either the start or the
                                // finish differs from the row's current plan.
                                if (adjStartTime != startTime || adjEndTime != endTime)
                                {
                                    entry["PlanStartDate"] = adjStartTime;
                                    entry["PlanFinishDate"] = adjEndTime;
                                }
                            }
                        }
                    }
                }

                // Seq is renumbered 1..n after removals so the remaining entries stay contiguous.
                if (hasDeletedEntry)
                {
                    int seq = 1;
                    foreach (var item in modifyRows)
                    {
                        item["Seq"] = seq;
                        seq++;
                    }
                    hasDeletedEntry = false;
                }
            }
        }

        /// <summary>
        /// 批量获得单位换算
        /// </summary>
        /// <param name="lstEntryData"></param>
        /// <returns></returns>
        public Dictionary<string, UnitConvert> GetUnitRate(List<DynamicObject> lstEntryData)
        {
            //返回单据体源单与物料单位对应的单位换算关系
            Dictionary<string, UnitConvert> result = new Dictionary<string, UnitConvert>();
            // An empty input returns an empty dictionary without calling the conversion service.
            if (ListUtils.IsEmpty(lstEntryData))
            {
                return result;
            }
            //比较源单与物料基本单位的单位关系，保留源单对应的单位换算关系
            List<string> lstFromKey = new List<string>();
            foreach (var entryObj in lstEntryData)
            {
                DynamicObject matData = entryObj.GetDynamicValue<DynamicObject>("MaterialId");
                long matId = matData.GetDynamicValue("msterID", 0L);
                // Key is material master id, base unit id, business unit id, matching the key
                // EditChangeBillData looks up.
                string fromKey = string.Format(keyStringFormat, matId, entryObj.GetDynamicValue("BaseUnitId_Id", 0L), entryObj.GetDynamicValue("UnitId_Id", 0L));
                // Duplicates are skipped so each material/unit pair is requested once.
                if (!lstFromKey.Contains(fromKey))
                {
                    lstFromKey.Add(fromKey);
                }
            }
            //获得物料单位换算比例
            result = AppServiceContext.CommonService.GetUnitConvertRates(_context, lstFromKey);
            // The returned dictionary replaces the empty one created above.
            return result;
        }
        /// <summary>
        /// 获得审核时的操作选项
        /// </summary>
        /// <returns></returns>
        public override Kingdee.BOS.Orm.OperateOption GetAuditOperateOption()
        {
            //忽略告警，即对已有消息结论的异常消息重新操作，结论会被覆盖
            OperateOption auditOption = OperateOption.Create();
            // With warnings ignored, the audit goes ahead even when an exception message already
            // has a conclusion, and that conclusion is overwritten.
            OperateOptionUtils.SetIgnoreWarning(auditOption, true);
            return auditOption;
        }
        /// <summary>
        /// 存储推送，写入异常消息记录；
        /// </summary>
        /// <param name="lstAjdRows"></param>
        /// <param name="operationResult"></param>
        public override void RecordRelation(
            List<DynamicObject> lstAjdRows, IOperationResult operationResult)
        {
            //操作结果中有异常或者没有成功数据时返回
            if (!operationResult.ValidationErrors.IsEmpty()
                || operationResult.SuccessDataEnity.IsEmpty())
            {
                // Nothing is recorded if any validation error exists, even if some bills
                // succeeded.
                return;
            }
            //已记录关联记录的ID集合
            HashSet<string> recorded = new HashSet<string>();
            //保存记录
            List<DynamicObject> saveRecords = new List<DynamicObject>();
            //消息模板
            string terminateMsg = "单据编号为【{0}】,第【{1}】行分录变更成功!";
            //根据变更单分录的生产订单内码分录内码查找异常消息数据集合
            var dicAjdRows = lstAjdRows.ToDictionary(p => p.GetDynamicValue<string>("BillId")
                + "_" + p.GetDynamicValue<string>("BillEId"));
            //遍历已生成的变更单
            foreach (var item in operationResult.SuccessDataEnity)
            {
                // Entries of every successfully saved change bill are matched back to adjustment
                // rows by MoId_MoEntryId.
                var modifyRows = item["Entity"] as DynamicObjectCollection;
                foreach (var entryRow in modifyRows)
                {
                    string key = string.Format("{0}_{1}",
                        entryRow.GetDynamicValue<string>("MoId")
                        , entryRow.GetDynamicValue<string>("MoEntryId"));
                    //获得发生变更的异常消息
                    DynamicObject ajdRow = null;
                    // The recorded set keeps one message and one record per adjustment row, even
                    // if several change-bill entries carry the same key.
                    if (dicAjdRows.TryGetValue(key, out ajdRow)&&!recorded.Contains(key))
                    {
                        //记录已存的主键，单个异常消息全部分录只记录一次
                        recorded.Add(key);
                        //存储消息
                        string infoFormatter = terminateMsg;
                        string balanceMsg = string.Format(infoFormatter,
                            ajdRow.GetDynamicValue<string>("BillNo"),
                            ajdRow.GetDynamicValue<string>("BillSeq"));
                        //生成成功消息
                        OperateResult op = new OperateResult();
                        op.Message = balanceMsg;
                        // The operation result entry is numbered by the order's bill number, not
                        // the change bill's.
                        op.Number = ajdRow.GetDynamicValue<string>("BillNo");
                        operationResult.OperateResult.Add(op);
                        // Marks the adjustment row as adjusted in memory; the caller holds the
                        // same objects in lstAjdRows.
                        ajdRow["AdjustStatus"] = "Y";
                        //生成消息记录
                        var record = CreateExpMsgRecord(ajdRow);
                        // These fields link the record to the change bill and the specific entry
                        // that carried the change.
                        record["BizBillNo"] = item.GetDynamicValue<string>("BillNo");
                        record["BizSeq"] = entryRow.GetDynamicValue<string>("Seq");
                        record["BizFormId_Id"] = ChangeBillFormdId;
                        record["BizInterId"] = item["Id"];
                        record["BizEntryId"] = entryRow["Id"];
                        saveRecords.Add(record);
                    }
                }
            }
            //保存异常消息记录
            if (!saveRecords.IsEmpty())
            {
                // Records are saved in one call, and only when at least one entry matched.
                SaveExpMsgRecord(saveRecords);
            }
        }

        /// <summary>
        /// 存储推送，写入异常消息记录；
        /// </summary>
        /// <param name="lstAjdRows"></param>
        /// <param name="operationResult"></param>
        /// <param name="billIdBillEIdStatus"></param>
        public override void RecordRelation(
            List<DynamicObject> lstAjdRows, IOperationResult operationResult, Dictionary<string, string> billIdBillEIdStatus)
        {
            //操作结果中有异常或者没有成功数据时返回
            if (!operationResult.ValidationErrors.IsEmpty()
                || operationResult.SuccessDataEnity.IsEmpty())
            {
                // Same early exit as the other overload: any validation error or no saved bill
                // skips all recording.
                return;
            }
            //已记录关联记录的ID集合
            HashSet<string> recorded = new HashSet<string>();
            //保存记录
            List<DynamicObject> saveRecords = new List<DynamicObject>();
            //消息模板
            string terminateMsg = "单据编号为【{0}】,第【{1}】行分录生成变更单成功!";
            // Solution "B" selects this message; any other solution selects terminateMsg.
            string balanceMsg = "单据编号为【{0}】,第【{1}】行分录变更成功!";
            //根据变更单分录的生产订单内码分录内码查找异常消息数据集合
            var dicAjdRows = lstAjdRows.ToDictionary(p => p.GetDynamicValue<string>("BillId")
                + "_" + p.GetDynamicValue<string>("BillEId"));
            //遍历已生成的变更单
            foreach (var item in operationResult.SuccessDataEnity)
            {
                var modifyRows = item["Entity"] as DynamicObjectCollection;
                foreach (var entryRow in modifyRows)
                {
                    string key = string.Format("{0}_{1}",
                        entryRow.GetDynamicValue<string>("MoId")
                        , entryRow.GetDynamicValue<string>("MoEntryId"));
                    //获得发生变更的异常消息
                    DynamicObject ajdRow = null;
                    // Defaults to "B", which stays in effect when billIdBillEIdStatus is empty
                    // because no lookup is made then.
                    string solution = "B";
                    if (dicAjdRows.TryGetValue(key, out ajdRow) && !recorded.Contains(key))
                    {
                        //记录已存的主键，单个异常消息全部分录只记录一次
                        recorded.Add(key);
                        // If the dictionary has entries but lacks this key, TryGetValue clears
                        // solution, so it is reset to "B".
                        if (!ListUtils.IsEmpty(billIdBillEIdStatus)
                          && !billIdBillEIdStatus.TryGetValue(key, out solution))
                        {
                            solution = "B";
                        }
                        //存储消息
                        string infoFormatter = StringUtils.EqualsIgnoreCase(solution, "B") ? balanceMsg : terminateMsg;

                        // Example: with solution "B", BillNo MO001 and BillSeq 2 the message
                        // reports that row 2 of MO001 was changed.
                        string msg = string.Format(infoFormatter,
                            ajdRow.GetDynamicValue<string>("BillNo"),
                            ajdRow.GetDynamicValue<string>("BillSeq"));
                        //生成成功消息
                        OperateResult op = new OperateResult();
                        op.Message = msg;
                        op.Number = ajdRow.GetDynamicValue<string>("BillNo");
                        operationResult.OperateResult.Add(op);
                        // As in the first overload, each matched row is flagged and gets one
                        // record, whichever message was chosen.
                        ajdRow["AdjustStatus"] = "Y";
                        //生成消息记录
                        var record = CreateExpMsgRecord(ajdRow);
                        record["BizBillNo"] = item.GetDynamicValue<string>("BillNo");
                        record["BizSeq"] = entryRow.GetDynamicValue<string>("Seq");
                        record["BizFormId_Id"] = ChangeBillFormdId;
                        record["BizInterId"] = item["Id"];
                        record["BizEntryId"] = entryRow["Id"];
                        saveRecords.Add(record);
                    }
                }
            }
            //保存异常消息记录
            if (!saveRecords.IsEmpty())
            {
                // All records collected across every change bill are persisted together.
                SaveExpMsgRecord(saveRecords);
            }
        }

    }
}
