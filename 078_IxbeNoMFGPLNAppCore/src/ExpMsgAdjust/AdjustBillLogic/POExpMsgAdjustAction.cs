/*
 * Chooses which material-requirement adjustment rows should become purchase order change bills,
 * fills in the change bills built from them, and records the outcome. GetBillAdjustRow filters the
 * rows. EditChangeBillData then matches each change-bill entry back to its adjustment row through
 * the entry's link source ids and sets the change type, quantity and delivery date. After the
 * save, either RecordRelation overload turns the saved change bills into one record per adjustment
 * row and marks that row adjusted. GetUnitRate and EditChangeBillData share keyStringFormat, so
 * unit-rate keys built in one are found by the other.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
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
    /// 采购订单-物料需求延期影响分析执行的变更
    /// </summary>
    public class POExpMsgAdjustAction : AbstractExpMsgAdjToChange
    {
        /// <summary>
        /// 单位转化率匹配键格式：merid_基本单位id_当前行单位id
        /// </summary>
        private string keyStringFormat = "{0}_{1}_{2}";

        ///<summary>
        /// 构造方法
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="changeBillFormId"></param>
        public POExpMsgAdjustAction(Context ctx, string changeBillFormId) : base(ctx, "PUR_PurchaseOrder", changeBillFormId)
        {
        }

        /// <summary>
        /// 变更单据对应的业务类型内码
        /// </summary>
        protected override string TargetDefaultBillType => "d588ab5aeb23490aadbb665874b1eabf";

        /// <summary>
        /// 获取变更对象的调整行
        /// </summary>
        /// <param name="adjEntryData">变更对象的明细分录</param>
        public override List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
        {
            // The result list starts empty, so empty input or no base adjustment rows gives an
            // empty list rather than null.
            List<DynamicObject> lstRs = new List<DynamicObject>();
            if (ListUtils.IsEmpty(adjEntryData))
            {
                return lstRs;
            }
            // The base class narrows the entries first; this override only filters them further
            // and never adds a row the base did not return.
            List<DynamicObject> adjRows = base.GetBillAdjustRow(adjEntryData);
            if (ListUtils.IsEmpty(adjRows))
            {
                return lstRs;
            }
            // Rows with a zero suggested base quantity later become deletions (ChangeType "C" in
            // EditChangeBillData), so they get an extra bill-type check before being kept.
            var adjRowsWhitBaseSuggestQtyIsZero = adjRows.Where(p => p.GetDynamicValue("BaseSuggestQty", Decimal.Zero) == Decimal.Zero).ToList();
            if (!ListUtils.IsEmpty(adjRowsWhitBaseSuggestQtyIsZero))
            {
                //加载调整行对应订单的单据类型
                List<long> lstBillId = adjRows.Select(p => p.GetDynamicValue<long>("BillId", 0L)).Distinct().ToList();
                // A sub-metadata holding only FBillTypeID is used, so one batched load fetches
                // just the bill type of every order referenced by any adjustment row.
                BusinessInfo subBusinessInfo = GetFormMetadataByFormId(BillFormId).BusinessInfo.GetSubBusinessInfo(new List<string>() { "FBillTypeID" });
                DynamicObject[] bills = AppServiceContext.ViewService.Load(_context, lstBillId.Select(p => (object)p).ToArray(), subBusinessInfo.GetDynamicObjectType());
                // The orders are keyed by Id so each zero row finds its order directly; each row's
                // BillId must be among the loaded orders, because the indexer below has no
                // fallback.
                Dictionary<long, DynamicObject> dicBills = bills.ToDictionary(p => Convert.ToInt64(p["Id"]));

                foreach (DynamicObject rowZero in adjRowsWhitBaseSuggestQtyIsZero)
                {
                    var billId = rowZero.GetDynamicValue<long>("BillId", 0L);
                    var bill = dicBills[billId];
                    var billTypeId = bill.GetDynamicValue<string>("BillTypeId_Id", null);
                    // Zero-quantity rows on orders of this one bill type are dropped outright;
                    // rows on any other bill type still pass through the organisation's
                    // change-type setting.
                    if (!StringUtils.EqualsIgnoreCase(billTypeId, "6d01d059713d42a28bb976c90a121142"))
                    {
                        var orgId = rowZero.GetDynamicValue<long>("OrgId_Id", 0L);
                        // The setting is read per row, so rows from different organisations can be
                        // treated differently. Only the values "A" and "C" let a row through; a
                        // missing setting lets none through.
                        string strChangeType = AppServiceContext.CommonService.GetSystemProfile<string>(_context,
                            orgId, "PUR_SystemParameter", "POChangeType", null);
                        //生成变更单
                        if ("A".Equals(strChangeType) || "C".Equals(strChangeType))
                        {
                            lstRs.Add(rowZero);
                        }
                    }
                }
            }

            // The remaining rows have a non-zero suggested quantity and face only the organisation
            // setting, with no bill-type check.
            List<DynamicObject> adjRowsWhitBaseSuggestQtyNotZero = adjRows.Except(adjRowsWhitBaseSuggestQtyIsZero).ToList();
            foreach (DynamicObject rowNotZero in adjRowsWhitBaseSuggestQtyNotZero)
            {
                var orgId = rowNotZero.GetDynamicValue<long>("OrgId_Id", 0L);
                // This is the same per-organisation profile lookup as in the zero-row branch, so
                // both kinds of row are gated by the same rule.
                string strChangeType = AppServiceContext.CommonService.GetSystemProfile<string>(_context,
                    orgId, "PUR_SystemParameter", "POChangeType", null);
                //生成变更单
                if ("A".Equals(strChangeType) || "C".Equals(strChangeType))
                {
                    lstRs.Add(rowNotZero);
                }
            }
            // Kept zero rows come first, then kept non-zero rows, so the result does not keep the
            // original order of adjRows.
            return lstRs;
        }

        /// <summary>
        /// 下推的主实体标识
        /// </summary>
        public override string GetPushPrimaryEntityKey()
        {
            // The order entry entity is the one that is pushed to the change bill.
            return "FPOOrderEntry";
        }

        /// <summary>
        /// 编辑变更单-表单及列表都调用此方法
        /// </summary>
        public override void EditChangeBillData(List<DynamicObject> lstAjdRows, IEnumerable<DynamicObject> lstChangeBillData)
        {
            // Adjustment rows must have distinct BillId/BillEId pairs, because the lookup built
            // below uses ToDictionary, which throws on a repeated key.
            if (ListUtils.IsEmpty(lstChangeBillData))
            {
                return;
            }

            //缓存调整行的key值，分组
            Dictionary<string, DynamicObject> dicBIdWithBEidAdjData = lstAjdRows.ToDictionary(
                p => $"{p.GetDynamicValue<string>("BillId", null)}_{p.GetDynamicValue<string>("BillEId", null)}"
            );

            //获取变更单元数据
            FormMetadata formMetadata = GetFormMetadataByFormId(ChangeBillFormdId);
            // One add-new bill view is reused for every change bill; each loop pass swaps its
            // DataObject so that UpdateValue works on that bill.
            IDynamicFormView staticFormView = MFGBaseDataHelperUtil.CreateBillAddNewView(_context, formMetadata);
            //获取变更单的变更原因
            string changeReason = GetChangeMessage(lstAjdRows.FirstOrDefault());
            // Every change bill gets the reason built from the first adjustment row only, computed
            // once before the loop.
            foreach (DynamicObject changeBill in lstChangeBillData)
            {
                // This must happen before any UpdateValue call, or the updates would land on the
                // previous change bill.
                staticFormView.Model.DataObject = changeBill;
                IBillViewService billViewService = staticFormView as IBillViewService;

                //获取变更单分录
                changeBill["ChangeReason"] = changeReason;//填充变更原因
                // The unit rates for all entries of this bill are fetched in one call and keyed
                // the same way as unitKey below.
                var changeBillEntry = changeBill["POChangeEntry"] as DynamicObjectCollection;//变更分录
                //获取分录中【HK 主实体】行各计量单位的转化率
                Dictionary<string, UnitConvert> dicUnitRate = GetUnitRate(changeBillEntry.ToList());
                foreach (DynamicObject orderEntry in changeBillEntry)
                {
                    // Each link row points back to a source order entry; an entry with several
                    // matching links has the change applied once per link.
                    var fEntityLinks = orderEntry["FEntity_Link"] as DynamicObjectCollection;//获取关联信息
                    foreach (DynamicObject fEntityLink in fEntityLinks)
                    {
                        //构造唯一标识
                        string key = $"{fEntityLink.GetDynamicValue<string>("SBillId", null)}_{fEntityLink.GetDynamicValue<string>("SId", null)}";
                        //获取调整行相应的值
                        DynamicObject adjData = null;
                        // The key joins source bill id and source entry id, e.g. bill 1001 and
                        // entry 2002 give "1001_2002", matching the BillId_BillEId key of an
                        // adjustment row; entries with no match are left unchanged.
                        if (dicBIdWithBEidAdjData.TryGetValue(key, out adjData))
                        {
                            var baseSuggestQty = adjData.GetDynamicValue<decimal>("BaseSuggestQty", new decimal(0));//基本单位
                            if (baseSuggestQty == new decimal(0))
                            {
                                // A zero suggested quantity means the source order row is deleted,
                                // and quantity and date are not touched.
                                orderEntry["ChangeType"] = "C";//删除
                            }
                            else
                            {
                                var materialInfo = orderEntry["MaterialId"] as DynamicObject;
                                //merid为物料在单位视图中的唯一标识
                                var merid = materialInfo.GetDynamicValue<long>("msterID", 0L);
                                //物料存在多种单位，故利用“merid+基本单位id+当前行单位id”的字符串作为唯一标识去匹配变更前的单位转化率
                                var unitKey = string.Format(keyStringFormat, merid, orderEntry.GetDynamicValue<long>("BaseUnitId_Id", 0L), orderEntry.GetDynamicValue<long>("UnitId_Id", 0L));
                                //从内存缓存中取出匹配项
                                var unitConvert = dicUnitRate[unitKey];
                                // UpdateValue addresses entry rows by position, so the entry's
                                // index in the collection is needed.
                                var index = changeBillEntry.IndexOf(orderEntry);//行索引
                                //将ChangeType的值置为B修改
                                orderEntry["ChangeType"] = "B";

                                //取出调整行【基本执行数量】的值
                                var baseBusinessQty = adjData.GetDynamicValue<decimal>("BaseBusinessQty", new decimal(0));
                                //将基本单位【基本建议数量】转成当前行的单位
                                var adjQty = unitConvert.ConvertQty(baseSuggestQty, "");
                                //如果基本建议数量等于0 则表示删除，那么基本执行数量不赋值
                                //如果调整行【基本执行数量】与基本系统单位【基本建议数量】不相等，则对【数量】赋值为【基本执行数量】
                                if (baseSuggestQty > 0)
                                {
                                    if (baseBusinessQty != baseSuggestQty)
                                    {
                                        // With suggested 120 and executed 100 in base units, FNQty
                                        // is set to 120 converted into the row's unit by
                                        // ConvertQty; when both are equal, the quantity is left as
                                        // it is; a negative suggestion also skips the update.
                                        billViewService.UpdateValue("FNQty", index, adjQty);
                                    }
                                }
                                //取出调整行【调整后计划完成日期】的值
                                var adjPlanFinishDate = adjData.GetDynamicValue<DateTime>("AdjPlanFinishDate",default);
                                // DateTime.MinValue stands for no adjusted date, and the delivery
                                // date is written only when the adjusted date differs from the
                                // current planned finish date.
                                if (!adjPlanFinishDate.Equals(DateTime.MinValue))
                                {
                                    //取出调整行【计划完成日期】的值
                                    var planFinishDate = adjData.GetDynamicValue<DateTime>("PlanFinishDate", default);
                                    //如果调整行【调整后计划完成日期】大于系统基本单位的时间，并且与调整行的时间不相等，则对【要货日期】赋值
                                    if (adjPlanFinishDate > System.DateTime.MinValue && adjPlanFinishDate != planFinishDate)
                                    {
                                        // The new date is set on the entity and also passed
                                        // through the view's UpdateValue for the same row.
                                        orderEntry["NewDeliveryDate"] = adjPlanFinishDate;
                                        billViewService.UpdateValue("FNDeliveryDate", index, adjPlanFinishDate);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 记录影响分析单动作-表单记录
        /// </summary>
        public override void RecordRelation(List<DynamicObject> lstAjdRows, IOperationResult operationResult)
        {
            // Records are written only when the save had no validation errors and returned at
            // least one saved change bill.
            if(!ListUtils.IsEmpty(operationResult.ValidationErrors)
                ||  ListUtils.IsEmpty(operationResult.SuccessDataEnity))
            {
                return;
            }
            //用于避免重复构建
            HashSet<string> hashSetBillIdBillEId = new HashSet<string>();//BillId_BillEId
            // The records are collected and saved together at the end.
            List<DynamicObject> lstExpMsgRecord = new List<DynamicObject>();
            string opMsgTemplet = "单据编号为【{0}】,第【{1}】行分录变更成功!";
            //缓存实际调整数据，分组
            Dictionary<string, DynamicObject> dicBIdWithBEidAdjData = lstAjdRows.ToDictionary(
                p => $"{p.GetDynamicValue<string>("BillId", null)}_{p.GetDynamicValue<string>("BillEId", null)}"
            );
            foreach (DynamicObject changeBill in operationResult.SuccessDataEnity)
            {
                var changeBillEntry = changeBill["POChangeEntry"] as DynamicObjectCollection;//变更分录
                foreach (DynamicObject orderEntry in changeBillEntry)
                {
                    var fEntityLinks = orderEntry["FEntity_Link"] as DynamicObjectCollection;//获取关联信息
                    foreach (DynamicObject fEntityLink in fEntityLinks)
                    {
                        //构造唯一标识
                        string key = $"{fEntityLink.GetDynamicValue<string>("SBillId", null)}_{fEntityLink.GetDynamicValue<string>("SId", null)}";
                        //获取调整行相应的值
                        DynamicObject adjData = null;
                        // The hash set keeps the count to one record and one message per
                        // adjustment row, even when several change entries or links point at the
                        // same source entry; the first match wins.
                        if (dicBIdWithBEidAdjData.TryGetValue(key, out adjData)
                            && !hashSetBillIdBillEId.Contains(key))//未重复处理
                        {
                            hashSetBillIdBillEId.Add(key);
                            string opMsg = string.Format(opMsgTemplet, adjData.GetDynamicValue<string>("BillNo", null), adjData.GetDynamicValue<string>("BillSeq", null));

                            OperateResult operateResult = new OperateResult();
                            operateResult.Message = opMsg;
                            operateResult.Number = adjData.GetDynamicValue<string>("BillNo", null);
                            operationResult.OperateResult.Add(operateResult);

                            // adjData is the same object held in lstAjdRows, so the caller's rows
                            // also show the "Y" status.
                            adjData["AdjustStatus"] = "Y";
                            DynamicObject record = CreateExpMsgRecord(adjData);

                            // These fields tie the record to the change bill and entry that were
                            // produced: bill number, entry sequence, form id and internal ids.
                            record["BizBillNo"] = changeBill.GetDynamicValue<string>("FBillNo", null);
                            record["BizSeq"] = orderEntry.GetDynamicValue<string>("Seq", null);
                            record["BizFormId_Id"] = this.ChangeBillFormdId;
                            record["BizInterId"] = changeBill["Id"];
                            record["BizEntryId"] = orderEntry["Id"];
                            lstExpMsgRecord.Add(record);
                        }
                    }
                }
            }
            // The save is skipped when no change entry matched an adjustment row.
            if (!ListUtils.IsEmpty(lstExpMsgRecord))
            {
                //保存影响分析单记录
                SaveExpMsgRecord(lstExpMsgRecord);
            }
        }

        /// <summary>
        /// 记录影响分析单动作-直接下推
        /// </summary>
        public override void RecordRelation(List<DynamicObject> lstAjdRows, IOperationResult operationResult, Dictionary<string, string> billIdBillEIdStatus)
        {
            // This works like the form overload, but the message for each row depends on its
            // status in billIdBillEIdStatus.
            if (!ListUtils.IsEmpty(operationResult.ValidationErrors)
                || ListUtils.IsEmpty(operationResult.SuccessDataEnity))
            {
                return;
            }

            //用于避免重复构建
            HashSet<string> hashSetBillIdBillEId = new HashSet<string>();//BillId_BillEId
            List<DynamicObject> lstExpMsgRecord = new List<DynamicObject>();
            string opMsgTemplet = "单据编号为【{0}】,第【{1}】行分录生成变更单成功!";
            string opMsgTempletForDPush = "单据编号为【{0}】,第【{1}】行分录变更成功!";
            //缓存实际调整数据，分组
            Dictionary<string, DynamicObject> dicBIdWithBEidAdjData = lstAjdRows.ToDictionary(
                p => $"{p.GetDynamicValue<string>("BillId", null)}_{p.GetDynamicValue<string>("BillEId", null)}"
            );
            foreach (DynamicObject changeBill in operationResult.SuccessDataEnity)
            {
                var changeBillEntry = changeBill["POChangeEntry"] as DynamicObjectCollection;//变更分录
                foreach (DynamicObject orderEntry in changeBillEntry)
                {
                    var fEntityLinks = orderEntry["FEntity_Link"] as DynamicObjectCollection;//获取关联信息
                    foreach (DynamicObject fEntityLink in fEntityLinks)
                    {
                        //构造唯一标识
                        string key = $"{fEntityLink.GetDynamicValue<string>("SBillId", null)}_{fEntityLink.GetDynamicValue<string>("SId", null)}";
                        //获取调整行相应的值
                        DynamicObject adjData = null;
                        // "B" is the default status when no status map is given.
                        string status = "B";
                        if (dicBIdWithBEidAdjData.TryGetValue(key, out adjData)
                            && !hashSetBillIdBillEId.Contains(key))//未重复处理
                        {
                            hashSetBillIdBillEId.Add(key);
                            // A null or empty map leaves every row at "B"; a key missing from a
                            // non-empty map also falls back to "B", because TryGetValue sets
                            // status to null on a miss.
                            if (!ListUtils.IsEmpty(billIdBillEIdStatus))
                            {
                                if (!billIdBillEIdStatus.TryGetValue(key, out status))
                                {
                                    status = "B";
                                }
                            }
                            // The comparison ignores case, so "B" or "b" picks the "changed
                            // successfully" message; any other status, e.g. "A", picks the "change
                            // bill generated successfully" message.
                            string opMsg = string.Format(StringUtils.EqualsIgnoreCase(status, "B") ? opMsgTempletForDPush : opMsgTemplet, adjData.GetDynamicValue<string>("BillNo", null), adjData.GetDynamicValue<string>("BillSeq", null));

                            OperateResult operateResult = new OperateResult();
                            operateResult.Message = opMsg;
                            operateResult.Number = adjData.GetDynamicValue<string>("BillNo", null);
                            operationResult.OperateResult.Add(operateResult);

                            adjData["AdjustStatus"] = "Y";
                            DynamicObject record = CreateExpMsgRecord(adjData);

                            record["BizBillNo"] = changeBill.GetDynamicValue<string>("FBillNo", null);
                            record["BizSeq"] = orderEntry.GetDynamicValue<string>("Seq", null);
                            record["BizFormId_Id"] = this.ChangeBillFormdId;
                            record["BizInterId"] = changeBill["Id"];
                            record["BizEntryId"] = orderEntry["Id"];
                            lstExpMsgRecord.Add(record);
                        }
                    }
                }
            }
            if (!ListUtils.IsEmpty(lstExpMsgRecord))
            {
                //保存影响分析单记录
                SaveExpMsgRecord(lstExpMsgRecord);
            }
        }

        /// <summary>
        /// 获取单位转化率
        /// </summary>
        public Dictionary<string, UnitConvert> GetUnitRate(List<DynamicObject> lstEntryData)
        {
            // Empty input returns an empty dictionary without calling the service.
            Dictionary<string, UnitConvert> unitConverts = new Dictionary<string, UnitConvert>();
            if (ListUtils.IsEmpty(lstEntryData))
            {
                return unitConverts;
            }
            List<string> reqValKeys = new List<string>();//需查询的值
            // Keys are made distinct before the query: two entries with merid 100, base unit 10
            // and row unit 12 both give "100_10_12" and are requested once.
            foreach (var item in lstEntryData)
            {
                //结果表单明细单位转换
                var MaterialId = item.GetDynamicValue<DynamicObject>("MaterialId", null);
                //merid为物料在单位视图中的唯一标识
                var merid = MaterialId.GetDynamicValue<long>("msterID", 0L);
                //物料存在多种单位，故利用“merid+基本单位id+当前行单位id”的字符串作为唯一标识去匹配变更前的单位转化率
                var key = string.Format(keyStringFormat, merid, item.GetDynamicValue<long>("BaseUnitId_Id", 0L), item.GetDynamicValue<long>("UnitId_Id", 0L));
                if (!reqValKeys.Contains(key))
                {
                    reqValKeys.Add(key);
                }
            }
            // The service result replaces the local dictionary. EditChangeBillData indexes it
            // directly, so every requested key must come back.
            unitConverts = AppServiceContext.CommonService.GetUnitConvertRates(this._context, reqValKeys);

            return unitConverts;
        }

        /// <summary>
        /// 影响分析单审核后，影响调整单根据变更的生效方式进行调整
        /// </summary>
        public override OperateOption GetAuditOperateOption()
        {
            // The audit runs with EffectiveAfterAudit set to "1" and warnings ignored, so warnings
            // do not stop the audit.
            OperateOption option = OperateOption.Create();
            option.SetVariableValue("EffectiveAfterAudit", "1");
            OperateOptionUtils.SetIgnoreWarning(option, true);
            return option;
        }
    }
}
