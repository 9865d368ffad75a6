/*
 * Read queries and a write-back path for the purchase service, with every dashboard query limited
 * to the organization in the current context. The summary methods take entry or header ids and
 * return source rows from production orders, plan orders and subcontract requisitions, plus the
 * T_SUB_PPBOM ids linked to purchase order entries. The write-back pair saves purchase orders or
 * contracts, audits them through the business-flow tracker and then marks the related change
 * records active, all inside a new transaction that is completed only after all three steps
 * succeed. The other queries list supplier rejection counts, overdue order lines and receipt lines
 * not yet fully handled.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Transactions;

namespace IxbeNo.SCM.App.Core
{
    public partial class PurchaseNewService : IPurchaseNewService
    {
        #region 获取汇总生产订单数据
        /// <summary>
        /// 获取汇总生产订单数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstEntryids">指定的生产订单分录内码集合</param>
        /// <returns></returns>
        public DynamicObjectCollection GetSummaryProduceData(Context ctx, List<long> lstEntryids)
        {
            // The ids arrive as one table-valued parameter that fn_StrSplit turns into rows, which
            // are joined to the entry table. The cardinality hint uses the distinct id count so
            // the estimate matches the parameter. Because the join is inner, an id with no
            // matching entry is dropped rather than returned as an empty row.
            string sql = $@"SELECT T2.FENTRYID,
                                     T1.FBILLNO,
                                     T2.FSEQ,
                                     T1.FPRDORGID,
                                     T2.FMATERIALID,
                                     T2.FUNITID,
                                     T2.FQTY,
                                     T2.FPLANSTARTDATE,
                                     T2.FBOMID,
                                     T2.FBASEUNITID,
                                     T2.FBASEUNITQTY,
                                     T2.FAUXPROPID
                            FROM T_PRD_MO T1
                            INNER JOIN T_PRD_MOENTRY T2 ON T2.FID = T1.FID
                            INNER JOIN (select /*+ cardinality(tmp {lstEntryids.Distinct().Count()})*/fid from TABLE(fn_StrSplit(@FID,',',1))tmp ) T3 ON T3.FID = T2.FENTRYID";

            // Distinct keeps the parameter in step with the hint: an input of 5, 5, 7 sends {5, 7}
            // and a hint of 2.
            SqlParam entryIdsParam = new SqlParam("@FID", KDDbType.udt_inttable, lstEntryids.Distinct().ToArray());
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, entryIdsParam);
        }
        #endregion

        #region 获取汇总生产计划数据
        /// <summary>
        /// 获取汇总生产计划数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstEntryids">指定的生产订单分录内码集合</param>
        /// <returns></returns>
        public DynamicObjectCollection GetSummaryPlanData(Context ctx, List<long> lstEntryids)
        {
            // Unlike the other summaries, the ids are matched against T_PLN_PLANORDER.FID, which
            // is the header id, because plan orders have no entry table here. Suggested quantities
            // (FSUGQTY, FBASESUGQTY) stand where the other queries return ordered quantities.
            string sql = $@"SELECT T1.FBILLNO,
                                     T1.FID,
                                     T1.FSUPPLYORGID,
                                     T1.FMATERIALID,
                                     T1.FUNITID,
                                     T1.FSUGQTY,
                                     T1.FPLANSTARTDATE,
                                     T1.FBOMID,
                                     T1.FBASEUNITID,
                                     T1.FBASESUGQTY,
                                     T1.FAUXPROPID
                            FROM T_PLN_PLANORDER T1
                            INNER JOIN (select /*+ cardinality(tmp {lstEntryids.Distinct().Count()})*/fid from TABLE(fn_StrSplit(@FID,',',1))tmp ) T2 ON T2.FID = T1.FID";

            SqlParam entryIdsParam = new SqlParam("@FID", KDDbType.udt_inttable, lstEntryids.Distinct().ToArray());
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, entryIdsParam);
        }
        #endregion

        #region 获取汇总外购申请数据
        /// <summary>
        /// 获取汇总外购申请数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstEntryids">指定的外购申请分录内码集合</param>
        /// <returns></returns>
        public DynamicObjectCollection GetSummaryOutsourcingData(Context ctx, List<long> lstEntryids)
        {
            // The base unit and base quantity come from the T_SUB_REQORDERENTRY_A extension row
            // joined by entry id. An entry without such a row is left out by the inner join.
            string sql = $@"SELECT T2.FENTRYID,
                                     T1.FBILLNO,
                                     T2.FSEQ,
                                     T1.FSUBORGID,
                                     T2.FMATERIALID,
                                     T2.FUNITID,
                                     T2.FQTY,
                                     T2.FPLANSTARTDATE,
                                     T2.FBOMID,
                                     T4.FBASEUNITID,
                                     T4.FBASEUNITQTY,
                                     T2.FAUXPROPID
                            FROM T_SUB_REQORDER T1
                            INNER JOIN T_SUB_REQORDERENTRY T2 ON T2.FID = T1.FID
                            INNER JOIN (select /*+ cardinality(tmp {lstEntryids.Distinct().Count()})*/fid from TABLE(fn_StrSplit(@FID,',',1))tmp ) T3 ON T3.FID = T2.FENTRYID
                            INNER JOIN T_SUB_REQORDERENTRY_A T4 ON T4.FENTRYID = T2.FENTRYID";

            SqlParam entryIdsParam = new SqlParam("@FID", KDDbType.udt_inttable, lstEntryids.Distinct().ToArray());
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, entryIdsParam);
        }
        #endregion

        #region 根据采购订单分录查询PP_BOM的Id
        /// <summary>
        /// 根据采购订单分录查询PP_BOM的Id
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstEntryids">指定采购订单分录内码集合</param>
        /// <returns></returns>
        public DynamicObjectCollection GetPPBOMIdByOrderEntry(Context ctx, List<long> lstEntryids)
        {
            // Walks from purchase order entry ids through the link table, whose FSID holds the
            // source entry id, and keeps only links whose source table is T_SUB_REQORDERENTRY. It
            // then finds the T_SUB_PPBOM rows tied to those requisition entries. There is no
            // DISTINCT, so several order entries linked to one requisition entry return that PPBOM
            // FID more than once.
            string sql = $@"SELECT TSUB.FID FROM T_SUB_PPBOM TSUB
                              INNER JOIN T_PUR_POORDERENTRY_LK TPOLK ON TSUB.FSUBREQENTRYID = TPOLK.FSID
                              INNER JOIN (select /*+ cardinality(tmp {lstEntryids.Distinct().Count()})*/fid from TABLE(fn_StrSplit(@FID,',',1))tmp ) T1 ON T1.FID = TPOLK.FENTRYID
                              WHERE FSTABLENAME = 'T_SUB_REQORDERENTRY'";

            SqlParam entryIdsParam = new SqlParam("@FID", KDDbType.udt_inttable, lstEntryids.Distinct().ToArray());
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, entryIdsParam);
        }
        #endregion

        #region 判断采购部门
        /// <summary>
        /// 判断采购部门
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="deptId">部门内码</param>
        /// <returns></returns>
        public bool isEffectPurDepart(Context ctx, long deptId)
        {
            // Returns true only when a department row with this id has FFORBIDSTATUS 'A' and
            // FDOCUMENTSTATUS 'C'. An unknown id counts 0 and gives false.
            string sql = "SELECT COUNT(1) FROM T_BD_DEPARTMENT WHERE FDEPTID = @FDEPTID AND FFORBIDSTATUS = 'A' AND FDOCUMENTSTATUS = 'C'";
            SqlParam para0 = new SqlParam("@FDEPTID", KDDbType.Int64, deptId);
            return DBUtils.ExecuteScalar<int>(ctx, sql, 0, para0) > 0;
        }
        #endregion

        #region 传入的采购订单信息的对应数据
        /// <summary>
        /// 传入的采购订单信息的对应数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="changeObj">采购变更对象</param>
        /// <param name="poObj">采购订单对象</param>
        /// <param name="option">操作选项</param>
        public void WriteBackPurchaseOrder(Context ctx, DynamicObject[] changeObj, DynamicObject[] poObj, OperateOption option)
        {
            // RequiresNew gives the save, audit and flag update their own transaction apart from
            // any caller transaction. Leaving the block without reaching Complete, for example by
            // the throw below, commits none of it.
            using (var tx = new KDTransactionScope(TransactionScopeOption.RequiresNew))
            {
                var saveService = ServiceHelper.GetService<ISaveService>();
                var metaDataService = ServiceHelper.GetService<IMetaDataService>();
                // The same BusinessInfo is used for both the save and the audit, so the two steps
                // see the same purchase order form definition.
                FormMetadata poMeta = (FormMetadata)metaDataService.Load(ctx, "PUR_PurchaseOrder", true);
                BusinessInfo poInfo = poMeta.BusinessInfo;
                // This sets ignore-warning on the option object the caller passed in, not on a
                // copy made here, so warnings do not stop the save.
                OperateOptionUtils.SetIgnoreWarning(option, true);
                //执行变更更新
                IOperationResult result = saveService.Save(ctx, poInfo, poObj, option, "");
                if (!result.IsSuccess)
                {
                    KDInteractionException ex;
                    // An interactive result that has both a context and a sponsor is rethrown as
                    // an interaction exception carrying the same form id, show parameter and
                    // message. The client can then raise the same prompt the save produced.
                    if (result is IInteractionResult && ((IInteractionResult)result).InteractionContext != null && ((IInteractionResult)result).Sponsor != null)
                    {
                        ex = new KDInteractionException(((IInteractionResult)result).InteractionContext.Option, ((IInteractionResult)result).Sponsor);
                        ex.InteractionContext.Context = ((IInteractionResult)result).InteractionContext.Context;
                        ex.InteractionContext.InteractionFormId = ((IInteractionResult)result).InteractionContext.InteractionFormId;
                        ex.InteractionContext.FormShowParameter = ((IInteractionResult)result).InteractionContext.FormShowParameter;
                        ex.InteractionContext.IsInteractive = ((IInteractionResult)result).InteractionContext.IsInteractive;
                        ex.InteractionContext.SimpleMessage = (result as IInteractionResult).InteractionContext.SimpleMessage;
                    }
                    else
                    {
                        // Otherwise a plain message is built: the localized header, then each
                        // non-warning validation message and each operate-result message, each on
                        // its own CRLF line. For example, two errors, one warning and one operate
                        // result give the header plus three lines.
                        ex = new KDInteractionException("");

                        ex.InteractionContext.SimpleMessage = ResManager.LoadKDString("采购订单变更失败。失败原因：", "005116030003736", SubSystemType.SCM) + "\r\n";
                        StringBuilder messages = new StringBuilder();
                        foreach (ValidationErrorInfo info in result.ValidationErrors)
                        {
                            if (info.Level != ErrorLevel.Warning)
                            {
                                messages.Append(info.Message);
                                messages.Append("\r\n");
                            }
                        }
                        if ((result.OperateResult != null) && (result.OperateResult.Count > 0))
                        {
                            for (int i = 0; i < result.OperateResult.Count; i++)
                            {
                                messages.Append(result.OperateResult[i].Message);
                                messages.Append("\r\n");
                            }
                        }
                        ex.InteractionContext.SimpleMessage = ex.InteractionContext.SimpleMessage + messages.ToString();
                    }
                    // The throw exits the scope before Complete, so the failed save leaves no
                    // audit and no change-record update behind.
                    throw ex;
                }
                IBusinessFlowTrackerService writeBackService = ServiceHelper.GetService<IBusinessFlowTrackerService>();
                // The audit gets a fresh OperateOption, so the ignore-warning flag set on the
                // caller's option does not carry into it.
                writeBackService.Audit(ctx, poObj, poInfo, OperateOption.Create());
                // Change records are marked active only after the orders have been both saved and
                // audited.
                UpdateChangeOrderActiverData(ctx, changeObj);
                tx.Complete();
            }

        }
        /// <summary>
        /// Collects the Id of every change object and marks them all in one UPDATE: FIsActive 'B',
        /// FActiveDate set to the system time from ITimeService, and FActiverId set to the current
        /// user.
        /// </summary>
        private static void UpdateChangeOrderActiverData(Context ctx, DynamicObject[] changeObj)
        {
            var timeService = ServiceHelper.GetService<ITimeService>();
            List<long> lstIdx = new List<long>();
            foreach (var item in changeObj)
            {
                lstIdx.Add(Convert.ToInt64(item["Id"]));//改变的订单对象
            }
            //更新有效状态
            string updateSql = $@"UPDATE t_PUR_XPOOrder SET FIsActive='{"B"}',FActiveDate=TO_DATE('{timeService.GetSystemDateTime(ctx).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)}','YYYY-MM-DD HH24:MI:SS'),FActiverId={ctx.UserId} WHERE FID IN ({string.Join(",", lstIdx)})";
            DBUtils.Execute(ctx, updateSql);
        }
        #region CheckPOExistsNotActivedData 判定采购变更单中是否还有未审核的数据
        /// <summary>
        /// 判定采购变更单中是否还有未审核的数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="fId">变更单Id</param>
        /// <returns></returns>
        public bool CheckPOExistsNotActivedData(Context ctx, long fId)
        {
            // Rows are tied to the change bill through FPKIDX. "top 1 1" yields 1 when any row
            // still has FIsActive 'A' and FCANCELSTATUS 'A', and yields nothing otherwise, which
            // the default of 0 turns into false.
            var sql = "select top 1 1 from t_PUR_XPOOrder " +
                      " where FPKIDX=@FId And FIsActive='A' And  FCANCELSTATUS='A' ";
            var param = new[] { new SqlParam("@FId", KDDbType.Int64, fId) };
            var i = DBUtils.ExecuteScalar<int>(ctx, sql, 0, param);
            return i > 0;
        }
        #endregion
        #endregion
        #region 传入的采购合同信息的对应数据
        /// <summary>
        /// 传入的采购合同信息的对应数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="changeObj">采购变更对象</param>
        /// <param name="contractObj">采购合同对象</param>
        /// <param name="option">操作选项</param>
        public void WriteBackPurchaseContract(Context ctx, DynamicObject[] changeObj, DynamicObject[] contractObj, OperateOption option)
        {
            // Follows the same save, audit and mark-active sequence as the purchase order
            // write-back, but loads PUR_Contract metadata and flags rows in T_PUR_XCONTRACT.
            using (var tx = new KDTransactionScope(TransactionScopeOption.RequiresNew))
            {
                var saveService = ServiceHelper.GetService<ISaveService>();
                var metaDataService = ServiceHelper.GetService<IMetaDataService>();
                FormMetadata poMeta = (FormMetadata)metaDataService.Load(ctx, "PUR_Contract", true);
                BusinessInfo poInfo = poMeta.BusinessInfo;
                OperateOptionUtils.SetIgnoreWarning(option, true);
                //执行变更更新
                IOperationResult result = saveService.Save(ctx, poInfo, contractObj, option, "");
                if (!result.IsSuccess)
                {
                    KDInteractionException ex;
                    // An interaction result is passed back unchanged in meaning. Any other failure
                    // is turned into one message listing the non-warning validation errors and the
                    // operate-result messages.
                    if (result is IInteractionResult && ((IInteractionResult)result).InteractionContext != null && ((IInteractionResult)result).Sponsor != null)
                    {
                        ex = new KDInteractionException(((IInteractionResult)result).InteractionContext.Option, ((IInteractionResult)result).Sponsor);
                        ex.InteractionContext.Context = ((IInteractionResult)result).InteractionContext.Context;
                        ex.InteractionContext.InteractionFormId = ((IInteractionResult)result).InteractionContext.InteractionFormId;
                        ex.InteractionContext.FormShowParameter = ((IInteractionResult)result).InteractionContext.FormShowParameter;
                        ex.InteractionContext.IsInteractive = ((IInteractionResult)result).InteractionContext.IsInteractive;
                        ex.InteractionContext.SimpleMessage = (result as IInteractionResult).InteractionContext.SimpleMessage;
                    }
                    else
                    {
                        ex = new KDInteractionException("");

                        // The header is the contract-specific localized text. The lines added
                        // after it follow the same rules as in the purchase order path.
                        ex.InteractionContext.SimpleMessage = ResManager.LoadKDString("采购合同变更失败。失败原因：", "004001000038142", SubSystemType.SCM) + "\r\n";
                        StringBuilder messages = new StringBuilder();
                        foreach (ValidationErrorInfo info in result.ValidationErrors)
                        {
                            if (info.Level != ErrorLevel.Warning)
                            {
                                messages.Append(info.Message);
                                messages.Append("\r\n");
                            }
                        }
                        if ((result.OperateResult != null) && (result.OperateResult.Count > 0))
                        {
                            for (int i = 0; i < result.OperateResult.Count; i++)
                            {
                                messages.Append(result.OperateResult[i].Message);
                                messages.Append("\r\n");
                            }
                        }
                        ex.InteractionContext.SimpleMessage = ex.InteractionContext.SimpleMessage + messages.ToString();
                    }
                    // As in the order path, throwing here skips Complete, so the contract save is
                    // not committed.
                    throw ex;
                }
                IBusinessFlowTrackerService writeBackService = ServiceHelper.GetService<IBusinessFlowTrackerService>();
                writeBackService.Audit(ctx, contractObj, poInfo, OperateOption.Create());
                // Runs only after the save and the audit both succeed, and in the same
                // transaction, so the active flags commit together with the contracts.
                UpdateChangeContractActiverData(ctx, changeObj);
                tx.Complete();
            }

        }
        /// <summary>
        /// Marks the contract change records in T_PUR_XCONTRACT with the same active flag, system
        /// time and current user that the purchase order version writes.
        /// </summary>
        private void UpdateChangeContractActiverData(Context ctx, DynamicObject[] changeObj)
        {
            var timeService = ServiceHelper.GetService<ITimeService>();
            List<long> lstIdx = new List<long>();
            foreach (var item in changeObj)
            {
                lstIdx.Add(Convert.ToInt64(item["Id"]));//改变的订单对象
            }
            //更新有效状态
            string updateSql = $@"UPDATE T_PUR_XCONTRACT SET FIsActive='{"B"}',FActiveDate=TO_DATE('{timeService.GetSystemDateTime(ctx).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)}','YYYY-MM-DD HH24:MI:SS'),FActiverId={ctx.UserId} WHERE FID IN ({string.Join(",", lstIdx)})";
            DBUtils.Execute(ctx, updateSql);
        }
        #region CheckContractExistsNotActivedData 判定采购变更单中是否还有未审核的数据
        /// <summary>
        /// 判定采购变更单中是否还有未审核的数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="fId">变更单Id</param>
        /// <returns></returns>
        public bool CheckContractExistsNotActivedData(Context ctx, long fId)
        {
            // Same test as the purchase order check but against T_PUR_XCONTRACT: true while any
            // row of change bill fId is still FIsActive 'A' and not cancelled.
            var sql = "select top 1 1 from T_PUR_XCONTRACT " +
                      " where FPKIDX=@FId And FIsActive='A' And  FCANCELSTATUS='A' ";
            var param = new[] { new SqlParam("@FId", KDDbType.Int64, fId) };
            var i = DBUtils.ExecuteScalar<int>(ctx, sql, 0, param);
            return i > 0;
        }
        #endregion
        #endregion
        #region 获取供应商物料拒收排名列表
        /// <summary>
        /// 获取供应商物料拒收排名列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="begindate">开始日期</param>
        /// <param name="enddate">结束日期</param>
        /// <param name="supplierIds">供应商内码列表</param>
        /// <returns>返回供应商物料拒收排名列表</returns>
        public DynamicObjectCollection GetSupplierMRBRankingList(Context ctx, DateTime begindate, DateTime enddate, List<long> supplierIds = null)
        {
            // The current organization id and the inclusive date range are bound for both SQL
            // variants. Only the stock organization in the context is ever queried.
            List<SqlParam> lstParams = new List<SqlParam>();
            lstParams.Add(new SqlParam("@FORGID", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
            lstParams.Add(new SqlParam("@FBEGINDATE", KDDbType.DateTime, begindate));
            lstParams.Add(new SqlParam("@FENDDATE", KDDbType.DateTime, enddate));
            var sql = string.Empty;
            // A null or empty supplier list selects the variant without the supplier join, which
            // covers every supplier. A non-empty list adds the split-table join on FSUPPLIERID.
            if (supplierIds != null && supplierIds.Count > 0)
            {
                lstParams.Add(new SqlParam("@FSUPPLIERIDS", KDDbType.udt_inttable, supplierIds.Distinct().ToArray()));
                // Counts MRB entry rows, not bills, per supplier and per leading substring of the
                // formatted bill date. A bill with three entries therefore adds 3. Only bills with
                // FDOCUMENTSTATUS 'C', a finance row with FISGENFORIOS '0', the current stock
                // organization and a date within the range are counted. The highest counts come
                // first.
                sql = $@"select fdate,fsupplierid,count(*) as fmrbnum
                               from (
                                        select   SUBSTRING(TO_CHAR(b.fdate,'yyyy-MM-dd'),0,7) as fdate ,b.fsupplierid, a.fentryid
                                        from t_pur_mrbentry a
                                        inner join t_pur_mrb b on a.fid=b.fid  
                                        inner join T_PUR_MRBFIN c on c.fid=b.fid   
                                        INNER JOIN (select /*+ cardinality(T {supplierIds.Distinct().Count()})*/ fid from TABLE(fn_StrSplit(@FSUPPLIERIDS, ',', 1)) T) T1 ON T1.FID = b.FSUPPLIERID    
                                        where  b.fdocumentstatus='C' and c.FISGENFORIOS='0' and b.FStockOrgId=@FORGID  and b.fdate>= @FBEGINDATE  and b.fdate<= @FENDDATE             
                                     ) t
                               group by fdate,fsupplierid order by fmrbnum desc";
            }
            else
            {
                // Same aggregation as above without the supplier filter, so every supplier of the
                // organization appears in the ranking.
                sql = $@"select fdate,fsupplierid,count(*) as fmrbnum
                               from (
                                        select   SUBSTRING(TO_CHAR(b.fdate,'yyyy-MM-dd'),0,7) as fdate ,b.fsupplierid, a.fentryid
                                        from t_pur_mrbentry a
                                        inner join t_pur_mrb b on a.fid=b.fid      
                                        inner join T_PUR_MRBFIN c on c.fid=b.fid       
                                        where  b.fdocumentstatus='C' and c.FISGENFORIOS='0' and b.FStockOrgId=@FORGID  and b.fdate>= @FBEGINDATE  and b.fdate<= @FENDDATE             
                                     ) t
                               group by fdate,fsupplierid order by fmrbnum desc";
            }
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, lstParams.ToArray());
        }
        #endregion

        #region 获取供应商采购订单逾期排名列表
        /// <summary>
        /// 获取供应商采购订单逾期排名列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="supplierIds">供应商内码列表</param>
        /// <returns></returns>
        public DynamicObjectCollection GetOverduedOrderList(Context ctx, List<long> supplierIds = null)
        {
            // There are no date parameters here: the overdue window is measured against the
            // database's current date through GETDATE.
            List<SqlParam> lstParams = new List<SqlParam>();
            lstParams.Add(new SqlParam("@FORGID", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
            var sql = string.Empty;
            if (supplierIds != null && supplierIds.Count > 0)
            {
                lstParams.Add(new SqlParam("@FSUPPLIERIDS", KDDbType.udt_inttable, supplierIds.Distinct().ToArray()));
                // foverduedate is the number of days from the delivery date to now. Only lines
                // between 1 and 30 days overdue with remaining receive quantity above zero are
                // kept: a line due 10 days ago stays, one due today (0) or 31 days ago is dropped.
                // Header and MRP statuses must be 'A' and the document status 'C'. The most
                // overdue lines come first.
                sql = $@"select  b.fbillno ,b.fsupplierid, a.fmaterialid,a.fqty,c.FDELIVERYDATE, datediff(D,c.FDELIVERYDATE,GETDATE()) as foverduedate
                                         from t_PUR_POOrderEntry a
                                         inner join t_PUR_POOrder b on a.fid=b.fid  
                                         inner join t_PUR_POOrderEntry_d c on a.fentryid=c.fentryid 
                                         inner join t_PUR_POOrderEntry_r d on a.fentryid=d.fentryid 
                                         INNER JOIN (select /*+ cardinality(T {supplierIds.Distinct().Count()})*/ fid from TABLE(fn_StrSplit(@FSUPPLIERIDS, ',', 1)) T) T1 ON T1.FID = b.FSUPPLIERID    
                                        where b.FPURCHASEORGID=@FORGID  and b.FDOCUMENTSTATUS='C' and b.FCLOSESTATUS='A' and a.FMRPCLOSESTATUS='A' and a.FMRPFREEZESTATUS='A' and a.FMRPTERMINATESTATUS='A'   
                                              and d.FRemainReceiveQty>0 and datediff(D,c.FDELIVERYDATE,GETDATE())>0 and datediff(D,c.FDELIVERYDATE,GETDATE())<=30
                                        order by foverduedate desc";
            }
            else
            {
                // Same filters and ordering as the supplier variant, applied to every supplier of
                // the purchasing organization.
                sql = $@"select  b.fbillno ,b.fsupplierid, a.fmaterialid,a.fqty,c.FDELIVERYDATE, datediff(D,c.FDELIVERYDATE,GETDATE()) as foverduedate
                        from t_PUR_POOrderEntry a
                        inner join t_PUR_POOrder b on a.fid=b.fid  
                        inner join t_PUR_POOrderEntry_d c on a.fentryid=c.fentryid 
                        inner join t_PUR_POOrderEntry_r d on a.fentryid=d.fentryid 
                        where b.FPURCHASEORGID=@FORGID  and b.FDOCUMENTSTATUS='C' and b.FCLOSESTATUS='A' and a.FMRPCLOSESTATUS='A' and a.FMRPFREEZESTATUS='A' and a.FMRPTERMINATESTATUS='A'   
                            and d.FRemainReceiveQty>0 and datediff(D,c.FDELIVERYDATE,GETDATE())>0  and datediff(D,c.FDELIVERYDATE,GETDATE())<=30 
                        order by foverduedate desc";
            }
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, lstParams.ToArray());
        }
        #endregion

        #region 获取采购未入库情况单据
        /// <summary>
        /// 获取采购未入库情况单据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="begindate">开始日期</param>
        /// <param name="enddate">结束日期</param>
        /// <param name="supplierIds">供应商内码列表</param>
        /// <returns></returns>
        public DynamicObjectCollection GetUnInstockReceiveBillList(Context ctx, DateTime begindate, DateTime enddate, List<long> supplierIds = null)
        {
            // Binds the stock organization from the context and the inclusive bill date range
            // shared by both variants below.
            List<SqlParam> lstParams = new List<SqlParam>();
            lstParams.Add(new SqlParam("@FORGID", KDDbType.Int64, ctx.CurrentOrganizationInfo.ID));
            lstParams.Add(new SqlParam("@FBEGINDATE", KDDbType.DateTime, begindate));
            lstParams.Add(new SqlParam("@FENDDATE", KDDbType.DateTime, enddate));
            var sql = string.Empty;
            if (supplierIds != null && supplierIds.Count > 0)
            {
                lstParams.Add(new SqlParam("@FSUPPLIERIDS", KDDbType.udt_inttable, supplierIds.Distinct().ToArray()));
                // For a line with FCHECKINCOMING '0', the line is kept while stocked-in plus
                // returned is below the actual received quantity: received 100, stocked 60,
                // returned 30 gives 90 < 100, so it is kept. For '1', it is kept while the
                // check-joined quantity is below the received quantity, or equals it with stock-in
                // below receive plus CSN receive, or with returns below refusals.
                sql = $@"select  b.fbillno, b.FSUPPLIERID,a.fmaterialid,a.FACTRECEIVEQTY,b.FDATE,a.FSTOCKID
                    from T_PUR_ReceiveEntry a
                    inner join T_PUR_Receive b on a.fid=b.fid  
                    inner join T_PUR_ReceiveEntry_s c on a.fentryid=c.fentryid 
                    inner join T_PUR_ReceiveEntry_r d on a.fentryid=d.fentryid 
                    INNER JOIN (select /*+ cardinality(T {supplierIds.Distinct().Count()})*/ fid from TABLE(fn_StrSplit(@FSUPPLIERIDS, ',', 1)) T) T1 ON T1.FID = b.FSUPPLIERID    
                    where  b.FSTOCKORGID=@FORGID  and b.FDOCUMENTSTATUS='C' and b.FCANCELSTATUS='A' and d.FENTRYSTATUS='A' 
                            and (( a.FCHECKINCOMING='0' and  c.FINSTOCKQTY+c.FRETURNQTY<a.FACTRECEIVEQTY ) 
                            or ( a.FCHECKINCOMING='1' and (c.FCHECKJOINQTY<a.FACTRECEIVEQTY or (c.FCHECKJOINQTY=a.FACTRECEIVEQTY 
                            and (c.FINSTOCKQTY<c.FRECEIVEQTY+c.FCSNRECEIVEQTY or c.FRETURNQTY<c.FREFUSEQTY )))))
                            and b.fdate>= @FBEGINDATE  and b.fdate<= @FENDDATE  
                    order by b.FDATE,b.fbillno asc";
            }
            else
            {
                // Same outstanding-quantity test without the supplier join. The results are
                // ordered by bill date and then bill number, so they read in receipt order.
                sql = $@"select  b.fbillno, b.FSUPPLIERID, a.fmaterialid,a.FACTRECEIVEQTY,b.FDATE,a.FSTOCKID
                    from T_PUR_ReceiveEntry a
                    inner join T_PUR_Receive b on a.fid=b.fid  
                    inner join T_PUR_ReceiveEntry_s c on a.fentryid=c.fentryid 
                    inner join T_PUR_ReceiveEntry_r d on a.fentryid=d.fentryid 
                    where  b.FSTOCKORGID=@FORGID  and b.FDOCUMENTSTATUS='C' and b.FCANCELSTATUS='A' and d.FENTRYSTATUS='A' 
                            and (( a.FCHECKINCOMING='0' and  c.FINSTOCKQTY+c.FRETURNQTY<a.FACTRECEIVEQTY ) 
                            or ( a.FCHECKINCOMING='1' and (c.FCHECKJOINQTY<a.FACTRECEIVEQTY or (c.FCHECKJOINQTY=a.FACTRECEIVEQTY 
                            and (c.FINSTOCKQTY<c.FRECEIVEQTY+c.FCSNRECEIVEQTY or c.FRETURNQTY<c.FREFUSEQTY )))))
                            and b.fdate>= @FBEGINDATE  and b.fdate<= @FENDDATE  
                    order by b.FDATE,b.fbillno asc";
            }
            // One row is returned per matching receipt entry, so a bill with several open lines
            // appears several times.
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, lstParams.ToArray());
        }
        #endregion
    }
}
