/*
 * Splits demands during conversion so that supply already linked to existing reserve relations is
 * shared out across several demands. Rows whose supply form is not a key of RelationDemandBillForm
 * go straight to LinkDataHasSupply. For the remaining rows, Do sorts the stored reserve links and
 * indexes them into the two lookup fields. It then hands each row, with those lookups, to
 * ReserveLinkExtend.SplictRelationDemandInConvert. The split rows, logs and link data it returns
 * are appended to the outputs, and duplicate split rows are merged at the end, so
 * LinkDataHasSupply, linkConvertLogs and ReservelinkData must be non-null on input.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

using IxbeNo.Core.MFG.EntityHelper.DLinq;

using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;

using IxbeNo.MFG.Common.BusinessEntity.PLN;

using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ConvertAction
{
    /// <summary>
    /// 转换时：在多个需求下关联供应有序数据,切分需求
    /// </summary>
    public class ConvertDemandSupplyAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        #region 属性(input)

        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        [InputProperty]
        public Context Context { get; set; }

        [InputProperty]
        public OperateOption Option { get; set; }

        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        [InputProperty]
        public Kingdee.BOS.App.Core.PlugInProxy.DynamicFormModelProxy LinkModelProxy { get; set; }

        [InputProperty]
        public ReserveDataService DataService { get; set; }

        [InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        [InputProperty]
        public Dictionary<string, string> RelationDemandBillForm { get; set; }

        [InputProperty]
        public IEnumerable<ConvertSelectRow> LinkDataHasTwo { get; set; }
        #endregion 属性(input)

        #region 属性(output)
        [InputProperty, OutputProperty]
        public List<ConvertSelectRow> LinkDataHasSupply { get; set; }

        [InputProperty, OutputProperty]
        public List<ReserveLinkConvertLogView> linkConvertLogs { get; set; }

        /// <summary>
        /// 切分需求集合
        /// </summary>
        [OutputProperty]
        public List<DemandSplictRow> DemandSplictRows { get; set; }

        [InputProperty, OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }
        #endregion 属性(output)

        public override string Name
        {
            get { return "ConvertDemandAction"; }
        }

        /// <summary>
        /// 关系数据转换
        /// </summary>
        public override void Do()
        {
            // With no rows to convert, Do returns before DemandSplictRows is reset, so it keeps
            // whatever value it had before.
            if (LinkDataHasTwo.IsEmpty()) return;

            //A.清理不允许修改的供需关系数据
            //供应单据类型不属于关联需求单据的数据直接保留
            var mts = LinkDataHasTwo.Where(p => !RelationDemandBillForm.Keys.Contains(((ReserveLinkSupplyRow)p).SupplyBillInfo.FormID)).ToList();
            if (!mts.IsEmpty())
            {
                LinkDataHasSupply.AddRange(mts);
                // Kept rows are removed from the working set so they are not also split below.
                LinkDataHasTwo = LinkDataHasTwo.Except(mts).ToList();
            }
            // If every row was kept unchanged, Do returns before DemandSplictRows is created.
            if (LinkDataHasTwo.IsEmpty()) return;

            //初始化返回值
            DemandSplictRows = new List<DemandSplictRow>();

            #region 优先级倒序、需求时间顺序、单据优先级倒序
            // Orders links by highest priority first, then earliest demand date, then highest
            // source form priority; the lookup lists below are filled in this order.
            var sortStr = string.Format("Priority DESC,DemandDate ASC,SrcFomIdPriority DESC");

            ReserveLinkDataInDb.Sort(sortStr);
            #endregion 优先级倒序

            // The lookups are instance fields, so they are cleared to stop links from an earlier
            // Do call leaking into this run.
            this.dicSupLink.Clear();
            this.dicSupLinkEntry.Clear();
            string k, k2;
            List<ReserveLinkView> lstLinkDatas;
            List<Dictionary<string, object>> lstLinkEtityDatas;
            for (int iLink = 0; iLink < ReserveLinkDataInDb.Count(); iLink++)
            {
                var itemLink = ReserveLinkDataInDb.ElementAt(iLink);
                // Only links with no source form and a plan-order parent are grouped by parent,
                // under a key such as "PLN_PLANORDER#1001".
                if (string.IsNullOrWhiteSpace(itemLink.SrcFormID_Id)
                    && itemLink.ParentFormID_Id.EqualsIgnoreCase("PLN_PLANORDER"))
                {
                    k = $"{itemLink.ParentFormID_Id}#{itemLink.ParentInterID}";
                    // TryGetValue sets the list to null when the key is missing, which triggers
                    // creation of a new list below.
                    this.dicSupLink.TryGetValue(k, out lstLinkDatas);
                    if (lstLinkDatas != null)
                    {
                        lstLinkDatas.Add(itemLink);
                    }
                    else
                    {
                        lstLinkDatas = new List<ReserveLinkView>();
                        lstLinkDatas.Add(itemLink);
                        this.dicSupLink[k] = lstLinkDatas;
                    }
                }

                for (int iLinkEntry = 0; iLinkEntry < itemLink.EntityList.Count(); iLinkEntry++)
                {
                    var itemLinkEtity = itemLink.EntityList.ElementAt(iLinkEntry);
                    // Every entry of every link is indexed by supply form, bill and entry IDs
                    // joined with "#", so one supply line maps to all links that consume it.
                    k2 = $"{itemLinkEtity.SupplyFormID_Id}#{itemLinkEtity.SupplyInterID}#{itemLinkEtity.SupplyEntryID}";

                    this.dicSupLinkEntry.TryGetValue(k2, out lstLinkEtityDatas);
                    // Each indexed item pairs the entry with its parent link under the keys "link"
                    // and "linkEntry".
                    var linkEtityData = new Dictionary<string, object>();
                    linkEtityData["link"] = itemLink;
                    linkEtityData["linkEntry"] = itemLinkEtity;

                    if (lstLinkEtityDatas != null)
                    {
                        lstLinkEtityDatas.Add(linkEtityData);
                    }
                    else
                    {
                        lstLinkEtityDatas = new List<Dictionary<string, object>>();
                        lstLinkEtityDatas.Add(linkEtityData);
                        this.dicSupLinkEntry[k2] = lstLinkEtityDatas;
                    }
                }
            }

            Dictionary<string, object> tmpReserveLinkExtend;
            foreach (var itemConvertSelectRow in LinkDataHasTwo)
            {
                // Each row is split on its own, but all rows read the same shared lookups.
                tmpReserveLinkExtend = ReserveLinkExtend.SplictRelationDemandInConvert(itemConvertSelectRow, this.dicSupLink, this.dicSupLinkEntry);
                GetReserveConvertResult(tmpReserveLinkExtend);
            }
            //合并DemandSplictRow行
            GroupSameDemandSpitrow();
        }

        /// <summary>
        /// 获取关系容错处理结果
        /// </summary>
        /// <param name="convertResult"></param>
        private void GetReserveConvertResult(Dictionary<string, object> convertResult)
        {
            List<DemandSplictRow> lstDemandSplictRows = new List<DemandSplictRow> { };
            List<DynamicObject> lstReservelinkData = new List<DynamicObject> { };
            List<ReserveLinkConvertLogView> lstlinkConvertLogs = new List<ReserveLinkConvertLogView>() { };

            // The result must hold these three keys with these list types, or the lookup or cast
            // throws.
            lstDemandSplictRows = (List<DemandSplictRow>)convertResult["DemandSplictRow"];
            lstlinkConvertLogs = (List<ReserveLinkConvertLogView>)convertResult["ConvertLog"];
            lstReservelinkData = (List<DynamicObject>)convertResult["ReserveLinkData"];

            {
                DemandSplictRows.AddRange(lstDemandSplictRows);
                linkConvertLogs.AddRange(lstlinkConvertLogs);
                //切分后新建的需求关系单数据返回给客户端
                foreach (var item in lstReservelinkData)
                {
                    // The Contains check stops the same link data object from being added twice
                    // when several rows return it.
                    if (!ReservelinkData.Contains(item))
                    {
                        ReservelinkData.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// 重新切分后会把相同的行合并
        /// </summary>
        private void GroupSameDemandSpitrow()
        {
            if (DemandSplictRows.IsEmpty()) return;
            // Rows are grouped by the primary keys of their source, new and original demands
            // joined with "-".
            var lorn = DemandSplictRows.GroupBy(p => p.SrcDemandInfo.GetPkKey() + "-" + p.NewDemandInfo.GetPkKey() + "-" + p.OriDemandInfo.GetPkKey());
            List<DemandSplictRow> lst = new List<DemandSplictRow>();
            foreach (var tmpRow in lorn)
            {
                // The first row of each group is reused and its quantity is overwritten with the
                // group total; for example, rows of 30 and 20 become one row of 50. Its other
                // fields keep the first row's values.
                var new_row = tmpRow.FirstOrDefault();
                new_row.NewDemandQty = tmpRow.Sum(p => p.NewDemandQty);
                lst.Add(new_row);
            }
            DemandSplictRows = lst;
        }

        /// <summary>
        /// Maps "parent form#parent ID" to plan-order links; filled by Do and read by the split
        /// call.
        /// </summary>
        Dictionary<string, List<ReserveLinkView>> dicSupLink = new Dictionary<string, List<ReserveLinkView>>();
        /// <summary>
        /// Maps "supply form#bill ID#entry ID" to the link and entry pairs that use that supply
        /// line.
        /// </summary>
        Dictionary<string, List<Dictionary<string, object>>> dicSupLinkEntry = new Dictionary<string, List<Dictionary<string, object>>>();
    }
}
