/*
 * Adjusts production material-list (PRD_PPBOM) bills as part of a cascade adjustment: it first
 * filters the incoming adjustment rows, then edits the matching bill entries or adds new ones, and
 * finally writes the new entry Id and Seq back onto the adjustment rows. For edited rows,
 * EditBillData copies usage ratios, recalculates quantities through IPPBOMCalQtyService and then
 * fills the base-unit quantities through ConvertUnitQty, which gets its rates from GetUnitRate and
 * GetUnitKey. Rows of type "A" are added through a bill edit view by AddBillEntryRow, which copies
 * fields with MapPPBomEntryField. The dicAddRowMapp field links EditBillData to RecordRelation, so
 * RecordRelation only has pairs to write after EditBillData has added rows on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;

using IxbeNo.MFG.Contracts.PRD;
using System.Collections;
using IxbeNo.Core.BD;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Bill;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
    /// <summary>
    /// 级联调整PPBOM备料
    /// </summary>
    public class PPBOMEditAction : AbstractCascadeToEdit
    {
        /// <summary>
        /// 本次操作中调整后列表 源行 与 录入行映射
        /// </summary>
        Dictionary<DynamicObject, DynamicObject> dicAddRowMapp = new Dictionary<DynamicObject, DynamicObject>();

        /// <summary>
        /// Binds the base cascade logic to the "PRD_PPBOM" form id, which BillFormId later uses to
        /// load metadata.
        /// </summary>
        public PPBOMEditAction(Context ctx)
            : base(ctx, "PRD_PPBOM")
        {
        }

        /// <summary>
        /// Returns the rows to adjust: the base filter's result, minus the rows whose bill is in
        /// status "C" while its type parameter IsUsePPBOMCH is "True".
        /// </summary>
        public override List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
        {
            List<DynamicObject> lstValidRow = new List<DynamicObject>();

            // The base filter runs first, so the type and status checks below only see rows the
            // base class already accepted.
            adjEntryData = base.GetBillAdjustRow(adjEntryData);

            if (adjEntryData.IsEmpty())
            {
                // An empty input returns a new empty list rather than null.
                return lstValidRow;
            }

            // One bill Id per referenced bill; Distinct keeps duplicates from reaching the Load
            // call.
            List<long> lstBillId = adjEntryData.Select(p => p.GetDynamicValue<long>("ARelationInterId", 0)).Distinct().ToList();

            BusinessInfo billInfo = this.GetFormMetadataByFormId(BillFormId).BusinessInfo;
            // Only the FMOType and FDocumentStatus fields are loaded, which is all the check below
            // reads.
            BusinessInfo moBillInfo = billInfo.GetSubBusinessInfo(new List<string> { "FMOType", "FDocumentStatus" });

            DynamicObject[] arrMoBillData = IxbeNo.MFG.App.AppServiceContext.ViewService.Load(_context, lstBillId.Select(p => (object)p).ToArray(), moBillInfo.GetDynamicObjectType());
            // Keyed by Id so each adjustment row can find its bill; a row whose bill did not load
            // makes the lookup below throw.
            Dictionary<long, DynamicObject> dicMoBillData = arrMoBillData.ToDictionary(p => Convert.ToInt64(p["Id"]));

            //在无须调整的特定状态下 进行调整  直接返回
            foreach (DynamicObject item in adjEntryData)
            {
                long relationInterId = item.GetDynamicValue("ARelationInterId", 0l);
                DynamicObject moBillData = dicMoBillData[relationInterId];
                string strMoType = moBillData.GetDynamicValue<string>("MOType_Id");
                // The bill type parameters come from the MoBillTypeParaSetting object for this
                // row's MOType_Id.
                DynamicObject moBillTypePara = AppServiceContext.BusinessDataService.LoadBillTypePara(this._context,
                          "MoBillTypeParaSetting", strMoType, true);
                // A row is kept when either condition fails. For example, IsUsePPBOMCH "True" with
                // DocumentStatus "B" keeps the row, while "True" with "C" drops it. The comparison
                // is on the string "True", so the boolean is matched through its text.
                if ((!moBillTypePara["IsUsePPBOMCH"].ToString().Equals("True") 
                        || !moBillData.GetDynamicValue<string>("DocumentStatus").EqualsIgnoreCase("C")))
                {
                    lstValidRow.Add(item);
                }
            }
            return lstValidRow;
        }

        /// <summary>
        /// 修改单据数据
        /// </summary>
        /// <param name="lstAjdRows">调整行集合</param>
        /// <param name="lstBillData">单据体所有数据集合</param>
        /// <returns>跟随单据修改返回数据的Pair集合：key为单据编号，Value为#分隔的单据的内码Id</returns>
        public override List<KeyValuePair<Object, Object>> EditBillData(
            List<DynamicObject> lstAjdRows, List<DynamicObject> lstBillData)
        {
            // No pairs are added anywhere in this method, so every path returns an empty list.
            List<KeyValuePair<Object, Object>> lstKeyValuePairs = new List<KeyValuePair<object, object>>();

            // Returns early when either list is empty, since there is then nothing to edit.
            if (lstBillData.IsEmpty() || lstAjdRows.IsEmpty())
            {
                return lstKeyValuePairs;
            }

            // The quantity service recalculates each edited entry from its whole bill and the
            // entry's index in PPBomEntry.
            IPPBOMCalQtyService cal = AppServiceContext.GetService<IPPBOMCalQtyService>();

            // 单据内码---ppbom单据
            Dictionary<long, DynamicObject> dicBillData = lstBillData.ToDictionary(p => p.GetDynamicValue<long>("Id", 0));

            //修改ppbom行数据
            List<DynamicObject> lstChangeRow = new List<DynamicObject>();
            // Rows of type "A" are collected here and handled only after every edited row is done.
            List<DynamicObject> lstAddRow = new List<DynamicObject>();

            foreach (DynamicObject row in lstAjdRows)
            {
                string adjType = row.GetDynamicValue<string>("AdjType");

                if (adjType.EqualsIgnoreCase("A"))
                {
                    lstAddRow.Add(row);
                    continue;
                }

                long ARelationInterId = row.GetDynamicValue<long>("ARelationInterId", 0);
                // The bill and its entry must both be in lstBillData; a missing Id makes the
                // dictionary lookup throw.
                var entryRow = dicBillData[ARelationInterId];
                DynamicObjectCollection moBomEntryRows = entryRow["PPBomEntry"] as DynamicObjectCollection;
                Dictionary<long, DynamicObject> dicPPBomEntryData = moBomEntryRows.ToDictionary(p => p.GetDynamicValue<long>("Id", 0));

                long ARelationEntryId = row.GetDynamicValue<long>("ARelationEntryId", 0);
                var relationrow = dicPPBomEntryData[ARelationEntryId];

                //修改行备注
                relationrow.SetDynamicObjectItemValue("MEMO", relationrow.GetDynamicValue<LocaleValue>("MEMO")[(int)(this._context.UserLocale).LCID] + ResManager.LoadKDString("级联调整", "015094000026827", SubSystemType.MFG));

                lstChangeRow.Add(relationrow);

                // The key uses the inherited keyFormat with the form id, bill Id and entry Id,
                // matching how AdjustPPBomDataRowDic is keyed for this bill and entry.
                string adjustKey = string.Format(keyFormat, "PRD_PPBOM", ARelationInterId, ARelationEntryId.ToString());
                DynamicObject adjustRow = null;
                // A prepared row in AdjustPPBomDataRowDic also supplies scrap rate and fixed scrap
                // quantities; without one, only the four numerator and denominator fields are
                // taken from the adjustment row itself.
                if (AdjustPPBomDataRowDic.TryGetValue(adjustKey, out adjustRow))
                {
                    relationrow["BaseNumerator"] = adjustRow.GetDynamicValue<decimal>("BaseNumerator", 0);
                    relationrow["Numerator"] = adjustRow.GetDynamicValue<decimal>("Numerator", 0);
                    relationrow["BaseDenominator"] = adjustRow.GetDynamicValue<decimal>("BaseDenominator", 0);
                    relationrow["Denominator"] = adjustRow.GetDynamicValue<decimal>("Denominator", 0);
                    relationrow["ScrapRate"] = adjustRow.GetDynamicValue<decimal>("ScrapRate", 0);
                    relationrow["FixScrapQty"] = adjustRow.GetDynamicValue<decimal>("FixScrapQty", 0);
                    relationrow["BaseFixScrapQTY"] = adjustRow.GetDynamicValue<decimal>("BaseFixScrapQTY", 0);
                }
                else
                {
                    relationrow["BaseNumerator"] = row.GetDynamicValue<decimal>("BaseNumerator", 0);
                    relationrow["Numerator"] = row.GetDynamicValue<decimal>("Numerator", 0);
                    relationrow["BaseDenominator"] = row.GetDynamicValue<decimal>("BaseDenominator", 0);
                    relationrow["Denominator"] = row.GetDynamicValue<decimal>("Denominator", 0);
                }
                // Recalculation runs after the ratio fields are written, and the entry is already
                // a row of entryRow, so each Cal call works on the new ratios.
                relationrow["StdQty"] = cal.CalStdQty(_context, entryRow, moBomEntryRows.IndexOf(relationrow));
                int materialType = relationrow.GetDynamicValue<int>("MaterialType");
                // Picked quantity is recalculated only for MaterialType 2; other entries keep
                // their current PickedQty.
                if (materialType == 2)
                {
                    relationrow["PickedQty"] = cal.CalPickedQty(_context, entryRow, moBomEntryRows.IndexOf(relationrow));
                }
                // NeedQty, MustQty, ConsumeQty and WipQty are recalculated the same way, each
                // written to the entry as soon as it is computed.
                relationrow["NeedQty"] = cal.CalNeedQty(_context, entryRow, moBomEntryRows.IndexOf(relationrow));
                relationrow["MustQty"] = cal.CalMustQty(_context, entryRow, moBomEntryRows.IndexOf(relationrow));
                relationrow["ConsumeQty"] = cal.CalConsumeQty(_context, entryRow, moBomEntryRows.IndexOf(relationrow));
                relationrow["WipQty"] = cal.CalWipQty(_context, entryRow, moBomEntryRows.IndexOf(relationrow));
            }

            // 进行换算
            if (!lstChangeRow.IsEmpty())
            {
                // Base-unit quantities are filled only after all edited rows are recalculated, so
                // one rate lookup covers the whole batch.
                ConvertUnitQty(lstChangeRow);
            }

            if (!lstAddRow.IsEmpty())
            {
                // New entries are added after the edits. Their quantities come from the prepared
                // rows and are not passed through ConvertUnitQty.
                AddBillEntryRow(lstAddRow, dicBillData);
            }
            return lstKeyValuePairs;
        }

        /// <summary>
        /// Runs only when the operation has no validation errors and rows were added. Each
        /// adjustment row then receives the Id and Seq held on the entry it created.
        /// </summary>
        public override void RecordRelation(List<DynamicObject> lstAjdRows, IOperationResult operationResult)
        {
            if (operationResult.ValidationErrors.IsEmpty() && !dicAddRowMapp.IsEmpty())
            {
                foreach (var item in dicAddRowMapp)
                {
                    // The pairing is the one AddBillEntryRow stored in dicAddRowMapp, so
                    // EditBillData must have run on this instance first.
                    item.Key["ARelationEntryId"] = item.Value["Id"];
                    item.Key["ARelationEntrySeq"] = item.Value["Seq"];
                }
            }
        }

        /// <summary>
        /// 单据体新增行
        /// </summary>
        /// <param name="lstAddRows">新增行</param>
        /// <param name="dicBillData">其他信息</param>
        private void AddBillEntryRow(List<DynamicObject> lstAddRows, Dictionary<long, DynamicObject> dicBillData)
        {
            // Does nothing for an empty list; adjustment rows with no prepared row in
            // AddPPBomDataRowDic are skipped without adding an entry.
            if (lstAddRows.IsEmpty())
            {
                return;
            }
            foreach (var row in lstAddRows)
            {
                long ARelationInterId = row.GetDynamicValue<long>("ARelationInterId", 0);
                // The key is built from the related form id, bill Id and CascadeRowID, so it must
                // follow the same keyFormat layout as AddPPBomDataRowDic's keys.
                string ppbomKey = string.Format(keyFormat, row.GetDynamicValue<string>("ARelationFormId_Id"), ARelationInterId, row.GetDynamicValue<string>("CascadeRowID"));

                DynamicObject newppbomEntryRow = null;
                if (AddPPBomDataRowDic.TryGetValue(ppbomKey, out newppbomEntryRow))
                {
                    // The bill must be present in dicBillData, or the lookup throws.
                    DynamicObject entryRow = dicBillData[ARelationInterId];

                    var editView = GetBillEditView(ARelationInterId, entryRow);
                    // The new entry is created through the bill's edit view model on "FEntity".
                    // The code then takes the last row of entryRow's PPBomEntry as that new row.
                    editView.Model.CreateNewEntryRow("FEntity");

                    DynamicObjectCollection moBomEntryRows = entryRow["PPBomEntry"] as DynamicObjectCollection;
                    DynamicObject lastRow = moBomEntryRows[moBomEntryRows.Count - 1];

                    // Note the argument order: the new entry is the target and the prepared row is
                    // the source.
                    MapPPBomEntryField(lastRow, newppbomEntryRow);

                    //记录新增单据体行与调整行关系
                    dicAddRowMapp[row] = lastRow;
                }
            }

            // After all rows are added, every view in dicPPBomeditView has DataChanged cleared and
            // is then closed.
            foreach (var editView in dicPPBomeditView.Values)
            {
                (editView as IBillView).Model.DataChanged = false;
                (editView as IBillView).Close();
            }
        }

        /// <summary>
        /// 映射PPBom单据体行
        /// </summary>
        /// <param name="ppbomAjustRow"></param>
        /// <returns></returns>
        private void MapPPBomEntryField(DynamicObject newPPBomEntryRow, DynamicObject ppbomAjustRow)
        {
            //基础信息
            newPPBomEntryRow["RowId"] = Guid.NewGuid().ToString();
            // The new entry gets a fresh RowId and an empty ParentRowId. RowExpandType is set to
            // the fixed value 16 rather than copied.
            newPPBomEntryRow["RowExpandType"] = 16;
            newPPBomEntryRow["ParentRowId"] = string.Empty;
            newPPBomEntryRow["MaterialID_Id"] = ppbomAjustRow["MaterialID_Id"];
            newPPBomEntryRow["MaterialType"] = ppbomAjustRow["MaterialType"];

            //用量 
            newPPBomEntryRow["UseRate"] = ppbomAjustRow["UseRate"];
            // Ratio, quantity, unit and scrap fields are copied in both the entry unit and the
            // base unit, so no unit conversion is needed for added rows.
            newPPBomEntryRow["Numerator"] = ppbomAjustRow["Numerator"];
            newPPBomEntryRow["BaseNumerator"] = ppbomAjustRow["BaseNumerator"];
            newPPBomEntryRow["Denominator"] = ppbomAjustRow["Denominator"];
            newPPBomEntryRow["BaseDenominator"] = ppbomAjustRow["BaseDenominator"];

            // 数量
            newPPBomEntryRow["StdQty"] = ppbomAjustRow["StdQty"];
            newPPBomEntryRow["BaseStdQty"] = ppbomAjustRow["BaseStdQty"];

            newPPBomEntryRow["MustQty"] = ppbomAjustRow["MustQty"];
            newPPBomEntryRow["BaseMustQty"] = ppbomAjustRow["BaseMustQty"];

            newPPBomEntryRow["UnitID_Id"] = ppbomAjustRow["UnitID_Id"];
            newPPBomEntryRow["BaseUnitID_Id"] = ppbomAjustRow["BaseUnitID_Id"];

            newPPBomEntryRow["FixScrapQty"] = ppbomAjustRow["FixScrapQty"];
            newPPBomEntryRow["BaseFixScrapQTY"] = ppbomAjustRow["BaseFixScrapQTY"];
            newPPBomEntryRow["ScrapRate"] = ppbomAjustRow["ScrapRate"];

            // 供应组织
            newPPBomEntryRow["ChildSupplyOrgId_Id"] = ppbomAjustRow["ChildSupplyOrgId_Id"];

            //信息属性
            newPPBomEntryRow["BOMID_Id"] = ppbomAjustRow["BOMID_Id"];
            // Plan-tracking number, auxiliary property, lot, owner and stock fields are copied
            // as-is from the prepared row.
            newPPBomEntryRow["MTONO"] = ppbomAjustRow["MTONO"];
            newPPBomEntryRow["AuxPropID_Id"] = ppbomAjustRow["AuxPropID_Id"];
            newPPBomEntryRow["DosageType"] = ppbomAjustRow["DosageType"];

            //产品信息
            newPPBomEntryRow["OwnerTypeId"] = ppbomAjustRow["OwnerTypeId"];
            newPPBomEntryRow["OwnerID_Id"] = ppbomAjustRow["OwnerID_Id"];
            newPPBomEntryRow["Lot_Id"] = ppbomAjustRow["Lot_Id"];

            // 备料信息
            newPPBomEntryRow["SupplyOrg_Id"] = ppbomAjustRow["SupplyOrg_Id"];
            newPPBomEntryRow["StockID_Id"] = ppbomAjustRow["StockID_Id"];
            newPPBomEntryRow["StockLocID_Id"] = ppbomAjustRow["StockLocID_Id"];
            newPPBomEntryRow["SrcTransOrgId_Id"] = ppbomAjustRow["SrcTransOrgId_Id"];
            newPPBomEntryRow["SrcTransStockId_Id"] = ppbomAjustRow["SrcTransStockId_Id"];
            newPPBomEntryRow["SrcTransStockLocId_Id"] = ppbomAjustRow["SrcTransStockLocId_Id"];

            //领料控制
            newPPBomEntryRow["IssueType"] = ppbomAjustRow["IssueType"];
            // Issue, backflush and over-control settings are copied unchanged. IsGetScrapd is also
            // read below to choose the need quantity.
            newPPBomEntryRow["BackFlushType"] = ppbomAjustRow["BackFlushType"];
            newPPBomEntryRow["OverControlMode"] = ppbomAjustRow["OverControlMode"];
            newPPBomEntryRow["IsGetScrapd"] = ppbomAjustRow["IsGetScrapd"];
            newPPBomEntryRow["IsKeyComponent"] = ppbomAjustRow["IsKeyComponent"];

            //运算选项
            newPPBomEntryRow["NeedDate"] = ppbomAjustRow["NeedDate"];
            newPPBomEntryRow["IsMrpRun"] = ppbomAjustRow["IsMrpRun"];
            newPPBomEntryRow["ReserveType"] = ppbomAjustRow["ReserveType"];

            // 提前期
            newPPBomEntryRow["TimeUnit"] = ppbomAjustRow["TimeUnit"];
            newPPBomEntryRow["OffsetTime"] = ppbomAjustRow["OffsetTime"];

            // 设置默认需求数量，已领数量
            if (newPPBomEntryRow.GetDynamicValue<bool>("IsGetScrapd", false))
            {
                // The need quantity depends on the IsGetScrapd value just copied. For example,
                // with StdQty 100 and MustQty 105, IsGetScrapd true gives NeedQty 105, and false
                // gives 100.
                newPPBomEntryRow["NeedQty"] = ppbomAjustRow["MustQty"];
                newPPBomEntryRow["BaseNeedQty"] = ppbomAjustRow["BaseMustQty"];
            }
            else
            {
                newPPBomEntryRow["NeedQty"] = ppbomAjustRow["StdQty"];
                newPPBomEntryRow["BaseNeedQty"] = ppbomAjustRow["BaseStdQty"];
            }

            //设置未领料数量，基础未领料数量
            newPPBomEntryRow["NoPickedQty"] = newPPBomEntryRow["NeedQty"];
            newPPBomEntryRow["BaseNoPickedQty"] = newPPBomEntryRow["BaseNeedQty"];
        }

        /// <summary>
        /// 将单据体的数量基础数量转换为主数量，将主数量转换为单据体
        /// </summary>
        /// <param name="lstChangeRow"></param>
        public void ConvertUnitQty(List<DynamicObject> lstChangeRow)
        {
            // An empty list returns before any rate lookup.
            if (lstChangeRow.IsEmpty())
            {
                return;
            }

            // All rates are fetched in one call before the loop; each row then reads its rate by
            // key.
            Dictionary<string, UnitConvert> dicUnit = GetUnitRate(lstChangeRow);
            // This format must stay identical to the one in GetUnitKey, or the dictionary lookup
            // below will not find the rate. For example, material 1001, unit 10 and base unit 20
            // give "1001_10_20".
            string key = "{0}_{1}_{2}";
            foreach (var row in lstChangeRow)
            {
                DynamicObject material = row.GetDynamicValue<DynamicObject>("MaterialID", null);
                // The material part of the key is read from the material object's msterID field,
                // not from MaterialID_Id.
                long materialId = material.GetDynamicValue<long>("msterID", 0);
                string unitKey = string.Format(key, materialId, row.GetDynamicValue<long>("UnitID_Id", 0), row.GetDynamicValue<long>("BaseUnitID_Id", 0));
                // Throws if the rate service returned no entry for this key.
                var unitRow = dicUnit[unitKey];
                row["BaseStdQty"] = unitRow.ConvertQty(row.GetDynamicValue<decimal>("StdQty", 0), "");
                int materialType = row.GetDynamicValue<int>("MaterialType");
                if (materialType == 2)
                {
                    // BasePickedQty is converted only for MaterialType 2, the same condition under
                    // which EditBillData recalculates PickedQty.
                    row["BasePickedQty"] = unitRow.ConvertQty(row.GetDynamicValue<decimal>("PickedQty", 0), "");
                }
                // Each base quantity is converted from the entry-unit quantity that EditBillData
                // has just recalculated.
                row["BaseNeedQty"] = unitRow.ConvertQty(row.GetDynamicValue<decimal>("NeedQty", 0), "");
                row["BaseMustQty"] = unitRow.ConvertQty(row.GetDynamicValue<decimal>("MustQty", 0), "");
                row["BaseConsumeQty"] = unitRow.ConvertQty(row.GetDynamicValue<decimal>("ConsumeQty", 0), "");
                row["BaseWipQty"] = unitRow.ConvertQty(row.GetDynamicValue<decimal>("WipQty", 0), "");
            }
        }


        /// <summary>
        /// 获取单位换算率
        /// </summary>
        /// <param name="lstChangeEntryData"></param>
        /// <returns></returns>
        public Dictionary<string, UnitConvert> GetUnitRate(IEnumerable<DynamicObject> lstChangeEntryData)
        {
            // With no input rows, an empty dictionary is returned without calling the rate
            // service.
            Dictionary<string, UnitConvert> dicUnitConvert = new Dictionary<string, UnitConvert>();

            if (lstChangeEntryData.IsEmpty())
            {
                return dicUnitConvert;
            }

            // Keys are deduplicated here, so rows that share a material and unit pair cause only
            // one rate request.
            List<string> AvailableUnitConvertKey = new List<string>();
            List<string> lstUnitKey = new List<string>();
            foreach (DynamicObject changeEntryRow in lstChangeEntryData)
            {
                lstUnitKey = GetUnitKey(changeEntryRow);

                foreach (var key in lstUnitKey)
                {
                    if (!AvailableUnitConvertKey.Contains(key))
                    {
                        AvailableUnitConvertKey.Add(key);
                    }
                }
            }
            // The returned dictionary is keyed by the same strings, which is what ConvertUnitQty
            // relies on.
            dicUnitConvert = IxbeNo.MFG.App.AppServiceContext.CommonService.
                GetUnitConvertRates(_context, AvailableUnitConvertKey);
                
            return dicUnitConvert;
        }

        /// <summary>
        /// 获取单位换算Key
        /// </summary>
        /// <param name="changeEntryRow"></param>
        /// <returns></returns>
        private List<string> GetUnitKey(DynamicObject changeEntryRow)
        {
            // Builds material-master, unit and base-unit keys in the "{0}_{1}_{2}" layout that
            // ConvertUnitQty also uses.
            string key = "{0}_{1}_{2}";
            List<string> lstUnitKey = new List<string>();

            DynamicObject material = changeEntryRow.GetDynamicValue<DynamicObject>("MaterialID", null);
            // A missing MaterialID object makes the material part of the key fall back to 0, given
            // the null default passed on the line above.
            long materialId = material.GetDynamicValue<long>("msterID", 0);
            string unitKey = string.Format(key, materialId, changeEntryRow.GetDynamicValue<long>("UnitID_Id", 0), changeEntryRow.GetDynamicValue<long>("BaseUnitID_Id", 0));
            lstUnitKey.Add(unitKey);
            // The list always holds exactly one key per row.
            return lstUnitKey;
        }
    }
}
