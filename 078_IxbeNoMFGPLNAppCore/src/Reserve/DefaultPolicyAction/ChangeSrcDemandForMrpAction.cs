/*
 * Moves reserve-link demand from one source document to another and splits the affected links
 * level by level. Do matches each incoming row against the database links by old source and
 * parent. Each match is cloned under the new source, the needed quantity is carved out of the
 * original link's supply rows, and the step repeats for the child links whose parent is one of the
 * carved supply rows. Original links are shrunk, kept or queued for deletion. New and changed
 * links go into ReservelinkData, emptied or merged ones into DeleteLinks, and MegerLink then folds
 * together links whose source, parent and demand keys end up identical.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.PLN.App.MrpModel;
using Kingdee.BOS.Log;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using IxbeNo.MFG.Common.BusinessEntity.PLN;


namespace IxbeNo.MFG.PLN.App.Core.Reserve.DefaultPolicyAction
{
    /// <summary>
    /// 需求方来源单据变更时重分配, 处理拆分需求
    /// </summary>
    public class ChangeSrcDemandForMrpAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        [InputProperty]
        public Context Context { get; set; }

        [InputProperty]
        public OperateOption Option { get; set; }

        ///<summary>
        /// 预留连接表-元数据
        ///</summary>
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        /// <summary>
        /// Link控制类
        /// </summary>
        [InputProperty]
        public DynamicFormModelProxy LinkModelProxy
        {
            get;
            set;
        }

        /// <summary>
        /// 数据服务函数类
        /// </summary>
        [InputProperty]
        public ReserveDataService DataService { get; set; }

        /// <summary>
        /// Each row gives the old source (SrcDemandInfo), the parent it hangs under
        /// (OriDemandInfo), and the new source with its quantity, yield rate and optional priority.
        /// </summary>
        [InputProperty]
        public IEnumerable<DemandSplictRow> ChangeSrcDemandRows { get; set; }

        /// <summary>
        /// 数据库中预留连接数据
        /// </summary>
        [InputProperty]
        public List<MrpReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// Link headers to delete on submit, filled by both the split step and MegerLink; must be
        /// non-null, since entries are added to it without a check.
        /// </summary>
        [InputProperty]
        [OutputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }

        /// <summary>
        /// Links to save: new split links, shrunken originals and merge results; must also be
        /// non-null.
        /// </summary>
        [InputProperty]
        [OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        public override string Name
        {
            get
            {
                return "ChangeSrcDemandForMrpAction";
            }
        }

        /// <summary>
        /// Splitting has to finish before merging, because splits can create several links that
        /// share the same keys.
        /// </summary>
        public override void Do()
        {
            if (ListUtils.IsEmpty(ChangeSrcDemandRows))
            {
                return;
            }
            this.ChangeLinkSrcDemand(this.ChangeSrcDemandRows);

            this.MegerLink();//合并link
        }

        /// <summary>
        /// A database link matches a row when its source equals the row's old source and its parent
        /// equals the row's original demand. Each matching pair is split on its own, so one row
        /// that matches two links splits both.
        /// </summary>
        private void ChangeLinkSrcDemand(IEnumerable<DemandSplictRow> changeSrcDemandRows)
        {
            //要处理的连接
            var needChangeLinks = this.ReserveLinkDataInDb
                .Join(changeSrcDemandRows,
                      p => new { p.SrcFormID_Id, p.SrcInterID, p.SrcEntryID, p.ParentFormID_Id, p.ParentInterID, p.ParentEntryID },
                      c => new { SrcFormID_Id = c.SrcDemandInfo.FormID, SrcInterID = c.SrcDemandInfo.InterID, SrcEntryID = c.SrcDemandInfo.EntryID, ParentFormID_Id = c.OriDemandInfo.FormID, ParentInterID = c.OriDemandInfo.InterID, ParentEntryID = c.OriDemandInfo.EntryID },
                      (p, c) => new KeyValuePair<MrpReserveLinkView, DemandSplictRow>(p, c)).ToList();

            //拆分连接,再递归调用处理 
            if (ListUtils.IsEmpty(needChangeLinks))
            {
                return;
            }
            foreach (var item in needChangeLinks)
            {
                this.SplitLinkByChangeSrcDemand(item.Key, item.Value);
            }
        }

        private void SplitLinkByChangeSrcDemand(MrpReserveLinkView oriLink, DemandSplictRow changeSrcDemandRow)
        {
            var splictRows = new List<DemandSplictRow>();
            // The clone becomes the link for the new source; its supply entries are cleared below
            // and refilled only with the carved-out copies.
            MrpReserveLinkView changeLink = new MrpReserveLinkView(OrmUtils.Clone(oriLink.DataEntity, false, true) as DynamicObject);
            changeLink.SrcFormID_Id = changeSrcDemandRow.NewDemandInfo.FormID;
            changeLink.SrcInterID = changeSrcDemandRow.NewDemandInfo.InterID;
            changeLink.SrcEntryID = changeSrcDemandRow.NewDemandInfo.EntryID;
            changeLink.SrcBillNo = changeSrcDemandRow.NewDemandInfo.BillNo;
            // Only a positive value overrides the priority; otherwise the clone keeps the
            // original's priority, and that value is also handed down to the child splits.
            if (changeSrcDemandRow.newDemandPriority > 0)
            {
                changeLink.Priority = changeSrcDemandRow.newDemandPriority;
            }
            // Snapshot taken before the split, so rows zeroed by SplictLinkSupplyInConvert can be
            // found and removed afterwards.
            var oriLinkSplictRows = oriLink.EntityList.ToList();

            changeLink.EntityList.Clear();
            // The new source's quantity is expanded through this link's yield, BOM and scrap
            // factors into the child quantity the new link must carry.
            var parentNeedForLink = this.GetParentExpandNeedQty(changeSrcDemandRow.NewDemandQty, oriLink, changeSrcDemandRow.YieldRate);
            changeLink.BaseDemandQty = parentNeedForLink;

            // 拆分供应方,保证建议标志处在头部
            const string orderString = "SupplyPriority DESC,ConsumPriority ASC,SupplyDate ASC";
            // Rows are carved in this order: higher SupplyPriority first, then lower
            // ConsumPriority, then earlier SupplyDate.
            var oriLinkCopySupplyRows = this.SplictLinkSupplyInConvert(oriLink, parentNeedForLink, orderString);
            foreach (var supplyRowCopyInRateConvert in oriLinkCopySupplyRows)
            {
                // Each carved supply row becomes a demand for the next level. Child links that
                // still have the old source and have this supply row as parent are moved by the
                // same amount.
                var oriToSrcSplitRow = new DemandSplictRow();
                oriToSrcSplitRow.SrcDemandInfo = changeSrcDemandRow.SrcDemandInfo;
                oriToSrcSplitRow.OriDemandInfo.FormID = supplyRowCopyInRateConvert.SupplyFormID_Id;
                oriToSrcSplitRow.OriDemandInfo.InterID = supplyRowCopyInRateConvert.SupplyInterID;
                oriToSrcSplitRow.OriDemandInfo.EntryID = supplyRowCopyInRateConvert.SupplyEntryID;
                oriToSrcSplitRow.OriDemandInfo.BillNo = supplyRowCopyInRateConvert.SupplyBillNO;
                oriToSrcSplitRow.NewDemandInfo = changeSrcDemandRow.NewDemandInfo;
                oriToSrcSplitRow.NewDemandQty = supplyRowCopyInRateConvert.BaseSupplyQty;
                /*生产数量拆分到替代的时候，原来的损耗计算率跟随新物料的物料属性转物料新的损耗计算率以供生产数量的拆分，
                	 * 替代生产投入时，如果替代的物料计算率是按生产数量计算，将拆出来的投入也要按BOM换算率做换算并额外计算固定损耗 */
                oriToSrcSplitRow.YieldRate = supplyRowCopyInRateConvert.YieldRate;
                oriToSrcSplitRow.newDemandPriority = changeLink.Priority;//更新的需求优先级
                splictRows.Add(oriToSrcSplitRow);
                changeLink.EntityList.Add(supplyRowCopyInRateConvert);
            }

            // Fixed scrap follows the new link and is zeroed on the original before
            // FixDemandQtyByPanentLink recomputes it, so the original's demand no longer includes
            // that fixed amount.
            changeLink.BaseFixScrapQty = oriLink.BaseFixScrapQty;
            oriLink.BaseFixScrapQty = 0;
            this.ReservelinkData.Add(changeLink.DataEntity);
            this.FixDemandQtyByPanentLink(oriLink);

            // 1.3.2 调整旧需求连接
            //过滤出需要移除的
            var removeEntitys = oriLinkSplictRows.Where(p => p.BaseSupplyQty <= 0).ToList();
            foreach (var removeEntity in removeEntitys)
            {
                oriLink.EntityList.Remove(removeEntity);
            }
            if (oriLink.EntityList.Count <= 0)
            {
                // 删除头表
                this.DeleteLinks.Add(oriLink.DataEntity); // 提交服务端时删除，服务端会删除其分录
            }
            else if (!this.ReservelinkData.Contains(oriLink.DataEntity))
            {
                this.ReservelinkData.Add(oriLink.DataEntity);
            }

            // Each call goes one level down; the recursion stops when no database link matches the
            // generated rows.
            if (!ListUtils.IsEmpty(splictRows))
            {
                this.ChangeLinkSrcDemand(splictRows);
            }

        }

        /// <summary>
        /// 预留连接合并分组
        /// </summary>
        public void MegerLink()
        {
            // 重新获取集合，否则缓存了自定义列对象
            List<DynamicObject> allLinks = new List<DynamicObject>();
            // The working set is the links already touched plus every database link that is
            // neither touched nor queued for deletion; Distinct removes repeats.
            allLinks.AddRange(this.ReservelinkData);
            var unpickDboLinks = ReserveLinkDataInDb.Where(p => !allLinks.Contains(p.DataEntity) && !DeleteLinks.Contains(p.DataEntity)).Select(p => p.DataEntity).ToList();
            allLinks.AddRange(unpickDboLinks);
            allLinks = allLinks.Distinct().ToList();
            // The grouping key is the trimmed source, parent and demand identifiers read as
            // strings, so links that differ only in surrounding whitespace fall into one group.
            var groups = from link in allLinks
                         group link by new
                         {
                             SrcFormID_Id = link.GetDynamicObjectItemValue<string>("SrcFormID_Id", "").Trim(),
                             SrcInterID = link.GetDynamicObjectItemValue<string>("SrcInterID", "").Trim(),
                             SrcEntryID = link.GetDynamicObjectItemValue<string>("SrcEntryID", "").Trim(),
                             ParentFormID_Id = link.GetDynamicObjectItemValue<string>("ParentFormID_Id", "").Trim(),
                             ParentInterID = link.GetDynamicObjectItemValue<string>("ParentInterID", "").Trim(),
                             ParentEntryID = link.GetDynamicObjectItemValue<string>("ParentEntryID", "").Trim(),
                             DemandFormID = link.GetDynamicObjectItemValue<string>("DemandFormID_Id", "").Trim(),
                             DemandInterID = link.GetDynamicObjectItemValue<string>("DemandInterID", "").Trim(),
                             DemandEntryID = link.GetDynamicObjectItemValue<string>("DemandEntryID", "").Trim()
                         };
            foreach (var group in groups)
            {
                var groupLinks = group.ToList();
                // A single link needs no merge.
                if (groupLinks.Count <= 1) continue;
                List<DynamicObject> removeLinks;
                // The merge returns the surviving link and the links absorbed into it. Absorbed
                // links leave the save list and are queued for deletion. The survivor joins the
                // save list even if it came from the database untouched.
                var newLink = ReserveLinkExtend.MegerReserveLink(groupLinks, out removeLinks, false);
                foreach (var removeLink in removeLinks)
                {
                    this.ReservelinkData.Remove(removeLink);
                }
                this.DeleteLinks.AddRange(removeLinks);
                if (!this.ReservelinkData.Contains(newLink))
                {
                    this.ReservelinkData.Add(newLink);
                }
            }
        }

        //卡片版本验证，l类服务函数为生产入库替代领料场景所用
        public decimal GetParentExpandNeedQty(decimal parentQty, MrpReserveLinkView demandLinkView, decimal yieldRate)
        {
            //先根据父项需求总数量(已经转为基本单位)，计算此总需求需要生成多少子物料，并得到其基本单位数量
            var parentExpandNeedQty = parentQty;
            // A zero parent quantity returns zero at once, skipping the unit checks below.
            if (parentExpandNeedQty == decimal.Zero)
            {
                return parentExpandNeedQty;
            }
            // 算损耗
            parentExpandNeedQty = parentExpandNeedQty * 100 / yieldRate;
            // 检查用量类型
            if (demandLinkView.DosageType == Enums.Enu_BOMDosageType.Fixed.ToString("D"))
            {
                // 标准用量类型下固定这个计算值，避免其他计算值的影响
                parentExpandNeedQty = 1;
            }

            // A zero denominator raises a business exception that names the demand form, bill and
            // entry.
            if (demandLinkView.BaseDenominator == decimal.Zero)
            {
                var errorMess = string.Format(ResManager.LoadKDString("标识为{0}的单据【{1}】分录内码为{2}的基本单位分母为0，请检查！", "0151515153522000029390", SubSystemType.PLN), demandLinkView.DemandFormID_Id, demandLinkView.DemandBillNO, demandLinkView.DemandEntryID);
                throw new KDBusinessException("GetParentExpandNeedQty", errorMess);
            }
            // A supply ratio of zero or less counts as 100 percent.
            var supplyRate = demandLinkView.SupRate <= decimal.Zero ? 100 : demandLinkView.SupRate;
            //  通过基本单位换算成库存计量单位所需的数量（物料清单、供应比率、基本数量）
            parentExpandNeedQty = parentExpandNeedQty
                                 * (supplyRate / 100) * demandLinkView.BaseNumerator / demandLinkView.BaseDenominator;

            //用量单位转换为计量单位的用量需要算上百分比用量单位的损耗和损耗固定值，先算上损耗,这样可以保证汇总时正常
            var scrapType = DataService.GetScrapRateType(demandLinkView.DemandOrgID_Id);

            // 将汇总父项的头表中固定损耗数量相加
            if (scrapType == Enums.Enu_ScrapRateType.kdByDivide)
            {
                // 损耗外加
                parentExpandNeedQty = parentExpandNeedQty / (1 - demandLinkView.ScrapRate / 100)
                   + demandLinkView.BaseFixScrapQty;   // 先累计父项的(来自于父项)固定损耗 ,还需要整体外加
            }
            else
            {
                // 损耗含在内
                parentExpandNeedQty = parentExpandNeedQty * ((demandLinkView.ScrapRate / 100) + 1) + demandLinkView.BaseFixScrapQty;
            }
            // An empty base unit raises an exception, since its precision is needed for rounding;
            // with precision 2, 227.222... becomes 227.22.
            if (demandLinkView.BaseDemandUnitId.IsNullOrEmpty())
            {
                var errorMess = string.Format(ResManager.LoadKDString("标识为{0}的单据【{1}】分录内码为{2}的基本单位为空，请检查！", "0151515153522000029389", SubSystemType.PLN), demandLinkView.DemandFormID_Id, demandLinkView.DemandBillNO, demandLinkView.DemandEntryID);
                throw new KDBusinessException("GetParentExpandNeedQty", errorMess);
            }
            //将总需求四舍五入到需求单位精度
            parentExpandNeedQty = MathUtil.Round(parentExpandNeedQty, (int)demandLinkView.BaseDemandUnitId.Precision, Kingdee.BOS.RoundMode.MidpointRounding);
            return parentExpandNeedQty;
        }

        /// <summary>
        /// Carves demandSplitQty out of the sorted supply rows. Each row's quantity is reduced in
        /// place on oriLink, and a clone holding the carved part is returned. Example: rows 30, 50,
        /// 40 and demand 60 give copies of 30 and 30, leave the rows at 0, 20 and 40, and stop.
        /// </summary>
        public List<MrpReserveLinkView.Entity> SplictLinkSupplyInConvert(MrpReserveLinkView oriLink, decimal demandSplitQty, string supplyOrderString)
        {
            var supplyRows = new List<MrpReserveLinkView.Entity>();
            var linkSupplyView = oriLink.EntityList.ToList();
            linkSupplyView.Sort(supplyOrderString);
            foreach (var supplyRow in linkSupplyView)
            {
                var copySupplyRow = new MrpReserveLinkView.Entity(OrmUtils.Clone(supplyRow.DataEntity, false, true) as DynamicObject);
                // Both rates are 1, so these conversions leave the quantities unchanged.
                decimal demandRate = 1;
                decimal supplyRate = 1;
                var oriRateConvertQty = supplyRow.BaseSupplyQty * supplyRate / demandRate;
                if (demandSplitQty >= oriRateConvertQty)
                {
                    supplyRow.BaseSupplyQty = 0;
                    copySupplyRow.BaseSupplyQty = oriRateConvertQty * demandRate / supplyRate;
                    demandSplitQty -= oriRateConvertQty;
                }
                else
                {
                    supplyRow.BaseSupplyQty = (oriRateConvertQty - demandSplitQty) * demandRate / supplyRate;
                    copySupplyRow.BaseSupplyQty = demandSplitQty * demandRate / supplyRate;
                    demandSplitQty -= oriRateConvertQty;
                }
                supplyRows.Add(copySupplyRow);
                // Remaining demand at or below zero ends the walk. If demand exceeds the total of
                // all rows, every row is moved and the excess is dropped. A zero demand still
                // returns one copy with zero quantity.
                if (demandSplitQty <= 0)
                {
                    break;
                }
            }
            return supplyRows;
        }

        /// <summary>
        /// 更新标识需求不合并数量，原预留连接没有多层展开需求量能否传下去
        /// </summary>
        /// <param name="link"></param>
        private void FixDemandQtyByPanentLink(MrpReserveLinkView link)
        {
            // Finds, among database links with the same source, the supply row that is this link's
            // parent. At deeper levels that row has already been reduced by the previous split, so
            // the recomputed demand shrinks to match. If no such row exists, the demand is left as
            // it was.
            var panentLink = (from p in this.ReserveLinkDataInDb
                              from c in p.EntityList
                              where p.SrcFormID_Id == link.SrcFormID_Id
                                && p.SrcInterID == link.SrcInterID && p.SrcEntryID == link.SrcEntryID
                                && c.SupplyFormID_Id == link.ParentFormID_Id
                                && c.SupplyInterID == link.ParentInterID && c.SupplyEntryID == link.ParentEntryID
                              select c).FirstOrDefault();
            if (panentLink == null)
            {
                return;
            }
            // The parent row's own yield rate is used, not the one from the incoming row.
            var parentNeedForLink = this.GetParentExpandNeedQty(panentLink.BaseSupplyQty, link, panentLink.YieldRate);
            link.BaseDemandQty = parentNeedForLink;
        }
    }
}
