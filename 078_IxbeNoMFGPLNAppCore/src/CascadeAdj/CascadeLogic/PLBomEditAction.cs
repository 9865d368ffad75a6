/*
 * Applies cascade adjustment rows to already loaded plan-order component bills, on top of
 * PlanOrderEditAction. GetBillAdjustRow keeps the adjustment rows tied to this form. EditBillData
 * then changes the matching bill objects in place. Co-product entries get new quantities, and
 * FEntity rows get a new standard quantity and ratio. Other rows take ratio and scrap values from
 * a base-class lookup and have their usage recomputed, while "A" rows create new component
 * entries. dicAddRowMapp links each add row to the entry it created, and RecordRelation later
 * writes that entry's Id and Seq back onto the adjustment row.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using IxbeNo.MFG.ServiceHelper;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;
using IxbeNo.MFG.PLN.App.Core.CascadeAdj;

namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
    /// <summary>
    /// 计划订单组成用料级联调整主控类
    /// </summary>
    public class PLBomEditAction : PlanOrderEditAction
    {

        /// <summary>
        /// 记录级联调整的行与单据行的关系
        /// {key=级联调整行，value=单据数据行}
        /// </summary>
        private Dictionary<DynamicObject, DynamicObject> dicAddRowMapp = new Dictionary<DynamicObject, DynamicObject>();

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="ctx"></param>
        public PLBomEditAction(Context ctx) : base(ctx)
        {
        }

        /// <summary>
        /// 筛选出需要级联调整的单据
        /// </summary>
        /// <param name="adjEntryData"></param>
        /// <returns></returns>
        public override List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
        {

            List<DynamicObject> result = new List<DynamicObject>();
            // An empty input returns the empty list created just above, so callers always get a
            // list back.
            if (ListUtils.IsEmpty(adjEntryData))
            {
                return result;
            }

            foreach (var adjData in adjEntryData)
            {
                // The form id comparison ignores case, so a row matches even when its
                // ARelationFormId_Id differs from BillFormId only in letter case; rows for any
                // other form are dropped.
                if (StringUtils.EqualsIgnoreCase(this.BillFormId, adjData.GetDynamicValue<string>("ARelationFormId_Id"))
                    )
                {
                    // Rows whose entry id is blank or whitespace are left out, because the edit
                    // paths in EditBillData look the bill entry up by this id.
                    var relationEntryId = adjData.GetDynamicValue<string>("ARelationEntryId");

                    // 存在单据分录Id才添加
                    if (!string.IsNullOrWhiteSpace(relationEntryId))
                    {
                        result.Add(adjData);
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// 执行调整逻辑
        /// </summary>
        /// <param name="lstAjdRows"></param>
        /// <param name="lstBillData"></param>
        /// <returns></returns>
        public override List<KeyValuePair<object, object>> EditBillData(List<DynamicObject> lstAjdRows, List<DynamicObject> lstBillData)
        {

            // Nothing is ever added to this list, so callers receive it empty; every edit lands in
            // place on the objects held in lstBillData.
            List<KeyValuePair<object, object>> result = new List<KeyValuePair<object, object>>();
            // Returns early when either list is empty, since there is then nothing to edit.
            if (ListUtils.IsEmpty(lstBillData) || ListUtils.IsEmpty(lstAjdRows))
            {
                return result;
            }

            // 以内码作为key的字典对象
            var dicBillData = lstBillData.ToDictionary(p => p.GetDynamicValue<long>("Id", 0));

            // 处理添加物料行的数据
            List<DynamicObject> lstAddRows = new List<DynamicObject>();
            string ajdType = "";
            // Add rows (AdjType "A", compared ignoring case) are set aside and handled after all
            // edit rows, so new entries are appended only once the existing entries have been
            // changed.
            foreach (var ajdRow in lstAjdRows)
            {
                ajdType = ajdRow.GetDynamicValue<string>("AdjType");
                if (StringUtils.EqualsIgnoreCase(ajdType, "A"))
                {
                    // 添加物料行的
                    lstAddRows.Add(ajdRow);
                    continue;
                }

                // 获取调整前单据体数据
                long relationInterId = ajdRow.GetDynamicValue<long>("ARelationInterId");
                // This indexer throws KeyNotFoundException when an adjustment row points to a bill
                // that is not in lstBillData; the ToDictionary call above also throws if two bills
                // share the same Id.
                DynamicObject ppBom = dicBillData[relationInterId];

                // 添加级联变更描述
                ppBom.SetDynamicObjectItemValue("Description", ppBom.GetDynamicValue<LocaleValue>("Description")[this._context.UserLocale.LCID] + ResManager.LoadKDString("级联调整", "015094000026827", SubSystemType.MFG));

                // The cascade text is appended to the description once per edit row, so a bill
                // touched by two rows gets it twice. Entity key FEntityCoby routes to the
                // co-product collection; FEntity and every other key both edit PLBOMENTRY, but in
                // different ways.
                if (StringUtils.EqualsIgnoreCase(ajdRow.GetDynamicValue<string>("ASupplyEntityKey"), "FEntityCoby"))
                {
                    // 更新联副产品分录
                    DynamicObjectCollection dyColl = ppBom["T_PLN_PLCOBYENTRY"] as DynamicObjectCollection;
                    // 联副产品分录
                    Dictionary<long, DynamicObject> dicSEntry = dyColl.ToDictionary(p => p.GetDynamicValue<long>("Id", 0));
                    long relationEntryId = ajdRow.GetDynamicValue<long>("ARelationEntryId");
                    // Co-product entries only get quantities copied: the base adjusted quantity
                    // goes into BaseFirmQty and the adjusted quantity into FirmQty. Ratios and
                    // usage are not recomputed on this path.
                    var dyEntry = dicSEntry[relationEntryId];
                    // 换算前数量
                    dyEntry["BaseFirmQty"] = ajdRow["ABaseAdjustQty"];
                    //换算后数量
                    dyEntry["FirmQty"] = ajdRow["AAdjustQty"];
                }
                else
                {
                    // Throughout this branch, a missing entry id in the collection throws at the
                    // dictionary lookup, and duplicate entry ids throw when the dictionary is
                    // built.
                    if (StringUtils.EqualsIgnoreCase(ajdRow.GetDynamicValue<string>("ASupplyEntityKey"), "FEntity"))
                    {
                        // 处理修改计划订单组成用料单实体
                        DynamicObjectCollection dyColl = ppBom["PLBOMENTRY"] as DynamicObjectCollection;
                        // 组成用料分录
                        Dictionary<long, DynamicObject> dicSEntry = dyColl.ToDictionary(p => p.GetDynamicValue<long>("Id", 0));
                        long relationEntryId = ajdRow.GetDynamicValue<long>("ARelationEntryId");
                        var dyEntry = dicSEntry[relationEntryId];

                        // 标准用量转换为基本用量，需要重换算分子和分母
                        decimal decStdQty = dyEntry.GetDynamicValue<decimal>("BaseFirmQty");
                        // The new base adjusted quantity and the entry's old BaseFirmQty go to
                        // GetDecimalGcb. Its out values become the base numerator and denominator,
                        // replacing the 1L starting values.
                        decimal newStdQty = ajdRow.GetDynamicValue<decimal>("ABaseAdjustQty");
                        var newNumerator = 1L;
                        var newDemoninator = 1L;
                        AppServiceContext.CommonService.GetDecimalGcb(newStdQty, decStdQty, out newNumerator, out newDemoninator);

                        // The base standard quantity and the base ratio pair are written before
                        // the unit conversion below, which needs newNumerator and newDemoninator.
                        dyEntry["BaseStdQty"] = newStdQty;
                        dyEntry["STDQty"] = ajdRow.GetDynamicValue<string>("AAdjustQty");
                        dyEntry["BaseNumerator"] = newNumerator;
                        dyEntry["BASEDENOMINATOR"] = newDemoninator;

                        // GetUnitRate groups the single entry by a key and returns a converter for
                        // each key. Each group's converter turns the base numerator and
                        // denominator into the entry's Numerator and Denominator.
                        Dictionary<string, List<DynamicObject>> doGroupData = new Dictionary<string, List<DynamicObject>>();
                        List<DynamicObject> objLst = new List<DynamicObject>();
                        objLst.Add(dyEntry);
                        Dictionary<string, UnitConvert> dicUnitConvert = GetUnitRate(objLst, ref doGroupData);
                        foreach (var key in doGroupData)
                        {
                            // 获取到每组的换算系数
                            UnitConvert tmpConvert = dicUnitConvert[key.Key];
                            foreach (var item in key.Value)
                            {
                                item["Numerator"] = tmpConvert.ConvertQty(newNumerator, "");
                                item["Denominator"] = tmpConvert.ConvertQty(newDemoninator, "");
                            }
                        }

                    }
                    else
                    {
                        // 处理修改计划订单实体
                        DynamicObjectCollection dyColl = ppBom["PLBOMENTRY"] as DynamicObjectCollection;

                        // 计划订单单据体分录, 以内码作为Key字典对象
                        Dictionary<long, DynamicObject> dicPPBomEntry = dyColl.ToDictionary(p => p.GetDynamicValue<long>("Id", 0));

                        // The key is built from PLN_PLANORDER, the bill id and this entry id, and
                        // it selects prepared values in AdjustPPBomDataRowDic.
                        long ppBomEntryId = ajdRow.GetDynamicValue<long>("ARelationEntryId");

                        // 获取要调整的计划订单分录行数据
                        DynamicObject dyPPBomEntry = dicPPBomEntry[ppBomEntryId];

                        // 计算调整后的KeyJson
                        string adjKeyJson = string.Format(this.keyFormat, "PLN_PLANORDER", relationInterId, ppBomEntryId.ToString());
                        DynamicObject adjRow = null;

                        // With prepared values, the four ratio fields and the three scrap fields
                        // come from them. Otherwise only the ratio fields are taken from the
                        // adjustment row, and ScrapRate, FixScrap and BaseFixScrapQTY keep their
                        // current values. Either way ResetPlBomEntryQty then recomputes usage from
                        // these fields, so they must be written first.
                        if (this.AdjustPPBomDataRowDic.TryGetValue(adjKeyJson, out adjRow))
                        {
                            dyPPBomEntry["BaseNumerator"] = adjRow.GetDynamicValue<decimal>("BaseNumerator");
                            dyPPBomEntry["Numerator"] = adjRow.GetDynamicValue<decimal>("Numerator");
                            dyPPBomEntry["BASEDENOMINATOR"] = adjRow.GetDynamicValue<decimal>("BaseDenominator");
                            dyPPBomEntry["Denominator"] = adjRow.GetDynamicValue<decimal>("Denominator");

                            dyPPBomEntry["ScrapRate"] = adjRow.GetDynamicValue<decimal>("ScrapRate");
                            dyPPBomEntry["FixScrap"] = adjRow.GetDynamicValue<decimal>("FixScrapQty");
                            dyPPBomEntry["BaseFixScrapQTY"] = adjRow.GetDynamicValue<decimal>("BaseFixScrapQTY");
                        }
                        else
                        {
                            decimal baseNumerator = ajdRow.GetDynamicValue<decimal>("BaseNumerator");
                            decimal numerator = ajdRow.GetDynamicValue<decimal>("Numerator");
                            decimal baseDenominator = ajdRow.GetDynamicValue<decimal>("Basedenominator");
                            decimal demonminator = ajdRow.GetDynamicValue<decimal>("Denominator");

                            dyPPBomEntry["BaseNumerator"] = baseNumerator;
                            dyPPBomEntry["Numerator"] = numerator;
                            dyPPBomEntry["BASEDENOMINATOR"] = baseDenominator;
                            dyPPBomEntry["Denominator"] = demonminator;
                        }

                        // 重置用量
                        this.ResetPlBomEntryQty(ppBom, dyPPBomEntry);

                    }

                }

            }


            // 级联添加物料
            this.AddBillEntryRow(lstAddRows, dicBillData);

            // Add rows have been applied by now, and dicAddRowMapp holds their new entries for
            // RecordRelation.
            return result;
        }


        /// <summary>
        /// 记录级联关系
        /// </summary>
        /// <param name="lstAjdRows"></param>
        /// <param name="operationResult"></param>
        public override void RecordRelation(List<DynamicObject> lstAjdRows, IOperationResult operationResult)
        {
            // 无校验 错误信息
            if (ListUtils.IsEmpty(operationResult.ValidationErrors)
                && !ListUtils.IsEmpty(this.dicAddRowMapp)
                )
            {
                // This runs only when the operation has no validation errors and at least one
                // entry was added. Each add row gets the Id and Seq that its created entry holds
                // at that moment. dicAddRowMapp is never cleared in this class, so rows mapped by
                // earlier EditBillData calls on the same instance are written again.
                foreach (var dy in this.dicAddRowMapp)
                {
                    dy.Key["ARelationEntryId"] = dy.Value["Id"];
                    dy.Key["ARelationEntrySeq"] = dy.Value["Seq"];
                }
            }
        }



        /// <summary>
        /// 添加单据物料行
        /// </summary>
        /// <param name="lstAddRows"></param>
        /// <param name="dicBillData"></param>
        private void AddBillEntryRow(List<DynamicObject> lstAddRows, Dictionary<long, DynamicObject> dicBillData)
        {
            // With no add rows there is nothing to create and dicAddRowMapp is left unchanged.
            if (ListUtils.IsEmpty(lstAddRows))
            {
                return;
            }

            // An add row is skipped without notice when AddPPBomDataRowDic has no prepared data
            // under the key built from its form id, bill id and CascadeRowID.
            foreach (var adjRow in lstAddRows)
            {
                long productInterId = adjRow.GetDynamicValue<long>("ARelationInterId");
                string adjKeyJson = string.Format(this.keyFormat, adjRow.GetDynamicValue<string>("ARelationFormId_Id"), productInterId, adjRow.GetDynamicValue<string>("CascadeRowID"));
                DynamicObject adjRowData = null;
                if (this.AddPPBomDataRowDic.TryGetValue(adjKeyJson, out adjRowData))
                {
                    // This throws if the add row's bill is not among the loaded bills.
                    DynamicObject ppBillData = dicBillData[productInterId];
                    // 通过动态表单动态加载模型
                    IDynamicFormView ppBomFormView = this.GetBillEditView(productInterId, ppBillData);

                    // 添加单据体
                    ppBomFormView.Model.CreateNewEntryRow("FEntity");

                    // The new row is read as the last item of ppBillData's PLBOMENTRY. This relies
                    // on the view built from ppBillData appending the FEntity row to this same
                    // collection.
                    DynamicObjectCollection dyColl = ppBillData["PLBOMENTRY"] as DynamicObjectCollection;

                    // 获取单据体最后一行，当前添加行
                    var curPPordrEntryNextRow = dyColl[dyColl.Count - 1];
                    // Field values are copied first. The mapping recorded next lets RecordRelation
                    // later read the new row's Id and Seq.
                    this.MapPPBomEntryField(curPPordrEntryNextRow, adjRowData);

                    // 记录单据分录与级联调整改变 映射关系
                    dicAddRowMapp[adjRow] = curPPordrEntryNextRow;
                }
            }
        }


        /// <summary>
        /// 添加一行后， 添加行影响
        /// </summary>
        /// <param name="newPPBomEntryRow"></param>
        /// <param name="ppbomAjustRow"></param>
        private void MapPPBomEntryField(DynamicObject newPPBomEntryRow, DynamicObject ppbomAjustRow)
        {

            // Field names differ between the two rows (for example MaterialID_Id goes to
            // MaterialIdChild_Id and NeedDate to DemandDate), so each pair is written out by hand.
            newPPBomEntryRow["MaterialIdChild_Id"] = ppbomAjustRow["MaterialID_Id"];
            newPPBomEntryRow["MaterialType"] = ppbomAjustRow["MaterialType"];
            newPPBomEntryRow["UseRate"] = ppbomAjustRow["UseRate"];
            newPPBomEntryRow["Numerator"] = ppbomAjustRow["Numerator"];
            newPPBomEntryRow["BaseNumerator"] = ppbomAjustRow["BaseNumerator"];
            newPPBomEntryRow["Denominator"] = ppbomAjustRow["Denominator"];
            newPPBomEntryRow["BASEDENOMINATOR"] = ppbomAjustRow["BaseDenominator"];

            newPPBomEntryRow["STDQty"] = ppbomAjustRow["StdQty"];
            newPPBomEntryRow["BaseStdQty"] = ppbomAjustRow["BaseStdQty"];
            newPPBomEntryRow["MustQty"] = ppbomAjustRow["MustQty"];
            newPPBomEntryRow["BaseMustQty"] = ppbomAjustRow["BaseMustQty"];
            newPPBomEntryRow["UnitIDChild_Id"] = ppbomAjustRow["UnitID_Id"];
            newPPBomEntryRow["BaseUnitId_Id"] = ppbomAjustRow["BaseUnitID_Id"];

            newPPBomEntryRow["FixScrap"] = ppbomAjustRow["FixScrapQty"];
            newPPBomEntryRow["BaseFixScrapQTY"] = ppbomAjustRow["BaseFixScrapQTY"];
            newPPBomEntryRow["ScrapRate"] = ppbomAjustRow["ScrapRate"];
            newPPBomEntryRow["ChildSupplyOrgId_Id"] = ppbomAjustRow["ChildSupplyOrgId_Id"];
            newPPBomEntryRow["BOMId_Id"] = ppbomAjustRow["BOMID_Id"];
            newPPBomEntryRow["MTONo"] = ppbomAjustRow["MTONO"];
            newPPBomEntryRow["AuxPropIdChild_Id"] = ppbomAjustRow["AuxPropID_Id"];
            newPPBomEntryRow["DosageType"] = ppbomAjustRow["DosageType"];
            newPPBomEntryRow["OwnerTypeId"] = ppbomAjustRow["OwnerTypeId"];
            newPPBomEntryRow["OwnerId_Id"] = ppbomAjustRow["OwnerID_Id"];
            newPPBomEntryRow["Lot_Id"] = ppbomAjustRow["Lot_Id"];
            // ChildSupplyOrgId_Id is written a second time here, so the SupplyOrg_Id value
            // replaces the ChildSupplyOrgId_Id value copied above.
            newPPBomEntryRow["ChildSupplyOrgId_Id"] = ppbomAjustRow["SupplyOrg_Id"];
            newPPBomEntryRow["StockId_Id"] = ppbomAjustRow["StockID_Id"];
            newPPBomEntryRow["StockLocId_Id"] = ppbomAjustRow["StockLocID_Id"];
            newPPBomEntryRow["SrcTransOrgId_Id"] = ppbomAjustRow["SrcTransOrgId_Id"];
            newPPBomEntryRow["SrcTransStockId_Id"] = ppbomAjustRow["SrcTransStockId_Id"];
            newPPBomEntryRow["SrcTransLocId_Id"] = ppbomAjustRow["SrcTransStockLocId_Id"];
            newPPBomEntryRow["IssueType"] = ppbomAjustRow["IssueType"];
            newPPBomEntryRow["OverType"] = ppbomAjustRow["OverControlMode"];
            newPPBomEntryRow["IsGetScrap"] = ppbomAjustRow["IsGetScrapd"];
            newPPBomEntryRow["IsKitting"] = ppbomAjustRow["IsKeyComponent"];
            newPPBomEntryRow["DemandDate"] = ppbomAjustRow["NeedDate"];
            newPPBomEntryRow["IsMrpRun"] = ppbomAjustRow["IsMrpRun"];
            newPPBomEntryRow["ReserveType"] = ppbomAjustRow["ReserveType"];
            newPPBomEntryRow["OffSetTimeType"] = ppbomAjustRow["TimeUnit"];
            newPPBomEntryRow["OffSetTime"] = ppbomAjustRow["OffsetTime"];

            // IsGetScrap has just been copied from IsGetScrapd, so the need quantity follows the
            // adjustment row. For example, with StdQty 10 and MustQty 10.5, a row that takes scrap
            // gets NeedQty 10.5 and otherwise gets 10. BaseNeedQty follows the same choice using
            // the base quantities.
            if (newPPBomEntryRow.GetDynamicValue<bool>("IsGetScrap"))
            {
                newPPBomEntryRow["NeedQty"] = ppbomAjustRow["MustQty"];
                newPPBomEntryRow["BaseNeedQty"] = ppbomAjustRow["BaseMustQty"];
            }
            else
            {
                newPPBomEntryRow["NeedQty"] = ppbomAjustRow["StdQty"];
                newPPBomEntryRow["BaseNeedQty"] = ppbomAjustRow["BaseStdQty"];
            }
        }


        /// <summary>
        /// 设置订单状态
        /// </summary>
        /// <param name="kvp"></param>
        /// <returns></returns>
        public override IOperationResult SetBillStatus(List<KeyValuePair<object, object>> kvp)
        {
            // The key/value pairs go to the shared status service under the HandClose operation,
            // with a newly created option set.
            return AppServiceContext.SetStatusService.SetBillStatus(this._context, this.billMetaData.BusinessInfo, kvp, null, "HandClose", OperateOption.Create());
        }

        /// <summary>
        /// 重算物料用量
        /// </summary>
        /// <param name="billData"></param>
        /// <param name="entryRow"></param>
        public void ResetPlBomEntryQty(DynamicObject billData, DynamicObject entryRow)
        {

            // 默认的重算允许用量按行存储
            Dictionary<string, List<DynamicObject>> doGroupData = new Dictionary<string, List<DynamicObject>>();

            // The one row is wrapped in a list so that the list-based GetUnitRate can fill
            // doGroupData by group key.
            List<DynamicObject> doData = new List<DynamicObject> { entryRow };
            Dictionary<string, UnitConvert> dicUnitConvert = GetUnitRate(doData, ref doGroupData);

            foreach (var key in doGroupData)
            {
                // 获取到每组的换算系数
                UnitConvert tmpConvert = dicUnitConvert[key.Key];
                foreach (var item in key.Value)
                {
                    // Each grouped row is recomputed by ResetPlBomQty with the owning bill and its
                    // group's converter. A group key without a converter throws at the lookup
                    // above.
                    ResetPlBomQty(billData, item, tmpConvert);

                }
            }
        }

    }
}
