/*
 * Handles the demand side of a reserve conversion by rewriting, extending or splitting reserve
 * links whose demand bill was converted into another bill. Do groups LinkDataHasDemand by demand
 * form, inter ID and entry ID, then checks each group's demand form against the forms configured
 * for reserve in conversion. For a configured group, rows whose supply form is also configured
 * become SrcDemandSplictRows, and the other eligible rows are appended as supply rows to the
 * cached link for that demand. Unconfigured groups go to ChangeDemandInfo, which repoints existing
 * links at the new bill and queues some rows in lstNoSupplyLink; CretateSplitDemandRow turns those
 * into DemandSplictRows once all groups are done. Every lookup goes through
 * ReserveLinkViewDicCache, and each changed link entity is added to ReservelinkData only if it is
 * not already there.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Util;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ConvertAction
{
    /// <summary>
    /// 预留转换，需求处理
    /// </summary>
    public class ConvertDemandAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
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

        [InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// Only the keys are read: a form ID present as a key marks a bill that takes part in
        /// reserve conversion, for either the supply side or the source demand side.
        /// </summary>
        [InputProperty]
        public Dictionary<string, string> RelationDemandBillForm { get; set; }

        /// <summary>
        /// Converted rows to process; when empty, Do returns right after resetting
        /// SrcDemandSplictRows.
        /// </summary>
        [InputProperty]
        public IEnumerable<ConvertSelectRow> LinkDataHasDemand { get; set; }

        [InputProperty]
        public DynamicFormModelProxy LinkModelProxy { get; set; }

        /// <summary>
        /// 源单需求单新拆分生成Row
        /// </summary>
        [OutputProperty]
        public List<DemandSplictRow> SrcDemandSplictRows { get; set; }

        /// <summary>
        /// Appended to by CretateSplitDemandRow; an existing caller list is kept and extended
        /// rather than replaced.
        /// </summary>
        [InputProperty]
        [OutputProperty]
        public List<DemandSplictRow> DemandSplictRows { get; set; }

        /// <summary>
        /// Collects changed link entities; it is not created here, so it must be non-null whenever
        /// a link is changed.
        /// </summary>
        [InputProperty]
        [OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        /// <summary>
        /// Its groups are keyed by strings of the form FormID||InterID||EntryID, some with the
        /// entry part left off or a second key appended.
        /// </summary>
        [InputProperty]
        [OutputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }

        /// <summary>
        /// Supply forms that ChangeDemandInfo treats as parent bills and never repoints directly.
        /// </summary>
        List<string> lstParentDemandFormId = new List<string> { "PRD_MO", "SUB_SUBREQORDER" };

        /// <summary>
        /// Filled by ChangeDemandInfo across all groups and read once by CretateSplitDemandRow at
        /// the end of Do.
        /// </summary>
        List<ConvertSelectRow> lstNoSupplyLink = new List<ConvertSelectRow>();

        public override string Name => nameof(ConvertDemandAction);
        public override void Do()
        {

            // Reset before the empty check so callers always get a list, even when there is
            // nothing to convert.
            this.SrcDemandSplictRows = new List<DemandSplictRow>();
            if (ListUtils.IsEmpty(LinkDataHasDemand))
            {
                return;
            }

            // Created only when null or empty, so rows added later land in the caller's list when
            // it already has content.
            if (ListUtils.IsEmpty(this.DemandSplictRows))
            {
                this.DemandSplictRows = new List<DemandSplictRow>();
            }

            // 获取预留转换单据需求在线调用服务配置所维护的单据标识
            var canReserveInConvertFormIds = this.DataService.GetCanReserveDemandBillInConvert();

            // Rows with the same source bill line share a group, e.g. all rows from SAL_SaleOrder,
            // inter ID 1001, entry 2001.
            var groupConvertRowOnDemands = LinkDataHasDemand.GroupBy(p => new { DemandFormID = p.SrcBillInfo.FormID, DemandInterID = p.SrcBillInfo.InterID, DemandEntryID = p.SrcBillInfo.EntryID });

            foreach (var keyValues in groupConvertRowOnDemands)
            {
                if (canReserveInConvertFormIds.Contains(keyValues.Key.DemandFormID))
                {
                    // With the values above, convertSDKey is
                    // SAL_SaleOrder||1001||2001||SAL_SaleOrder||1001||2001, the shape used for
                    // keys in ReserveLinkInDbSDGroups.
                    var demandInInConvertKey = $"{keyValues.Key.DemandFormID}||{keyValues.Key.DemandInterID}||{keyValues.Key.DemandEntryID}";
                    var orgDemandInConvertKey = $"{keyValues.Key.DemandFormID}||{keyValues.Key.DemandInterID}||{keyValues.Key.DemandEntryID}";
                    var convertSDKey = demandInInConvertKey + "||" + orgDemandInConvertKey;
                    ReserveLinkView aimBillData = null;
                    List<ReserveLinkView> dmeanLinkData = null;
                    // Only the first cached view for the demand is used as the target; with no
                    // cached view, the non-direct rows below are not written.
                    if (this.ReserveLinkViewDicCache.ReserveLinkInDbSDGroups.TryGetValue(convertSDKey, out dmeanLinkData))
                    {
                        aimBillData = dmeanLinkData.FirstOrDefault();
                    }

                    List<ConvertSelectRow> convertRows = keyValues.ToList();
                    // Each row is cast to ReserveLinkSupplyRow, so the rows must be of that type
                    // or this throws.
                    var canReserveConvertRows = convertRows.Where(p => canReserveInConvertFormIds.Contains(((ReserveLinkSupplyRow)p).SupplyBillInfo.FormID)).ToList();
                    // 供需都可预留的行，直接写
                    var noDirectReserve = convertRows.Except(canReserveConvertRows).Where(p => !p.NoDirectReserve).ToList();
                    if (!ListUtils.IsEmpty(noDirectReserve) && aimBillData != null)
                    {

                        // 销售订单，销售出库单
                        var soToInv = noDirectReserve.Where(p => StringUtils.EqualsIgnoreCase(p.SrcBillInfo.FormID, "SAL_SaleOrder") && StringUtils.EqualsIgnoreCase(((ReserveLinkSupplyRow)p).SupplyBillInfo.FormID, "SAL_OUTSTOCK")).ToList();
                        if (!ListUtils.IsEmpty(soToInv))
                        {
                            this.AddSoNewInvSupplyRow(aimBillData, soToInv);
                            noDirectReserve = noDirectReserve.Except(soToInv).ToList();
                        }

                        AddNewSupplyRow(aimBillData, noDirectReserve);
                    }

                    // One split row per convertible supply row, all pointing back to the same
                    // original demand line.
                    if (!ListUtils.IsEmpty(canReserveConvertRows))
                    {
                        // 原需求单据
                        var srcDemandBillInfo = new OriBillInfo(keyValues.Key.DemandFormID, keyValues.Key.DemandInterID, keyValues.Key.DemandEntryID);
                        foreach (var convertRow in canReserveConvertRows)
                        {
                            // 预留转换单据
                            var demandSplictRow = new DemandSplictRow();
                            demandSplictRow.SrcDemandInfo = srcDemandBillInfo;
                            demandSplictRow.OriDemandInfo = srcDemandBillInfo;
                            demandSplictRow.NewDemandInfo = new OriBillInfo(convertRow.SupplyBillInfo.FormID, convertRow.SupplyBillInfo.InterID, convertRow.SupplyBillInfo.EntryID);
                            demandSplictRow.NewDemandInfo.BillNo = convertRow.SupplyBillInfo.BillNo;
                            // The whole base supply quantity of the row is taken as the new demand
                            // quantity; nothing caps it here.
                            demandSplictRow.NewDemandQty = convertRow.BaseSupplyQty;
                            this.SrcDemandSplictRows.Add(demandSplictRow);
                        }
                    }
                }
                else
                { //在线服务配置没维护此单据，说明是自动预留的单据
                    // The demand form has no conversion service configured, so the links are
                    // rewritten in place instead of split.
                    this.ChangeDemandInfo(keyValues.ToList());
                }
            }

            //没有预留转换服务的链接需求处理
            this.CretateSplitDemandRow(this.lstNoSupplyLink);
        }

        /// <summary>
        /// 自动预留单据变更源的预留链接数据处理
        /// </summary>
        private void ChangeDemandInfo(IEnumerable<ConvertSelectRow> demandChangeRows)
        {
            // Walks the rows of one unconfigured demand group and, when a row qualifies, repoints
            // the matching links' demand fields at the row's supply bill; rows needing new demand
            // links are queued in lstNoSupplyLink instead.
            if (ListUtils.IsEmpty(demandChangeRows))
            {
                return;
            }
            foreach (var changeRow in demandChangeRows)
            {
                // Because && binds tighter than ||, this skips requirement-order rows supplied by
                // a transfer-out, and any row supplied by a transfer-in, as long as the row
                // carries inventory form info.
                if (StringUtils.EqualsIgnoreCase(changeRow.SrcBillInfo.FormID, "PLN_REQUIREMENTORDER") && StringUtils.EqualsIgnoreCase(((ReserveLinkSupplyRow)changeRow).SupplyBillInfo.FormID, "STK_TRANSFEROUT") && !string.IsNullOrWhiteSpace(((ReserveLinkSupplyRow)changeRow).InventoryInfo.FormID)
                || StringUtils.EqualsIgnoreCase(((ReserveLinkSupplyRow)changeRow).SupplyBillInfo.FormID, "STK_TRANSFERIN") && !string.IsNullOrWhiteSpace(((ReserveLinkSupplyRow)changeRow).InventoryInfo.FormID))
                {//物料需求单转调拨单不写预留
                    continue;
                }

                // 1）供为父类单据的部分
                if (this.lstParentDemandFormId.Contains(((ReserveLinkSupplyRow)changeRow).SupplyBillInfo.FormID)
                    || StringUtils.EqualsIgnoreCase(((ReserveLinkSupplyRow)changeRow).SupplyBillInfo.FormID, "PLN_PLANORDER") && string.IsNullOrWhiteSpace(((ReserveLinkSupplyRow)changeRow).SupplyBillInfo.EntryID))
                {
                    if (this.RelationDemandBillForm.Keys.Contains(((ReserveLinkSupplyRow)changeRow).SupplyBillInfo.FormID)
                        && this.RelationDemandBillForm.Keys.Contains(changeRow.SrcBillInfo.FormID))
                    { // 2)供需都是需要预留转换，不修改单据类型
                        this.lstNoSupplyLink.Add(changeRow);
                    }
                    continue;
                }

                // 1）需求单据不需要预留转换服务 && 需求来源单据不需要预留转换服务 
                // 需求单据可能不需要绑定的情况：
                // 1）在线服务配置未维护此需求单据标识，如用料清单、产品结构变更单、联副产品选项等；
                // 2）单据设置了直接预留参数；
                // 3) 生产备料单不需要预留
                if (!this.RelationDemandBillForm.Keys.Contains(((ReserveLinkSupplyRow)changeRow).SupplyBillInfo.FormID)
                    && !this.RelationDemandBillForm.Keys.Contains(changeRow.SrcBillInfo.FormID))
                {
                    // 2）供需都不需要预留转换，且需求来源单不需要预留转换，不修改单据类型
                    if (changeRow.ParentBillInfo != null && this.RelationDemandBillForm.Keys.Contains(changeRow.ParentBillInfo.FormID))
                    { 
                        //有父需求单据的仍然需要关联
                    }
                    else
                    {
                        this.lstNoSupplyLink.Add(changeRow);
                        continue;
                    }
                }

                // 查找出符合条件的预留链接数据
                List<ReserveLinkView> linkDatas = new List<ReserveLinkView>();

                // The source line key, e.g. SAL_SaleOrder||1001||2001, used alone or combined with
                // a parent-side prefix.
                string srcBillKey = $"{changeRow.SrcBillInfo.FormID}||{changeRow.SrcBillInfo.InterID}||{changeRow.SrcBillInfo.EntryID}";

                // 供为计划订单 原单据为父类的
                if (StringUtils.EqualsIgnoreCase(((ReserveLinkSupplyRow)changeRow).SupplyBillInfo.FormID, "PLN_PLANORDER"))
                {
                    string demandKey = $"{((ReserveLinkSupplyRow)changeRow).SupplyBillInfo.FormID}||{((ReserveLinkSupplyRow)changeRow).SupplyBillInfo.InterID}";
                    string convertPDKey = demandKey + "||" + srcBillKey;
                    this.ReserveLinkViewDicCache.ReserveLinkPDGroupsInConvert.TryGetValue(convertPDKey, out linkDatas);
                }
                else if (changeRow.ParentBillInfo != null && this.RelationDemandBillForm.Keys.Contains(changeRow.ParentBillInfo.FormID))
                {  // 供不为计划订单 原单据有供需都转的 父单据
                    // The prefix is the full parent line key, so the lookup finds links tied to
                    // both that parent and this source line.
                    string demandKey = $"{changeRow.ParentBillInfo.FormID}||{changeRow.ParentBillInfo.InterID}||{changeRow.ParentBillInfo.EntryID}";
                    string convertPDKey = demandKey + "||" + srcBillKey;
                    this.ReserveLinkViewDicCache.ReserveLinkPDGroupsInConvert.TryGetValue(convertPDKey, out linkDatas);
                }
                else
                {
                    // With no parent involved, links are found by the source demand line alone.
                    this.ReserveLinkViewDicCache.ReserveLinkDemandGroups.TryGetValue(srcBillKey, out linkDatas);
                }

                // When no link is found for this row, it is skipped and the loop goes on with
                // later rows.
                if (ListUtils.IsEmpty(linkDatas))
                {
                    continue;
                }

                // 3）修改需求链接中的需求单据字段为新生成需求单据的单据信息
                foreach (ReserveLinkView linkData in linkDatas)
                {
                    // The link's demand now points at the bill that was generated from the
                    // original demand.
                    linkData.DemandFormID_Id = ((ReserveLinkSupplyRow)changeRow).SupplyBillInfo.FormID;
                    linkData.DemandInterID = ((ReserveLinkSupplyRow)changeRow).SupplyBillInfo.InterID;
                    linkData.DemandEntryID = ((ReserveLinkSupplyRow)changeRow).SupplyBillInfo.EntryID;
                    linkData.DemandBillNO = ((ReserveLinkSupplyRow)changeRow).SupplyBillInfo.BillNo;
                    // The demand date is replaced only by a real supply date; a null date, or one
                    // equal to DateTime.MinValue, leaves the old date in place.
                    if (((ReserveLinkSupplyRow)changeRow).SupplyDate != null && ((ReserveLinkSupplyRow)changeRow).SupplyDate.Value > DateTime.MinValue)
                    {
                        linkData.DemandDate = ((ReserveLinkSupplyRow)changeRow).SupplyDate;
                    }
                    if (!this.ReservelinkData.Contains(linkData.DataEntity))
                    {
                        this.ReservelinkData.Add(linkData.DataEntity);
                    }
                }
            }
        }

        /// <summary>
        /// 需求父单据变更处理
        /// </summary>
        private void ChangeParentDemandInfo(ConvertSelectRow changeRow)
        {
            // Handles only plan-order sources, looked up by form and inter ID, so all lines of
            // that plan order share one group.
            if (StringUtils.EqualsIgnoreCase(changeRow.SrcBillInfo.FormID, "PLN_PLANORDER"))
            {
                string srcBillKey = $"{changeRow.SrcBillInfo.FormID}||{changeRow.SrcBillInfo.InterID}";
                List<ReserveLinkView> linkDatas = new List<ReserveLinkView>();
                this.ReserveLinkViewDicCache.ReserveLinkParentGroupsInConvert.TryGetValue(srcBillKey, out linkDatas);

                // 1)供、需按单据转的，需求父单据为该单据，需要按行处理，2)供需按行转的处理和需求单据变更一致，只处理一次
                if (ListUtils.IsEmpty(linkDatas))
                {
                    return;
                }

                // 3）修改需求链接中的父单据字段为新生成单据的单据信息
                foreach (ReserveLinkView linkData in linkDatas)
                {
                    // The parent fields, not the demand fields, are repointed here, so the links
                    // keep their own demand lines.
                    linkData.ParentFormID_Id = ((ReserveLinkSupplyRow)changeRow).SupplyBillInfo.FormID;
                    linkData.ParentInterID = ((ReserveLinkSupplyRow)changeRow).SupplyBillInfo.InterID;
                    linkData.ParentEntryID = ((ReserveLinkSupplyRow)changeRow).SupplyBillInfo.EntryID;
                    linkData.ParentBillNO = ((ReserveLinkSupplyRow)changeRow).SupplyBillInfo.BillNo;

                    if (!this.ReservelinkData.Contains(linkData.DataEntity))
                    {
                        this.ReservelinkData.Add(linkData.DataEntity);
                    }
                }
            }
        }

        /// <summary>
        /// 追加新建供应预留链接行
        /// </summary>
        /// <param name="billData"></param>
        /// <param name="convertRows"></param>
        private void AddNewSupplyRow(ReserveLinkView billData, IEnumerable<ConvertSelectRow> convertRows)
        {
            // Appends new supply rows to the link, capped so that the total supply on the link
            // never goes beyond its base demand quantity.
            var entryView = billData.EntityList;
            var dynIds = entryView.DynamicObjects;

            // 已有预留行上汇总的预留数量
            var sumIdSupplys = dynIds.Sum(p => p.GetDynamicObjectItemValue("BaseSupplyQty", 0m));

            // E.g. demand 100 with existing supplies of 60 leaves 40 to reserve.
            var syQty = billData.BaseDemandQty - sumIdSupplys;//(数量-已预留数量)

            var reserveConvertArgs = new ReserveConvertArgs();
            reserveConvertArgs.SelectRows = convertRows;
            var option = OperateOption.Create();

            // When nothing remains, only a failure entry is logged: no rows are added and the link
            // is not queued for saving.
            if (syQty <= 0.0m)
            {
                option.SetVariableValue(PLNCommonUtil.ReserveCallSourceKey, string.Format("无法预留目标单，预留内系内码：{0}，预留关系需求数量:{1},总供应数量:{2}", billData.Id, billData.BaseDemandQty, sumIdSupplys));
                PLNCommonUtil.RecordReserveLinkCallLog(this.Context, "预留转换服务", reserveConvertArgs, option);
                return;
            }
            // The success entry is logged before the rows are added and records the quantities
            // from before the additions.
            option.SetVariableValue(PLNCommonUtil.ReserveCallSourceKey, string.Format("成功预留目标单，预留内系内码：{0}，预留关系需求数量:{1},总供应数量:{2}", billData.Id, billData.BaseDemandQty, sumIdSupplys));
            PLNCommonUtil.RecordReserveLinkCallLog(this.Context, "预留转换服务", reserveConvertArgs, option);

            // With 40 remaining and rows of 30 then 25, the first row keeps 30 (10 left), the
            // second is capped to 10, and the loop stops; any further rows are not added.
            foreach (ConvertSelectRow convertRow in convertRows)
            {
                // The new row takes the item type of the existing collection, so it carries the
                // same fields as the rows already on the link.
                var type = dynIds.DynamicCollectionItemPropertyType;
                var dynRow = new DynamicObject(type);
                convertRow.ToReserveLinkSupplyRow(dynRow);
                if (syQty <= ((ReserveLinkSupplyRow)convertRow).BaseSupplyQty)
                {
                    dynRow["BaseSupplyQty"] = syQty;
                    syQty = 0.0m;
                }
                else
                {
                    syQty -= ((ReserveLinkSupplyRow)convertRow).BaseSupplyQty;
                }

                dynIds.Add(dynRow);

                if (syQty <= 0.0m)
                {
                    break;
                }
            }

            // 添加到变更集合
            if (!this.ReservelinkData.Contains(billData))
            {
                this.ReservelinkData.Add(billData);
            }
        }

        /// <summary>
        /// 新建供应预留行中存在现有行不参与转换的情况
        /// </summary>
        private void AddSoNewInvSupplyRow(ReserveLinkView billData, IEnumerable<ConvertSelectRow> convertRows)
        {
            // Makes room on the link for the sales-to-out-stock rows before handing them to
            // AddNewSupplyRow.
            if (ListUtils.IsEmpty(convertRows))
            {
                return;
            }

            // 需预留的新需求供应处理
            var notIdSupplySums = convertRows.Sum(p => ((ReserveLinkSupplyRow)p).BaseSupplyQty);

            // 已有预留行上汇总的预留数量
            var entryView = billData.EntityList;
            var dynIds = entryView.DynamicObjects;
            var sumIdSupplys = dynIds.Sum(p => p.GetDynamicObjectItemValue("BaseSupplyQty", 0m));

            // The quantity still open on the link, compared against the total the new rows will
            // add.
            var syQty = billData.BaseDemandQty - sumIdSupplys;//(数量-已预留数量)
            // E.g. demand 100, existing 90, new rows totalling 30: 10 < 30, so demand becomes 130
            // and AddNewSupplyRow then sees 40 open and adds both rows in full.
            if (syQty < notIdSupplySums)
            {// （新供应行）-（预留数量）的差大于要新增的预留数量，说明要源单同一行数据根据BOM展开为多个子项物料的成品子项物料
                //生成预留的供应或传递链接数据要继续生成供应链接数据，但是实际另外的行已预留过了，先把预留的数量累加到源单上
                billData.BaseDemandQty = billData.BaseDemandQty + notIdSupplySums;

                if (!this.ReservelinkData.Contains(billData))
                {
                    this.ReservelinkData.Add(billData);
                }

            }

            this.AddNewSupplyRow(billData, convertRows);
        }

        /// <summary>
        /// 生成需求链接数据
        /// </summary>
        private void CretateSplitDemandRow(IEnumerable<ConvertSelectRow> convertRows)
        {
            // Splits the supply quantity of each queued row over existing links that carry the
            // row's source bill, producing DemandSplictRows.
            if (ListUtils.IsEmpty(convertRows))
            {
                return;
            }

            foreach (var convertRow in convertRows)
            {
                var demandKey = $"{convertRow.SrcBillInfo.FormID}||{convertRow.SrcBillInfo.InterID}||{convertRow.SrcBillInfo.EntryID}";
                // Plan orders are keyed by form and inter ID only, matching the parent and supply
                // groups built for conversion.
                if (StringUtils.EqualsIgnoreCase(convertRow.SrcBillInfo.FormID, "PLN_PLANORDER"))
                {
                    demandKey = $"{convertRow.SrcBillInfo.FormID}||{convertRow.SrcBillInfo.InterID}";
                }

                // Source bills that appear as supplies in the current conversion are skipped.
                if (this.ReserveLinkViewDicCache.ReserveLinkSupplyGroupsInConvert.Keys.Contains(demandKey))
                {// 需求链接中的供应，在当前的预留关系供应选择中
                    continue;
                }
                var linkDatas = new List<ReserveLinkView>();
                // 供为计划订单 原单据为父类的
                if (this.ReserveLinkViewDicCache.ReserveLinkParentGroupsInConvert.TryGetValue(demandKey, out linkDatas))
                {// 需求链接中的供应，同时也是另一个单据链接上，重新生成新的需求

                    foreach (var linkData in linkDatas)
                    {
                        var demandSplictRow = ReserveLinkExtend.CreateDemandSplictRow(linkData, convertRow);
                        if (convertRow.BaseSupplyQty <= linkData.BaseDemandQty)
                        {
                            demandSplictRow.NewDemandQty = convertRow.BaseSupplyQty;
                            convertRow.BaseSupplyQty = 0.0M;
                        }
                        else
                        {
                            demandSplictRow.NewDemandQty = linkData.BaseDemandQty;
                            convertRow.BaseSupplyQty = convertRow.BaseSupplyQty - linkData.BaseDemandQty;
                        }
                        this.DemandSplictRows.Add(demandSplictRow);

                        if (convertRow.BaseSupplyQty <= 0.0M)
                        {
                            break;
                        }
                    }
                    // Rows matched through a parent group never reach the demand-group lookup.
                    continue;
                }

                var linkDataDemands = new List<ReserveLinkView>();

                // This key always includes the entry ID, even for plan orders, because demand
                // groups are keyed per line.
                var demandInDbKey = $"{convertRow.SrcBillInfo.FormID}||{convertRow.SrcBillInfo.InterID}||{convertRow.SrcBillInfo.EntryID}";
                // 需求链接中的供应，同时也是另一个单据链接上，重新生成新的需求
                if (this.ReserveLinkViewDicCache.ReserveLinkDemandGroups.TryGetValue(demandInDbKey, out linkDataDemands))
                {

                    // Uses the same allocation as the parent branch, drawing on what remains of
                    // the row's supply quantity.
                    foreach (var linkData in linkDataDemands)
                    {
                        var demandSplictRow = ReserveLinkExtend.CreateDemandSplictRow(linkData, convertRow);
                        if (convertRow.BaseSupplyQty <= linkData.BaseDemandQty)
                        {
                            demandSplictRow.NewDemandQty = convertRow.BaseSupplyQty;
                            convertRow.BaseSupplyQty = 0.0M;
                        }
                        else
                        {
                            demandSplictRow.NewDemandQty = linkData.BaseDemandQty;
                            convertRow.BaseSupplyQty = convertRow.BaseSupplyQty - linkData.BaseDemandQty;
                        }
                        this.DemandSplictRows.Add(demandSplictRow);

                        if (convertRow.BaseSupplyQty <= 0.0M)
                        {
                            break;
                        }
                    }
                }
            }
        }
    }
}
