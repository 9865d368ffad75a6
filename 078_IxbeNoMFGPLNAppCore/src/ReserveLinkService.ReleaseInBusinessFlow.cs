/*
 * Releases reserve links when a business flow undoes a bill conversion, choosing the path from the
 * release service metadata's ReleaseType. For "0", target rows are split by source: rows whose
 * source is a plan order only have their links released, while other rows are first passed to
 * ReserveLinkOnUnConvert and then released. For "1", the MFG_PLNParam IsEnableReserve parameter
 * decides the path. When it is positive, source bill info is updated, some transfer rows tied to
 * reserve links may be dropped, customer, department and employee ids are copied onto the rows,
 * and ReleaseReserveLinkByOutStock runs; otherwise the rows go to UnLockInvByReserveUnenable. The
 * remaining helpers filter conversion rows by target and source form IDs, and one re-points
 * transfer-in rows at inter-organization requirement orders through a SQL lookup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Util;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.Core.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.MFG.PLN.Common.BusinessEntity;
using RowModel = Kingdee.BOS.Core.DependencyRules.RowModel;
using Enu_ReserveBuildType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveBuildType;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    ///     预留链接服务，提供单据转换时预留关系的释放处理
    /// </summary>
    public partial class ReserveLinkService : IReserveLinkService, IReserveServiceInBusinessFlow
    {
        /// <summary>
        ///     业务流程传入的Args-预留链接释放
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="businessFlowReserveArgs">业务流程传入的Args-预留链接释放</param>
        /// <param name="option">操作选项</param>
        public virtual void OnReleaseInBusinssFlow(Context ctx, BusinessFlowReserveArgs businessFlowReserveArgs, OperateOption option)
        {
            // With no conversion rows the method returns before the option is tagged or any
            // parameter is read.
            if (ListUtils.IsEmpty(businessFlowReserveArgs.ConvertRows)) return;
            if (option != null)
            {
                // Records the caller under the shared call-source key so reserve services
                // receiving the same option can read it; with a null option nothing is recorded
                // and processing still continues.
                option.SetVariableValue(PLNCommonUtil.ReserveCallSourceKey, "ReserveLinkService.OnConvertInBusinssFlow");
            }

            // Reads IsEnableReserve with organization 0, account book 0 and default 0; only the
            // delete path ("1") uses the value.
            var enableReserve = Kingdee.BOS.App.ServiceHelper.GetService<ISystemParameterService>().GetParamter
            (ctx, 0, 0, "MFG_PLNParam", "IsEnableReserve", 0);
            var releaseServiceMeta = businessFlowReserveArgs.ReserveServiceMetaData as ReleaseReserveLinkBusinessServiceMeta;
            // ReleaseType "0" is conversion cancel and "1" is conversion delete; any other value
            // releases nothing.
            switch (releaseServiceMeta.ReleaseType)
            {
                case "0":
                    ReleaseByCancelConvert(ctx, businessFlowReserveArgs, option);
                    break;

                case "1":
                    ReleaseByDeleteConvert(ctx, businessFlowReserveArgs, option, enableReserve);
                    break;

                default:
                    break;
            }
        }

        #region 转单取消
        /// <summary>
        /// 撤销转换
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="businessFlowReserveArgs">Bos设置的Args</param>
        private void ReleaseByCancelConvert(Context ctx, BusinessFlowReserveArgs businessFlowReserveArgs, OperateOption option)
        {
            // If BOS does not ask for release during conversion, the cancel path does nothing at
            // all.
            if (!businessFlowReserveArgs.IsReleaseReserveInConvert) return;

            // oriBilInfos and releaseRowInfos are filled together for the same target rows, while
            // plan-order rows are kept in their own list.
            List<OriBillInfo> oriBilInfos = new List<OriBillInfo>();
            List<ReleaseRowInfo> releaseRowInfos = new List<ReleaseRowInfo>();
            List<ReleaseRowInfo> planOrderReleaseRowInfos = new List<ReleaseRowInfo>();
            foreach (BusinessFlowConvertInfo row in businessFlowReserveArgs.ConvertRows)
            {
                // Rows whose target FormID is blank are skipped and join neither list.
                if (!string.IsNullOrWhiteSpace(row.TargetBillInfo.FormID))
                {
                    // 撤销转换时，源单是计划订单时，只释放预留关系，不做普通单据的反转
                    if (row.SrcBillInfo != null && StringUtils.EqualsIgnoreCase(row.SrcBillInfo.FormID, "PLN_PLANORDER"))
                    {
                        // Plan-order rows are collected for link release only; continue keeps them
                        // out of the unconvert list.
                        planOrderReleaseRowInfos.Add(new ReleaseRowInfo(
                            row.TargetBillInfo.FormID,
                            row.TargetBillInfo.InterID,
                            row.TargetBillInfo.EntryID,
                            row.TargetBillInfo.Entrykey));
                        continue;
                    }
                    // Each non-plan-order target row goes into both lists, so it is first
                    // unconverted and then released.
                    oriBilInfos.Add(row.TargetBillInfo);
                    releaseRowInfos.Add(new ReleaseRowInfo(
                        row.TargetBillInfo.FormID,
                        row.TargetBillInfo.InterID,
                        row.TargetBillInfo.EntryID,
                        row.TargetBillInfo.Entrykey));;
                }
            }

            if (!ListUtils.IsEmpty(oriBilInfos))
            {
                var linkReserveBillArgs = new ReserveArgs<OriBillInfo>()
                {
                    SelectRows = oriBilInfos
                };
                // The unconvert step runs on the target rows before their links are released, and
                // both calls share the same option.
                this.ReserveLinkOnUnConvert(ctx, linkReserveBillArgs, option);
                var unReserveLinkArgs = new ReserveArgs<ReleaseRowInfo>
                {
                    SelectRows = releaseRowInfos
                };
                this.ReleaseReserveLink(ctx, unReserveLinkArgs, option);
            }

            // Plan-order links are released in a separate ReleaseReserveLink call, so when both
            // groups are present that method runs twice.
            if (ListUtils.IsEmpty(planOrderReleaseRowInfos))
            {
                return;
            }
            var planOrderReserveLinkArgs = new ReserveArgs<ReleaseRowInfo>
            {
                SelectRows = planOrderReleaseRowInfos
            };
            this.ReleaseReserveLink(ctx, planOrderReserveLinkArgs, option);
        }
        #endregion
        #region

        /// <summary>
        /// 转单删除
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="businessFlowReserveArgs">Bos提供的Args</param>
        /// <param name="option">操作选项</param>
        /// <param name="enableReserve">是否启用预留占用</param>
        private void ReleaseByDeleteConvert(Context ctx, BusinessFlowReserveArgs businessFlowReserveArgs, OperateOption option, object enableReserve)
        {
            var changeReserveLinkArgs = new ReserveArgs<ConvertRowInfo>();
            var convertRows = new List<ConvertRowInfo>();
            // A parameter value of 1 takes the enabled path; null, 0 or a negative value falls to
            // the unlock path.
            if (enableReserve != null && Convert.ToInt32(enableReserve) > 0)
            {
                //更新即时库存单据标识
                this.ChangeSrcBillInfo(ctx, businessFlowReserveArgs.ConvertRows, option);
                this.ChangeSrcBillInfoByOutStock(ctx, businessFlowReserveArgs.ConvertRows, option);

                //需要把调拨存在下推委外需求单或者销售预订单的预留行删除，然后补偿做新增
                var stockPointApprove = AppServiceContext.SCGaldeRo.IsUpdateStockPointApprove(ctx, ObjectUtils.IsNullOrEmpty(ctx.CurrentOrganizationInfo) ? 0 : ctx.CurrentOrganizationInfo.ID, 2L);
                if (stockPointApprove)
                {
                    var needRemoveConvertRows = new List<BusinessFlowConvertInfo>();
                    // The rows are copied into a list so the two helpers and Except all work from
                    // the same snapshot.
                    var lstConvertRows = businessFlowReserveArgs.ConvertRows.ToList();
                    //调拨->销售预定单
                    needRemoveConvertRows.AddRange(GetTransferStockConvertRow(ctx, lstConvertRows));
                    //组织间需求单 -> 调拨出库单
                    needRemoveConvertRows.AddRange(GetROToTransOutConvertRow(ctx, lstConvertRows));
                    if (!ListUtils.IsEmpty(needRemoveConvertRows))
                    {
                        // Rows found by either helper are removed by replacing ConvertRows on the
                        // args, so GetConvertRowInfo and the release below never see them. Except
                        // also returns distinct elements only.
                        businessFlowReserveArgs.ConvertRows = lstConvertRows.Except(needRemoveConvertRows).ToList();
                    }
                }

                // Built after the filtering, so the rows returned here reflect any removals.
                convertRows = this.GetConvertRowInfo(businessFlowReserveArgs);
                changeReserveLinkArgs.SelectRows = convertRows;
                this.ReleaseReserveLinkByOutStock(ctx, changeReserveLinkArgs, option);
            }
            else
            {
                convertRows = this.GetConvertRowInfo(businessFlowReserveArgs);
                changeReserveLinkArgs.SelectRows = convertRows;
                // With reserve disabled there is no source-info update and no filtering; every row
                // goes to the unlock call.
                this.UnLockInvByReserveUnenable(ctx, changeReserveLinkArgs, option);
            }
        }

        /// <summary>
        /// 需方参考数量属性
        /// </summary>
        /// <param name="businessFlowReserveArgs">回写需方数据Args</param>
        /// <returns>影响预留关系需方参考属性List</returns>
        private List<ConvertRowInfo> GetConvertRowInfo(BusinessFlowReserveArgs businessFlowReserveArgs)
        {
            var convertRowInfos = new List<ConvertRowInfo>();
            Field customerField = null;
            Field deptField = null;
            Field empField = null;

            // MaterialField must resolve on the target bill, because its entity key picks the row
            // model's entity; the customer, department and employee fields are optional and stay
            // null when blank.
            var meta = businessFlowReserveArgs.ReserveServiceMetaData as ReleaseReserveLinkBusinessServiceMeta;
            var materialField = businessFlowReserveArgs.TargetBusinessInfo.GetField(meta.MaterialField);
            if (!string.IsNullOrWhiteSpace(meta.CustomerField))
            {
                customerField = businessFlowReserveArgs.TargetBusinessInfo.GetField(meta.CustomerField);
            }
            if (!string.IsNullOrWhiteSpace(meta.DepartmentField))
            {
                deptField = businessFlowReserveArgs.TargetBusinessInfo.GetField(meta.DepartmentField);
            }
            if (!string.IsNullOrWhiteSpace(meta.EmployeesField))
            {
                empField = businessFlowReserveArgs.TargetBusinessInfo.GetField(meta.EmployeesField);
            }

            // One row model is reused for every row; SetRowContext re-points it at each target
            // entry row.
            var targetRowModel = new RowModel.DynamicRowModel(materialField.Entity.Key, businessFlowReserveArgs.TargetBusinessInfo);
            foreach (var convertInfo in businessFlowReserveArgs.ConvertRows)
            {
                // Every conversion row must already be a ConvertRowInfo; the direct cast throws
                // InvalidCastException otherwise. The same objects are updated in place and
                // returned.
                var convertRowInfo = (ConvertRowInfo)convertInfo;
                targetRowModel.SetRowContext(convertInfo.TargetEntryRowData, -1);
                if (customerField != null)
                {
                    var customerId = targetRowModel.GetFieldSimpleValue(customerField.Key);
                    // A null field value becomes 0, and any other value goes through
                    // Convert.ToInt64, so a value of 1001 becomes 1001L; the same rule applies to
                    // department and employee.
                    convertRowInfo.CustId = customerId == null ? 0 : Convert.ToInt64(customerId);
                }

                if (deptField != null)
                {
                    var deptId = targetRowModel.GetFieldSimpleValue(deptField.Key);
                    convertRowInfo.DeptId = deptId == null ? 0 : Convert.ToInt64(deptId);
                }

                if (empField != null)
                {
                    var empId = targetRowModel.GetFieldSimpleValue(empField.Key);
                    convertRowInfo.EmpId = empId == null ? 0 : Convert.ToInt64(empId);
                }

                convertRowInfos.Add(convertRowInfo);
            }

            return convertRowInfos;
        }

        /// <summary>
        /// 需方转参考数量属性
        /// </summary>
        /// <param name="convertRowInfo">单据转换关系信息</param>
        /// <param name="meta">回写需方数据元数据</param>
        /// <param name="billBusinessInfo">数据标识</param>
        /// <param name="noDirectReserve">是否直接预留</param>
        /// <returns>需方参考预留选择行信息</returns>
        private List<ConvertSelectRow> GetConvertSelectRow(IEnumerable<BusinessFlowConvertInfo> convertRowInfo, UpdateReserveLinkBusinessServiceMeta meta, BusinessInfo billBusinessInfo, bool noDirectReserve = false)
        {
            var convertSelectRows = new List<ConvertSelectRow>();
            if (ListUtils.IsEmpty(convertRowInfo))
            {
                // Empty or null input yields an empty list without reading any metadata.
                return convertSelectRows;
            }

            var materialField = billBusinessInfo.GetField(meta.SupplyMaterialField);
            var targetRowModel = new RowModel.DynamicRowModel(materialField.Entity.Key, billBusinessInfo);
            foreach (var row in convertRowInfo)
            {
                // Each row becomes a direct-reserve selection with the target bill as the supply
                // bill and the row's base converted quantity as the supply quantity.
                var convertSelectRow = new ConvertSelectRow
                {
                    SrcBillInfo = row.SrcBillInfo,
                    SupplyBillInfo = row.TargetBillInfo,
                    InventoryInfo = row.InventoryInfo,
                    LinkType = Enu_ReserveBuildType.Enum_DirectReserve,
                    BaseSupplyQty = row.BaseConvertQty,
                    SecInvQty = row.SecInvQty,
                };
                targetRowModel.SetRowContext(row.TargetEntryRowData, -1);
                // ExpandSuppyData fills the rest of the supply-side data from the current target
                // row according to meta.
                ReserveLinkExtend.ExpandSuppyData(convertSelectRow, meta, targetRowModel, billBusinessInfo);
                // Set after expansion, so the caller's flag is the value that stays on the row.
                convertSelectRow.NoDirectReserve = noDirectReserve;
                convertSelectRows.Add(convertSelectRow);
            }

            return convertSelectRows;
        }
        #endregion
        #region 调拨与存在下推委外申请单或者销售预定单 预留关系
        /// <summary>
        /// 获取调拨与存在下推委外申请单或者销售预定单的单据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="convertRowInfo">行数据</param>
        /// <returns>调拨与存在下推委外申请单或者销售预定单的转单关系</returns>
        private List<BusinessFlowConvertInfo> GetTransferStockConvertRow(Context ctx, IEnumerable<BusinessFlowConvertInfo> convertRowInfo)
        {
            var results = new List<BusinessFlowConvertInfo>();
            if (ListUtils.IsEmpty(convertRowInfo)) return results;
            //来源单据为销售订单、委外或工单BOM
            var lstSrcBill = new HashSet<string> { "SAL_SaleOrder", "PRD_PPBOM", "SUB_PPBOM" };
            // Keeps rows whose target is STK_TransferDirect, matched ignoring case, and whose
            // source form ID is in the set; HashSet.Contains here compares case-sensitively.
            var dataSourceRows = convertRowInfo.Where(p => StringUtils.EqualsIgnoreCase(p.TargetBillInfo.FormID, "STK_TransferDirect") && lstSrcBill.Contains(p.SrcBillInfo.FormID)).ToList();
            if (!ListUtils.IsEmpty(dataSourceRows))
            {
                foreach (var item in dataSourceRows)
                {
                    //调拨是否和销售订单或者委外或工单BOM等存在预留关系
                    if (item.TargetEntryRowData.GetDynamicValue<bool>("TransReserveLink", false)) results.Add(item);
                }
            }
            return results;
        }
        /// <summary>
        /// 获取组织间需求单与存在下推调拨出库单的单据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="convertRowInfo">行数据</param>
        /// <returns>组织间需求单与存在下推调拨出库单的转单关系</returns>
        private List<BusinessFlowConvertInfo> GetROToTransOutConvertRow(Context ctx, IEnumerable<BusinessFlowConvertInfo> convertRowInfo)
        {
            var results = new List<BusinessFlowConvertInfo>();
            if (ListUtils.IsEmpty(convertRowInfo)) return results;

            //来源单据为组织间需求单
            var lstSrcBill = new HashSet<string> { "PLN_REQUIREMENTORDER" };
            // Keeps rows whose target is STK_TRANSFEROUT and whose source is PLN_REQUIREMENTORDER.
            var dataSourceRows = convertRowInfo.Where(p => StringUtils.EqualsIgnoreCase(p.TargetBillInfo.FormID, "STK_TRANSFEROUT") && lstSrcBill.Contains(p.SrcBillInfo.FormID)).ToList();
            if (!ListUtils.IsEmpty(dataSourceRows))
            {
                foreach (var item in dataSourceRows)
                {
                    //调出类型是调拨
                    var row = item.TargetEntryRowData.Parent as DynamicObject;
                    // The entry row's parent is the bill header; only headers whose VESTONWAY
                    // equals "A", ignoring case, qualify, and a missing parent or value excludes
                    // the row.
                    if (row != null && StringUtils.EqualsIgnoreCase(row.GetDynamicValue<string>("VESTONWAY", null), "A")) results.Add(item);                    
                }
            }
            return results;
        }
        #endregion
        #region 调出变调入时，预留关系源单修改
        /// <summary>
        /// 获取调出变调入时的单据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="convertRowInfo">行数据</param>
        /// <returns>调出变调入时的单据单据的转单关系</returns>
        private List<BusinessFlowConvertInfo> GetTransInBillInfoToRo(Context ctx, IEnumerable<BusinessFlowConvertInfo> convertRowInfo)
        {
            var results = new List<BusinessFlowConvertInfo>();
            if (ListUtils.IsEmpty(convertRowInfo)) return results;

            if (ListUtils.IsEmpty(convertRowInfo)) return results;

            //来源单据为调出单
            var lstSrcBill = new HashSet<string> { "STK_TRANSFEROUT" };
            // Keeps rows whose target is STK_TRANSFERIN and whose source is STK_TRANSFEROUT, then
            // applies the same header VESTONWAY "A" test.
            var dataSourceRows = convertRowInfo.Where(p => StringUtils.EqualsIgnoreCase(p.TargetBillInfo.FormID, "STK_TRANSFERIN") && lstSrcBill.Contains(p.SrcBillInfo.FormID)).ToList();
            if (!ListUtils.IsEmpty(dataSourceRows))
            {
                //调入性质为调拨
                foreach (var item in dataSourceRows)
                {                    
                    var row = item.TargetEntryRowData.Parent as DynamicObject;
                    if (row != null && StringUtils.EqualsIgnoreCase(row.GetDynamicValue<string>("VESTONWAY", null), "A")) results.Add(item);
                }
            }
            if (ListUtils.IsEmpty(results)) return results;

            // The distinct transfer-out entry IDs are passed as one table-valued parameter, and
            // the generated SQL fragment is joined as table E.
            string[] fEntryIds = results.Select(p => p.SrcBillInfo.EntryID).Distinct().ToArray();
            string sw = StringUtils.GetSqlWithCardinality(fEntryIds.Length, "@FID", 1, true);
            var sb = new StringBuilder();
            // Finds, through the transfer-out link table, entries whose source table is
            // T_PLN_REQUIREMENTORDER, returning the entry ID, the requirement order FID and its
            // bill number.
            sb.AppendLine(" SELECT C.FENTRYID,C.FSBILLID,D.FBILLNO FROM  T_STK_STKTRANSFEROUT A  INNER JOIN T_STK_STKTRANSFEROUTENTRY B ON A.FID=B.FID   INNER JOIN T_STK_STKTRANSFEROUTENTRY_LK C ON  ");
            sb.AppendLine(" B.FENTRYID=C.FENTRYID  AND C.FSTABLENAME='T_PLN_REQUIREMENTORDER'  INNER JOIN T_PLN_REQUIREMENTORDER D ON C.FSBILLID=D.FID ");
            sb.AppendFormat(" JOIN {0} E ON C.FENTRYID = E.FID", sw);
            var paramList = new List<SqlParam>() 
                { new SqlParam("@FID", KDDbType.udt_varchartable, fEntryIds)};

            var list = new Dictionary<string, OriBillInfo>();
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sb.ToString(), paramList))
            {
                while (dataReader.Read())
                {
                    // Keyed by transfer-out entry ID; if one entry links to several requirement
                    // orders, the last row read wins.
                    var key = dataReader[0].ToString();
                    // The requirement order is identified by its FID as InterID, with an empty
                    // entry ID.
                    list[key] = new OriBillInfo("PLN_REQUIREMENTORDER", dataReader[1].ToString(), string.Empty)
                    {
                        BillNo = Convert.ToString(dataReader[2]),
                    };
                }
            }
            if (ListUtils.IsEmpty(list))
            {
                // Without any requirement-order link, no row is returned.
                results.Clear();
                return results;
            }

            var convertInfoList = new List<BusinessFlowConvertInfo>();
            foreach (var item in results)
            {
                // Rows whose transfer-out entry has no requirement-order link are dropped from the
                // result.
                if (list.Keys.Contains(item.SrcBillInfo.EntryID))
                {
                    var oldSrcBillInfo = list[item.SrcBillInfo.EntryID];
                    // A fresh OriBillInfo is built for each row, so rows mapping to the same
                    // transfer-out entry do not share one instance.
                    var newSrcBillingInfo = new OriBillInfo(oldSrcBillInfo.FormID, oldSrcBillInfo.InterID, oldSrcBillInfo.EntryID, oldSrcBillInfo.Entrykey)
                    {
                        BillNo = oldSrcBillInfo.BillNo
                    };
                    // Replaces SrcBillInfo on the caller's own conversion row object, so the
                    // change is visible outside this method.
                    item.SrcBillInfo = newSrcBillingInfo;
                    convertInfoList.Add(item);
                }
            }

            return convertInfoList;
        }
        #endregion
    }
}
