/*
 * Moves existing reserve links from an old source demand to a new one. Each split row is matched
 * to stored links by source and parent keys. The matched link is cloned under the new source, and
 * the original link's supplies are re-split against the new demand quantity. The method then
 * recurses through the supplies taken, so child links follow their parent. Changed and removed
 * links build up in ReservelinkData and DeleteLinks. Once all moves are done, links that share
 * source, parent and demand keys are merged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Common;
using Kingdee.BOS.App.Core.PlugInProxy;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.DefaultPolicyAction
{
    public class ChangSrcDemandAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        [InputProperty()]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        [InputProperty()]
        public Context Context { get; set; }

        [InputProperty()]
        public OperateOption Option { get; set; }

        [InputProperty()]
        public FormMetadata LinkMetaData { get; set; }

        [InputProperty()]
        public DynamicFormModelProxy LinkModelProxy { get; set; }

        [InputProperty]
        public ReserveDataService DataService { get; set; }

        [InputProperty()]
        public IEnumerable<DemandSplictRow> ChangeSrcDemandRows { get; set; }

        [InputProperty()]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// Must be non-null on entry, since entries are added and looked up without a null check.
        /// </summary>
        [InputProperty(), OutputProperty()]
        public List<DynamicObject> DeleteLinks { get; set; }

        /// <summary>
        /// Must be non-null on entry; it collects every link to be saved, both new clones and
        /// changed originals.
        /// </summary>
        [InputProperty()]
        [OutputProperty()]
        public List<DynamicObject> ReservelinkData { get; set; }

        public override string Name
        {
            get
            {
                return "ChangSrcDemandAction";
            }
        }

        public override void Do()
        {
            // With no rows, both output lists are returned exactly as they came in.
            if (ListUtils.IsEmpty(ChangeSrcDemandRows)) //筛选为空
            {
                return;
            }
            //第一步：将修改的分割的行，进行分离
            ChangeLinkSrcDemand(ChangeSrcDemandRows);
            //第二步：将相同的关系再次合并
            MegerLink();
        }

        private void ChangeLinkSrcDemand(IEnumerable<DemandSplictRow> changeSrcDemandRows)
        {
            // This is an inner join on six values: the link's source and parent ids against the
            // row's SrcDemandInfo and OriDemandInfo. The anonymous keys compare member by member.
            // Rows with no stored link are dropped, and a link matched by two rows is split once
            // per row.
            var joinResult = ReserveLinkDataInDb.Join(changeSrcDemandRows
                , p =>
                {
                    return new { SrcFormID = p.SrcFormID_Id, SrcInterID = p.SrcInterID, SrcEntryID = p.SrcEntryID, ParentFormID = p.ParentFormID_Id, ParentInterID = p.ParentInterID, ParentEntryID = p.ParentEntryID };
                }
                , c =>
                {
                    return new { SrcFormID = c.SrcDemandInfo.FormID, SrcInterID = c.SrcDemandInfo.InterID, SrcEntryID = c.SrcDemandInfo.EntryID, ParentFormID = c.OriDemandInfo.FormID, ParentInterID = c.OriDemandInfo.InterID, ParentEntryID = c.OriDemandInfo.EntryID };
                }
                , (p, c) => { return new { link = p, splictRow = c }; }).ToList();
            if (ListUtils.IsEmpty(joinResult))
            {
                return;
            }
            foreach (var link in joinResult)
            {
                SplitLinkByChangeSrcDemand(link.link, link.splictRow);
            }
        }

        private void SplitLinkByChangeSrcDemand(ReserveLinkView oriLink, DemandSplictRow changeSrcDemandRow)
        {
            List<DemandSplictRow> changeSrcDemandRows = new List<DemandSplictRow>();
            // The clone takes the new source, and the original link keeps the old one.
            ReserveLinkView newLink = oriLink.CloneLinkView(false);
            //切换源需求
            newLink.SrcFormID_Id = changeSrcDemandRow.NewDemandInfo.FormID;
            newLink.SrcInterID = changeSrcDemandRow.NewDemandInfo.InterID;
            newLink.SrcEntryID = changeSrcDemandRow.NewDemandInfo.EntryID;
            newLink.SrcBillNo = changeSrcDemandRow.NewDemandInfo.BillNo;
            // A priority of zero or below keeps the priority copied from the original link.
            if (changeSrcDemandRow.newDemandPriority > 0)
            {
                newLink.Priority = changeSrcDemandRow.newDemandPriority;
            }
            //加载当前关系的拆分供给
            var oriEntityList = oriLink.EntityList.ToList();
            //清空拆分供给
            newLink.EntityList.Clear();
            // The new link's demand comes from the new demand quantity, converted through the
            // original link and the row's yield rate.
            decimal parentExpandNeedQty = DataService.GetParentExpandNeedQty(changeSrcDemandRow.NewDemandQty, oriLink, changeSrcDemandRow.YieldRate);
            newLink.BaseDemandQty = parentExpandNeedQty;
            string orderBy = "SupplyPriority DESC,ConsumPriority ASC,SupplyDate ASC";
            // Supplies are taken by highest SupplyPriority first, then lowest ConsumPriority, then
            // earliest SupplyDate.
            var newLinkLegs = oriLink.SplictLinkSupplyInConvert(parentExpandNeedQty, orderBy);
            DemandSplictRow changeSrcDemandRow2;
            // Each supply leg moved to the new link becomes a split row. Its OriDemandInfo is the
            // supply, and SrcDemandInfo is unchanged. This lets the recursive join find child
            // links whose parent is that supply, so they move to the new source too.
            foreach (var newLinkInfo in newLinkLegs)
            {
                //需求拆分行
                changeSrcDemandRow2 = new DemandSplictRow();
                changeSrcDemandRow2.SrcDemandInfo = changeSrcDemandRow.SrcDemandInfo;
                changeSrcDemandRow2.OriDemandInfo.FormID = newLinkInfo.SupplyFormID_Id;
                changeSrcDemandRow2.OriDemandInfo.InterID = newLinkInfo.SupplyInterID;
                changeSrcDemandRow2.OriDemandInfo.EntryID = newLinkInfo.SupplyEntryID;
                changeSrcDemandRow2.OriDemandInfo.BillNo = newLinkInfo.SupplyBillNO;
                changeSrcDemandRow2.NewDemandInfo = changeSrcDemandRow.NewDemandInfo;
                changeSrcDemandRow2.NewDemandQty = newLinkInfo.BaseSupplyQty;
                changeSrcDemandRow2.YieldRate = newLinkInfo.YieldRate;
                changeSrcDemandRow2.newDemandPriority = newLink.Priority;
                changeSrcDemandRows.Add(changeSrcDemandRow2);

                newLink.EntityList.Add(newLinkInfo);
            }
            // All fixed scrap goes to the new link, and the original keeps none.
            newLink.BaseFixScrapQty = oriLink.BaseFixScrapQty;
            //此处不处理损耗，因为后续还需要处理
            oriLink.BaseFixScrapQty = 0m;

            //保存修改关系
            ReservelinkData.Add(newLink.DataEntity);
            //处理子关系的需求数量
            FixDemandQtyByPanentLink(oriLink);

            //第三步：移除数量已分完的原供给，递归新拆分的供给
            var oriEntityDeleteAble = oriEntityList.Where(p => p.BaseSupplyQty <= 0).ToList();
            // Supplies used up by the split are removed from the original link.
            foreach (var removeS in oriEntityDeleteAble)
            {
                oriLink.EntityList.Remove(removeS);
            }
            // An original link with no supplies left is dropped from the save list and queued for
            // deletion once. Otherwise it is added to the save list once.
            if (oriLink.EntityList.Count <= 0)
            {
                ReservelinkData.Remove(oriLink.DataEntity);
                if (!DeleteLinks.Contains(oriLink.DataEntity))
                    DeleteLinks.Add(oriLink.DataEntity);
            }
            else
            {
                if (!ReservelinkData.Contains(oriLink.DataEntity))
                    ReservelinkData.Add(oriLink.DataEntity);
            }
            //递归新拆分的供给
            if (!ListUtils.IsEmpty(changeSrcDemandRows))
            {
                // Recursion stops when a split yields no legs or no stored link matches the new
                // rows.
                ChangeLinkSrcDemand(changeSrcDemandRows);
            }
        }

        /// <summary>
        /// Merges links that ended up with the same keys after the source changes, for example a
        /// moved clone that now matches an untouched stored link.
        /// </summary>
        public void MegerLink()
        {
            List<DynamicObject> allLinks = new List<DynamicObject>();

            //合并 关系ID相同且同时替换供给和需求的数据
            allLinks.AddRange(ReservelinkData);
            // Stored links that are neither saved nor deleted also take part, so a moved link can
            // merge into one left untouched.
            var canMegers = ReserveLinkDataInDb.Where(p => !allLinks.Contains(p.DataEntity) && !DeleteLinks.Contains(p.DataEntity)).Select(p => p.DataEntity).ToList();
            allLinks.AddRange(canMegers);
            allLinks = allLinks.Distinct().ToList();

            // Grouping uses nine trimmed string values: source, parent and demand ids. Ids that
            // differ only by padding fall into the same group.
            var keySplictRows = allLinks.GroupBy(p =>
           {
               return new
               {
                   SrcFormID = p.GetDynamicObjectItemValue<string>("SrcFormID_Id", "").Trim(),
                   SrcInterID = p.GetDynamicObjectItemValue<string>("SrcInterID", "").Trim(),
                   SrcEntryID = p.GetDynamicObjectItemValue<string>("SrcEntryID", "").Trim(),
                   ParentFormID = p.GetDynamicObjectItemValue<string>("ParentFormID_Id", "").Trim(),
                   ParentInterID = p.GetDynamicObjectItemValue<string>("ParentInterID", "").Trim(),
                   ParentEntryID = p.GetDynamicObjectItemValue<string>("ParentEntryID", "").Trim(),
                   DemandFormID = p.GetDynamicObjectItemValue<string>("DemandFormID_Id", "").Trim(),
                   DemandInterID = p.GetDynamicObjectItemValue<string>("DemandInterID", "").Trim(),
                   DemandEntryID = p.GetDynamicObjectItemValue<string>("DemandEntryID", "").Trim()
               };
           }
               );
            //推式粒度需合并
            foreach (var item in keySplictRows)
            {
                var splictLinks = item.ToList();
                // A group with one link needs no merge and is left as it is.
                if (splictLinks.Count > 1)
                {
                    List<DynamicObject> removePushLink = new List<DynamicObject>();
                    //合并推式
                    var pushLink = ReserveLinkExtend.MegerReserveLink(splictLinks, out removePushLink, false);
                    foreach (var removeLink in removePushLink)
                    {
                        ReservelinkData.Remove(removeLink);
                    }
                    DeleteLinks.AddRange(removePushLink);
                    if (!ReservelinkData.Contains(pushLink))
                        ReservelinkData.Add(pushLink);
                }
            }
        }

        /// <summary>
        /// Resets a link's demand from the supply of its parent link, after a split has changed
        /// that supply.
        /// </summary>
        private void FixDemandQtyByPanentLink(ReserveLinkView link)
        {
            //查找该关系的父关系
            var parentLink = ReserveLinkDataInDb.SelectMany(p => p.EntityList, (p, c) => new { p, c })
                .Where(a => a.p.SrcFormID_Id == link.SrcFormID_Id
                    && a.p.SrcInterID == link.SrcInterID
                    && a.p.SrcEntryID == link.SrcEntryID
                    && a.c.SupplyFormID_Id == link.ParentFormID_Id
                    && a.c.SupplyInterID == link.ParentInterID
                    && a.c.SupplyEntryID == link.ParentEntryID).Select(a => a.c).FirstOrDefault();
            //无父关系：不处理
            if (parentLink == null)
            {
                return;
            }
            //父关系的供给换算为该关系的需求
            decimal parentExpandNeedQty = DataService.GetParentExpandNeedQty(parentLink.BaseSupplyQty, link, parentLink.YieldRate);
            // If the parent supply shrank during the split, this link's demand shrinks with it.
            link.BaseDemandQty = parentExpandNeedQty;
        }
    }
}
