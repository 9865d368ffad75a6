/*
 * Cascades adjustment rows onto subcontract PPBOM change bills. GetBillAdjustRow keeps only rows
 * whose related request is in status "C" and whose request-type parameter "IsUsePPBOMCH" is true.
 * It returns the non-"A" rows and holds the "A" rows in lstAddAdjRow. EditChangeBillData rewrites
 * matching change rows and recomputes their quantities through ISUBPPBOMCalQtyService. It then
 * appends one extra change bill built from the held rows; ProcessNoPushDataBeforeReturn instead
 * saves and audits that bill itself. After saving, RecordRelation and WriteBackAddPPbomEntryInfo
 * write the change bill number, ids and PPBOM entry ids back onto the adjustment rows, using
 * dicAddRowMapp filled while the extra bill was built.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxbeNo.MFG.Contracts.SUB;

namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
    /// <summary>
    /// 委外PPBOM变更单 级联逻辑
    /// </summary>
    public class SubPPBOMAdjustAction : AbstractCascadeToChange
    {

        /// <summary>
        /// Rows of adjustment type "A" that passed the checks in GetBillAdjustRow. They are kept
        /// apart from the returned rows, turned into new entries by CreateAddNewChangeBill, and
        /// merged back in by RecordRelation.
        /// </summary>
        List<DynamicObject> lstAddAdjRow = new List<DynamicObject>();
        /// <summary>
        /// 关系映射
        /// key-调整单分录物料清单/分录
        /// value-变更单PPBOM分录
        /// </summary>
        Dictionary<DynamicObject, DynamicObject> dicAddRowMapp = new Dictionary<DynamicObject, DynamicObject>();

        /// <summary>
        /// The base class receives "SUB_PPBOM" as the form id alongside the change bill form id.
        /// </summary>
        public SubPPBOMAdjustAction(Context ctx, String changeBillFormId)
            : base(ctx, "SUB_PPBOM", changeBillFormId)
        {
        }

        /// <summary>
        /// Bill type id set on every change bill created by CreateAddNewChangeBill through the
        /// FBillType field.
        /// </summary>
        protected override string TargetDefaultBillType
        {
            get { return "dd1b0498f52e43fc8da0969086184629"; }
        }

        /// <summary>
        /// 获取单据级别的调整行
        /// </summary>
        /// <param name="adjEntryData"></param>
        /// <returns></returns>
        public override List<DynamicObject> GetBillAdjustRow(
          IEnumerable<DynamicObject> adjEntryData)
        {
            // An empty result means nothing is cascaded as an edit, although "A" rows may still
            // have been collected.
            var returnList = new List<DynamicObject>();
            // The base filter runs first; if it leaves nothing, the method returns before loading
            // any request and lstAddAdjRow is left unchanged.
            adjEntryData = base.GetBillAdjustRow(adjEntryData);
            if (ListUtils.IsEmpty(adjEntryData))
            {
                return returnList;
            }

            // Duplicate request ids are removed so that all related requests are fetched in one
            // load call.
            List<long> lstReqIds = adjEntryData.Select(p => p.GetDynamicValue<long>("ARelationInterId", 0))
                .Distinct().ToList();

            // The load uses a reduced business info built around FSubReqType rather than the full
            // form.
            BusinessInfo businessInfo = GetFormMetadataByFormId(BillFormId)
                .BusinessInfo
                .GetSubBusinessInfo(new List<string> { "FSubReqType" }); ;

            DynamicObject[] reqs = AppServiceContext.ViewService
                .Load(_context, lstReqIds.Select(p => (object)p).ToArray(), businessInfo.GetDynamicObjectType());
            // Requests are indexed by Id; the lookup in the loop requires every row's
            // ARelationInterId to be among the loaded ones, otherwise the indexer throws.
            Dictionary<long, DynamicObject> dicReqs = reqs.ToDictionary(p => Convert.ToInt64(p["Id"]));

            foreach (var ajdRow in adjEntryData)
            {
                var reqid = ajdRow.GetDynamicValue<long>("ARelationInterId", 0);
                var req = dicReqs[reqid];
                var subReqType = req.GetDynamicValue<string>("SubReqType_Id");
                // The request-order parameter of the request's own type is loaded separately for
                // each adjustment row.
                DynamicObject reqOrderSetting = AppServiceContext.BusinessDataService.LoadBillTypePara(_context, "SubReqOrderParamSetting", subReqType, true);
                // Both conditions must hold: the type parameter's IsUsePPBOMCH, compared as the
                // string "True", and a request DocumentStatus of "C" regardless of case. Rows
                // failing either condition are dropped from both lists.
                if (((object)reqOrderSetting["IsUsePPBOMCH"]).ToString().Equals("True")
                    && StringUtils.EqualsIgnoreCase(req.GetDynamicValue<string>("DocumentStatus"), "C"))
                {
                    var adjType = ajdRow.GetDynamicValue<string>("AdjType");
                    if (StringUtils.EqualsIgnoreCase(adjType, "A"))
                    {
                        // "A" rows are not returned for editing existing change rows; they are
                        // held for a separate new change bill.
                        lstAddAdjRow.Add(ajdRow);
                    }
                    else
                    {
                        returnList.Add(ajdRow);
                    }
                }
            }

            return returnList;
        }

        /// <summary>
        /// 获取主体分录KEY
        /// </summary>
        /// <returns></returns>
        public override string GetPushPrimaryEntityKey()
        {
            // The same "FEntity" key is used when new entry rows are created in
            // AddNewEntryToChangeBill.
            return "FEntity";
        }

        /// <summary>
        /// 根据调整定义编辑单据数据
        /// </summary>
        /// <param name="lstAjdRows"></param>
        /// <param name="lstChangeBillData"></param>
        public override void EditChangeBillData(List<DynamicObject> lstAjdRows, IEnumerable<DynamicObject> lstChangeBillData)
        {
            // With no change bills, the held "A" rows are not turned into a new bill here either.
            if (ListUtils.IsEmpty(lstChangeBillData))
            {
                return;
            }

            ISUBPPBOMCalQtyService formulaService = AppServiceContext.GetService<ISUBPPBOMCalQtyService>();
            // Keyed "ARelationInterId_ARelationEntryId", e.g. "1001_5", so it matches change rows
            // keyed by SUBPPBOMId and SUBPPBOMEntryId. Two adjustment rows with the same pair make
            // ToDictionary throw.
            Dictionary<string, DynamicObject> dicAjustRow = lstAjdRows.ToDictionary(p =>
                p.GetDynamicValue<string>("ARelationInterId") + "_" + p.GetDynamicValue<string>("ARelationEntryId"));

            List<DynamicObject> lstChangeRow = new List<DynamicObject>();
            foreach (DynamicObject changeBill in lstChangeBillData)
            {
                var changeDatas = changeBill["PPBomEntry"] as DynamicObjectCollection;
                foreach (DynamicObject changeRow in changeDatas)
                {
                    var changeType = changeRow.GetDynamicValue<string>("ChangeType");
                    // Change rows of type "2" or "1" are left untouched even when an adjustment
                    // row matches them.
                    if (StringUtils.EqualsIgnoreCase(changeType, "2")
                        || StringUtils.EqualsIgnoreCase(changeType, "1"))
                    {
                        continue;
                    }
                    String key = String.Format("{0}_{1}", changeRow.GetDynamicValue<string>("SUBPPBOMId"),changeRow.GetDynamicValue<string>("SUBPPBOMEntryId"));
                    DynamicObject adjRow = null;
                    if (dicAjustRow.TryGetValue(key, out adjRow))
                    {
                        // Collected so that base-unit quantities can be converted in one batch
                        // after all recalculations.
                        lstChangeRow.Add(changeRow);
                        //替换单据转换调整单的值
                        changeRow["BaseNumerator"] = adjRow.GetDynamicValue<decimal>("BaseNumerator", 0);
                        changeRow["Numerator"] = adjRow.GetDynamicValue<decimal>("Numerator", 0);
                        changeRow["BaseDenominator"] = adjRow.GetDynamicValue<decimal>("Basedenominator", 0);
                        changeRow["Denominator"] = adjRow.GetDynamicValue<decimal>("Denominator", 0);

                        // Each calculation passes the row's current position in PPBomEntry, found
                        // again with IndexOf.
                        changeRow["StdQty"] = formulaService.CalStdQty(_context, changeBill, changeDatas.IndexOf(changeRow));

                        int targetMatType = changeRow.GetDynamicValue<int>("MaterialType");
                        // PickedQty is recalculated only when MaterialType is 2; for other rows it
                        // keeps its value.
                        if (targetMatType == 2)
                        {
                            changeRow["PickedQty"] = formulaService.CalPickedQty(_context, changeBill, changeDatas.IndexOf(changeRow));
                        }
                        changeRow["NeedQty"] = formulaService.CalNeedQty(_context, changeBill, changeDatas.IndexOf(changeRow));
                        changeRow["MustQty"] = formulaService.CalMustQty(_context, changeBill, changeDatas.IndexOf(changeRow));
                        changeRow["ConsumeQty"] = formulaService.CalConsumeQty(_context, changeBill, changeDatas.IndexOf(changeRow));
                        changeRow["WipQty"] = formulaService.CalWipQty(_context, changeBill, changeDatas.IndexOf(changeRow));
                    }
                }
            }

            // The recalculation above sets only unit quantities; ConvertUnitQty fills the matching
            // Base* fields from them.
            if (!ListUtils.IsEmpty(lstChangeRow))
            {
                //set BaseXXX
                ConvertUnitQty(lstChangeRow);
            }

            if (!ListUtils.IsEmpty(lstAddAdjRow))
            {
                // The new bill is added to the caller's collection through a cast to List, so the
                // caller must pass a List.
                var newChangeBill = CreateAddNewChangeBill();
                (lstChangeBillData as List<DynamicObject>).Add(newChangeBill);
            }
        }

        /// <summary>
        /// 手动调变更单的时候处理新增的分录
        /// </summary>
        /// <param name="operationResult"></param>
        public override void ProcessNoPushDataBeforeReturn(IOperationResult operationResult)
        {
            // Used when no pushed data exists. The base handling runs first; the new bill is then
            // saved and audited on its own.
            base.ProcessNoPushDataBeforeReturn(operationResult);
            if (ListUtils.IsEmpty(lstAddAdjRow))
            {
                return;
            }
            var newChangeBill = CreateAddNewChangeBill();
            SaveAndAutditChangeBill(new List<DynamicObject>() { newChangeBill }, operationResult);
            // lstAddAdjRow itself is passed, which RecordRelation detects so that these rows are
            // not added to themselves a second time.
            RecordRelation(lstAddAdjRow, operationResult);
        }

        /// <summary>
        /// 基于新增的调整行生成新的变更单
        /// </summary>
        /// <returns></returns>
        private DynamicObject CreateAddNewChangeBill()
        {
            // Each call builds a fresh view and bill. Because dicAddRowMapp is keyed by adjustment
            // row, a later call overwrites the mapping with the newer bill's entries.
            FormMetadata formMetadata = AppServiceContext.MetadataService.Load(_context, ChangeBillFormdId, true) as FormMetadata;
            IDynamicFormView editChangeView = MFGBaseDataHelperUtil.CreateBillAddNewView(_context, formMetadata);
            editChangeView.Model.CreateNewData();
            // The bill type is set through the model; FFormId is written straight into the data
            // object.
            editChangeView.Model.SetValue("FBillType", TargetDefaultBillType);
            editChangeView.Model.DataObject["FFormId"] = ChangeBillFormdId;
            AddNewEntryToChangeBill(editChangeView, lstAddAdjRow);
            return editChangeView.Model.DataObject;
        }

        /// <summary>
        /// 新物料清单转变更单分录
        /// </summary>
        /// <param name="editView"></param>
        /// <param name="addAdjRows">新增调整行</param>
        private void AddNewEntryToChangeBill(IDynamicFormView editView, List<DynamicObject> addAdjRows)
        {
            // Live entry collection of the new bill; rows created through the model show up at its
            // end.
            var changeEntryDatas = editView.Model.DataObject["PPBomEntry"] as DynamicObjectCollection;
            //取调整行关联的变更分录
            foreach (DynamicObject addAdjRow in addAdjRows)
            {
                var relationid = addAdjRow.GetDynamicValue<long>("ARelationInterId", 0);
                // Uses the base class's keyFormat with the form id, the related id and
                // CascadeRowID to look up the matching row in AddPPBomDataRowDic.
                var key = String.Format(keyFormat, addAdjRow.GetDynamicValue<string>("ARelationFormId_Id"), relationid, addAdjRow.GetDynamicValue<string>("CascadeRowID"));
                DynamicObject ppbomrow = null;
                // Adjustment rows without a match get no entry and no mapping, so their relation
                // is never written back.
                if (AddPPBomDataRowDic.TryGetValue(key, out ppbomrow))
                {
                    //新增对应PPBOM行
                    editView.Model.CreateNewEntryRow("FEntity");
                    // CreateNewEntryRow appends, so the new row is the last one, at index Count -
                    // 1.
                    var newEntryIndex = changeEntryDatas.Count - 1;
                    var newChangeRow = changeEntryDatas[newEntryIndex];
                    // Material and bill number are set through the model with the row index; the
                    // other fields are copied directly in MapPPBomEntryField.
                    editView.Model.SetValue("FMaterialID2", ppbomrow.GetDynamicValue<long>("MaterialID_Id"), newEntryIndex);
                    editView.Model.SetValue("FSUBPPBOMNo", ppbomrow.GetDynamicValue<string>("PPBomBillno"), newEntryIndex);

                    MapPPBomEntryField(newChangeRow, ppbomrow);
                    // Remembers which change entry came from which adjustment row, so that saved
                    // ids can be written back after the save.
                    dicAddRowMapp[addAdjRow] = newChangeRow;
                }
            }
        }

        /// <summary>
        /// PPBOM分录字段映射
        /// </summary>
        /// <param name="newPPBomEntryRow"></param>
        /// <param name="ppbomAjustRow"></param>
        void MapPPBomEntryField(DynamicObject newPPBomEntryRow, DynamicObject ppbomAjustRow)
        {
            // Each new entry gets a fresh GUID RowId, RowExpandType 16 and an empty ParentRowId.
            newPPBomEntryRow["RowId"] = Guid.NewGuid().ToString();
            newPPBomEntryRow["RowExpandType"] = 16;
            newPPBomEntryRow["ParentRowId"] = String.Empty;
            newPPBomEntryRow["MaterialID_Id"] = ppbomAjustRow["MaterialID_Id"];
            newPPBomEntryRow["MaterialType"] = ppbomAjustRow["MaterialType"];
            newPPBomEntryRow["UseRate"] = ppbomAjustRow["UseRate"];
            newPPBomEntryRow["Numerator"] = ppbomAjustRow["Numerator"];
            newPPBomEntryRow["BaseNumerator"] = ppbomAjustRow["BaseNumerator"];
            newPPBomEntryRow["Denominator"] = ppbomAjustRow["Denominator"];
            newPPBomEntryRow["BaseDenominator"] = ppbomAjustRow["BaseDenominator"];
            newPPBomEntryRow["StdQty"] = ppbomAjustRow["StdQty"];
            newPPBomEntryRow["BaseStdQty"] = ppbomAjustRow["BaseStdQty"];
            newPPBomEntryRow["MustQty"] = ppbomAjustRow["MustQty"];
            newPPBomEntryRow["BaseMustQty"] = ppbomAjustRow["BaseMustQty"];
            newPPBomEntryRow["UnitID_Id"] = ppbomAjustRow["UnitID_Id"];
            newPPBomEntryRow["BaseUnitID_Id"] = ppbomAjustRow["BaseUnitID_Id"];
            newPPBomEntryRow["FixScrapQty"] = ppbomAjustRow["FixScrapQty"];
            newPPBomEntryRow["BaseFixScrapQTY"] = ppbomAjustRow["BaseFixScrapQTY"];
            newPPBomEntryRow["ScrapRate"] = ppbomAjustRow["ScrapRate"];
            newPPBomEntryRow["ChildSupplyOrgId_Id"] = ppbomAjustRow["ChildSupplyOrgId_Id"];
            newPPBomEntryRow["BOMID_Id"] = ppbomAjustRow["BOMID_Id"];

            newPPBomEntryRow["MTONO"] = ppbomAjustRow["MTONO"];
            newPPBomEntryRow["AuxPropID_Id"] = ppbomAjustRow["AuxPropID_Id"];         
            newPPBomEntryRow["DosageType"] = ppbomAjustRow["DosageType"];      
            newPPBomEntryRow["OwnerTypeId"] = ppbomAjustRow["OwnerTypeId"];
            newPPBomEntryRow["OwnerID_Id"] = ppbomAjustRow["OwnerID_Id"];
            newPPBomEntryRow["Lot_Id"] = ppbomAjustRow["Lot_Id"];
            newPPBomEntryRow["SupplyOrg_Id"] = ppbomAjustRow["SupplyOrg_Id"];
            newPPBomEntryRow["StockID_Id"] = ppbomAjustRow["StockID_Id"];
            newPPBomEntryRow["StockLocID_Id"] = ppbomAjustRow["StockLocID_Id"];
            newPPBomEntryRow["SrcTransOrgId_Id"] = ppbomAjustRow["SrcTransOrgId_Id"];
            newPPBomEntryRow["SrcTransStockId_Id"] = ppbomAjustRow["SrcTransStockId_Id"];
            newPPBomEntryRow["SrcTransStockLocId_Id"] = ppbomAjustRow["SrcTransStockLocId_Id"];
            newPPBomEntryRow["IssueType"] = ppbomAjustRow["IssueType"];
            newPPBomEntryRow["BackFlushType"] = ppbomAjustRow["BackFlushType"];
            
            newPPBomEntryRow["OverControlMode"] = ppbomAjustRow["OverControlMode"];
            newPPBomEntryRow["IsGetScrapd"] = ppbomAjustRow["IsGetScrapd"];

            newPPBomEntryRow["IsKeyComponent"] = ppbomAjustRow["IsKeyComponent"];
            newPPBomEntryRow["NeedDate"] = ppbomAjustRow["NeedDate"];
            newPPBomEntryRow["IsMrpRun"] = ppbomAjustRow["IsMrpRun"];
            newPPBomEntryRow["ReserveType"] = ppbomAjustRow["ReserveType"];
            newPPBomEntryRow["TimeUnit"] = ppbomAjustRow["TimeUnit"];
            newPPBomEntryRow["OffsetTime"] = ppbomAjustRow["OffsetTime"];

            // Reads IsGetScrapd from the new row, so it depends on the copy made above.
            if (newPPBomEntryRow.GetDynamicValue<bool>("IsGetScrapd",false))  
            {
                // With IsGetScrapd true, need takes the must quantity; for example StdQty 100 and
                // MustQty 105 give NeedQty 105, otherwise NeedQty would be 100.
                newPPBomEntryRow["NeedQty"] = ppbomAjustRow["MustQty"];
                newPPBomEntryRow["BaseNeedQty"] = ppbomAjustRow["BaseMustQty"];
            }
            else
            { 
                newPPBomEntryRow["NeedQty"] = ppbomAjustRow["StdQty"];
                newPPBomEntryRow["BaseNeedQty"] = ppbomAjustRow["BaseStdQty"];
            }

            // Nothing has been picked on a new entry yet, so the not-picked quantity equals the
            // need quantity in both units.
            newPPBomEntryRow["NoPickedQty"] = newPPBomEntryRow["NeedQty"];
            newPPBomEntryRow["BaseNoPickedQty"] = newPPBomEntryRow["BaseNeedQty"];
        }

        /// <summary>
        /// 记录变更单分录和调整行的关系
        /// </summary>
        /// <param name="lstAjdRows"></param>
        /// <param name="operationResult"></param>
        public override void RecordRelation(List<DynamicObject> lstAjdRows, IOperationResult operationResult)
        {
            // Nothing is recorded if the save reported validation errors or returned no successful
            // bills.
            if (!ListUtils.IsEmpty(operationResult.ValidationErrors)
                || ListUtils.IsEmpty(operationResult.SuccessDataEnity))
            {
                return;
            }

            // Must run before the dictionary below, because it fills ARelationEntryId on the "A"
            // rows, which is part of their key.
            WriteBackAddPPbomEntryInfo();

            //将调整行和新增调整行合并
            List<DynamicObject> lstAllAjdRow = lstAjdRows;
            // lstAllAjdRow is the caller's list itself, so AddRange extends it. The reference
            // check prevents appending lstAddAdjRow to itself when ProcessNoPushDataBeforeReturn
            // passes that same list.
            if (!ListUtils.IsEmpty(lstAddAdjRow) && !lstAjdRows.Equals(lstAddAdjRow))
            {
                lstAllAjdRow.AddRange(lstAddAdjRow);
            }

            // Same "ARelationInterId_ARelationEntryId" key as in EditChangeBillData; duplicate
            // keys in the merged list make ToDictionary throw.
            Dictionary<String, DynamicObject> dicAjustRow = lstAllAjdRow.ToDictionary(p =>
              p.GetDynamicValue<string>("ARelationInterId") + "_" + p.GetDynamicValue<string>("ARelationEntryId"));
            //记录源单和变更单之间的关系
            foreach (DynamicObject newBill in operationResult.SuccessDataEnity)
            {
                var changeDatas = newBill["PPBomEntry"] as DynamicObjectCollection;
                foreach (DynamicObject changeRow in changeDatas)
                {
                    String key = String.Format("{0}_{1}", changeRow.GetDynamicValue<string>("SUBPPBOMId"),changeRow.GetDynamicValue<string>("SUBPPBOMEntryId"));
                    DynamicObject adjRow = null;
                    if (dicAjustRow.TryGetValue(key, out adjRow))
                    {
                        // Stored as "bill number/entry sequence", e.g. "CB0001/3".
                        adjRow["AdjBillInfo"] = newBill.GetDynamicValue<string>("BillNo") + "/" + changeRow.GetDynamicValue<string>("Seq");
                        adjRow["ChangeFormId_Id"] = ChangeBillFormdId;
                        // Ids come from the saved bills, so they are only available after the
                        // save.
                        adjRow["ChangeBillId"] = newBill["Id"];
                        adjRow["ChangeEntryId"] = changeRow["Id"];
                    }
                }
            }
        }

        void WriteBackAddPPbomEntryInfo()
        {
            // Empty when no new change entries were created.
            if (ListUtils.IsEmpty(dicAddRowMapp))
            {
                return;
            }

            // Change entry Ids exist only after the save, so PPBOM entry ids are read back from
            // the database instead of from memory.
            Dictionary<long, Tuple<long, long>> changePPBomInfo 
                = GetChangeEntryIdToPPBomEntryIdMap(dicAddRowMapp.Values.ToList());

            foreach (var item in dicAddRowMapp)
            {
                // Change entries missing from the query result are skipped, and their adjustment
                // rows keep their earlier relation values.
                long changeEntryId = Convert.ToInt64(item.Value["Id"]);
                Tuple<long, long> matchPPBomInfo = null;
                if (changePPBomInfo.TryGetValue(changeEntryId, out matchPPBomInfo))
                {
                    // Item1 is the PPBOM entry id and Item2 its sequence, as built in
                    // GetChangeEntryIdToPPBomEntryIdMap.
                    item.Key["ARelationEntryId"] = matchPPBomInfo.Item1;
                    item.Key["ARelationEntrySeq"] = matchPPBomInfo.Item2;

                    // An entry's Parent is the change bill holding it, which supplies the bill
                    // number and Id.
                    var changeBill = item.Value.Parent as DynamicObject;
                    item.Key["AdjBillInfo"] = changeBill.GetDynamicValue<string>("BillNo") + "/" + item.Value.GetDynamicValue<string>("Seq");
                    item.Key["ChangeFormId_Id"] = ChangeBillFormdId;
                    item.Key["ChangeBillId"] = changeBill["Id"];
                    item.Key["ChangeEntryId"] = item.Value["Id"];

                }
            }
        }

        /// <summary>
        /// 获取变更单分录ID和PPBOM分录的ID，SEQ的映射
        /// </summary>
        /// <param name="changeEntryData"></param>
        /// <returns></returns>
        Dictionary<long, Tuple<long, long>> GetChangeEntryIdToPPBomEntryIdMap(List<DynamicObject> changeEntryData)
        {
            // Returns an empty map for no entries, so that no query is issued with an empty IN
            // list.
            Dictionary<long, Tuple<long, long>> returnData = new Dictionary<long, Tuple<long, long>>();
            if (ListUtils.IsEmpty(changeEntryData))
            {
                return returnData;
            }

            // The entry Ids are joined into the IN list; for example, Ids 11 and 12 give "IN
            // (11,12)".
            string sql = String.Format(@"  select FENTRYID,FSUBPPBOMENTRYID,FSUBPPBOMENTRYSEQ from t_sub_ppbomchangeENTRY_C where FENTRYID IN ({0}) "
                       , String.Join(",", changeEntryData.Select(p => Convert.ToInt64(p["Id"]))));
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(_context, sql))
            {
                while (reader.Read())
                {
                    var changeEntryid = Convert.ToInt64(reader[0]);
                    var ppbomEntryid = Convert.ToInt64(reader[1]);
                    var ppbomEntrySeq = Convert.ToInt64(reader[2]);
                    // Key is the change entry id; value pairs FSUBPPBOMENTRYID with
                    // FSUBPPBOMENTRYSEQ. A repeated id keeps the last row read.
                    returnData[changeEntryid] = new Tuple<long, long>(ppbomEntryid, ppbomEntrySeq);
                }
            }
            return returnData;
        }

        public void ConvertUnitQty(List<DynamicObject> lstChangeRow)
        {
            if (ListUtils.IsEmpty(lstChangeRow))
            {
                return;
            }

            // All conversion rates are fetched once for the batch before the loop.
            Dictionary<String, UnitConvert> matUnitDic = GetUnitRate(lstChangeRow);
            // Must match the format in GetUnitKey, "masterId_unitId_baseUnitId", e.g. "100_3_7",
            // or the lookup below finds no rate.
            String keyFormat = "{0}_{1}_{2}";
            foreach (DynamicObject changeEntry in lstChangeRow)
            {
                // Requires the MaterialID reference object to be loaded on the row, since msterID
                // is read from it.
                DynamicObject materielId = changeEntry.GetDynamicValue<DynamicObject>("MaterialID", null);
                long msterID = materielId.GetDynamicValue<long>("msterID", 0);
                String unitKey = String.Format(keyFormat, msterID,
                    changeEntry.GetDynamicValue<long>("UnitID_Id", 0), changeEntry.GetDynamicValue<long>("BaseUnitID_Id", 0));
                // The indexer throws if the rate service returned no entry for this key.
                var unitConvert = matUnitDic[unitKey];

                changeEntry["BaseStdQty"] = unitConvert.ConvertQty(changeEntry.GetDynamicValue<decimal>("StdQty", 0), "");
                int targetMatType = changeEntry.GetDynamicValue<int>("MaterialType");
                // Mirrors EditChangeBillData: BasePickedQty is converted only for MaterialType 2
                // rows.
                if (targetMatType == 2)
                {
                    changeEntry["BasePickedQty"] = unitConvert.ConvertQty(changeEntry.GetDynamicValue<decimal>("PickedQty", 0), "");
                }
                changeEntry["BaseNeedQty"] = unitConvert.ConvertQty(changeEntry.GetDynamicValue<decimal>("NeedQty", 0), "");
                changeEntry["BaseMustQty"] = unitConvert.ConvertQty(changeEntry.GetDynamicValue<decimal>("MustQty", 0), "");
                changeEntry["BaseConsumeQty"] = unitConvert.ConvertQty(changeEntry.GetDynamicValue<decimal>("ConsumeQty", 0), "");
                changeEntry["BaseWipQty"] = unitConvert.ConvertQty(changeEntry.GetDynamicValue<decimal>("WipQty", 0), "");
            }
        }

        /// <summary>
        /// Gathers the distinct unit keys of all rows and fetches their conversion rates in one
        /// service call.
        /// </summary>
        public Dictionary<String, UnitConvert> GetUnitRate(IEnumerable<DynamicObject> lstChangeEntryData)
        {
            Dictionary<String, UnitConvert> matUnitDic = new Dictionary<String, UnitConvert>();

            if (ListUtils.IsEmpty(lstChangeEntryData))
            {
                return matUnitDic;
            }

            List<String> lstUnitKey = new List<String>();
            List<String> curChangeKey = new List<String>();
            foreach (DynamicObject changeEntry in lstChangeEntryData)
            {
                curChangeKey = GetUnitKey(changeEntry);
                foreach (String key in curChangeKey)
                {
                    // List.Contains removes duplicates by a linear scan, so rows sharing material
                    // and units ask for the rate only once.
                    if (!lstUnitKey.Contains(key))
                    {
                        lstUnitKey.Add(key);
                    }
                }
            }
            matUnitDic = AppServiceContext.CommonService.GetUnitConvertRates(_context, lstUnitKey);
            return matUnitDic;
        }

        /// <summary>
        /// Returns a list holding a single key built from the material's msterID, the unit and the
        /// base unit.
        /// </summary>
        private List<String> GetUnitKey(DynamicObject changeEntryRow)
        {
            String keyFormat = "{0}_{1}_{2}";
            var unitKeyList = new List<String>();

            DynamicObject materielId = changeEntryRow.GetDynamicValue<DynamicObject>("MaterialID", null);
            long msterID = materielId.GetDynamicValue<long>("msterID", 0);
            String unitKey = String.Format(keyFormat, msterID,
                changeEntryRow.GetDynamicValue<long>("UnitID_Id", 0), changeEntryRow.GetDynamicValue<long>("BaseUnitID_Id", 0));
            unitKeyList.Add(unitKey);

            return unitKeyList;
        }
    }
}
