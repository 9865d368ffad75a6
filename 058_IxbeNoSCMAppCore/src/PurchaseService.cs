/*
 * Reads and updates purchase requisition, purchase order and receipt tables through parameterized
 * SQL, and saves, audits and activates purchase order changes inside a new transaction. Methods
 * that take comma-separated ids in a StringBuilder pass them through ToSafeIdList before splicing
 * them into an IN clause, so only numeric ids reach the SQL text. UpdateMRPClose sets entry MRP
 * close status and can then call CheckAndUpdateCloseStatus. That method reads the entries through
 * CheckBillMrpCloseStatus and sets the header close status through UpdateBillCloseStatus.
 * BillIsAssociated walks requisition link rows upstream one level per query until it meets a sales
 * order or asset requisition source.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.SystemElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.Common.BusinessEntity;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.PUR;
using IxbeNo.SCM.App.Core;
using IxbeNo.SCM.Common.BusinessEntity;
using IxbeNo.SCM.Contracts;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Transactions;
using System.Data.SqlClient;
using BosMetadata = Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;

namespace IxbeNo.SCM.App.Core
{
    public partial class PurchaseService:IPurchaseService
    {	
        /// <summary>
        /// 校验新易单的请购单分录是不是都是同一个采购组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIDList">,分隔的请购单分录内码</param>
        /// <returns></returns>
        public bool ValidReqEntry(Context ctx, StringBuilder entryIDList)
        {
            // The split ids are bound to @FID and expanded back into rows by fn_StrSplit in the
            // database; the array length only sizes the cardinality hint.
            string[] entryIDs = entryIDList.ToString().Split(',');
            string sql = string.Format(@"select count( distinct FPURCHASEORGID) from t_pur_reqentry_s a 
                                                inner join (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp) b on a.fentryid=b.FID ", entryIDs.Length);
            SqlParam param = new SqlParam("@FID", DbType.String, entryIDs);
            int num = DBUtils.ExecuteScalar<int>(ctx, sql, 0, new SqlParam[1] { param });
            // True only when the listed entries share exactly one purchase organization. A count
            // of 0 (no matching entries) and a count of 2 or more both give false; for example,
            // entries under orgs 100 and 200 count 2, so false.
            return num == 1;
        }

        /// <summary>
        /// 更新请购单分录选择后的供应商
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIdList">请购单分录Id,","分隔</param>
        /// <param name="selectedSupplier"></param>
        /// <returns></returns>
        public bool UpdateEntrySupplier(Context ctx, StringBuilder entryIdList, DynamicObject selectedSupplier)
        {
            // selectedSupplier must carry SupplierID_Id, Price and TaxPrice; Convert turns a null
            // value into 0 rather than failing.
            var supplierId = Convert.ToInt64(selectedSupplier["SupplierID_Id"]);
            var sqlParams = new List<SqlParam>();
            sqlParams.Add(new SqlParam("@supplierId", KDDbType.Int64, supplierId));
            sqlParams.Add(new  SqlParam("@price", KDDbType.Decimal,Convert.ToDecimal( selectedSupplier["Price"])));
            sqlParams.Add(new SqlParam("@taxprice", KDDbType.Decimal, Convert.ToDecimal(selectedSupplier["TaxPrice"])));
            // The request amount is recomputed per row as tax price times price-unit quantity, so
            // tax price 12.5 and quantity 4 give 50. Ids pass through ToSafeIdList, which keeps
            // only numeric values.
            var sql = string.Format(@"update t_pur_reqentry set fsuggestsupplierid=@supplierId, fevaluateprice=@price, ftaxprice=@taxprice, freqamount=@taxprice * fpriceunitqty  where fentryid in ({0})", ToSafeIdList(entryIdList));
            // True if at least one entry row changed.
            return DBUtils.Execute(ctx, sql, sqlParams) > 0;
        }

        /// <summary>
        /// 根据采购单分录Id获取关联的收料单Ids
        /// 注意：如果一张收料单Id通过了多个分录关联了采购单分录，会返回多次Id,需界面去处理重复
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sPOEntryPKs"></param>
        /// <returns></returns>
        public JSONArray GetRecievePKByOrderPK(Context ctx, string[] sPOEntryPKs)
        {
            JSONArray Ids = new JSONArray();
            // Null or empty input returns an empty array without querying.
            if (sPOEntryPKs == null || sPOEntryPKs.Count() == 0)
            {
                return Ids;
            }
            // Each key must parse as a 64-bit integer, because a non-numeric key makes
            // Convert.ToInt64 throw when ToArray forces the query.
            var POEntryId = sPOEntryPKs.Select(p => Convert.ToInt64(p)).ToArray();
            // Keeps receipt link rows whose source table is the purchase order entry table and
            // whose source entry id is in the list. DISTINCT includes the receipt entry id, so one
            // receipt repeats once per linked receipt entry.
            var strSql = string.Format(@"SELECT DISTINCT LK.FEntryId,E.FId,H.FBillNo FROM T_PUR_ReceiveEntry_LK LK 
                                        INNER JOIN T_PUR_ReceiveEntry E on LK.FEntryId=E.FEntryId
                                        INNER JOIN T_PUR_Receive H on E.FId=H.FId
                                        inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',', 1)) b ) tm on LK.FSID=tm.fid 
                                        WHERE LK.FSTABLENAME=N't_PUR_POOrderEntry' ", POEntryId.Length);
            // Bound as an Int64 array here, while ValidReqEntry binds its ids as a string.
            var para = new SqlParam("@FID", KDDbType.Int64Array, POEntryId);
            using (var rdr = DBUtils.ExecuteReader(ctx, strSql, para))
            {
                while (rdr.Read())
                {
                    // All three values are stored as strings, so callers read ids as text.
                    var pk = new JSONObject();
                    pk.Add("FEntryId", rdr["FEntryId"].ToString());
                    pk.Add("FId", rdr["FId"].ToString());
                    pk.Add("FBillNo", rdr["FBillNo"].ToString());
                    Ids.Add(pk);
                }
                rdr.Close();
            }
            return Ids;
        }

        /// <summary>
        /// 根据供应商ID获取供应商默认供货地点的地址
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supplierId">供应商ID</param>
        /// <returns></returns>
        private string GetSupplyAddressBySupplierId(Context ctx, long supplierId)
        {
            var listCol = new List<SqlParam>();
            listCol.Add(new SqlParam("@supplierid", DbType.Int64, supplierId));
            // Only default supply locations are read; if several match, the first row returned is
            // used.
            string strSql = @"select FAddress 
                                from t_BD_SupplierLocation 
                                where fsupplierid=@supplierid 
                                and fisdefaultsupply='1' ";
            using (IDataReader rdr = DBUtils.ExecuteReader(ctx, strSql, listCol))
            {
                if (rdr.Read())
                {
                    var address = rdr["FAddress"].ToString();
                    rdr.Close();
                    return address;
                }
            }
            // A supplier without a default location yields an empty string, not null.
            return "";
        }
        
        /// <summary>
        /// 更新MRP结案状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="requisitionId"></param>
        /// <param name="entryIDList"></param>
        /// <param name="mrpCloseStatus"></param>
        /// <param name="autoBillClose"></param>
        /// <returns></returns>
        public bool UpdateMRPClose(Context ctx, long requisitionId, StringBuilder entryIDList, string mrpCloseStatus, bool autoBillClose)
        {
            var sqlCol = new List<SqlParam>();
            // The status is passed as a parameter; only the normalised id list is spliced into the
            // text.
            sqlCol.Add(new SqlParam("@mrpclosestatus", DbType.AnsiString, mrpCloseStatus));       
            string strSql = @"update t_pur_reqentry set fmrpclosestatus=@mrpclosestatus 
                               where  fentryid in ({0}) ";
            strSql = string.Format(strSql, ToSafeIdList(entryIDList));
            bool entriesUpdated = DBUtils.Execute(ctx, strSql, sqlCol) > 0;
            // Short-circuits. If no entry row changed, the header is not touched and false is
            // returned. With autoBillClose false, the entry update alone decides. Example: with 3
            // rows updated and autoBillClose true, the header update decides the result.
            return entriesUpdated && (!autoBillClose || CheckAndUpdateCloseStatus(ctx, requisitionId));
        }

        /// <summary>
        /// 判断价目表是否已被折扣表引用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="pricelistId"></param>
        /// <returns></returns>
        public bool IsPriceListUse(Context ctx, long pricelistId)
        {
            // The query returns 1 when any discount list references this price list; with no row,
            // the -1 default applies and the result is false.
            string sql = @"select top 1 1 from t_pur_discountlist where fpricelistid = @pricelistid ";
            SqlParam param = new SqlParam("@pricelistid", DbType.Int64, pricelistId);
            return DBUtils.ExecuteScalar<int>(ctx, sql, -1, new SqlParam[] { param }) == 1;
        }

        /// <summary>
        /// 检查并更新请购单结案状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="requisitionId"></param>
        /// <returns></returns>
        private bool CheckAndUpdateCloseStatus(Context ctx, long requisitionId)
        {
            // If any entry has a non-null MRP status other than 'B', the header gets 'A'. If every
            // entry is 'B', or there are no entries, the header gets 'B'.
            if (CheckBillMrpCloseStatus(ctx, requisitionId))
            {
                return UpdateBillCloseStatus(ctx, requisitionId, "A");
            }
            return UpdateBillCloseStatus(ctx, requisitionId, "B");
        }

        /// <summary>
        /// 获取不存在MRP状态为A的分录的请购单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sbRequisitionId"></param>
        /// <returns></returns>
        public DataTable GetBillMrpCloseStatusDataTable(Context ctx, StringBuilder sbRequisitionId)
        {
            // Returns the bill number and id of each listed requisition that has no entry with MRP
            // status 'A', including requisitions with no entries at all.
            string strSql = @"select distinct a.fbillno,a.fid from t_pur_requisition a
	                                                        where a.fid in ( {0} )
 	                                                        and not exists  (  select top 1 1 from  t_pur_reqentry b 
				                                                        where a.fid=b.fid 
				                                                        and b.fmrpclosestatus='A' ) ";
            strSql = string.Format(strSql, ToSafeIdList(sbRequisitionId));
            // Only the first table of the result set is returned.
            return DBUtils.ExecuteDataSet(ctx, strSql).Tables[0];
        }

        /// <summary>
        /// 检查请购单是不是MRP结案
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="requisitionId"></param>
        /// <returns></returns>
        public bool CheckBillMrpCloseStatus(Context ctx, long requisitionId)
        {
            var listCol = new List<SqlParam>();
            listCol.Add(new SqlParam("@requisitionId", DbType.Int64, requisitionId));
            string strSql = "";
            // Looks for one entry whose status is not 'B'. Entries with a NULL status fail the <>
            // comparison in SQL and are not counted.
            strSql = @"select top 1 1 from t_pur_requisition a 
                                inner join t_pur_reqentry b on a.fid=b.fid
                                where a.fid=@requisitionId 
                                and b.fmrpclosestatus<>'B' ";

            using (IDataReader rdr = DBUtils.ExecuteReader(ctx, strSql, listCol))
            {
                if (rdr.Read())
                {
                    rdr.Close();
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 修改请购单 结案状态
        /// </summary>
        /// <param name="requisitionId"></param>
        /// <param name="closeStatus"></param> A无MRP未结案 B结案
        private bool UpdateBillCloseStatus(Context ctx, long requisitionId, string closeStatus)
        {
            List<SqlParam> paramArrary = new List<SqlParam>(3);
            paramArrary.Add(new SqlParam("@requisitionId", DbType.Int64, requisitionId));
            paramArrary.Add(new SqlParam("@billStatus", DbType.AnsiString, closeStatus));
            string strSql = @"update t_pur_requisition set fclosestatus=@billStatus 
                                           where fid=@requisitionId  ";
            // False when no header row has this id.
            return DBUtils.Execute(ctx, strSql, paramArrary) > 0;
        }

        /// <summary>
        /// 根据单据编号获取采购订单内码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billNo"></param>
        /// <returns></returns>
        public long GetPurchaseOrderFIdByBillNo(Context ctx, string billNo)
        {
            var listCol = new List<SqlParam>();
            listCol.Add(new SqlParam("@billNo", DbType.String, billNo));
            // Only orders with document status 'C' match, so a bill number that exists only in
            // another status gives -1.
            string strSql = @"select fid from T_PUR_POORDER
                                        where fbillno=@billNo  
                                        and fdocumentstatus='C' ";

            using (IDataReader rdr = DBUtils.ExecuteReader(ctx, strSql, listCol))
            {
                if (rdr.Read())
                {
                    var fid = Convert.ToInt64(rdr["fid"]);
                    rdr.Close();
                    return fid;
                }
                // -1 means no match, and callers must test for it before using the id.
                return -1;
            }
        }

        /// <summary>
        /// 处理采购订单的生效业务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="changeObj"></param>
        /// <param name="poObj"></param>
        public void UpdatePOChangeAndAudit(Context ctx, DynamicObject[] changeObj, DynamicObject[] poObj)
        {
            // The order save, the audit and the change-bill activation share one new transaction
            // scope. scope.Complete is reached only when none of them threw.
            using (var scope = new KDTransactionScope(TransactionScopeOption.RequiresNew))
            {
                #region 保存订单
                ISaveService service = ServiceHelper.GetService<ISaveService>();
                ITimeService timeService = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>();
                IMetaDataService metaDataService = ServiceHelper.GetService<IMetaDataService>();
                ILogService logService = ServiceHelper.GetService<ILogService>();
                // The purchase order form metadata is loaded once, and its BusinessInfo drives
                // both the save and the audit.
                FormMetadata meta = (FormMetadata)metaDataService.Load(ctx, "PUR_PurchaseOrder", true);
                BusinessInfo info = meta.BusinessInfo;
                IOperationResult operationResult;

                OperateOption option = OperateOption.Create();
                option.SetVariableValue("REWRITE", true);
                List<long> alreadyExistsEntrys = new List<long>();
                foreach (DynamicObject pd in poObj)
                {
                    DynamicObjectCollection entryCollection = pd["POOrderEntry"] as DynamicObjectCollection;
                    if (entryCollection != null)
                    {
                        foreach (DynamicObject entryItem in entryCollection)
                        {
                            // Only entries with a positive id are collected; rows that have no
                            // saved id yet (0 or less) are left out of alreadyExistsEntrys.
                            long entryId = Convert.ToInt64(entryItem["id"]);
                            if (entryId > 0)
                            {
                                alreadyExistsEntrys.Add(entryId);
                            }
                        }
                    }
                }
                option.SetVariableValue("alreadyExistsEntrys", alreadyExistsEntrys);
                // The order is saved under the REWRITE operation number, with the flag and the
                // existing entry ids carried on the option.
                operationResult = service.Save(ctx, info, poObj, option, "REWRITE");
                if (!operationResult.IsSuccess)
                {
                    StringBuilder errMsg = new StringBuilder();
                    // Every operation message and validation message is gathered into one text.
                    // Each validation error is also written to the log under the PUR_POChange
                    // object type before the exception is raised.
                    foreach (OperateResult result in operationResult.OperateResult)
                    {
                        errMsg.AppendLine(result.Message);
                    }

                    foreach (var evali in operationResult.ValidationErrors)
                    {
                        LogObject logObject = new LogObject
                        {
                            Description = evali.Message,
                            Environment = OperatingEnvironment.Server,
                            OperateName = ResManager.LoadKDString("采购订单变更单反写采购订单", "005116030001393", SubSystemType.SCM),
                            ObjectTypeId = "PUR_POChange"
                        };
                        logService.WriteLog(ctx, logObject);
                        errMsg.AppendLine(evali.Message);
                    }
                    // Throwing here leaves the scope uncompleted, so neither the audit nor the
                    // activation runs.
                    throw new KDException("", ResManager.LoadKDString("采购订单变更失败。失败原因:", "005116030003736", SubSystemType.SCM) + errMsg.ToString());
                }
                #endregion

                #region 审核单据
                IBusinessFlowTrackerService svr = Kingdee.BOS.App.ServiceHelper.GetService<IBusinessFlowTrackerService>();
                // The audit result is not inspected; only an exception from Audit stops the flow.
                svr.Audit(ctx, poObj, info, OperateOption.Create());
                #endregion

                #region 修改订单洽写单生效状态
                // Each change bill is marked active ('B') with the current system time and the
                // acting user.
                for (int i = 0; i < changeObj.Length; i++)
                {
                    changeObj[i]["IsActive"] = "B";
                    changeObj[i]["ActiveDate"] = timeService.GetSystemDateTime(ctx);
                    changeObj[i]["ActiverId_Id"] = ctx.UserId;
                }

                try
                {
                    service.Save(ctx, changeObj);
                }
                catch
                {
                    // Only IsActive is set back to 'A' on the in-memory objects; ActiveDate and
                    // ActiverId keep their new values. The caught exception is replaced by a
                    // generic message.
                    for (int i = 0; i < changeObj.Length; i++)
                    {
                        changeObj[i]["IsActive"] = "A";
                    }
                    throw new KDException("", Kingdee.BOS.Resource.ResManager.LoadKDString("生效失败", "005116030028623", SubSystemType.SCM));
                }
                #endregion

                scope.Complete();
            }
        }

        /// <summary>
        ///  获取采购请购单分录行数
        /// </summary>
        /// <param name="fid"></param>
        /// <returns></returns>
        public int GetPURReqEntryEntryRowNum(Context ctx,long fid)
        {
            // Counts the requisition's entries whose FISSPLITCANCEL is '0', under a header whose
            // FISMERGECANCEL is '0' or NULL.
            var strSql = @" SELECT count(1) FROM  T_PUR_ReqEntry entry 
                            INNER JOIN T_PUR_REQUISITION req ON entry.FID = req.FID 
                            WHERE entry.FID = @fid AND entry.FISSPLITCANCEL = '0' AND (req.FISMERGECANCEL = '0' or req.FISMERGECANCEL is null) ";
            var param = new SqlParam("@fid", DbType.Int64, fid);
            // Returns -1 when the scalar comes back empty.
            return DBUtils.ExecuteScalar<int>(ctx, strSql, -1, new SqlParam[] { param });
        }

        /// <summary>
        /// 采购申请单（含逐级上游申请单）是否被销售订单或资产申请单关联
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fid"></param>
        /// <returns></returns>
        public bool BillIsAssociated(Context ctx,List<long> fid)
        {
            // From the requisition ids, joins their entries to link rows and reads each source
            // table name and source bill id.
            var strSql = @" SELECT DISTINCT tprl.FSTableName,tprl.FSBillId FROM (select /*+ cardinality(b {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))b) tmp 
                            INNER JOIN T_PUR_REQENTRY tpr ON tpr.FID = tmp.FID 
                            INNER JOIN T_PUR_REQENTRY_LK tprl ON tprl.FENTRYID = tpr.FENTRYID ";
            bool upstreamLinkFound = false;
            // Each pass replaces the id list with the source bill ids just read, so the next pass
            // looks one level further upstream. Example: requisition 10 sourced from requisition
            // 7, which is sourced from a sales order entry, returns true on the second pass.
            do
            {
                var tmp = new List<long>();
                tmp.AddRange(fid);
                strSql = string.Format(strSql, tmp.Count());
                var param = new SqlParam("@FID", DbType.String, tmp.ToArray());
                // The caller's list is cleared and refilled, so after the call it holds the ids
                // read on the last pass rather than the original input.
                fid.Clear();
                using (var rdr = DBUtils.ExecuteReader(ctx, strSql, param))
                {
                    while (rdr.Read())
                    {
                        string sTableName = Convert.ToString(rdr["FSTableName"]);
                        // The table name comparison ignores case. Any other source table's bill id
                        // is treated as a requisition id on the next pass.
                        if (StringUtils.EqualsIgnoreCase(sTableName, "T_SAL_ORDERENTRY") || StringUtils.EqualsIgnoreCase(sTableName, "T_FA_REQUISITIONENTRY"))
                        {
                            upstreamLinkFound = true;
                            // Reading stops at the first sales order or asset requisition link,
                            // and the loop condition then ends the walk.
                            break;
                        }
                        else
                        {
                            fid.Add(Convert.ToInt64(rdr["FSBillId"]));
                        }
                    }
                }
                
            } while (fid.Count>0 && !upstreamLinkFound);

            return upstreamLinkFound;
        }

        /// <summary>
        /// 获取单据状态
        /// </summary>
        /// <param name="fid"></param>
        /// <returns></returns>
        public string GetBillStatus(Context ctx,long fid)
        {
            List<SqlParam> paramArray = new List<SqlParam>(3);
            paramArray.Add(new SqlParam("@Fid", DbType.Int64, fid));
            string strSql = @"SELECT FDocumentStatus FROM T_PUR_Requisition WHERE Fid=@Fid";
            using (IDataReader rdr = DBUtils.ExecuteReader(ctx, strSql,paramArray))
            {
                if (rdr.Read())
                {
                    var status = rdr["FDocumentStatus"].ToString();
                    rdr.Close();
                    return status;
                }
                // An unknown id gives an empty string.
                return "";
            }
        }
		
		
        /// <summary>
        /// 根据网控序时簿单据 获取已建网控的单据ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billIds"> 需要校验的单据ID </param>
        /// <param name="netCtrlId"> 网控ID </param>
        /// <returns> 已建网控记录的 单据ID </returns>
        public List<string> GetNetworkCtrl(Context ctx, List<string> billIds, string netCtrlId)
        {
            List<string> exists = new List<string>();
            // billIds must not be null. An empty list or a blank control id returns an empty list
            // without querying.
            if (billIds.Count() <= 0 || netCtrlId.IsNullOrEmptyOrWhiteSpace()) { return exists; }
            // Ids are compared as text: each one is quoted, embedded quotes are doubled, and a
            // null id becomes an empty string. For example, ids a and b'c give IN ('a','b''c').
            string strSql = string.Format(@" SELECT FINTERID FROM T_BAS_NETWORKCTRLRECORDS
                                            WHERE FNETCTRLID = @netCtrlId AND FINTERID IN ({0}) ", "'" + string.Join("','", billIds.Select(id => (id ?? string.Empty).Replace("'", "''"))) + "'");
            SqlParam param = new SqlParam("@netCtrlId", DbType.String, netCtrlId);
            using (IDataReader rdr = DBUtils.ExecuteReader(ctx, strSql, param))
            {
                while (rdr.Read())
                {
                    // Duplicates are skipped, so each matched id appears once, in read order.
                    string str = Convert.ToString(rdr.GetValue(0));
                    if (!exists.Contains(str))
                    {
                        exists.Add(str);
                    }
                }
            }
            return exists;
        }

        /// <summary>
        /// 将","分隔的内码串规整为只含数字内码的列表
        /// </summary>
        /// <param name="idList"></param>
        /// <returns></returns>
        private static string ToSafeIdList(StringBuilder idList)
        {
            // A null builder yields an empty string.
            if (idList == null)
            {
                return string.Empty;
            }
            List<string> ids = new List<string>();
            foreach (string item in idList.ToString().Split(','))
            {
                long id;
                // Each piece is trimmed of spaces and then of surrounding single quotes, and is
                // kept only if it parses as a long. Anything else is dropped silently, and numbers
                // are rewritten canonically. Example: "12, '34',x,007" becomes "12,34,7".
                if (long.TryParse(item.Trim().Trim('\''), out id))
                {
                    ids.Add(id.ToString());
                }
            }
            return string.Join(",", ids);
        }
    }
}
