/*
 * Saves the reserve link documents gathered earlier in the run. Each document is deduplicated, and
 * sales-order demand entry IDs are collected into LstSalOrderEntryId. Each document is also merged
 * by ReserveLinkExtend.MegerReserveLinkEntry and given a source priority plus a supply priority on
 * each entry row. Then comes a fixed sequence: the before-save plug-in event, integer-field
 * update, save, sales-order lock-flag update, and publishing the saved objects as
 * ReserveOperationResult.SuccessDataEnity. With no link data, only the lock flags are updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn.Args;
using IxbeNo.MFG.PLN.App.Core.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
namespace IxbeNo.MFG.PLN.App.Core.Reserve.DefaultPolicyAction
{
    /// <summary>
    /// 预占保存动作
    /// </summary>
    public sealed class ReserveLinkSaveAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// 预占关系主界面插件代理，用于触发关系主界面插件事件
        /// </summary>
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }
        /// <summary>
        /// 上下文
        /// </summary>
        [InputProperty]
        public Context Context { get; set; }
        /// <summary>
        /// 后台业务操作选项
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }
        /// <summary>
        /// 预占关系单据元数据
        /// </summary>
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }
        /// <summary>
        /// 预占关系数据服务
        /// </summary>
        [InputProperty]
        public ReserveDataService DataService { get; set; }
        /// <summary>
        /// 要保存的动态对象
        /// </summary>
        [InputProperty]
        public IEnumerable<DynamicObject> ReservelinkData { get; set; }
        /// <summary>
        /// 销售订单分录ID
        /// </summary>
        [InputProperty]
        public List<long> LstSalOrderEntryId { get; set; }
        /// <summary>
        /// 预占结果
        /// </summary>
        [OutputProperty]
        public IEnumerable<DynamicObject> ReserveResult { get; set; }

        public override String Name
        {
            get { return "ReserveLinkSaveAction"; }
        }

         public override void Do()
        {
            #region 判断是否需要保存预占关系单（预占关系单无数据时，同样需要更新锁定标记）
            // With nothing to save, the lock flag is still updated for any entry IDs already in
            // the list.
            if (ListUtils.IsEmpty(ReservelinkData))
            {
                // 更新销售订单是否已锁定分配
                if(!ListUtils.IsEmpty(LstSalOrderEntryId))
                {
                    // 更新销售订单是否已锁定分配
                    this.DataService.UpdateSalOrderLockFlag(LstSalOrderEntryId);
                }
                // Returning here skips the save, so ReserveResult and SuccessDataEnity are not set
                // by this method.
                return;
            }
            #endregion

            #region 数据准备
            
            // Both IDs are reassigned for each document in the loop below.
            string supplyFormId = String.Empty;// 供应类型
            string demandFormId = String.Empty;// 需求类型

            // 去除重复的关联需求信息
            this.ReservelinkData = this.ReservelinkData.Distinct().ToList();
            // Every document in the loop is changed in place before the before-save event sees it.
            foreach (DynamicObject dataItem in this.ReservelinkData)
            {
                demandFormId = dataItem.GetDynamicValue<String>("DemandFormID_Id", "");
                // 获取销售订单分录Id集合
                if (StringUtils.EqualsIgnoreCase("SAL_SaleOrder", demandFormId))
                {
                    // Only documents whose demand form is SAL_SaleOrder, compared ignoring case,
                    // add their DemandEntryID for the later lock-flag update.
                    LstSalOrderEntryId.Add(Convert.ToInt64(dataItem.GetDynamicValue<long>("DemandEntryID", 0)));
                }

                // 预占关系单合并方式-供应单联/需求单联
                ReserveLinkExtend.MegerReserveLinkEntry(dataItem);

                // The trimmed source form ID decides the document-level SrcFomIdPriority through
                // MrpDSDataUtil.GetDemandPriority.
                supplyFormId = OtherExtend.StringNullTrim(dataItem.GetDynamicObjectItemValue<string>("SrcFormID_Id", ""));
                //根据单据类型获取单据优先级
                dataItem["SrcFomIdPriority"] = MrpDSDataUtil.GetDemandPriority(supplyFormId);

                foreach (DynamicObject entryitem in (DynamicObjectCollection)dataItem["Entity"])
                {
                    // Each entry row gets a priority from its own SupplyFormID_Id through the data
                    // service, separate from the document-level source priority.
                    entryitem["SupplyPriority"] = this.DataService.GetSupplyPriority(entryitem["SupplyFormID_Id"].ToString());
                }
            }
            // Deduplicated again after the merge and priority changes, and materialized as a list
            // for the event and save calls.
            this.ReservelinkData = this.ReservelinkData.Distinct().ToList();

            #endregion

            #region 行合并后续处理

            // 触发保存前事件
            this.EventProxy.FireBeforeSaveLinks(new ReserveLinkSaveEvenArgs(this.ReservelinkData));

            #endregion
            // 提前耗时操作，放在保存前面
            // 更新预占关系单的整型字段值
            this.DataService.UpdateReserveLinkIntFieldByMulTask(this.ReservelinkData);

            // 预占关系保存
            this.ReserveResult = this.DataService.ReserveLinkSave(this.ReservelinkData.ToArray());

            // 更新销售订单是否已锁定分配
            this.DataService.UpdateSalOrderLockFlag(LstSalOrderEntryId);

            // Reached only when the save and the lock-flag update return normally.
            ReserveOperationResult.SuccessDataEnity = this.ReserveResult;
        }
    }
}
