/*
 * Saves discount-table bills, sets the plan-confirm column on header or entry rows of a named
 * table, reads payment-condition rows, and queries purchase requisition entries that can be merged
 * into orders. UpdateDiscountList saves through the save service using the BD_PurDiscount metadata
 * and turns any failure into one exception. UpdatePlanConfirm checks the table name with
 * IsTableIdentifier and turns id strings into an integer-table parameter with ParseIdList before
 * running a parameterised UPDATE. GetSummaryRequisitionData builds its SQL in stages: a fixed
 * select with joins, an optional entry-id join, then merge-mode filters when header ids are given
 * and direct-generate filters otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.SCM.PUR;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    public partial class PurchaseService : IPurchaseService
    {
        /// <summary>
        /// 更新折扣表数据接口
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="updateBillObj"></param>
        /// <returns></returns>
        public bool UpdateDiscountList(Context ctx, DynamicObject[] updateBillObj)
        {
            ISaveService saveService = ServiceHelper.GetService<ISaveService>();
            var setStatusService = Kingdee.BOS.Contracts.ServiceFactory.GetSetStatusService(ctx);
            IMetaDataService metaData = ServiceHelper.GetService<IMetaDataService>();
            ILogService logservice = ServiceHelper.GetService<ILogService>();
            // The BusinessInfo from the BD_PurDiscount metadata tells the save service which form
            // the objects belong to.
            FormMetadata meta = (FormMetadata)metaData.Load(ctx, "BD_PurDiscount", true);
            BusinessInfo info = meta.BusinessInfo;
            // All objects are saved in one call, so one result covers the whole batch.
            IOperationResult operationResult = saveService.Save(ctx, info, updateBillObj);
            if (!operationResult.IsSuccess)
            {
                StringBuilder errorMessage = new StringBuilder();
                // Operation messages go only into the exception text and are not logged.
                foreach (OperateResult operateResult in operationResult.OperateResult)
                {
                    errorMessage.AppendLine(operateResult.Message);
                }
                // Each validation error is written to the log as its own entry under
                // PUR_PriceListBatchEdit and is also added to the exception text.
                foreach (ValidationErrorInfo errorInfo in operationResult.ValidationErrors)
                {
                    LogObject logObject = new LogObject()
                    {
                        Description = errorInfo.Message,
                        Environment = Kingdee.BOS.Core.Log.OperatingEnvironment.Web,
                        OperateName = ResManager.LoadKDString("批改", "005116030004831", SubSystemType.SCM),
                        ObjectTypeId = "PUR_PriceListBatchEdit"
                    };
                    logservice.WriteLog(ctx, logObject);
                    errorMessage.AppendLine(errorInfo.Message);
                }
                // Failure is reported by throwing, so callers never get false back from this
                // method.
                throw new KDException("", ResManager.LoadKDString("折扣表批改操作失败原因:", "005116030004837", SubSystemType.SCM) + errorMessage.ToString());
            }
            // Only reached when the save succeeded, so this returns true.
            return operationResult.IsSuccess;
        }

        /// <summary>
        /// 更新订货确认单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tableName"> 更新单据表名称</param>
        /// <param name="pkIds">根据表头Fid赋值</param>
        /// <param name="entryIds">根据表体FEntryId赋值</param>
        /// <param name="confirmType">计划确认类型</param>
        public void UpdatePlanConfirm(Context ctx, string tableName, string pkIds, string entryIds, string confirmType)
        {
            StringBuilder strSQL = new StringBuilder();
            // The table name is put into the SQL text rather than passed as a parameter, which is
            // why it is checked before the statement runs.
            strSQL.AppendLine($@" UPDATE {tableName}  SET FPLANCONFIRM=@ConfirmType ");
            // With no header ids and no entry ids, the method returns without touching the
            // database.
            if (string.IsNullOrWhiteSpace(pkIds) && string.IsNullOrWhiteSpace(entryIds))
            {
                return;
            }
            if (!IsTableIdentifier(tableName))
            {
                throw new ArgumentException("tableName");
            }
            long[] ids;
            string idParamName;
            // Header ids are used only when entry ids are empty. When both are given, entry ids
            // take priority: pkIds "1,2" with entryIds "5" updates only FENTRYID 5.
            if (!string.IsNullOrWhiteSpace(pkIds) && string.IsNullOrWhiteSpace(entryIds))
            {
                ids = ParseIdList(pkIds);
                idParamName = "@FIDS";
                // The cardinality hint uses the count of distinct parsed ids, matching the array
                // bound to @FIDS.
                strSQL.AppendLine($@" WHERE  FID IN (select /*+ cardinality(tmp {ids.Length})*/fid from TABLE(fn_StrSplit(@FIDS, ',', 1)) tmp) ");
            }
            else
            {
                ids = ParseIdList(entryIds);
                idParamName = "@FENTRYIDS";
                strSQL.AppendLine($@" WHERE  FENTRYID IN (select /*+ cardinality(tmp {ids.Length})*/fid from TABLE(fn_StrSplit(@FENTRYIDS, ',', 1)) tmp) ");
            }
            // A null confirmType is written as an empty string.
            SqlParam confirmParam = new SqlParam("@ConfirmType", KDDbType.String, (object)confirmType ?? string.Empty);
            SqlParam idParam = new SqlParam(idParamName, KDDbType.udt_inttable, ids);
            DBUtils.Execute(ctx, strSQL.ToString(), new List<SqlParam> { confirmParam, idParam });
        }

        /// <summary>
        /// Accepts only letters, digits and underscores, so a name like "T_ABC_1" passes while one
        /// containing a space, dot or quote fails.
        /// </summary>
        private static bool IsTableIdentifier(string name)
        {
            return !string.IsNullOrWhiteSpace(name) && name.All(c => char.IsLetterOrDigit(c) || c == '_');
        }

        /// <summary>
        /// Splits on commas, skips blank pieces, trims spaces and single quotes, converts to long
        /// and removes duplicates. Example: "'3', 4,,3" gives 3, 4. A non-numeric piece makes
        /// Convert.ToInt64 throw.
        /// </summary>
        private static long[] ParseIdList(string ids)
        {
            return ids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(s => !string.IsNullOrWhiteSpace(s))
                .Select(s => Convert.ToInt64(s.Trim().Trim('\'')))
                .Distinct()
                .ToArray();
        }

        /// <summary>
        /// 根据付款条件查询付款条件数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="payRecCondtionId"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetpayRecCondtion(Context ctx, long payRecCondtionId)
        {
            // The left join returns one row per condition entry. A condition with no entries still
            // gives one row with null entry columns, and an unknown id gives no rows.
            string selectSQL = " select a.fid,b.fentryid, b.fseq, a.FMUTDUESTD,a.FPAYRATE,b.FRATE,b.FAMOUNT from T_BD_PaymentCondition a left join T_BD_PayConditionEntry b on a.fid=b.fid\r\nwhere a.fid= @fid ";
            SqlParam param = new SqlParam("@fid", DbType.Int64, payRecCondtionId);
            return DBUtils.ExecuteDynamicObject(ctx,
               selectSQL, null, null, CommandType.Text, param);
        }

        /// <summary>
        /// 获取可以归并的数据，根据匹配的归并类型进行归并
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="quotaOrderInfo">归并类</param>
        /// <returns></returns>
        public DynamicObjectCollection GetSummaryRequisitionData(Context ctx, QuotaOrderInfo quotaOrderInfo)
        {
            DynamicObjectCollection queryResult = null;
            StringBuilder strSql = new StringBuilder();
            // FBASEUNITQTY is the remaining base quantity, base quantity minus ordered base
            // quantity: 100 - 30 gives 70. FMtono is the real column only when ChkMtono is set;
            // otherwise it is a constant 0, so callers always get the same columns. T7 is the
            // material with the same master id in the organization given by OrgId, and its
            // purchase data comes from T3.
            strSql.AppendLine($@"             
                                SELECT T2.FID,T0.FENTRYID,T7.FMATERIALID,
                                T0.FBASEUNITQTY-T1.FORDERJNBASEQTY AS FBASEUNITQTY,
                                T0.FBASEREQQTY AS FBASEREQQTY,
                                T0.FARRIVALDATE AS FARRIVALDATE ,
                                T0.FREQAMOUNT AS  FREQAMOUNT,
                                T3.FBaseMinSplitQty,T3.FMinSplitQty,T3.FQUOTATYPE,
                                T2.FCURRENCYID,T0.FBASEUNITID,{(quotaOrderInfo.ChkMtono ? "T0.FMtono" : "0 As FMtono")},T3.FPURCHASEUNITID,T3.FPURURNOM,T3.FPURURNUM,T0.FAUXPROPID,T1.FORDERJNBASEQTY
                                FROM T_PUR_REQENTRY T0
                                INNER JOIN T_PUR_REQENTRY_R T1 ON T1.FENTRYID=T0.FENTRYID
                                INNER JOIN T_PUR_REQENTRY_S T4 ON T4.FENTRYID=T0.FENTRYID
                                INNER JOIN T_PUR_REQUISITION T2 ON T2.FID=T0.FID
                                INNER JOIN T_BD_MATERIAL T6 ON T6.FMATERIALID=T0.FMATERIALID
                                INNER JOIN T_BD_MATERIAL T7 ON T7.FMASTERID=T6.FMASTERID AND T7.FUSEORGID={quotaOrderInfo.OrgId}
                                INNER JOIN T_BD_MATERIALPURCHASE T3 ON T3.FMATERIALID=T7.FMATERIALID
                                ");
            List<SqlParam> sqlParams = new List<SqlParam>();
            // When entry ids are supplied, the inner join keeps only those requisition entries.
            // Without them, no entry filter is added.
            if (quotaOrderInfo.LstEntryIds != null && quotaOrderInfo.LstEntryIds.Count > 0)
            {
                strSql.AppendLine($@"INNER JOIN (select /*+ cardinality(tmp {quotaOrderInfo.LstEntryIds.Distinct().Count()})*/fid from TABLE(fn_StrSplit(@FENTRYID, ',', 1)) tmp) T5 ON T5.FID = T0.FENTRYID ");
                sqlParams.Add(new SqlParam("@FENTRYID", KDDbType.udt_inttable, quotaOrderInfo.LstEntryIds.Distinct().ToArray()));
            }
            // A non-empty header-id list selects the merge path. Otherwise the direct-generate
            // filters are used.
            if (quotaOrderInfo.LstFids != null && quotaOrderInfo.LstFids.Count > 0)
            {
                #region 归并申请单
                DateTime dtNow = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
                ICommonService commonService = IxbeNo.SCM.Contracts.ServiceFactory.GetCommonService(ctx);
                // The system parameter defaults to false, and false turns on the source check
                // added below.
                bool chkQuotaAllowNoPriceAndSource = Convert.ToBoolean(commonService.GetSystemProfile(ctx, quotaOrderInfo.OrgId, "PUR_SystemParameter", "QuotaAllowNoPriceAndSource", false));
                // Today's date at midnight as a timestamp literal, used to test price-list
                // validity as effective date <= today < expiry date.
                string dateString = "{ts '" + dtNow.ToString("yyyy-MM-dd") + " 00:00:00'}";
                strSql.AppendLine($@" INNER JOIN (select /*+ cardinality(tmp1 {quotaOrderInfo.LstFids.Distinct().Count()})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp1 ) TF ON TF.FID = T0.FID ");  
                //批量归并、固定来源归并、限定来源归并,报价单归并(物料标准采购属性=是,采购组织=当前选择的采购组织,供应商=0,单据状态=审核,归并已关闭=否,是否限数购=1,物料采购【最少拆分数量】大于0,最小拆分数量要大于或等于采购申请单分录-已下达采购订单数量，申请数量要大于点里去已下达采购订单数量)           
                strSql.AppendLine($@" WHERE ( T4.FPurchaseOrgId=@PurchaseOrgId and T4.FSupplierId=0  and T2.FDOCUMENTSTATUS='C' and T2.FCLOSESTATUS='A' and T0.FMRPTERMINATESTATUS='A' AND T0.FMRPCLOSESTATUS='A' ) ");
                // Keeps only entries whose approved quantity is still above the quantity already
                // on orders, for materials marked FISQUOTA '1'.
                strSql.AppendLine($@" AND ( T0.FApproveQty > T1.FOrderJoinQty  ) AND T3.FISQUOTA='1' ");
                // When no-price, no-source requisitions are not allowed, each material needs a
                // source. For quota type other than '4', that is an active catalog entry in the
                // organization. For type '4', it is an enabled price-list entry in effect today on
                // an approved supplier price list that the organization uses or has been issued.
                if (!chkQuotaAllowNoPriceAndSource) // 是否参与配额：不允许无价格无来源申请单允许归并// 报价单归并
                {
                    strSql.AppendLine($@" and ( exists (
                                            select 1 from  T_PUR_CATALOGENTRY TCATA 
                                            inner join T_PUR_CATALOG TCAH on TCAH.FID=TCATA.FID  AND  TCAH.FDOCUMENTSTATUS='A' AND TCAH.FFORBIDSTATUS='A' and TCAH.FPurchaseOrgId={quotaOrderInfo.OrgId}
                                            where TCATA.Fmaterialid=T3.FMATERIALID  AND TCATA.FFORBIDSTATUS='A'  AND  T3.FQUOTATYPE <>'4' ) 
                                 or exists ( 
                                            select 1 from T_PUR_PRICELISTENTRY TPR
                                            INNER JOIN t_PUR_PriceList TV ON TV.FID=TPR.FID and TV. FDOCUMENTSTATUS='C' AND TV.FFORBIDSTATUS='A' AND TV.FSUPPLIERID>0
                                            left join T_PUR_PRICELIST_ISSUE TS on TS.FID = TPR.FID
                                            where TPR.Fmmasterid = t7.fmasterid AND TPR.FDISABLESTATUS='B'
                                            AND  T3.FQUOTATYPE='4'  AND {dateString}>=TPR.FEFFECTIVEDATE AND {dateString}< TPR.FEXPIRYDATE and (TV.FuseorgID = {quotaOrderInfo.OrgId} or TS.FISSUEORGID = {quotaOrderInfo.OrgId})))");
                }
                // Duplicate header ids are removed before binding, matching the distinct count in
                // the hint.
                sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, quotaOrderInfo.LstFids.Distinct().ToArray()));
                sqlParams.Add(new SqlParam("@PurchaseOrgId", KDDbType.Int64, quotaOrderInfo.OrgId));
                #endregion
            }
            else
            {
                #region 直接生成
                // The direct-generate path keeps only the organization, supplier, approval, close
                // and MRP status filters. It has none of the quantity, quota or source checks of
                // the merge path.
                strSql.AppendLine($@" WHERE T4.FPurchaseOrgId=@PurchaseOrgId and T4.FSupplierId=0  and T2.FDOCUMENTSTATUS='C' and T2.FCLOSESTATUS='A' and FMRPTERMINATESTATUS='A' AND FMRPCLOSESTATUS='A' ");
                sqlParams.Add(new SqlParam("@PurchaseOrgId", KDDbType.Int64, quotaOrderInfo.OrgId));
                #endregion
            }
            // @PurchaseOrgId is bound on both paths, @FID only on the merge path, and @FENTRYID
            // only when entry ids were given.
            queryResult = DBUtils.ExecuteDynamicObject(ctx, strSql.ToString(), null, null, CommandType.Text, sqlParams.ToArray());
            return queryResult;
        }
    }
}
