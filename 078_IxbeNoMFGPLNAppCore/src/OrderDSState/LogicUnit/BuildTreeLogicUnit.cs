/*
 * Turns the flat order demand-supply status result into a tree when tree display is on. It reads
 * every reserve link header and entry row and adds source, parent and supply sequence numbers and
 * order data from the data policies. It then indexes the rows by demand key, by demand+source key,
 * by parent+source key and by reserve link id. Each existing result row whose form|bill|entry key
 * matches a demand group is expanded recursively: demand, then its supply entries, then the
 * demands whose demand or parent key equals that supply. The expansion appends child rows to the
 * shared result list. BuildInfoGroups must fill the instance dictionaries before AddOneTreeEntrys
 * runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Framework;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy;

namespace IxbeNo.MFG.PLN.App.Core.OrderDSState.LogicUnit
{
    /// <summary>
    /// Builds tree rows from reserve link data and keeps the lookup groups as instance state
    /// between BuildInfoGroups and AddOneTreeEntrys.
    /// </summary>
    public class BuildTreeLogicUnit : AbstractLogicUnit
    {
        /// <summary>
        /// 普通单据 需求关联类型过滤
        /// </summary>
        private Dictionary<string, DynamicObject> ChOrderDataGroups { get; set; }
        /// <summary>
        /// 需求单据
        /// </summary>
        private Dictionary<string, List<DynamicObject>> DemInfoGroups { get; set; }
        /// <summary>
        /// 来源单据
        /// </summary>
        private Dictionary<string, List<DynamicObject>> DemSrcInfoGroups { get; set; }
        /// <summary>
        /// 父单据
        /// </summary>
        private Dictionary<string, List<DynamicObject>> PreSrcInfoGroups { get; set; }
        /// <summary>
        /// 需求关联
        /// </summary>
        private Dictionary<long, List<DynamicObject>> RlIdInfoGroups { get; set; }
        /// <summary>
        /// 结果
        /// </summary>
        private List<DynamicObject> ResultEntrys { get; set; }

        public override void Do()
        {
            // The base logic runs first, so FuncResult already holds the flat rows this unit
            // expands.
            base.Do();
            // With tree display off, the flat result is left exactly as the base produced it.
            if(!this.ODSSOption.DisTreeOrder)
            {
                return;
            }
            BuildODCHEntitys();
        }

        private void BuildODCHEntitys()
        {
            // The cast uses as, so a FuncResult of any other type becomes null and is treated like
            // an empty result.
            var sourceDatas = ODSSOption.Result.FuncResult as List<DynamicObject>;
            if (ListUtils.IsEmpty(sourceDatas))
            {
                return;
            }
            // ResultEntrys is the same list instance as sourceDatas, so tree rows appended during
            // expansion land directly in the result.
            this.ResultEntrys = sourceDatas;
            this.BuildInfoGroups();
            // DemInfoGroups stays null when either reserve link query returned no rows, because
            // BuildInfoGroups returns before creating the dictionaries.
            if (this.DemInfoGroups == null)
            {
                return;
            }
            // 表头和 需求
            var pageMetadata = AppMetadataContext.LoadWithNoVerCheck(Context, "PLN_OrderDSState");
            // FEntity supplies the object type for new tree rows and FDetail the type for their
            // supply detail rows.
            var entity = pageMetadata.BusinessInfo.GetEntity("FEntity");
            var detail = pageMetadata.BusinessInfo.GetEntity("FDetail");

            // The count is captured before the loop, so appended child rows are never treated as
            // roots. For example, with 3 input rows where the first gains 2 children, the list
            // grows to 5 but only indexes 0 to 2 are visited.
            var entryCount = sourceDatas.Count;
            for (int rowIndex = 0; rowIndex < entryCount; rowIndex++)
            {
                var entry = sourceDatas[rowIndex];
                var demandFormId = entry.GetDynamicValue<string>("ObjectTypeId_Id");
                var demandInterId = entry.GetDynamicValue("BillId", 0L);
                var demandEntryId = entry.GetDynamicValue("BillEId", 0L);
                // A zero entry id becomes empty to match the normalisation in BuildInfoGroups, so
                // a header-level row with bill 100 gives the key "form|100|".
                var demandEntryIdStr = demandEntryId == 0 ? String.Empty : demandEntryId.ToString();
                string key = $"{demandFormId}|{ demandInterId}|{demandEntryIdStr}";
                // Rows with no matching reserve link are kept unchanged and get no children.
                if(this.DemInfoGroups.TryGetValue(key,out List<DynamicObject> rlIdInfoGroup))
                {
                    // 添加需求
                    this.AddOneTreeEntrys(entity, detail, rlIdInfoGroup, entry);
                }
            }
            // Stores the list, now including the appended tree rows, back as the function result.
            this.ODSSOption.Result.FuncResult = this.ResultEntrys;
        }

        private void BuildInfoGroups()
        {
            // If either query returns no rows, every group stays null, and BuildODCHEntitys stops
            // on the null DemInfoGroups.
            var rlInfos = this.GetRLDatas();
            if (ListUtils.IsEmpty(rlInfos))
            {
                return;
            }
            var rleInfos = this.GetRLEDatas();
            if (ListUtils.IsEmpty(rleInfos))
            {
                return;
            }
            // ChOrderDataGroups is created empty here, so the lookup in AddOneTreeEntrys still
            // works when no data policy produces order data.
            this.ChOrderDataGroups = new Dictionary<string, DynamicObject>();
            this.DemInfoGroups = new Dictionary<string, List<DynamicObject>>();
            this.DemSrcInfoGroups = new Dictionary<string, List<DynamicObject>>();
            this.PreSrcInfoGroups = new Dictionary<string, List<DynamicObject>>();
            this.RlIdInfoGroups = new Dictionary<long, List<DynamicObject>>();

            // 1.读取单据信息
            this.GetChOrderInfos(rlInfos);
            // 2.来源信息
            this.UpdateSrcInfos(rlInfos);
            // 3.父单据信息
            this.UpdateParentInfos(rlInfos);
            // 4.供应信息
            this.UpdateSupplyInfos(rleInfos);

            // 分组
            foreach (var rlInfo in rlInfos)
            {
                // Key parts are read as strings and joined with '|' in the same form|id|entry
                // format as the root key in BuildODCHEntitys.
                var demFormId = rlInfo.GetDynamicValue<string>("DemandFormId");
                var demId = rlInfo.GetDynamicValue<string>("DemandInterId");
                var demEntryId = rlInfo.GetDynamicValue<string>("DemandEntryId");
                // A null, blank or "0" entry id becomes empty, so "X|5|0" and "X|5|" collapse into
                // the single key "X|5|".
                demEntryId = demEntryId.IsNullOrEmptyOrWhiteSpace() || demEntryId.Equals("0") ? String.Empty : demEntryId;
                var demKey = $"{demFormId}|{demId}|{demEntryId}";
                // Links with the same demand share one list, in query order.
                if (this.DemInfoGroups.Keys.Contains(demKey))
                {
                    this.DemInfoGroups[demKey].Add(rlInfo);
                }
                else
                {
                    this.DemInfoGroups[demKey] = new List<DynamicObject>() { rlInfo };
                }
                // 需求 存在 -> 来源 - 关联ID （需求分组 + 来源分组）
                var fsrcBillNo = rlInfo.GetDynamicValue<string>("FSRCFORMID");
                var fsrcInterId = rlInfo.GetDynamicValue<string>("FSRCINTERID");
                var fsrcEntryId = rlInfo.GetDynamicValue<string>("FSRCENTRYID");
                fsrcEntryId = fsrcEntryId.IsNullOrEmptyOrWhiteSpace() || fsrcEntryId.Equals("0") ? String.Empty : fsrcEntryId;
                // The source key is normalised the same way and is used again during expansion to
                // keep a branch on the same source document.
                var fsrcKey = $"{fsrcBillNo}|{fsrcInterId}|{fsrcEntryId}";
                // The combined key has the form "A|10|20&B|5|": the demand key, then '&', then the
                // source key.
                var demSrcKey = $"{demKey}&{fsrcKey}";
                if (DemSrcInfoGroups.Keys.Contains(demSrcKey))
                {
                    DemSrcInfoGroups[demSrcKey].Add(rlInfo);
                }
                else
                {
                    DemSrcInfoGroups[demSrcKey] = new List<DynamicObject>() { rlInfo };
                }

                // 父单据
                var parentFormId = rlInfo.GetDynamicValue<string>("FPARENTFORMID");
                var parentInterId = rlInfo.GetDynamicValue<string>("FPARENTINTERID");
                var parentEntryId = rlInfo.GetDynamicValue<string>("FPARENTENTRYID");
                parentEntryId = parentEntryId.IsNullOrEmptyOrWhiteSpace() || parentEntryId.Equals("0") ? String.Empty : parentEntryId;
                // The parent key is used the same way, so a supply can later be matched to links
                // whose parent, not demand, is that supply.
                var parentKey = $"{parentFormId}|{parentInterId}|{parentEntryId}";
                var preSrcKey = $"{parentKey}&{fsrcKey}";
                if (PreSrcInfoGroups.Keys.Contains(preSrcKey))
                {
                    PreSrcInfoGroups[preSrcKey].Add(rlInfo);
                }
                else
                {
                    PreSrcInfoGroups[preSrcKey] = new List<DynamicObject>() { rlInfo };
                }
            }
            // Supply entries are grouped by their header FID, which is the same id as
            // ReserveLinkId on the header rows.
            foreach (var rleInfo in rleInfos)
            {
                // A header without entry rows gets no group, and its TryGetValue during expansion
                // yields null.
                var rlId = rleInfo.GetDynamicValue<long>("ReserveLinkId");
                if (RlIdInfoGroups.Keys.Contains(rlId))
                {
                    RlIdInfoGroups[rlId].Add(rleInfo);
                }
                else
                {
                    RlIdInfoGroups[rlId] = new List<DynamicObject>() { rleInfo };
                }
            }
        }

        protected virtual List<DynamicObject> GetRLDatas()
        {
            // Reads every reserve link header without a filter. Demand columns appear twice: under
            // the result-row field names (ObjectTypeId_Id, BillId, BillEId) and under raw names
            // used for keys. Sequence columns start at 0 and are filled later by the update
            // methods.
            string sql = $@" 
SELECT T0.FID AS ReserveLinkId, 
T0.FDEMANDORGID AS OrgId_Id, 
T0.FDEMANDFORMID AS DemandFormId, T0.FDEMANDINTERID AS DemandInterId, T0.FDEMANDENTRYID AS DemandEntryId, 
T0.FDEMANDFORMID, T0.FDEMANDINTERID, T0.FDEMANDENTRYID, 
T0.FDEMANDFORMID AS ObjectTypeId_Id, T0.FDEMANDBILLNO AS BillNo, 0 AS BillSeq, T0.FDEMANDINTERID AS BillId, T0.FDEMANDENTRYID AS BillEId, 
T0.FMATERIALID AS MaterialId_Id, T0.FDEMANDDATE AS NeedDate, T0.FBASEDEMANDUNITID AS BaseUnitId_Id, T0.FBASEDEMANDQTY AS NeedQty, 
T0.FSRCFORMID, T0.FSRCINTERID, T0.FSRCENTRYID, T0.FSRCBILLNO, 0 AS FSRCSEQ, 
T0.FSRCFORMID AS ESrcBillNo_Id, T0.FSRCBILLNO AS ESrcBillNo, 0 AS ESrcSeq, 
T0.FPARENTFORMID, T0.FPARENTINTERID, T0.FPARENTENTRYID, T0.FPARENTBILLNO, 0 AS FPARENTSEQ, 
T0.FPARENTFORMID AS ParentFormId_Id, T0.FPARENTBILLNO AS EParentBillNo, 0 AS EParentSeq, 
T0.FRESERVETYPE AS ReserveType 
FROM T_PLN_RESERVELINK T0 
";
            var dysSrc = AppServiceContext.DBService.ExecuteDynamicObject(Context, sql);
            // Copies the query result into a new list that the grouping and update steps can
            // change.
            return dysSrc.ToList();
        }

        protected virtual List<DynamicObject> GetRLEDatas()
        {
            // Reads every reserve link entry joined to its header for ReserveType. DBillSeq and
            // DBusinessQty start as 0 and are overwritten by UpdateSupplyInfos when a supply row
            // matches.
            string sql = $@" 
SELECT T1.FID AS ReserveLinkId, T1.FENTRYID AS ReserveLinkEntryId, T1.FSUPPLYORGID AS DOrgId_Id, 
T1.FSUPPLYFORMID AS DObjectTypeId_Id, T1.FSUPPLYBILLNO AS DBillNo, 0 AS DBillSeq, T1.FSUPPLYINTERID AS DBillId, T1.FSUPPLYENTRYID AS DBillEId, 
T1.FMATERIALID AS DMaterialId_Id, T1.FBOMID AS DBomId_Id, T1.FAUXPROPID AS DAuxpropId_Id, T1.FMTONO AS DMTONO, N' ' AS DExpMsg, 
T1.FDATE AS SupplyDate,T1.FBASEUNITID AS DBaseUnitId_Id, 0.0 AS DBusinessQty, T1.FBASEQTY AS ReserveQty, T0.FRESERVETYPE AS ReserveType, 
T1.FSTOCKID AS DStockId_Id, T1.FSTOCKLOCID AS DStockLocId_Id, T1.FSUPPLYENTITYKEY AS SupplyEntityKey  
FROM T_PLN_RESERVELINKENTRY T1 
INNER JOIN T_PLN_RESERVELINK T0 ON T0.FID=T1.FID 
";
            var dysSrc = AppServiceContext.DBService.ExecuteDynamicObject(Context, sql);
            return dysSrc.ToList();
        }

        /// <summary>
        /// 获取单据信息
        /// </summary>
        /// <param name="rlInfos"></param>
        protected virtual void GetChOrderInfos(List<DynamicObject> rlInfos)
        {
            if(ListUtils.IsEmpty(rlInfos))
            {
                return;
            }
            // A separate option object collects the policies' output in its OrderDatas, so the
            // caller's ODSSOption is not changed by them.
            OrderDSStateOption chODSSOption = new OrderDSStateOption();
            var chOrderPolicys = this.GetChOrderDataPolicys(rlInfos, chODSSOption);
            if (ListUtils.IsEmpty(chOrderPolicys))
            {
                return;
            }
            // The container gives each policy the current Context and the child option, and each
            // policy is initialised and then executed in list order.
            IExtendServiceProvider chProvider = new BizServiceContainer();
            IServiceContainer container = chProvider.GetService<IServiceContainer>();
            container.AddService(typeof(Context), Context);
            container.AddService(typeof(OrderDSStateOption), chODSSOption);
            foreach (var orderPolicy in chOrderPolicys) 
            {
                orderPolicy.Initialize(chProvider, String.Empty);
                orderPolicy.OnExecute();
            }
            if(ListUtils.IsEmpty(chODSSOption.OrderDatas))
            {
                return;
            }
            // Keyed by ObjectTypeId_Id|BillId|BillEId as raw strings without entry-id
            // normalisation. For duplicate keys only the first row is kept.
            this.ChOrderDataGroups = chODSSOption.OrderDatas.GroupBy(g => $"{g.GetDynamicValue<string>("ObjectTypeId_Id")}|{g.GetDynamicValue<string>("BillId")}|{g.GetDynamicValue<string>("BillEId")}").ToDictionary(d => d.Key, v => v.First());
        }

        private List<AbstractDataPolicy> GetChOrderDataPolicys(List<DynamicObject> rlInfos, OrderDSStateOption chODSSOption)
        {
            var chOrderPolicys = new List<AbstractDataPolicy>();
            // 按需求单据分类
            var chOrders = rlInfos.GroupBy(g => g.GetDynamicValue<string>("DemandFormId")).ToList();
            // 获取单据类型数据
            var chfinalResult = AppServiceContext.MetadataService.Load(Context, "PLN_OrderDSState", true) 
                as FormMetadata;
            // select 需要返回的字段
            var chselentity = chfinalResult.BusinessInfo.GetEntity("FSelEntity");
            // Only the three form ids below get a policy; links of any other form are not added to
            // RLDatas and so get no order data.
            foreach (var chOrder in chOrders)
            {
                // 配置
                var chpolicy = ((AbstractDataPolicy)null);
                if (StringUtils.EqualsIgnoreCase(chOrder.Key, "PRD_PPBOM"))
                {
                    chpolicy = new MODataPolicy();
                } 
                else if(StringUtils.EqualsIgnoreCase(chOrder.Key, "SUB_PPBOM"))
                {
                    chpolicy = new SUBODataPolicy();
                }
                else if (StringUtils.EqualsIgnoreCase(chOrder.Key, "PLN_PLANORDER"))
                {
                    chpolicy = new PLNODataPolicy();
                }
                if(!ObjectUtils.IsNullOrEmpty(chpolicy))
                {
                    chOrderPolicys.Add(chpolicy);
                    foreach(var rlInfo in chOrder)
                    {
                        chODSSOption.RLDatas.Add(rlInfo);
                    }
                }
            }
            // 先不过滤日期
            chODSSOption.BeginDate = KDTimeZone.MinSystemDateTime.Date;
            // The date range covers the whole system range, so the policies filter no order out by
            // date.
            chODSSOption.EndDate = KDTimeZone.MaxSystemDateTime.Date;
            return chOrderPolicys;
        }

        #region 更新信息

        /// <summary>
        /// 处理来源单据
        /// </summary>
        /// <param name="rlInfos"></param>
        protected virtual void UpdateSrcInfos(List<DynamicObject> rlInfos)
        {
            if (ListUtils.IsEmpty(rlInfos))
            {
                return;
            }
            // The service looks up source sequence numbers for the given links.
            var service = AppServiceContext.GetService<IOrderDSStateService>();
            var srcInfos = service.GetReserveLinkSrcInfos(this.Context, rlInfos);
            if (ListUtils.IsEmpty(srcInfos))
            {
                return;
            }
            // Indexed by the raw FSRC form|id|entry key; for duplicates the first row wins.
            var srcInfoGroups = srcInfos.GroupBy(g => $"{g.GetDynamicValue<string>("FSRCFORMID")}|{g.GetDynamicValue<string>("FSRCINTERID")}|{g.GetDynamicValue<string>("FSRCENTRYID")}").ToDictionary(d => d.Key, v => v.First());
            foreach (var rlInfo in rlInfos)
            {
                // The key uses the unnormalised entry id, matching the index built just above.
                var srcKey = $"{rlInfo.GetDynamicValue<string>("FSRCFORMID")}|{rlInfo.GetDynamicValue<string>("FSRCINTERID")}|{rlInfo.GetDynamicValue<string>("FSRCENTRYID")}";
                if (srcInfoGroups.TryGetValue(srcKey, out DynamicObject srcInfo))
                {
                    // A missing or non-numeric sequence leaves ESrcSeq at the 0 set by the query.
                    var seqStr = srcInfo.GetDynamicValue<string>("FSRCSEQ");
                    long seq = 0;
                    if (long.TryParse(seqStr, out seq))
                    {
                        rlInfo.SetDynamicObjectItemValue("ESrcSeq", seq);
                    }
                }
            }
        }

        /// <summary>
        /// 处理父单据信息
        /// </summary>
        /// <param name="rlInfos"></param>
        protected virtual void UpdateParentInfos(List<DynamicObject> rlInfos)
        {
            if (ListUtils.IsEmpty(rlInfos))
            {
                return;
            }
            var service = AppServiceContext.GetService<IOrderDSStateService>();
            // Same lookup pattern as UpdateSrcInfos, but on the parent fields, and the result goes
            // into EParentSeq.
            var parentInfos = service.GetReserveLinkParentInfos(this.Context, rlInfos);
            if (ListUtils.IsEmpty(parentInfos))
            {
                return;
            }
            var srcInfoGroups = parentInfos.GroupBy(g => $"{g.GetDynamicValue<string>("FPARENTFORMID")}|{g.GetDynamicValue<string>("FPARENTINTERID")}|{g.GetDynamicValue<string>("FPARENTENTRYID")}").ToDictionary(d => d.Key, v => v.First());
            foreach (var rlInfo in rlInfos)
            {
                var srcKey = $"{rlInfo.GetDynamicValue<string>("FPARENTFORMID")}|{rlInfo.GetDynamicValue<string>("FPARENTINTERID")}|{rlInfo.GetDynamicValue<string>("FPARENTENTRYID")}";
                if (srcInfoGroups.TryGetValue(srcKey, out DynamicObject parentInfo))
                {
                    // A sequence that does not parse leaves EParentSeq at 0.
                    var seqStr = parentInfo.GetDynamicValue<string>("FPARENTSEQ");
                    long seq = 0;
                    if (long.TryParse(seqStr, out seq))
                    {
                        rlInfo.SetDynamicObjectItemValue("EParentSeq", seq);
                    }
                }
            }
        }

        /// <summary>
        /// 处理供应单据
        /// </summary>
        private void UpdateSupplyInfos(List<DynamicObject> rleInfos)
        {
            if (ListUtils.IsEmpty(rleInfos))
            {
                return;
            }
            var service = AppServiceContext.GetService<IOrderDSStateService>();
            // The returned supply rows use SupplyFormId/SupplyId/SupplyEntryId, which are matched
            // below against each entry's DObjectTypeId_Id|DBillId|DBillEId.
            var srcInfos = service.GetReserveLinkSupInfos(this.Context, rleInfos);
            if (ListUtils.IsEmpty(srcInfos))
            {
                return;
            }
            var srcInfoGroups = srcInfos.GroupBy(g => $"{g.GetDynamicValue<string>("SupplyFormId")}|{g.GetDynamicValue<string>("SupplyId")}|{g.GetDynamicValue<string>("SupplyEntryId")}").ToDictionary(d => d.Key, v => v.First());
            foreach (var rlInfo in rleInfos)
            {
                var srcKey = $"{rlInfo.GetDynamicValue<string>("DObjectTypeId_Id")}|{rlInfo.GetDynamicValue<string>("DBillId")}|{rlInfo.GetDynamicValue<string>("DBillEId")}";
                if (srcInfoGroups.TryGetValue(srcKey, out DynamicObject srcInfo))
                {
                    // A sequence that does not parse leaves DBillSeq at the 0 from the query.
                    var seqStr = srcInfo.GetDynamicValue<string>("DBillSeq");
                    long seq = 0;
                    if (long.TryParse(seqStr, out seq))
                    {
                        rlInfo.SetDynamicObjectItemValue("DBillSeq", seq);
                    }
                    // A missing quantity on the matched supply row writes 0 into DBusinessQty.
                    var numStr = srcInfo.GetDynamicValue("DBusinessQty", 0M);
                    rlInfo.SetDynamicObjectItemValue("DBusinessQty", numStr);
                }
            }
        }
        #endregion

        #region 填充树状视图
        /// <summary>
        /// Recursively adds rows below resultEntry for each demand link. The first call passes
        /// level -1, which becomes 0 and adds no rows, so the existing row stands for the demand.
        /// Deeper calls add rows from level 1 up to 30, and the cap also stops cyclic link chains.
        /// </summary>
        public void AddOneTreeEntrys(Entity entity, Entity dEntity, List<DynamicObject> demInfos, DynamicObject resultEntry, int level = -1)
        {
            // A call arriving with level 30 returns, so no row is ever created above level 30.
            if (level > 29)
            {
                return;
            }
            level++;
            // New rows hang under this ROWID. During recursion it is the demand row created one
            // level up.
            var preRowId = resultEntry.GetDynamicValue<string>("ROWID");
            foreach (var demInfo in demInfos)
            {
                var rlId = demInfo.GetDynamicValue<long>("ReserveLinkId");
                // rlIdInfoGroup stays null when the link has no entry rows; the IsEmpty check
                // below handles that.
                RlIdInfoGroups.TryGetValue(rlId, out List<DynamicObject> rlIdInfoGroup);
                // Each tree row gets a new GUID as its ROWID, which its children then use as their
                // PARENTROWID.
                var rowId = Guid.NewGuid().ToString();
                var od = InitOneOdEntry(entity, level, rowId, preRowId);
                bool preIsDemand = false;
                // At level 0 the new object is built but never added; only deeper levels become
                // result rows.
                if (level > 0)
                {
                    preIsDemand = true;
                    this.AddOneRowEntry(od, demInfo, rlIdInfoGroup);
                    this.ResultEntrys.Add(od);
                    //计算对应单据信息
                    var demandEntryId = demInfo.GetDynamicValue<string>("DemandEntryId");
                    if (demandEntryId.IsNullOrEmptyOrWhiteSpace())
                    {
                        demandEntryId = "0";
                    }
                    var chkey = $"{demInfo.GetDynamicValue<string>("DemandFormId")}|{demInfo.GetDynamicValue<string>("DemandInterId")}|{demandEntryId}";
                    if(this.ChOrderDataGroups.TryGetValue(chkey, out DynamicObject chOrderData))
                    {
                        // Order data from the policies is copied over the row after the demand
                        // fields, so overlapping fields take the order values.
                        od.CopyPropertyValues(chOrderData, DataUtils.GetDFieldValueCallback, null);
                    }
                }
                if (!ListUtils.IsEmpty(rlIdInfoGroup))
                {
                    // Detail source fields and deeper rows attach to the new row at level 1 and
                    // below, and to the original result row at level 0.
                    var parentResultEntry = preIsDemand ? od : resultEntry;
                    // Aux property, BOM and MTO number on a demand row come from its first supply
                    // entry only.
                    var demInfo2 = rlIdInfoGroup.First();
                    var rlDetails = od.GetDynamicValue<DynamicObjectCollection>("Detail");
                    if (preIsDemand)
                    {
                        od.SetDynamicObjectItemValue("AuxPropId_Id", demInfo2.GetDynamicValue<long>("DAuxpropId_Id"));
                        od.SetDynamicObjectItemValue("BomId_Id", demInfo2.GetDynamicValue<long>("DBomId_Id"));
                        od.SetDynamicObjectItemValue("MTONO", demInfo2.GetDynamicValue<string>("DMTONO"));
                    }
                    // 来源信息用供应的来源信息。（需要考虑到退货情况）
                    var fsrcBillNo = demInfo.GetDynamicValue<string>("FSRCFORMID");
                    var fsrcInterId = demInfo.GetDynamicValue<string>("FSRCINTERID");
                    var fsrcEntryId = demInfo.GetDynamicValue<string>("FSRCENTRYID");
                    fsrcEntryId = fsrcEntryId.IsNullOrEmptyOrWhiteSpace() || fsrcEntryId.Equals("0") ? String.Empty : fsrcEntryId;
                    var fsrcKey = $"{fsrcBillNo}|{fsrcInterId}|{fsrcEntryId}";
                    foreach (var rlInfo in rlIdInfoGroup)
                    {
                        if (preIsDemand)
                        {
                            // Each supply entry becomes one detail row. Its source bill number and
                            // sequence are read from the demand row that AddOneRowEntry just
                            // filled.
                            var rlDetail = this.AddOneRowDetail(dEntity, rlDetails, rlInfo);
                            rlDetail.SetDynamicObjectItemValue("DSrcBillNo", parentResultEntry.GetDynamicValue<string>("ESrcBillNo"));
                            rlDetail.SetDynamicObjectItemValue("DSrcSeq", parentResultEntry.GetDynamicValue<string>("ESrcSeq"));
                        }
                        // 增加下层需求
                        var supplyFormId = rlInfo.GetDynamicValue<string>("DObjectTypeId_Id");
                        // Supply entries without a supply form id end the branch here.
                        if (!supplyFormId.IsNullOrEmptyOrWhiteSpace())
                        {
                            var supplyInterId = rlInfo.GetDynamicValue<string>("DBillId");
                            var supplyEntryId = rlInfo.GetDynamicValue<string>("DBillEId");
                            supplyEntryId = supplyEntryId.IsNullOrEmptyOrWhiteSpace() || supplyEntryId.Equals("0") ? String.Empty : supplyEntryId;
                            var supplyKey = $"{supplyFormId}|{supplyInterId}|{supplyEntryId}";
                            // The supply key is combined with the demand's source key. The same
                            // string is tried first as a demand key, then as a parent key.
                            var demSrcKey = $"{supplyKey}&{fsrcKey}";
                            var preSrcKey = demSrcKey;
                            // The || short-circuits, so parent groups are searched only when no
                            // demand group matches.
                            if (DemSrcInfoGroups.TryGetValue(demSrcKey, out List<DynamicObject> demInfos2)
                                || PreSrcInfoGroups.TryGetValue(preSrcKey, out demInfos2))
                            {
                                // The level passed is already incremented, so the child rows are
                                // one level deeper than the current row.
                                this.AddOneTreeEntrys(entity, dEntity, demInfos2, parentResultEntry, level);
                            }
                        }
                    }
                }
            }
        }
        private DynamicObject InitOneOdEntry(Entity odEntity, int level, string rowId, string preRowId)
        {
            // Rows are created from the FEntity object type so they have the tree columns Level,
            // ROWID and PARENTROWID.
            DynamicObject odEntry = new DynamicObject(odEntity.DynamicObjectType);
            odEntry.SetDynamicObjectItemValue("Level", level);
            odEntry.SetDynamicObjectItemValue("ROWID", rowId);
            odEntry.SetDynamicObjectItemValue("PARENTROWID", preRowId);
            // Both branches set ROWEXPANDTYPE to 16, whether or not a parent id exists.
            if (preRowId.IsNullOrEmptyOrWhiteSpace())
            {
                odEntry.SetDynamicObjectItemValue("ROWEXPANDTYPE", 16);
            }
            else
            {
                odEntry.SetDynamicObjectItemValue("ROWEXPANDTYPE", 16);
            }
            return odEntry;
        }

        private void AddOneRowEntry(DynamicObject odEntry, DynamicObject demInfo, List<DynamicObject> rlIdInfoGroup)
        {
            // Sums ReserveQty over the supply entries, both per supply form and in total, before
            // copying the demand fields.
            decimal reserveQty = 0;
            Dictionary<string, decimal> supplyFormQtys = new Dictionary<string, decimal>();
            if (!ListUtils.IsEmpty(rlIdInfoGroup))
            {
                foreach(var rlInfo in rlIdInfoGroup)
                {
                    var supplyFormId = rlInfo.GetDynamicValue<string>("DObjectTypeId_Id");
                    // Per-form keys look like "A_Qty". For example, entries A 5, A 3 and B 2 give
                    // A_Qty 8, B_Qty 2 and SumSupply_Qty 10.
                    var supplyKey = $"{supplyFormId}_Qty";
                    var rleQty = rlInfo.GetDynamicValue<decimal>("ReserveQty");
                    reserveQty = reserveQty + rleQty;
                    if (supplyFormQtys.Keys.Contains(supplyKey))
                    {
                        supplyFormQtys[supplyKey] += rleQty;
                    }
                    else
                    {
                        supplyFormQtys.Add(supplyKey, rleQty);
                    }
                }
            }
            // The total is always added, so a demand with no supply entries still gets
            // SumSupply_Qty 0.
            supplyFormQtys.Add("SumSupply_Qty", reserveQty);
            if (!demInfo.IsNullOrEmpty())
            {
                var option = OperateOption.Create();
                // The quantity map travels as an option variable so the E-field copy callback can
                // read it during the copy.
                option.SetVariableValue("SupplyFormQtys", supplyFormQtys);
                odEntry.CopyPropertyValues(demInfo, DataUtils.GetEFieldValueCallback, option);
            }
        }

        private DynamicObject AddOneRowDetail(Entity rlDetail, DynamicObjectCollection details, DynamicObject rlIdInfo)
        {
            // Builds a detail row from the FDetail type and copies the supply entry through the
            // D-field callback. It is appended to the row's Detail collection and returned so the
            // caller can set the source fields.
            var detail = new DynamicObject(rlDetail.DynamicObjectType);
            detail.CopyPropertyValues(rlIdInfo, DataUtils.GetDFieldValueCallback, null);
            details.Add(detail);
            return detail;
        }
        #endregion
    }
}
