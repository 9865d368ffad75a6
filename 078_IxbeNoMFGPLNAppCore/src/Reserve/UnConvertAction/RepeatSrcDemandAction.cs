/*
 * Turns the conversion rows of repeatedly summarized demands into split rows for their source
 * demands. Do keeps each pair of convert row and link from ReserveLinkDataInDb where the link's
 * source and demand both point to the convert row's supply bill entry. It then loads the demand
 * bills for those entries through DataService, via GetDemandInfo. For each matched pair with a
 * positive base quantity whose demand bill was found, it appends a DemandSplictRow to
 * SrcDemandSplictRows, which the caller passes in and reads back.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.PLNStruct;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.UnConvertAction
{
    /// <summary>
    /// 更新重复汇总链接关系的需求信息
    /// </summary>
    public class RepeatSrcDemandAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        #region inputs

        /// <summary>
        /// 预留插件入口
        /// </summary>
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        /// <summary>
        /// 上下文
        /// </summary>
        [InputProperty]
        public Context Context { get; set; }

        /// <summary>
        /// 操作选项
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }

        /// <summary>
        /// 链接元数据
        /// </summary>
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        /// <summary>
        /// 预留数据服务
        /// </summary>
        [InputProperty]
        public ReserveDataService DataService { get; set; }

        /// <summary>
        /// 当前正在反预留的所有链接关系
        /// </summary>
        [InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// 预留链接转换日志数据
        /// </summary>
        [InputProperty]
        public List<ReserveLinkConvertLogView> LinkConvertLogInDb { get; set; }

        /// <summary>
        /// 链接转换日志数据
        /// </summary>
        [InputProperty, OutputProperty]
        public List<ReserveLinkConvertLogView> linkConvertLogs { get; set; }
        
        /// <summary>
        /// 所有重复汇总需求的转换数据
        /// </summary>
        [InputProperty]
        public List<ConvertSelectRow> RepSrcDemandConvert { get; set; }
        #endregion

        #region Output

        /// <summary>
        /// 源头需求拆分行集合;
        /// </summary>
        [InputProperty, OutputProperty]
        public List<DemandSplictRow> SrcDemandSplictRows { get; set; }

        #endregion

        /// <summary>
        /// 策略名称
        /// </summary>
        public override string Name
        {
            get
            {
                // Fixed name returned as this unit's policy name; it equals the class name.
                return "RepeatSrcDemandAction";
            }
        }

        /// <summary>
        /// 记录需要修改需求信息的供应行
        /// </summary>
        public override void Do()
        {
            // 重复汇总需求的被修改数量，影响到源头需求的拆分行的数量。
            if (ListUtils.IsEmpty(RepSrcDemandConvert))
            {
                // With nothing to convert, SrcDemandSplictRows is left as given, and neither the
                // join nor the demand query runs.
                return;
            }

            // Every element of RepSrcDemandConvert is cast to ReserveLinkSupplyRow, so any other
            // row type throws InvalidCastException here. The anonymous-type keys compare by value,
            // and all six link fields are matched against the same SupplyBillInfo triple. So only
            // links whose source and demand are one and the same bill entry survive, and a convert
            // row that matches several such links yields several pairs.
            var reserveLinks = (from p in ReserveLinkDataInDb
                                join c in RepSrcDemandConvert on new { SrcFormID = p.SrcFormID_Id, SrcInterID = p.SrcInterID, SrcEntryID = p.SrcEntryID, DemandFormID = p.DemandFormID_Id, DemandInterID = p.DemandInterID, DemandEntryID = p.DemandEntryID }
                                    equals new { SrcFormID = ((ReserveLinkSupplyRow)c).SupplyBillInfo.FormID, SrcInterID = ((ReserveLinkSupplyRow)c).SupplyBillInfo.InterID, SrcEntryID = ((ReserveLinkSupplyRow)c).SupplyBillInfo.EntryID, DemandFormID = ((ReserveLinkSupplyRow)c).SupplyBillInfo.FormID, DemandInterID = ((ReserveLinkSupplyRow)c).SupplyBillInfo.InterID, DemandEntryID = ((ReserveLinkSupplyRow)c).SupplyBillInfo.EntryID }
                                select new { p, convertRow = c }).ToList();

            // No matching link means no split rows, and the demand query below is skipped.
            if (ListUtils.IsEmpty(reserveLinks))
            {
                return;
            }

            var demandBills = GetDemandInfo();

            // Keys the demand rows by form, internal and entry ID, so each group holds all rows
            // for one demand entry.
            var dicDemandBills = demandBills.GroupBy(p => new BillInfoStruct()
            {
                SrcFormID_Id = p.DemandFormID_Id,
                SrcInterID = p.DemandInterID,
                SrcEntryId = p.DemandEntryID
            }).ToDictionary(k => k.Key);

            IGrouping<BillInfoStruct, ReserveLinkView> group = null;
            foreach (var item in reserveLinks)
            {
                // A zero or negative base quantity gives no split row: a convert row with
                // BaseSupplyQty 0 is skipped, while one with 30 goes on.
                if (((ReserveLinkSupplyRow)item.convertRow).BaseSupplyQty <= 0)
                {
                    continue;
                }

                // Looks up the demand bill for the convert row's supply entry. A match depends on
                // BillInfoStruct comparing equal by value, and entries the query did not return
                // are skipped.
                if (dicDemandBills.TryGetValue(new BillInfoStruct()
                {
                    SrcFormID_Id = ((ReserveLinkSupplyRow)item.convertRow).SupplyBillInfo.FormID,
                    SrcInterID = ((ReserveLinkSupplyRow)item.convertRow).SupplyBillInfo.InterID,
                    SrcEntryId = ((ReserveLinkSupplyRow)item.convertRow).SupplyBillInfo.EntryID
                },
                out group))
                {
                    var curLink = group.FirstOrDefault();

                    DemandSplictRow row = new DemandSplictRow();
                    // The source and original demand both stay the repeated-summary entry, while
                    // the new demand becomes the convert row's source bill. For example, quantity
                    // 30 on entry X gives a row from X to SrcBillInfo with NewDemandQty 30.
                    row.SrcDemandInfo = ((ReserveLinkSupplyRow)item.convertRow).SupplyBillInfo;
                    row.OriDemandInfo = ((ReserveLinkSupplyRow)item.convertRow).SupplyBillInfo;
                    row.NewDemandInfo = item.convertRow.SrcBillInfo;
                    row.NewDemandQty = ((ReserveLinkSupplyRow)item.convertRow).BaseSupplyQty;
                    // SrcDemandSplictRows must already be a list, since rows are appended to the
                    // one the caller passed in.
                    SrcDemandSplictRows.Add(row);
                }
            }
        }

        /// <summary>
        /// 获取原需求单列表
        /// </summary>
        /// <returns></returns>
        public List<ReserveLinkView> GetDemandInfo()
        {
            // 源头需求
            List<OriBillInfo> oriBills = RepSrcDemandConvert.Select(p => ((ReserveLinkSupplyRow)p).SupplyBillInfo).Distinct(new OriBillCompare()).ToList();
            // 找到源头需求
            List<QueryBuilderParemeter> pars = DataService.GetDemandBillQueryParemeter(oriBills);
            // OriBillCompare drops duplicate supply entries, so each bill entry is queried once
            // even when many convert rows share it. The data service builds the query parameters
            // from them and runs the query.
            return DataService.GetDemandBillInfo(pars);
        }
    }
}
