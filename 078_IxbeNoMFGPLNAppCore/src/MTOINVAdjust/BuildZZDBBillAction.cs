/*
 * Turns the DBEntity rows of the MTO inventory data in the option into direct transfer bills, then
 * writes each new bill's identity back onto those rows. BuildBills first groups the rows by the
 * demand form of the inventory row they point to and gives each group a conversion rule. Each
 * group is then converted, given serial numbers, saved (or drafted if saving fails) and linked
 * back to its source rows. Two keys carry rows through these steps: a DBEntity row Id maps to an
 * inventory row key "Id|InvId", and each target entry's ThirdSrcEntryId is read back as a DBEntity
 * row Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.MTOINVAdjust
{
    public class BuildZZDBBillAction : AstractBuildDataAction
    {
        /// <summary>
        /// Handles one conversion group at a time, so a failure in one group does not stop the
        /// others; every group's result is merged into oResult.
        /// </summary>
        public IOperationResult BuildBills(Context ctx, MTOINVOption miOption)
        {
            IOperationResult oResult = new OperationResult();
            // With no source data, the fresh result is returned before any metadata or service
            // call is made.
            if (ListUtils.IsEmpty(miOption.MtoInvDatas)) { return oResult; }
            Dictionary<long, string> dbEIdInvIdMaps = new Dictionary<long, string>();
            // dbEIdInvIdMaps is filled for all groups at once and is shared by every later call to
            // UpdateTgtDatas.
            List<Tuple<string, string, List<ListSelectedRow>, List<DynamicObject>, List<DynamicObject>>> cvInfos =
                InitConvertInfos(ctx, miOption, ref dbEIdInvIdMaps);
            foreach (Tuple<string, string, List<ListSelectedRow>, List<DynamicObject>, List<DynamicObject>> cvInfo in cvInfos)
            {
                List<DynamicObject> tgtBills = new List<DynamicObject>();
                try
                {
                    // If conversion throws, tgtBills stays empty and the group is skipped below.
                    // The error is recorded in the operation result.
                    tgtBills = GetTargetBillData(ctx, miOption, cvInfo);
                }
                catch (Exception ex)
                {
                    // A failed conversion marks the whole result as unsuccessful, but the loop
                    // still goes on to the remaining groups.
                    oResult.IsSuccess = false;
                    oResult.OperateResult.Add(new OperateResult() { SuccessStatus = false, Name = cvInfo.Item1, Message = ex.Message });
                }

                if (ListUtils.IsEmpty(tgtBills)) { continue; }
                // Serial rows must be added before the save so that they are stored with the bill.
                UpdateTgtDatas(ctx, miOption, tgtBills, dbEIdInvIdMaps);
                var result = SaveTargetBill(ctx, miOption, tgtBills);
                if (!result.IsSuccess)
                {
                    // When the save fails the bills are drafted instead, and oResult is passed to
                    // TransInteractionResult to reflect that outcome.
                    result = DraftTargetBill(ctx, miOption, tgtBills);
                    MTOINVAdjustUtil.TransInteractionResult(oResult, true);
                }
                oResult.MergeResult(result);
                // Runs after save or draft so the target bills already carry their Id and BillNo,
                // which are copied back to the source rows.
                UpdateSrcDatas(ctx, miOption, tgtBills);
            }

            return oResult;
        }

        /// <summary>
        /// Returns one tuple per supported demand form, holding the form ID, rule ID, selected
        /// demand rows, inventory rows and DBEntity rows, all in parallel order; it also fills
        /// dbEIdInvIdMaps.
        /// </summary>
        private List<Tuple<string, string, List<ListSelectedRow>, List<DynamicObject>, List<DynamicObject>>> InitConvertInfos(Context ctx, MTOINVOption miOption
            , ref Dictionary<long, string> dbEIdInvIdMaps)
        {
            //DTp: 表单ID，转换规则ID，源单标识列表，目标单数据包，源单数据包
            List<Tuple<string, string, List<ListSelectedRow>, List<DynamicObject>, List<DynamicObject>>> cvInfos = new List<Tuple<string, string, List<ListSelectedRow>, List<DynamicObject>, List<DynamicObject>>>();
            Dictionary<string, Tuple<List<ListSelectedRow>, List<DynamicObject>, List<DynamicObject>>> tgtMaps =
                new Dictionary<string, Tuple<List<ListSelectedRow>, List<DynamicObject>, List<DynamicObject>>>();

            foreach (DynamicObject srcBill in miOption.MtoInvDatas)
            {
                DynamicObjectCollection dbEntitys = srcBill.GetDynamicValue<DynamicObjectCollection>("DBEntity", null);
                if (ListUtils.IsEmpty(dbEntitys)) { continue; }

                DynamicObjectCollection srcEntitys = srcBill.GetDynamicValue<DynamicObjectCollection>("Entity", null);
                // Key is entity Id and InvId joined by "|", e.g. Id 1001 with InvId "A7" gives
                // "1001|A7"; DBInvRowId must use the same format to match. Duplicate keys keep the
                // first row.
                Dictionary<string, DynamicObject> invRowIdMaps = srcEntitys.GroupBy(g =>
                    string.Format("{0}|{1}", g.GetDynamicValue<long>("Id", 0), g.GetDynamicValue<string>("InvId", null)))
                    .ToDictionary(d => d.Key, v => v.First());

                foreach (DynamicObject dbEntity in dbEntitys)
                {
                    string dbInvRowId = dbEntity.GetDynamicValue<string>("DBInvRowId", null);
                    // A DBEntity row whose DBInvRowId matches no inventory row is skipped, so it
                    // is neither converted nor mapped.
                    if (!invRowIdMaps.TryGetValue(dbInvRowId, out DynamicObject invEntity)) { continue; }

                    //设置欠冲增加行的映射
                    long dbEId = dbEntity.GetDynamicValue<long>("Id", 0);
                    // Maps the DBEntity row Id to its inventory row key; UpdateTgtDatas later uses
                    // it to find that row's serial numbers.
                    dbEIdInvIdMaps[dbEId] = dbInvRowId;

                    //设置转储单的源单要查的数据行
                    string demandFormId = invEntity.GetDynamicValue<string>("DemandFormId_Id", null);
                    long demandInterId = invEntity.GetDynamicValue<long>("DemandInterId", 0);
                    long demandEntryId = invEntity.GetDynamicValue<long>("DemandEntryId", 0);
                    int demandSeq = invEntity.GetDynamicValue<int>("DemandSeq", 0);
                    string entryId = demandEntryId.ToString();
                    // Selects the demand document entry (bill Id, entry Id, seq, form) that the
                    // conversion rule will read as its source.
                    var demandSRow = new ListSelectedRow(demandInterId.ToString(), entryId, demandSeq, demandFormId);

                    // Rows are grouped only by demand form ID, so rows from different source bills
                    // with the same demand form end up in one conversion.
                    tgtMaps.TryGetValue(demandFormId, out Tuple<List<ListSelectedRow>, List<DynamicObject>, List<DynamicObject>> tgtData);
                    if (tgtData != null)
                    {
                        tgtData.Item1.Add(demandSRow);
                        tgtData.Item2.Add(invEntity);
                        tgtData.Item3.Add(dbEntity);
                    }
                    else
                    {
                        tgtData = new Tuple<List<ListSelectedRow>, List<DynamicObject>, List<DynamicObject>>(
                            new List<ListSelectedRow>() { demandSRow }, new List<DynamicObject>() { invEntity }, new List<DynamicObject>() { dbEntity });
                        tgtMaps.Add(demandFormId, tgtData);
                    }
                }
            }


            foreach (var cv in tgtMaps)
            {
                string rluleId = string.Empty;
                // Only these three demand forms get a rule; a group for any other form keeps an
                // empty rule ID and is left out of the result.
                switch (cv.Key)
                {
                    case "PRD_PPBOM":
                        rluleId = "PRD_PPBOM2STK_TFDForMTOINV";
                        // The entry key must name the demand form's entry entity, so that the
                        // selected rows resolve to entries of that form.
                        cv.Value.Item1.ForEach(i => { i.EntryEntityKey = "FEntity"; });
                        break;
                    case "SUB_PPBOM":
                        rluleId = "SUB_PPBOM2STK_TFDForMTOINV";
                        cv.Value.Item1.ForEach(i => { i.EntryEntityKey = "FEntity"; });
                        break;
                    case "SAL_SaleOrder":
                        rluleId = "SaleOrder-StkTransferDirect";
                        cv.Value.Item1.ForEach(i => { i.EntryEntityKey = "FSaleOrderEntry"; });
                        break;
                }

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(rluleId))
                {
                    var cvInfo = new Tuple<string, string, List<ListSelectedRow>, List<DynamicObject>, List<DynamicObject>>(
                        cv.Key, rluleId, cv.Value.Item1, cv.Value.Item2, cv.Value.Item3);
                    cvInfos.Add(cvInfo);
                }
            }

            return cvInfos;
        }

        /// <summary>
        /// For each target entry that traces back to an inventory row with serial sub-rows, copies
        /// SNUnitId and SNQty and adds serial rows up to SNQty.
        /// </summary>
        private void UpdateTgtDatas(Context ctx, MTOINVOption miOption, List<DynamicObject> targetBills, Dictionary<long, string> dbEIdInvRowIdMaps)
        {
            if (ListUtils.IsEmpty(dbEIdInvRowIdMaps)) { return; }
            //序列号反写欠发数据
            Dictionary<string, Tuple<DynamicObject, List<DynamicObject>>> dbMess = new Dictionary<string, Tuple<DynamicObject, List<DynamicObject>>>();
            foreach (DynamicObject src in miOption.MtoInvDatas)
            {
                DynamicObjectCollection srcEntitys = src.GetDynamicValue<DynamicObjectCollection>("Entity", null);
                foreach (DynamicObject srcEntity in srcEntitys)
                {
                    DynamicObjectCollection srcSNEntitys = srcEntity.GetDynamicValue<DynamicObjectCollection>("SerialSubEntity", null);
                    if (ListUtils.IsEmpty(srcSNEntitys)) { continue; }

                    //建立当前行的唯一标识
                    string invRowId = string.Format("{0}|{1}", srcEntity.GetDynamicValue<long>("Id", 0), srcEntity.GetDynamicValue<string>("InvId", null));
                    // Uses the same "Id|InvId" key as InitConvertInfos; inventory rows without
                    // serial sub-rows are left out.
                    dbMess[invRowId] = new Tuple<DynamicObject, List<DynamicObject>>(srcEntity, srcSNEntitys.ToList());
                }
            }

            if (ListUtils.IsEmpty(dbMess)) { return; }

            {
                var formMetaData = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, miOption.TargetFormId, true);
                // The sub-entity type is used both to create the new serial rows and to load their
                // references.
                var tgtSNEntity = formMetaData.BusinessInfo.GetEntryEntity("FSerialSubEntity") as SubEntryEntity;
                List<DynamicObject> toLoads = new List<DynamicObject>();

                long cvEntityId = 0;
                foreach (DynamicObject tgtBill in targetBills)
                {
                    DynamicObjectCollection ddbEntitys = tgtBill.GetDynamicValue<DynamicObjectCollection>("TransferDirectEntry", null);
                    foreach (DynamicObject ddbEntity in ddbEntitys)
                    {
                        string srcEntryId = ddbEntity.GetDynamicValue<string>("ThirdSrcEntryId", null);
                        string invRowId = string.Empty;
                        // Follows ThirdSrcEntryId to a DBEntity row Id, then to an inventory row
                        // key, then to that row's serial data; if any step fails, the entry is
                        // left unchanged.
                        if (long.TryParse(srcEntryId, out cvEntityId) && dbEIdInvRowIdMaps.TryGetValue(cvEntityId, out invRowId)
                            && dbMess.TryGetValue(invRowId, out Tuple<DynamicObject, List<DynamicObject>> srcMess))
                        {
                            //如果是序列号单据则进行欠发入库的序列号分配
                            DynamicObject srcMap = srcMess.Item1; List<DynamicObject> snEntitys = srcMess.Item2;
                            long snUnitId = srcMap.GetDynamicValue<long>("SNUnitId_Id", 0);
                            decimal needQty = srcMap.GetDynamicValue<decimal>("SNQty", 0);
                            ddbEntity.SetDynamicObjectItemValue("SNUnitId_Id", snUnitId);
                            ddbEntity.SetDynamicObjectItemValue("SNQty", needQty);

                            // Convert.ToInt64 rounds to the nearest integer, with halves going to
                            // the even neighbour, so SNQty 2.5 allows 2 rows and 3.5 allows 4.
                            long assignQty = Convert.ToInt64(needQty);
                            int nextSeq = 0;
                            DynamicObjectCollection snMaps = ddbEntity.GetDynamicValue<DynamicObjectCollection>("STK_StkTransInSerial", null);
                            foreach (DynamicObject snEntity in snEntitys)
                            {
                                //如果已经分配够则不再分配
                                if (assignQty <= 0 || snMaps.Count >= needQty) { break; }

                                var dynamicObject = new DynamicObject(tgtSNEntity.DynamicObjectType);
                                // Seq restarts at 1 for each entry regardless of rows already
                                // present.
                                dynamicObject.SetDynamicObjectItemValue("Seq", ++nextSeq);
                                dynamicObject.SetDynamicObjectItemValue("SerialNo", snEntity.GetDynamicValue<string>("SerialNo", null));
                                dynamicObject.SetDynamicObjectItemValue("SerialId_Id", snEntity.GetDynamicValue<long>("SerialId_Id", 0));
                                snMaps.Add(dynamicObject);
                                assignQty--;
                            }
                            // Every row in the collection is collected for reference loading, not
                            // just the ones added here.
                            toLoads.AddRange(snMaps);
                        }
                    }
                }

                if (!ListUtils.IsEmpty(toLoads))
                {
                    // Fills the reference fields of the serial rows from the Ids that were set.
                    AppServiceContext.DBService.LoadReferenceObject(ctx, toLoads.ToArray(), tgtSNEntity.DynamicObjectType, false);
                }
                // Reloads references for the whole target bills, including the copied SNUnitId.
                AppServiceContext.DBService.LoadReferenceObject(ctx, targetBills.ToArray(), formMetaData.BusinessInfo.GetDynamicObjectType(), false);
            }
        }

        /// <summary>
        /// Writes the target bill and entry identity onto the matching DBEntity rows, then saves
        /// both the target bills and all source data.
        /// </summary>
        private void UpdateSrcDatas(Context ctx, MTOINVOption miOption, List<DynamicObject> targetBills)
        {
            Dictionary<long, DynamicObject> invEntryMaps = new Dictionary<long, DynamicObject>();
            foreach (DynamicObject src in miOption.MtoInvDatas)
            {
                DynamicObjectCollection dbEntitys = src.GetDynamicValue<DynamicObjectCollection>("DBEntity", null);
                foreach (DynamicObject dbEntity in dbEntitys)
                {
                    long invEntityId = dbEntity.GetDynamicValue<long>("Id", 0);
                    // Rows from every source bill are indexed by Id, so a target entry can match a
                    // DBEntity row in any of them.
                    invEntryMaps[invEntityId] = dbEntity;
                }
            }

            List<DynamicObject> toLoads = new List<DynamicObject>();
            foreach (DynamicObject tgtBill in targetBills)
            {
                long tgtBillId = tgtBill.GetDynamicValue<long>("Id", 0);
                string tgtBillNo = tgtBill.GetDynamicValue<string>("BillNo", null);
                string tgtBillTypeId = tgtBill.GetDynamicValue<string>("BillTypeID_Id", null);
                string tgtBusinessType = tgtBill.GetDynamicValue<string>("BizType", null);
                string tgtTransType = tgtBill.GetDynamicValue<string>("TransferBizType", null);

                DynamicObjectCollection ddbEntitys = tgtBill.GetDynamicValue<DynamicObjectCollection>("TransferDirectEntry", null);
                foreach (DynamicObject ddbEntity in ddbEntitys)
                {
                    string srcEntryId = ddbEntity.GetDynamicValue<string>("ThirdSrcEntryId", null);

                    //清空第三源单
                    ddbEntity["ThirdSrcEntryId"] = string.Empty;
                    long cvEntityId = 0;
                    if (long.TryParse(srcEntryId, out cvEntityId) && invEntryMaps.TryGetValue(cvEntityId, out DynamicObject invEntry))
                    {
                        long dbEntryId = ddbEntity.GetDynamicValue<long>("Id", 0);
                        int dbEntrySeq = ddbEntity.GetDynamicValue<int>("Seq", 0);

                        // Links the DBEntity row to the target bill's Id and to its entry's Id and
                        // Seq.
                        invEntry["DBSeq"] = dbEntrySeq;
                        invEntry["DBBillId"] = tgtBillId;
                        invEntry["DBEntryId"] = dbEntryId;
                        toLoads.Add(invEntry);

                        // Bill number, bill type, business type and transfer type are copied from
                        // the target bill header to every DBEntity row linked to it.
                        invEntry["DBBillNO"] = tgtBillNo;
                        invEntry["DBBillTypeId_Id"] = tgtBillTypeId;
                        invEntry["DBBusinessType"] = tgtBusinessType;
                        invEntry["DBTransType"] = tgtTransType;
                    }
                }
            }

            if (!ListUtils.IsEmpty(toLoads))
            {
                // Saves the target bills again so the cleared ThirdSrcEntryId is stored.
                AppServiceContext.SaveService.Save(ctx, targetBills.ToArray());
                var dbEntity = miOption.MtoInvFormMetaData.BusinessInfo.GetEntity("FDBEntity");
                // Reloads references on the updated DBEntity rows so the new bill type Id is
                // resolved before the source is saved.
                AppServiceContext.DBService.LoadReferenceObject(ctx, toLoads.ToArray(), dbEntity.DynamicObjectType, false);
                // Every source bill is saved, not only those whose rows were linked in this group.
                AppServiceContext.SaveService.Save(ctx, miOption.MtoInvDatas.ToArray());
            }
        }
    }
}
