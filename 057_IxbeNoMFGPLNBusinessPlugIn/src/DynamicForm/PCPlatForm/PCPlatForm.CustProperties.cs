/*
 * Part of the client plugin for the production-control platform form, this code covers three jobs
 * that act on the form's grid data and on the orders behind it. The close-reason routine loads the
 * full production and subcontract orders behind the grid rows and stamps the shared
 * forceCloseReason value on entries that are closed in the database but were not closed in the
 * grid. It saves only the orders it changed. The kit-info routine clears matching logs through
 * service helpers, resets the grid columns, writes one log line per order and refreshes the grid.
 * The five custom-property loaders each run only when the form defines their extension operation,
 * and the two permission checks show a notice when access is denied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Log;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    /// <summary>
    /// 生管平台客户端插件
    /// </summary>
    public partial class PCPlatForm : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 为已关闭的生产订单、委外订单分录设置强制关闭理由
        /// </summary>
        void ForClose(List<DynamicObject> moEntryDatas, List<DynamicObject> subEntryDatas)
        {
            // Lookup from order entry id to the grid rows for that entry; it stays empty when no
            // production rows are passed, so no production entry can match later.
            Dictionary<long, IGrouping<long, DynamicObject>> moGroupDatas = new Dictionary<long, IGrouping<long, DynamicObject>>();
            List<object> moBillIds = new List<object>();
            if (!ListUtils.IsEmpty(moEntryDatas))
            {
                // GroupBy yields unique keys, so ToDictionary cannot hit a duplicate key. Rows
                // without an ORDERENTRYID fall under key 0. For example, rows with entry ids 101,
                // 101 and 102 give two keys, and 101 maps to two rows.
                moGroupDatas = moEntryDatas.GroupBy(g => g.GetDynamicValue("ORDERENTRYID", 0L)).ToDictionary(d => d.Key);
                // Distinct bill ids let each whole order be loaded once, however many of its
                // entries are selected.
                moBillIds = moEntryDatas.Select(s => s.GetDynamicValue<object>("ORDERID", null)).Distinct().ToList();
            }

            Dictionary<long, IGrouping<long, DynamicObject>> subGroupDatas = new Dictionary<long, IGrouping<long, DynamicObject>>();
            List<object> subBillIds = new List<object>();
            if (!ListUtils.IsEmpty(subEntryDatas))
            {
                subGroupDatas = subEntryDatas.GroupBy(g => g.GetDynamicValue("ORDERENTRYID", 0L)).ToDictionary(d => d.Key);
                subBillIds = subEntryDatas.Select(s => s.GetDynamicValue<object>("ORDERID", null)).Distinct().ToList();
            }

            List<DynamicObject> modifyBills = new List<DynamicObject>();
            List<DynamicObject> modifyBillsForSub = new List<DynamicObject>();

            // 生产订单
            if (!ListUtils.IsEmpty(moBillIds))
            {
                // The PRD_MO metadata gives the dynamic object type needed to load complete
                // orders, entries included, instead of the grid's flat rows.
                var moFormMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_MO", true);
                var moBillDatas = BusinessDataServiceHelper.Load(this.Context, moBillIds.ToArray(), moFormMetadata.BusinessInfo.GetDynamicObjectType());
                foreach (var billData in moBillDatas)
                {
                    var isUpdate = false;
                    var entryDatas = billData.GetDynamicValue("TreeEntity", (DynamicObjectCollection)null);
                    // Entries of one order grouped by their Group value, so that closing one entry
                    // can reach the other entries in its group.
                    var groupDatas = new Dictionary<int, IGrouping<int, DynamicObject>>();
                    // An order with no TreeEntity rows is skipped and is never added to
                    // modifyBills.
                    if (!ListUtils.IsEmpty(entryDatas))
                    {
                        // Entries without a Group value all fall under key 0 and are handled as
                        // one group.
                        groupDatas = entryDatas.GroupBy(g => g.GetDynamicValue("Group", 0)).ToDictionary(d => d.Key);
                        foreach (var entryData in entryDatas)
                        {
                            var status = entryData.GetDynamicValue<string>("Status", null);
                            var entryId = entryData.GetDynamicValue("ID", 0L);
                            // Only entries that appear among the passed grid rows are considered;
                            // every other entry of the loaded order is left unchanged.
                            if (moGroupDatas.TryGetValue(entryId, out IGrouping<long, DynamicObject> opt))
                            {
                                // A group from GroupBy always has at least one row, so
                                // FirstOrDefault returns the first grid row. OrderStatus is the
                                // status the grid held, while status is the status now stored on
                                // the order.
                                var orderStatus = opt.FirstOrDefault().GetDynamicValue<string>("OrderStatus", null);

                                // This matches an entry that is closed now ("6") but was not
                                // closed in the grid. For example, grid "4" and order "6" gets the
                                // reason, while grid "6" and order "6" is skipped.
                                if (orderStatus != "6" && status == "6") //状态为关闭
                                {
                                    isUpdate = true;
                                    // forceCloseReason is class state read here. Its value is
                                    // written as-is, including null or empty.
                                    entryData.SetDynamicObjectItemValue("CloseReason", forceCloseReason);

                                    // 子件也变更状态
                                    var group = entryData.GetDynamicValue("Group", 0);
                                    // The group always contains the entry itself, since groupDatas
                                    // was built from the same collection.
                                    if (groupDatas.TryGetValue(group, out IGrouping<int, DynamicObject> tar))
                                    {
                                        foreach (var target in tar)
                                        {
                                            var targetProType = target.GetDynamicValue<string>("ProductType", null);
                                            // Entries with ProductType "1" are skipped. If the
                                            // closed entry itself is type "1", it still keeps the
                                            // reason written just above.
                                            if (targetProType == "1")
                                                continue;
                                            else
                                                target.SetDynamicObjectItemValue("CloseReason", forceCloseReason);
                                        }
                                    }
                                }
                            }
                        }

                        // isUpdate is reset for each order, so only orders with at least one
                        // stamped entry are queued for saving.
                        if (isUpdate)
                        {
                            modifyBills.Add(billData);
                        }
                    }
                }
            }

            // 委外订单
            if (!ListUtils.IsEmpty(subBillIds))
            {
                // Subcontract orders go through the same steps as production orders, using
                // SUB_SUBREQORDER metadata and their own lookup from subGroupDatas.
                var subFormMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "SUB_SUBREQORDER", true);
                var subBillDatas = BusinessDataServiceHelper.Load(this.Context, subBillIds.ToArray(), subFormMetadata.BusinessInfo.GetDynamicObjectType());
                foreach (var billData in subBillDatas)
                {
                    var isUpdate = false;
                    // 获取订单体
                    var entryDatas = billData.GetDynamicValue("TreeEntity", (DynamicObjectCollection)null);
                    var groupDatas = new Dictionary<int, IGrouping<int, DynamicObject>>();
                    if (!ListUtils.IsEmpty(entryDatas))
                    {
                        groupDatas = entryDatas.GroupBy(g => g.GetDynamicValue("Group", 0)).ToDictionary(d => d.Key);
                        foreach (var entryData in entryDatas)
                        {
                            var status = entryData.GetDynamicValue<string>("Status", null);
                            var entryId = entryData.GetDynamicValue("ID", 0L);

                            // An entry id is matched only against subcontract grid rows. A
                            // production row with the same id has no effect here.
                            if (subGroupDatas.TryGetValue(entryId, out IGrouping<long, DynamicObject> opt))
                            {
                                var orderStatus = opt.FirstOrDefault().GetDynamicValue<string>("OrderStatus", null);
                                if (orderStatus != "6" && status == "6") //状态为关闭
                                {
                                    isUpdate = true;
                                    entryData.SetDynamicObjectItemValue("CloseReason", forceCloseReason);

                                    // 子件也变更状态
                                    var group = entryData.GetDynamicValue("Group", 0);
                                    if (groupDatas.TryGetValue(group, out IGrouping<int, DynamicObject> tar))
                                    {
                                        foreach (var target in tar)
                                        {
                                            var targetProType = target.GetDynamicValue<string>("ProductType", null);
                                            if (targetProType == "1")
                                                continue;
                                            else
                                                target.SetDynamicObjectItemValue("CloseReason", forceCloseReason);

                                        }
                                    }
                                }
                            }
                        }

                        if (isUpdate)
                        {
                            // Subcontract orders are collected apart from production orders
                            // because they are saved with a different object type.
                            modifyBillsForSub.Add(billData);
                        }
                    }
                }

            }

            // Saving happens only after both loops finish, and never with an empty array.
            // Production and subcontract orders are saved in separate calls.
            if (!ListUtils.IsEmpty(modifyBills))
            {
                BusinessDataServiceHelper.Save(this.Context, modifyBills.ToArray());
            }

            if (!ListUtils.IsEmpty(modifyBillsForSub))
            {
                BusinessDataServiceHelper.Save(this.Context, modifyBillsForSub.ToArray());
            }

        }
        /// <summary>
        /// 清除齐套信息
        /// </summary>
        /// <param name="selectedOrderDatas">订单集合</param>
        void CleanMatchLog(List<DynamicObject> selectedOrderDatas)
        {
            // The comparison is case-insensitive. Rows of any other order form id, or with no form
            // id, are left out of both service cleanups but are still reset in the loop below.
            List<long> prdOrderEntryId = selectedOrderDatas.Where(x => x.GetDynamicValue<string>("ORDERFORMID_Id", null).EqualsIgnoreCase("PRD_MO")).
                Select(x => x.GetDynamicValue("ORDERENTRYID", 0L)).ToList();

            List<long> subOrderEntryId = selectedOrderDatas.Where(x => x.GetDynamicValue<string>("ORDERFORMID_Id", null).EqualsIgnoreCase("SUB_SUBREQORDER"))
                .Select(x => x.GetDynamicValue("ORDERENTRYID", 0L)).ToList();
            // Both cleanup helpers are called even when their id list is empty.
            IxbeNo.MFG.ServiceHelper.PRD.PrepareMtrlServiceHelper.CleanPRDMatchLog(this.Context, prdOrderEntryId);
            IxbeNo.MFG.ServiceHelper.PRD.PrepareMtrlServiceHelper.CleanSUBMatchLog(this.Context, subOrderEntryId);

            List<LogObject> log = new List<LogObject>();

            // Every selected row is reset, whatever its order type. The grid's kit condition,
            // quantities and date are cleared in memory, and one log entry is built per row.
            foreach (var order in selectedOrderDatas)
            {
                order.SetDynamicObjectItemValue("CompleteCon", "");
                order.SetDynamicObjectItemValue("INVCOMQTY", 0);
                order.SetDynamicObjectItemValue("EXPCOMQTY", 0);
                order.SetDynamicObjectItemValue("EXPCOMDATE", null);
                // Each log entry records the form id of this view as its object type and PLN as
                // its subsystem. OrderBillNo is trimmed before it is placed in the text.
                LogObject logData = new LogObject
                {
                    Description = string.Format("订单{0}已经清除齐套信息.", order.GetDynamicValue<string>("OrderBillNo", null).Trim()),
                    Environment = OperatingEnvironment.Service,
                    OperateName = "清除齐套信息",
                    ObjectTypeId = this.View.BillBusinessInfo.GetForm().Id,
                    SubSystemId = "PLN"
                };
                log.Add(logData);
            }
            // All entries are written in one batch after the loop, and the grid is then refreshed
            // so the cleared values show.
            LogServiceHelper.BatchWriteLog(this.Context, log);
            this.View.UpdateView("FOrderEntity");
        }

        /// <summary>
        /// 加载自定义属性
        /// </summary>
        void LoadCustProperty()
        {
            // Each loader checks for its own operation and may return early, so any subset of the
            // five can run. They run in this fixed order against the same model data.
            LoadOrderCustProperty();
            LoadPPBOMCustProperty();
            LoadInComPPBOMCustProperty();
            LoadInComCustProperty();
            LoadShorPPBOMCustProperty();
        }

        /// <summary>
        /// 加载需求单据体自定义属性
        /// </summary>
        protected virtual void LoadOrderCustProperty()
        {
            // 只有当扩展操作属性中有维护映射关系时才执行
            var operation = View.BusinessInfo.GetForm().FormOperations.Where(w => w.Operation.EqualsIgnoreCase("ExtOrderFieldMaps")).FirstOrDefault();
            // The helper is called only when the form defines an ExtOrderFieldMaps operation; with
            // no such operation this returns without doing anything.
            if (ObjectUtils.IsNullOrEmpty(operation))
            {
                return;
            }

            // 需求（生产订单、委外订单）扩展操作属性接口参数配置
            var option = new ExtFieldMapOption();
            option.FormId = "PLN_PCPLATFORM";    // 当前界面标识
            option.EntryKey = "FOrderEntity";                    // 需求对象对应的单据体标识   
            option.EntryProp = "OrderEntity";                       // 需求对象在本插件定义的单据标识
            // 扩展操作属性接口定义数据清单字段
            option.OperationNumber = "ExtOrderFieldMaps";
            option.BillFormIdKey = "FORDERFORMID";           // 需来源单据类型对应单据体key
            option.BillInterIdKey = "FORDERID";            // 需求单据主键对应单据体key
            option.BillEntryIdKey = "FORDERENTRYID";           // 需求单据体Id对应单据体key

            // The whole model data object is passed, and the helper picks the entity named by
            // EntryProp from it.
            option.Data = this.View.Model.DataObject;

            // 调用自定义属性接口
            IxbeNo.MFG.ServiceHelper.PLN.SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, option);
        }

        /// <summary>
        /// 加载生产用料清单自定义属性
        /// </summary>
        protected virtual void LoadPPBOMCustProperty()
        {
            // 只有当扩展操作属性中有维护映射关系时才执行
            var operation = View.BusinessInfo.GetForm().FormOperations.Where(w => w.Operation.EqualsIgnoreCase("ExtPPBOMFieldMaps")).FirstOrDefault();
            // Same early exit, for the ExtPPBOMFieldMaps operation that maps material-list fields
            // onto FPPBOMEntity.
            if (ObjectUtils.IsNullOrEmpty(operation))
            {
                return;
            }

            // 需求（生产订单、委外订单）扩展操作属性接口参数配置
            var option = new ExtFieldMapOption();
            option.FormId = "PLN_PCPLATFORM";    // 当前界面标识
            option.EntryKey = "FPPBOMEntity";                    // 需求对象对应的单据体标识   
            option.EntryProp = "PPBOMEntity";                       // 需求对象在本插件定义的单据标识
            // 扩展操作属性接口定义数据清单字段
            option.OperationNumber = "ExtPPBOMFieldMaps";
            // The material-list grid uses its own FPP-prefixed key columns, not the order grid's.
            option.BillFormIdKey = "FPPFORMID";           // 需来源单据类型对应单据体key
            option.BillInterIdKey = "FPPID";            // 需求单据主键对应单据体key
            option.BillEntryIdKey = "FPPBOMENTRYID";           // 需求单据体Id对应单据体key

            option.Data = this.View.Model.DataObject;

            // 调用自定义属性接口
            IxbeNo.MFG.ServiceHelper.PLN.SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, option);
        }

        /// <summary>
        /// 直接投入用料清单自定义属性
        /// </summary>
        protected virtual void LoadInComPPBOMCustProperty()
        {
            // 只有当扩展操作属性中有维护映射关系时才执行
            var operation = View.BusinessInfo.GetForm().FormOperations.Where(w => w.Operation.EqualsIgnoreCase("ExtIMPPBOMFieldMaps")).FirstOrDefault();
            // Same early exit, for ExtIMPPBOMFieldMaps.
            if (ObjectUtils.IsNullOrEmpty(operation))
            {
                return;
            }

            // 需求（生产订单、委外订单）扩展操作属性接口参数配置
            var option = new ExtFieldMapOption();
            option.FormId = "PLN_PCPLATFORM";    // 当前界面标识
            // This entity is also filled by LoadInComCustProperty. The two calls differ only in
            // operation and key columns: this one locates source material-list entries.
            option.EntryKey = "FINCOMEntity";                    // 需求对象对应的单据体标识   
            option.EntryProp = "INCOMEntity";                       // 需求对象在本插件定义的单据标识
            // 扩展操作属性接口定义数据清单字段
            option.OperationNumber = "ExtIMPPBOMFieldMaps";
            option.BillFormIdKey = "FINCOMPPFORMID";           // 需来源单据类型对应单据体key
            option.BillInterIdKey = "FINCOMPPBOMID";            // 需求单据主键对应单据体key
            option.BillEntryIdKey = "FINCOMPPBOMENTRYID";           // 需求单据体Id对应单据体key

            option.Data = this.View.Model.DataObject;

            // 调用自定义属性接口
            IxbeNo.MFG.ServiceHelper.PLN.SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, option);
        }

        /// <summary>
        /// 直接投入供应自定义属性
        /// </summary>
        protected virtual void LoadInComCustProperty()
        {
            // 只有当扩展操作属性中有维护映射关系时才执行
            var operation = View.BusinessInfo.GetForm().FormOperations.Where(w => w.Operation.EqualsIgnoreCase("ExtInComFieldMaps")).FirstOrDefault();
            // Same early exit, for ExtInComFieldMaps.
            if (ObjectUtils.IsNullOrEmpty(operation))
            {
                return;
            }

            // 需求（生产订单、委外订单）扩展操作属性接口参数配置
            var option = new ExtFieldMapOption();
            option.FormId = "PLN_PCPLATFORM";    // 当前界面标识
            option.EntryKey = "FINCOMEntity";                    // 需求对象对应的单据体标识   
            option.EntryProp = "INCOMEntity";                       // 需求对象在本插件定义的单据标识
            // 扩展操作属性接口定义数据清单字段
            option.OperationNumber = "ExtInComFieldMaps";
            // These columns locate the supply source entries of the same FINCOMEntity rows that
            // LoadInComPPBOMCustProperty fills from material lists.
            option.BillFormIdKey = "FINCOMFORMID";           // 需来源单据类型对应单据体key
            option.BillInterIdKey = "FINCOMSUPPLYID";            // 需求单据主键对应单据体key
            option.BillEntryIdKey = "FINCOMSUPPLYENTRYID";           // 需求单据体Id对应单据体key

            option.Data = this.View.Model.DataObject;

            // 调用自定义属性接口
            IxbeNo.MFG.ServiceHelper.PLN.SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, option);
        }

        /// <summary>
        /// 加载缺料明细自定义属性
        /// </summary>
        protected virtual void LoadShorPPBOMCustProperty()
        {
            // 只有当扩展操作属性中有维护映射关系时才执行
            var operation = View.BusinessInfo.GetForm().FormOperations.Where(w => w.Operation.EqualsIgnoreCase("ExtShorFieldMaps")).FirstOrDefault();
            // Same early exit, for ExtShorFieldMaps, which maps onto the shortage grid
            // FSHORTAGEEntity.
            if (ObjectUtils.IsNullOrEmpty(operation))
            {
                return;
            }

            // 需求（生产订单、委外订单）扩展操作属性接口参数配置
            var option = new ExtFieldMapOption();
            option.FormId = "PLN_PCPLATFORM";    // 当前界面标识
            option.EntryKey = "FSHORTAGEEntity";                    // 需求对象对应的单据体标识   
            option.EntryProp = "SHORTAGEEntity";                       // 需求对象在本插件定义的单据标识
            // 扩展操作属性接口定义数据清单字段
            option.OperationNumber = "ExtShorFieldMaps";
            option.BillFormIdKey = "FSHORFORMID";           // 需来源单据类型对应单据体key
            option.BillInterIdKey = "FSHORPPBOMID";            // 需求单据主键对应单据体key
            option.BillEntryIdKey = "FSHORPPBOMENTRYID";           // 需求单据体Id对应单据体key
            option.Data = this.View.Model.DataObject;
            // 调用自定义属性接口
            IxbeNo.MFG.ServiceHelper.PLN.SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, option);
        }

        /// <summary>
        /// The body is empty, so calling it has no effect unless a subclass overrides it.
        /// </summary>
        protected virtual void DoEmptyFunction()
        {

        }

        /// <summary>
        /// Returns the permission result for the current form and the given permission item id;
        /// when it is false, a localized notice is shown first.
        /// </summary>
        private bool ValidatePermission()
        {
            bool permission = true;
            // The initial true is always overwritten by this call's result.
            permission = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, this.View.BillBusinessInfo.GetForm().Id, "629ddeb16e0c3f");
            if (permission == false)
            {
                View.ShowMessage(ResManager.LoadKDString("当前用户没有生管平台的分析权限！", "0151515153521030045568", SubSystemType.MFG), Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                permission = false;
            }

            return permission;
        }

        /// <summary>
        /// 清除齐套信息权限
        /// </summary>
        /// <returns></returns>
        private bool ValidateCleanMatchInfoPermission()
        {
            bool permission = true;
            // Same check as ValidatePermission but for a different permission item id, and its
            // notice text is a fixed string rather than a localized resource.
            permission = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, this.View.BillBusinessInfo.GetForm().Id, "65276441732e9a");
            if (permission == false)
            {
                View.ShowMessage("当前用户没有生管平台的清除齐套信息权限！", Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                permission = false;
            }

            return permission;
        }
    }
}
