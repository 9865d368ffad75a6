/*
 * Maintains reserve link records, which tie demand rows to supply rows. It releases links when a
 * transfer bill is converted, deletes all MRP-generated links after a reset, removes links whose
 * sales order or forecast demand rows are closed, frozen or terminated, and adds released
 * quantities back to MRP supply rows. Most public methods are thin wrappers that build a
 * ReserveDataService for the given context and forward their arguments to it. The two
 * closed-demand cleanups get their table names from the virtual TABLE_PLN_RESERVELINK and
 * TABLE_PLN_RESERVELINKENTRY properties. Each first probes for any candidate header, then collects
 * header IDs, then deletes entry rows before header rows in one batch.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.Core.Reserve;
using IxbeNo.MFG.PLN.App.Core.SimuMrp.SimReserve;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.MFG.PLN.Common.BusinessEntity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// 关联关系服务类
    /// </summary>
    public partial class ReserveLinkService : IReserveLinkService, IReserveServiceInBusinessFlow
    {
        /// <summary>
        /// Returns a new list holding only the convert rows whose target form ID equals
        /// STK_TRANSFERIN, ignoring case, in their input order. Null or empty input gives an empty
        /// list rather than null, so callers can test the result with ListUtils.IsEmpty without a
        /// null check.
        /// </summary>
        private List<BusinessFlowConvertInfo> GetTransferInStockConvertRow(Context ctx, IEnumerable<BusinessFlowConvertInfo> convertRowInfo)
        {
            List<BusinessFlowConvertInfo> lstConvertInfo = new List<BusinessFlowConvertInfo>();
            if (ListUtils.IsEmpty(convertRowInfo))
            {
                return lstConvertInfo;
            }
            // 调拨入库
            List<BusinessFlowConvertInfo> lstTransferStockIn = convertRowInfo.Where(p => p.TargetBillInfo.FormID.EqualsIgnoreCase("STK_TRANSFERIN")).ToList();
            if (!ListUtils.IsEmpty(lstTransferStockIn))
            {
                foreach (BusinessFlowConvertInfo item in lstTransferStockIn)
                {
                    lstConvertInfo.Add(item);
                }
            }
            return lstConvertInfo;
        }
        /// <summary>
        /// 调拨入库的
        /// 单据转换（调拨单直接转入库单）：MRP执行，软预留,
        /// 调拨入库单的源单按钮生成的关联关系没有释放（需求单据ID）,无限预留
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessFlowReserveArgs"></param>
        /// <param name="option"></param>
        private void ConvertTransferStockInRelease(Context ctx,BusinessFlowReserveArgs businessFlowReserveArgs, OperateOption option)
        {
            // Returns early when there are no convert rows. This also guards the FirstOrDefault
            // calls below, which would otherwise return null and be dereferenced.
            if (ListUtils.IsEmpty(businessFlowReserveArgs.ConvertRows))
            {
                return;
            }
            // 过滤出调拨入库的数据
            if (businessFlowReserveArgs.IsReleaseReserveInConvert && businessFlowReserveArgs.ConvertRows.FirstOrDefault().TargetBillInfo.FormID.EqualsIgnoreCase("STK_TransferDirect"))
            {
                // Only the first row's target form is tested, so the whole batch is treated as
                // targeting one form. ChangeSrcBillInfo receives the full row set before
                // GetTransferStockConvertRow narrows it.
                ChangeSrcBillInfo(ctx, businessFlowReserveArgs.ConvertRows, option);
                var convertRow = GetTransferStockConvertRow(ctx, businessFlowReserveArgs.ConvertRows);
                if (ListUtils.IsEmpty(convertRow))
                {
                    return;
                }
                // The release settings are read from the target form's Delete operation, taken
                // from the UpdateReserveLinkBusinessServiceMeta among its business services. If
                // the form has no Delete operation or no such service, the method returns without
                // releasing anything.
                Form targetMetaData = businessFlowReserveArgs.TargetBusinessInfo.GetForm();
                var deleteOperation = targetMetaData.GetOperation("Delete");
                if (deleteOperation == null)
                {
                    return;
                }
                var appJob = deleteOperation.AppBusinessService;

                // 计算更新单据关联关系(释放)
                UpdateReserveLinkBusinessServiceMeta item = appJob.Where(p => p is UpdateReserveLinkBusinessServiceMeta).Select(p => (UpdateReserveLinkBusinessServiceMeta)p).FirstOrDefault();
                if (item == null)
                {
                    return;
                }
                // Selected rows are built from the filtered convert rows, the service meta, the
                // target business info and the meta's NoDirectReserve flag.
                var selectRows = GetConvertSelectRow(convertRow, item, businessFlowReserveArgs.TargetBusinessInfo, item.NoDirectReserve);
                IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs.ReserveConvertArgs releaseArgs = new IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs.ReserveConvertArgs();
                releaseArgs.SelectRows = selectRows;
                releaseArgs.TargetBusinessInfo = businessFlowReserveArgs.TargetBusinessInfo;
                // The entry key comes from the first original convert row, again treating the
                // batch as one target entity.
                releaseArgs.TargetEntryKey = businessFlowReserveArgs.ConvertRows.FirstOrDefault().TargetEntity.Key;
                ReserveLinkOnTransStockConvert(ctx, releaseArgs, option);
            }
        }
        /// <summary>
        /// 更新Int类型字段
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstReserveLink">更新集合</param>
        public void UpdateReserveLinkIntFieldByMulTask(Context ctx, IEnumerable<DynamicObject> lstReserveLink)
        {
            // Creates a ReserveDataService for the context on each call and passes the collection
            // through unchanged.
            ReserveDataService qr = new ReserveDataService(ctx);
            qr.UpdateReserveLinkIntFieldByMulTask(lstReserveLink);
        }
        /// <summary>
        /// 删除所有关联记录（重置MRP后调用）
        /// </summary>
        /// <param name="ctx">上下文</param>
        public void DeleteAllReserveLink(Context ctx)
        {
            // Three statements run as one batch, in this order. First, entry rows with link type
            // 0, 1 or 2 are deleted. Next, headers left with no entry rows are deleted. Last,
            // reserve bill entries in status 2 are set to status 3. The order matters: the header
            // delete removes only orphans, so running it first would keep every header. Headers
            // that still own entries of other link types survive.
            List<string> lstSql = new List<string>();
            string sqlDetail = " DELETE FROM T_PLN_RESERVELINKENTRY WHERE FLINKTYPE IN ('0','1','2');";
            string sqlParent = " DELETE FROM T_PLN_RESERVELINK WHERE NOT EXISTS( SELECT 1 FROM T_PLN_RESERVELINKENTRY B WHERE T_PLN_RESERVELINK.FID=B.FID);";
            string sqlResetReserveStatus = " UPDATE T_PLN_RESERVEBILLENTRY SET FRESERVESTATUS = '3' WHERE FRESERVESTATUS = '2';";
            lstSql.Add(sqlDetail);
            lstSql.Add(sqlParent);
            lstSql.Add(sqlResetReserveStatus);
            AppServiceContext.DbUtils.ExecuteBatch(ctx
                                        , lstSql
                                        , lstSql.Count);

            // After the batch, order lock information is cleared through a service from the
            // factory, and the conversion log table is truncated. Truncation removes every row in
            // that table.
            IxbeNo.BD.Contracts.ServiceFactory.GetService<IxbeNo.BD.Contracts.SCM.ISCGaldeRoForMFG>(ctx).ClearAllLockInfoToOrder(ctx);
            string clearLog = " TRUNCATE TABLE T_PLN_LINKCONVERTLOG ";
            AppServiceContext.DbUtils.Execute(ctx, clearLog);
        }
        /// <summary>
        /// 获取父项展开计划需求量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="parentQty">父项数量</param>
        /// <param name="demandLinkView">需求关系</param>
        /// <param name="yieldRate">产出变化率</param>
        /// <returns>展开计划需求量</returns>
        public decimal GetParentExpandNeedQty(Context ctx, decimal parentQty, DynamicObject demandLinkView, decimal yieldRate)
        {
            // The DynamicObject is cast explicitly to ReserveLinkView, so passing any other
            // runtime type throws InvalidCastException.
            ReserveDataService qr = new ReserveDataService(ctx);
            return qr.GetParentExpandNeedQty(parentQty, (ReserveLinkView)demandLinkView, yieldRate);
        }
        /// <summary>
        /// 获取父项需求量差异
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="oldParentQty">父项老数量</param>
        /// <param name="newParentQty">父项新数量</param>
        /// <param name="demandLinkView">需求关系</param>
        /// <param name="yieldRate">产出变化率</param>
        /// <returns>父项需求量差异</returns>
        public decimal GetParentSubQty(Context ctx, decimal oldParentQty, decimal newParentQty, DynamicObject demandLinkView, decimal yieldRate)
        {
            // Uses the same explicit ReserveLinkView cast as GetParentExpandNeedQty; the
            // subtraction itself happens inside ReserveDataService.
            ReserveDataService qr = new ReserveDataService(ctx);
            return qr.GetParentSubQty(oldParentQty, newParentQty, (ReserveLinkView)demandLinkView, yieldRate);
        }
        /// <summary>
        /// 获取委外订单采购订单的关联信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstSubOrderEntryId">委外订单单据体内码</param>
        /// <returns>委外订单采购订单的关联信息</returns>
        public Dictionary<long, OriBillInfo> GetSubOrderAndPoLinkDic(Context ctx, List<long> lstSubOrderEntryId)
        {
            ReserveDataService qr = new ReserveDataService(ctx);
            // Shares ReserveDataService.GetSubOrderAndPoLinkDic with GetSubOrderAndPoLinkDicByPo.
            // The two differ only in the final flag, true here and false there.
            return qr.GetSubOrderAndPoLinkDic(ctx, lstSubOrderEntryId, true);
        }
        /// <summary>
        /// 根据采购订单获取采购订单与委外的关联
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstPurOrderEntryId">采购订单单据体内码</param>
        /// <returns>采购订单与委外的关联</returns>
        public Dictionary<long, OriBillInfo> GetSubOrderAndPoLinkDicByPo(Context ctx, List<long> lstPurOrderEntryId)
        {
            // Same lookup as GetSubOrderAndPoLinkDic but with the final flag set to false.
            ReserveDataService qr = new ReserveDataService(ctx);
            return qr.GetSubOrderAndPoLinkDic(ctx, lstPurOrderEntryId, false);
        }
        /// <summary>
        /// 删除无效的需求对象(如果已删除,则联查是空)及销售订单关闭生成的关联记录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstMaterialId">需要删除的物料内码</param>
        public virtual void DeleteNullDemandAndSOCloseLink(Context ctx, List<long> lstMaterialId)
        {
            // The forecast cleanup runs first and on its own. It still runs when no sales order
            // link exists, because the sales order probe below only gates the sales order pass.
            DeleteNullDemandAndFOCloseLink(ctx, lstMaterialId);

            // The value compared with fdemandinterid is chosen by database type and reused in both
            // queries of this method.
            string empty = ctx.DatabaseType == DatabaseType.Oracle ? "" : " ";
            // A TOP 1 probe checks cheaply whether any sales order link with that demand value
            // exists. The join query is built only if one does.
            string sqlCheck = string.Format(
                    "SELECT TOP 1 1 FROM {0} WHERE fdemandinterid='{1}'   and FSRCFORMID='SAL_SaleOrder' ",
                    this.TABLE_PLN_RESERVELINK,
                    empty);
            bool bFind = false;
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sqlCheck))
            {
                while (reader.Read())
                {
                    bFind = true;
                    break;
                }
            }
            if (!bFind)
            {
                return;
            }
            
            List<SqlParam> parameters = new List<SqlParam>();
            {
                StringBuilder sb = new StringBuilder();
                // Headers are joined to their entry rows and to sales order entries through
                // FINTSRCENTRYID. A header with several entry rows comes back once per entry row,
                // so header IDs repeat and are de-duplicated below.
                sb.AppendFormat(
                    "SELECT  A.FID FROM {0} A INNER JOIN {1} B ON A.FID=B.FID INNER JOIN T_SAL_ORDERENTRY C  ON A.FINTSRCENTRYID=C.FENTRYID AND A.FSRCFORMID='SAL_SaleOrder' ",
                    this.TABLE_PLN_RESERVELINK,
                    this.TABLE_PLN_RESERVELINKENTRY);
                // When material IDs are given, the distinct IDs are passed as one integer-table
                // parameter and joined on FMATERIALID, which limits the cleanup to those
                // materials. A null or empty list applies the cleanup to all materials.
                if (!ListUtils.IsEmpty(lstMaterialId))
                {
                    string sqlWhere = StringUtils.GetSqlWithCardinality(lstMaterialId.Distinct().Count(), "@FID", 1, true);
                    sb.AppendFormat(" INNER JOIN {0} D ON A.FMATERIALID=D.FID", sqlWhere);
                    parameters.Add(
                        new SqlParam(
                            "@FID",
                            KDDbType.udt_inttable,
                            lstMaterialId.Distinct().ToArray()));
                }
                // A link qualifies when any of the MRP terminate, close or freeze statuses on its
                // sales order entry is B.
                sb.AppendFormat(" where (C.FMRPTerminateStatus='B' OR C.FMRPCloseStatus='B' OR C.FMRPFreezeStatus='B') AND A.fdemandinterid='{0}'; ", empty);
                List<long> lstLinkId = new List<long>(); 
                using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sb.ToString(), parameters))
                {
                    while (reader.Read())
                    {
                        long fid = Convert.ToInt64(reader[0]);
                        // Keeps each header ID once, in first-seen order. For example, a header 7
                        // with two entry rows followed by header 9 reads as 7, 7, 9 and becomes 7,
                        // 9.
                        if (!lstLinkId.Contains(fid))
                        {
                            lstLinkId.Add(fid);
                        }
                    }
                }
                if (!ListUtils.IsEmpty(lstLinkId))
                {
                    object[] linkids = lstLinkId.Select(p => (object)p).ToArray();
                    List<KeyValuePair<string, List<SqlParam>>> pair = new List<KeyValuePair<string, List<SqlParam>>>();
                    // With the last argument false, the cardinality SQL is used inside EXISTS,
                    // where it matches each table row's FID against the parameter table.
                    string sqlWhere = StringUtils.GetSqlWithCardinality(linkids.Length, "@FID", 1, false);
                    string deleteSql = string.Format("DELETE FROM {0}  WHERE EXISTS ( {1}  WHERE {0}.FID = FID);", this.TABLE_PLN_RESERVELINK, sqlWhere);
                    string deleteSqlEntry = string.Format("DELETE FROM {0} WHERE EXISTS (  {1}  WHERE {0}.FID = FID);", this.TABLE_PLN_RESERVELINKENTRY, sqlWhere);
                    // Entry rows are queued before header rows in the same batch, so no entry row
                    // is left pointing at a deleted header.
                    pair.Add(new KeyValuePair<string, List<SqlParam>>(
                    deleteSqlEntry, new List<SqlParam>() { new SqlParam("@FID", KDDbType.udt_inttable, linkids) }));
                    pair.Add(new KeyValuePair<string, List<SqlParam>>(
                        deleteSql, new List<SqlParam>() { new SqlParam("@FID", KDDbType.udt_inttable, linkids) }));
                    AppServiceContext.DbUtils.ExecuteBatch(ctx, pair);
                }
            }
        }
        /// <summary>
        /// Same probe, collect and delete pattern as the sales order cleanup, but for links whose
        /// source is a forecast entry. Here the header is joined directly to T_PLN_FORECASTENTRY
        /// without the link entry table.
        /// </summary>
        private void DeleteNullDemandAndFOCloseLink(Context ctx, List<long> lstMaterialId)
        {
            string empty = ctx.DatabaseType == DatabaseType.Oracle ? "" : " ";
            string sqlCheck = string.Format(
                    "SELECT TOP 1 1 FROM {0} WHERE fdemandinterid='{1}' and FSRCFORMID = 'PLN_FORECAST' ",
                    this.TABLE_PLN_RESERVELINK,
                    empty);
            bool bFind = false;
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sqlCheck))
            {
                while (reader.Read())
                {
                    bFind = true;
                    break;
                }
            }
            if (!bFind)
            {
                return;
            }
            
            List<SqlParam> parameters = new List<SqlParam>();
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(
                    "SELECT  A.FID FROM {0} A INNER JOIN T_PLN_FORECASTENTRY C  ON A.FINTSRCENTRYID=C.FENTRYID AND A.FSRCFORMID='PLN_FORECAST' ",
                    this.TABLE_PLN_RESERVELINK);
                // The optional material filter works exactly as in the sales order pass; an empty
                // list leaves all materials in scope.
                if (!ListUtils.IsEmpty(lstMaterialId))
                {
                    string sqlWhere = StringUtils.GetSqlWithCardinality(lstMaterialId.Distinct().Count(), "@FID", 1, true);
                    sb.AppendFormat(" INNER JOIN {0} D ON A.FMATERIALID=D.FID", sqlWhere);
                    parameters.Add(
                        new SqlParam(
                            "@FID",
                            KDDbType.udt_inttable,
                            lstMaterialId.Distinct().ToArray()));
                }
                // Forecast links qualify when the forecast entry close status is B, C or D.
                sb.AppendFormat(" where C.FCLOSESTATUS IN ('B','C','D')  AND A.fdemandinterid='{0}'; ", empty);
                List<long> lstLinkId = new List<long>();
                using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sb.ToString(), parameters))
                {
                    while (reader.Read())
                    {
                        // Header IDs are de-duplicated in first-seen order, in case the material
                        // join or the forecast join returns a header more than once.
                        long fid = Convert.ToInt64(reader[0]);
                        if (!lstLinkId.Contains(fid))
                        {
                            lstLinkId.Add(fid);
                        }
                    }
                }
                if (!ListUtils.IsEmpty(lstLinkId))
                {
                    object[] linkids = lstLinkId.Select(p => (object)p).ToArray();
                    List<KeyValuePair<string, List<SqlParam>>> pair = new List<KeyValuePair<string, List<SqlParam>>>();
                    string sqlWhere = StringUtils.GetSqlWithCardinality(linkids.Length, "@FID", 1, false);
                    string deleteSql = string.Format("DELETE FROM {0}  WHERE EXISTS ( {1}  WHERE {0}.FID = FID);", this.TABLE_PLN_RESERVELINK, sqlWhere);
                    string deleteSqlEntry = string.Format("DELETE FROM {0} WHERE EXISTS (  {1}  WHERE {0}.FID = FID);", this.TABLE_PLN_RESERVELINKENTRY, sqlWhere);
                    // As in the sales order pass, entry rows are deleted before their headers in
                    // one batch.
                    pair.Add(new KeyValuePair<string, List<SqlParam>>(
                        deleteSqlEntry, new List<SqlParam>() { new SqlParam("@FID", KDDbType.udt_inttable, linkids) }));
                    pair.Add(new KeyValuePair<string, List<SqlParam>>(
                        deleteSql, new List<SqlParam>() { new SqlParam("@FID", KDDbType.udt_inttable, linkids) }));
                    AppServiceContext.DbUtils.ExecuteBatch(ctx, pair);
                }
            }
        }
        /// <summary>
        /// 获取模拟计划使用的关联关系服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpServiceProvider"></param>
        public virtual IReserveLinkService GetSimReserveLinkService(Context ctx, IExtendServiceProvider mrpServiceProvider)
        {
            // Each call returns a new SimReserveLinkService built from the given provider.
            return new SimReserveLinkService(mrpServiceProvider);
        }
        /// <summary>
        /// 根据关联关系主键删除对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="linkIds"></param>
        /// <param name="LinkMetaData"></param>
        public virtual void DeleteReserveLinkById(Context ctx, IEnumerable<object> linkIds, FormMetadata LinkMetaData)
        {
            // Creates a ReserveDataService for the context and passes the IDs and link metadata
            // through to it.
            ReserveDataService qr = new ReserveDataService(ctx);
            qr.DeleteReserveLink(linkIds, LinkMetaData);
        }
        #region 常量定义
        /// <summary>
        /// 单据信息维护：关联单据表单ID
        /// </summary>
        public virtual string TABLE_PLN_RESERVELINK
        {
            get
            {
                // Overriding this property redirects every header query built in the closed-demand
                // cleanups. DeleteAllReserveLink writes its table names literally and is not
                // affected.
                return "T_PLN_RESERVELINK";
            }
        }
        /// <summary>
        /// 单据信息维护：关联单据分录表单ID
        /// </summary>
        public virtual string TABLE_PLN_RESERVELINKENTRY
        {
            get
            {
                // Overriding this property redirects the entry-table joins and deletes in the
                // closed-demand cleanups; it has no effect on DeleteAllReserveLink.
                return "T_PLN_RESERVELINKENTRY";
            }
        }
        #endregion
        /// <summary>
        /// 释放mrp计划的关联关系
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="demandLinkRow">基础单据</param>
        /// <param name="serviceProvider">扩展服务提供者</param>
        /// <returns></returns>
        [Obsolete("该方法已废弃，实现方式有问题，有类似需求可以参考方法ReleaseMrpReserveLinkToSupplyData")]
        public IOperationResult ReleaseMrpReserveLink(Context ctx, MrpRelationLinkData demandLinkRow, IExtendServiceProvider serviceProvider)
        {
            // The result always carries the input link data as FuncResult. With no release rows,
            // the method returns at once without touching any supply data.
            IOperationResult tipInfo = new OperationResult();
            tipInfo.FuncResult = demandLinkRow;
            if (demandLinkRow.ReleaseRowItems.Count <= 0)
                return tipInfo;
            //从服务提供者得到mrp运行过程需要缓存的全局数据容器
            MrpGlobalDataContext mrpGlobalData = serviceProvider.GetService<MrpGlobalDataContext>();
            // Release rows are keyed by themselves. A supply row is matched by looking up a
            // ReleaseRowInfo built from its relation form, inter ID, entry ID and entity key. If
            // the input holds two items with the same key, the later one replaces the earlier.
            Dictionary<ReleaseRowInfo, ReleaseRowInfo> relaseInfoDic = new Dictionary<ReleaseRowInfo, ReleaseRowInfo>();
            StringBuilder sb = new StringBuilder(); //用于生成SQL，查询供应关系记录
            StringBuilder sbFilter = new StringBuilder();//根据关联单据，过滤出供应关系值
            sb.AppendFormat(" select fentryid from {0} ", mrpGlobalData.T_MRP_SUPPLYDATA);
            //根据关联关系构成：业务单据Id,业务单据内码,业务单据分录ID,动态实体标识
            foreach (ReleaseRowInfo item in demandLinkRow.ReleaseRowItems)
            {
                relaseInfoDic[item] = item;
                if (sbFilter.Length > 0)
                    sbFilter.AppendLine("\r\n or ");
                // Each release row adds one bracketed condition, and conditions after the first
                // are joined with or.
                sbFilter.AppendFormat("(frelationformid='{0}' and frelationinterid='{1}' and frelationentryid='{2}' and frelationentitykey='{3}')",
                    item.FormID, item.InterID, item.EntryID, item.Entrykey);
            }
            EntryEntity supplyMetaEntry = mrpGlobalData.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FSupplyEntity");
            // Supply rows are loaded with the cached loader, using the dynamic type of the
            // FSupplyEntity entry from the MRP calculation metadata.
            DynamicObject[] supplyData = MFGDataManagerUtil.LoadDataWithCache(ctx, supplyMetaEntry.DynamicObjectType, sb.ToString(), false).ToArray();
            if (sbFilter.Length > 0)
                sb.Append(" where ").Append(sbFilter);
            foreach (MrpCalcBillView.SupplyData mrpFlowLinkRow in supplyData)
            {
                ReleaseRowInfo info = null;
                if (relaseInfoDic.TryGetValue(
                    new ReleaseRowInfo(
                        mrpFlowLinkRow.RelationFormId_Id,
                        mrpFlowLinkRow.RelationInterId,
                        mrpFlowLinkRow.RelationEntryId,
                        mrpFlowLinkRow.RelationEntityKey), out info))
                {
                    // A matched supply row gets the release row's base quantity added. For
                    // example, a supply of 100 with a released 30 becomes 130.
                    mrpFlowLinkRow.BaseSupplyQty += info.BaseQty;
                }
            }
            // Every loaded supply row is saved back through the supply entity type, whether or not
            // it was changed.
            MFGDataManagerUtil.SaveData(ctx, supplyData, supplyMetaEntry.DynamicObjectType);//对供应关系做修改
            return tipInfo;
        }
    }
}
