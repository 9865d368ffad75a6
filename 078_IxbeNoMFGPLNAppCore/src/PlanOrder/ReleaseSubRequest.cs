/*
 * Turns released plan orders into subcontract request bills (SUB_SUBREQORDER) and matching
 * subcontract material lists (SUB_PPBOM) through the push conversion, then saves both and moves
 * reservation links onto them. ConvertTarget pushes the orders and fills planner and work group.
 * It then splits large bills, renumbers rows, inserts add-on product rows and applies row
 * defaults. ConvertPpbomDatas pushes the validated orders again for material lists, pairs each
 * list with its request row through link source ids, adds BOM replacement rows, then copies
 * request data into each list and reorders it. SavePpbomItems saves material lists first, confirms
 * and saves request bills, then relinks reservations from plan orders to request rows and material
 * list rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.SUB;
using IxbeNo.MFG.Contracts.ENG;

namespace IxbeNo.MFG.PLN.App.Core.PlanOrder
{
    /// <summary>
    /// 计划订单  投放委外订单
    /// </summary>
    public class ReleaseSubRequest : AbstractBaseRelease
	{
	    #region 继承父类方法及定义

	    /// <summary>
        /// 目标单据动态属性名
        /// </summary>
        protected override string TargetFormId => "SUB_SUBREQORDER";

        /// <summary>
        /// 转成目标单据
        /// </summary>
        protected override IEnumerable<DynamicObject> ConvertTarget(IEnumerable<DynamicObject> releaseItems)
        {
            // Takes the first conversion rule from this form to the request bill. Its null check
            // waits until the selection rows are built, so a missing rule is reported before an
            // empty selection.
            ConvertRuleElement ruleElement = GetConvertRuleByFormId(this.FormId,"SUB_SUBREQORDER").FirstOrDefault();
            List<ListSelectedRow> selectedRows = new List<ListSelectedRow>();
            foreach (DynamicObject dy in releaseItems)
            {
                string primaryKey = dy["Id"].ToString();
                const string entityKey = "PLN_PLANORDER";
                // Each released plan order becomes one selected row keyed by its Id with an empty
                // entry key, so the push converts whole orders rather than chosen entries.
                ListSelectedRow row = new ListSelectedRow(primaryKey, string.Empty, 0, entityKey);
                selectedRows.Add(row);
            }

            // Both guard exceptions carry a new sequential GUID as trace id, and nothing is pushed
            // when either check fails.
            if (ObjectUtils.IsNullOrEmpty(ruleElement))
            {
                string traceId = SequentialGuid.NewGuid().ToString();
                throw new KDBusinessException(traceId,
                    ResManager.LoadKDString("转换规则未启用，请检查IDE中的配置！", "015094000012363",
                        SubSystemType.MFG));
            }

            if (ListUtils.IsEmpty(selectedRows))
            {
                string traceId = SequentialGuid.NewGuid().ToString();
                throw new KDBusinessException(traceId,
                    ResManager.LoadKDString("未获取到需要投放的数据！", "015094000012364", SubSystemType.MFG));
            }

            // Only the first grouping policy of the rule is inspected. A non-blank GroupByField2
            // is rejected with the entry-merge message; later steps read only the first link row
            // of each request entry to find its source plan order.
            ConvertGroupByPolicyElement groupByPolicyElement =
                ruleElement.Policies.FirstOrDefault(w => w is ConvertGroupByPolicyElement) as
                    ConvertGroupByPolicyElement;
            if (!ObjectUtils.IsNullOrEmpty(groupByPolicyElement) &&
                !ObjectUtils.IsNullOrEmptyOrWhiteSpace(groupByPolicyElement.GroupByField2))
            {
                string traceId = SequentialGuid.NewGuid().ToString();
                throw new KDBusinessException(traceId,
                    ResManager.LoadKDString("计划订单投放委外订单转换规则不允许设置分录合并规则，请检查IDE中的配置！",
                        "015094000016642", SubSystemType.MFG));
            }

            PushArgs pushArgs = new PushArgs(ruleElement, selectedRows.ToArray());
            // The target bill type comes from the release options and is requested for every bill
            // of this push.
            pushArgs.TargetBillTypeId = ReleaseOption.SubRequestBillType;
            OperateOption option = OperateOption.Create();
            // Permission validation is switched on through the operate option; CreatePlBom sets
            // the same variable for its own push.
            option.SetVariableValue("ValidatePermission", true);
            ConvertOperationResult convertResult =
                AppServiceContext.ConvertService.Push(this._context, pushArgs, option, true);
            // itemdata is a deferred projection of the push result and is enumerated several times
            // below: for org ids, for the planner loop and in SplitBill.
            var itemdata = convertResult.TargetDataEntities.Select(e => e.DataEntity);
            // Org ids are gathered per bill with duplicates kept, and a missing SubOrgId_Id gives
            // 0. They go with the current user id and "JHY" to GetUserOperatorId, whose rows are
            // matched below by FBIZORGID.
            List<long> orgIds = itemdata.AsEnumerable().Select(s => s.GetDynamicObjectItemValue<long>("SubOrgId_Id", 0)).ToList();
            //根据使用组织\业务类型 获取计划员和工作组  
            DynamicObjectCollection plannerGroup = GetUserOperatorId(_context, _context.UserId, orgIds, "JHY");
            foreach (DynamicObject subBill in itemdata)
            {
                // A planner already filled by the conversion is kept. Only its default work group
                // is copied by GetPlannerGroup, and the org-based lookup below is skipped for that
                // bill.
                long plannerId = subBill.GetDynamicObjectItemValue<long>("PlannerID_Id", 0);
                if (plannerId != 0)
                {
                    GetPlannerGroup(subBill);
                    continue;
                }
                if (!ListUtils.IsEmpty(plannerGroup))
                {
                    long subOrgId = subBill.GetDynamicObjectItemValue<long>("SubOrgId_Id", 0);
                    // The first lookup row whose FBIZORGID equals the bill's SubOrgId_Id wins. Its
                    // FENTRYID becomes the planner, and its Foperatorgroupid becomes the work
                    // group only when fisdefault is 1. Bills with no matching row keep an empty
                    // planner.
                    DynamicObject defaultwork = plannerGroup.Where(w =>
                        w.GetDynamicObjectItemValue<long>("FBIZORGID", 0) ==
                        subOrgId).FirstOrDefault();
                    if (!ObjectUtils.IsNullOrEmpty(defaultwork))
                    {
                        subBill.SetDynamicObjectItemValue("PlannerID_Id",
                            defaultwork.GetDynamicObjectItemValue<long>("FENTRYID", 0));
                        bool isdefault = defaultwork.GetDynamicObjectItemValue<int>("fisdefault",
                            0) == 1;
                        if (isdefault)
                        {
                            subBill.SetDynamicObjectItemValue("WorkGroupId_Id", defaultwork.GetDynamicObjectItemValue<long>("Foperatorgroupid", 0));
                        }
                    }
                }
            }

            // Splitting happens before the per-bill renumbering below, so each split bill gets its
            // own Seq run starting at 1.
            var splitBillList = SplitBill(itemdata);
            // Only plan orders with a positive BomId_Id contribute BOM ids, and duplicates are
            // removed before loading.
            List<object> ppbomBomIds = releaseItems.Where(p => p.GetDynamicObjectItemValue<long>("BomId_Id", 0) > 0)
                .Select(p => p["BomId_Id"]).ToList();
            FormMetadata bomFormInfo = GetFormMetadataByFormId("ENG_BOM");
            Dictionary<long, DynamicObject> bomDataDict = new Dictionary<long, DynamicObject>();
            List<string> selProperties = new List<string> { "FTASKIDCOBY", "FPPROCESSID", "FCOSTRATECOBY" };
            // The BOM is loaded with only the co-product task, process and cost-rate fields that
            // CreateAddOnProduct reads. When no plan order has a BOM, the dictionary stays empty
            // and no add-on rows are created.
            BusinessInfo bomBusinessInfo = bomFormInfo.BusinessInfo.GetSubBusinessInfo(selProperties);
            if (!ListUtils.IsEmpty(ppbomBomIds))
            {
                //bom数据
                DynamicObject[] bomDatas =AppServiceContext.ViewService.LoadWithCache(
                    this._context, ppbomBomIds.Distinct().ToArray(), bomBusinessInfo.GetDynamicObjectType());
                bomDataDict = bomDatas.ToDictionary(p => Convert.ToInt64(p["Id"]));
            }

            // Released plan orders are keyed by their Id text, which is how request link rows
            // carry SBillId. A repeated Id in releaseItems would make ToDictionary throw.
            Dictionary<string, DynamicObject> plan_bill_dataDict = releaseItems.ToDictionary(p => p["Id"].ToString());
            foreach (DynamicObject obj in splitBillList)
            {
                SubReqBillView subReBill = (SubReqBillView)obj;
                // A blank or "Z" document status on a converted bill is replaced with "A"; other
                // statuses stay as the conversion set them.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(subReBill.DocumentStatus) ||
                    StringUtils.EqualsIgnoreCase(subReBill.DocumentStatus, "Z"))
                {
                    subReBill.DocumentStatus = "A";
                }

                // entryRows rebuilds the row order so each main row is followed directly by its
                // add-on rows. count runs across both kinds: with two main rows and two add-ons on
                // the first, Seq becomes 1, 2, 3 for the first group and 4 for the second main
                // row.
                List<DynamicObject> entryRows = new List<DynamicObject>();
                var tree = subReBill.TreeEntityList;
                int count = 0;
                foreach (SubReqBillView.TreeEntity entry in tree)
                {
                    // Seq and RowId are reassigned here, overriding the Seq values SplitBill set.
                    // RowId uses the 32-digit "N" format and is what add-on rows store as
                    // ParentRowId.
                    entry.Seq = ++count;
                    entry.RowId = SequentialGuid.NewGuid().ToString("N");
                    // GetGroupNo is called with the whole tree for each main row; add-on rows copy
                    // their main row's group instead.
                    entry.Group = GetGroupNo(tree);
                    // Main rows get cost rate 100 before CreateAddOnProduct copies them, so an
                    // add-on row keeps 100 unless its BOM co-product row supplies a rate.
                    entry.CostRate = 100;
                    entryRows.Add((DynamicObject)entry);
                    SubReqBillView.FTreeEntity_Link entryLink = entry.FTreeEntity_LinkList.FirstOrDefault();
                    // Rows with no link row, or whose source plan order is not among the released
                    // items, keep the renumbering and defaults but get no CreateType and no add-on
                    // rows.
                    if (entryLink == null)
                    {
                        continue;
                    }

                    PlanOrderBillView srcPlanBillView = FindSrcBillView(plan_bill_dataDict,
                        Convert.ToString(entryLink.DataEntity["SBillId"]));
                    if (srcPlanBillView == null)
                    {
                        continue;
                    }

                    string srcBillType = GetSrcBillType(srcPlanBillView);
                    // CreateType is "4" when GetSrcBillType returns "0" and "3" for any other
                    // value.
                    entry.CreateType = srcBillType.Equals("0") ? "4" : "3";
                    DynamicObject bomData = null;
                    // Add-on rows are built only when the source order's BOM was loaded; one copy
                    // of this row is made per co-product row of the plan order.
                    if (bomDataDict.TryGetValue(srcPlanBillView.BomId_Id, out bomData))
                    {
                        BomView bomView = (BomView)bomData;
                        IEnumerable<DynamicObject> addOnProducts =
                            CreateAddOnProduct((DynamicObject)srcPlanBillView, entry, bomView);
                        if (!ListUtils.IsEmpty(addOnProducts))
                        {
                            addOnProducts.ToList().ForEach(addOn =>
                            {
                                // Add-on rows take the next Seq values after their main row, and
                                // the shared count carries on to the next main row.
                                addOn["Seq"] = ++count;
                                entryRows.Add(addOn);
                            });
                        }
                    }
                }

                // The tree is emptied and refilled from entryRows, so the bill holds main and
                // add-on rows in the new order.
                tree.Clear();
                foreach (DynamicObject item in entryRows)
                {
                    tree.Add((SubReqBillView.TreeEntity)item);
                }

                // Defaults run on the rebuilt tree, so add-on rows also get stock-in limits, stock
                // defaults and remaining quantities.
                SetSubDefaultValue(tree);
            }

            // Returns the split bills rather than itemdata, so a bill over the configured row
            // limit reaches the caller as several bills.
            return splitBillList;
        }

        /// <summary>
        /// 转换委外生产用料清单
        /// </summary>
        protected override IEnumerable<DynamicObject> ConvertPpbomDatas(IEnumerable<DynamicObject> resultTargetItems)
        {
            // Returns null rather than an empty sequence when no request bills were produced.
            if (ListUtils.IsEmpty(resultTargetItems))
            {
                return null;
            }

            // The material lists are pushed from ValidatedReleaseItems, not from the request
            // bills. They are tied to request rows afterwards only through the plan order id on
            // the link rows.
            IEnumerable<DynamicObject> ppBomDataEnum = CreatePlBom(ValidatedReleaseItems);
            if (!ListUtils.IsEmpty(ppBomDataEnum))
            {
                // Collects every link row of every request entry and groups them by source plan
                // order id. FindSrcSubEntry takes the first link of a group, so one plan order
                // resolves to the first request entry linking to it.
                List<DynamicObject> subReEntrys = resultTargetItems.SelectMany(d =>
                        (d["TreeEntity"] as DynamicObjectCollection))
                    .SelectMany(p => (p["FTreeEntity_Link"] as DynamicObjectCollection)).ToList();
                Dictionary<long, IGrouping<long, DynamicObject>> subEntryDicts =
                    subReEntrys.GroupBy(p => Convert.ToInt64(p["SBillId"])).ToDictionary(d => d.Key);
                // Maps each material list object to its request bill and entry. It is filled
                // before replacement rows are added because AddRepMatToPPBom reads the entry's
                // planned start date from it.
                Dictionary<DynamicObject, Tuple<SubReqBillView, SubReqBillView.TreeEntity>> ppbomWoMaps =
                    new Dictionary<DynamicObject, Tuple<SubReqBillView, SubReqBillView.TreeEntity>>();
                foreach (DynamicObject ppbomDataObj in ppBomDataEnum)
                {
                    var ppbomDataView = (SubPPBomBillView)ppbomDataObj;
                    // Lists with no rows get no mapping, so SynaSubToPPBom is not run for them,
                    // but they stay in the returned sequence.
                    if (ListUtils.IsEmpty(ppbomDataView.PPBomEntryList))
                    {
                        continue;
                    }

                    SubReqBillView subReBill = null;
                    SubReqBillView.TreeEntity curEntryView = FindSrcSubEntry(ppbomDataView, subEntryDicts, out subReBill);
                    if (subReBill != null && curEntryView != null)
                    {
                        ppbomWoMaps[ppbomDataObj] = new Tuple<SubReqBillView, SubReqBillView.TreeEntity>(subReBill,
                            curEntryView);
                    }

                }
                //添加替代料
                SynRepMatToPPBom(ppBomDataEnum, ppbomWoMaps);
                // Request data is copied only after replacement rows were added, so the new
                // replacement rows also get supply org, stock and request references, and
                // FillReplaceParentRowId can attach them to their main rows.
                foreach (var ppbomDataObj in ppBomDataEnum)
                {
                    if (ppbomWoMaps.TryGetValue(ppbomDataObj, out var sourceInfo))
                    {
                        SynaSubToPPBom(ppbomDataObj, sourceInfo.Item1, sourceInfo.Item2);
                    }
                }

                // Runs over every list, mapped or not, after all syncing is done.
                ClearPPBOMSubstitution(ppBomDataEnum);
            }

            // The same lists are returned, which is null when CreatePlBom received no items.
            return ppBomDataEnum;
        }

        /// <summary>
        /// 保存替代生成的物料清单
        /// </summary>
        protected override void SavePpbomItems(IEnumerable<DynamicObject> sucessDataEntity,
            IEnumerable<DynamicObject> ppbomBillItems)
        {
            // Nothing is saved when either the request bills or the material lists are empty.
            if (ListUtils.IsEmpty(sucessDataEntity) || ListUtils.IsEmpty(ppbomBillItems))
            {
                return;
            }

            // Material lists are saved before the request bills are saved again. GetPPBOMNumber
            // later finds a saved list by its request entry id.
            this.SaveTargetBill(ppbomBillItems, "SUB_PPBOM");
            // The confirmation date comes from the system date service and replaces the
            // local-clock PlanConfirmDate that CreateAddOnProduct set on add-on rows.
            var time = AppServiceContext.GetSysDate(this._context);

            foreach (DynamicObject item in sucessDataEntity)
            {
                var subReBill = (SubReqBillView)item;
                foreach (SubReqBillView.TreeEntity entry in subReBill.TreeEntityList)
                {
                    // Every request row, main or add-on, gets status "2", the confirm date and the
                    // current user as confirmer before the save below.
                    entry.Status = "2";
                    entry.PlanConfirmDate = time;
                    entry.DataEntity.SetDynamicObjectItemValue("ConfirmId_Id", this._context.UserId);
                }
            }

            SaveTarget(sucessDataEntity, this.TargetFormId, false);
            // Reservation links move to request rows first, then to material list rows; both calls
            // return early when reservations are disabled.
            ReserveLinkChangeParent(sucessDataEntity);
            ReserveLinkChangeChild(ppbomBillItems);
        }

        /// <summary>
        /// 投放后操作
        /// </summary>
        /// <param name="sucessDataEntity"></param>
        protected override void AfterReleaseAction(IEnumerable<DynamicObject> sucessDataEntity)
        {
            // Adds no behaviour beyond the base class.
            base.AfterReleaseAction(sucessDataEntity);
        }

        /// <summary>
        /// 获取目标单单号
        /// 取出来的数据值：委外订单单号+分录行号+委外用料清单单号
        /// </summary>
        /// <param name="sourceBillId"></param>
        /// <param name="targetItems"></param>
        /// <returns></returns>
        protected override string GetTargetBillNo(string sourceBillId, IEnumerable<DynamicObject> targetItems)
        {
            // Finds the first request bill with a row whose link rows include sourceBillId, and
            // returns "bill number,row Seq,material list number", for example "B01,3,P07" for row
            // 3. When no row matches, the result is ",0," followed by the lookup for entry id 0.
            string billNo = string.Empty;
            long entryid = 0;
            int num = 0;
            foreach (DynamicObject obj in targetItems)
            {
                SubReqBillView subprod = (SubReqBillView)obj;
                SubReqBillView.TreeEntity currentEntry = null;
                foreach (SubReqBillView.TreeEntity entry in subprod.TreeEntityList)
                {
                    // SBillId is compared as text, so sourceBillId must be the plan order Id in
                    // the same string form.
                    if (!ListUtils.IsEmpty(entry.FTreeEntity_LinkList)
                        && entry.FTreeEntity_LinkList.Any(p => p.SBillId == sourceBillId))
                    {
                        currentEntry = entry;
                        break;
                    }
                }

                if (currentEntry != null)
                {
                    num = currentEntry.Seq;
                    billNo = subprod.BillNo;
                    // The entry id ties the request row to its material list through
                    // FSubReqEntryId in GetPPBOMNumber.
                    entryid = (long)currentEntry.Id;
                    break;
                }
            }
            string serialNo = GetPPBOMNumber(entryid);
            return billNo + "," + num.ToString() + "," + serialNo;
        }

        /// <summary>
        /// Looks up the bill number of a saved subcontract material list whose FSubReqEntryId
        /// equals the request entry id. It returns an empty string when none is found, and the
        /// first row's number when several match.
        /// </summary>
        private string GetPPBOMNumber(long subEntryId)
        {
            string serialNo = string.Empty;
            QueryBuilderParemeter paramenter = new QueryBuilderParemeter();
            paramenter.FormId = "SUB_PPBOM";
            paramenter.SelectItems.Add(new SelectorItemInfo("FBillNo"));
            // The id is a long, so formatting it straight into the filter yields a plain number.
            paramenter.FilterClauseWihtKey = string.Format(" FSubReqEntryId = {0} ", subEntryId);
            DynamicObject ppBomData = AppServiceContext.QueryService.GetDynamicObjectCollection(this._context, paramenter, null).FirstOrDefault();
            if (!ObjectUtils.IsNullOrEmpty(ppBomData))
            {
                serialNo = OtherExtend.ConvertTo<string>(ppBomData["FBillNo"]);
            }
            return serialNo;
        }

        #endregion

        #region 单据拆分

        /// <summary>
        /// Splits request bills whose row count exceeds ReleaseOption.MaxSubEntryCount into several
        /// bills; a limit of zero or less means no limit.
        /// </summary>
        private IEnumerable<DynamicObject> SplitBill(IEnumerable<DynamicObject> listObject)
        {
            List<DynamicObject> list = new List<DynamicObject>();
            int maxCntCfg = ReleaseOption.MaxSubEntryCount;
            if (maxCntCfg <= 0)
            {
                maxCntCfg = int.MaxValue;
            }

            foreach (var item in listObject)
            {
                SubReqBillView subReBill = (SubReqBillView)item;
                var entryCount = subReBill.TreeEntityList.Count;
                // Bills within the limit are passed through unchanged, with their Seq values as
                // converted.
                if (entryCount <= maxCntCfg)
                {
                    list.Add((DynamicObject)subReBill);
                    continue;
                }

                // Each pass clones the bill, empties its rows and bill number, and moves the next
                // block of at most maxCntCfg rows into it, numbered from 1. With 25 rows and a
                // limit of 10, three bills hold 10, 10 and 5 rows. The source bill itself is not
                // added to the result.
                for (int i = 0; i < entryCount;)
                {
                    SubReqBillView copyProdBill = (SubReqBillView)(OrmUtils.Clone(item, false, true) as DynamicObject);
                    copyProdBill.TreeEntityList.Clear();
                    copyProdBill.BillNo = string.Empty;

                    var curEntries = subReBill.TreeEntityList.Skip(i).Take(maxCntCfg);
                    int entryIndex = 1;
                    foreach (var entryItem in curEntries)
                    {
                        entryItem.Seq = entryIndex;
                        copyProdBill.TreeEntityList.Add(entryItem);
                        entryIndex++;
                    }

                    list.Add((DynamicObject)copyProdBill);
                    // The index advances by the rows actually moved, so the last, shorter block
                    // ends the loop.
                    i += copyProdBill.TreeEntityList.Count;
                }
            }

            return list;
        }

        #endregion

        #region 产生附加物料子清单 例如配方

        /// <summary>
        /// 获取附加物料子清单
        /// </summary>
        /// <returns>返回附加物料</returns>
        private IEnumerable<DynamicObject> CreateAddOnProduct(DynamicObject SourceItem, SubReqBillView.TreeEntity SubReqEntry,
            BomView bomView)
        {
            // Creates one request row per co-product row of the source plan order by copying the
            // main request row and overwriting material, units, quantities and source ids. Returns
            // an empty list when no BOM is given or the order has no co-product rows.
            List<DynamicObject> results = new List<DynamicObject>();
            PlanOrderBillView planOrderView = (PlanOrderBillView)SourceItem;
            if (bomView == null)
            {
                return results;
            }

            // BOM co-product rows are keyed by their Id. A plan co-product row's CobyEntryId
            // selects the BOM row that supplies task, process and cost rate.
            Dictionary<long, BomView.EntryBOMCOBY> bomcoby_dicts =
                bomView.EntryBOMCOBYList.ToDictionary(p => p.Id);
            foreach (PlanOrderBillView.PLCOBYENTRY addOnItem in planOrderView.PLCOBYENTRYList)
            {
                DynamicObject subentryObj = SubReqEntry.DataEntity;
                // Starting from a copy of the main row keeps its dates, orgs and other fields that
                // are not overwritten below.
                DynamicObject copyObj = (DynamicObject)ObjectUtils.CreateCopy(subentryObj);
                SubReqBillView.TreeEntity copyEntryView = (SubReqBillView.TreeEntity)copyObj;
                copyEntryView.BaseUnitId_Id = addOnItem.BaseUnitID_Id;
                copyEntryView.BaseUnitQty = addOnItem.BaseFirmQty;
                copyEntryView.AuxPropID_Id = addOnItem.AuxPropId_Id;
                copyEntryView.MaterialId_Id = addOnItem.MaterialId_Id;
                copyEntryView.ProductType = addOnItem.CopyType;
                copyEntryView.Qty = addOnItem.FirmQty;
                copyEntryView.UnitId_Id = addOnItem.UnitID_Id;
                copyEntryView.RowId = SequentialGuid.NewGuid().ToString("N");
                copyEntryView.PlanConfirmDate = DateTime.Now;
                copyEntryView.ParentRowId = SubReqEntry.RowId; //附加物料子分录设置主物料分录
                copyEntryView.Group = SubReqEntry.Group; //设置与主物料相同组
                // The yield rate comes from the plan order's first sub-head row.
                copyEntryView.YieldRate = planOrderView.PLSubHeadList.FirstOrDefault().YieldRate;
                copyEntryView.BaseYieldQty = addOnItem.CopyBaseYieldQty;
                // When base unit and unit differ, the base yield quantity is converted with the
                // material's unit conversion rate. Otherwise it is copied unchanged.
                if (copyEntryView.BaseUnitId_Id != copyEntryView.UnitId_Id)
                {
                    GetUnitConvertRateArgs unitConvertArgs = new GetUnitConvertRateArgs()
                    {
                        MaterialId = copyEntryView.MaterialId_Id,
                        MasterId = copyEntryView.MaterialId.MsterID,
                        SourceUnitId = copyEntryView.BaseUnitId_Id,
                        DestUnitId = copyEntryView.UnitId_Id,
                    };
                    UnitConvert unitConvert =
                        AppServiceContext.BDService.GetUnitConvertRate(this._context, unitConvertArgs);
                    copyEntryView.YieldQty = unitConvert.ConvertQty(copyEntryView.BaseYieldQty, "");
                }
                else
                {
                    copyEntryView.YieldQty = copyEntryView.BaseYieldQty;
                }

                // The source ids point at the plan order and its co-product row, so
                // ReserveLinkChangeParent reports this co-product row as the source entry.
                copyEntryView.SrcBillId = planOrderView.Id;
                copyEntryView.SrcBillEntryId = addOnItem.Id;

                BomView.EntryBOMCOBY entryBomCoby = null;
                if (bomcoby_dicts.TryGetValue(addOnItem.CobyEntryId, out entryBomCoby))
                {
                    copyEntryView.ProcessId_Id = entryBomCoby.TASKIDCOBY_Id;
                    long OPERID = 0;
                    // PPROCESSID is text; a value that does not parse as a long leaves OperId at
                    // 0.
                    long.TryParse(entryBomCoby.PPROCESSID, out OPERID);
                    copyEntryView.OperId = OPERID;
                    copyEntryView.CostRate = entryBomCoby.COSTRATECOBY;
                }

                // Rows whose CobyEntryId is not in the BOM keep the copied process, operation and
                // cost rate 100 of the main row.
                copyEntryView.CopyEntryId = addOnItem.CobyEntryId;
                results.Add(copyObj);
            }

            return results;
        }

        #endregion

        #region 单据默认值、行默认值

        /// <summary>
        /// Fills per-row defaults on request rows from material, manufacturing policy and unit
        /// data. All of it is loaded in batches before the row loop, so each row only does
        /// dictionary lookups.
        /// </summary>
        private void SetSubDefaultValue(IEnumerable<SubReqBillView.TreeEntity> subReEntrys)
        {
            var materialMetaData = GetFormMetadataByFormId("BD_MATERIAL");
            var mfgPolicyMetaData = GetFormMetadataByFormId("PLN_MANUFACTUREPOLICY");
            var unitMetaData = GetFormMetadataByFormId("BD_UNIT");
            List<string> materilSelectProperty = new List<string>
                { "FUseOrgId", "FFinishReceiptOverRate", "FFinishReceiptShortRate", "FMfgPolicyId", "FStockId", "FStockPlaceId" };
            BusinessInfo material_businessInfo = materialMetaData.BusinessInfo.GetSubBusinessInfo(materilSelectProperty);
            //物料
            object[] materialids = subReEntrys.Select(p => (object)p.MaterialId_Id).Distinct().ToArray();
            // Materials are loaded with only the use org, receipt over/short rates, policy and
            // stock fields. Every row's material must be among them, since the loop below indexes
            // the dictionary directly.
            DynamicObject[] materialDatas = AppServiceContext.ViewService.LoadWithCache(
                this._context, materialids, material_businessInfo.GetDynamicObjectType());
            Dictionary<long, DynamicObject> materialDataDict = materialDatas.ToDictionary(p => Convert.ToInt64(p["Id"]));

            //制造策略
            object[] materialPlanMrpIds = materialDatas.SelectMany(p => p["MaterialPlan"] as DynamicObjectCollection)
                .Where(c => Convert.ToInt64(c["MfgPolicyId_Id"]) > 0).Select(d => d["MfgPolicyId_Id"]).Distinct().ToArray();
            // Only positive policy ids from the materials' plan rows are loaded, keeping just the
            // plan mode.
            List<string> selProperties = new List<string> { "FPlanMode" };
            BusinessInfo businessInfo = mfgPolicyMetaData.BusinessInfo.GetSubBusinessInfo(selProperties);
            DynamicObject[] datas = AppServiceContext.ViewService.LoadWithCache(
                this._context, materialPlanMrpIds, businessInfo.GetDynamicObjectType());
            Dictionary<long, DynamicObject> mrpDataDict = datas.ToDictionary(p => Convert.ToInt64(p["Id"]));
            List<object> unitids = new List<object>();
            List<string> unitSelProp = new List<string>()
                { "FPrecision", "FRoundType" };
            // Unit ids from both the unit and the base unit of every row feed one load for
            // precision and rounding type.
            unitids.AddRange(subReEntrys.Select(p => (object)p.UnitId_Id));
            unitids.AddRange(subReEntrys.Select(p => (object)p.BaseUnitId_Id));
            BusinessInfo unitInfo = unitMetaData.BusinessInfo.GetSubBusinessInfo(unitSelProp);
            DynamicObject[] unitDatas = AppServiceContext.ViewService.LoadWithCache(
                this._context, unitids.Distinct().ToArray(), unitInfo.GetDynamicObjectType());
            Dictionary<long, DynamicObject> unitDataDict = unitDatas.ToDictionary(p => Convert.ToInt64(p["Id"]));
            //组织
            long[] materialmsterIds = materialDatas.Select(p => Convert.ToInt64(p["msterID"])).ToArray();
            // Distinct stock-in orgs of the rows select which org-specific material records are
            // fetched next.
            long[] orgIds = subReEntrys.Select(p => p.StockInOrgId_Id).Distinct().ToArray();

            #region 物料使用组织
            // Fetches, for each material master, the material records of every stock-in org in the
            // batch. The org ids are written into the IN list, while the master ids go in as a
            // table parameter.
            string materialSelectSql = $"SELECT a.fmaterialid FROM T_BD_MATERIAL a INNER JOIN table(fn_StrSplit(@FID, ',', 1)) t on a.FMASTERID=t.FID  AND FUSEORGID in ({string.Join(",", orgIds)})";
            DynamicObjectCollection orgMaterialIdObjs = AppServiceContext.DbUtils.ExecuteDynamicObject(this._context,
                materialSelectSql, new SqlParam("@FID", KDDbType.udt_inttable, materialmsterIds)
            );
            object[] orgMaterialIds = orgMaterialIdObjs.Select(p => p["fmaterialid"]).ToArray();
            //物料数据
            var orgMaterialDatas = MFGDataManagerUtil.LoadDataWithCache(this._context, orgMaterialIds,
                material_businessInfo.GetDynamicObjectType(), true);
            var orgMaterialDataDict = new Dictionary<string, DynamicObject>();
            try
            {
                // Records are keyed by master id text followed by use org id text. Two records
                // with the same key raise a business exception with the duplicate master and use
                // org message.
                orgMaterialDataDict = orgMaterialDatas.ToDictionary(p => p["msterID"].ToString() + p["UseOrgId_Id"].ToString());
            }
            catch (ArgumentException)
            {
                throw new KDBusinessException("KD-MFG-PLN-PLANORDER-000002",
                    ResManager.LoadKDString("存在多条FMASTERID与使用组织相同的物料，请检查!", "015094000014534",
                        SubSystemType.MFG));
            }
            #endregion 物料使用组织

            foreach (SubReqBillView.TreeEntity subEntryView in subReEntrys)
            {
                var materialview = (MaterialView)materialDataDict[subEntryView.MaterialId_Id];
                var isMangFuelSap = true;
                // The policy comes from the material's first plan row. Without a policy, or with a
                // plan mode other than "1" or "2", the row's mtono is cleared.
                long mfgpolicyid = materialview.MaterialPlanList.FirstOrDefault().MfgPolicyId_Id;
                if (mfgpolicyid == 0)
                {
                    isMangFuelSap = false;
                }
                else
                {
                    var mfgpolicyView = (MfgPolicyView)mrpDataDict[mfgpolicyid];
                    isMangFuelSap = mfgpolicyView.PlanMode.Equals("1") || mfgpolicyView.PlanMode.Equals("2");
                }

                if (!isMangFuelSap)
                {
                    subEntryView.mtono = String.Empty;
                }

                //完工入库上限
                var finishReceiptOverRate = materialview.MaterialProduceList.FirstOrDefault().FinishReceiptOverRate;
                // The over and short rates are percentages from the material's first produce row.
                var finishReceiptShortRate = materialview.MaterialProduceList.FirstOrDefault().FinishReceiptShortRate;
                var baseunit = unitDataDict[subEntryView.BaseUnitId_Id];
                var unit = unitDataDict[subEntryView.UnitId_Id];
                //计算入库上限
                long precision = Convert.ToInt64(baseunit["Precision"]);
                // With base quantity 200, over rate 5 and short rate 10, the base limits are 210
                // and 180 before rounding to the base unit's precision and rounding type. The
                // unit-based limits use Qty with the unit's own precision.
                subEntryView.BaseStockInLimitH = UnitConvert.RoundQty(subEntryView.BaseUnitQty * (1 + finishReceiptOverRate / 100), precision, baseunit["RoundType"].ToString());
                subEntryView.BaseStockInLimitL = UnitConvert.RoundQty(subEntryView.BaseUnitQty * (1 - finishReceiptShortRate / 100), precision, baseunit["RoundType"].ToString());
                precision = Convert.ToInt64(unit["Precision"]);
                subEntryView.StockInLimitH = UnitConvert.RoundQty(subEntryView.Qty * (1 + finishReceiptOverRate / 100), precision, unit["RoundType"].ToString());
                subEntryView.StockInLimitL = UnitConvert.RoundQty(subEntryView.Qty * (1 - finishReceiptShortRate / 100), precision, unit["RoundType"].ToString());
                //配方不允许多产
                if (!subEntryView.ProductType.Equals("1"))
                {
                    // Rows whose ProductType is not "1" have scheduling switched off.
                    subEntryView.ISENABLESCHEDULE = false;
                }



                //库存组织不为空
                if (orgMaterialDataDict.TryGetValue(materialview.MsterID.ToString() + subEntryView.StockInOrgId_Id.ToString(), out var orgMaterial))
                {
                    var orgMaterialView = (MaterialView)orgMaterial;
                    // Stock and location are filled from the stock-in org's first stock row only
                    // when the row has none and that org's material record was found.
                    if (subEntryView.StockID_Id == 0)
                    {
                        subEntryView.StockID_Id = orgMaterialView.MaterialStockList.FirstOrDefault().StockId_Id;
                    }
                    if (subEntryView.StockLOCID_Id == 0)
                    {
                        subEntryView.StockLOCID_Id = orgMaterialView.MaterialStockList.FirstOrDefault().StockPlaceId_Id;
                    }
                }

                // The open stock-in quantity is the ordered quantity minus the quantity already
                // received, in both unit and base unit.
                subEntryView.NoStockInQty = subEntryView.Qty - subEntryView.StockInQty;
                subEntryView.BaseNoStockInQty = subEntryView.BaseUnitQty - subEntryView.BaseStockInQty;
                //计算拣料状态
                if (subEntryView.ProductType == "1")
                {
                    // Only ProductType "1" rows get a pick status of "1"; other rows keep what
                    // they had.
                    subEntryView.PickMtrlStatus = Convert.ToString(1);
                }
            }
        }

        #endregion

        #region 替代产生委外用料清单

        private void SynaSubToPPBom(DynamicObject ppbomItem, SubReqBillView curSubBill,
            SubReqBillView.TreeEntity curSubEntry)
        {
            // Copies request bill and row data into one material list, switches row materials to
            // the subcontract org's records and fills supply, owner, stock and backflush defaults.
            // It then attaches replacement rows to their main rows and reorders the list. Lists
            // without rows are left untouched.
            var ppbomDataView = (SubPPBomBillView)ppbomItem;
            if (ListUtils.IsEmpty(ppbomDataView.PPBomEntryList))
            {
                return;
            }

            // Same status rule as the request bill: blank or "Z" becomes "A".
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(ppbomDataView.DocumentStatus) ||
                StringUtils.EqualsIgnoreCase(ppbomDataView.DocumentStatus, "Z"))
            {
                ppbomDataView.DocumentStatus = "A";
            }

            // The header fields point the list at its request bill and row. MOStatus mirrors the
            // request bill's document status as it stands before SavePpbomItems.
            ppbomDataView.SubReqId = curSubBill.Id;
            ppbomDataView.SubReqBillNO = curSubBill.BillNo;
            ppbomDataView.SubReqEntrySeq = curSubEntry.Seq;
            ppbomDataView.ParentOwnerId_Id = curSubBill.SubOrgId_Id;
            ppbomDataView.ParentOwnerTypeId = "BD_OwnerOrg";
            ppbomDataView.SubOrgId_Id = curSubBill.SubOrgId_Id; //所属组织
            ppbomDataView.SubReqType_Id = curSubBill.BillType_Id;
            ppbomDataView.MOStatus = curSubBill.DocumentStatus;
            ppbomDataView.SubReqEntryId = curSubEntry.Id;
            // ReqEntryMirror_Id is written straight on the data entity with the same request entry
            // id as SubReqEntryId.
            ppbomDataView.DataEntity["ReqEntryMirror_Id"] = curSubEntry.Id;
            //获取物料上的使用组织对应物料信息
            List<string> materilIdSelectProperty = new List<string>();
            materilIdSelectProperty.Add("FUseOrgId");
            materilIdSelectProperty.Add("FPickStockId");
            materilIdSelectProperty.Add("FPickBinId");
            materilIdSelectProperty.Add("FStockId");
            materilIdSelectProperty.Add("FStockPlaceId");
            var materialMetaData = GetFormMetadataByFormId("BD_MATERIAL");
            BusinessInfo materialbusinessInfo =
                materialMetaData.BusinessInfo.GetSubBusinessInfo(materilIdSelectProperty);
            // Collects master ids of rows that have a material. When no row has one, all rows are
            // removed and the list stays empty, skipping replacement linking and reordering.
            long[] mixedMasterIds = ppbomDataView.PPBomEntryList.Where(d => d.MaterialID_Id > 0)
                .Select(p => p.MaterialID.MsterID).Distinct().ToArray();
            if (ListUtils.IsEmpty(mixedMasterIds))
            {
                ppbomDataView.PPBomEntryList.Clear();
                return;
            }

            // Gathers every supply org, transfer-out org and the subcontract org, so one query
            // returns the material records for the org switch and both stock defaults below. Zero
            // ids from unset orgs are included too.
            var supplyOrgIds = ppbomDataView.PPBomEntryList.Select(p => p.SupplyOrg_Id);
            var transOrgIds = ppbomDataView.PPBomEntryList.Select(p => p.SrcTransOrgId_Id);
            List<long> orgids = new List<long>();
            orgids.AddRange(supplyOrgIds);
            orgids.AddRange(transOrgIds);
            orgids.Add(ppbomDataView.SubOrgId_Id);
            string selfSql = $"SELECT a.fmaterialid FROM T_BD_MATERIAL a INNER JOIN table(fn_StrSplit(@FID, ',', 1)) t on a.FMASTERID=t.FID  AND FUSEORGID in ({string.Join(",", orgids.Distinct().ToArray())})";
            DynamicObjectCollection materialObjs = AppServiceContext.DbUtils.ExecuteDynamicObject(this._context,
                selfSql, new SqlParam("@FID", KDDbType.udt_inttable, mixedMasterIds)
            );
            object[] materialIds = materialObjs.Select(p => p["fmaterialid"]).ToArray();
            var origMaterialDatas = MFGDataManagerUtil.LoadDataWithCache(this._context, materialIds,
                materialbusinessInfo.GetDynamicObjectType(), true);
            // Keyed as in SetSubDefaultValue: master id text followed by use org id text.
            Dictionary<string, DynamicObject> materialDataDict =
                origMaterialDatas.ToDictionary(p => p["msterID"].ToString() + p["UseOrgId_Id"].ToString());
            foreach (var item in ppbomDataView.PPBomEntryList)
            {
                if (item.MaterialID_Id != 0)
                {
                    //发料组织赋值子清单组织
                    if (item.SupplyOrg_Id == 0)
                    {
                        // A missing supply org defaults to the list's subcontract org. This
                        // happens before the direct and backflush stock lookup, which keys on the
                        // supply org.
                        item.SupplyOrg_Id = ppbomDataView.SubOrgId_Id;
                    }

                    // A row whose material belongs to another use org is switched to the
                    // subcontract org's record of the same master. When that record is not found,
                    // the original material stays.
                    if (item.MaterialID.UseOrgId_Id != ppbomDataView.SubOrgId_Id)
                    {
                        var materialID = item.MaterialID.MsterID;
                        if (materialDataDict.TryGetValue($"{materialID}{ppbomDataView.SubOrgId_Id}", out var msterMaterial))
                        {
                            item.MaterialID_Id = msterMaterial.GetDynamicValue<long>("Id", 0);
                        }
                    }

                    // Org owners without an id default to the subcontract org. GroupByOwnerID
                    // copies the owner for every owner type except supplier.
                    if (item.OwnerTypeId == "BD_OwnerOrg" && item.OwnerID_Id <= 0)
                    {
                        item.OwnerID_Id = ppbomDataView.SubOrgId_Id;
                    }

                    if (item.OwnerTypeId != "BD_Supplier")
                    {
                        item.GroupByOwnerID_Id = item.OwnerID_Id;
                    }

                    //虚拟料
                    if (item.MaterialType.Equals("2"))
                    {
                        // For material type "2", standard quantities move into WIP and picked
                        // quantities before the standard, need and must quantities are zeroed;
                        // swapping these lines would copy zeros. Example: BaseStdQty 8 gives
                        // BaseWipQty 8, BasePickedQty 8 and BaseStdQty 0.
                        item.BaseWipQty = item.BasePickedQty = item.BaseStdQty;
                        item.WipQty = item.PickedQty = item.StdQty;
                        item.BaseNeedQty = 0;
                        item.NeedQty = 0;
                        item.BaseMustQty = 0;
                        item.MustQty = 0;
                        item.BaseStdQty = 0;
                        item.StdQty = 0;
                    }

                    // The row-level request references repeat the header ones, so each row carries
                    // its request bill, row id and Seq.
                    item.SubReqType_Id = curSubBill.BillType_Id;
                    item.SubReqId = curSubBill.Id;
                    item.SubReqBillNO = curSubBill.BillNo;
                    item.SubReqEntryId = curSubEntry.Id;
                    item.SubReqEntrySeq = curSubEntry.Seq;
                    // Issue types are compared with enum values formatted as decimal text ("D").
                    // For station and agent issue, a missing transfer-out org defaults to the
                    // subcontract org, and the transfer stock comes from that org's material
                    // record.
                    if (item.IssueType == IxbeNo.Core.MFG.EnumConst.Enums.Enu_IssueType.STATION.ToString("D") || item.IssueType == IxbeNo.Core.MFG.EnumConst.Enums.Enu_IssueType.AGENT.ToString("D"))
                    {
                        item.SrcTransOrgId_Id = item.SrcTransOrgId_Id == 0 ? ppbomDataView.SubOrgId_Id : item.SrcTransOrgId_Id;
                        if (materialDataDict.TryGetValue($"{item.MaterialID.MsterID}{item.SrcTransOrgId_Id}", out var transOrgMaterial))
                        {
                            var transOrgMaterialView = (MaterialView)transOrgMaterial;
                            if (item.SrcTransStockId_Id == 0)
                            {
                                // The produce pick stock and bin are tried first. If the stock is
                                // still 0, the first stock row's stock and location are used. A
                                // stock already set on the row is kept.
                                item.SrcTransStockId_Id = transOrgMaterialView.MaterialProduceList.FirstOrDefault().PickStockId_Id;
                                item.SrcTransStockLocId_Id = transOrgMaterialView.MaterialProduceList.FirstOrDefault().PickBinId_Id;
                            }
                            if (item.SrcTransStockId_Id == 0)
                            {
                                item.SrcTransStockId_Id = transOrgMaterialView.MaterialStockList.FirstOrDefault().StockId_Id;
                                item.SrcTransStockLocId_Id = transOrgMaterialView.MaterialStockList.FirstOrDefault().StockPlaceId_Id;
                            }
                        }
                    }
                    // Direct and backflush issue fill the row's own stock the same way, from the
                    // supply org's material record.
                    if (item.IssueType == IxbeNo.Core.MFG.EnumConst.Enums.Enu_IssueType.DIRECT.ToString("D") || item.IssueType == IxbeNo.Core.MFG.EnumConst.Enums.Enu_IssueType.BACKFLUSH.ToString("D"))
                    {
                        if (materialDataDict.TryGetValue($"{item.MaterialID.MsterID}{item.SupplyOrg_Id}", out var supplyOrgMaterial))
                        {
                            var supplyOrgMaterialView = (MaterialView)supplyOrgMaterial;
                            if (item.StockID_Id == 0)
                            {
                                item.StockID_Id = supplyOrgMaterialView.MaterialProduceList.FirstOrDefault().PickStockId_Id;
                                item.StockLocID_Id = supplyOrgMaterialView.MaterialProduceList.FirstOrDefault().PickBinId_Id;
                            }
                            if (item.StockID_Id == 0)
                            {
                                item.StockID_Id = supplyOrgMaterialView.MaterialStockList.FirstOrDefault().StockId_Id;
                                item.StockLocID_Id = supplyOrgMaterialView.MaterialStockList.FirstOrDefault().StockPlaceId_Id;
                            }
                        }
                    }
                    // Agent and backflush rows with a blank backflush type take it from the
                    // "MoBillTypeParaSetting" parameter of the request bill type, read through
                    // KEY_BackFlushTime. The parameter is loaded once per such row.
                    if (item.IssueType == IxbeNo.Core.MFG.EnumConst.Enums.Enu_IssueType.AGENT.ToString("D") || item.IssueType == IxbeNo.Core.MFG.EnumConst.Enums.Enu_IssueType.BACKFLUSH.ToString("D"))
                    {
                        //补料默认值
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.BackFlushType))
                        {
                            DynamicObject bomBillParaObj = AppServiceContext.BusinessDataService.LoadBillTypePara(
                                this._context, "MoBillTypeParaSetting",
                                curSubBill.BillType_Id, true
                            );
                            item.BackFlushType =
                                bomBillParaObj.GetDynamicObjectItemValue<string>(KEY_BackFlushTime, null);
                        }
                    }

                    // The open pick quantity is must minus picked plus good and incoming-defect
                    // returns. With MustQty 10, PickedQty 4 and returns 1 and 0, NoPickedQty is 7.
                    // Base quantities follow the same rule.
                    item.NoPickedQty = item.MustQty - item.PickedQty + item.GoodReturnQty + item.INCDefectReturnQty;
                    item.BaseNoPickedQty = item.BaseMustQty - item.BasePickedQty + item.BaseGoodReturnQty + item.BaseIncDefectReturnQty;
                }
            }

            // Parent row ids are set first because the reordering places replacement rows under
            // the row whose RowId they hold.
            this.FillReplaceParentRowId(ppbomDataView);
            this.ResortPPBomBillData(ppbomDataView);
        }
        /// <summary>
        /// 委外生产用料清单重排
        /// </summary>
        /// <param name="ppbomDataView"></param>
        private void ResortPPBomBillData(SubPPBomBillView ppbomDataView)
        {
            // Top-level rows (no ParentRowId) are ordered by ReplaceGroup, key items first. Each
            // is followed by its children, ordered by group, ReplacePriority, then key items
            // first, and Seq is renumbered from 1. Example: A (group 1, key) with children B
            // (priority 2) and C (priority 1), then D (group 2), becomes A 1, C 2, B 3, D 4.
            var ppbomEntries = ppbomDataView.PPBomEntryList.Where(a => string.IsNullOrWhiteSpace(a.ParentRowId)).OrderBy(a => a.ReplaceGroup).ThenByDescending(e => e.IsKeyItem).ToList();
            // After the list is cleared, only rows whose ParentRowId equals the RowId of a
            // top-level row are added back.
            var otherBomEntries = ppbomDataView.PPBomEntryList.Except(ppbomEntries).ToList();
            ppbomDataView.PPBomEntryList.Clear();
            foreach (var lstppbomview in ppbomEntries)
            {
                lstppbomview.Seq = ppbomDataView.PPBomEntryList.Count + 1;
                ppbomDataView.PPBomEntryList.Add(lstppbomview);
                var replaceChildren = otherBomEntries.Where(o => o.ParentRowId == lstppbomview.RowId).OrderBy(o => o.ReplaceGroup).ThenBy(x => x.ReplacePriority).ThenByDescending(o => o.IsKeyItem).ToList();
                if (!ObjectUtils.IsNullOrEmpty(replaceChildren))
                {
                    replaceChildren.ForEach(o =>
                    {
                        o.Seq = ppbomDataView.PPBomEntryList.Count + 1;
                        ppbomDataView.PPBomEntryList.Add(o);
                    });
                }
            }
        }
        /// <summary>
        /// Gives every row a new RowId, then sets ParentRowId on material type 3 rows to the key
        /// type-1 row of their ReplaceGroup. Nothing happens for an empty list or a list without a
        /// BOM.
        /// </summary>
        private void FillReplaceParentRowId(SubPPBomBillView ppbomDataView)
        {
            if (ListUtils.IsEmpty(ppbomDataView.PPBomEntryList))
            {
                return;
            }

            if (ppbomDataView.BOMID_Id == 0)
                return;
            foreach (var item in ppbomDataView.PPBomEntryList)
            {
                // RowIds here use the default hyphenated GUID format, unlike the "N" format used
                // on request rows.
                item.RowId = SequentialGuid.NewGuid().ToString();
            }
            // Each ReplaceGroup maps to its first key row of material type 1, or to null when the
            // group has none. Convert.ToInt32 expects MaterialType to be numeric text.
            var replaceParentDict = ppbomDataView.PPBomEntryList.GroupBy(x => x.ReplaceGroup).ToDictionary(k => k.Key, v => v.Where(x => x.IsKeyItem && Convert.ToInt32(x.MaterialType) == 1).FirstOrDefault());
            foreach (var item in ppbomDataView.PPBomEntryList)
            {
                //替代物料其父项为主项物料
                if (3 == Convert.ToInt32(item.MaterialType))
                {
                    var replaceGroupId = item.ReplaceGroup;
                    // A type 3 row takes its group's key row as parent, and that parent's
                    // RowExpandType is set to 16. Rows of other types get 16 directly, while a
                    // type 3 row with no parent keeps its value.
                    if (replaceParentDict.TryGetValue(replaceGroupId, out SubPPBomBillView.PPBomEntry parentEntryView) && parentEntryView != null)
                    {
                        item.ParentRowId = parentEntryView.RowId;
                        parentEntryView.RowExpandType = 16;
                    }
                }
                else
                {
                    item.RowExpandType = 16;
                }

            }

        }

        /// <summary>
        /// Traces a material list to its request row through the first link row of its first entry.
        /// SBillId picks the link group built in ConvertPpbomDatas; the first link's parent is the
        /// request entry, and that entry's parent is the request bill. Both results are null when
        /// the plan order id has no group.
        /// </summary>
        private SubReqBillView.TreeEntity FindSrcSubEntry(SubPPBomBillView ppbomEntry,
            Dictionary<long, IGrouping<long, DynamicObject>> dicSubLink, out SubReqBillView subReBill)
        {
            SubReqBillView.TreeEntity currentEntry = null;
            subReBill = null;
            var subEntryLink =
                ppbomEntry.PPBomEntryList.FirstOrDefault().FEntity_LinkList.FirstOrDefault();
            IGrouping<long, DynamicObject> curSubEntryLinks = null;
            DynamicObject curSubEntryLink = null;
            if (dicSubLink.TryGetValue(Convert.ToInt64(subEntryLink.SBillId), out curSubEntryLinks))
            {
                curSubEntryLink = curSubEntryLinks.FirstOrDefault();
                currentEntry = (SubReqBillView.TreeEntity)(curSubEntryLink.Parent as DynamicObject);
                subReBill = (SubReqBillView)(currentEntry.DataEntity.Parent as DynamicObject);
            }

            return currentEntry;
        }

        #endregion

        #region 产生替代料

        /// <summary>
        /// 生成计划BOM
        /// </summary>
        /// <param name="releaseItems"></param>
        /// <returns></returns>
        private IEnumerable<DynamicObject> CreatePlBom(IEnumerable<DynamicObject> releaseItems)
        {
            // Pushes the plan orders through the first conversion rule to SUB_PPBOM, one
            // whole-order selection each with entry key "0", and returns the produced data
            // entities. Returns null for no input.
            if (ListUtils.IsEmpty(releaseItems))
            {
                return null;
            }

            ConvertRuleElement ruleElement =
                this.GetConvertRuleByFormId(this.FormId, "SUB_PPBOM").FirstOrDefault();
            List<ListSelectedRow> selectedRows = new List<ListSelectedRow>();
            foreach (DynamicObject dy in releaseItems)
            {
                string primaryKey = dy["Id"].ToString();
                const string entityKey = "PLN_PLANORDER";
                ListSelectedRow row = new ListSelectedRow(primaryKey, "0", 0, entityKey);
                selectedRows.Add(row);
            }

            var pushArgs = new PushArgs(ruleElement, selectedRows.ToArray());
            var option = OperateOption.Create();
            option.SetVariableValue("ValidatePermission", true);
            var convertResult = AppServiceContext.ConvertService.Push(
                this._context, pushArgs, option, true);
            return convertResult.TargetDataEntities.Select(e => e.DataEntity);
        }

        /// <summary>
        /// 获取替代料
        /// </summary>
        /// <param name="ppbomBills"></param>
        private IEnumerable<DynamicObject> GetRpPpbomBills(IEnumerable<DynamicObject> ppbomBills)
        {
            // With IsCarryReplace on, every list is kept. Otherwise a list is kept only when some
            // ReplaceGroup holds more than one material-type "1" row with a BOM entry id. Example:
            // group 5 with two such rows keeps the list; groups of single rows drop it.
            if (ListUtils.IsEmpty(ppbomBills) || ReleaseOption.IsCarryReplace)
            {
                return ppbomBills;
            }

            //将有替代料的Bom取出来
            List<DynamicObject> retList = new List<DynamicObject>();
            foreach (var b in ppbomBills)
            {
                var dcPpbomEntry = b.GetDynamicValue<DynamicObjectCollection>("PPBomEntry");
                var replaceInfos = dcPpbomEntry.Where(w => w.GetDynamicValue<long>("BOMEntryID") > 0 && w.GetDynamicValue<string>("MaterialType") == "1").GroupBy(g => g.GetDynamicValue<long>("ReplaceGroup")).ToList();
                if (!ListUtils.IsEmpty(replaceInfos))
                {
                    var hasReplaceMat = false;
                    foreach (var replaceInfo in replaceInfos)
                    {
                        if (ReleaseOption.IsCarryReplace || replaceInfo.Count() > 1)
                        {
                            hasReplaceMat = true;
                            break;
                        }
                    }

                    if (hasReplaceMat)
                    {
                        retList.Add(b);
                    }
                }
            }

            return retList;
        }

        /// <summary>
        /// 获取展开前的BomId
        /// </summary>
        /// <param name="ppbomBills"></param>
        /// <returns></returns>
        private Dictionary<long, long> GetBomIdFromPPBom(IEnumerable<DynamicObject> ppbomBills)
        {
            // Maps each nonzero BOM entry id on the list rows to the FID of its BOM header in
            // T_ENG_BOMCHILD. The ids are passed as a table parameter joined through the
            // cardinality helper. Returns an empty dictionary when no row has a BOM entry id.
            Dictionary<long, long> resultRepBomIds = new Dictionary<long, long>();
            var sourceBillBomEntryIds = new List<long>();
            foreach (var b in ppbomBills)
            {
                var dcPpbomEntry = b.GetDynamicValue<DynamicObjectCollection>("PPBomEntry");
                foreach (var w in dcPpbomEntry)
                {
                    var bomEntryId = w.GetDynamicValue<long>("BOMEntryID");
                    if (bomEntryId != 0)
                    {
                        sourceBillBomEntryIds.Add(
                            w.GetDynamicValue<long>("BOMEntryID"));
                    }
                }
            }

            if (!ListUtils.IsEmpty(sourceBillBomEntryIds))
            {
                long[] bomEntryIds = sourceBillBomEntryIds.Distinct().ToArray();
                string cardinalitySql = StringUtils.GetSqlWithCardinality(bomEntryIds.Length, "@BomEntryIds", 1, true);
                string sql = string.Format(" SELECT T1.FID, T1.FENTRYID FROM T_ENG_BOMCHILD T1 INNER JOIN {0} TT ON TT.FID=T1.FENTRYID ", cardinalitySql);
                List<SqlParam> sqlParams = new List<SqlParam>();
                sqlParams.Add(new SqlParam("@BomEntryIds", KDDbType.udt_inttable, bomEntryIds));
                using (IDataReader reader = AppServiceContext.DBService.ExecuteReader(_context, sql, sqlParams))
                {
                    while (reader.Read())
                    {
                        long bomId = Convert.ToInt64(reader["FID"]);
                        long entryId = Convert.ToInt64(reader["FENTRYID"]);
                        // Assigning by indexer keeps one header per entry id.
                        resultRepBomIds[entryId] = bomId;
                    }
                }
            }

            return resultRepBomIds;
        }

        /// <summary>
        /// 将替代料给委外用料清单
        /// </summary>
        /// <param name="bomData"></param>
        private IEnumerable<SubPPBomBillView.PPBomEntry> AddRepMatToPPBom(DynamicObject bomData, SubPPBomBillView ppbomView,
            SubPPBomBillView.PPBomEntry mainMtrlEntry, HashSet<long> subMtrlBomEntryIds,
            Dictionary<DynamicObject, Tuple<SubReqBillView, SubReqBillView.TreeEntity>> ppbomWoMaps)
        {
            // Adds one row per BOM replacement of a main row. The main row's BOM line is found by
            // entry id and material number, and its replacements are the BOM rows whose
            // ParentRowId equals that line's RowId. Returns only the rows it added, which are also
            // appended to the list.
            List<SubPPBomBillView.PPBomEntry>
                addSubPPBomEntrys = new List<SubPPBomBillView.PPBomEntry>();
            if (ObjectUtils.IsNullOrEmpty(bomData))
            {
                return addSubPPBomEntrys;
            }

            BomView bomView = (BomView)bomData;
            var replaceMtrlBomEntry = bomView.TreeEntityList.Where(w => w.Id == mainMtrlEntry.BOMEntryID && w.MATERIALIDCHILD.Number == mainMtrlEntry.MaterialID.Number).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(replaceMtrlBomEntry))
            {
                return addSubPPBomEntrys;
            }

            var replaceEntrys = bomView.TreeEntityList.Where(w => w.ParentRowId == replaceMtrlBomEntry.RowId).ToList();
            if (ListUtils.IsEmpty(replaceEntrys))
            {
                return addSubPPBomEntrys;
            }

            foreach (BomView.TreeEntity bomEntryView in replaceEntrys)
            {
                // Replacements already present as material-type "3" rows of the same ReplaceGroup
                // are skipped, so they are not added twice.
                if (subMtrlBomEntryIds.Contains(bomEntryView.Id))
                {
                    continue;
                }

                // When the list is mapped to a request row, replacements whose effective or expiry
                // date excludes the row's planned start are skipped. Unmapped lists get no date
                // filter.
                if (ppbomWoMaps.TryGetValue(ppbomView.DataEntity, out var sourceSubBill))
                {
                    if (sourceSubBill.Item2.PlanStartDate < bomEntryView.EFFECTDATE || sourceSubBill.Item2.PlanStartDate > bomEntryView.EXPIREDATE)
                    {
                        continue;
                    }
                }


                // The new row is a clone of the main row with its link rows cleared, so it has no
                // source link; ReserveLinkChangeChild skips rows without links.
                DynamicObject ppbomEntryObjCopy = OrmUtils.Clone(mainMtrlEntry.DataEntity,
                    mainMtrlEntry.DataEntity.DynamicObjectType, false, true) as DynamicObject;
                DynamicObjectCollection seqlink = ppbomEntryObjCopy["FEntity_Link"] as DynamicObjectCollection;
                seqlink.Clear();
                SubPPBomBillView.PPBomEntry ppbomEntryViewCopy =
                    new SubPPBomBillView.PPBomEntry(ppbomEntryObjCopy);
                // Seq is appended after the current rows; ResortPPBomBillData renumbers it later.
                ppbomEntryViewCopy.Seq = ppbomView.PPBomEntryList.Count + 1;
                ppbomEntryViewCopy.BOMEntryID = bomEntryView.Id;
                // Use rate and all standard, need and must quantities start at 0, while scrap,
                // ratio and unit values come from the BOM replacement row.
                ppbomEntryViewCopy.UseRate = 0;
                ppbomEntryViewCopy.BaseStdQty = 0;
                ppbomEntryViewCopy.BaseNeedQty = 0;
                ppbomEntryViewCopy.BaseMustQty = 0;
                ppbomEntryViewCopy.StdQty = 0;
                ppbomEntryViewCopy.NeedQty = 0;
                ppbomEntryViewCopy.MustQty = 0;
                ppbomEntryViewCopy.ScrapRate = bomEntryView.FSCRAPRATE;
                ppbomEntryViewCopy.FixScrapQty = bomEntryView.FIXSCRAPQTY;
                ppbomEntryViewCopy.BaseFixScrapQTY = bomEntryView.BaseFixscrapQty;
                ppbomEntryViewCopy.MaterialID_Id = bomEntryView.MATERIALIDCHILD_Id;
                ppbomEntryViewCopy.MaterialType = bomEntryView.MATERIALTYPE;
                ppbomEntryViewCopy.BOMID_Id = bomEntryView.BOMID_Id;
                ppbomEntryViewCopy.DosageType = bomEntryView.DOSAGETYPE;
                ppbomEntryViewCopy.ChildSupplyOrgId_Id = bomEntryView.ChildSupplyOrgId_Id;
                //替代组赋值为主项物料是为了可以根据调整功能进行排序，进而推出上下层级
                ppbomEntryViewCopy.ReplaceGroup = mainMtrlEntry.ReplaceGroup;
                // Replacement policy, priority, type and key flag come from the BOM row.
                ppbomEntryViewCopy.ReplacePolicy = bomEntryView.ReplacePolicy;
                ppbomEntryViewCopy.ReplacePriority = bomEntryView.ReplacePriority;
                ppbomEntryViewCopy.ReplaceType = bomEntryView.ReplaceType;
                ppbomEntryViewCopy.IsKeyItem = bomEntryView.IskeyItem;
                ppbomEntryViewCopy.UnitID_Id = bomEntryView.CHILDUNITID_Id;
                ppbomEntryViewCopy.Numerator = bomEntryView.NUMERATOR;
                ppbomEntryViewCopy.Denominator = bomEntryView.DENOMINATOR;
                // The BOM ratios fill both the row and BOM numerator and denominator.
                // GetRepBomExpandResults may later overwrite the row ratios from the expansion.
                ppbomEntryViewCopy.BOMNumerator = bomEntryView.NUMERATOR;
                ppbomEntryViewCopy.BOMDenominator = bomEntryView.DENOMINATOR;
                ppbomEntryViewCopy.BaseBOMDenominator = bomEntryView.BaseDenominator;
                ppbomEntryViewCopy.BaseBOMNumerator = bomEntryView.BaseNumerator;
                ppbomEntryViewCopy.BaseDenominator = bomEntryView.BaseDenominator;
                ppbomEntryViewCopy.BaseNumerator = bomEntryView.BaseNumerator;
                ppbomEntryViewCopy.BaseUnitID_Id = bomEntryView.ChildBaseUnitID_Id;
                ppbomEntryViewCopy.OwnerID_Id = bomEntryView.OWNERID_Id;
                ppbomEntryViewCopy.OwnerTypeId = bomEntryView.OWNERTYPEID;
                ppbomEntryViewCopy.IssueType = bomEntryView.ISSUETYPE;
                ppbomEntryViewCopy.AuxPropID_Id = bomEntryView.AuxPropId_Id;
                ppbomEntryViewCopy.StockID_Id = bomEntryView.STOCKID_Id;
                ppbomEntryViewCopy.StockLocID_Id = bomEntryView.STOCKLOCID_Id;
                //替代料上面的mtono赋值成主项物料
                ppbomEntryViewCopy.MTONO = mainMtrlEntry.MTONO;
                ppbomEntryViewCopy.MEMO = bomEntryView.MEMO;
                // Issue type "1" or "2" sets the supply org, stock and location from the BOM row.
                // Type "3" or "4" sets the transfer-out org and stock instead.
                if (bomEntryView.ISSUETYPE == "1" || bomEntryView.ISSUETYPE == "2")
                {
                    //发料组织带替代料的供应组织
                    ppbomEntryViewCopy.SupplyOrg_Id = bomEntryView.SUPPLYORG_Id;
                    ppbomEntryViewCopy.StockID_Id = bomEntryView.STOCKID_Id;
                    ppbomEntryViewCopy.StockLocID_Id = bomEntryView.STOCKLOCID_Id;
                }

                if (bomEntryView.ISSUETYPE == "3" || bomEntryView.ISSUETYPE == "4")
                {
                    //调拨组织带替代料的供应组织
                    ppbomEntryViewCopy.SrcTransOrgId_Id = bomEntryView.SUPPLYORG_Id;
                    //调拨出库仓库带替代料的仓库
                    ppbomEntryViewCopy.SrcTransStockId_Id = bomEntryView.STOCKID_Id;
                    ppbomEntryViewCopy.SrcTransStockLocId_Id = bomEntryView.STOCKLOCID_Id;
                }

                ppbomEntryViewCopy.PositionNO = bomEntryView.POSITIONNO;
                ppbomEntryViewCopy.DataEntity.SetDynamicObjectItemValue("SupplyType",
                    bomEntryView.DataEntity.GetDynamicValue<string>("SupplyType"));
                // The last id in the path is replaced by the new BOM entry id, so "101,205,310"
                // with entry 412 becomes "101,205,412". GetRepBomExpandResults matches expansion
                // rows by this path.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ppbomEntryViewCopy.PathEntryID))
                {
                    var pathIds = ppbomEntryViewCopy.PathEntryID.Split(',');
                    pathIds[pathIds.Length - 1] = ppbomEntryViewCopy.BOMEntryID.ToString();
                    ppbomEntryViewCopy.PathEntryID = string.Join(",", pathIds);
                }

                ppbomView.PPBomEntryList.Add(ppbomEntryViewCopy);

                addSubPPBomEntrys.Add(ppbomEntryViewCopy);
            }

            return addSubPPBomEntrys;
        }

        /// <summary>
        /// 将替代料同步到委外用料清单
        /// 一个计划订单对应一个委外用料清单
        /// 一个委外用料清单中子清单替代料只会展开生成一次。
        /// </summary>
        /// <param name="ppbomBills">委外用料清单</param>
        /// <param name="ppbomWoMaps"></param>
        private void SynRepMatToPPBom(IEnumerable<DynamicObject> ppbomBills,
            Dictionary<DynamicObject, Tuple<SubReqBillView, SubReqBillView.TreeEntity>> ppbomWoMaps)
        {
            // Picks lists with replacement groups, maps their BOM entry ids to BOM headers and
            // loads those BOMs. It then adds replacement rows per main row and finally expands
            // once to set ratios and priorities. Returns early when no list qualifies or no header
            // is found.
            if (ListUtils.IsEmpty(ppbomBills))
            {
                return;
            }

            var replaceBomDatas = GetRpPpbomBills(ppbomBills);
            if (ListUtils.IsEmpty(replaceBomDatas))
            {
                return;
            }

            Dictionary<long, long> resultRepBomIds = GetBomIdFromPPBom(replaceBomDatas);
            if (ListUtils.IsEmpty(resultRepBomIds))
            {
                return;
            }

            FormMetadata bomFormInfo = GetFormMetadataByFormId("ENG_BOM");
            object[] repBomIds = resultRepBomIds.Values.Distinct().Select(s => (object)s).ToArray();
            // The BOMs are loaded with the full business info rather than a cached subset, and
            // AddRepMatToPPBom copies many of their row fields.
            DynamicObject[] repBomDatas = AppServiceContext.ViewService.Load(
                this._context, repBomIds, bomFormInfo.BusinessInfo.GetDynamicObjectType());
            Dictionary<long, DynamicObject> repBomDataDict = repBomDatas.ToDictionary(p => Convert.ToInt64(p["Id"]));
            List<SubPPBomBillView.PPBomEntry>
                repMainMtrls = new List<SubPPBomBillView.PPBomEntry>();
            List<SubPPBomBillView.PPBomEntry>
                repSubMaterials = new List<SubPPBomBillView.PPBomEntry>();
            HashSet<long> orignalSubItemBomEntryIds = new HashSet<long>();
            List<DynamicObject> bomExpandSources =
                new List<DynamicObject>();
            foreach (DynamicObject bb in replaceBomDatas)
            {
                SubPPBomBillView ppbomDataView = (SubPPBomBillView)bb;
                // Main rows are material-type "1" key items with a replacement policy or type.
                var replaceMaterialPpbomEntrys = ppbomDataView.PPBomEntryList.Where(p => p.MaterialType == "1" && p.IsKeyItem && (!string.IsNullOrWhiteSpace(p.ReplacePolicy) || !string.IsNullOrWhiteSpace(p.ReplaceType))).ToList();
                if (!ListUtils.IsEmpty(replaceMaterialPpbomEntrys))
                {
                    long oldBomId = 0;
                    DynamicObject repBomData = null;
                    // The existing type "3" rows of the main row's group supply the BOM entry ids
                    // that AddRepMatToPPBom must not add again.
                    var scrapPpbomEntrys = ppbomDataView.PPBomEntryList.Where(w => w.MaterialType == "3").ToList();
                    foreach (SubPPBomBillView.PPBomEntry mainMtrlEntry in replaceMaterialPpbomEntrys)
                    {
                        oldBomId = mainMtrlEntry.BOMEntryID;
                        // oldBomId first holds the BOM entry id and is then overwritten with the
                        // header id from the lookup.
                        if (resultRepBomIds.TryGetValue(oldBomId, out oldBomId))
                        {
                            if (repBomDataDict.TryGetValue(oldBomId, out repBomData))
                            {
                                var repSubEntries =
                                    scrapPpbomEntrys.Where(s => s.ReplaceGroup == mainMtrlEntry.ReplaceGroup).ToList();
                                HashSet<long> scrapPpbomEntryIds = new HashSet<long>(repSubEntries.Select(s => s.BOMEntryID));
                                IEnumerable<SubPPBomBillView.PPBomEntry>
                                    addEnumList = AddRepMatToPPBom(
                                        repBomData, ppbomDataView, mainMtrlEntry,
                                        scrapPpbomEntryIds, ppbomWoMaps);
                                // Only when rows were added is the group collected. It is read
                                // after the append, so it holds the main row, earlier replacements
                                // and the new rows; their priorities come from the expansion.
                                if (!ListUtils.IsEmpty(addEnumList))
                                {
                                    //原生子物料 单层展开获取下层子物料
                                    List<SubPPBomBillView.PPBomEntry>
                                        lstOldRepMats = ppbomDataView.PPBomEntryList.Where(p => p.ReplaceGroup == mainMtrlEntry.ReplaceGroup).ToList();
                                    // One expansion source is queued per distinct list BOM across
                                    // all lists, with the list's base quantity as demand in its
                                    // subcontract org.
                                    if (ppbomDataView.BOMID_Id > 0 && !orignalSubItemBomEntryIds.Contains(ppbomDataView.BOMID_Id))
                                    {
                                        orignalSubItemBomEntryIds.Add(ppbomDataView.BOMID_Id);
                                        var sourceCol = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
                                        sourceCol.BomId_Id = ppbomDataView.BOMID_Id;
                                        sourceCol.MaterialId_Id = ppbomDataView.MaterialID_Id;
                                        sourceCol.BaseUnitId_Id = ppbomDataView.BaseUnitID_Id;
                                        sourceCol.UnitId_Id = ppbomDataView.UnitID_Id;
                                        sourceCol.NeedQty = ppbomDataView.BaseQty;
                                        sourceCol.DemandOrgId_Id = ppbomDataView.SubOrgId_Id;
                                        bomExpandSources.Add(sourceCol.DataEntity);
                                    }
                                    //子物料展开之后的物料结果
                                    repMainMtrls.AddRange(addEnumList);
                                    repSubMaterials.AddRange(lstOldRepMats);
                                }
                            }
                        }
                    }
                }
            }

            // Expansion and reference loading run once for all new rows of all lists.
            if (!ListUtils.IsEmpty(repMainMtrls))
            {
                var bomFormMetadata = this.GetFormMetadataByFormId("SUB_PPBOM");
                Entity entity = bomFormMetadata.BusinessInfo.GetEntity("FEntity");
                List<DynamicObject> ppbomEntryObjs =
                    new List<DynamicObject>();
                // The expansion runs before the new rows are handed to LoadReferenceObject with
                // the material list row type.
                GetRepBomExpandResults(bomExpandSources, repMainMtrls, repSubMaterials);
                foreach (var ppbomEntry in repMainMtrls)
                {
                    ppbomEntryObjs.Add(ppbomEntry.DataEntity);
                }

                AppServiceContext.DBService.LoadReferenceObject(this._context,
                    ppbomEntryObjs.ToArray(), entity.DynamicObjectType, true);
            }
        }
        /// <summary>
        /// 将替代料展开计算的构成数量反算数据返回
        /// </summary>
        private void GetRepBomExpandResults(List<DynamicObject> bomExpandSources, List<SubPPBomBillView.PPBomEntry> ppSubEntrys, List<SubPPBomBillView.PPBomEntry> subPlbomEntrys)
        {
            // Expands the queued BOMs forward in memory, matching by path entry id. It writes
            // accumulated numerator and denominator onto the new replacement rows, and replacement
            // priorities onto the group rows.
            var memBomExpandOption = new MemBomExpandOption();
            memBomExpandOption.ExpandLevelTo = 0;
            memBomExpandOption.DeleteExpireMaterial = true;
            memBomExpandOption.ExpandVirtualMaterial = true;
            memBomExpandOption.DeleteVirtualMaterial = false;
            memBomExpandOption.ExpandSkipRow = true;
            memBomExpandOption.DeleteSkipRow = false;
            memBomExpandOption.IsExpandForbidden = false;
            memBomExpandOption.IsExpandSupplyManager = false;
            memBomExpandOption.IsConvertUnitQty = true;
            memBomExpandOption.IsStandReplaceGroup = true;
            memBomExpandOption.IsKeepNumeratorUnchange = true;// 保持构成数量不变
            memBomExpandOption.CsdSubstitution = true;
            var bomExpandResult = AppServiceContext.GetService<IBomExpandMegaldeRo>().ExpandBomForward(this._context, bomExpandSources, memBomExpandOption);
            var eleRows = bomExpandResult.GetDynamicValue<DynamicObjectCollection>("BomExpandResult");
            if (ListUtils.IsEmpty(eleRows))
            {
                return;
            }
            // Expansion rows without a path are dropped, and only the first row per path is kept.
            Dictionary<string, DynamicObject> dicBomRows = eleRows.Where(w => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(w.GetDynamicValue<string>("PATHENTRYID"))).GroupBy(g => g.GetDynamicValue<string>("PATHENTRYID")).ToDictionary(d => d.Key, v => v.First());
            if (ListUtils.IsEmpty(dicBomRows))
            {
                return;
            }
            foreach (SubPPBomBillView.PPBomEntry subEntry in ppSubEntrys)
            {
                if (dicBomRows.TryGetValue(subEntry.PathEntryID, out var bomRow))
                {
                    // The parent is the material list header. Its base-to-unit conversion gives
                    // the denominator, while the row's own conversion gives the numerator.
                    var parent = (subEntry.DataEntity.Parent as DynamicObject);
                    if (!ObjectUtils.IsNullOrEmpty(parent))
                    {
                        var parentUnitconvertArgs = new GetUnitConvertRateArgs()
                        {
                            PrimaryKey = parent.GetDynamicValue<long>("MaterialID_Id"),
                            MasterId = parent.GetDynamicValue<DynamicObject>("MaterialID").GetDynamicValue<long>("MsterID"),
                            SourceUnitId = parent.GetDynamicValue<long>("BaseUnitID_Id"),
                            DestUnitId = parent.GetDynamicValue<long>("UnitID_Id"),
                        };
                        var parentUnitConvert = AppServiceContext.BDService.GetUnitConvertRate(this._context, parentUnitconvertArgs);
                        var unitconvertArgs = new GetUnitConvertRateArgs()
                        {
                            PrimaryKey = subEntry.MaterialID_Id,
                            MasterId = subEntry.MaterialID.MsterID,
                            SourceUnitId = subEntry.BaseUnitID_Id,
                            DestUnitId = subEntry.UnitID_Id,
                        };
                        var unitConvert = AppServiceContext.BDService.GetUnitConvertRate(this._context, unitconvertArgs);
                        // Example: accumulated base numerator 3 and denominator 1; if the row's
                        // conversion doubles quantities and the header's leaves them, Numerator
                        // becomes 6 and Denominator 1, while the base values stay 3 and 1.
                        var baseSumNumeraotr = bomRow.GetDynamicValue<decimal>("AccuNumerator");
                        var baseSumDenominator = bomRow.GetDynamicValue<decimal>("AccuDenominator");
                        var sumNumeraotr = unitConvert.ConvertQty(baseSumNumeraotr, "");
                        var sumDenominator = parentUnitConvert.ConvertQty(baseSumDenominator, "");
                        subEntry.BaseNumerator = baseSumNumeraotr;
                        subEntry.BaseDenominator = baseSumDenominator;
                        subEntry.Numerator = sumNumeraotr;
                        subEntry.Denominator = sumDenominator;

                    }
                }
            }
            // Rows of the group that were already on the list only get their ReplacePriority from
            // the expansion.
            foreach (SubPPBomBillView.PPBomEntry subEntry in subPlbomEntrys)
            {
                if (dicBomRows.TryGetValue(subEntry.PathEntryID, out var bomRow))
                {
                    var replacepriority = bomRow.GetDynamicValue<long>("ReplacePriority");
                    subEntry.ReplacePriority = replacepriority;
                }
            }
        }


        #endregion

        #region 保留量处理
        /// <summary>
        /// 处理保留量，将源单关联的保留量信息转给新生成的委外订单上
        /// </summary>
        /// <param name="moItems"></param>
        private void ReserveLinkChangeParent(IEnumerable<DynamicObject> moItems)
        {
            // Does nothing when reservations are disabled. Builds one selection row per request
            // entry and sends them all in one ReserveLinkOnConvert call.
            if (!this.EnabledReserve)
            {
                return;
            }
            var serviceArg = new ReserveConvertArgs();
            var convertHelper = new ReserveLinkService();
            List<ConvertSelectRow> selectRows = new List<ConvertSelectRow>();
            // The plan orders come from ReleaseItems here, while ConvertTarget used the items
            // passed to it.
            var planDatas = ReleaseItems.ToDictionary(p => p["Id"].ToString());
            foreach (DynamicObject moItem in moItems)
            {
                var subBill = (SubReqBillView)moItem;
                foreach (SubReqBillView.TreeEntity subEntry in subBill.TreeEntityList)
                {
                    SubReqBillView.FTreeEntity_Link mxkEntryLink = subEntry.FTreeEntity_LinkList.FirstOrDefault();
                    ConvertSelectRow convertArgs = new ConvertSelectRow();
                    OriBillInfo srcinfo = new OriBillInfo();
                    srcinfo.FormID = "PLN_PLANORDER";

                    // The source plan order is found through the first link row. The source entry
                    // id is SrcBillEntryId as text, or empty when 0; for add-on rows
                    // CreateAddOnProduct set it to the co-product row id.
                    var srcPlanBillView = FindSrcBillView(planDatas, mxkEntryLink.SBillId);
                    srcinfo.BillNo = srcPlanBillView.BillNo;
                    srcinfo.InterID = mxkEntryLink.SBillId;
                    srcinfo.EntryID = subEntry.SrcBillEntryId == 0 ? "" : subEntry.SrcBillEntryId.ToString();
                    convertArgs.SrcBillInfo = srcinfo;
                    OriBillInfo supplyInfo = new OriBillInfo();
                    supplyInfo.BillNo = subBill.BillNo;
                    supplyInfo.FormID = "SUB_SUBREQORDER";
                    supplyInfo.BillNo = subBill.BillNo;
                    supplyInfo.InterID = subBill.Id.ToString();
                    supplyInfo.EntryID = subEntry.Id.ToString();
                    convertArgs.SupplyBillInfo = supplyInfo;
                    // The supply quantity is the base yield quantity at the row's finish date, in
                    // the request bill's subcontract org.
                    convertArgs.BaseSupplyUnitID = subEntry.BaseUnitId_Id;
                    convertArgs.BaseSupplyQty = subEntry.BaseYieldQty;
                    convertArgs.SupplyAuxpropID = subEntry.AuxPropID_Id;
                    convertArgs.SupplyBomID = subEntry.BomId_Id;
                    convertArgs.SupplyDate = subEntry.FinishDate;
                    convertArgs.SupplyMaterialID = subEntry.MaterialId_Id;
                    convertArgs.SupplyMtoNO = subEntry.mtono;
                    convertArgs.SupplyOrgID = subBill.SubOrgId_Id;
                    convertArgs.SupplyProjectNO = subEntry.ProjectNo;
                    selectRows.Add(convertArgs);

                }
            }
            serviceArg.SelectRows = selectRows;
            convertHelper.ReserveLinkOnConvert(this._context, serviceArg, OperateOption.Create());
        }
        /// <summary>
        /// 保留量处理
        /// </summary>
        /// <param name="ppbomItems"></param>
        private void ReserveLinkChangeChild(IEnumerable<DynamicObject> ppbomItems)
        {
            // Works like the parent relinking but for material list rows, and is skipped for empty
            // input or when reservations are disabled.
            if (ListUtils.IsEmpty(ppbomItems) || !this.EnabledReserve)
            {
                return;
            }
            //生产用料
            var serviceArg = new ReserveConvertArgs();
            var convertHelper = new ReserveLinkService();
            List<ConvertSelectRow> selectRows = new List<ConvertSelectRow>();
            var planDatas = ReleaseItems.ToDictionary(p => p["Id"].ToString());
            foreach (DynamicObject ppbomItem in ppbomItems)
            {
                SubPPBomBillView subPPbill = (SubPPBomBillView)ppbomItem;
                if (!ListUtils.IsEmpty(subPPbill.PPBomEntryList))
                {
                    // The plan order is looked up once per list through the first row's first link
                    // and serves as source bill number for all its rows.
                    SubPPBomBillView.FEntity_Link ppbomEntryLink =
                        subPPbill.PPBomEntryList.FirstOrDefault().FEntity_LinkList.FirstOrDefault();
                    var srcPlanBillView = this.FindSrcBillView(planDatas, ppbomEntryLink.SBillId);
                    foreach (SubPPBomBillView.PPBomEntry ppbomEntryView in subPPbill.PPBomEntryList)
                    {
                        // Rows without link rows, such as added replacement rows whose links were
                        // cleared, are not relinked.
                        if (!ListUtils.IsEmpty(ppbomEntryView.FEntity_LinkList))
                        {
                            SubPPBomBillView.FEntity_Link ppbomEntryLink1 =
                                      ppbomEntryView.FEntity_LinkList.FirstOrDefault();
                            ConvertSelectRow convertArgs =
                                new ConvertSelectRow();
                            OriBillInfo srcinfo = new OriBillInfo();
                            srcinfo.FormID = "PLN_PLANORDER";
                            srcinfo.BillNo = srcPlanBillView.BillNo;
                            srcinfo.InterID = ppbomEntryLink1.SBillId;
                            // The source entry id is the link's SId.
                            srcinfo.EntryID = ppbomEntryLink1.SId;
                            convertArgs.SrcBillInfo = srcinfo;
                            OriBillInfo supplyInfo = new OriBillInfo();
                            supplyInfo.FormID = "SUB_PPBOM";
                            supplyInfo.BillNo = subPPbill.BillNo;
                            supplyInfo.InterID = subPPbill.Id.ToString();
                            supplyInfo.EntryID = ppbomEntryView.Id.ToString();
                            convertArgs.SupplyBillInfo = supplyInfo;
                            convertArgs.BaseSupplyUnitID = ppbomEntryView.BaseUnitID_Id;
                            // The supply quantity is the base must quantity at the need date, with
                            // the row's supply org, stock, location and lot.
                            convertArgs.BaseSupplyQty = ppbomEntryView.BaseMustQty;
                            convertArgs.SupplyAuxpropID = ppbomEntryView.AuxPropID_Id;
                            convertArgs.SupplyBomID = ppbomEntryView.BOMID_Id;
                            convertArgs.SupplyDate = ppbomEntryView.NeedDate;
                            convertArgs.SupplyMaterialID = ppbomEntryView.MaterialID_Id;
                            convertArgs.SupplyMtoNO = ppbomEntryView.MTONO;
                            convertArgs.SupplyOrgID = ppbomEntryView.SupplyOrg_Id;
                            convertArgs.SupplyProjectNO = ppbomEntryView.ProjectNO;
                            convertArgs.SupplyStockID = ppbomEntryView.StockID_Id;
                            convertArgs.SupplyStockLocID = ppbomEntryView.StockLocID_Id;
                            convertArgs.SupplyLot_Text = ppbomEntryView.Lot_Text;
                            convertArgs.SupplyLotId = ppbomEntryView.Lot_Id;
                            selectRows.Add(convertArgs);
                        }
                    }
                }
            }
            serviceArg.SelectRows = selectRows;
            convertHelper.ReserveLinkOnConvert(this._context, serviceArg, OperateOption.Create());
        }

        #endregion

        #region 设置计划员和工作组
        /// <summary>
        /// 根据计划员的默认分录设置工作组
        /// </summary>
        /// <param name="subBill"></param>
        private void GetPlannerGroup(DynamicObject subBill)
        {
            // Copies the work group of the planner's first default entry to the bill. The bill
            // stays unchanged when the planner has no entries or no default entry.
            var plannerObj = subBill.GetDynamicObjectItemValue<DynamicObject>("PlannerID", null);
            var plannerCoby = plannerObj.GetDynamicValue<DynamicObjectCollection>("BD_PLANNERENTRY", null);
            if (ListUtils.IsEmpty(plannerCoby))
                return;
            foreach (var child in plannerCoby)
            {
                if (child.GetDynamicValue<bool>("ISDEFAULT", false))
                {
                    subBill.SetDynamicObjectItemValue("WorkGroupId_Id", child.GetDynamicValue<long>("OPERATORGROUPID_Id", 0));
                    break;
                }
            }
        }
        #endregion

    }
}
