/*
 * Client-side plug-in for a production issue notice bill with three grids: parent rows (FEntity,
 * one per production order entry), child detail rows (FDetailEntity, linked to a parent by MO bill
 * number and sequence) and summary rows (FSUMEntity, linked to details by a group row id). A
 * parent's base notice quantity drives each linked detail's application quantity through
 * CalDetailEntryQty. Detail application quantities are then summed per group into summary plan and
 * not-issued quantities by CalSumInfo, rounded up to a minimum issue batch where flagged. Delete
 * operations, toolbar recalculations and a unit update all rewrite these figures. The issue
 * toolbar button runs permission, unit and serial-number checks before opening the issue form, and
 * the track-down and draw target lists are adjusted as well.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using BillTrack = Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// Bill plug-in layered on BaseControlEdit; every handler below first calls the base
    /// implementation and then applies its own grid arithmetic, so the base behaviour always runs
    /// before these additions.
    /// </summary>
    [Description("生产发料通知单单据插件")]
    public class IssueMtrlNoticeEdit : BaseControlEdit
    {
        /// <summary>
        /// TrackDown replaces this bill's direct pick-material target with the one reached through
        /// PRD_PPBOM and maps PPBOM entry ids to the selected detail entries. Draw drops source
        /// bill types that don't match the parent rows' source type.
        /// </summary>
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);
            // Only TrackDown and Draw are handled; any other conversion operation keeps whatever
            // the base call left in the event arguments.
            switch (e.ConvertOperation)
            {
                case FormOperationEnum.TrackDown:
                    List<ConvertBillElement> list = null;
                    if (e.Bills != null)
                    {
                        // The as-cast yields null when Bills is not a List of ConvertBillElement,
                        // and the branch below then starts from an empty list, so any such
                        // non-list value is replaced.
                        list = (e.Bills as List<ConvertBillElement>);
                    }
                    if (list == null)
                    {
                        list = new List<ConvertBillElement>();
                    }
                    if (!ListUtils.IsEmpty(list))
                    {
                        // Only the first PRD_PickMtrl target is removed. When none exists, item is
                        // null and List.Remove finds no null element, so nothing changes.
                        ConvertBillElement item = list.Where((ConvertBillElement w) => w.FormID == "PRD_PickMtrl").FirstOrDefault();
                        list.Remove(item);
                    }
                    // Keeps only selected rows that belong to the detail grid. Rows selected in
                    // the parent or summary grid contribute no target link ids.
                    List<string> tragetLinkId = new List<string>();
                    e.SelectedRows.Where((ListSelectedRow w) => StringUtils.EqualsIgnoreCase(w.EntryEntityKey, "FDetailEntity")).ToList().ForEach(delegate (ListSelectedRow k)
                    {
                        tragetLinkId.Add(k.EntryPrimaryKeyValue.ToString());
                    });
                    List<string> sourceLinkId = new List<string>();
                    Entity entryEntity = base.View.BusinessInfo.GetEntity("FDetailEntity");
                    DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(entryEntity);
                    // Detail rows with no PPBOM link (PPBomEntryId 0) are filtered out, so only
                    // detail rows created from a PPBOM entry appear as source ids of the replace
                    // relation.
                    sourceLinkId.AddRange((from z in entityDataObject
                                                        where z.GetDynamicObjectItemValue("PPBomEntryId", 0L) > 0L
                                                        select z).Select((DynamicObject x) => x.GetDynamicObjectItemValue("PPBomEntryId", 0L).ToString()).ToList());
                    // Asks the conversion service which bills PRD_PPBOM tracks down to and appends
                    // only the PRD_PickMtrl entries. The pick-material target therefore comes
                    // back, now reached through the PPBOM.
                    List<ConvertBillElement> convertBills = ConvertServiceHelper.GetConvertBills(base.Context, e.ConvertOperation, "PRD_PPBOM", true);
                    list.AddRange((from w in convertBills
                                                 where w.FormID.Equals("PRD_PickMtrl")
                                                 select w).ToList());
                    // Every remaining target, not only the pick-material one, gets the same
                    // relation: all collected PPBOM entry ids against all selected detail entry
                    // ids. Two PPBOM links and three selected rows give lists of two and three.
                    list.ForEach(delegate (ConvertBillElement o)
                    {
                        e.AddReplaceRelation("PRD_PPBOM", o.FormID, (from k in sourceLinkId
                                                                                                                           select k.ToString()).ToList(), (from k in tragetLinkId
                                                                                                                                                                           select k.ToString()).ToList());
                    });
                    // Assigning the list back is required when a new list was created above;
                    // otherwise the replacement would be lost.
                    e.Bills = list;
                    break;
                case FormOperationEnum.Draw:
                    {
                        List<ConvertBillElement> drawBills = null;
                        // When BillList is empty drawBills stays null, and the filters below would
                        // then fail if parent rows exist.
                        if (!ListUtils.IsEmpty(e.BillList))
                        {
                            drawBills = e.BillList;
                        }
                        // The draw filter depends on the source bill type stored on the parent
                        // rows, not on the draw candidates themselves.
                        Entity drawParentEntity = base.View.BusinessInfo.GetEntity("FEntity");
                        DynamicObjectCollection drawParentRows = base.View.Model.GetEntityDataObject(drawParentEntity);
                        if (!ListUtils.IsEmpty(drawParentRows))
                        {
                            // Only the first distinct SourceBillType decides the filter. Rows of
                            // PRD_MO, PRD_MO, PRD_MatchAnalyseBill give "PRD_MO", so
                            // PRD_MatchAnalyseBill candidates are removed for the whole bill.
                            string value = (from t in drawParentRows
                                            select t.GetDynamicValue<string>("SourceBillType", (string)null)).Distinct().First();
                            if (StringUtils.EqualsIgnoreCase("PRD_MO", value))
                            {
                                // ToList snapshots the matches before ForEach removes them, so
                                // drawBills isn't modified while it is being enumerated.
                                drawBills.Where((ConvertBillElement x) => StringUtils.EqualsIgnoreCase("PRD_MatchAnalyseBill", x.FormID)).ToList().ForEach(delegate (ConvertBillElement t)
                                {
                                    drawBills.Remove(t);
                                });
                            }
                            // The mirror case: a bill drawn from match-analysis rows may not also
                            // draw from production orders.
                            if (StringUtils.EqualsIgnoreCase("PRD_MatchAnalyseBill", value))
                            {
                                drawBills.Where((ConvertBillElement x) => StringUtils.EqualsIgnoreCase("PRD_MO", x.FormID)).ToList().ForEach(delegate (ConvertBillElement t)
                                {
                                    drawBills.Remove(t);
                                });
                            }
                        }
                        // With no parent rows, no filter runs and BillList is passed through as it
                        // was, or null when it was empty.
                        e.Bills = drawBills;
                        break;
                    }
            }
        }

        /// <summary>
        /// On track-down, the track result is rebuilt from the ids of every detail row currently in
        /// the model. Unsaved rows contribute id 0.
        /// </summary>
        public override void OnShowTrackResult(ShowTrackResultEventArgs e)
        {
            base.OnShowTrackResult(e);
            switch (e.TrackOperation)
            {
                case FormOperationEnum.TrackDown:
                    {
                        BillTrack.BillNode billNode = e.TrackResult as BillTrack.BillNode;
                        List<long> list = new List<long>();
                        Entity entryEntity = base.View.BusinessInfo.GetEntity("FDetailEntity");
                        DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(entryEntity);
                        using (IEnumerator<DynamicObject> enumerator = entityDataObject.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                DynamicObject current = enumerator.Current;
                                list.Add(current.GetDynamicObjectItemValue("Id", 0L));
                            }
                        }
                        // The original node is handed over but GetReplacedTrackResultForIssue
                        // discards it and returns a new node.
                        e.TrackResult = GetReplacedTrackResultForIssue(billNode, list, e.TargetFormKey);
                        break;
                    }
            }
        }

        /// <summary>
        /// Builds a new track node for the target form. Only a PRD_PICKMTRL target, compared
        /// case-insensitively through ToUpper, is filled with pick entry ids fetched by detail
        /// entry id; any other target gets a node with an empty link list.
        /// </summary>
        protected BillTrack.BillNode GetReplacedTrackResultForIssue(BillTrack.BillNode trackResult, List<long> prdEntryList, string targetFormKey)
        {
            List<string> list = new List<string>();
            switch (targetFormKey.ToUpper())
            {
                case "PRD_PICKMTRL":
                    {
                        // The service maps this notice's detail entry ids to pick-material entry
                        // ids; each returned row's FENTRYID becomes a link id string.
                        DynamicObjectCollection pickEntryIdsByPrdEntryIds = IssueMtrlServiceHelper.GetPickEntryIdsByPrdEntryIds(base.View.Context, prdEntryList);
                        list.AddRange((from z in pickEntryIdsByPrdEntryIds
                                     select z["FENTRYID"].ToString()).ToList());
                        break;
                    }
            }
            // The incoming trackResult is overwritten here, so nothing from the platform's own
            // track result survives.
            trackResult = BillTrack.BillNode.Create(targetFormKey, "", (string)null);
            trackResult.AddLinkCopyData(list);
            return trackResult;
        }

        /// <summary>
        /// Runs before delete operations so the plug-in can remove rows and rebalance the summaries
        /// itself. DODELETE removes a parent row with its details, DODELETEDETAIL removes the
        /// selected detail rows, and all other operations pass through unchanged.
        /// </summary>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            string a;
            if ((a = e.Operation.FormOperation.Operation.ToUpperInvariant()) != null)
            {
                // The nested tests route "DODELETEDETAIL" past the inner return to
                // DeleteDetailEntry below, while "DODELETE" takes the else branch.
                if (!(a == "DODELETE"))
                {
                    if (!(a == "DODELETEDETAIL"))
                    {
                        return;
                    }
                }
                else
                {
                    DeletePrdEntry(e);
                    return;
                }
                DeleteDetailEntry(e);
            }
        }

        /// <summary>
        /// Does nothing unless the detail grid has a current row. It then deletes all selected
        /// detail rows, not just the current one.
        /// </summary>
        private void DeleteDetailEntry(BeforeDoOperationEventArgs e)
        {
            int invalidRow = 0;
            DynamicObject dynamicObject;
            if (!base.View.Model.TryGetEntryCurrentRow("FDetailEntity", out dynamicObject, out invalidRow))
            {
                return;
            }
            // The identity select only materialises the selected rows into a list, so the set
            // stays fixed while CalSumInfoPlanQty deletes rows from the grid.
            List<DynamicObject> list = (from w in base.View.GetSelectedRowDatas("FDetailEntity")
                                        select w).ToList();
            // Order matters: CalSumInfoPlanQty removes the details and recomputes the affected
            // summaries, and only then can DeleteSumInfos see which summary groups have no detail
            // rows left.
            CalSumInfoPlanQty(list);
            DeleteSumInfos();
            base.View.UpdateView("FSUMEntity");
        }

        /// <summary>
        /// Deletes the current parent row and every detail row produced from the same production
        /// order entry, then recomputes and prunes the summaries.
        /// </summary>
        private void DeletePrdEntry(BeforeDoOperationEventArgs e)
        {
            int entryCurrentRowIndex = base.Model.GetEntryCurrentRowIndex("FEntity");
            string moBillNo = MFGBillUtil.GetValue<string>(base.Model, "FMOBILLNO1", entryCurrentRowIndex, null, "FEntity");
            int moBillSeq = MFGBillUtil.GetValue<int>(base.Model, "FMoEntrySeq", entryCurrentRowIndex, 0, "FEntity");
            DynamicObjectCollection dynamicObjectCollection = base.Model.DataObject["DetailEntity"] as DynamicObjectCollection;
            // A parent row's MO number and sequence (FMOBILLNO1, FMoEntrySeq) are matched against
            // the detail fields MOBILLNO and MOBILLSEQ. MO0001/2 takes every detail row carrying
            // MO0001 with sequence 2.
            List<DynamicObject> list = (from w in dynamicObjectCollection
                                        where w.GetDynamicValue<string>("MOBILLNO", null) == moBillNo && w.GetDynamicValue("MOBILLSEQ", 0) == moBillSeq
                                        select w).ToList();
            CalSumInfoPlanQty(list);
            // The parent row is deleted after its details have been removed and written back, and
            // before orphaned summary rows are pruned.
            base.Model.DeleteEntryRow("FEntity", entryCurrentRowIndex);
            DeleteSumInfos();
            base.View.UpdateView("FSUMEntity");
        }

        /// <summary>
        /// Deletes the given detail rows, reports them to the write-back service, and recomputes
        /// plan and not-issued quantities for each summary group those rows belonged to, using only
        /// the detail rows that remain.
        /// </summary>
        private void CalSumInfoPlanQty(List<DynamicObject> delEntryDatas)
        {
            List<string> list = new List<string>();
            foreach (DynamicObject delEntryData in delEntryDatas)
            {
                // Seq is one-based, so the model row index is Seq - 1. A row with Seq 3 is deleted
                // at index 2.
                int delSeq = delEntryData.GetDynamicValue("Seq", (short)0);
                string delGroupRowId = delEntryData.GetDynamicValue<string>("GroupRowId", null);
                // Collects each affected group id once, so a group that loses three rows is
                // recomputed a single time.
                if (!list.Contains(delGroupRowId))
                {
                    list.Add(delGroupRowId);
                }
                base.Model.DeleteEntryRow("FDetailEntity", delSeq - 1);
            }
            // The write-back receives the row objects after they have left the model, so it works
            // from their last values.
            IssueMtrlServiceHelper.WriteBackWhenDeleteEntry(base.Context, delEntryDatas);
            DynamicObjectCollection dynamicObjectCollection = base.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("DetailEntity", (DynamicObjectCollection)null);
            // Groups the remaining detail rows by GroupRowId. This is the post-deletion view used
            // for the new totals.
            Dictionary<string, IGrouping<string, DynamicObject>> dictionary = (from g in dynamicObjectCollection
                                                                               group g by g.GetDynamicValue<string>("GroupRowId", null) into d
                                                                               select d).ToDictionary((IGrouping<string, DynamicObject> x) => x.Key);
            DynamicObjectCollection sumEntryRows = base.View.Model.DataObject["SUMEntity"] as DynamicObjectCollection;
            Dictionary<string, IGrouping<string, DynamicObject>> sumRowsByGroup = (from z in sumEntryRows
                                                                                group z by z.GetDynamicValue<string>("SumGroupRowId", null) into x
                                                                                select x).ToDictionary((IGrouping<string, DynamicObject> x) => x.Key);
            foreach (string item in list)
            {
                // An affected group without a summary row is skipped; there is nothing to update.
                if (!sumRowsByGroup.TryGetValue(item, out var value))
                {
                    continue;
                }
                // A group whose detail rows were all deleted keeps num at 0, so its summary plan
                // becomes 0. DeleteSumInfos later removes that summary row.
                decimal num = 0m;
                if (dictionary.TryGetValue(item, out var groupDetailRows))
                {
                    num = groupDetailRows.Sum((DynamicObject x) => x.GetDynamicValue("BaseAppQty", 0m));
                    // If any detail in the group has ISMinIssueQty, the group total is rounded up
                    // to the material's minimum issue quantity converted into the base unit. A
                    // total of 25 with a converted minimum of 10 becomes 30.
                    if (groupDetailRows.Any((DynamicObject a) => a.GetDynamicValue("ISMinIssueQty", false)))
                    {
                        // Material, base unit and minimum-issue settings come from the group's
                        // first detail row and that material's first MaterialProduce entry.
                        DynamicObject groupMaterial = groupDetailRows.FirstOrDefault().GetDynamicValue<DynamicObject>("MATERIALID", null);
                        DynamicObject groupMaterialProduce = groupMaterial.GetDynamicValue<DynamicObjectCollection>("MaterialProduce", (DynamicObjectCollection)null).FirstOrDefault();
                        decimal groupMinIssueQty = groupMaterialProduce.GetDynamicValue("MinIssueQty", 0m);
                        long groupMinIssueUnitId = groupMaterialProduce.GetDynamicValue("MinIssueUnitId_Id", 0L);
                        long groupBaseUnitId = groupDetailRows.FirstOrDefault().GetDynamicValue("BaseUnitID_Id", 0L);
                        long groupMasterId = groupMaterial.GetDynamicValue("MsterId", 0L);
                        GetUnitConvertRateArgs uArgs = new GetUnitConvertRateArgs
                        {
                            MasterId = groupMasterId,
                            SourceUnitId = groupMinIssueUnitId,
                            DestUnitId = groupBaseUnitId
                        };
                        UnitConvert unitConvertRate = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, uArgs);
                        decimal d = unitConvertRate.ConvertQty(groupMinIssueQty);
                        num = RoundQtyByMinBatchQty(num, d);
                    }
                }
                // The summary row's grid index is found by object identity in the summary
                // collection and reused for all three SetValue calls.
                int sumRowIndex = sumEntryRows.IndexOf(value.FirstOrDefault());
                base.View.Model.SetValue("FBasePlanIssueQty", num, sumRowIndex);
                decimal rowPlanIssueQty = value.FirstOrDefault().GetDynamicValue("PlanIssueQty", 0m);
                decimal actIssueQty = value.FirstOrDefault().GetDynamicValue("ActIssueQty", 0m);
                decimal sumBaseActIssueQty = value.FirstOrDefault().GetDynamicValue("BaseActIssueQty", 0m);
                // The base not-issued quantity uses the recomputed base plan, e.g. plan 30 minus
                // base actual issued 12 gives 18. The non-base figure on the next line uses the
                // row's stored PlanIssueQty and ActIssueQty as read above.
                base.View.Model.SetValue("FBaseNoIssueQty", num - sumBaseActIssueQty, sumRowIndex);
                base.View.Model.SetValue("FNoIssueQty", rowPlanIssueQty - actIssueQty, sumRowIndex);
            }
        }

        /// <summary>
        /// Removes every summary row whose SumGroupRowId no longer occurs as a GroupRowId among the
        /// remaining detail rows.
        /// </summary>
        private void DeleteSumInfos()
        {
            DynamicObjectCollection dynamicObjectCollection = base.Model.DataObject["SUMEntity"] as DynamicObjectCollection;
            DynamicObjectCollection remainingDetailRows = base.Model.DataObject["DetailEntity"] as DynamicObjectCollection;
            List<DynamicObject> list = new List<DynamicObject>();
            // The first pass only collects the rows to remove, because deleting inside this
            // foreach would modify the collection being enumerated.
            foreach (DynamicObject item in dynamicObjectCollection)
            {
                string groupRowId = item.GetDynamicValue<string>("SumGroupRowId", null);
                if (!remainingDetailRows.Any((DynamicObject a) => a.GetDynamicValue<string>("GroupRowId", (string)null) == groupRowId))
                {
                    list.Add(item);
                }
            }
            foreach (DynamicObject unmatchedSumRow in list)
            {
                // The index is recomputed through IndexOf before each deletion, because earlier
                // deletions shift the positions of later rows.
                base.Model.DeleteEntryRow("FSUMEntity", dynamicObjectCollection.IndexOf(unmatchedSumRow));
            }
        }

        /// <summary>
        /// For bills created by draw or push, this fills detail quantities for new parent rows,
        /// totals the summaries, optionally drops zero rows and locks FAppQty where over-issue is
        /// not allowed. For every bill it then derives not-picked and not-issued figures and
        /// summary selection flags.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            if (base.View.OpenParameter.CreateFrom == CreateFrom.Draw || base.View.OpenParameter.CreateFrom == CreateFrom.Push)
            {
                Entity entryEntity = base.View.BusinessInfo.GetEntity("FEntity");
                DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(entryEntity);
                Entity boundDetailEntity = base.View.BusinessInfo.GetEntity("FDetailEntity");
                DynamicObjectCollection boundDetailRows = base.View.Model.GetEntityDataObject(boundDetailEntity);
                // Details are indexed by "MO number|MO sequence", e.g. "MO0001|2", the same key
                // format CalDetailEntryQty builds from a parent row.
                Dictionary<string, IGrouping<string, DynamicObject>> dicDetailEntityCollection = (from x in boundDetailRows
                                                                                                  group x by $"{x.GetDynamicValue<string>("MOBILLNO", null)}|{x.GetDynamicValue("MOBILLSEQ", 0)}").ToDictionary((IGrouping<string, DynamicObject> x) => x.Key);
                using (IEnumerator<DynamicObject> enumerator = entityDataObject.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        DynamicObject current = enumerator.Current;
                        long parentRowId = current.GetDynamicValue("ID", 0L);
                        // Only parent rows not yet saved (ID 0) are recomputed, so a saved bill
                        // reopened this way keeps its stored detail quantities.
                        if (parentRowId == 0)
                        {
                            // The parent's base notice quantity is the driver, and Seq - 1 gives
                            // the parent row index that CalDetailEntryQty reads its other fields
                            // from.
                            CalDetailEntryQty(current.GetDynamicValue("BaseIssueNoticeQty", 0m), current.GetDynamicValue("Seq", 0) - 1, dicDetailEntityCollection);
                        }
                    }
                }
                // Summaries are totalled after all details are filled. IsShowPPBOM then runs on
                // those figures, since it prunes by zero base application and zero base plan.
                CalSumInfo();
                IsShowPPBOM(entityDataObject);
                Entity lockDetailEntity = base.View.BusinessInfo.GetEntity("FDetailEntity");
                DynamicObjectCollection lockDetailRows = base.View.Model.GetEntityDataObject(lockDetailEntity);
                // Any detail whose OverControlMode is not "2", including an empty mode, gets its
                // FAppQty field disabled. Only mode "2" rows stay editable.
                List<DynamicObject> list = (from w in lockDetailRows
                                            where w.GetDynamicValue<string>("OverControlMode", null) != "2"
                                            select w).ToList();
                foreach (DynamicObject item in list)
                {
                    MFGBillUtil.SetEnabled(base.View, "FAppQty", item, false, "");
                }
            }
            Entity pickDetailEntity = base.View.BusinessInfo.GetEntity("FDetailEntity");
            DynamicObjectCollection pickDetailRows = base.View.Model.GetEntityDataObject(pickDetailEntity);
            foreach (DynamicObject detailRow in pickDetailRows)
            {
                // These derived quantities are written directly onto the row objects rather than
                // through Model.SetValue. UpdateView at the end of the method repaints the grids.
                decimal detailBaseAppQty = detailRow.GetDynamicValue("BaseAppQty", 0m);
                decimal detailAppQty = detailRow.GetDynamicValue("AppQty", 0m);
                decimal d = detailRow.GetDynamicValue("ActPickedQty", 0m);
                decimal detailBaseActPickedQty = detailRow.GetDynamicValue("BaseActPickedQty", 0m);
                // Not-picked is application minus actually picked, in base and in entry unit, e.g.
                // base application 50 and base picked 20 give 30. Negative results are kept as
                // they are.
                detailRow.SetDynamicObjectItemValue("BaseNoPickedQty", detailBaseAppQty - detailBaseActPickedQty);
                detailRow.SetDynamicObjectItemValue("NoPickedQty", detailAppQty - d);
            }
            Entity issueSumEntity = base.View.BusinessInfo.GetEntity("FSUMEntity");
            DynamicObjectCollection issueSumRows = base.View.Model.GetEntityDataObject(issueSumEntity);
            foreach (DynamicObject sumRow in issueSumRows)
            {
                decimal sumBaseActIssued = sumRow.GetDynamicValue("BaseActIssueQty", 0m);
                decimal sumBasePlanIssueQty = sumRow.GetDynamicValue("BasePlanIssueQty", 0m);
                // A summary row is pre-selected for issuing only while base actual issue is below
                // base plan. Plan 100 with 40 issued is selected; 100 issued is not.
                if (sumBaseActIssued < sumBasePlanIssueQty)
                {
                    sumRow.SetDynamicObjectItemValue("IsSelected", true);
                }
                else
                {
                    sumRow.SetDynamicObjectItemValue("IsSelected", false);
                }
                decimal sumPlanIssueQty = sumRow.GetDynamicValue("PlanIssueQty", 0m);
                decimal sumActIssueQty = sumRow.GetDynamicValue("ActIssueQty", 0m);
                sumRow.SetDynamicObjectItemValue("BaseNoIssueQty", sumBasePlanIssueQty - sumBaseActIssued);
                sumRow.SetDynamicObjectItemValue("NoIssueQty", sumPlanIssueQty - sumActIssueQty);
            }
            base.View.UpdateView("FSUMEntity");
            base.View.UpdateView("FDetailEntity");
        }

        /// <summary>
        /// tbIssueMtrl opens the issue form through ShowIssueMtrlPlat. tbReCal runs three
        /// recalculations in a fixed order; any other button does nothing here.
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            string barItemKey;
            if ((barItemKey = e.BarItemKey) != null)
            {
                if (!(barItemKey == "tbIssueMtrl"))
                {
                    if (!(barItemKey == "tbReCal"))
                    {
                        return;
                    }
                }
                else
                {
                    ShowIssueMtrlPlat();
                    return;
                }
                // RecalApplyAmount and RecalApplyAmountAfterChangePpBom each rewrite detail and
                // summary quantities and save. The second works on the values the first left, and
                // the server-side recompute of actual picked quantities runs last.
                RecalApplyAmount();
                RecalApplyAmountAfterChangePpBom();
                RecomputeIssueActPickedQty();
            }
        }

        /// <summary>
        /// tbUpdateUnit switches each summary row to its material's stock unit, converts the plan,
        /// actual and maximum quantities from their base values into that unit, and then saves the
        /// bill.
        /// </summary>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            string barItemKey;
            if ((barItemKey = e.BarItemKey) != null && barItemKey == "tbUpdateUnit")
            {
                // Material ids are taken from each summary row's ChildMtr and loaded as full
                // material objects through the cache, so their stock settings are available.
                DynamicObjectCollection dynamicObjectCollection = base.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SUMEntity", (DynamicObjectCollection)null);
                List<object> list = (from s in dynamicObjectCollection
                                     select s.GetDynamicValue("ChildMtr_Id", (object)null)).ToList();
                FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "BD_MATERIAL", true);
                DynamicObject[] source = MFGServiceHelper.LoadWithCache(base.Context, list.ToArray(), formMetadata.BusinessInfo.GetDynamicObjectType(), false, (OperateOption)null);
                // Loaded materials are indexed by Id. A summary row whose material wasn't returned
                // is skipped in the loop below.
                Dictionary<long, IGrouping<long, DynamicObject>> dictionary = (from g in source
                                                                               group g by g.GetDynamicValue("Id", 0L) into d
                                                                               select d).ToDictionary((IGrouping<long, DynamicObject> x) => x.Key);
                // Conversion rates are keyed by summary row Id and convert from the row's base
                // summary unit to the material's stock unit.
                Dictionary<long, UnitConvert> rateDics = GetUnitConvertRate(dynamicObjectCollection, dictionary);
                foreach (DynamicObject item in dynamicObjectCollection)
                {
                    long dynamicValue = item.GetDynamicValue("ChildMtr_Id", 0L);
                    if (!dictionary.TryGetValue(dynamicValue, out var value))
                    {
                        continue;
                    }
                    DynamicObject dynamicObject = value.FirstOrDefault();
                    if (!ObjectUtils.IsNullOrEmpty(dynamicObject))
                    {
                        // The stock unit is taken from the first MaterialStock entry of the
                        // material.
                        DynamicObject materialStock = dynamicObject.GetDynamicValue<DynamicObjectCollection>("MaterialStock", (DynamicObjectCollection)null).FirstOrDefault();
                        long storeUnitId = materialStock.GetDynamicValue("StoreUnitID_Id", 0L);
                        long sumUnitId = item.GetDynamicValue("SumUnitId_Id", 0L);
                        // Rows already in the stock unit are left unchanged, with no quantity
                        // conversion.
                        if (storeUnitId == sumUnitId)
                        {
                            continue;
                        }
                        int num = dynamicObjectCollection.IndexOf(item);
                        // The unit is changed first, and the quantities are converted only when a
                        // rate exists for this row's Id. Without a rate the new unit is set but
                        // the quantities are not rewritten here.
                        base.View.Model.SetValue("FSumUnitId", storeUnitId, num);
                        long sumRowId = item.GetDynamicValue("Id", 0L);
                        if (rateDics.TryGetValue(sumRowId, out var unitRate))
                        {
                            decimal baseNoticePlanQty = item.GetDynamicValue("BasePlanIssueQty", 0m);
                            decimal baseNoticeActQty = item.GetDynamicValue("BaseActIssueQty", 0m);
                            decimal baseNoticeMaxQty = item.GetDynamicValue("BaseSumMaxQty", 0m);
                            // Quantities are converted from the stored base quantities rather than
                            // from the old unit's figures, e.g. base plan 120 at 12 base units per
                            // stock unit becomes 10.
                            base.View.Model.SetValue("FPlanIssueQty", unitRate.ConvertQty(baseNoticePlanQty), num);
                            base.View.Model.SetValue("FActIssueQty", unitRate.ConvertQty(baseNoticeActQty), num);
                            // The maximum quantity is converted to the new unit as well.
                            base.View.Model.SetValue("FSumMaxQty", unitRate.ConvertQty(baseNoticeMaxQty), num);
                        }
                    }
                }
                // The bill is saved, and DataChanged is then set to true on the model.
                base.View.Model.Save();
                base.View.Model.DataChanged = true;
            }
        }

        /// <summary>
        /// Validates two edits before they are applied. A parent's notice quantity is limited by
        /// the production order's stock-in upper limit, and a detail's application quantity is
        /// limited to the recomputed maximum unless over-issue is allowed.
        /// </summary>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            string a;
            if ((a = e.Key.ToString().ToUpperInvariant()) != null)
            {
                if (!(a == "FISSUENOTICEQTY"))
                {
                    if (!(a == "FAPPQTY"))
                    {
                        return;
                    }
                }
                else
                {
                    // Reads the production order entry id of the edited parent row. An id of 0
                    // skips the query, so the list stays empty and the error below is shown.
                    long value = MFGBillUtil.GetValue<long>(base.View.Model, "FMoEntryId", e.Row, 0L, null);
                    List<DynamicObject> list = new List<DynamicObject>();
                    if (value != 0)
                    {
                        QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter();
                        queryBuilderParemeter.FormId = "PRD_MO";
                        queryBuilderParemeter.SelectItems = SelectorItemInfo.CreateItems("FSTOCKINLIMITH");
                        // The filter is built by interpolating the numeric entry id into the
                        // query's filter clause against t1.FENTRYID.
                        queryBuilderParemeter.FilterClauseWihtKey = $"t1.FENTRYID ={value}";
                        list = QueryServiceHelper.GetDynamicObjectCollection(base.View.Context, queryBuilderParemeter, null).ToList();
                    }
                    if (ListUtils.IsEmpty(list))
                    {
                        base.View.ShowErrMessage(ResManager.LoadKDString("生产订单明细存在错误数据，请放开生产订单分录内码检查", "015078000017199", SubSystemType.MFG, new object[0]));
                        e.Cancel = true;
                    }
                    decimal val = list.FirstOrDefault().GetDynamicValue("FSTOCKINLIMITH", 0m);
                    decimal noticedSets = MFGBillUtil.GetValue<decimal>(base.View.Model, "FIssueNoticedQty", e.Row, 0m, null);
                    // The new set count may not exceed the MO stock-in upper limit minus sets
                    // already on notices. A limit of 100 with 30 noticed rejects 80, since 80 >
                    // 70.
                    if (e.Value.ConvertTo(0m) > val - noticedSets)
                    {
                        base.View.ShowErrMessage(ResManager.LoadKDString("本次发料套数不能大于生产订单入库上限减已发料通知套数！", "015078000017200", SubSystemType.MFG, new object[0]));
                        e.Cancel = true;
                    }
                    // This return keeps a notice-quantity edit from reaching the
                    // application-quantity check below.
                    return;
                }
                // The form parameter IsModifyAppQty, when true, turns off the maximum check
                // entirely. A missing parameter object counts as false.
                DynamicObject model = base.View.Model.ParameterData;
                bool isModifyAppQty = false;
                if (!ObjectUtils.IsNullOrEmpty(model))
                {
                    isModifyAppQty = model.GetDynamicObjectItemValue("IsModifyAppQty", false);
                }
                if (!isModifyAppQty && MFGBillUtil.GetValue<string>(base.View.Model, "FOverControlMode", e.Row, null, null) != "2")
                {
                    string moBillNo = MFGBillUtil.GetValue<string>(base.View.Model, "FMOBILLNO", e.Row, null, null);
                    int moSeq = MFGBillUtil.GetValue<int>(base.View.Model, "FMOBILLSEQ", e.Row, 0, null);
                    DynamicObjectCollection dynamicValue = base.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", (DynamicObjectCollection)null);
                    // Finds the parent row for this detail by MO number and MO entry sequence.
                    // With no parent row, no limit is enforced.
                    List<DynamicObject> source = (from w in dynamicValue
                                                  where w.GetDynamicValue<string>("MOBILLNO", null) == moBillNo && w.GetDynamicValue("MoEntrySeq", 0) == moSeq
                                                  select w).ToList();
                    if (!ListUtils.IsEmpty(source))
                    {
                        decimal baseIssueNoticedQty = source.FirstOrDefault().GetDynamicValue("BaseIssueNoticedQty", 0m);
                        decimal baseIssueNoticeQty = source.FirstOrDefault().GetDynamicValue("BaseIssueNoticeQty", 0m);
                        decimal parentBasePrdQty = source.FirstOrDefault().GetDynamicValue("BasePrdQty", 0m);
                        decimal baseGoodReturnQty = MFGBillUtil.GetValue<decimal>(base.View.Model, "FBaseGoodReQty", e.Row, 0m, null);
                        decimal baseBadReturnQty = MFGBillUtil.GetValue<decimal>(base.View.Model, "FBaseBadReQty", e.Row, 0m, null);
                        decimal baseMustQty = MFGBillUtil.GetValue<decimal>(base.View.Model, "FBaseMustQty", e.Row, 0m, null);
                        decimal baseChildIssuedQty = MFGBillUtil.GetValue<decimal>(base.View.Model, "FBaseChildIssuedQty", e.Row, 0m, null);
                        // Maximum base application = (noticed + notice) × base must / base
                        // production − child issued + good return + bad return. Noticed 2, notice
                        // 3, must 50, production 10, issued 10, returns 1 and 0 give 25 − 10 + 1 =
                        // 16. A production quantity of 0 makes the decimal division throw.
                        decimal maxBaseAppQty = (baseIssueNoticedQty + baseIssueNoticeQty) * baseMustQty / parentBasePrdQty - baseChildIssuedQty + baseGoodReturnQty + baseBadReturnQty;
                        long entryUnitId = MFGBillUtil.GetValue<long>(base.View.Model, "FUnitID1", e.Row, 0L, null);
                        long baseUnitId = MFGBillUtil.GetValue<long>(base.View.Model, "FBaseUnitID1", e.Row, 0L, null);
                        DynamicObject baseUnit = MFGBillUtil.GetValue<DynamicObject>(base.View.Model, "FBaseUnitID1", e.Row, (DynamicObject)null, null);
                        long baseUnitPrecision = baseUnit.GetDynamicObjectItemValue("Precision", 0L);
                        string baseUnitRoundType = baseUnit.GetDynamicObjectItemValue("RoundType", (string)null);
                        // The maximum is rounded with the base unit's precision and round type
                        // before it is compared.
                        maxBaseAppQty = RoundQty(maxBaseAppQty, baseUnitPrecision, baseUnitRoundType);
                        decimal num = maxBaseAppQty;
                        // When the detail's entry unit differs from its base unit, the maximum is
                        // converted into the entry unit. The PPBOM entry id is passed as the rate
                        // request's primary key along with the material master id.
                        if (entryUnitId != baseUnitId)
                        {
                            DynamicObject materialData = MFGBillUtil.GetValue<DynamicObject>(base.View.Model, "FMATERIALID", e.Row, (DynamicObject)null, null);
                            long materialMasterId = materialData.GetDynamicValue("MsterId", 0L);
                            long ppBomEntryId = MFGBillUtil.GetValue<long>(base.View.Model, "FPPBomEntryId", e.Row, 0L, null);
                            GetUnitConvertRateArgs uArgs = new GetUnitConvertRateArgs
                            {
                                PrimaryKey = ppBomEntryId,
                                MasterId = materialMasterId,
                                SourceUnitId = baseUnitId,
                                DestUnitId = entryUnitId
                            };
                            UnitConvert unitConvertRate = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, uArgs);
                            num = unitConvertRate.ConvertQty(maxBaseAppQty);
                        }
                        // The entered value is compared in the entry unit. Exceeding the maximum
                        // cancels the edit and shows the limit in the message.
                        if (Convert.ToDecimal(e.Value) > num)
                        {
                            base.View.ShowErrMessage(string.Format(ResManager.LoadKDString("子项明细超发控制方式不为允许超发，申请数量不允许大于本次计算携带出的申请数量{0}", "015078000016466", SubSystemType.MFG, new object[0]), num));
                            e.Cancel = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After a value change, a new base notice quantity on a parent row recomputes that row's
        /// details and then all summaries. A new base application quantity on a detail row
        /// recomputes only that row's summary group.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            string a;
            if ((a = e.Field.Key.ToUpperInvariant()) != null)
            {
                if (!(a == "FBASEISSUENOTICEQTY"))
                {
                    if (!(a == "FBASEAPPQTY"))
                    {
                        return;
                    }
                }
                else
                {
                    Entity entryEntity = base.View.BusinessInfo.GetEntity("FDetailEntity");
                    DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(entryEntity);
                    // The MO-keyed detail index is rebuilt on every change, so it reflects rows
                    // added or removed since the bill was bound.
                    Dictionary<string, IGrouping<string, DynamicObject>> dicDetailEntityCollection = (from x in entityDataObject
                                                                                                      group x by $"{x.GetDynamicValue<string>("MOBILLNO", null)}|{x.GetDynamicValue("MOBILLSEQ", 0)}").ToDictionary((IGrouping<string, DynamicObject> x) => x.Key);
                    // Here e.Row is the parent row index, and the new value, converted to decimal,
                    // is the base notice quantity that drives the detail formula.
                    CalDetailEntryQty(e.NewValue.ConvertTo(0m), e.Row, dicDetailEntityCollection);
                    CalSumInfo();
                    return;
                }
                // For FBASEAPPQTY, e.Row is a detail row index, and the row overload picks that
                // row's summary group.
                CalSumInfo(e.Row);
            }
        }

        /// <summary>
        /// Recomputes every summary row from the current details: the sum of BaseAppQty in its
        /// group, rounded up to the minimum issue batch when flagged, then the base and non-base
        /// not-issued quantities. Unlike the row overload, it does not touch IsSelected.
        /// </summary>
        private void CalSumInfo()
        {
            Entity entryEntity = base.View.BusinessInfo.GetEntity("FDetailEntity");
            DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(entryEntity);
            Entity calSumEntity = base.View.BusinessInfo.GetEntity("FSUMEntity");
            DynamicObjectCollection calSumRows = base.View.Model.GetEntityDataObject(calSumEntity);
            foreach (DynamicObject groupSumRow in calSumRows)
            {
                string groupGuid = groupSumRow.GetDynamicValue<string>("SumGroupRowId", null);
                // A summary row with no matching details gets a base plan of 0.
                List<DynamicObject> items = (from x in entityDataObject
                                             where x.GetDynamicValue<string>("GroupRowId", null) == groupGuid
                                             select x).ToList();
                decimal planIssueQty = items.Sum((DynamicObject x) => x.GetDynamicValue("BaseAppQty", 0m));
                int dynamicValue = groupSumRow.GetDynamicValue("Seq", 0);
                if (items.Any((DynamicObject a) => a.GetDynamicValue("ISMinIssueQty", false)))
                {
                    DynamicObject calMaterial = items.FirstOrDefault().GetDynamicValue<DynamicObject>("MATERIALID", null);
                    DynamicObject calMaterialProduce = calMaterial.GetDynamicValue<DynamicObjectCollection>("MaterialProduce", (DynamicObjectCollection)null).FirstOrDefault();
                    decimal calMinIssueQty = calMaterialProduce.GetDynamicValue("MinIssueQty", 0m);
                    long calMinIssueUnitId = calMaterialProduce.GetDynamicValue("MinIssueUnitId_Id", 0L);
                    long calBaseUnitId = items.FirstOrDefault().GetDynamicValue("BaseUnitID_Id", 0L);
                    long calMasterId = calMaterial.GetDynamicValue("MsterId", 0L);
                    GetUnitConvertRateArgs uArgs = new GetUnitConvertRateArgs
                    {
                        MasterId = calMasterId,
                        SourceUnitId = calMinIssueUnitId,
                        DestUnitId = calBaseUnitId
                    };
                    UnitConvert unitConvertRate = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, uArgs);
                    decimal d = unitConvertRate.ConvertQty(calMinIssueQty);
                    planIssueQty = RoundQtyByMinBatchQty(planIssueQty, d);
                }
                // The plan is written at Seq - 1, while the next two writes use the row's position
                // from IndexOf; both address the same row when Seq matches its position.
                base.View.Model.SetValue("FBasePlanIssueQty", planIssueQty, dynamicValue - 1);
                decimal groupPlanIssueQty = groupSumRow.GetDynamicValue("PlanIssueQty", 0m);
                decimal groupActIssueQty = groupSumRow.GetDynamicValue("ActIssueQty", 0m);
                decimal calBaseActIssueQty = groupSumRow.GetDynamicValue("BaseActIssueQty", 0m);
                // Base not-issued uses the freshly computed plan, e.g. 30 − 12 = 18. The non-base
                // figure uses the row's stored PlanIssueQty and ActIssueQty as read above.
                base.View.Model.SetValue("FBaseNoIssueQty", planIssueQty - calBaseActIssueQty, calSumRows.IndexOf(groupSumRow));
                base.View.Model.SetValue("FNoIssueQty", groupPlanIssueQty - groupActIssueQty, calSumRows.IndexOf(groupSumRow));
            }
            base.View.UpdateView("FSUMEntity");
        }

        /// <summary>
        /// Same computation as CalSumInfo, restricted to the summary rows whose SumGroupRowId
        /// equals the GroupRowId of detail row `row`. It also refreshes IsSelected for them.
        /// </summary>
        private void CalSumInfo(int row)
        {
            Entity entryEntity = base.View.BusinessInfo.GetEntity("FDetailEntity");
            DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(entryEntity);
            string groupRowId = MFGBillUtil.GetValue<string>(base.View.Model, "FGroupRowId", row, null, null);
            Entity rowSumEntity = base.View.BusinessInfo.GetEntity("FSUMEntity");
            DynamicObjectCollection rowSumRows = base.View.Model.GetEntityDataObject(rowSumEntity);
            List<DynamicObject> list = (from w in rowSumRows
                                        where w.GetDynamicValue<string>("SumGroupRowId", null) == groupRowId
                                        select w).ToList();
            foreach (DynamicObject matchingSumRow in list)
            {
                string guid = matchingSumRow.GetDynamicValue<string>("SumGroupRowId", null);
                List<DynamicObject> items = (from x in entityDataObject
                                             where x.GetDynamicValue<string>("GroupRowId", null) == guid
                                             select x).ToList();
                decimal planIssueQty = items.Sum((DynamicObject x) => x.GetDynamicValue("BaseAppQty", 0m));
                int dynamicValue = matchingSumRow.GetDynamicValue("Seq", 0);
                if (items.Any((DynamicObject a) => a.GetDynamicValue("ISMinIssueQty", false)))
                {
                    DynamicObject rowMaterial = items.FirstOrDefault().GetDynamicValue<DynamicObject>("MATERIALID", null);
                    DynamicObject rowMaterialProduce = rowMaterial.GetDynamicValue<DynamicObjectCollection>("MaterialProduce", (DynamicObjectCollection)null).FirstOrDefault();
                    decimal rowMinIssueQty = rowMaterialProduce.GetDynamicValue("MinIssueQty", 0m);
                    long rowMinIssueUnitId = rowMaterialProduce.GetDynamicValue("MinIssueUnitId_Id", 0L);
                    long rowBaseUnitId = items.FirstOrDefault().GetDynamicValue("BaseUnitID_Id", 0L);
                    long rowMasterId = rowMaterial.GetDynamicValue("MsterId", 0L);
                    GetUnitConvertRateArgs uArgs = new GetUnitConvertRateArgs
                    {
                        MasterId = rowMasterId,
                        SourceUnitId = rowMinIssueUnitId,
                        DestUnitId = rowBaseUnitId
                    };
                    UnitConvert unitConvertRate = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, uArgs);
                    decimal d = unitConvertRate.ConvertQty(rowMinIssueQty);
                    planIssueQty = RoundQtyByMinBatchQty(planIssueQty, d);
                }
                base.View.Model.SetValue("FBasePlanIssueQty", planIssueQty, dynamicValue - 1);
                decimal rowBaseActIssueQty = matchingSumRow.GetDynamicValue("BaseActIssueQty", 0m);
                // Selection follows the AfterBindData rule: selected only while base actual issue
                // is below the new base plan.
                if (rowBaseActIssueQty < planIssueQty)
                {
                    matchingSumRow.SetDynamicObjectItemValue("IsSelected", true);
                }
                else
                {
                    matchingSumRow.SetDynamicObjectItemValue("IsSelected", false);
                }
                decimal matchPlanIssueQty = matchingSumRow.GetDynamicValue("PlanIssueQty", 0m);
                decimal matchActIssueQty = matchingSumRow.GetDynamicValue("ActIssueQty", 0m);
                base.View.Model.SetValue("FBaseNoIssueQty", planIssueQty - rowBaseActIssueQty, rowSumRows.IndexOf(matchingSumRow));
                base.View.Model.SetValue("FNoIssueQty", matchPlanIssueQty - matchActIssueQty, rowSumRows.IndexOf(matchingSumRow));
            }
            base.View.UpdateView("FSUMEntity");
        }

        /// <summary>
        /// Rounds a quantity up to the next whole multiple of the batch size: 23 with batch 10
        /// becomes 23 − 3 + 10 = 30, and 30 stays 30. A batch size of 0 or less returns the
        /// quantity unchanged.
        /// </summary>
        private decimal RoundQtyByMinBatchQty(decimal qty, decimal minBatchQty)
        {
            if (minBatchQty <= 0m)
            {
                return qty;
            }
            decimal num = qty;
            // For a negative quantity the C# remainder is negative or zero (−7 % 10 = −7), so the
            // test below fails and negative quantities come back unchanged.
            decimal batchRemainder = num % minBatchQty;
            if (batchRemainder > 0m)
            {
                num = qty - batchRemainder + minBatchQty;
            }
            return num;
        }

        /// <summary>
        /// For parent row rowIndex and its new base issue quantity, recomputes every linked
        /// detail's base and entry application quantities and its not-picked quantities. Unit
        /// conversion rates for all distinct material/unit pairs are fetched in one batch call.
        /// </summary>
        private void CalDetailEntryQty(decimal baseIssueQty, int rowIndex, Dictionary<string, IGrouping<string, DynamicObject>> dicDetailEntityCollection)
        {
            decimal value = MFGBillUtil.GetValue<decimal>(base.View.Model, "FBaseIssueNoticedQty", rowIndex, 0m, null);
            decimal basePrdQty = MFGBillUtil.GetValue<decimal>(base.View.Model, "FBasePrdQty", rowIndex, 0m, null);
            string parentMoBillNo = MFGBillUtil.GetValue<string>(base.View.Model, "FMOBILLNO1", rowIndex, null, null);
            int parentMoEntrySeq = MFGBillUtil.GetValue<int>(base.View.Model, "FMoEntrySeq", rowIndex, 0, null);
            // Looks up details by "MO number|MO sequence" of the parent. TryGetValue leaves the
            // grouping null when absent, and a parent with no details is ignored.
            dicDetailEntityCollection.TryGetValue($"{parentMoBillNo}|{parentMoEntrySeq}", out IGrouping<string, DynamicObject> parentDetailRows);
            if (parentDetailRows == null)
            {
                return;
            }
            Entity entryEntity = base.View.BusinessInfo.GetEntity("FDetailEntity");
            DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(entryEntity);
            // Only details whose entry unit differs from the base unit need a conversion rate.
            List<DynamicObject> list = (from w in parentDetailRows
                                        where w.GetDynamicValue("UnitID_Id", 0L) != w.GetDynamicValue("BaseUnitID_Id", 0L)
                                        select w).ToList();
            Dictionary<long, UnitConvert> dictionary = new Dictionary<long, UnitConvert>();
            List<string> unitKeys = new List<string>();
            if (!ListUtils.IsEmpty(list))
            {
                List<GetUnitConvertRateArgs> rateArgs = new List<GetUnitConvertRateArgs>();
                foreach (DynamicObject item in list)
                {
                    // Each distinct pair is keyed "masterId_baseUnit_entryUnit", e.g. "7_1_2", and
                    // its position in unitKeys becomes the request's primary key, so the rate for
                    // that key is found later by the same index.
                    string text = $"{item.GetDynamicValue<DynamicObject>("MATERIALID", null).GetDynamicValue("MsterId", 0L)}_{item.GetDynamicValue("BaseUnitID_Id", 0L)}_{item.GetDynamicValue("UnitID_Id", 0L)}";
                    if (!unitKeys.Contains(text))
                    {
                        unitKeys.Add(text);
                    }
                }
                foreach (string unitKey in unitKeys)
                {
                    // The key is split back into its three ids: master id, source (base) unit and
                    // destination (entry) unit.
                    string[] array = unitKey.Split(new string[1]
                    {
                        "_"
                    }, StringSplitOptions.RemoveEmptyEntries);
                    GetUnitConvertRateArgs rateArg = new GetUnitConvertRateArgs
                    {
                        PrimaryKey = unitKeys.IndexOf(unitKey),
                        MasterId = array[0].ConvertTo(0L),
                        SourceUnitId = array[1].ConvertTo(0L),
                        DestUnitId = array[2].ConvertTo(0L)
                    };
                    rateArgs.Add(rateArg);
                }
                // The service returns rates keyed by each request's PrimaryKey, which is the
                // unitKeys index.
                dictionary = UnitConvertServiceHelper.GetUnitConvertRateList(base.Context, rateArgs);
            }
            foreach (DynamicObject detailItem in parentDetailRows)
            {
                decimal detailBaseGoodReQty = detailItem.GetDynamicValue("BaseGoodReQty", 0m);
                decimal detailBaseBadReQty = detailItem.GetDynamicValue("BaseBadReQty", 0m);
                decimal detailBaseReturnQty = detailItem.GetDynamicValue("BaseReturnQty", 0m);
                decimal detailBaseMustQty = detailItem.GetDynamicValue("BaseMustQty", 0m);
                decimal detailBaseChildIssuedQty = detailItem.GetDynamicValue("BaseChildIssuedQty", 0m);
                detailItem.GetDynamicValue("Seq", 0);
                // Base application = (noticed + new) × base must / base production − child issued
                // + good return + bad return − return. Noticed 0, new 4, must 20, production 8,
                // issued 3, bad return 1 give 10 − 3 + 1 = 8. A production quantity of 0 makes the
                // decimal division throw.
                decimal num = (value + baseIssueQty) * detailBaseMustQty / basePrdQty - detailBaseChildIssuedQty + detailBaseGoodReQty + detailBaseBadReQty - detailBaseReturnQty;
                DynamicObject dynamicObject = detailItem.GetDynamicValue<DynamicObject>("BaseUnitID", null);
                if (!ObjectUtils.IsNullOrEmpty(dynamicObject))
                {
                    long detailUnitPrecision = dynamicObject.GetDynamicObjectItemValue("Precision", 0L);
                    string detailUnitRoundType = dynamicObject.GetDynamicObjectItemValue("RoundType", (string)null);
                    // Rounding uses the detail's base unit precision and round type, and is
                    // skipped when the row has no base unit object.
                    num = RoundQty(num, detailUnitPrecision, detailUnitRoundType);
                }
                // Negative results are clamped to 0, so over-issued children show no application
                // quantity rather than a negative one.
                num = ((num < 0m) ? 0m : num);
                detailItem.SetDynamicObjectItemValue("BaseAppQty", num);
                long detailUnitId = detailItem.GetDynamicValue("UnitID_Id", 0L);
                long detailBaseUnitId = detailItem.GetDynamicValue("BaseUnitID_Id", 0L);
                if (detailUnitId != detailBaseUnitId)
                {
                    string key = $"{detailItem.GetDynamicValue<DynamicObject>("MATERIALID", null).GetDynamicValue("MsterId", 0L)}_{detailItem.GetDynamicValue("BaseUnitID_Id", 0L)}_{detailItem.GetDynamicValue("UnitID_Id", 0L)}";
                    long index = unitKeys.IndexOf(key);
                    // Finds the rate by the same unitKeys index that served as the request's
                    // PrimaryKey. An empty rate leaves the entry quantity equal to the base
                    // quantity.
                    UnitConvert unitConvert = dictionary[index];
                    if (!ObjectUtils.IsNullOrEmpty(unitConvert))
                    {
                        detailItem.SetDynamicObjectItemValue("AppQty", unitConvert.ConvertQty(num));
                    }
                    else
                    {
                        detailItem.SetDynamicObjectItemValue("AppQty", num);
                    }
                }
                else
                {
                    detailItem.SetDynamicObjectItemValue("AppQty", num);
                }
                decimal detailAppQtyNow = detailItem.GetDynamicValue("AppQty", 0m);
                decimal detailActPickedQty = detailItem.GetDynamicValue("ActPickedQty", 0m);
                decimal detailBaseActPicked = detailItem.GetDynamicValue("BaseActPickedQty", 0m);
                int detailRowIndex = entityDataObject.IndexOf(detailItem);
                ((IDynamicFormModel)base.View.Model).BeginIniti();
                // Base not-picked is the clamped application minus base actually picked; the
                // entry-unit figure uses the converted application quantity minus actually picked.
                base.View.Model.SetValue("FBaseNoPickedQty", (num < 0m) ? 0m : (num - detailBaseActPicked), detailRowIndex);
                base.View.Model.SetValue("FNoPickedQty", (detailAppQtyNow < 0m) ? 0m : (detailAppQtyNow - detailActPickedQty), detailRowIndex);
                ((IDynamicFormModel)base.View.Model).EndIniti();
                base.View.UpdateView("FBaseNoPickedQty", detailRowIndex);
                base.View.UpdateView("FNoPickedQty", detailRowIndex);
                base.View.UpdateView("FAppQty", detailRowIndex);
                base.View.UpdateView("FBaseAppQty", detailRowIndex);
            }
        }

        /// <summary>
        /// Checks that the user holds the given permission item on the issue notice form for the
        /// bill's main organisation. Without a main-org field it returns true; otherwise a missing
        /// permission shows an error naming the organisation and returns false.
        /// </summary>
        private bool ValidatePermission()
        {
            bool result = true;
            string text = "";
            OrgField orgField = (from p in base.View.BillBusinessInfo.GetFieldList()
                                 where p is OrgField && ((OrgField)p).IsMainOrg == 1
                                 select p as OrgField).FirstOrDefault();
            long num = 0L;
            if (!ObjectUtils.IsNullOrEmpty(orgField))
            {
                // When the org field is empty, name stays "" and id stays 0, so the check runs
                // against organisation 0.
                if (base.View.Model.GetValue(orgField.Key) is DynamicObject dynamicObject)
                {
                    text = Convert.ToString(dynamicObject["Name"]);
                    num = Convert.ToInt64(dynamicObject["Id"]);
                }
                Context context = base.Context;
                BusinessObject businessObject = new BusinessObject();
                businessObject.Id = "PRD_ISSUEMTRNOTICE";
                List<long> permissionOrg = PermissionServiceHelper.GetPermissionOrg(context, businessObject, "63edc620f3f324");
                if (!permissionOrg.Contains(Convert.ToInt64(num)))
                {
                    base.View.ShowErrMessage(string.Format(ResManager.LoadKDString("您在【{0}】组织下没有【发料通知单】的【发料】权限！", "015078000028667", SubSystemType.MFG, new object[0]), text));
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Opens the issue material form only after these checks, in this order: issue permission
        /// for the org, add permission on the pick-material form, at least one selected summary
        /// row, some quantity left to issue, summary units matching stock units, and interactive
        /// picking enabled when serial-managed materials are present.
        /// </summary>
        private void ShowIssueMtrlPlat()
        {
            if (!ValidatePermission())
            {
                return;
            }
            Context context = base.View.Context;
            BusinessObject businessObject = new BusinessObject();
            businessObject.Id = "PRD_PickMtrl";
            PermissionAuthResult permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(context, businessObject, "fce8b1aca2144beeb3c6655eaf78bc34");
            if (!permissionAuthResult.Passed)
            {
                base.View.ShowErrMessage(ResManager.LoadKDString("当前用户没有领料单的新增权限,不允许发料", "015078000038951", SubSystemType.MFG, new object[0]));
                return;
            }
            // Only summary rows the user ticked (IsSelected) are considered for issuing.
            List<DynamicObject> dynamicObjectCollection = (from w in IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(this.Model.DataObject, "SUMEntity", (DynamicObjectCollection)null)
                                                           where IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<bool>(w, "IsSelected", false)
                                                           select w).ToList();
            if (ListUtils.IsEmpty(dynamicObjectCollection))
            {
                this.View.ShowMessage(ResManager.LoadKDString("汇总明细中，请勾选发料行！", "015078000017898", SubSystemType.MFG, new object[0]));
                return;
            }
            // A ticked row is kept only while its plan exceeds its actual issue in the summary
            // unit, e.g. plan 10 with 10 issued is dropped.
            dynamicObjectCollection = (from w in dynamicObjectCollection
                                       where w.GetDynamicValue("PlanIssueQty", (decimal)0) > w.GetDynamicValue("ActIssueQty", (decimal)0)
                                       select w).ToList();
            if (ListUtils.IsEmpty(dynamicObjectCollection))
            {
                this.View.ShowMessage(ResManager.LoadKDString("汇总明细中所选行已发料完成，没有可发料数量！", "015078000017899", SubSystemType.MFG, new object[0]));
                return;
            }
            bool unitMismatch = false;
            string text = string.Empty;
            // Loads the materials of the remaining rows so their stock unit can be compared with
            // each row's summary unit.
            List<object> list = (from s in dynamicObjectCollection select s.GetDynamicValue("ChildMtr_Id", (object)null)).ToList();
            FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "BD_MATERIAL", true);
            DynamicObject[] array = MFGServiceHelper.LoadWithCache(base.Context, list.ToArray(), formMetadata.BusinessInfo.GetDynamicObjectType(), false, (OperateOption)null);
            Dictionary<long, IGrouping<long, DynamicObject>> dictionary = (from g in array
                                                                           group g by g.GetDynamicValue("Id", 0L) into d
                                                                           select d).ToDictionary((IGrouping<long, DynamicObject> x) => x.Key);
            foreach (DynamicObject item in dynamicObjectCollection)
            {
                long dynamicValue = item.GetDynamicValue("ChildMtr_Id", 0L);
                if (!dictionary.TryGetValue(dynamicValue, out var value))
                {
                    continue;
                }
                DynamicObject dynamicObject = value.FirstOrDefault();
                if (!ObjectUtils.IsNullOrEmpty(dynamicObject))
                {
                    DynamicObject firstMaterialStock = dynamicObject.GetDynamicValue<DynamicObjectCollection>("MaterialStock", (DynamicObjectCollection)null).FirstOrDefault();
                    long platStoreUnitId = firstMaterialStock.GetDynamicValue("StoreUnitID_Id", 0L);
                    long platSumUnitId = item.GetDynamicValue("SumUnitId_Id", 0L);
                    if (platStoreUnitId != platSumUnitId)
                    {
                        int mismatchSeq = item.GetDynamicValue("Seq", 0);
                        // Sequence numbers of mismatching rows are joined, e.g. "1,3,", and
                        // trimmed to "1,3" for the message that tells the user to run the unit
                        // update first.
                        text = text + mismatchSeq + ",";
                        unitMismatch = true;
                    }
                }
            }
            if (unitMismatch)
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("汇总明细中第{0}行对应的单位与物料的库存单位不一致，请先点击汇总明细菜单上的更新单位按钮，再进行发料操作！", "015078000012564", SubSystemType.MFG, new object[0]), text.Trim(',')));
                return;
            }
            DynamicObject parameterData = this.View.Model.ParameterData;
            bool interPickMtrl = false;
            if (!ObjectUtils.IsNullOrEmpty(parameterData))
            {
                interPickMtrl = parameterData.GetDynamicObjectItemValue("InterPickMtrl", false);
            }
            // The serial-number check covers the materials of all detail rows, not only those
            // behind the selected summary rows.
            List<DynamicObject> detailMaterials = (from s in this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("DetailEntity", (DynamicObjectCollection)null)
                                         select s.GetDynamicValue<DynamicObject>("MATERIALID", (DynamicObject)null)).ToList();
            string snMaterialNumbers = string.Empty;
            bool hasSNMaterial = false;
            List<long> snMaterialIds = new List<long>();
            foreach (DynamicObject detailMaterial in detailMaterials)
            {
                long snMaterialId = detailMaterial.GetDynamicValue("Id", 0L);
                // Serial management is read from the material's first MaterialStock entry. Each
                // material number is listed once even when several details share it.
                if (((DynamicObjectCollection)detailMaterial["MaterialStock"])[0].GetDynamicValue("IsSNManage", false))
                {
                    hasSNMaterial = true;
                    if (!snMaterialIds.Contains(snMaterialId))
                    {
                        snMaterialIds.Add(snMaterialId);
                        snMaterialNumbers = snMaterialNumbers + detailMaterial.GetDynamicValue("Number", (string)null) + ",";
                    }
                }
            }
            snMaterialNumbers = snMaterialNumbers.TrimEnd(',');
            if (hasSNMaterial && !interPickMtrl)
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("发料通知单子项明细中物料编码为{0}启用了序列号管理,请选择交互式领料参数", "015078000038952", SubSystemType.MFG, new object[0]), snMaterialNumbers));
                return;
            }
            DynamicObject dataObject = this.View.Model.DataObject;
            // Row index -1 reads the header-level production organisation.
            long num = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId", -1, 0L, null);
            List<DynamicObject> checkedStocks = (from w in this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("STOCK", (DynamicObjectCollection)null)
                                         where w.GetDynamicValue("Check", false)
                                         select w).ToList();
            // Only details with a positive application quantity are handed to the issue form.
            List<DynamicObject> detailsToIssue = (from w in this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("DetailEntity", (DynamicObjectCollection)null)
                                         where w.GetDynamicValue("AppQty", (decimal)0) > (decimal)0
                                         select w).ToList();
            // The issue form opens in a new main tab and receives the filtered details, the
            // checked stock rows, the organisation, the selected summary rows, the whole notice
            // data object and the interactive-picking flag.
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            dynamicFormShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            dynamicFormShowParameter.FormId = "PRD_IssueMtrl";
            dynamicFormShowParameter.CustomComplexParams.Add("PPBOMDatas", detailsToIssue);
            dynamicFormShowParameter.CustomComplexParams.Add("StockDatas", checkedStocks);
            dynamicFormShowParameter.CustomComplexParams.Add("PrdOrgId", num);
            dynamicFormShowParameter.CustomComplexParams.Add("SumPPBomDatas", dynamicObjectCollection);
            dynamicFormShowParameter.CustomComplexParams.Add("IssueNoticeData", dataObject);
            dynamicFormShowParameter.CustomComplexParams.Add("InterPickMtrl", interPickMtrl);
            // When the issue form closes, the notice is refreshed first and then saved, so the
            // save works from the refreshed data.
            this.View.ShowForm(dynamicFormShowParameter, delegate (FormResult result)
            {
                this.View.Refresh();
                this.View.Model.Save();
            });
        }

        /// <summary>
        /// Reduces each detail's application quantity by what has actually been picked against its
        /// PPBOM entry, never going below what this notice has already picked. It then rebuilds
        /// summary plans from those figures plus untouched rows, and saves.
        /// </summary>
        private void RecalApplyAmount()
        {
            DynamicObjectCollection recalParentRows = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(this.View.Model.DataObject, "Entity", (DynamicObjectCollection)null);
            DynamicObjectCollection recalDetailRows = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(this.View.Model.DataObject, "DetailEntity", (DynamicObjectCollection)null);
            DynamicObjectCollection recalSumRows = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(this.View.Model.DataObject, "SUMEntity", (DynamicObjectCollection)null);
            if (ListUtils.IsEmpty(recalParentRows) || ListUtils.IsEmpty(recalDetailRows))
            {
                return;
            }
            // Pick data is queried by the distinct PPBOM entry ids of the details. With no pick
            // data at all, nothing is recalculated.
            List<long> list = (from s in recalDetailRows
                               select s.GetDynamicValue("PPBomEntryId", 0L)).Distinct().ToList();
            DynamicObjectCollection pickDataByNoticeEntryIds = IssueMtrlServiceHelper.GetPickDataByNoticeEntryIds(base.Context, list);
            if (ListUtils.IsEmpty(pickDataByNoticeEntryIds))
            {
                return;
            }
            Dictionary<long, IGrouping<long, DynamicObject>> dictionary = (from g in pickDataByNoticeEntryIds
                                                                           group g by g.GetDynamicValue("FPPBOMENTRYID", 0L) into d
                                                                           select d).ToDictionary((IGrouping<long, DynamicObject> x) => x.Key);
            Dictionary<string, decimal> pickedPlanByGroup = new Dictionary<string, decimal>();
            Dictionary<string, decimal> unpickedPlanByGroup = new Dictionary<string, decimal>();
            foreach (DynamicObject item in recalDetailRows)
            {
                // Details whose PPBOM entry has no picks keep their quantities and only add their
                // BaseAppQty to the unpicked total of their group.
                if (!dictionary.TryGetValue(item.GetDynamicValue("PPBomEntryId", 0L), out var value))
                {
                    if (unpickedPlanByGroup.ContainsKey(item.GetDynamicValue<string>("GroupRowId", null)))
                    {
                        string key = item.GetDynamicValue<string>("GroupRowId", null);
                        unpickedPlanByGroup[key] += item.GetDynamicValue("BaseAppQty", (decimal)0);
                    }
                    else
                    {
                        unpickedPlanByGroup.Add(item.GetDynamicValue<string>("GroupRowId", null), item.GetDynamicValue("BaseAppQty", (decimal)0));
                    }
                    continue;
                }
                decimal baseActualPickedQty = 0m;
                // All picks for the PPBOM entry are summed, so the entry's full actual picked
                // quantity is subtracted from this detail.
                foreach (DynamicObject pickRow in value)
                {
                    decimal pickBaseActualQty = pickRow.GetDynamicValue("FBASEACTUALQTY", 0m);
                    baseActualPickedQty += pickBaseActualQty;
                }
                UnitConvert unitConvert = null;
                if (item.GetDynamicValue("UnitID_Id", 0L) != item.GetDynamicValue("BaseUnitID_Id", 0L))
                {
                    GetUnitConvertRateArgs uArgs = new GetUnitConvertRateArgs
                    {
                        MasterId = item.GetDynamicValue<DynamicObject>("MATERIALID", null).GetDynamicValue("msterId", 0L),
                        DestUnitId = item.GetDynamicValue("UnitID_Id", 0L),
                        SourceUnitId = item.GetDynamicValue("BaseUnitID_Id", 0L)
                    };
                    unitConvert = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, uArgs);
                }
                decimal num = 0m;
                // After the first recalculation the stored BaseOldAppQty is the starting point, so
                // repeated runs subtract from the original quantity, not from an already reduced
                // one. Old 0, application 100 and 30 picked give 70.
                num = ((!(item.GetDynamicValue("BaseOldAppQty", 0m) == 0m)) ? (item.GetDynamicValue("BaseOldAppQty", 0m) - baseActualPickedQty) : (item.GetDynamicValue("BaseAppQty", 0m) - baseActualPickedQty));
                decimal d = item.GetDynamicValue("BaseActPickedQty", 0m);
                // The new quantity never drops below this detail's own base picked quantity:
                // max(70, 20) = 70, leaving 50 not picked.
                decimal newBaseAppQty = Math.Max(num, d);
                decimal val = newBaseAppQty - d;
                // The original application quantities are saved once, on the first recalculation,
                // and the flag stops later runs from overwriting them.
                if (!item.GetDynamicValue("IsFirstRecal", false))
                {
                    item.SetDynamicObjectItemValue("BaseOldAppQty", item.GetDynamicValue("BaseAppQty", 0m));
                    item.SetDynamicObjectItemValue("OldAppQty", item.GetDynamicValue("AppQty", 0m));
                    item.SetDynamicObjectItemValue("IsFirstRecal", true);
                }
                item.SetDynamicObjectItemValue("BaseAppQty", newBaseAppQty);
                item.SetDynamicObjectItemValue("AppQty", (unitConvert == null) ? newBaseAppQty : unitConvert.ConvertQty(newBaseAppQty));
                item.SetDynamicObjectItemValue("BaseNoPickedQty", val);
                item.SetDynamicObjectItemValue("NoPickedQty", (unitConvert == null) ? val : unitConvert.ConvertQty(val));
                if (pickedPlanByGroup.ContainsKey(item.GetDynamicValue<string>("GroupRowId", null)))
                {
                    string key2 = item.GetDynamicValue<string>("GroupRowId", null);
                    pickedPlanByGroup[key2] += newBaseAppQty;
                }
                else
                {
                    pickedPlanByGroup.Add(item.GetDynamicValue<string>("GroupRowId", null), newBaseAppQty);
                }
            }
            base.View.UpdateView("FDetailEntity");
            foreach (DynamicObject sumEntryRow in recalSumRows)
            {
                decimal pickedPlanQty = default(decimal);
                // Summary groups with no recalculated detail are left as they are, even if they
                // have unpicked rows.
                if (!pickedPlanByGroup.TryGetValue(sumEntryRow.GetDynamicValue<string>("SumGroupRowId", null), out pickedPlanQty))
                {
                    continue;
                }
                // The minimum-issue batch rounding is applied only to the recalculated part; the
                // unpicked part is added afterwards unrounded.
                pickedPlanQty = GetMinIssueQty(sumEntryRow, recalDetailRows, pickedPlanQty);
                decimal unpickedPlanQty = default(decimal);
                unpickedPlanByGroup.TryGetValue(sumEntryRow.GetDynamicValue<string>("SumGroupRowId", null), out unpickedPlanQty);
                // Base plan = recalculated + unpicked, and base not-issued = plan − base actual
                // issue. 70 + 30 with 40 issued gives a plan of 100 and 60 not issued.
                decimal baseNoIssueQty = pickedPlanQty + unpickedPlanQty - sumEntryRow.GetDynamicValue("BaseActIssueQty", (decimal)0);
                sumEntryRow.SetDynamicObjectItemValue("BasePlanIssueQty", pickedPlanQty + unpickedPlanQty);
                sumEntryRow.SetDynamicObjectItemValue("BaseNoIssueQty", baseNoIssueQty);
                UnitConvert sumUnitConvert = null;
                if (sumEntryRow.GetDynamicValue("SumUnitId_Id", 0L) != sumEntryRow.GetDynamicValue("BaseSumUnitId_Id", 0L))
                {
                    GetUnitConvertRateArgs sumUnitArgs = new GetUnitConvertRateArgs
                    {
                        MasterId = sumEntryRow.GetDynamicValue<DynamicObject>("ChildMtr", null).GetDynamicValue("msterId", 0L),
                        DestUnitId = sumEntryRow.GetDynamicValue("SumUnitId_Id", 0L),
                        SourceUnitId = sumEntryRow.GetDynamicValue("BaseSumUnitId_Id", 0L)
                    };
                    sumUnitConvert = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, sumUnitArgs);
                }
                // The double negation reads as "no rate": without a rate the base figures are
                // copied into the summary-unit fields.
                sumEntryRow.SetDynamicObjectItemValue("PlanIssueQty", (!(sumUnitConvert != null)) ? (pickedPlanQty + unpickedPlanQty) : sumUnitConvert.ConvertQty(pickedPlanQty + unpickedPlanQty));
                sumEntryRow.SetDynamicObjectItemValue("NoIssueQty", (!(sumUnitConvert != null)) ? baseNoIssueQty : sumUnitConvert.ConvertQty(baseNoIssueQty));
            }
            base.View.UpdateView("FSUMEntity");
            base.View.Model.Save();
        }

        /// <summary>
        /// For details of production order entries whose notice quantities add up to the full
        /// production quantity, on bills with IssueType 1, this re-derives the must quantity and
        /// application quantity from current PPBOM data. Summaries are then rebuilt and the bill
        /// saved.
        /// </summary>
        private void RecalApplyAmountAfterChangePpBom()
        {
            DynamicObjectCollection ppbomParentRows = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(this.View.Model.DataObject, "Entity", (DynamicObjectCollection)null);
            DynamicObjectCollection ppbomDetailRows = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(this.View.Model.DataObject, "DetailEntity", (DynamicObjectCollection)null);
            DynamicObjectCollection ppbomSumRows = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(this.View.Model.DataObject, "SUMEntity", (DynamicObjectCollection)null);
            if (ListUtils.IsEmpty(ppbomParentRows) || ListUtils.IsEmpty(ppbomDetailRows))
            {
                return;
            }
            List<long> list = (from s in ppbomDetailRows
                               select s.GetDynamicValue("PPBomEntryId", 0L)).Distinct().ToList();
            // Current PPBOM entry data is read by the distinct PPBOM entry ids. With none
            // returned, nothing is recalculated.
            DynamicObjectCollection ppBomEntryData = IssueMtrlServiceHelper.GetPpBomEntryData(base.Context, list);
            if (ListUtils.IsEmpty(ppBomEntryData))
            {
                return;
            }
            List<long> subBillEntryIdList = (from s in ppbomDetailRows
                                             select s.GetDynamicValue("ID", 0L)).Distinct().ToList();
            // Pick-material rows that originate from this notice's detail entries, grouped by
            // FSRCBIZENTRYID, which equals the detail row ID.
            List<DynamicObject> pickMtrlData = IssueMtrlServiceHelper.GetPickMtrlDatasByIssueEntryId(base.Context, subBillEntryIdList);
            Dictionary<long, IGrouping<long, DynamicObject>> dictionary = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!ListUtils.IsEmpty(pickMtrlData))
            {
                dictionary = (from g in pickMtrlData
                              group g by g.GetDynamicValue("FSRCBIZENTRYID", 0L) into d
                              select d).ToDictionary((IGrouping<long, DynamicObject> x) => x.Key);
            }
            Dictionary<long, IGrouping<long, DynamicObject>> ppBomRowsByEntryId = (from g in ppBomEntryData
                                                                            group g by g.GetDynamicValue("FPPBOMENTRYID", 0L) into d
                                                                            select d).ToDictionary((IGrouping<long, DynamicObject> x) => x.Key);
            Dictionary<string, decimal> changedPlanByGroup = new Dictionary<string, decimal>();
            Dictionary<string, decimal> unchangedPlanByGroup = new Dictionary<string, decimal>();
            bool issueTypeOne = this.Model.DataObject.GetDynamicValue("IssueType", 0) == 1;
            // Parent rows are indexed by "MO number_MO sequence" here, matched below with the
            // detail's MOBILLNO and MOBILLSEQ.
            Dictionary<string, IGrouping<string, DynamicObject>> parentRowsByMoEntry = (from g in ppbomParentRows
                                                                                group g by $"{g.GetDynamicValue<string>("MOBILLNO", null)}_{g.GetDynamicValue("MoEntrySeq", 0)}" into d
                                                                                select d).ToDictionary((IGrouping<string, DynamicObject> x) => x.Key);
            foreach (DynamicObject item in ppbomDetailRows)
            {
                // Details without current PPBOM data keep their quantities and add their
                // BaseAppQty to the unchanged total of their group.
                if (!ppBomRowsByEntryId.TryGetValue(item.GetDynamicValue("PPBomEntryId", 0L), out var value))
                {
                    if (unchangedPlanByGroup.ContainsKey(item.GetDynamicValue<string>("GroupRowId", null)))
                    {
                        string key = item.GetDynamicValue<string>("GroupRowId", null);
                        unchangedPlanByGroup[key] += item.GetDynamicValue("BaseAppQty", (decimal)0);
                    }
                    else
                    {
                        unchangedPlanByGroup.Add(item.GetDynamicValue<string>("GroupRowId", null), item.GetDynamicValue("BaseAppQty", (decimal)0));
                    }
                    continue;
                }
                string key2 = $"{item.GetDynamicValue<string>("MOBILLNO", null)}_{item.GetDynamicValue("MOBILLSEQ", 0)}";
                // A detail with no matching parent row is skipped and counted in neither total.
                if (!parentRowsByMoEntry.TryGetValue(key2, out var parentRows))
                {
                    continue;
                }
                if (parentRows.Count() > 0)
                {
                    DynamicObject firstParentRow = parentRows.FirstOrDefault();
                    // Continues only when the parent's notice plus noticed quantity equals its
                    // production quantity and the header IssueType is 1. Notice 6, noticed 4,
                    // production 10 and IssueType 1 proceed; anything else skips the row.
                    if (firstParentRow.GetDynamicValue("IssueNoticeQty", 0m) + firstParentRow.GetDynamicValue("IssueNoticedQty", 0m) != firstParentRow.GetDynamicValue("PrdQty", 0m) || !issueTypeOne)
                    {
                        continue;
                    }
                }
                decimal d = 0m;
                decimal selPickedQty = 0m;
                decimal goodReturnQty = 0m;
                decimal incDefectReturnQty = 0m;
                decimal returnQty = 0m;
                // Must, selected-picked and the three return quantities are summed over all PPBOM
                // rows returned for this entry.
                foreach (DynamicObject ppBomRow in value)
                {
                    decimal ppbomBaseMustQty = ppBomRow.GetDynamicValue("FBASEMUSTQTY", 0m);
                    d += ppbomBaseMustQty;
                    decimal ppbomBaseSelPickedQty = ppBomRow.GetDynamicValue("FBASESELPICKEDQTY", 0m);
                    selPickedQty += ppbomBaseSelPickedQty;
                    decimal ppbomBaseGoodReturnQty = ppBomRow.GetDynamicValue("FBASEGOODRETURNQTY", 0m);
                    goodReturnQty += ppbomBaseGoodReturnQty;
                    decimal ppbomBaseIncDefectReturnQty = ppBomRow.GetDynamicValue("FBASEINCDEFECTRETURNQTY", 0m);
                    incDefectReturnQty += ppbomBaseIncDefectReturnQty;
                    decimal ppbomBaseReturnQty = ppBomRow.GetDynamicValue("FBASERETURNQTY", 0m);
                    returnQty += ppbomBaseReturnQty;
                }
                long detailRowId = item.GetDynamicValue("ID", 0L);
                if (dictionary.TryGetValue(detailRowId, out var noticePickRows))
                {
                    decimal noticedPickQty = noticePickRows.Sum((DynamicObject s) => s.GetDynamicValue("FBASEACTUALQTY", 0m));
                    // Picks that came from this very detail row are taken out of the PPBOM's
                    // selected-picked total, so only picks made elsewhere reduce this row.
                    selPickedQty -= noticedPickQty;
                }
                item.SetDynamicObjectItemValue("BaseMustQty", d);
                UnitConvert unitConvert = null;
                if (item.GetDynamicValue("UnitID_Id", 0L) != item.GetDynamicValue("BaseUnitID_Id", 0L))
                {
                    GetUnitConvertRateArgs uArgs = new GetUnitConvertRateArgs
                    {
                        MasterId = item.GetDynamicValue<DynamicObject>("MATERIALID", null).GetDynamicValue("msterId", 0L),
                        DestUnitId = item.GetDynamicValue("UnitID_Id", 0L),
                        SourceUnitId = item.GetDynamicValue("BaseUnitID_Id", 0L)
                    };
                    unitConvert = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, uArgs);
                }
                item.SetDynamicObjectItemValue("MustQty", (unitConvert == null) ? d : unitConvert.ConvertQty(d));
                // Must 100, selected-picked 50 of which 20 came from this row (leaving 30), good
                // return 5, defect return 0 and return 2 give 100 − 30 + 5 + 0 − 2 = 73.
                decimal d7 = d - selPickedQty + goodReturnQty + incDefectReturnQty - returnQty;
                decimal baseActPickedQty = item.GetDynamicValue("BaseActPickedQty", 0m);
                // The application quantity is kept at least at this detail's base picked quantity:
                // max(73, 20) = 73, leaving 53 not picked.
                decimal num = Math.Max(d7, baseActPickedQty);
                decimal val = num - baseActPickedQty;
                item.SetDynamicObjectItemValue("BaseAppQty", num);
                item.SetDynamicObjectItemValue("AppQty", (unitConvert == null) ? num : unitConvert.ConvertQty(num));
                item.SetDynamicObjectItemValue("BaseNoPickedQty", val);
                item.SetDynamicObjectItemValue("NoPickedQty", (unitConvert == null) ? val : unitConvert.ConvertQty(val));
                if (changedPlanByGroup.ContainsKey(item.GetDynamicValue<string>("GroupRowId", null)))
                {
                    string key3 = item.GetDynamicValue<string>("GroupRowId", null);
                    changedPlanByGroup[key3] += num;
                }
                else
                {
                    changedPlanByGroup.Add(item.GetDynamicValue<string>("GroupRowId", null), num);
                }
            }
            base.View.UpdateView("FDetailEntity");
            foreach (DynamicObject groupSumEntryRow in ppbomSumRows)
            {
                decimal changedPlanQty = default(decimal);
                if (!changedPlanByGroup.TryGetValue(groupSumEntryRow.GetDynamicValue<string>("SumGroupRowId", null), out changedPlanQty))
                {
                    continue;
                }
                // As in RecalApplyAmount, only the changed part is rounded to the minimum issue
                // batch before the unchanged part is added.
                changedPlanQty = GetMinIssueQty(groupSumEntryRow, ppbomDetailRows, changedPlanQty);
                decimal unchangedPlanQty = default(decimal);
                unchangedPlanByGroup.TryGetValue(groupSumEntryRow.GetDynamicValue<string>("SumGroupRowId", null), out unchangedPlanQty);
                decimal groupBaseNoIssueQty = changedPlanQty + unchangedPlanQty - groupSumEntryRow.GetDynamicValue("BaseActIssueQty", (decimal)0);
                groupSumEntryRow.SetDynamicObjectItemValue("BasePlanIssueQty", changedPlanQty + unchangedPlanQty);
                groupSumEntryRow.SetDynamicObjectItemValue("BaseNoIssueQty", groupBaseNoIssueQty);
                UnitConvert groupSumUnitConvert = null;
                if (groupSumEntryRow.GetDynamicValue("SumUnitId_Id", 0L) != groupSumEntryRow.GetDynamicValue("BaseSumUnitId_Id", 0L))
                {
                    GetUnitConvertRateArgs groupSumUnitArgs = new GetUnitConvertRateArgs
                    {
                        MasterId = groupSumEntryRow.GetDynamicValue<DynamicObject>("ChildMtr", null).GetDynamicValue("msterId", 0L),
                        DestUnitId = groupSumEntryRow.GetDynamicValue("SumUnitId_Id", 0L),
                        SourceUnitId = groupSumEntryRow.GetDynamicValue("BaseSumUnitId_Id", 0L)
                    };
                    groupSumUnitConvert = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, groupSumUnitArgs);
                }
                groupSumEntryRow.SetDynamicObjectItemValue("PlanIssueQty", (!(groupSumUnitConvert != null)) ? (changedPlanQty + unchangedPlanQty) : groupSumUnitConvert.ConvertQty(changedPlanQty + unchangedPlanQty));
                groupSumEntryRow.SetDynamicObjectItemValue("NoIssueQty", (!(groupSumUnitConvert != null)) ? groupBaseNoIssueQty : groupSumUnitConvert.ConvertQty(groupBaseNoIssueQty));
            }
            base.View.UpdateView("FSUMEntity");
            base.View.Model.Save();
        }

        /// <summary>
        /// Returns val rounded up to the group's minimum issue batch in base units when any detail
        /// in the summary's group has ISMinIssueQty. Otherwise val is returned unchanged.
        /// </summary>
        private decimal GetMinIssueQty(DynamicObject itemSum, DynamicObjectCollection detailDatas, decimal val)
        {
            string guid = itemSum.GetDynamicValue<string>("SumGroupRowId", null);
            List<DynamicObject> list = (from x in detailDatas
                                        where x.GetDynamicValue<string>("GroupRowId", null) == guid
                                        select x).ToList();
            if (list.Any((DynamicObject a) => a.GetDynamicValue("ISMinIssueQty", false)))
            {
                // Material, minimum-issue settings and base unit come from the group's first
                // detail row and that material's first MaterialProduce entry.
                DynamicObject minMaterial = list.FirstOrDefault().GetDynamicValue<DynamicObject>("MATERIALID", null);
                DynamicObject minMaterialProduce = minMaterial.GetDynamicValue<DynamicObjectCollection>("MaterialProduce", (DynamicObjectCollection)null).FirstOrDefault();
                decimal minIssueQty = minMaterialProduce.GetDynamicValue("MinIssueQty", 0m);
                long minIssueUnitId = minMaterialProduce.GetDynamicValue("MinIssueUnitId_Id", 0L);
                long minBaseUnitId = list.FirstOrDefault().GetDynamicValue("BaseUnitID_Id", 0L);
                long minMasterId = minMaterial.GetDynamicValue("MsterId", 0L);
                GetUnitConvertRateArgs uArgs = new GetUnitConvertRateArgs
                {
                    MasterId = minMasterId,
                    SourceUnitId = minIssueUnitId,
                    DestUnitId = minBaseUnitId
                };
                UnitConvert unitConvertRate = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, uArgs);
                // The minimum issue quantity is converted from its own unit into the base unit
                // first; 2 boxes of 12 give a batch of 24.
                decimal d = unitConvertRate.ConvertQty(minIssueQty);
                val = RoundQtyByMinBatchQty(val, d);
            }
            return val;
        }

        /// <summary>
        /// Only for a new bill created by draw or push with the IsZero parameter set: removes
        /// details with zero base application, then parent rows left without details, then
        /// summaries with zero base plan.
        /// </summary>
        private void IsShowPPBOM(DynamicObjectCollection entityCollection)
        {
            if (base.View.OpenParameter.Status == Kingdee.BOS.Core.Metadata.OperationStatus.ADDNEW && (base.View.OpenParameter.CreateFrom == CreateFrom.Draw || base.View.OpenParameter.CreateFrom == CreateFrom.Push))
            {
                if (IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<bool>(this.View.Model.ParameterData, "IsZero", false))
                {
                    Entity entryEntity = this.View.BusinessInfo.GetEntity("FDetailEntity");
                    DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entryEntity);
                    List<DynamicObject> list = (from w in entityDataObject
                                                where w.GetDynamicValue<decimal>("BaseAppQty", (decimal)0) == (decimal)0
                                                select w).ToList();
                    foreach (DynamicObject item in list)
                    {
                        // Each deletion looks up the current index again, because removing a row
                        // shifts the ones after it.
                        this.View.Model.DeleteEntryRow("FDetailEntity", entityDataObject.IndexOf(item));
                    }
                    List<DynamicObject> orphanParentRows = new List<DynamicObject>();
                    foreach (DynamicObject noticeEntryRow in entityCollection)
                    {
                        string billNo = noticeEntryRow.GetDynamicValue<string>("MOBILLNO", (string)null);
                        int seq = noticeEntryRow.GetDynamicValue<int>("MoEntrySeq", 0);
                        // A parent row counts as orphaned when no remaining detail has its MO
                        // number and sequence.
                        if (!entityDataObject.Any((DynamicObject a) => a.GetDynamicValue<string>("MOBILLNO", (string)null) == billNo && a.GetDynamicValue<int>("MOBILLSEQ", 0) == seq))
                        {
                            orphanParentRows.Add(noticeEntryRow);
                        }
                    }
                    foreach (DynamicObject orphanParentRow in orphanParentRows)
                    {
                        this.View.Model.DeleteEntryRow("FEntity", entityCollection.IndexOf(orphanParentRow));
                    }
                    Entity zeroSumEntity = this.View.BusinessInfo.GetEntity("FSUMEntity");
                    DynamicObjectCollection zeroSumRows = this.View.Model.GetEntityDataObject(zeroSumEntity);
                    List<DynamicObject> zeroPlanSumRows = (from w in zeroSumRows
                                                 where w.GetDynamicValue<decimal>("BasePlanIssueQty", (decimal)0) == (decimal)0
                                                 select w).ToList();
                    foreach (DynamicObject zeroPlanSumRow in zeroPlanSumRows)
                    {
                        this.View.Model.DeleteEntryRow("FSUMEntity", zeroSumRows.IndexOf(zeroPlanSumRow));
                    }
                    this.View.UpdateView("FEntity");
                    this.View.UpdateView("FDetailEntity");
                    this.View.UpdateView("FSUMEntity");
                    // Checked after the deletions. An empty parent collection means every selected
                    // order was fully issued, and the user is told to pick bills again.
                    if (ListUtils.IsEmpty(entityCollection))
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("所选生产订单已全部发完料,请重新选单", "015078000021670", SubSystemType.MFG, new object[0]));
                    }
                }
            }
        }

        /// <summary>
        /// Builds one conversion request per summary row that has a loaded material, from the row's
        /// base summary unit to the material's stock unit, keyed by the summary row Id. The service
        /// is called only when there is at least one request.
        /// </summary>
        private Dictionary<long, UnitConvert> GetUnitConvertRate(DynamicObjectCollection sumPPBomDatas, Dictionary<long, IGrouping<long, DynamicObject>> dicMtrlObjs)
        {
            Dictionary<long, UnitConvert> dictionary = new Dictionary<long, UnitConvert>();
            List<GetUnitConvertRateArgs> list = new List<GetUnitConvertRateArgs>();
            foreach (DynamicObject item in sumPPBomDatas)
            {
                long childMtrlId = item.GetDynamicValue("ChildMtr_Id", 0L);
                if (!dicMtrlObjs.TryGetValue(childMtrlId, out var value))
                {
                    continue;
                }
                List<long> requestedSumRowIds = (from s in list
                                    select s.PrimaryKey).ToList();
                long sumRowEntryId = item.GetDynamicValue("Id", 0L);
                // A summary row Id already requested is not requested again, so rows sharing an Id
                // share one rate.
                if (!requestedSumRowIds.Contains(sumRowEntryId))
                {
                    DynamicObject dynamicObject = value.FirstOrDefault();
                    long rateMaterialId = dynamicObject.GetDynamicValue("ID", 0L);
                    long rateMasterId = dynamicObject.GetDynamicValue("MsterId", 0L);
                    long rateBaseSumUnitId = item.GetDynamicValue("BaseSumUnitId_Id", 0L);
                    // The destination unit is the StoreUnitID of the material's first
                    // MaterialStock entry.
                    DynamicObject stockUnitRecord = dynamicObject.GetDynamicValue<DynamicObjectCollection>("MaterialStock", (DynamicObjectCollection)null).FirstOrDefault();
                    long rateStoreUnitId = stockUnitRecord.GetDynamicValue("StoreUnitID_Id", 0L);
                    list.Add(new GetUnitConvertRateArgs
                    {
                        PrimaryKey = sumRowEntryId,
                        MaterialId = rateMaterialId,
                        MasterId = rateMasterId,
                        SourceUnitId = rateBaseSumUnitId,
                        DestUnitId = rateStoreUnitId
                    });
                }
            }
            if (list.Count > 0)
            {
                dictionary = UnitConvertServiceHelper.GetUnitConvertRateList(base.Context, list);
            }
            return dictionary;
        }

        /// <summary>
        /// Rounds to the given decimal places by round type: "3" rounds half to even, "2"
        /// truncates, and any other number, blank or non-numeric value rounds half away from zero.
        /// At 2 places, 2.345 gives 2.35, 2.34 and 2.34 respectively.
        /// </summary>
        private decimal RoundQty(decimal sourceQty, long precision, string roundType = "")
        {
            RoundMode mode = RoundMode.MidpointAwayFromZero;
            if (!string.IsNullOrWhiteSpace(roundType))
            {
                int num = default(int);
                if (int.TryParse(roundType, out num))
                {
                    switch (num)
                    {
                        case 3:
                            mode = RoundMode.MidpointTowardEven;
                            break;
                        case 2:
                            mode = RoundMode.Truncate;
                            break;
                        default:
                            mode = RoundMode.MidpointAwayFromZero;
                            break;
                    }
                }
            }
            // The precision stored as a long is cast to int for MathUtil.Round.
            return MathUtil.Round(sourceQty, (int)precision, mode);
        }

        /// <summary>
        /// Asks the server to recompute actual picked quantities for this notice (header ID plus
        /// distinct detail IDs), then to update its pick status. Both calls take the same header id
        /// list.
        /// </summary>
        private void RecomputeIssueActPickedQty()
        {
            List<long> list = new List<long>();
            long num = base.View.Model.DataObject.GetDynamicValue("ID", 0L);
            list.Add(num);
            DynamicObjectCollection dynamicValue = base.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("DetailEntity", (DynamicObjectCollection)null);
            List<long> detailEntryIds = new List<long>();
            if (!ListUtils.IsEmpty(dynamicValue))
            {
                // With no detail rows the id list stays empty and only the header id is passed.
                detailEntryIds = (from s in dynamicValue
                         select s.GetDynamicValue("ID", 0L)).Distinct().ToList();
            }
            IssueMtrlServiceHelper.RecomputeIssueActPickedQty(base.Context, list, detailEntryIds);
            IssueMtrlServiceHelper.UpdateIssueMtrlPickStaus(base.Context, list);
        }
    }
}
