/*
 * Decides which purchase-order adjustment rows cascade into purchase-order change bills, fills
 * those change bills from the adjustment data, and writes each saved change bill back onto its
 * adjustment rows. GetBillAdjustRow narrows the base class's rows by adjustment type, order status
 * and a per-organization purchasing parameter. EditChangeBillData and RecordRelation both match
 * change-bill entries to adjustment rows through each entry's link records, keyed as source bill
 * id plus source entry id. ConvertUnitQty recomputes stock and pricing quantities from unit
 * conversion rates that GetUnitRate fetches in one batch, using keys built by GetUnitKey.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Core;
using IxbeNo.Core.BD;
using Kingdee.BOS.Orm;

namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
        /// <summary>
        /// 级联变更采购订单考类
        /// </summary>
        public class POAdjustAction : AbstractCascadeToChange
        {
            /// <summary>
            /// Fixes the source bill form to "PUR_PurchaseOrder"; the caller supplies the change
            /// bill form id.
            /// </summary>
            public POAdjustAction(Context ctx, string changeBillFormId)
                : base(ctx, "PUR_PurchaseOrder", changeBillFormId)
            { }

            /// <summary>
            /// 自动生成变更单的单据类型
            /// </summary>
            protected override string TargetDefaultBillType => "d588ab5aeb23490aadbb665874b1eabf";
            /// <summary>
            /// 获取采购订单的调整行
            /// </summary>
            /// <param name="adjEntryData">调整来源单</param>
            /// <returns></returns>
            public override List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
            {
                List<DynamicObject> lstAdjRows = new List<DynamicObject>();
                // Empty input returns an empty list before any base filtering or database load.
                if (ListUtils.IsEmpty(adjEntryData))
                {
                    return lstAdjRows;
                }
                // 1.采购订单调整获取数据过滤
                var lstAjdData = base.GetBillAdjustRow(adjEntryData);
                if (ListUtils.IsEmpty(lstAjdData))
                {
                    return lstAdjRows;
                }

                // 2.过滤出级联变更的行
                List<DynamicObject> lstChangeRows = lstAjdData.Where(p => p.GetDynamicValue<string>("AdjType", null).EqualsIgnoreCase("C")).ToList();
                List<DynamicObject> lstNoChangeRows = lstAjdData.Except(lstChangeRows).ToList();

                // 删掉需要进行追加(不需要生成变更单直接修改采购订单的)
                var poMetadata = GetFormMetadataByFormId(this.BillFormId);
                // 需要查询采购订单单据状态
                BusinessInfo bizInfo = poMetadata.BusinessInfo.GetSubBusinessInfo(new List<string> { "FDocumentStatus" });
                // Each distinct order id referenced by the rows is loaded once, and the sub
                // business info limits the load to FDocumentStatus.
                var poBillNoIds = lstAjdData.Select(p => p["ARelationInterId"]).Distinct().ToArray();
                var poBillDatas = AppServiceContext.ViewService.Load(this._context, poBillNoIds, bizInfo.GetDynamicObjectType());

                // 不是已审核的采购订单，不允许直接追加来自生产订单和计划订单的
                List<long> noAuditPoIds = poBillDatas.Where(i => !i.GetDynamicValue<string>("DocumentStatus", null).EqualsIgnoreCase("C")).Select(i => i.GetDynamicValue<long>("Id")).ToList();
                // 获取需要追加自动的数据，生产订单追加和计划订单追加
                if (!ListUtils.IsEmpty(noAuditPoIds))
                {
                    // Every row of an order whose status is not "C" is dropped from the
                    // candidates. For example, with orders 1 (status "C") and 2 (status "A"), only
                    // order 1's rows can reach the result.
                    List<DynamicObject> lstChangeNoAuditRow = lstAjdData.Where(i => noAuditPoIds.Contains(i.GetDynamicValue<long>("ARelationInterId"))).ToList();
                    lstNoChangeRows = lstNoChangeRows.Except(lstChangeNoAuditRow).ToList();
                }

                foreach (var changeRow in lstNoChangeRows)
                {
                    long orgId = changeRow.GetDynamicValue<long>("ABizOrgId_Id");
                    // The parameter is read separately for each row's business organization, so
                    // rows of one order can be kept or dropped depending on each row's
                    // organization.
                    string poChangeType = AppServiceContext.CommonService.GetSystemProfile<string>(this._context, orgId, "PUR_SystemParameter", "POChangeType");
                    // A missing setting counts as neither "A" nor "C".
                    if ("A".Equals(poChangeType) || "C".Equals(poChangeType))
                    {
                        // This comparison is case-sensitive, unlike the AdjType filter above, so a
                        // value of "a" drops the row.
                        lstAdjRows.Add(changeRow);
                    }
                }
                return lstAdjRows;
            }

            /// <summary>
            /// 下推的主单据体标识
            /// </summary>
            /// <returns></returns>
            public override string GetPushPrimaryEntityKey()
            {
                // Names the purchase order entry entity used as the primary entity when pushing to
                // the change bill.
                return "FPOOrderEntry";
            }

            /// <summary>
            /// 修改变更单中单据体的数据
            /// </summary>
            /// <param name="lstAjdRows">调整行的数据</param>
            /// <param name="lstChangeBillData">变更行的数据</param>
            public override void EditChangeBillData(List<DynamicObject> lstAjdRows, IEnumerable<DynamicObject> lstChangeBillData)
            {
                if (ListUtils.IsEmpty(lstChangeBillData)) { return; }
                // Rows are keyed as order id, underscore, entry id, e.g. "100_2001". ToDictionary
                // throws ArgumentException if two rows share an order entry, so at most one row
                // per entry may be passed.
                var dict = lstAjdRows.ToDictionary(p => p.GetDynamicValue<string>("ARelationInterId", null) + "_"
                                                                + p.GetDynamicValue<string>("ARelationEntryId", null));
                var metaData = this.GetFormMetadataByFormId(this.ChangeBillFormdId);
                // One add-new view is reused for every change bill by swapping its data object, so
                // each UpdateValue call below acts on the current bill only.
                var view = MFGBaseDataHelperUtil.CreateBillAddNewView(this._context, metaData);
                foreach (var changeBillData in lstChangeBillData)
                {
                    view.Model.DataObject = changeBillData;
                    var billViewService = view as IBillViewService;
                    // Every change bill gets the same localized change reason, overwriting any
                    // earlier value.
                    changeBillData["ChangeReason"] = ResManager.LoadKDString("级联调整", "015094000026827", SubSystemType.MFG);

                    // 查找对应调整的行
                    DynamicObjectCollection entityChanges = changeBillData["POChangeEntry"] as DynamicObjectCollection;
                    foreach (var changeRow in entityChanges)
                    {
                        // 负责拉单的上游单据
                        DynamicObjectCollection lstLinkErps = changeRow["FEntity_Link"] as DynamicObjectCollection;
                        // An entry may link to several source rows. Each link matching an
                        // adjustment row is applied in turn, and links with no match leave the
                        // entry untouched.
                        foreach (var item in lstLinkErps)
                        {
                            string sbillId = string.Format("{0}_{1}", item.GetDynamicValue<string>("SBillId"),
                                                                        item.GetDynamicValue<string>("SId"));
                            DynamicObject ajdRowData = null;
                            if (!dict.TryGetValue(sbillId, out ajdRowData)) { continue; }
                            var strAdjType = ajdRowData.GetDynamicValue<string>("AdjType");
                            // This is an exact, case-sensitive match. A "C" row marks the entry
                            // with change type "C" and skips the quantity and date updates for
                            // that link.
                            if (strAdjType == "C")
                            {
                                changeRow["ChangeType"] = "C";
                                continue;
                            }
                            // UpdateValue addresses entry fields by row index rather than by
                            // object, so the entry's position is looked up.
                            var rowIndex = entityChanges.IndexOf(changeRow);
                            changeRow["ChangeType"] = "B";
                            var adjBaseQty = ajdRowData.GetDynamicValue("ABaseQty", (decimal)0);
                            var adjQty = ajdRowData.GetDynamicValue("AAdjustQty", (decimal)0);
                            // Quantity is pushed through the view only for a positive adjusted
                            // quantity that differs from the base quantity. ABaseQty 100 with
                            // AAdjustQty 80 sets FNQty to 80, while AAdjustQty 0 or 100 leaves it
                            // unchanged.
                            if (adjQty > 0 && adjBaseQty != adjQty)
                            {
                                billViewService.UpdateValue("FNQty", rowIndex, adjQty);
                            };
                            DateTime lastAdjDate = ajdRowData.GetDynamicValue("ADsAdjDate", default(DateTime));
                            DateTime date = ajdRowData.GetDynamicValue("ADate", default(DateTime));
                            // A default (DateTime.MinValue) adjusted date means no date change.
                            // Otherwise, a date differing from ADate is written both directly to
                            // NewDeliveryDate and through the view field FNDeliveryDate.
                            if (lastAdjDate > DateTime.MinValue && lastAdjDate != date)
                            {
                                changeRow["NewDeliveryDate"] = lastAdjDate;
                                billViewService.UpdateValue("FNDeliveryDate", rowIndex, lastAdjDate);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// 保存后记录相关数据
            /// </summary>
            /// <param name="lstAjdRows">调整数据源</param>
            /// <param name="operationResult">保存的结果</param>
            public override void RecordRelation(List<DynamicObject> lstAjdRows, IOperationResult operationResult)
            {
                // Nothing is recorded when the save reported any validation error, even if some
                // bills were saved, or when no bill was saved.
                if (!ListUtils.IsEmpty(operationResult.ValidationErrors) || ListUtils.IsEmpty(operationResult.SuccessDataEnity))
                {
                    return;
                }
                // Uses the same order id and entry id key as EditChangeBillData, with the same
                // exception on duplicate entries.
                var dict = lstAjdRows.ToDictionary(p => p.GetDynamicValue<string>("ARelationInterId", null) + "_"
                                                               + p.GetDynamicValue<string>("ARelationEntryId", null));
                DynamicObjectCollection entityChanges;
                foreach (var item in operationResult.SuccessDataEnity)
                {
                    entityChanges = item["POChangeEntry"] as DynamicObjectCollection;
                    foreach (var changeRow in entityChanges)
                    {
                        DynamicObjectCollection lstLinkErps = changeRow["FEntity_Link"] as DynamicObjectCollection;
                        foreach (var sourceObj in lstLinkErps)
                        {
                            string sbillId = string.Format("{0}_{1}", sourceObj.GetDynamicValue<string>("SBillId"),
                                                                        sourceObj.GetDynamicValue<string>("SId"));
                            DynamicObject ajdRowData = null;
                            if (dict.TryGetValue(sbillId, out ajdRowData))
                            {
                                // Writes onto the caller's adjustment row the bill number and
                                // entry sequence, e.g. bill "POC001" entry 2 gives "POC001/2". It
                                // also writes the change form id and the change bill and entry
                                // ids. If several links hit the same row, the last one wins.
                                ajdRowData["AdjBillInfo"] = item.GetDynamicValue<string>("FBillNo", null)
                                                                     + "/" + changeRow.GetDynamicValue<string>("Seq", null); ;
                                ajdRowData["ChangeFormId_Id"] = this.ChangeBillFormdId;
                                ajdRowData["ChangeBillId"] = item["Id"];
                                ajdRowData["ChangeEntryId"] = changeRow["Id"];
                            }
                        }
                    }
                }
            }


            /// <summary>
            /// Recomputes NSTOCKQTY, NSTOCKBASEQTY, NPRICEQTY and NPRICEBASEQTY for each change
            /// entry from NewQty or NBaseUnitQty. Every rate lookup uses the dictionary indexer, so
            /// a key the rate service did not return throws KeyNotFoundException. The key pairs
            /// here must match those built in GetUnitKey.
            /// </summary>
            public void ConvertUnitQty(List<DynamicObject> lstChangeRow)
            {
                if (ListUtils.IsEmpty(lstChangeRow)) { return; }

                var dicUnitRate = GetUnitRate(lstChangeRow);
                // 2.2 自动计算数量 NSTOCKQTY、NSTOCKBASEQTY、NPRICEQTY、NPRICEBASEQTY
                var sKey = "{0}_{1}_{2}";
                foreach (var item in lstChangeRow)
                {
                    var materialId = item.GetDynamicValue<DynamicObject>("MaterialId", null);
                    var masterId = materialId.GetDynamicValue<long>("msterID");
                    var unitKey = string.Format(sKey, masterId, item.GetDynamicValue<long>("UnitId_Id", 0),
                                                            item.GetDynamicValue<long>("STOCKUNITID_Id", 0));
                    var stockBaseUnitKey = string.Format(sKey, masterId, item.GetDynamicValue<long>("STOCKUNITID_Id"),
                                                            item.GetDynamicValue<long>("BaseUnitId_Id"));

                    var baseBaseUnitKey = string.Format(sKey, masterId, item.GetDynamicValue<long>("BaseUnitId_Id"),
                                                            item.GetDynamicValue<long>("STOCKUNITID_Id"));
                    var priceUnitKey = string.Format(sKey, masterId, item.GetDynamicValue<long>("UnitId_Id"),
                                                            item.GetDynamicValue<long>("PRICEUNITID_Id"));

                    var stockPriceUnitKey = string.Format(sKey, masterId, item.GetDynamicValue<long>("STOCKUNITID_Id"),
                                                            item.GetDynamicValue<long>("PRICEUNITID_Id"));

                    var pricebaseBaseUnitKey = string.Format(sKey, masterId, item.GetDynamicValue<long>("PRICEUNITID_Id"),
                                                            item.GetDynamicValue<long>("BaseUnitId_Id"));
                    // 按业务单位计算出 库存主单位数量
                    if (item.GetDynamicValue<long>("UnitId_Id", 0) != item.GetDynamicValue<long>("SRCBIZUNITID_Id", 0)
                        || item.GetDynamicValue<decimal>("PurBaseNum", 0) <= 0 || item.GetDynamicValue<decimal>("StockBaseDen", 0) <= 0)
                    {
                        // This branch runs when UnitId differs from SRCBIZUNITID or either ratio
                        // field is not positive. NewQty is converted UnitId to STOCKUNITID, then
                        // that result STOCKUNITID to BaseUnitId.
                        var unit = dicUnitRate[unitKey];
                        item["NSTOCKQTY"] = unit.ConvertQty(item.GetDynamicValue<decimal>("NewQty", 0), "");
                        var stockBaseUnit = dicUnitRate[stockBaseUnitKey];
                        item["NSTOCKBASEQTY"] = stockBaseUnit.ConvertQty(item.GetDynamicValue<decimal>("NSTOCKQTY", 0), "");
                    }
                    else // 按基本单位
                    {
                        // This branch runs only when both ratio fields are positive, so the
                        // division cannot be by zero. NBaseUnitQty 10, StockBaseDen 3 and
                        // PurBaseNum 2 give 15, which is then converted BaseUnitId to STOCKUNITID
                        // for NSTOCKQTY.
                        item["NSTOCKBASEQTY"] = item.GetDynamicValue<decimal>("NBaseUnitQty", 0) * item.GetDynamicValue<decimal>("StockBaseDen", 0) / item.GetDynamicValue<decimal>("PurBaseNum", 0);
                        var baseBaseUnit = dicUnitRate[baseBaseUnitKey];
                        item["NSTOCKQTY"] = baseBaseUnit.ConvertQty(item.GetDynamicValue<decimal>("NSTOCKBASEQTY", 0), "");
                    }

                    var stockPriceUnit = dicUnitRate[stockPriceUnitKey];
                    // With a logical STOCKUNITID-to-PRICEUNITID rate, NPRICEQTY derives from
                    // NSTOCKQTY, so NSTOCKQTY must be set first. Otherwise NewQty is converted
                    // UnitId to PRICEUNITID.
                    if (stockPriceUnit.ConvertType == UnitConvert.EnumConvertType.LogicUnitConvert)
                    {
                        item["NPRICEQTY"] = stockPriceUnit.ConvertQty(item.GetDynamicValue<decimal>("NSTOCKQTY", 0), "");
                    }
                    else
                    {
                        var priceUnit = dicUnitRate[priceUnitKey];
                        item["NPRICEQTY"] = priceUnit.ConvertQty(item.GetDynamicValue<decimal>("NewQty", 0), "");
                    }

                    var pricebaseBaseUnit = dicUnitRate[pricebaseBaseUnitKey];
                    // NPRICEBASEQTY is derived from NPRICEQTY, so this step must stay after the
                    // pricing quantity step.
                    item["NPRICEBASEQTY"] = pricebaseBaseUnit.ConvertQty(item.GetDynamicValue<decimal>("NPRICEQTY", 0), "");
                }
            }

            /// <summary>
            /// 获取物料换算
            /// </summary>
            /// <param name="lstChangeEntryData"></param>
            /// <returns></returns>
            public Dictionary<string, UnitConvert> GetUnitRate(IEnumerable<DynamicObject> lstChangeEntryData)
            {
                Dictionary<string, UnitConvert> dicUnitRate = new Dictionary<string, UnitConvert>();
                // Empty input returns an empty dictionary without calling the rate service.
                if (ListUtils.IsEmpty(lstChangeEntryData)) { return dicUnitRate; }
                // 拼装换算率Key
                List<string> lstUnitKeys = new List<string>();
                List<string> lstUnitKey = new List<string>();
                // Keys from all rows are gathered first so that the rates come from a single
                // service call.
                foreach (var changeRow in lstChangeEntryData)
                {
                    lstUnitKey = GetUnitKey(changeRow);
                    foreach (var key in lstUnitKey)
                    {
                        // Each key is kept once, in first-seen order, so rows sharing a material
                        // and units add their keys only once.
                        if (!lstUnitKeys.Contains(key))
                        {
                            lstUnitKeys.Add(key);
                        }
                    }
                }

                // 获取体系换算率
                dicUnitRate = AppServiceContext.CommonService.GetUnitConvertRates(this._context, lstUnitKeys);
                return dicUnitRate;
            }

            /// <summary>
            /// 获取单位完整的Key
            /// </summary>
            /// <param name="changeEntryRow"></param>
            /// <returns></returns>
            private List<string> GetUnitKey(DynamicObject changeEntryRow)
            {
                // <materialId>_<unit>_<xUnit>
                var sKey = "{0}_{1}_{2}";
                // Builds six keys per row in the pairs ConvertUnitQty looks up. These pairs are
                // UnitId→STOCKUNITID, STOCKUNITID→BaseUnitId, BaseUnitId→STOCKUNITID,
                // UnitId→PRICEUNITID, STOCKUNITID→PRICEUNITID and PRICEUNITID→BaseUnitId. Changing
                // one list without the other makes lookups fail.
                List<string> lstKeys = new List<string>();
                var materialId = changeEntryRow.GetDynamicValue<DynamicObject>("MaterialId", null);
                var masterId = materialId.GetDynamicValue<long>("msterID");
                lstKeys.Add(string.Format(sKey, masterId, changeEntryRow.GetDynamicValue<long>("UnitId_Id", 0),
                                                        changeEntryRow.GetDynamicValue<long>("STOCKUNITID_Id")));
                lstKeys.Add(string.Format(sKey, masterId, changeEntryRow.GetDynamicValue<long>("STOCKUNITID_Id", 0),
                                                        changeEntryRow.GetDynamicValue<long>("BaseUnitId_Id")));

                lstKeys.Add(string.Format(sKey, masterId, changeEntryRow.GetDynamicValue<long>("BaseUnitId_Id", 0),
                                                        changeEntryRow.GetDynamicValue<long>("STOCKUNITID_Id")));
                lstKeys.Add(string.Format(sKey, masterId, changeEntryRow.GetDynamicValue<long>("UnitId_Id", 0),
                                                        changeEntryRow.GetDynamicValue<long>("PRICEUNITID_Id")));


                lstKeys.Add(string.Format(sKey, masterId, changeEntryRow.GetDynamicValue<long>("STOCKUNITID_Id", 0),
                                                        changeEntryRow.GetDynamicValue<long>("PRICEUNITID_Id")));
                lstKeys.Add(string.Format(sKey, masterId, changeEntryRow.GetDynamicValue<long>("PRICEUNITID_Id", 0),
                                                        changeEntryRow.GetDynamicValue<long>("BaseUnitId_Id")));
                return lstKeys;
            }

            /// <summary>
            /// 获取审核选项
            /// </summary>
        /// <returns></returns>
        public override OperateOption GetAuditOperateOption()
            {
                // Each call returns a new option, so variables set on one returned option do not
                // carry into later calls.
                OperateOption operateOption = OperateOption.Create();
                operateOption.SetVariableValue("EffectiveAfterAudit", "1"); // 向单据传递变量给单据体插件使用
                return operateOption;
            }
        }
}
