/*
 * Extends the production issue-notice list with four behaviours, all driven by the current list
 * selection: rewriting push and track results toward pick-material bills, recalculating
 * application quantities, recomputing outstanding quantities, and opening the issue-material form.
 * The recalculation path starts in ReCalAppQty. It loads the selected notices, fetches pick and
 * material-list data, and builds unit-conversion tables keyed by positions in string lists. It
 * then hands those tables to RecalApplyAmount and RecalApplyAmountAfterChangePpBom; both may
 * rewrite the same detail rows, and the second runs last. Both roll detail quantities into summary
 * rows through GroupRowId and SumGroupRowId, rounding via GetMinIssueQty.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Resource;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	/// <summary>
	/// List plug-in whose handlers all read the list's selected rows. The entry-entity key of the
	/// first selected row decides whether ids come from detail entries or from bill headers.
	/// </summary>
	[Description("生产发料通知单列表插件")]
	public class IssueMtrlNoticeList : BaseControlList
	{
        /// <summary>
        /// For the push-to-pick operation, replaces the default pick-material target with one built
        /// from PRD_PPBOM and maps the selected notice rows to the material-list entries behind
        /// them. The push then links pick rows to those entries. Any other operation is left as the
        /// base class set it.
        /// </summary>
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);
            List<ConvertBillElement> result;
            if (e.ConvertOperation != FormOperationEnum.PRDTOPICK)
            {
                return;
            }
            else
            {
                result = null;
                if (e.Bills != null)
                {
                    // The as-cast keeps the same list object, so the Remove below changes e.Bills
                    // itself. If Bills was not a List, a fresh empty list is used instead, and
                    // e.Bills is untouched until the final assignment.
                    result = (e.Bills as List<ConvertBillElement>);
                }
                if (result == null)
                {
                    result = new List<ConvertBillElement>();
                }
                if (!ListUtils.IsEmpty<ConvertBillElement>(result))
                {
                    // Only the first PRD_PickMtrl element is removed; when none exists,
                    // FirstOrDefault yields null and Remove returns false without changing the
                    // list. The removal happens before the selection checks, so an early return
                    // below still leaves e.Bills without that element whenever result is the same
                    // list.
                    ConvertBillElement convert = (from w in result
                                                  where w.FormID == "PRD_PickMtrl"
                                                  select w).FirstOrDefault<ConvertBillElement>();
                    result.Remove(convert);
                }
                List<string> sourceLinkId = new List<string>();
                // With nothing selected the handler stops here, after the removal above.
                if (ListUtils.IsEmpty<ListSelectedRow>(this.ListView.SelectedRowsInfo))
                {
                    return;
                }
                else
                {
                    string entryKey = this.ListView.SelectedRowsInfo.FirstOrDefault<ListSelectedRow>().EntryEntityKey;
                    // Selections on any other entry entity add no relation; only detail-entry and
                    // order-entry selections are mapped.
                    if (StringUtils.EqualsIgnoreCase(entryKey, "FDetailEntity") || StringUtils.EqualsIgnoreCase(entryKey, "FEntity"))
                    {
                        List<string> tragetLinkId = new List<string>();
                        if (StringUtils.EqualsIgnoreCase(entryKey, "FDetailEntity"))
                        {
                            // For detail-entry selections, the selected entry keys are the target
                            // ids directly, and the service supplies the matching FPPBOMENTRYID
                            // values as source ids.
                            tragetLinkId = this.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues().ToList<string>();
                            DynamicObjectCollection ppbomEntryInfo = IssueMtrlServiceHelper.GetPPBOMTabByPPBOMEntryIds(base.Context,
                                tragetLinkId.Select((string o) => Convert.ToInt64(o)).ToList<long>(), entryKey);
                            sourceLinkId.AddRange((from o in ppbomEntryInfo
                                                   select o["FPPBOMENTRYID"].ToString()).ToList<string>());
                        }
                        else if (StringUtils.EqualsIgnoreCase(entryKey, "FEntity"))
                        {
                            // For order-entry selections, header keys are deduplicated because
                            // several selected entries of one bill repeat its key; selecting three
                            // entries of bill 1001 sends the single id 1001. The service then
                            // returns both the target FENTRYID and the source FPPBOMENTRYID from
                            // the same rows.
                            List<string> pkids = (from o in this.ListView.SelectedRowsInfo.GetPrimaryKeyValues()
                                                  select o).Distinct<string>().ToList<string>();
                            DynamicObjectCollection ppbomEntryInfo = IssueMtrlServiceHelper.GetPPBOMTabByPPBOMEntryIds(base.Context,
                                pkids.Select((string o) => Convert.ToInt64(o)).ToList(), entryKey);
                            tragetLinkId.AddRange((from o in ppbomEntryInfo
                                                   select o["FENTRYID"].ToString()).ToList<string>());
                            sourceLinkId.AddRange((from o in ppbomEntryInfo
                                                   select o["FPPBOMENTRYID"].ToString()).ToList<string>());
                        }
                        // If either id list is empty, no replacement relation is added and e.Bills
                        // stays as modified above.
                        if (ListUtils.IsEmpty<string>(tragetLinkId) || ListUtils.IsEmpty<string>(sourceLinkId))
                        {
                            return;
                        }
                        else
                        {
                            // Loads the conversion rules whose source is PRD_PPBOM for this
                            // operation, keeps only those targeting PRD_PickMtrl, and appends them
                            // to the remaining targets.
                            List<ConvertBillElement> convertBillElement = ConvertServiceHelper.GetConvertBills(base.Context, e.ConvertOperation, "PRD_PPBOM", true);
                            result.AddRange((from w in convertBillElement
                                             where w.FormID.Equals("PRD_PickMtrl")
                                             select w).ToList<ConvertBillElement>());
                            // Every element in the result, not only the appended pick-material
                            // one, receives the same replace relation from PRD_PPBOM source ids to
                            // notice target ids. The inner ToString projections copy the lists as
                            // they are.
                            result.ForEach(delegate (ConvertBillElement o)
                            {
                                e.AddReplaceRelation("PRD_PPBOM", o.FormID, (from k in sourceLinkId
                                                                             select k.ToString()).ToList<string>(), (from k in tragetLinkId
                                                                                                                     select k.ToString()).ToList<string>());
                            });
                            // This assignment is what publishes the list when result was created
                            // fresh above; when result is the original list, it reassigns the same
                            // object.
                            e.Bills = result;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// For the push-track operation, replaces the track result with one pointing at
        /// pick-material entries reached from the selected notice rows. Detail-entry selections use
        /// the selected entry keys directly as notice entry ids. Order-entry selections resolve
        /// FENTRYID through the service. Other entry keys leave the base result unchanged.
        /// </summary>
        public override void OnShowTrackResult(ShowTrackResultEventArgs e)
        {
            base.OnShowTrackResult(e);
            if (e.TrackOperation != FormOperationEnum.PRDTOPICK)
            {
                return;
            }
            BillNode trackResult = e.TrackResult as BillNode;
            List<string> prdEntryIds = new List<string>();
            string entryKey = this.ListView.SelectedRowsInfo.FirstOrDefault<ListSelectedRow>().EntryEntityKey;
            if (StringUtils.EqualsIgnoreCase(entryKey, "FDetailEntity") || StringUtils.EqualsIgnoreCase(entryKey, "FEntity"))
            {
                List<string> pkids = new List<string>();
                if (StringUtils.EqualsIgnoreCase(entryKey, "FDetailEntity"))
                {
                    prdEntryIds = this.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues().ToList<string>();
                }
                else if (StringUtils.EqualsIgnoreCase(entryKey, "FEntity"))
                {
                    pkids = (from o in this.ListView.SelectedRowsInfo.GetPrimaryKeyValues()
                             select o).Distinct<string>().ToList<string>();
                    DynamicObjectCollection ppbomEntryInfo = IssueMtrlServiceHelper.GetPPBOMTabByPPBOMEntryIds(base.Context,
                        pkids.Select((string o) =>
                            Convert.ToInt64(o)).ToList<long>(), entryKey);
                    prdEntryIds.AddRange((from o in ppbomEntryInfo
                                          select o["FENTRYID"].ToString()).ToList<string>());
                }
                // The string ids are converted to long here, so each must parse as a 64-bit
                // integer or Convert.ToInt64 throws.
                e.TrackResult = this.GetReplacedTrackResultForIssue(trackResult,
                    prdEntryIds.Select((string o) =>
                        Convert.ToInt64(o)).ToList<long>(), e.TargetFormKey);
            }
        }
        /// <summary>
        /// Builds a fresh BillNode for the target form and discards the incoming trackResult. Pick
        /// entry ids are looked up from the notice entry ids only when the target form key matches
        /// PRD_PICKMTRL case-insensitively.
        /// </summary>
        protected BillNode GetReplacedTrackResultForIssue(BillNode trackResult, List<long> prdEntryList, string targetFormKey)
        {
            // modifiedLinkData stays empty for any target other than pick material, so the
            // returned node then carries no links.
            List<string> modifiedLinkData = new List<string>();
            string text = targetFormKey.ToUpper();
            if (text != null && text == "PRD_PICKMTRL")
            {
                DynamicObjectCollection pickEntryIds = IssueMtrlServiceHelper.GetPickEntryIdsByPrdEntryIds(this.View.Context, prdEntryList);
                modifiedLinkData.AddRange((from z in pickEntryIds
                                           select z["FENTRYID"].ToString()).ToList<string>());
            }
            trackResult = BillNode.Create(targetFormKey, "", (string)null);
            // The links are the pick entry ids as strings, taken from the FENTRYID column of the
            // service result.
            trackResult.AddLinkCopyData(modifiedLinkData);
            return trackResult;
        }
        /// <summary>
        /// Dispatches three toolbar keys to their handlers after the base handling; unknown keys
        /// and a null key do nothing.
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            string barItemKey;
            if ((barItemKey = e.BarItemKey) != null)
            {
                if (!(barItemKey == "tbIssueMtrl"))
                {
                    if (!(barItemKey == "tbComputeNoPicked"))
                    {
                        if (barItemKey == "tbLReCal")
                        {
                            this.ReCalAppQty();
                        }
                    }
                    else
                    {
                        this.UpdateNoPickedQTY();
                    }
                }
                else
                {
                    this.ShowIssueMtrlPlat();
                }
            }
        }
        /// <summary>
        /// Recalculates application quantities for every selected notice and saves them. It
        /// requires a current row whose primary key parses to a positive long, then loads the full
        /// notice objects. It gathers pick and material-list data keyed by the detail rows'
        /// PPBomEntryId and prepares base-to-business unit rates for detail and summary rows.
        /// Finally it runs the two recalculators, saves, and asks the service to recompute picked
        /// quantities and pick status.
        /// </summary>
        private void ReCalAppQty()
        {
            long selectedPkid = 0L;
            if (this.ListView.CurrentSelectedRowInfo == null || !long.TryParse(this.ListView.CurrentSelectedRowInfo.PrimaryKeyValue, out selectedPkid) || selectedPkid <= 0L)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015078000013547", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                return;
            }

            // All selected header keys are loaded, not just the current row. They are not
            // deduplicated here, unlike updatePkIds further down.
            object[] pkValues = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues().ToList<string>().Select(s => s as object).ToList<object>().ToArray();
            FormMetadata issueMtrlNoticeMeta = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "PRD_ISSUEMTRNOTICE", true);
            DynamicObject[] issueMtrlNoticeDatas = BusinessDataServiceHelper.Load(base.Context, pkValues, issueMtrlNoticeMeta.BusinessInfo.GetDynamicObjectType());
            
            // entryRows holds order entries (Entity) and sumEntryRows holds detail entries
            // (DetailEntity) across all loaded notices. Both queries are deferred and re-enumerate
            // the loaded objects each time they are used.
            var entryRows = from data in issueMtrlNoticeDatas
                            from row in data.GetDynamicValue<DynamicObjectCollection>("Entity", null)
                            select row;
            var sumEntryRows = from data in issueMtrlNoticeDatas
                               from row in data.GetDynamicValue<DynamicObjectCollection>("DetailEntity", null)
                               select row;
            // The method stops with a notice if either entity is empty across the whole selection;
            // one notice with rows in both is enough to continue.
            if (ListUtils.IsEmpty<DynamicObject>(entryRows) || ListUtils.IsEmpty<DynamicObject>(sumEntryRows))
            {
                this.View.ShowMessage(ResManager.LoadKDString("所选择的发料通知单的生产订单明细或子项明细表体为空，不需要重算申请数量", "015078000028255", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                return;
            }
            // The distinct PPBomEntryId values of the detail rows drive both lookups. Pick data
            // feeds RecalApplyAmount and material-list data feeds
            // RecalApplyAmountAfterChangePpBom, and recalculation continues if at least one of
            // them returned rows.
            List<long> entryPkids = (from s in sumEntryRows
                                     select s.GetDynamicValue<long>("PPBomEntryId", 0L)).Distinct<long>().ToList<long>();
            DynamicObjectCollection pickMtrlData = IssueMtrlServiceHelper.GetPickDataByNoticeEntryIds(base.Context, entryPkids);
            DynamicObjectCollection ppbomEntryData = IssueMtrlServiceHelper.GetPpBomEntryData(base.Context, entryPkids);
            if (ListUtils.IsEmpty<DynamicObject>(pickMtrlData) && ListUtils.IsEmpty<DynamicObject>(ppbomEntryData))
            {
                this.View.ShowMessage(ResManager.LoadKDString("所选择的发料通知单通过子项明细的用料清单信息获取其对应的生产用料清单数据以及获取非发料通知单产生的生产领料单数据都为空，不需要重算申请数量", "015078000028256", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                return;
            }
            // Detail row ids are used twice. First they fetch picks made from these notice rows,
            // grouped by FSRCBIZENTRYID so each group matches a detail row ID; later they are
            // passed to RecomputeIssueActPickedQty.
            List<long> sumEntryIds = (from s in sumEntryRows
                                      select s.GetDynamicValue<long>("ID", 0L)).Distinct<long>().ToList<long>();
            List<DynamicObject> pickMtrls = IssueMtrlServiceHelper.GetPickMtrlDatasByIssueEntryId(base.Context, sumEntryIds);
            Dictionary<long, IGrouping<long, DynamicObject>> pickMtrlDics = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!ListUtils.IsEmpty<DynamicObject>(pickMtrls))
            {
                // pickMtrlDics stays empty when no such picks exist, so the later lookups by row
                // ID simply miss.
                pickMtrlDics = pickMtrls.GroupBy((DynamicObject g) => g.GetDynamicValue<long>("FSRCBIZENTRYID", 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key);
            }
            var sumAppEntry = from data in issueMtrlNoticeDatas
                              from row in data.GetDynamicValue<DynamicObjectCollection>("SUMEntity", null)
                              select row;
            // Only rows whose business unit differs from the base unit need a rate; rows with
            // equal units get identical base and business quantities in the recalculators.
            List<DynamicObject> needConvertRows = (from w in sumEntryRows
                                                   where w.GetDynamicValue<long>("UnitID_Id", 0L) != w.GetDynamicValue<long>("BaseUnitID_Id", 0L)
                                                   select w).ToList<DynamicObject>();
            Dictionary<long, UnitConvert> dicUnitConvertRate = new Dictionary<long, UnitConvert>();
            List<string> ucKeys = new List<string>();
            if (!ListUtils.IsEmpty<DynamicObject>(needConvertRows))
            {
                List<GetUnitConvertRateArgs> args = new List<GetUnitConvertRateArgs>();
                foreach (DynamicObject rowEntry in needConvertRows)
                {
                    // Each conversion is keyed as master material id, base unit and business unit
                    // joined by underscores: master 500, base unit 10 and unit 20 give
                    // "500_10_20". Duplicates are dropped, so two rows with the same triple share
                    // one request.
                    string ucKey = string.Format("{0}_{1}_{2}",
                        rowEntry.GetDynamicValue<DynamicObject>("MATERIALID", null).GetDynamicValue<long>("MsterId", 0L),
                        rowEntry.GetDynamicValue<long>("BaseUnitID_Id", 0L),
                        rowEntry.GetDynamicValue<long>("UnitID_Id", 0L));
                    if (!ucKeys.Contains(ucKey))
                    {
                        ucKeys.Add(ucKey);
                    }
                }
                foreach (string key in ucKeys)
                {
                    string[] keys = key.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                    // PrimaryKey is the key's position in ucKeys. The recalculators rebuild the
                    // same string and look the rate up by IndexOf, so ucKeys and the returned
                    // table must stay in step. Splitting on underscores works because each part is
                    // a number. Example: "500_10_20" at index 0 becomes MasterId 500, SourceUnitId
                    // 10, DestUnitId 20, PrimaryKey 0.
                    GetUnitConvertRateArgs arg = new GetUnitConvertRateArgs()
                    {
                        PrimaryKey = (long)ucKeys.IndexOf(key),
                        MasterId = keys[0].ConvertTo(0L),
                        SourceUnitId = keys[1].ConvertTo(0L),
                        DestUnitId = keys[2].ConvertTo(0L)
                    };
                    args.Add(arg);
                }
                // The returned rate table is later indexed directly by position, so every key in
                // ucKeys needs an entry in it.
                dicUnitConvertRate = UnitConvertServiceHelper.GetUnitConvertRateList(base.Context, args);
            }
            // Summary rows repeat the same scheme with ChildMtr and the summary unit pair. They
            // use a separate key list, sumUcKeys, and a separate rate table, so an index from one
            // list is never used against the other table.
            List<DynamicObject> needConvertRowSums = (from w in sumAppEntry
                                                      where w.GetDynamicValue<long>("SumUnitId_Id", 0L) != w.GetDynamicValue<long>("BaseSumUnitId_Id", 0L)
                                                      select w).ToList<DynamicObject>();
            Dictionary<long, UnitConvert> dicSumUnitConvertRate = new Dictionary<long, UnitConvert>();
            List<string> sumUcKeys = new List<string>();
            if (!ListUtils.IsEmpty<DynamicObject>(needConvertRowSums))
            {
                List<GetUnitConvertRateArgs> args = new List<GetUnitConvertRateArgs>();
                foreach (DynamicObject rowEntry in needConvertRowSums)
                {
                    string ucKey = string.Format("{0}_{1}_{2}",
                        rowEntry.GetDynamicValue<DynamicObject>("ChildMtr", null).GetDynamicValue<long>("MsterId", 0L),
                        rowEntry.GetDynamicValue<long>("BaseSumUnitId_Id", 0L),
                        rowEntry.GetDynamicValue<long>("SumUnitId_Id", 0L));
                    if (!sumUcKeys.Contains(ucKey))
                    {
                        sumUcKeys.Add(ucKey);
                    }
                }
                foreach (string key in sumUcKeys)
                {
                    string[] keys = key.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                    GetUnitConvertRateArgs arg = new GetUnitConvertRateArgs()
                    {
                        PrimaryKey = (long)sumUcKeys.IndexOf(key),
                        MasterId = keys[0].ConvertTo(0L),
                        SourceUnitId = keys[1].ConvertTo(0L),
                        DestUnitId = keys[2].ConvertTo(0L)
                    };
                    args.Add(arg);
                }
                dicSumUnitConvertRate = UnitConvertServiceHelper.GetUnitConvertRateList(base.Context, args);
            }
            // Order matters when both sources have data. RecalApplyAmount runs first, then
            // RecalApplyAmountAfterChangePpBom overwrites AppQty, NoPickedQty and the summary
            // totals for the detail rows it recalculates.
            if (!ListUtils.IsEmpty<DynamicObject>(pickMtrlData))
            {
                this.RecalApplyAmount(issueMtrlNoticeDatas, dicUnitConvertRate, ucKeys, dicSumUnitConvertRate, sumUcKeys, pickMtrlData);
            }
            if (!ListUtils.IsEmpty<DynamicObject>(ppbomEntryData))
            {
                this.RecalApplyAmountAfterChangePpBom(issueMtrlNoticeDatas, dicUnitConvertRate, ucKeys,
                    dicSumUnitConvertRate, sumUcKeys, ppbomEntryData, pickMtrlDics);
            }
            // Saves the in-memory objects edited by the recalculators. The following service calls
            // receive only ids, deduplicated header keys and detail row ids, and they run after
            // the save.
            BusinessDataServiceHelper.Save(base.Context, issueMtrlNoticeDatas);
            List<long> updatePkIds = (from s in pkValues select Convert.ToInt64(s)).Distinct().ToList<long>();
            IssueMtrlServiceHelper.RecomputeIssueActPickedQty(base.Context, updatePkIds, sumEntryIds);
            IssueMtrlServiceHelper.UpdateIssueMtrlPickStaus(base.Context, updatePkIds);
            // Refresh reloads the list so the recalculated quantities show.
            this.View.Refresh();
        }
        /// <summary>
        /// Recalculates detail application quantities from pick bills, then rebuilds the summary
        /// plan and outstanding quantities for the affected groups. Base quantities are computed
        /// first. Business quantities are derived through the rate found at the position of the
        /// row's key.
        /// </summary>
        private void RecalApplyAmount(DynamicObject[] issueNoticeDatas, Dictionary<long, UnitConvert> dicUnitConvertRate,
            List<string> ucKeys, Dictionary<long, UnitConvert> dicSumUnitConvertRate, List<string> sumUcKeys,
            DynamicObjectCollection pickMtrlDatas)
        {
            // Pick rows are grouped by their material-list entry id; each detail row is matched
            // through its PPBomEntryId.
            Dictionary<long, IGrouping<long, DynamicObject>> dicPickMtrlDatas = pickMtrlDatas.GroupBy((DynamicObject g) => g.GetDynamicValue<long>("FPPBOMENTRYID", 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key);

            foreach (DynamicObject issueNotice in issueNoticeDatas)
            {
                // dicAppQtys sums the new base application quantities of recalculated rows per
                // GroupRowId. itemAllAppQtys sums the unchanged BaseAppQty of rows that had no
                // pick data. A summary row's plan is the two added together.
                Dictionary<string, decimal> dicAppQtys = new Dictionary<string, decimal>();
                Dictionary<string, decimal> itemAllAppQtys = new Dictionary<string, decimal>();
                DynamicObjectCollection entryData = issueNotice.GetDynamicValue<DynamicObjectCollection>("DetailEntity", null);
                DynamicObjectCollection sumData = issueNotice.GetDynamicValue<DynamicObjectCollection>("SUMEntity", null);
                foreach (DynamicObject row in entryData)
                {
                    IGrouping<long, DynamicObject> ppBomEntryPockMtrlDatas;
                    // Rows whose material-list entry has no pick data keep their quantities and
                    // only add their BaseAppQty to their group's unchanged total.
                    if (!dicPickMtrlDatas.TryGetValue(row.GetDynamicValue<long>("PPBomEntryId", 0L), out ppBomEntryPockMtrlDatas))
                    {
                        if (itemAllAppQtys.ContainsKey(row.GetDynamicValue<string>("GroupRowId", null)))
                        {
                            itemAllAppQtys[row.GetDynamicValue<string>("GroupRowId", null)] = itemAllAppQtys[row.GetDynamicValue<string>("GroupRowId", null)] +
                                row.GetDynamicValue<decimal>("BaseAppQty", 0m);
                        }
                        else
                        {
                            itemAllAppQtys.Add(row.GetDynamicValue<string>("GroupRowId", null), row.GetDynamicValue<decimal>("BaseAppQty", 0m));
                        }
                        continue;
                    }
                    else
                    {
                        // baseActualQty totals FBASEACTUALQTY over all pick rows of this
                        // material-list entry.
                        decimal baseActualQty = 0m;
                        foreach (DynamicObject rowMtrl in ppBomEntryPockMtrlDatas)
                        {
                            decimal actualQty = rowMtrl.GetDynamicValue<decimal>("FBASEACTUALQTY", 0m);
                            baseActualQty = baseActualQty + actualQty;
                        }
                        long unitId = row.GetDynamicValue<long>("UnitID_Id", 0L);
                        long baseunitId = row.GetDynamicValue<long>("BaseUnitID_Id", 0L);
                        long mtrlId = row.GetDynamicValue<DynamicObject>("MATERIALID", null).GetDynamicValue<long>("MsterId", 0L);
                        UnitConvert ucInfo = null;
                        if (unitId != baseunitId)
                        {
                            string ucKey = string.Format("{0}_{1}_{2}", mtrlId, baseunitId, unitId);
                            long ucIndex = (long)ucKeys.IndexOf(ucKey);
                            ucInfo = dicUnitConvertRate[ucIndex];
                        }
                        // Once BaseOldAppQty is set, it becomes the starting point, so repeated
                        // runs subtract picks from the original application rather than from an
                        // already reduced one. Example: BaseAppQty 100, old 0, picks 30 gives 70;
                        // a second run again gives 100 - 30 = 70, not 40.
                        decimal waitPickQty = default(decimal);
                        if (row.GetDynamicValue<decimal>("BaseOldAppQty", 0m) == 0m)
                        {
                            waitPickQty = row.GetDynamicValue<decimal>("BaseAppQty", 0m) - baseActualQty;
                        }
                        else
                        {
                            waitPickQty = row.GetDynamicValue<decimal>("BaseOldAppQty", 0m) - baseActualQty;
                        }
                        decimal baseActPickedQty = row.GetDynamicValue<decimal>("BaseActPickedQty", 0m);
                        // The new application never drops below what has already been picked
                        // through the notice, so the outstanding quantity is never negative.
                        // Example: wait 70 with 20 picked gives application 70 and outstanding 50;
                        // wait 10 with 20 picked gives application 20 and outstanding 0.
                        decimal unKnownQty = Math.Max(waitPickQty, baseActPickedQty);
                        decimal noUnkonwActPicked = unKnownQty - baseActPickedQty;
                        // The snapshot is taken only on the first recalculation, after waitPickQty
                        // was computed, so it preserves the pre-recalculation BaseAppQty and
                        // AppQty.
                        if (!row.GetDynamicValue<bool>("IsFirstRecal", false))
                        {
                            row.SetDynamicObjectItemValue("BaseOldAppQty", row.GetDynamicValue<decimal>("BaseAppQty", 0m));
                            row.SetDynamicObjectItemValue("OldAppQty", row.GetDynamicValue<decimal>("AppQty", 0m));
                            row.SetDynamicObjectItemValue("IsFirstRecal", true);
                        }
                        row.SetDynamicObjectItemValue("BaseAppQty", unKnownQty);
                        // AppQty is converted from the base quantity with the base-to-business
                        // rate; without a rate, both columns get the same value.
                        row.SetDynamicObjectItemValue("AppQty", (decimal)((ucInfo == null) ? unKnownQty : ucInfo.ConvertQty(unKnownQty, "")));
                        row.SetDynamicObjectItemValue("BaseNoPickedQty", noUnkonwActPicked);
                        row.SetDynamicObjectItemValue("NoPickedQty", (decimal)((ucInfo == null) ? noUnkonwActPicked : ucInfo.ConvertQty(noUnkonwActPicked, "")));
                        if (dicAppQtys.ContainsKey(row.GetDynamicValue<string>("GroupRowId", null)))
                        {
                            dicAppQtys[row.GetDynamicValue<string>("GroupRowId", null)] = dicAppQtys[row.GetDynamicValue<string>("GroupRowId", null)] + unKnownQty;
                        }
                        else
                        {
                            dicAppQtys.Add(row.GetDynamicValue<string>("GroupRowId", null), unKnownQty);
                        }
                    }
                }
                // Summary rows change only when their SumGroupRowId matched at least one
                // recalculated detail row. Groups made only of unchanged rows keep their stored
                // plan and outstanding quantities.
                foreach (DynamicObject rowSum in sumData)
                {
                    decimal appItemQty = 0m;
                    decimal itemTotalQty = 0m;
                    decimal itemNoIssueQty = 0m;
                    if (dicAppQtys.TryGetValue(rowSum.GetDynamicValue<string>("SumGroupRowId", null), out appItemQty))
                    {
                        // Only the recalculated part is rounded to the minimum issue batch; the
                        // unchanged part is added unrounded and stays 0 when absent. Example:
                        // recalculated 70 with batch 25 rounds to 75. Adding unchanged 30 gives
                        // plan 105, and with 40 already issued the outstanding is 65.
                        appItemQty = this.GetMinIssueQty(rowSum, entryData, appItemQty);
                        itemAllAppQtys.TryGetValue(rowSum.GetDynamicValue<string>("SumGroupRowId", null), out itemTotalQty);
                        itemNoIssueQty = appItemQty + itemTotalQty - rowSum.GetDynamicValue<decimal>("BaseActIssueQty", 0m);
                        rowSum.SetDynamicObjectItemValue("BasePlanIssueQty", appItemQty + itemTotalQty);
                        rowSum.SetDynamicObjectItemValue("BaseNoIssueQty", itemNoIssueQty);
                        long unitIdSum = rowSum.GetDynamicValue<long>("SumUnitId_Id", 0L);
                        long baseunitIdSum = rowSum.GetDynamicValue<long>("BaseSumUnitId_Id", 0L);
                        long mtrlIdSum = rowSum.GetDynamicValue<DynamicObject>("ChildMtr", null).GetDynamicValue<long>("MsterId", 0L);
                        UnitConvert ucInfoSum = null;
                        if (unitIdSum != baseunitIdSum)
                        {
                            string ucKeySum = string.Format("{0}_{1}_{2}", mtrlIdSum, baseunitIdSum, unitIdSum);
                            long ucIndexSum = (long)sumUcKeys.IndexOf(ucKeySum);
                            ucInfoSum = dicSumUnitConvertRate[ucIndexSum];
                        }
                        // The business-unit plan and outstanding values are converted from the
                        // base values with the summary row's own rate.
                        rowSum.SetDynamicObjectItemValue("PlanIssueQty", (decimal)((ucInfoSum == null) ? (appItemQty + itemTotalQty) : ucInfoSum.ConvertQty((appItemQty + itemTotalQty), "")));
                        rowSum.SetDynamicObjectItemValue("NoIssueQty", (decimal)((ucInfoSum == null) ? itemNoIssueQty : ucInfoSum.ConvertQty(itemNoIssueQty, "")));
                    }
                }
            }
        }

        /// <summary>
        /// Recalculates detail application quantities from the current material-list must, picked
        /// and returned quantities, but only for rows whose order meets a condition. It then
        /// rebuilds the affected summary rows as RecalApplyAmount does. Unlike that method, it also
        /// writes MustQty and never touches the old-application snapshot.
        /// </summary>
        private void RecalApplyAmountAfterChangePpBom(DynamicObject[] issueNoticeDatas, Dictionary<long, UnitConvert> dicUnitConvertRate,
            List<string> ucKeys, Dictionary<long, UnitConvert> dicSumUnitConvertRate, List<string> sumUcKeys,
            DynamicObjectCollection ppbomDatas, Dictionary<long, IGrouping<long, DynamicObject>> dicPickMtrlDatas)
        {
            // Material-list rows are grouped by FPPBOMENTRYID and matched to detail rows by
            // PPBomEntryId, as in RecalApplyAmount.
            Dictionary<long, IGrouping<long, DynamicObject>> dicPpbomDatas = ppbomDatas.GroupBy((DynamicObject g) => g.GetDynamicValue<long>("FPPBOMENTRYID", 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key);

            foreach (DynamicObject issueNotice in issueNoticeDatas)
            {
                Dictionary<string, decimal> dicAppQtys = new Dictionary<string, decimal>();
                Dictionary<string, decimal> itemAllAppQtys = new Dictionary<string, decimal>();
                DynamicObjectCollection entryData = issueNotice.GetDynamicValue<DynamicObjectCollection>("Entity", null);
                DynamicObjectCollection entryDetailData = issueNotice.GetDynamicValue<DynamicObjectCollection>("DetailEntity", null);
                DynamicObjectCollection sumEntryDetailData = issueNotice.GetDynamicValue<DynamicObjectCollection>("SUMEntity", null);
                // notNeedComputeMust is true only when IssueType equals "1"; together with the
                // order-quantity test below, it decides whether a row is recalculated.
                bool notNeedComputeMust = issueNotice.GetDynamicValue<string>("IssueType", null) == "1";
                // Order entries are indexed by bill number and entry sequence, such as "ABC_1";
                // detail rows look them up with their MOBILLNO and MOBILLSEQ. Order rows sharing a
                // key fall into one group, and only its first row is examined.
                Dictionary<string, IGrouping<string, DynamicObject>> dicProOrderDatas = entryData.GroupBy((DynamicObject g) => g.GetDynamicValue<string>("MOBILLNO", null) + "_" + g.GetDynamicValue<int>("MoEntrySeq", 0)).ToDictionary((IGrouping<string, DynamicObject> d) => d.Key);

                foreach (DynamicObject row in entryDetailData)
                {
                    IGrouping<long, DynamicObject> deatilPpbomDatas;
                    if (!dicPpbomDatas.TryGetValue(row.GetDynamicValue<long>("PPBomEntryId", 0L), out deatilPpbomDatas))
                    {
                        if (itemAllAppQtys.ContainsKey(row.GetDynamicValue<string>("GroupRowId", null)))
                        {
                            itemAllAppQtys[row.GetDynamicValue<string>("GroupRowId", null)] = itemAllAppQtys[row.GetDynamicValue<string>("GroupRowId", null)] + row.GetDynamicValue<decimal>("BaseAppQty", 0m);
                        }
                        else
                        {
                            itemAllAppQtys.Add(row.GetDynamicValue<string>("GroupRowId", null), row.GetDynamicValue<decimal>("BaseAppQty", 0m));
                        }
                        continue;
                    }
                    else
                    {
                        // A detail row whose order key is not found falls through both branches
                        // and adds nothing to either group total.
                        string key = row.GetDynamicValue<string>("MOBILLNO", null) + "_" + row.GetDynamicValue<int>("MOBILLSEQ", 0);
                        IGrouping<string, DynamicObject> tempgroup = null;
                        if (dicProOrderDatas.TryGetValue(key, out tempgroup))
                        {
                            if (tempgroup.Count() > 0)
                            {
                                DynamicObject tem = tempgroup.FirstOrDefault();
                                // A row is recalculated only when IssueType is "1" and the order's
                                // IssueNoticeQty plus IssueNoticedQty equals PrdQty exactly;
                                // otherwise it keeps its quantities and counts toward the
                                // unchanged total. Example: PrdQty 100 with 60 + 40 qualifies, 60
                                // + 30 does not.
                                if (tem.GetDynamicValue<decimal>("IssueNoticeQty", 0m) + tem.GetDynamicValue<decimal>("IssueNoticedQty", 0m) != tem.GetDynamicValue<decimal>("PrdQty", 0m) || !notNeedComputeMust)
                                {
                                    decimal skippedQty;
                                    itemAllAppQtys.TryGetValue(row.GetDynamicValue<string>("GroupRowId", null), out skippedQty);
                                    itemAllAppQtys[row.GetDynamicValue<string>("GroupRowId", null)] = skippedQty + row.GetDynamicValue<decimal>("BaseAppQty", 0m);
                                    continue;
                                }
                            }
                            decimal mustQty = 0m;
                            decimal selectNum = 0m;
                            decimal returnNum = 0m;
                            decimal badNum = 0m;
                            decimal retNum = 0m;
                            // Must, selected-picked and the three return quantities are summed
                            // over all material-list rows of the entry.
                            foreach (DynamicObject rowMtrl in deatilPpbomDatas)
                            {
                                decimal mustqty = rowMtrl.GetDynamicValue<decimal>("FBASEMUSTQTY", 0m);
                                mustQty += mustqty;
                                decimal selNum = rowMtrl.GetDynamicValue<decimal>("FBASESELPICKEDQTY", 0m);
                                selectNum += selNum;
                                decimal retNum2 = rowMtrl.GetDynamicValue<decimal>("FBASEGOODRETURNQTY", 0m);
                                returnNum += retNum2;
                                decimal badNum2 = rowMtrl.GetDynamicValue<decimal>("FBASEINCDEFECTRETURNQTY", 0m);
                                badNum += badNum2;
                                decimal retNum3 = rowMtrl.GetDynamicValue<decimal>("FBASERETURNQTY", 0m);
                                retNum += retNum3;
                            }
                            long pkId = row.GetDynamicValue<long>("ID", 0L);
                            IGrouping<long, DynamicObject> pickMtrlDataGrp;
                            // Picks raised from this notice row itself are taken out of the
                            // selected-picked total, so only picks made elsewhere reduce the wait
                            // quantity.
                            if (dicPickMtrlDatas.TryGetValue(pkId, out pickMtrlDataGrp))
                            {
                                decimal actPick = pickMtrlDataGrp.Sum(s => s.GetDynamicValue<decimal>("FBASEACTUALQTY", 0m));
                                selectNum -= actPick;
                            }
                            // BaseMustQty is written from the material-list total, and MustQty
                            // gets the same value converted to the business unit.
                            row.SetDynamicObjectItemValue("BaseMustQty", mustQty);
                            long unitId = row.GetDynamicValue<long>("UnitID_Id", 0L);
                            long baseunitId = row.GetDynamicValue<long>("BaseUnitID_Id", 0L);
                            long mtrlId = row.GetDynamicValue<DynamicObject>("MATERIALID", null).GetDynamicValue<long>("MsterId", 0L);
                            UnitConvert ucInfo = null;
                            if (unitId != baseunitId)
                            {
                                string ucKey = string.Format("{0}_{1}_{2}", mtrlId, baseunitId, unitId);
                                long ucIndex = (long)ucKeys.IndexOf(ucKey);
                                ucInfo = dicUnitConvertRate[ucIndex];
                            }
                            row.SetDynamicObjectItemValue("MustQty", (decimal)((ucInfo == null) ? mustQty : ucInfo.ConvertQty(mustQty, "")));
                            // Example: must 100 and selected-picked 60, of which 20 came from this
                            // row, leaves 40. With good returns 5, defect returns 0 and returns 2,
                            // the wait is 100 - 40 + 5 + 0 - 2 = 63. With 20 already picked, the
                            // application becomes 63 and the outstanding 43.
                            decimal waitPickQty = mustQty - selectNum + returnNum + badNum - retNum;
                            decimal baseActPickedQty = row.GetDynamicValue<decimal>("BaseActPickedQty", 0m);
                            decimal unKnownQty = Math.Max(waitPickQty, baseActPickedQty);
                            decimal noUnkonwActPicked = unKnownQty - baseActPickedQty;
                            row.SetDynamicObjectItemValue("BaseAppQty", unKnownQty);
                            row.SetDynamicObjectItemValue("AppQty", (decimal)((ucInfo == null) ? unKnownQty : ucInfo.ConvertQty(unKnownQty, "")));
                            row.SetDynamicObjectItemValue("BaseNoPickedQty", noUnkonwActPicked);
                            row.SetDynamicObjectItemValue("NoPickedQty", (decimal)((ucInfo == null) ? noUnkonwActPicked : ucInfo.ConvertQty(noUnkonwActPicked, "")));
                            if (dicAppQtys.ContainsKey(row.GetDynamicValue<string>("GroupRowId", null)))
                            {
                                dicAppQtys[row.GetDynamicValue<string>("GroupRowId", null)] = dicAppQtys[row.GetDynamicValue<string>("GroupRowId", null)] + unKnownQty;
                            }
                            else
                            {
                                dicAppQtys.Add(row.GetDynamicValue<string>("GroupRowId", null), unKnownQty);
                            }
                        }
                    }
                }
                // The summary rebuild mirrors RecalApplyAmount: only groups with recalculated rows
                // change, and only the recalculated part is rounded by GetMinIssueQty.
                foreach (DynamicObject rowSum in sumEntryDetailData)
                {
                    decimal appItemQty = 0m;
                    decimal itemTotalQty = 0m;
                    decimal itemNoIssueQty = 0m;
                    if (dicAppQtys.TryGetValue(rowSum.GetDynamicValue<string>("SumGroupRowId", null), out appItemQty))
                    {
                        appItemQty = this.GetMinIssueQty(rowSum, entryDetailData, appItemQty);
                        itemAllAppQtys.TryGetValue(rowSum.GetDynamicValue<string>("SumGroupRowId", null), out itemTotalQty);
                        itemNoIssueQty = appItemQty + itemTotalQty - rowSum.GetDynamicValue<decimal>("BaseActIssueQty", 0m);
                        rowSum.SetDynamicObjectItemValue("BasePlanIssueQty", appItemQty + itemTotalQty);
                        rowSum.SetDynamicObjectItemValue("BaseNoIssueQty", itemNoIssueQty);
                        long sumUnitId = rowSum.GetDynamicValue<long>("SumUnitId_Id", 0L);
                        long sumBaseUnitId = rowSum.GetDynamicValue<long>("BaseSumUnitId_Id", 0L);
                        long msterId = rowSum.GetDynamicValue<DynamicObject>("ChildMtr", null).GetDynamicValue<long>("MsterId", 0L);
                        UnitConvert sumConvertRate = null;
                        if (sumUnitId != sumBaseUnitId)
                        {
                            string ucKey = string.Format("{0}_{1}_{2}", msterId, sumBaseUnitId, sumUnitId);
                            long ucIndex = (long)sumUcKeys.IndexOf(ucKey);
                            sumConvertRate = dicSumUnitConvertRate[ucIndex];
                        }
                        rowSum.SetDynamicObjectItemValue("PlanIssueQty", (decimal)((sumConvertRate == null) ? (appItemQty + itemTotalQty) : sumConvertRate.ConvertQty((appItemQty + itemTotalQty), "")));
                        rowSum.SetDynamicObjectItemValue("NoIssueQty", (decimal)((sumConvertRate == null) ? itemNoIssueQty : sumConvertRate.ConvertQty(itemNoIssueQty, "")));
                    }
                }
            }
        }
        /// <summary>
        /// Rounds a group's recalculated base quantity up to the material's minimum issue batch
        /// when any detail row of the group has ISMinIssueQty set; otherwise val is returned
        /// unchanged. The material, its production setting and the base unit all come from the
        /// group's first row, even when a different row carries the flag. The batch size is
        /// converted from its own unit to that base unit before rounding.
        /// </summary>
        private decimal GetMinIssueQty(DynamicObject itemSum, DynamicObjectCollection detailDatas, decimal val)
        {
            string guid = itemSum.GetDynamicValue<string>("SumGroupRowId", null);
            List<DynamicObject> itemRows = (from x in detailDatas where x.GetDynamicValue<string>("GroupRowId", null) == guid select x).ToList<DynamicObject>();
            bool hasMinSetting = itemRows.Any(delegate (DynamicObject a)
            {
                return a.GetDynamicValue<bool>("ISMinIssueQty", false);
            });
            if (hasMinSetting)
            {
                // Production settings are read from the first MaterialProduce row of the material.
                DynamicObject material = itemRows.FirstOrDefault<DynamicObject>().GetDynamicValue<DynamicObject>("MATERIALID", null);
                DynamicObject materialProduct = material.GetDynamicValue<DynamicObjectCollection>("MaterialProduce", null).FirstOrDefault<DynamicObject>();
                decimal minIssueQty = materialProduct.GetDynamicValue<decimal>("MinIssueQty", 0m);
                long minUnitId = materialProduct.GetDynamicValue<long>("MinIssueUnitId_Id", 0L);
                long baseUnitId = itemRows.FirstOrDefault<DynamicObject>().GetDynamicValue<long>("BaseUnitID_Id", 0L);
                long masterId = material.GetDynamicValue<long>("MsterId", 0L);
                GetUnitConvertRateArgs args = new GetUnitConvertRateArgs()
                {
                    MasterId = masterId,
                    SourceUnitId = minUnitId,
                    DestUnitId = baseUnitId
                };
                // The rate is fetched per call, so each flagged summary group makes one conversion
                // request.
                UnitConvert convertInfo = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, args);
                decimal baseMinIssueQty = convertInfo.ConvertQty(minIssueQty, "");
                val = this.RoundQtyByMinBatchQty(val, baseMinIssueQty);
            }
            return val;
        }
        /// <summary>
        /// Rounds qty up to the next multiple of minBatchQty; a zero or negative batch, or an exact
        /// multiple, leaves it unchanged. Example: 70 with 25 has remainder 20 and gives 75; 10.5
        /// with 4 gives 12. Because decimal % takes the sign of qty, a negative qty has a
        /// non-positive remainder and is returned as is.
        /// </summary>
        private decimal RoundQtyByMinBatchQty(decimal qty, decimal minBatchQty)
        {
            if (minBatchQty <= 0m)
            {
                return qty;
            }
            decimal num = qty;
            decimal batchRemainder = num % minBatchQty;
            if (batchRemainder > 0m)
            {
                num = qty - batchRemainder + minBatchQty;
            }
            return num;
        }
        /// <summary>
        /// Recomputes outstanding quantities for all selected notices, in both business and base
        /// units, then saves. Detail rows get application minus picked, and summary rows get plan
        /// minus issued. No clamping is applied, so over-picking yields negative values, and no
        /// quantities are fetched from other bills.
        /// </summary>
        private void UpdateNoPickedQTY()
        {
            long selectedPkid = 0L;
            if (this.ListView.CurrentSelectedRowInfo == null || !long.TryParse(this.ListView.CurrentSelectedRowInfo.PrimaryKeyValue, out selectedPkid) || selectedPkid <= 0L)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015078000013547", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                return;
            }
            object[] pkValues = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues().ToList<string>().Select(s => s as object).ToList<object>().ToArray();
            FormMetadata issueMtrlNoticeMeta = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "PRD_ISSUEMTRNOTICE", true);
            DynamicObject[] issueMtrlNoticeDatas = BusinessDataServiceHelper.Load(base.Context, pkValues, issueMtrlNoticeMeta.BusinessInfo.GetDynamicObjectType());
            foreach (DynamicObject issueMtrl in issueMtrlNoticeDatas)
            {             
                DynamicObjectCollection entryDatas = issueMtrl.GetDynamicValue<DynamicObjectCollection>("DetailEntity", null);
                DynamicObjectCollection sumEntryDatas = issueMtrl.GetDynamicValue<DynamicObjectCollection>("SUMEntity", null);
                foreach (DynamicObject row in entryDatas)
                {
                    decimal appQty = row.GetDynamicValue<decimal>("AppQty", 0m);
                    decimal actPickedQty = row.GetDynamicValue<decimal>("ActPickedQty", 0m);

                    decimal baseAppQty = row.GetDynamicValue<decimal>("BaseAppQty", 0m);
                    decimal baseActPickedQty = row.GetDynamicValue<decimal>("BaseActPickedQty", 0m);

                    // Business and base columns are each computed from their own stored values,
                    // not converted from one another.
                    row.SetDynamicObjectItemValue("NoPickedQty", appQty - actPickedQty);
                    row.SetDynamicObjectItemValue("BaseNoPickedQty", baseAppQty - baseActPickedQty);
                }
                foreach (DynamicObject row in sumEntryDatas)
                {
                    decimal planQty = row.GetDynamicValue<decimal>("PlanIssueQty", 0m);
                    decimal actIssueQty = row.GetDynamicValue<decimal>("ActIssueQty", 0m);

                    decimal basePlanQty = row.GetDynamicValue<decimal>("BasePlanIssueQty", 0m);
                    decimal baseActIssueQty = row.GetDynamicValue<decimal>("BaseActIssueQty", 0m);

                    row.SetDynamicObjectItemValue("NoIssueQty", planQty - actIssueQty);
                    row.SetDynamicObjectItemValue("BaseNoIssueQty", basePlanQty - baseActIssueQty);
                }               
            }
            BusinessDataServiceHelper.Save(base.Context, issueMtrlNoticeDatas);
            this.View.Refresh();
        }

        /// <summary>
        /// Returns false and shows a message when the user lacks the given permission item on the
        /// issue notice in the organization of the first selected row. If that organization cannot
        /// be loaded, no message is shown and the method still returns true.
        /// </summary>
        private bool ValidatePermission()
        {
            bool result = true;
            // Only the first selected row's main organization is checked; ShowIssueMtrlPlat has
            // already limited the selection to one notice.
            long curOrgId = this.ListView.SelectedRowsInfo.FirstOrDefault<ListSelectedRow>().MainOrgId;

            Context currentUserCtx = base.Context;
            List<long> itemOrgList = PermissionServiceHelper.GetPermissionOrg(currentUserCtx, new BusinessObject
            {
                Id = "PRD_ISSUEMTRNOTICE"
            }, "63edc620f3f324");
            bool exists = itemOrgList.Contains(Convert.ToInt64(curOrgId));
            if (!exists)
            {
                List<object> objList = new List<object>
                {
                    curOrgId
                };
                FormMetadata orgMetaData = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "ORG_Organizations", true);
                DynamicObject[] orgObjs = MFGServiceHelper.LoadWithCache(base.Context, objList.ToArray(), orgMetaData.BusinessInfo.GetDynamicObjectType(), false, null);
                if (!ListUtils.IsEmpty<DynamicObject>(orgObjs))
                {
                    DynamicObject orgObj = orgObjs.FirstOrDefault<DynamicObject>();
                    // The organization name for the message is taken in the user's locale.
                    string org = orgObj.GetDynamicValue<LocaleValue>("Name", null)[base.Context.UserLocale.LCID];
                    this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("您在【{0}】组织下没有【发料通知单】的【发料】权限！", "015078000028667", SubSystemType.MFG, new object[0]), org), "", MessageBoxType.Notice);
                    result = false;
                }
            }
            return result;
        }
        /// <summary>
        /// Opens the issue-material form for exactly one selected notice after a chain of checks,
        /// each of which stops with a message. The checks cover the selection, a single notice,
        /// pick-material function permission, organization permission, document state, remaining
        /// quantity, unit consistency and serial-number handling. The form receives filtered rows
        /// of the loaded notice, and the list refreshes when the form closes.
        /// </summary>
        private void ShowIssueMtrlPlat()
        {
            long selectedPkid = 0L;
            if (this.ListView.CurrentSelectedRowInfo == null || !long.TryParse(this.ListView.CurrentSelectedRowInfo.PrimaryKeyValue, out selectedPkid) || selectedPkid <= 0L)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015078000013547", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                return;
            }
            // Header keys are deduplicated, so several entries of one notice count as one notice;
            // two distinct notices are rejected.
            object[] pkValues = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues().ToList<string>().Distinct<string>().Select(s => s as object).ToList<object>().ToArray();
            if (pkValues.Count() > 1)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("生产发料不支持多张发料通知单同时发料", "015078000038953", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                return;
            }
            Context ctx = (Context)this.View.Context;
            // The pick-material function permission is checked for the current user context before
            // the organization permission.
            Kingdee.BOS.Core.Permission.PermissionAuthResult checkPermResult = PermissionServiceHelper.FuncPermissionAuth(ctx, new BusinessObject
            {
                Id = "PRD_PickMtrl"
            }, "fce8b1aca2144beeb3c6655eaf78bc34");
            if (!checkPermResult.Passed)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("当前用户没有领料单的新增权限,不允许发料", "015078000038951", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                return;
            }
            if (!this.ValidatePermission())
            {
                return;
            }
            FormMetadata issueMtrlNoticeMeta = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "PRD_ISSUEMTRNOTICE", true);
            // Only the first loaded object is used, since the selection was reduced to one key
            // above.
            DynamicObject issueMtrlNoticeData = BusinessDataServiceHelper.Load(base.Context, pkValues, issueMtrlNoticeMeta.BusinessInfo.GetDynamicObjectType()).FirstOrDefault<DynamicObject>();
            string closeStatus = issueMtrlNoticeData.GetDynamicValue<string>("CloseStatus", null);
            string cancelStatus = issueMtrlNoticeData.GetDynamicValue<string>("CancelStatus", null);
            string documentStatus = issueMtrlNoticeData.GetDynamicValue<string>("DocumentStatus", null);
            // Issuing continues only when DocumentStatus is "C" and neither CloseStatus nor
            // CancelStatus is "B".
            if (closeStatus == "B" || cancelStatus == "B" || documentStatus != "C")
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("生产发料通知单单据状态不为已审核,关闭状态为已关闭,不允许发料", "015078000038954", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                return;
            }
            // Only summary rows whose plan exceeds the issued quantity are candidates; rows with
            // equal or lower plan are treated as fully issued.
            var furtherRows = from w in issueMtrlNoticeData.GetDynamicValue<DynamicObjectCollection>("SUMEntity", null)
                              where w.GetDynamicValue<decimal>("PlanIssueQty", 0m) > w.GetDynamicValue<decimal>("ActIssueQty", 0m)
                              select w;
            List<DynamicObject> issueDetails = furtherRows.ToList<DynamicObject>();
            // When the user selected summary entries, candidates are narrowed to the selected
            // summary row ids, with the dictionary serving as a lookup set. ToDictionary throws if
            // the same entry id appears twice.
            if (StringUtils.EqualsIgnoreCase("FSUMEntity", this.ListView.CurrentSelectedRowInfo.EntryEntityKey))
            {
                Dictionary<long, string> selectedEntryIds = (from x in this.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues()
                                                             select x.ConvertTo(0L)).ToDictionary((long x) => x, (long x) => string.Empty);
                string EntryKey = null;
                issueDetails = (from t in issueDetails
                                where selectedEntryIds.TryGetValue(t.GetDynamicValue<long>("Id", 0L), out EntryKey)
                                select t).ToList<DynamicObject>();
            }
            if (ListUtils.IsEmpty<DynamicObject>(issueDetails))
            {
                this.View.ShowMessage(ResManager.LoadKDString("汇总明细中所有行已发料完成，没有可发料数量！", "015078000036361", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                return;
            }
            bool isNeedRecalApp = false;
            string errRowIndex = string.Empty;
            // Materials of the candidate rows are loaded through the cache and grouped by id, so
            // repeated materials resolve to one object.
            List<object> mtrlIdList = (from s in issueDetails select s.GetDynamicValue<object>("ChildMtr_Id", null)).ToList<object>();
            FormMetadata mtrlMeta = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "BD_MATERIAL", true);
            DynamicObject[] mtrlObjs = MFGServiceHelper.LoadWithCache(base.Context, mtrlIdList.ToArray(), mtrlMeta.BusinessInfo.GetDynamicObjectType(), false, null);
            Dictionary<long, IGrouping<long, DynamicObject>> dicMtrlObjs = mtrlObjs.GroupBy((DynamicObject g) => g.GetDynamicValue<long>("Id", 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key);
            foreach (DynamicObject issueDetail in issueDetails)
            {
                long mtrlId = issueDetail.GetDynamicValue<long>("ChildMtr_Id", 0L);
                IGrouping<long, DynamicObject> curMtrlObjs;
                if (dicMtrlObjs.TryGetValue(mtrlId, out curMtrlObjs))
                {
                    DynamicObject curMtrl = curMtrlObjs.FirstOrDefault<DynamicObject>();
                    if (!ObjectUtils.IsNullOrEmpty(curMtrl))
                    {
                        DynamicObject stock = curMtrl.GetDynamicValue<DynamicObjectCollection>("MaterialStock", null).FirstOrDefault<DynamicObject>();
                        long mtrlStockUnitId = stock.GetDynamicValue<long>("StoreUnitID_Id", 0L);
                        long sumUnitId = issueDetail.GetDynamicValue<long>("SumUnitId_Id", 0L);
                        // A row whose summary unit differs from the store unit in the material's
                        // first stock setting is collected by its Seq, and all such rows are
                        // reported together. Example: rows 2 and 5 build "2,5,", which is trimmed
                        // to "2,5" in the message.
                        if (mtrlStockUnitId != sumUnitId)
                        {
                            int seq = issueDetail.GetDynamicValue<int>("Seq", 0);
                            errRowIndex = errRowIndex + seq + ",";
                            isNeedRecalApp = true;
                        }
                    }
                }
            }
            if (isNeedRecalApp)
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("该发料通知单上汇总明细中第{0}行对应的单位与物料的库存单位不一致，请打开单据点击汇总明细菜单上的更新单位按钮，再进行发料操作！", "015078000012565", SubSystemType.MFG, new object[0]), errRowIndex.Trim(new char[]
                {
                    ','
                })), MessageBoxType.Notice);
                return;
            }
            // Interactive picking defaults to false when the list has no parameter data.
            DynamicObject orderDayData = this.View.Model.ParameterData;
            bool isInter = false;
            if (!ObjectUtils.IsNullOrEmpty(orderDayData))
            {
                isInter = orderDayData.GetDynamicObjectItemValue<bool>("InterPickMtrl", false);
            }
            List<DynamicObject> materialDatas = (from s in issueMtrlNoticeData.GetDynamicValue<DynamicObjectCollection>("DetailEntity", null)
                                                 select s.GetDynamicValue<DynamicObject>("MATERIALID", null)).ToList<DynamicObject>();
            string childMats = string.Empty;
            bool sn = false;
            List<long> alreadIds = new List<long>();
            // Scans all detail rows, not just the candidate summary rows, and records each
            // serial-managed material number once. Serial-managed materials are accepted only in
            // interactive mode.
            foreach (DynamicObject matRow in materialDatas)
            {
                long materialId = matRow.GetDynamicValue<long>("Id", 0L);
                // Serial management is read from the first MaterialStock row of each material.
                if ((matRow["MaterialStock"] as DynamicObjectCollection)[0].GetDynamicValue<bool>("IsSNManage", false))
                {
                    sn = true;
                    if (!alreadIds.Contains(materialId))
                    {
                        alreadIds.Add(materialId);
                        childMats = childMats + matRow.GetDynamicValue<string>("Number", null) + ",";
                    }
                }
            }
            childMats = childMats.TrimEnd(new char[]
            {
                ','
            });
            if (sn && !isInter)
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("发料通知单子项明细中物料编码为{0}启用了序列号管理,请选择交互式领料参数", "015078000038952", SubSystemType.MFG, new object[0]), childMats), MessageBoxType.Notice);
                return;
            }
            long prdOrgId = issueMtrlNoticeData.GetDynamicValue<long>("PrdOrgId_Id", 0L);
            // Only stock entries with Check set and detail rows with positive AppQty are passed
            // on. The summary rows are the filtered candidates, and the whole notice object is
            // passed as well.
            List<DynamicObject> stockEntrys = (from w in issueMtrlNoticeData.GetDynamicValue<DynamicObjectCollection>("STOCK", null)
                                               where w.GetDynamicValue<bool>("Check", false)
                                               select w).ToList<DynamicObject>();
            List<DynamicObject> ppBomDetails = (from w in issueMtrlNoticeData.GetDynamicValue<DynamicObjectCollection>("DetailEntity", null)
                                                where w.GetDynamicValue<decimal>("AppQty", 0m) > 0m
                                                select w).ToList<DynamicObject>();
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            showParameter.FormId = "PRD_IssueMtrl";
            showParameter.CustomComplexParams.Add("PPBOMDatas", ppBomDetails);
            showParameter.CustomComplexParams.Add("StockDatas", stockEntrys);
            showParameter.CustomComplexParams.Add("PrdOrgId", prdOrgId);
            showParameter.CustomComplexParams.Add("SumPPBomDatas", issueDetails);
            showParameter.CustomComplexParams.Add("IssueNoticeData", issueMtrlNoticeData);
            showParameter.CustomComplexParams.Add("InterPickMtrl", isInter);
            // The callback refreshes the list when the issue form returns, whatever its result.
            this.View.ShowForm(showParameter, delegate (FormResult result)
            {
                this.View.Refresh();
            });
        }
    }
}
