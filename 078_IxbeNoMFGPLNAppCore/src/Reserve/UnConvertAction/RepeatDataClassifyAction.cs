/*
 * Sorts the rows waiting to be un-converted into four output lists by matching them against stored
 * conversion logs and the demand form map. Do resets the outputs and passes LinkDataUnConvert to
 * DataClassification, which removes rows in stages. The first stage takes rows already logged as
 * relative-demand conversions, the second takes demand-to-demand rows, and the third takes the
 * remaining rows that are logged as supply conversions; whatever is left is plain supply. Each
 * stage works only on what earlier stages left, so a row lands in at most one list.
 */
#region Head
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.PLN.App.Core.Reserve.UnConvertAction;
using System;
using System.Collections.Generic;
using System.Linq;
#endregion

namespace IxbeNo.MFG.PLN.App.Core.Reserve.UnConvertAction
{
    public class RepeatDataClassifyAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>, ILogicaUnit
    {
        /// <summary>
        /// 扩展插件
        /// </summary>
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }
        /// <summary>
        /// 上下文
        /// </summary>
        [InputProperty]
        public Context Context { get; set; }
        /// <summary>
        /// 操作参数
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }
        /// <summary>
        /// 跳转表单的元数据
        /// </summary>
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }
        /// <summary>
        /// 运算参数
        /// </summary>
        [InputProperty]
        public ReserveDataService DataService { get; set; }
        /// <summary>
        /// 需求-指定关联数据
        /// </summary>
        [InputProperty, OutputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }
        /// <summary>
        /// 寻源-关系生单结果
        /// </summary>
        [InputProperty]
        public List<ConvertSelectRow> LinkDataUnConvert { get; set; }
        /// <summary>
        /// 寻源-关系生单历史记录
        /// </summary>
        [InputProperty]
        public List<ReserveLinkConvertLogView> LinkConvertLogInDb { get; set; }
        /// <summary>
        /// 需求方单据关系
        /// </summary>
        [InputProperty]
        public Dictionary<string, string> RelationDemandBillForm { get; set; }
        /// <summary>
        /// 重复的关系生单历史记录
        /// </summary>
        [OutputProperty, InputProperty]
        public List<ReserveLinkConvertLogView> linkConvertLogs { get; set; }
        /// <summary>
        /// 重复的需求的关系生单数据
        /// </summary>
        [OutputProperty]
        public List<ConvertSelectRow> RepSrcDemandConvert { get; set; }
        /// <summary>
        /// 重复的供应的关系生单数据
        /// </summary>
        [OutputProperty]
        public List<ConvertSelectRow> RepSupplyConvert { get; set; }
        /// <summary>
        /// 重复的需求直接需求的关系生单数据
        /// </summary>
        [OutputProperty]
        public List<ConvertSelectRow> RepDemandConvert { get; set; }
        /// <summary>
        /// 重复的需求其他需求的关系生单数据
        /// </summary>
        [OutputProperty]
        public List<ConvertSelectRow> RepOtherDemandConvert { get; set; }
     

        public override string Name
        {
            get
            {
                return "RepeatDataClassifyAction";
            }
        }
        /// <summary>
        /// The input properties must be set before this runs.
        /// </summary>
        public override void Do()
        {
            // With nothing to classify, this returns before the lists are created, so the four
            // outputs keep whatever values they had.
            if(ListUtils.IsEmpty(LinkDataUnConvert))
            {
                return;
            }
            // The lists are fresh on each run because DataClassification only appends to them with
            // AddRange.
            RepSrcDemandConvert = new List<ConvertSelectRow>();
            RepSupplyConvert = new List<ConvertSelectRow>();
            RepDemandConvert = new List<ConvertSelectRow>();
            RepOtherDemandConvert = new List<ConvertSelectRow>(); 
            DataClassification(LinkDataUnConvert);
        }

        /// <summary>
        /// 数据分类
        /// </summary>
        /// <param name="convertInfos"></param>
        private void DataClassification(List<ConvertSelectRow> convertInfos)
        {
            if(ListUtils.IsEmpty(convertInfos))
            {
                return;
            }
            // The log stores ConvertType as the enum's integer value in text form, so the enum is
            // cast to int and then to string before comparing.
            var repSrcDemandSups = LinkConvertLogInDb.Where(p => p.ConvertType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveLinkConverType.KdRelativeDemand).ToString()).ToList();
            // The join key compares six parts in turn: the row's source form, inter ID and entry
            // ID against the log's Src fields, and its supply form, inter ID and entry ID against
            // the log's Target fields. A row that matches several logs is yielded once per match,
            // and Distinct reduces it to one.
            var repSrcDemandConvert = convertInfos.Join(repSrcDemandSups, p => new { src = p.SrcBillInfo.FormID, srcInterId = p.SrcBillInfo.InterID,srcEntryID = p.SrcBillInfo.EntryID,supply = p.SupplyBillInfo.FormID,supplyInterId = p.SupplyBillInfo.InterID,supplyEntryId = p.SupplyBillInfo.EntryID }, c => new { src = c.SrcFormId,srcInterId = c.SrcInterId,srcEntryID = c.srcEntryId, supply = c.TargetFormId, supplyInterId = c.TargetInterId, supplyEntryId = c.TargetEntryId }, (p, c) => { return p; }).Distinct().ToList();
            RepSrcDemandConvert.AddRange(repSrcDemandConvert);

            // Except has set semantics, so it removes the matched rows and also collapses any row
            // repeated in convertInfos.
            var unConvertData = convertInfos.Except(repSrcDemandConvert).ToList();
            // This check ignores the logs. For example, a row whose source form and supply form
            // are both keys in RelationDemandBillForm goes to RepDemandConvert, but if its supply
            // form is not a key, it passes on to the supply stage.
            var repDemandConvert = unConvertData.Where(p=> RelationDemandBillForm.Keys.Contains(p.SrcBillInfo.FormID) && RelationDemandBillForm.Keys.Contains(p.SupplyBillInfo.FormID)).ToList();//需求->需求的数据，出来后剩下的数据是需求->供应
            RepDemandConvert.AddRange(repDemandConvert);
            // What is left here are rows where at least one of the two forms is not a demand form
            // key.
            var supplyConvert = unConvertData.Except(repDemandConvert).ToList();
            if(!ListUtils.IsEmpty(supplyConvert))
            {
                // This uses the same text encoding of the enum, but with the supply conversion
                // type.
                var repSupplyDemands = LinkConvertLogInDb.Where(p => p.ConvertType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveLinkConverType.KdSupply).ToString()).ToList();
                var repOtherDemandConvert = supplyConvert.Join(repSupplyDemands, p => new { src = p.SrcBillInfo.FormID, srcInterId = p.SrcBillInfo.InterID, srcEntryID = p.SrcBillInfo.EntryID, supply = p.SupplyBillInfo.FormID, supplyInterId = p.SupplyBillInfo.InterID, supplyEntryId = p.SupplyBillInfo.EntryID }, c => new { src = c.SrcFormId, srcInterId = c.SrcInterId, srcEntryID = c.srcEntryId, supply = c.TargetFormId, supplyInterId = c.TargetInterId, supplyEntryId = c.TargetEntryId }, (p, c) => { return p; }).Distinct().ToList();
                //重复的供应->供应 保存到重复的需求里面去 跳过重复的数据只能换供应
                if(!ListUtils.IsEmpty(repOtherDemandConvert))
                {
                    RepOtherDemandConvert.AddRange(repOtherDemandConvert);
                }
                // RepOtherDemandConvert was emptied in Do, so it holds only this run's matches;
                // supply rows with no matching supply log end up here.
                RepSupplyConvert.AddRange(supplyConvert.Except(RepOtherDemandConvert).ToList());
            }
        }
    }
}
