/*
 * Rewrites reserve link entries after a successful conversion, using the converted supply rows in
 * UpdateValueRows. Do flattens ReserveLinkDataInDb into link/entry pairs and joins them with
 * UpdateValueRows twice. The first join matches on the entry's supply bill fields and the second
 * on its stock bill fields, both against each row's SupplyBillInfo. For every match,
 * ReserveLinkExtend.ToReserveLinkSupplyRow copies the converted row onto the entry's data entity,
 * and the old base supply quantity is put back except in one source-form case. Each link entity
 * that was touched is added once to ReservelinkData for later steps to use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.PLN.App.Core.Reserve.ConvertAction;
using IxbeNo.MFG.PLN.App.Core.Reserve.UnConvertAction;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.UnConvertAction
{
    using LinkEntryPair = kn<IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView, IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView.Entity>;
    using LinkEntryConvert = ph<IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView, IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView.Entity, IxbeNo.Core.MFG.PLN.Reserved.ConvertSelectRow>;
    /// <summary>
    /// 成功转换后，更新关联关系表中单据表头以及相关字段的方案维度字段
    /// </summary>
    public class RepUpateValueAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        [InputProperty]
        public Context Context { get; set; }

        [InputProperty]
        public OperateOption Option { get; set; }

        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        [InputProperty]
        public ReserveDataService DataService { get; set; }

        /// <summary>
        /// Supplies the links whose entries are searched for matches. Entries are changed in place
        /// through their data entities, so later units that read this output see the new values.
        /// </summary>
        [OutputProperty]
        [InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        [InputProperty]
        public List<ReserveLinkConvertLogView> LinkConvertLogInDb { get; set; }

        [InputProperty]
        [OutputProperty]
        public List<ReserveLinkConvertLogView> linkConvertLogs { get; set; }

        /// <summary>
        /// Each row is cast to ReserveLinkSupplyRow to build the join keys, so any other
        /// ConvertSelectRow subtype throws InvalidCastException once the join runs.
        /// </summary>
        [InputProperty]
        public List<ConvertSelectRow> UpdateValueRows { get; set; }

        [InputProperty]
        [OutputProperty]
        public List<DynamicObject> ReservelinkData
        {
            // Receives the link data entities changed by Do. It must already be non-null when any
            // match exists, because Contains and Add are called on it directly.
            get;set;
        }

        public override string Name { get; }="RepUpateValueAction";

        public override void Do()
        {

            // 这里要处理反写

            if (UpdateValueRows.IsEmpty())
            {

                return;
            }

            // Produces one pair per entry: a link with three entries yields three pairs, each
            // still holding its parent link.
            List<LinkEntryPair> affLinkSupply = ReserveLinkDataInDb
                .SelectMany(p => p.EntityList, (p, c) => new LinkEntryPair(p, c)).ToList();          

            //当前级别是（关联表供方，供方的基本）
            List<LinkEntryConvert> affLinkSupplyPlanRows = affLinkSupply
                .Join(UpdateValueRows, p => new pg<String,String,String>(p.entryRow.SupplyFormID_Id, p.entryRow.SupplyInterID, p.entryRow.SupplyEntryID), 
                    c => new pg<String,String,String>(((ReserveLinkSupplyRow)c).SupplyBillInfo.FormID,((ReserveLinkSupplyRow)c).SupplyBillInfo.InterID,((ReserveLinkSupplyRow)c).SupplyBillInfo.EntryID), 
                    (link, convert) => new LinkEntryConvert(link.link, link.entryRow, convert)).ToList();

            // Appends stock-side matches to the supply-side ones. An entry whose supply key and
            // stock key both match rows is therefore converted once for each match.
            affLinkSupplyPlanRows.AddRange(affLinkSupply
                .Join(UpdateValueRows, 
                    p => new pg<String,String,String>(p.entryRow.StockFormId_Id, p.entryRow.StockInterId, p.entryRow.StockEntryId), 
                    c => new pg<String,String,String>(((ReserveLinkSupplyRow)c).SupplyBillInfo.FormID,((ReserveLinkSupplyRow)c).SupplyBillInfo.InterID,((ReserveLinkSupplyRow)c).SupplyBillInfo.EntryID), 
                    (link, convert) => new LinkEntryConvert(link.link, link.entryRow, convert)).ToList());

            decimal entryBaseQty;
            foreach (var convertRow in affLinkSupplyPlanRows)
            {
                // The quantity is saved before the conversion overwrites the entry's fields, so it
                // can be put back below.
                entryBaseQty = convertRow.entryRow.BaseSupplyQty;
                ReserveLinkExtend.ToReserveLinkSupplyRow(convertRow.convert, convertRow.entryRow.DataEntity, false);
                //【2025 - 05 - 04】该逻辑补充是防止将生产订单BOM明细状态改为已领料导致数量错误
                if (!convertRow.link.SrcFormID_Id.Equals("PLN_RESERVE") || !convertRow.convert.SrcBillInfo.FormID.Equals("PRD_MO"))
                {
                    // The converted quantity is kept only when the link's source form is
                    // PLN_RESERVE and the converted row's source bill is PRD_MO. For example, a
                    // PLN_RESERVE link converted from any other source bill gets its old quantity
                    // back.
                    convertRow.entryRow.BaseSupplyQty = entryBaseQty;
                }
                // Several entries of the same link can match, so the check keeps each link entity
                // in the list only once.
                if (!ReservelinkData.Contains(convertRow.link.DataEntity))
                {
                    ReservelinkData.Add(convertRow.link.DataEntity);
                }
            }
        }
    }
}
