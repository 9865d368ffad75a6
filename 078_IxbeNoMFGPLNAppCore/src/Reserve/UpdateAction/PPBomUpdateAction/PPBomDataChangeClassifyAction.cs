/*
 * Re-derives reservation link quantities after bill rows (forms such as PRD_PPBOM and SUB_PPBOM)
 * change, so that demand on each affected link follows the row's new factors and base quantity. Do
 * selects the links whose demand is a changed row. GetChangePPbom copies the row's numerator,
 * denominator, scrap and use-rate values onto those links and works out how much of each row's
 * parent-derived need exceeds its unexecuted quantity. UpdatePPbomLink then resizes each link from
 * its upstream supply, raising demand or releasing the excess. Links with no upstream supply go
 * through ProcessNoParentDemand, which either resizes them to the row's unexecuted quantity or
 * queues them for deletion. The private dictionaries are filled in that order and shared across
 * these steps, and results land in ReservelinkData, DeleteLinks and ReserveBillEntryStatus.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.PLNStruct;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.UpdateAction.PPBomUpdateAction
{
    /// <summary>
    /// 单据关联关系更新-PPBOM数据变更操作
    /// 用于生产订单（成本超耗关联，根据[产品]字段产生变更后，用于变更及关闭关联关系，变更采购订单反冲倒冲领料关联关系）
    /// 用于销售订单（关联关系调整，子项用量变更，草稿调整反算时，用于变更尚未出库的需求的关联关系）
    /// </summary>
    public class PPBomDataChangeClassifyAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        /// <summary>
        /// Passed to the service call in GetSubOrderLinkDic that maps SUB_SUBREQORDER entry ids to
        /// their linked bills.
        /// </summary>
        [InputProperty]
        public Context Context { get; set; }

        /// <summary>
        /// Supplies the BillChangeDataInReserveConvert variable that GetChangePPbom hands to the
        /// PPBOM entry lookup, with an empty list given as the default argument.
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }

        /// <summary>
        /// 关联关系分录的页面数据结构
        /// </summary>
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        /// <summary>
        /// Service behind every lookup and quantity calculation here: PPBOM entries, parent
        /// expanded need, bill status info and the sub order map.
        /// </summary>
        [InputProperty]
        public ReserveDataService DataService { get; set; }

        /// <summary>
        /// Links as stored in the database; CreateCache indexes their supply entities, and every
        /// ReleaseLink call receives this list.
        /// </summary>
        [InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// PPBOM中有变化的单据行
        /// </summary>
        [InputProperty]
        public IEnumerable<ReserveChangeRow> PPBomChangeRows { get; set; }

        /// <summary>
        /// Appended to and never replaced: status info for each supply row removed here, gathered
        /// in GetSaveLinks and for the released links at the end of Do.
        /// </summary>
        [InputProperty]
        [OutputProperty]
        public List<ReserveBillStatusInfo> ReserveBillEntryStatus { get; set; }

        /// <summary>
        /// Appended to, so it must be non-null on input; a link left with no supply entity lands
        /// here instead of in ReservelinkData.
        /// </summary>
        [OutputProperty]
        [InputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }

        /// <summary>
        /// Links to save; each add below is guarded by Contains, so an entity is listed at most
        /// once by this class.
        /// </summary>
        [InputProperty]
        [OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        /// <summary>
        /// 关联关系单据行
        /// </summary>
        private List<ReserveLinkView> releaseLinks = new List<ReserveLinkView>();
        /// <summary>
        /// 生产PPBom或委外BOM 对应的制造单（及任务单）内码集合
        /// </summary>
        private List<DynamicObject> indMoEntryData = new List<DynamicObject>();

        /// <summary>
        /// 委外订单关联采购订单
        /// </summary>
        Dictionary<long, OriBillInfo> dicSubOrderLinkPo = new Dictionary<long, OriBillInfo>();

        /// <summary>
        /// 获取供应链路缓存
        /// </summary>
        Dictionary<string, List<ReserveLinkView.Entity>> dicSupplyCache = new Dictionary<string, List<ReserveLinkView.Entity>>();

        /// <summary>
        /// 获取与供应匹配的BOM单据行
        /// </summary>
        private Dictionary<string, System.Linq.IGrouping<string, ReserveChangeRow>> dicChangeBill = new Dictionary<string, System.Linq.IGrouping<string, ReserveChangeRow>>();

        /// <summary>
        /// 发生变更的单据分录
        /// </summary>
        Dictionary<string, DynamicObject> dicPPBomEntry = new Dictionary<string, DynamicObject>();

        /// <summary>
        /// ppbom单据行变更的剩余执行量
        /// </summary>
        private Dictionary<string, decimal> dicPPBomEntryRemainExecQty = new Dictionary<string, decimal>();

        /// <summary>
        /// ReserveLinkDemandGroups is keyed as FormID||InterID||EntryID of the demand row and
        /// ReserveDataGbSupplyInfos by the same pattern of the parent row; both use double pipes,
        /// unlike the # keys of the private dictionaries.
        /// </summary>
        [InputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }

        public override string Name => "PPBomDataChangeClassifyAction";

        /// <summary>
        /// Steps run in a fixed order: the change-row map must exist before GetChangePPbom indexes
        /// it, the sub order map and supply cache before UpdatePPbomLink reads them, and
        /// releaseLinks is complete only after every link has been updated.
        /// </summary>
        public override void Do()
        {
            // Nothing changed, so no link is touched and the output lists stay as given.
            if (ListUtils.IsEmpty(this.PPBomChangeRows)) { return; }

            //获取当前物料变更受影响的原始运算需求关联的最后一层供应链路（非SUB_SUBREQORDER生成的供应链路）
            List<ReserveLinkView> links = new List<ReserveLinkView>();
            #region 过滤出需要受影响的供应链路
            string key = string.Empty;
            List<ReserveLinkView> demands;

            // Collects every link whose demand is a changed row; a row without a cached group adds
            // nothing. Example: a change to entry 7 of bill 100 on PRD_PPBOM looks up
            // PRD_PPBOM||100||7.
            foreach (var item in this.PPBomChangeRows)
            {
                key = string.Format("{0}||{1}||{2}", item.BillInfo.FormID, item.BillInfo.InterID, item.BillInfo.EntryID);         
                if (this.ReserveLinkViewDicCache.ReserveLinkDemandGroups.TryGetValue(key, out demands))
                {
                    links.AddRange(demands);
                }
            }
            #endregion
            if (ListUtils.IsEmpty(links))
            {
                return;
            }

            // Keyed with # so it matches the keys built in GetChangePPbom and
            // ProcessNoParentDemand; GetChangePPbom indexes it directly, so it has to be built
            // first.
            dicChangeBill = this.PPBomChangeRows.GroupBy(p => string.Format("{0}#{1}#{2}", p.BillInfo.FormID, p.BillInfo.InterID, p.BillInfo.EntryID)).ToDictionary(d => d.Key);

            //获取委外订单追踪采购订单
            dicSubOrderLinkPo = GetSubOrderLinkDic(links);

            //获取受影响的供应来源非SUB_SUBREQORDER的最后一层供应链路
            var dicLinks = GetChangePPbom(links);
         
            // The supply cache is only read by UpdatePPbomLink, so it is built only when some link
            // needs updating; links are visited in the order GetChangePPbom returned them.
            if (!ListUtils.IsEmpty(dicLinks))
            {
                //构建缓存
                CreateCache();
                foreach (var item in dicLinks)
                {
                    this.UpdatePPbomLink(item);
                }
            }
            #region 变更后运算需求中无供应链路
            //变更后运算需求中无供应链路
            if (ListUtils.IsNotEmpty(releaseLinks))
            {
                // Links that could not be sized from an upstream supply are deleted whole; their
                // supplies are then released one by one from the stored links tied to them.
                this.DeleteLinks.AddRange(releaseLinks.Select(p => p.DataEntity));

                foreach (ReserveLinkView item in releaseLinks)
                {
                    // Copied before clearing so the supplies can still be walked after the link is
                    // emptied.
                    List<ReserveLinkView.Entity> supplys = item.EntityList.ToList();
                    item.EntityList.Clear();

                    //获取供应的业务状态信息,供后续反写[关联保留状态][直接上游供应状态][终极上游供应状态]
                    ReserveBillEntryStatus.AddRange(DataService.GetReserveBillSatatusInfo(supplys.Select(p => p.DataEntity), PLN_ReserveModel.Enu_ReserveStatus.Enu_Reserved));

                    foreach (var itemSupply in supplys)
                    {
                        // Finds stored links related to this supply through the cache's database
                        // groups; ReleaseLink is called on each with the supply's full
                        // BaseSupplyQty.
                        List<ReserveLinkView> SDGroup = itemSupply.FindRelationLinksExt(item, ReserveLinkViewDicCache.ReserveLinkInDbSDGroups, ReserveLinkViewDicCache.ReserveLinkInDbSPGroups);
                        if (ListUtils.IsNotEmpty(SDGroup))
                        {
                            SDGroup.ForEach(p =>
                            {
                                //更新Po头信息
                                var result = p.ReleaseLink(itemSupply.BaseSupplyQty, 0, ReserveLinkDataInDb, DataService, ReserveLinkViewDicCache, false);
                                GetSaveLinks(result);
                            });
                        }
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// 获取BOM分录含有附加属性的单位换算分子、单位换算分母、损耗率和定额损耗、用量
        /// </summary>
        private void GetPPbomQty(string formId, DynamicObject entryData, ref decimal baseNumerator, ref decimal baseDenominator,
            ref decimal scrapRate, ref decimal baseFixScrapQty, ref decimal useRate)
        {
            // PRD_PPBOM and SUB_PPBOM read the same field names; any other form id reads
            // BASEDENOMINATOR and FixScrap instead. The fallbacks passed are 1, 1, 0, 0 and 100,
            // matching the values the caller starts with.
            if (StringUtils.EqualsIgnoreCase(formId, "PRD_PPBOM"))
            {
                //生产BOM
                baseNumerator = entryData.GetDynamicObjectItemValue<decimal>("BaseNumerator", Decimal.One);
                baseDenominator = entryData.GetDynamicObjectItemValue<decimal>("BaseDenominator", Decimal.One);
                scrapRate = entryData.GetDynamicObjectItemValue<decimal>("ScrapRate", decimal.Zero);
                baseFixScrapQty = entryData.GetDynamicObjectItemValue<decimal>("FixScrapQty", decimal.Zero);
                useRate = entryData.GetDynamicObjectItemValue<decimal>("UseRate", Decimal.One * 100);
            }
            else if (StringUtils.EqualsIgnoreCase(formId, "SUB_PPBOM"))
            {
                //委外BOM
                baseNumerator = entryData.GetDynamicObjectItemValue<decimal>("BaseNumerator", Decimal.One);
                baseDenominator = entryData.GetDynamicObjectItemValue<decimal>("BaseDenominator", Decimal.One);
                scrapRate = entryData.GetDynamicObjectItemValue<decimal>("ScrapRate", decimal.Zero);
                baseFixScrapQty = entryData.GetDynamicObjectItemValue<decimal>("FixScrapQty", decimal.Zero);
                useRate = entryData.GetDynamicObjectItemValue<decimal>("UseRate", Decimal.One * 100);
            }
            
            else
            {
                //研发BOM
                baseNumerator = entryData.GetDynamicObjectItemValue<decimal>("BaseNumerator", Decimal.One);
                baseDenominator = entryData.GetDynamicObjectItemValue<decimal>("BASEDENOMINATOR", Decimal.One);
                scrapRate = entryData.GetDynamicObjectItemValue<decimal>("ScrapRate", decimal.Zero);
                baseFixScrapQty = entryData.GetDynamicObjectItemValue<decimal>("FixScrap", decimal.Zero);
                useRate = entryData.GetDynamicObjectItemValue<decimal>("UseRate", Decimal.One * 100);
            }
        }
       

        /// <summary>
        ///  更新PPbom字段信息（非SUB_SUBREQORDER类型的供应链路，需求为PPBOM的链路）
        /// </summary>
        private List<ReserveLinkView> GetChangePPbom(List<ReserveLinkView> links)
        {
            List<ReserveLinkView> lastRows = new List<ReserveLinkView>();
            #region 受影响的最后一层供应链路
            // Groups links by demand row so each entry returned by the lookup can find its own
            // links; lookup relies on BillInfoStruct equality between the two places the struct is
            // built.
            var group = links.GroupBy(p => new BillInfoStruct
            {
                SrcFormID_Id = p.DemandFormID_Id,
                SrcInterID = p.DemandInterID,
                SrcEntryId = p.DemandEntryID
            }).ToDictionary(p => p.Key);
            #endregion

            //分录是否是BOM类型
            List<OriBillInfo> bomSrcFormList = links.Where(p => !string.IsNullOrWhiteSpace(p.DemandEntryID)).Select(p => new OriBillInfo(p.DemandFormID_Id, p.DemandInterID, p.DemandEntryID)).ToList();
            // Links without a demand entry id are not treated as BOM rows; if none remain, an
            // empty list is returned and Do updates nothing.
            if (ListUtils.IsEmpty(bomSrcFormList))
            {
                return lastRows;
            }

            #region 获取变更的PPBom信息
            List<DynamicObject> properValue = new List<DynamicObject>();
            // When the option carries the variable, that list is handed to GetPPbomInfo with the
            // rows; otherwise the empty list is passed.
            properValue = this.Option.GetVariableValue("BillChangeDataInReserveConvert", properValue);
            var dicBomEntry = DataService.GetPPbomInfo(bomSrcFormList, properValue);

            foreach (var itemEntry in dicBomEntry)
            {
                OriBillInfo bomBillInfo = itemEntry.Key;
                decimal baseNumerator = 1;
                decimal baseDenominator = 1;
                decimal scrapRate = 0;
                decimal baseFixScrapQty = 0;
                decimal useRate = 100;
                // The locals start at the same values GetPPbomQty uses as fallbacks.
                GetPPbomQty(itemEntry.Key.FormID, itemEntry.Value, ref baseNumerator, ref baseDenominator, ref scrapRate, ref baseFixScrapQty, ref useRate);

                // Same # shape as dicChangeBill. The entry and a remaining quantity of zero are
                // stored for every looked-up entry, so UpdatePPbomLink and ProcessNoParentDemand
                // can index them later.
                string ppBomKey = bomBillInfo.FormID + "#" + bomBillInfo.InterID + "#" + bomBillInfo.EntryID;
                dicPPBomEntry[ppBomKey] = itemEntry.Value;
                dicPPBomEntryRemainExecQty[ppBomKey] = 0;

                // Only the first change row is used when several share the same key.
                var changeRow = dicChangeBill[ppBomKey].FirstOrDefault();
                BillInfoStruct billInfo = new BillInfoStruct()
                {
                    SrcFormID_Id = bomBillInfo.FormID,
                    SrcInterID = bomBillInfo.InterID,
                    SrcEntryId = bomBillInfo.EntryID
                };
                List<ReserveLinkView> rows = new List<ReserveLinkView>();
                IGrouping<BillInfoStruct, ReserveLinkView> findGroup = null;
                if (group.TryGetValue(billInfo, out findGroup))
                {
                    rows = findGroup.ToList();
                }

                foreach (var row in rows)
                {
                    // A link counts as changed when numerator, denominator, scrap rate or use rate
                    // (SupRate) differ from the entry, or when its fixed scrap is positive and
                    // differs; a link with zero fixed scrap keeps zero.
                    bool isChange = false;

                    if (baseNumerator != row.BaseNumerator)
                    {
                        isChange = true;
                    }
                    if (baseDenominator != row.BaseDenominator)
                    {
                        isChange = true;
                    }
                    if (scrapRate != row.ScrapRate)
                    {
                        isChange = true;
                    }
                    if (row.BaseFixScrapQty > 0 && baseFixScrapQty != row.BaseFixScrapQty)
                    {
                        isChange = true;
                    }
                    if (row.SupRate != useRate)
                    {
                        isChange = true;
                    }
                    // The new factors are written onto the link object itself, so the parent need
                    // computed below through firstRow already uses them.
                    if (isChange)
                    {
                        row.BaseNumerator = baseNumerator;
                        row.BaseDenominator = baseDenominator;
                        row.ScrapRate = scrapRate;
                        row.SupRate = useRate;

                        if (row.BaseFixScrapQty > 0)
                        {
                            row.BaseFixScrapQty = baseFixScrapQty;
                        }

                        if (!lastRows.Contains(row))
                        {
                            lastRows.Add(row);
                        }
                    }
                    else
                    {
                        // With unchanged factors a link is still returned when the row's base
                        // quantity moved, for example from 100 to 80.
                        if (changeRow.OldBillFieldInfo.BaseQty != changeRow.NewBillFieldInfo.BaseQty)
                        {
                            if (!lastRows.Contains(row))
                            {
                                lastRows.Add(row);
                            }
                        }
                    }
                }

                //如果ppbom变更的单据行 变更的基本用量等于剩余执行量
                if (!ListUtils.IsEmpty(rows))
                {
                    // Only the first link's parent is used to derive the need for the whole row,
                    // and nothing is computed when both old and new base quantities are zero.
                    if (changeRow.OldBillFieldInfo.BaseQty > 0 || changeRow.NewBillFieldInfo.BaseQty > 0)
                    {
                        //获取供应链路
                        var firstRow = rows.FirstOrDefault();
                        string supplychainKey = $"{firstRow.ParentFormID_Id}||{firstRow.ParentInterID}||{firstRow.ParentEntryID}";
                        List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> supplys;
                        if (ReserveLinkViewDicCache.ReserveDataGbSupplyInfos.TryGetValue(supplychainKey, out supplys))
                        {
                            //获取父级供应量
                            var parentSupplyNum = supplys.Sum(p => p.Key.BaseSupplyQty);
                            //计算需求
                            decimal firstYieldRate = supplys.FirstOrDefault().Key.YieldRate;
                            // A yield rate of 0 is read as 100 before the parent's summed supply
                            // is expanded into need for this row.
                            decimal parentExpandNeedQty = DataService.GetParentExpandNeedQty(parentSupplyNum, firstRow, firstYieldRate == 0 ? 100 : firstYieldRate);
                            //ppbom单据行已执行量
                            decimal ppbomExecuteQty = GetPPBomExecuteQty(ppBomKey, itemEntry.Value);
                            //变更量
                            decimal changeQty = changeRow.NewBillFieldInfo.BaseQty - ppbomExecuteQty;

                            // Example: parent need 120, new base qty 100 and executed 30 give
                            // change 70 and remaining 50; with parent need 60 the remaining is 0.
                            // UpdatePPbomLink later deducts this remaining amount from link
                            // quantities.
                            if (parentExpandNeedQty > changeQty)
                            {
                                dicPPBomEntryRemainExecQty[ppBomKey] = parentExpandNeedQty - changeQty;
                            }
                            else
                            {
                                dicPPBomEntryRemainExecQty[ppBomKey] = 0;
                            }
                        }
                    }
                }

            }
            #endregion

            // Only links whose factors or base quantity changed are returned, in first-seen order.
            return lastRows;
        }

        /// <summary>
        /// 更新委外BOM和工艺路线的数量关系
        /// </summary>
        private void UpdatePPbomLink(ReserveLinkView item)
        {
            decimal soleSupplyQty = 0;
            decimal PPBOMRelationQty = 0;

            // Six-part # key of source plus parent row, matching CreateCache's source plus supply
            // key, so it finds the supply entities feeding this link's parent.
            string key = string.Format("{0}#{1}#{2}#{3}#{4}#{5}", item.SrcFormID_Id, item.SrcInterID, item.SrcEntryID, item.ParentFormID_Id, item.ParentInterID, item.ParentEntryID);
            List<ReserveLinkView.Entity> supply;
            if (!dicSupplyCache.TryGetValue(key, out supply))
            {
                supply = new List<ReserveLinkView.Entity>();
            }

            //生产订单|委外订单 委外/工艺：追溯处理 
            if (StringUtils.EqualsIgnoreCase(item.ParentFormID_Id, "SUB_SUBREQORDER") && !ListUtils.IsEmpty(dicSubOrderLinkPo))
            {
                var outPorlist = new List<ReserveLinkView.Entity>();
                OriBillInfo outPo = new OriBillInfo();
                long entryId = Convert.ToInt64(item.ParentEntryID);
                //委外订单
                if (dicSubOrderLinkPo.TryGetValue(entryId, out outPo))
                {
                    string outPokey = $"{item.SrcFormID_Id}#{item.SrcInterID}#{item.SrcEntryID}#{outPo.FormID}#{outPo.InterID}#{outPo.EntryID}";
                    if (dicSupplyCache.TryGetValue(outPokey, out outPorlist))
                    {
                        supply.AddRange(outPorlist);
                    }
                }
            }

            if (!ListUtils.IsEmpty(supply))
            {
                // Distinct drops repeated entities before their quantities are summed.
                supply = supply.Distinct().ToList();
            }

            //更新父级关系
            if (ListUtils.IsEmpty(supply))
            {
                //如果查询不到上级供应信息，生产订单上级可能为计划订单 销售订单可能为采购订单或运算需求等 预留
                ProcessNoParentDemand(item);
            }
            else
            {
                string DemandKey = item.DemandFormID_Id + "#" + item.DemandInterID + "#" + item.DemandEntryID;
                decimal YieldRate = 100;
                //获取父级供应量
                soleSupplyQty = supply.Sum(p => p.BaseSupplyQty);
                // The first entity's yield rate stands for all summed supplies, with 0 read as
                // 100.
                YieldRate = supply.FirstOrDefault().YieldRate;
                if (YieldRate == 0)
                {
                    YieldRate = 100;
                }

                // A link with zero use rate gets a relation quantity of 0, so any current demand
                // on it is released below.
                if (item.SupRate > 0)
                {
                    PPBOMRelationQty = DataService.GetParentExpandNeedQty(soleSupplyQty, item, YieldRate);
                }
                else
                {
                    PPBOMRelationQty = 0;
                }

                // The remaining quantity is shared by every link of the same demand row and
                // consumed in visiting order. Example: relation 80 and remaining 50 give relation
                // 30 and remaining 0; relation 40 and remaining 50 give relation 0 and leave 10
                // for the next link.
                var remQtyValue = dicPPBomEntryRemainExecQty[DemandKey];

                if (remQtyValue > 0 && PPBOMRelationQty > 0)
                {
                    if (PPBOMRelationQty > remQtyValue)
                    {
                        PPBOMRelationQty = PPBOMRelationQty - remQtyValue;
                        remQtyValue = 0;
                    }
                    else
                    {
                        remQtyValue = remQtyValue - PPBOMRelationQty;
                        PPBOMRelationQty = 0;
                    }

                    dicPPBomEntryRemainExecQty[DemandKey] = remQtyValue;
                }


                // Demand only grows here; a smaller relation quantity releases the difference from
                // the supplies instead, e.g. demand 100 and relation 70 release 30. Equal values
                // leave the link as it is.
                if (PPBOMRelationQty > item.BaseDemandQty)
                {
                    item.BaseDemandQty = PPBOMRelationQty;
                }
                else if (PPBOMRelationQty < item.BaseDemandQty)
                {
                    //反算已分配量为解除供应链路量
                    var releaseQty = item.BaseDemandQty - PPBOMRelationQty;
                    var result = item.ReleaseLink(releaseQty, 0, ReserveLinkDataInDb, DataService, ReserveLinkViewDicCache, false);
                    GetSaveLinks(result);
                }
                // Skips links already queued for save, or queued for deletion by GetSaveLinks
                // after the release.
                if (!ReservelinkData.Contains(item.DataEntity) && !DeleteLinks.Contains(item.DataEntity))
                {
                    ReservelinkData.Add(item.DataEntity);
                }
            }
        }

        /// <summary>
        /// 处理没有父级需求的关联关系
        /// </summary>
        private void ProcessNoParentDemand(ReserveLinkView item)
        {
            // # key matching dicChangeBill and dicPPBomEntry; GetChangePPbom must have stored the
            // entry for any demand that has a change row.
            string DemandKey = string.Format("{0}#{1}#{2}", item.DemandFormID_Id, item.DemandInterID, item.DemandEntryID);
            ReserveChangeRow ppbomchangerow = null;
            IGrouping<string, ReserveChangeRow> rowDatas = null;
            if (dicChangeBill.TryGetValue(DemandKey, out rowDatas))
            {
                ppbomchangerow = rowDatas.FirstOrDefault();

                //ppbom单据行的已执行量小于BOM数量变化量 则汇总最终属于分配量的量     
                var ppbomExecQty = GetPPBomExecuteQty(DemandKey, dicPPBomEntry[DemandKey]);
                //变更后已分配量
                decimal changeQty = ppbomchangerow.NewBillFieldInfo.BaseQty - ppbomExecQty;

                // Negative values, where more was executed than the new quantity, are clamped to
                // 0. Example: new qty 100 and executed 30 give 70.
                if (changeQty < 0)
                {
                    changeQty = 0;
                }
                //是否为委外订单BOM/生产BOM类型的供应链路的运算需求汇总最后层级(只有最后一层供应链路 解除链路后父级也会变化——通用订单母子委外需要解除供应链路)
                var finGroup = new List<ReserveLinkView>();
                // Uses the || key of the cache; the link is resized in place only when it is the
                // single link for its demand row.
                string soleSchemeKey = string.Format("{0}||{1}||{2}", item.DemandFormID_Id, item.DemandInterID, item.DemandEntryID);
                if (this.ReserveLinkViewDicCache.ReserveLinkDemandGroups.TryGetValue(soleSchemeKey, out finGroup))
                {
                    if (finGroup.Count == 1)
                    {
                        decimal sumPo = item.EntityList.Sum(p => p.BaseSupplyQty);
                        // Example with change 70: supplies totalling 90 set demand to 90 and
                        // release 20; supplies totalling 50 set demand to 70 and queue the link
                        // for save.
                        if (changeQty < sumPo)
                        {
                            //解除供应链路后供应数量保持一致：需求=供应
                            decimal substractionQty = sumPo - changeQty;
                            item.BaseDemandQty = sumPo;
                            var result = item.ReleaseLink(substractionQty, 0, ReserveLinkDataInDb, DataService, ReserveLinkViewDicCache, false);
                            GetSaveLinks(result);
                        }
                        else
                        {
                            item.BaseDemandQty = changeQty;
                            if (!ReservelinkData.Contains(item.DataEntity))
                            {
                                ReservelinkData.Add(item.DataEntity);
                            }
                        }

                        // Handled here, so the link is not queued for deletion.
                        return;
                    }
                }

            }
            // Reached when the demand has no change row, no cached group or more than one link; Do
            // then deletes the link and releases its supplies from the related links.
            releaseLinks.Add(item);
        }

        /// <summary>
        /// 获取执行量
        /// </summary>
        /// <param name="key">ppbom分录表的唯一标识</param>
        /// <param name="ppbomEntry">ppbom分录</param>
        private decimal GetPPBomExecuteQty(string key, DynamicObject ppbomEntry)
        {
            // The form id is the first part of the # key. For PRD_PPBOM and SUB_PPBOM the result
            // is picked less good returns less incoming defect returns, e.g. 50 - 5 - 3 = 42; any
            // other form counts as 0 executed.
            string[] strs = key.Split('#');
            string formId = strs[0];
            decimal execQty = decimal.Zero;

            if (StringUtils.EqualsIgnoreCase(formId, "PRD_PPBOM"))
            {
                execQty = ppbomEntry.GetDynamicValue<decimal>("BasePickedQty", decimal.Zero)
                    - ppbomEntry.GetDynamicValue<decimal>("BaseGoodReturnQty", decimal.Zero)
                    - ppbomEntry.GetDynamicValue<decimal>("BaseIncDefectReturnQty", decimal.Zero);
            }
            else if (StringUtils.EqualsIgnoreCase(formId, "SUB_PPBOM"))
            {
                execQty = ppbomEntry.GetDynamicValue<decimal>("BasePickedQty", decimal.Zero)
                    - ppbomEntry.GetDynamicValue<decimal>("BaseGoodReturnQty", decimal.Zero)
                    - ppbomEntry.GetDynamicValue<decimal>("BaseIncDefectReturnQty", decimal.Zero);
            }

            return execQty;
        }


        /// <summary>
        /// 获取需更新或删除的关联关系，及更新相关缓存数据
        /// </summary>
        private void GetSaveLinks(Dictionary<string, object> dicResult)
        {
            // Expects the result to hold both keys with these list types.
            List<ReserveLinkView> linkRows = (List<ReserveLinkView>)dicResult["ReserveLinkData"];
            List<ReserveLinkView.Entity> removeRows = (List<ReserveLinkView.Entity>)dicResult["RemoveSupplyRows"];
            // Status info is gathered for each removed supply row so its reserve state can be
            // written back.
            if (!ListUtils.IsEmpty(removeRows))
            {
                var newValues = removeRows.Select(p => p.DataEntity).ToList();
                ReserveBillEntryStatus.AddRange(DataService.GetReserveBillSatatusInfo(newValues, PLN_ReserveModel.Enu_ReserveStatus.Enu_Reserved));
            }
            foreach (var item in linkRows)
            {
                // A link left with no supply entity is queued for deletion; any other is queued
                // for save once.
                if (ListUtils.IsEmpty(item.EntityList))
                {
                    DeleteLinks.Add(item.DataEntity);
                }
                else if (!ReservelinkData.Contains(item.DataEntity))
                {
                    ReservelinkData.Add(item.DataEntity);
                }
            }
        }

        /// <summary>
        /// 获取委外订单-采购订单的对应关系
        /// </summary>
        private Dictionary<long, OriBillInfo> GetSubOrderLinkDic(List<ReserveLinkView> linkData)
        {
            Dictionary<long, OriBillInfo> result = new Dictionary<long, OriBillInfo>();

            // Collects distinct SUB_SUBREQORDER parent entry ids. With none, the service is not
            // called and an empty map is returned, which also makes UpdatePPbomLink skip its
            // SUB_SUBREQORDER step.
            List<long> subOrderIDs = linkData.Where(p => StringUtils.EqualsIgnoreCase(p.ParentFormID_Id, "SUB_SUBREQORDER"))
                .Select(d => Convert.ToInt64(d.ParentEntryID)).Distinct().ToList();
            if (!ListUtils.IsEmpty(subOrderIDs))
            {
                result = DataService.GetSubOrderAndPoLinkDic(this.Context, subOrderIDs, true);
            }

            return result;
        }

        /// <summary>
        /// 构建当前单据数据运算需求缓存
        /// </summary>
        void CreateCache()
        {
            // With no stored links the cache stays empty, so every updated link falls through to
            // ProcessNoParentDemand.
            if (ListUtils.IsEmpty(ReserveLinkDataInDb))
            {
                return;
            }

            foreach (var view in ReserveLinkDataInDb)
            {
                foreach (var item in view.EntityList)
                {
                    // Key is source row plus supply row; UpdatePPbomLink queries it with a parent
                    // row in the supply slot. Entities sharing a key are appended to one list.
                    string key = string.Format("{0}#{1}#{2}#{3}#{4}#{5}", view.SrcFormID_Id, view.SrcInterID, view.SrcEntryID, item.SupplyFormID_Id, item.SupplyInterID, item.SupplyEntryID);

                    List<ReserveLinkView.Entity> linkDatas = new List<ReserveLinkView.Entity>();
                    if (dicSupplyCache.TryGetValue(key, out linkDatas))
                    {
                        linkDatas.Add(item);
                    }
                    else
                    {
                        linkDatas = new List<ReserveLinkView.Entity>();
                        linkDatas.Add(item);
                        dicSupplyCache[key] = linkDatas;
                    }
                }
            }

        }
    }
}
