/*
 * Keeps customer credit figures on source rows, sales orders and delivery notices in line with how
 * orders and notices are linked and closed. BulkPerpareUpdateSrcTableData walks the class's
 * lstBillCreditInfo and checks each detail against checkRuleDycol and CurrentCheckPoint. It sums
 * the linked source amounts per source table, entry and archive entry in a DataTable and
 * bulk-loads them into the session temporary table that CreateSrcUpdateTable builds.
 * UpdateSourceCreditData then applies those staged amounts to one source table, adding or
 * subtracting them according to direct, and logs usage detail rows for the unlinked part. The
 * Execute methods read the same staged table to find orders or notices whose close state calls for
 * releasing or re-occupying credit, and hand their ids to CreditService. The staged table
 * therefore has to be filled before either of them runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity;
using IxbeNo.SCM.App.Credit.Core.AppBusinessService.UpdateCredit;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.KDThread;

namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService
{

    public partial class UpdateCreditAmount : AbstractAppBusinessService
    {
        /// <summary>
        /// 通过销售出库进行销售订单间接占用释放
        /// </summary>
        private void ExecuteSOIndirectUnCloseAmountByDelivery(string sourceTmpTable)
        {
            
            // The query walks from the staged delivery entries through t_cre_track to the sale
            // order entries they came from. It keeps only order entries whose closed credit amount
            // is nonzero, so orders with nothing set aside are skipped. Unlike the other Execute
            // methods, it does not filter staged rows by FTableName, so every staged entry id is
            // matched against FDELIVERYENTRYID whatever table it was staged for.
            string sql = string.Format(@"
select distinct a.fid,b.fentryid from t_sal_order a
        inner join t_sal_orderentry b on a.fid=b.fid
        inner join t_cre_track ct on b.fentryid = ct.fsoentryid
        inner join {0} cc on ct.fdeliveryentryid=cc.fentryid
       where exists(select 1 from T_SAL_ORDERENTRY_CRE tc where tc.fentryid = b.fentryid and tc.FCLOSECREDITAMOUNT <> 0 )
 ", sourceTmpTable);
                
            
            DynamicObjectCollection dycol = DBUtils.ExecuteDynamicObject(Context, sql);
            List<object> lstorder = new List<object>();
            List<long> lstorderentry = new List<long>();

            // Rows become two flat lists with duplicates dropped: rows (fid 1, entry 10), (1, 11),
            // (2, 12) give bills [1, 2] and entries [10, 11, 12]. Entries are not grouped by bill;
            // the service receives them as one list beside the bill ids. The same pattern repeats
            // in each Execute method below.
            for (int i = 0; i < dycol.Count; i++)
            {
                long entryid = Convert.ToInt64(dycol[i]["fentryid"]);
                object fid = dycol[i]["fid"];
                if(!lstorderentry.Contains(entryid)){
                    lstorderentry.Add(Convert.ToInt64(dycol[i]["fentryid"]));
                }
                // Contains on List<object> compares with Equals, so boxed ids of the same type and
                // value count as one bill.
                if (!lstorder.Contains(fid))
                {
                    lstorder.Add(fid);
                }

            }
            // Nothing is sent to the service when no row matched, so an empty staged table costs
            // only the query.
            if (lstorder.Count > 0)
            {
                //这里调用间接占用释放服务
                CreditService creditservice = new CreditService();
                // The same "YLUnMRPClose" operation is used for the re-occupation pass in
                // ExecuteSaleOrderAutoUnCloseAmount.
                creditservice.CallBillCreditService(Context, "SAL_SaleOrder", "YLUnMRPClose", lstorder.ToArray(), lstorderentry);
            }
        }

        /// <summary>
        /// 发货通知单根据源单行关闭情况释放发货通知单额度
        /// </summary>
        private void ExecuteDeliveryAutoCloseAmount(string cretable,string sourceTmpTable)
        {
            
            // A notice row qualifies when its header is closed ('B'), closed by the system ('1'),
            // or the entry itself is closed. Only staged rows tagged with cretable are joined, so
            // rows staged for other source tables are ignored.
            string sql = string.Format(@"
select a.fid,b.fentryid from t_sal_deliverynotice a
       inner join t_sal_deliverynoticeentry b on a.fid=b.fid
       inner join {0} cc on b.fentryid=cc.fentryid and cc.FTableName = '{1}'
       where (a.fclosestatus='B' or a.FIsSysClose='1' or b.fclosestatus='B') ", sourceTmpTable, cretable);
                
            
            DynamicObjectCollection dycol = DBUtils.ExecuteDynamicObject(Context, sql);
            List<object> lstBill = new List<object>();
            List<long> lstBillEntry = new List<long>();

            for (int i = 0; i < dycol.Count; i++)
            {
                long entryid = Convert.ToInt64(dycol[i]["fentryid"]);
                object fid = dycol[i]["fid"];
                if (!lstBillEntry.Contains(entryid))
                {
                    lstBillEntry.Add(Convert.ToInt64(dycol[i]["fentryid"]));
                }
                if (!lstBill.Contains(fid))
                {
                    lstBill.Add(fid);
                }
            }
            if (lstBill.Count > 0)
            {
                //这里调用间接占用释放服务
                CreditService creditservice = new CreditService();
                // This pass goes through CloseDeliveryNoticeCreditUse rather than
                // CallBillCreditService, with "BillClose" as the operation.
                creditservice.CloseDeliveryNoticeCreditUse(Context, "BillClose", lstBill.ToArray(), lstBillEntry);
            }

        }

        /// <summary>
        /// 通过发货通知单进行额度的释放与占用
        /// </summary>
        /// <param name="cretable"></param>
        private void ExecuteDeliveryAutoUnCloseAmount(string cretable, string sourceTmpTable)
        {
            
            // First pass: open notices (header status 'A') that still hold a nonzero closed credit
            // amount go to "UncloseBill" so their credit is taken up again. Notices with no closed
            // amount have nothing to restore and are left out.
            string sql = string.Format(@"
select a.fid,b.fentryid,A.FCLOSESTATUS,ISNULL(A.FISMANUALCLOSE,'0') AS FISMANUALCLOSE 
from t_sal_deliverynotice a
        inner join t_sal_deliverynoticeentry b on a.fid=b.fid
        inner join {0} cc on b.fentryid=cc.fentryid
       where  A.FCLOSESTATUS='A' AND exists(select 1 from T_SAL_DELIVERYENTRY_CRE tc where tc.fentryid = b.fentryid and tc.FCLOSECREDITAMOUNT <> 0 )
        and cc.FTableName = '{1}' ", sourceTmpTable,cretable);
                
            
            DynamicObjectCollection dycol = DBUtils.ExecuteDynamicObject(Context, sql);
            List<object> lstorder = new List<object>();
            List<long> lstorderentry = new List<long>();

            for (int i = 0; i < dycol.Count; i++)
            {
                //这里面只给占用了
                long entryid = Convert.ToInt64(dycol[i]["fentryid"]);
                object fid = dycol[i]["fid"];
                if (!lstorderentry.Contains(entryid))
                {
                    lstorderentry.Add(Convert.ToInt64(dycol[i]["fentryid"]));
                }
                if (!lstorder.Contains(fid))
                {
                    lstorder.Add(fid);
                }

            }
            if (lstorder.Count > 0)
            {
                //这里调用间接占用释放服务
                CreditService creditservice = new CreditService();
                creditservice.CallBillCreditService(Context, "SAL_DELIVERYNOTICE", "UncloseBill", lstorder.ToArray(), lstorderentry);
            }

            // Second pass: notices whose header is closed go to "BillClose". The passes split rows
            // by header status as read at each query, and this query runs after the unclose call
            // has returned.
            sql = string.Format(@"
select a.fid,b.fentryid,A.FCLOSESTATUS,ISNULL(A.FISMANUALCLOSE,'0') AS FISMANUALCLOSE 
from t_sal_deliverynotice a
        inner join t_sal_deliverynoticeentry b on a.fid=b.fid
        inner join {0} cc on b.fentryid=cc.fentryid
       where  A.FCLOSESTATUS='B' 
        and cc.FTableName = '{1}' ", sourceTmpTable, cretable);


            DynamicObjectCollection colrows = DBUtils.ExecuteDynamicObject(Context, sql);
            List<object> lstclose = new List<object>();
            List<long> lstcloseentry = new List<long>();

            for (int i = 0; i < colrows.Count; i++)
            {
                long entryid = Convert.ToInt64(colrows[i]["fentryid"]);
                object fid = colrows[i]["fid"];
                if (!lstcloseentry.Contains(entryid))
                {
                    lstcloseentry.Add(Convert.ToInt64(colrows[i]["fentryid"]));
                }
                if (!lstclose.Contains(fid))
                {
                    lstclose.Add(fid);
                }

            }
            if (lstclose.Count > 0)
            {
                //这里调用间接占用释放服务
                CreditService creditservice = new CreditService();
                creditservice.CallBillCreditService(Context, "SAL_DELIVERYNOTICE", "BillClose", lstclose.ToArray(), lstcloseentry);
            }
        }

        /// <summary>
        /// 通过销售订单进行额度的释放与占用
        /// </summary>
        /// <param name="cretable"></param>
        private void ExecuteSaleOrderAutoUnCloseAmount(string cretable,string sourceTmpTable)
        {
            
            // First pass: order entries that are open at header level or not manually closed, and
            // that carry a nonzero closed credit amount, go to "YLUnMRPClose". If status holds
            // only 'A' or 'B' and the flag only '0' or '1', an order read in one state cannot
            // match both this pass and the next.
            string sql = string.Format(@"
select a.fid,b.fentryid ,A.FMANUALCLOSE,A.FCLOSESTATUS
from t_sal_order a
        inner join t_sal_orderentry b on a.fid=b.fid
        inner join {0} cc on b.fentryid=cc.fentryid
       where   (A.FCLOSESTATUS='A'  OR A.FMANUALCLOSE='0' ) AND exists(select 1 from T_SAL_ORDERENTRY_CRE tc where tc.fentryid = b.fentryid and tc.FCLOSECREDITAMOUNT <> 0 )
        and cc.FTableName = '{1}' ", sourceTmpTable,cretable);
                
            
            DynamicObjectCollection dycol = DBUtils.ExecuteDynamicObject(Context, sql);
            List<object> lstorder = new List<object>();
            List<long> lstorderentry = new List<long>();

            for (int i = 0; i < dycol.Count; i++)
            {
                //这里面包括行取消占用被重新占用
                long entryid = Convert.ToInt64(dycol[i]["fentryid"]);
                object fid = dycol[i]["fid"];
                if (!lstorderentry.Contains(entryid))
                {
                    lstorderentry.Add(Convert.ToInt64(dycol[i]["fentryid"]));
                }
                if (!lstorder.Contains(fid))
                {
                    lstorder.Add(fid);
                }

            }
            if (lstorder.Count > 0)
            {
                //这里调用间接占用释放服务
                CreditService creditservice = new CreditService();
                creditservice.CallBillCreditService(Context, "SAL_SaleOrder", "YLUnMRPClose", lstorder.ToArray(), lstorderentry);
            } 


            // Second pass: only orders that are both closed and manually closed go to
            // "YLMRPClose". No closed-amount filter applies here, so every such staged order entry
            // is sent.
            sql = string.Format(@"
select a.fid,b.fentryid ,A.FMANUALCLOSE,A.FCLOSESTATUS
from t_sal_order a
        inner join t_sal_orderentry b on a.fid=b.fid
        inner join {0} cc on b.fentryid=cc.fentryid
       where   (A.FCLOSESTATUS='B'  AND A.FMANUALCLOSE='1' )   
        and cc.FTableName = '{1}' ", sourceTmpTable,cretable);


            DynamicObjectCollection colrows = DBUtils.ExecuteDynamicObject(Context, sql);
            List<object> lstclose = new List<object>();
            List<long> lstcloseentry = new List<long>();

            for (int i = 0; i < colrows.Count; i++)
            {
                long entryid = Convert.ToInt64(colrows[i]["fentryid"]);
                object fid = colrows[i]["fid"];
                if (!lstcloseentry.Contains(entryid))
                {
                    lstcloseentry.Add(Convert.ToInt64(colrows[i]["fentryid"]));
                }
                if (!lstclose.Contains(fid))
                {
                    lstclose.Add(fid);
                }

            }
            if (lstclose.Count > 0)
            {
                //这里调用间接占用释放服务
                CreditService creditservice = new CreditService();
                creditservice.CallBillCreditService(Context, "SAL_SaleOrder", "YLMRPClose", lstclose.ToArray(), lstcloseentry);
            } 
        }

        /// <summary>
        /// 通过销售订单进行额度的释放与占用
        /// </summary>
        /// <param name="cretable"></param>
        private void ExecuteSaleOrderAutoCloseAmount(string cretable,string sourceTmpTable)
        {
            
            // An order entry qualifies when the header is closed or the entry is MRP-closed,
            // terminated or MRP-terminated; any one of the four 'B' flags is enough.
            string sql = string.Format(@"
select a.fid,b.fentryid from t_sal_order a
       inner join t_sal_orderentry b on a.fid=b.fid
       inner join {0} cc on b.fentryid=cc.fentryid and cc.FTableName = '{1}'
       where (a.fclosestatus='B' or b.fmrpclosestatus='B' or b.fterminatestatus='B' or b.FMRPTERMINATESTATUS='B')
         ", sourceTmpTable, cretable);



            DynamicObjectCollection dycol = DBUtils.ExecuteDynamicObject(Context, sql);
            List<object> lstorder = new List<object>();
            List<long> lstorderentry = new List<long>();

            for (int i = 0; i < dycol.Count; i++)
            {
                long entryid = Convert.ToInt64(dycol[i]["fentryid"]);
                object fid = dycol[i]["fid"];
                if (!lstorderentry.Contains(entryid))
                {
                    lstorderentry.Add(Convert.ToInt64(dycol[i]["fentryid"]));
                }
                if (!lstorder.Contains(fid))
                {
                    lstorder.Add(fid);
                }

            }
            if (lstorder.Count > 0)
            {
                //这里调用间接占用释放服务
                CreditService creditservice = new CreditService();
                // Release goes through CloseSalOrderCreditUse rather than CallBillCreditService,
                // still with the "YLMRPClose" operation.
                creditservice.CloseSalOrderCreditUse(Context, "YLMRPClose", lstorder.ToArray(), lstorderentry);
            } 
        }

        /// <summary>
        /// 更新源表
        /// </summary>
        private void UpdateSourceCreditData(string sourceTable,string sourceTmpTable,int direct)
        {
            #region 批量入库源单额度使用
            // sourceTable is both the MERGE target and the FTableName filter on the staged rows,
            // so only rows staged for that table are applied. Rows match on entry id and archive
            // entry id together.
            string sql = "";
            // Both statements add direct times the staged amount to the stored one. With a stored
            // 100, a staged 30 and direct 1 the result is 130; with direct -1 it is 70. Only rows
            // already present in the source table are changed, since the MERGE has no insert
            // branch. Only the non-Oracle form ends with a semicolon.
            if (Context.DatabaseType == DatabaseType.Oracle)
            {
                sql = string.Format(@"/*dialect*/ 
MERGE INTO {0} LT USING (
SELECT lc.FEntryId,lc.FArchiveEntryId,lc.FExecCreditAmount+({2}*cc.FExecCreditAmount) as FExecCReditAmount,cc.FCreditTargetFormId
FROM {0} lc
    join {1} cc on lc.FEntryId=cc.FEntryId  and cc.FTableName = '{0}'  and lc.FArchiveEntryId=cc.FArchiveEntryId
) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FARCHIVEENTRYID=TT.FARCHIVEENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FExecCreditAmount = TT.FExecCReditAmount,
							 LT.FCreditTargetFormId = TT.FCreditTargetFormId",sourceTable,sourceTmpTable,direct); 
            }
            else
            {
                sql = string.Format(@"/*dialect*/ 
MERGE INTO {0} LT USING (
SELECT lc.FEntryId,lc.FArchiveEntryId,lc.FExecCreditAmount+({2}*cc.FExecCreditAmount) as FExecCReditAmount,cc.FCreditTargetFormId
FROM {0} lc
    join {1} cc on lc.FEntryId=cc.FEntryId  and cc.FTableName = '{0}'  and lc.FArchiveEntryId=cc.FArchiveEntryId
) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FARCHIVEENTRYID=TT.FARCHIVEENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FExecCreditAmount = TT.FExecCReditAmount,
							 LT.FCreditTargetFormId = TT.FCreditTargetFormId;", sourceTable, sourceTmpTable, direct);
            }
            // The MERGE also overwrites FCreditTargetFormId with the staged value, which
            // AddBillSrcEntryRow and GetDRById set to BillFormId.
            DBUtils.Execute(Context, sql);
            #endregion

            #region 增加一条明细表纪录。
            // The timestamp comes from the platform time service and is written into FDATETIME in
            // KSQL date format.
            ITimeService service = ServiceHelper.GetService<ITimeService>();
            DateTime nowDate = service.GetSystemDateTime(Context);

            // Any direct other than 1 is recorded as "OCCUPY", so 1 and -1 map to the two types.
            string type = direct == 1 ? "UNOCCUPY" : "OCCUPY";

            string pkID = Convert.ToString(DataEntitys[0]["Id"]);
            
            // Detail rows come only from staged "NoRelation" rows for this source table, one per
            // archive entry and entry after summing. Organisation, object, scope, customer and
            // department come from the customer archive, and currency comes from the source row.
            // The amount is -1 * direct * sum: direct 1 with a staged sum of 30 writes -30 as
            // UNOCCUPY, and direct -1 writes 30 as OCCUPY. Each row gets a fresh NEWID() key.
            sql = string.Format(@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCTRLSCOPE,FARCHIVEENTRYID,FCUSTOMERID,FDEPTID,FTYPE,FFORMID,FBILLID,FCREDITAMOUNT,FDATETIME)
                    SELECT NEWID(),TC.FORGID,TC.FOBJECTTYPE,TCE.FOBJECTID,B.FCURRENCYID,TC.FCTRLSCOPE,A.FARCHIVEENTRYID,TC.FCUSTOMERID,TC.FDEPTID,
    '{0}',A.FTABLENAME,A.FENTRYID,-1*{1}*SUM(A.FExecCreditAmount),{2}
FROM {3} A
JOIN {4} B ON A.FENTRYID = B.FENTRYID AND A.FTABLENAME = '{4}' AND A.FARCHIVEENTRYID=B.FARCHIVEENTRYID
JOIN T_CRE_CUSTARCHIVESENTRY TCE ON  A.FARCHIVEENTRYID = TCE.FENTRYID
JOIN T_CRE_CUSTARCHIVES TC ON  TCE.FID = TC.FID
WHERE A.FTYPE='NoRelation'
GROUP BY TC.FCTRLSCOPE,A.FARCHIVEENTRYID,TC.FORGID,TC.FCUSTOMERID,TC.FDEPTID,TC.FOBJECTTYPE,TCE.FOBJECTID,B.FCURRENCYID,A.FTABLENAME,A.FENTRYID",type,direct, DateTimeFormatUtils.ToKSQlFormat(nowDate), sourceTmpTable,sourceTable); 
            DBUtils.Execute(Context, sql);
            #endregion
        }

        /// <summary>
        /// 将需要更新的数据量存入数据库临时表
        /// </summary>
        /// <param name="dataTable"></param>
        private void InsertCreditSrcData(DataTable dataTable)
        {
            string tmpTableName = dataTable.TableName;
            // Rows are bulk-loaded from the DataTable, whose TableName GetSrcUpdateDataTable set
            // to the session temporary table's name.
            DBUtils.BulkInserts(Context, "", "", dataTable);

        }

        /// <summary>
        /// 将所有此次需要更新的数据放到临时表里面
        /// </summary>
        /// <returns></returns>
        private List<string> BulkPerpareUpdateSrcTableData(string tmpTable, List<string> lstNeedUpdate)
        {
            //获得所有关系表
            List<string> tablelist = new List<string>();

            // All source rows are accumulated in memory first and inserted in one bulk call at the
            // end.
            DataTable dataTable = GetSrcUpdateDataTable(tmpTable);
            #region 单据有可能一个行会过来都检查
            foreach (BillCreditInfo binfo in lstBillCreditInfo)
            {
                //业务类型一个检查
                foreach (BillCreditInfoEntryRow srcEntryRow in binfo.LstEntryData)
                {
                    long entryId = srcEntryRow.EntryId;
                    bool isHaveCreditRow = true;

                    foreach (BillCreditInfoEntryRowDetail uCre in srcEntryRow.LstObjectDetail)
                    {
                        long archiveEntryId = uCre.ArchiveEntryId;

                        // Example: entry 1001 with archive entry 55 gives "1001|55". Only pairs
                        // the caller listed in lstNeedUpdate are staged.
                        string needkey = string.Format("{0}|{1}", entryId, archiveEntryId);

                        if (!lstNeedUpdate.Contains(needkey)) //这个条数据需要更新
                        {
                            continue;
                        }

                        // When ServerConfig.UpdateType is "1", details without a credit row are
                        // dropped before the rule check.
                        if (ServerConfig.UpdateType == "1" && !uCre.IsHaveCreditRow)
                        {
                            continue;
                        }

                        // A false result skips every source entry of this detail, so none of its
                        // linked amounts are staged.
                        isHaveCreditRow = CheckIsNeedUpdate(uCre);

                        if (!isHaveCreditRow)
                        {
                            continue;
                        }

                        foreach (BillCreditSrcEntry src in uCre.SrcBillEntry)
                        {
                            string linkTable = src.LinkTableName;
                            // A source entry without a link table name cannot be staged, because
                            // the table name is part of the row key.
                            if (string.IsNullOrEmpty(linkTable))
                            {
                                continue;
                            }
                            if (!tablelist.Contains(linkTable))
                            {
                                tablelist.Add(linkTable);
                            }

                            // Linked sources are tagged "Src". Only "NoRelation" rows later
                            // produce detail records in UpdateSourceCreditData.
                            AddBillSrcEntryRow(dataTable, src, "Src");
                        }
                    }

                    #region 针对的非关系表。但得更新额度 如果是按规则随机更新就没有这个
                    // Unlinked sources bypass lstNeedUpdate and CheckIsNeedUpdate. Instead, each
                    // needs a check rule on its own link archive entry whose check point equals
                    // CurrentCheckPoint. Rules are read once per entry row for all its link
                    // archive ids, then filtered in memory.
                    if( srcEntryRow.LstUnRelationSrcDetail.Count()>0)
                    {
                        // 只有满足LinkArchiveEntryId=SrcEntry.LinkArchiveEntryId && CheckPoint=规则.CheckPooint 的规则才需要累计额度。
                        List<long> srcLinkIds = srcEntryRow.LstUnRelationSrcDetail.Select(p => p.LinkArchiveEntryId).ToList();

                        DynamicObjectCollection dycol = GetCheckPointFromCheckRuleForUpdateSrcExe(srcLinkIds);

                        foreach (BillCreditSrcEntry src in srcEntryRow.LstUnRelationSrcDetail)
                        {
                            DynamicObject dycrule = dycol.Where(p => Convert.ToInt64(p["FARCHIVESENTRYID"]) == src.LinkArchiveEntryId && Convert.ToString(p["FCHECKPOINT"]) == CurrentCheckPoint).FirstOrDefault();

                            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dycrule))
                            {
                                continue;
                            }

                            string linkTable = src.LinkTableName;
                            if (string.IsNullOrEmpty(linkTable))
                            {
                                continue;
                            }
                            if (!tablelist.Contains(linkTable))
                            {
                                tablelist.Add(linkTable);
                            }
                            // Staged as "NoRelation", so UpdateSourceCreditData both adds these
                            // amounts to the source table and logs them as usage details.
                            AddBillSrcEntryRow(dataTable, src, "NoRelation");
                        }
                    }
                    #endregion
                }
            }

            
            if (dataTable.Rows.Count > 0)
            {
                InsertCreditSrcData(dataTable);
            }
            #endregion
            // Each touched link table appears once, in first-seen order, so the caller can apply
            // the staged amounts table by table.
            return tablelist;
        }

        /// <summary>
        /// 添加一个业务行到储存DATATABLE
        /// </summary>
        /// <param name="dt"></param>
        private void AddBillSrcEntryRow(DataTable dt, BillCreditSrcEntry src, string type)
        {
            string table = src.LinkTableName;

            // Rows are keyed by table, entry and archive entry, so repeated sources add up:
            // sources of 20 and 15 on one key leave 35. The type is overwritten by the latest
            // call, so a key staged first as "Src" and then as "NoRelation" ends as "NoRelation".
            // These column names differ in case from those in GetSrcUpdateDataTable, but DataRow
            // name lookup ignores case when the name is unambiguous.
            DataRow drNew = GetDRById(dt, table, src.LinkEntryId, src.LinkArchiveEntryId);

            drNew["FExecCreditAmount"] = Convert.ToDecimal(drNew["FExecCreditAmount"]) + src.LinkExecCreditAmount;
            drNew["FCreditTargetFormId"] = BillFormId;
            drNew["FType"] = type;
        }


        /// <summary>
        /// 检查是否需要更新源单额度
        /// </summary>
        /// <param name="ucre"></param>
        /// <returns></returns>
        private bool CheckIsNeedUpdate(BillCreditInfoEntryRowDetail ucre)
        {
            //检查是否有对象检查规则 以及当前的检查点是否满足规则检查的检查点，如果不满足，需要进行额度的联动纠控
            DynamicObject checkrule = checkRuleDycol.Where(p => Convert.ToString(p["fobjecttype"]) == ucre.ObjectType
                    && Convert.ToInt64(p["fobjectid"]) == ucre.ObjectId
                    && Convert.ToString(p["fctrlscope"]) == ucre.CtrlScope
                    && Convert.ToInt64(p["forgid"]) == ucre.OrgId
                    && (Convert.ToInt64(p["fdeptid"]) == ucre.DeptId || Convert.ToInt64(p["fdeptid"]) == 0)
                    && (Convert.ToInt64(p["fsalepersonid"]) == ucre.FSalePersonId || Convert.ToInt64(p["fsalepersonid"]) == 0)
                    && (Convert.ToInt64(p["fsalegroupid"]) == ucre.FSaleGroupId || Convert.ToInt64(p["fsalegroupid"]) == 0)
                    ).FirstOrDefault();
            //规则检查点为业务检查点
            if (ObjectUtils.IsNullOrEmpty(checkrule))
            {
                // The rule lookup above takes the first rule in checkRuleDycol that matches type,
                // object, scope and org. Department, sales person and sales group must each match
                // or be 0, which acts as a wildcard. If a department-specific rule and a wildcard
                // rule both match, whichever comes first in the collection wins. No matching rule
                // means no update.
                return false;
            }
            else if(CurrentCheckPoint=="0")
            {
                // Check point "0" accepts any matching rule without looking at the rule's own
                // check point or update flag.
                return true;
            }
            else if (CurrentCheckPoint == Convert.ToString(checkrule["fcheckpoint"]) && Convert.ToString(checkrule["fupdatecreditamount"])=="1")
            {
                // Otherwise the rule must name the current check point and have its update flag
                // set to "1". For example, current point "2" with a rule at "2" and flag "0" falls
                // through to false.
                return true;
            }
            return false;
        }

        private DataRow GetDRById(DataTable dt, string table, long linkEntryId, long linkArchiveEntryId)
        {
            // Linear search over the staged rows. On a miss, a row is created with amount 0 so the
            // caller can add to it.
            foreach (DataRow dr in dt.Rows)
            {
                if (Convert.ToInt64(dr["FEntryId"]) == linkEntryId && Convert.ToInt64(dr["FArchiveEntryId"]) == linkArchiveEntryId && Convert.ToString(dr["FTableName"]) == table)
                {
                    return dr;
                }
            }

            DataRow drNew = dt.NewRow();
            drNew["FTableName"] = table;
            drNew["FEntryId"] =  linkEntryId;
            drNew["FArchiveEntryId"] = linkArchiveEntryId;
            drNew["FExecCreditAmount"] = 0;
            drNew["FCreditTargetFormId"] = BillFormId;

            dt.Rows.Add(drNew);

            return drNew;
        }

        /// <summary>
        /// 创建源表临时表
        /// </summary>
        /// <returns></returns>
        private string CreateSrcUpdateTable(Context ctx)
        {
            // The session temporary table's columns line up with the DataTable from
            // GetSrcUpdateDataTable, plus FCREDITTARGETORIENT, which the DataTable does not fill.
            // Amounts keep ten decimal places.
            return DBUtils.CreateSessionTemplateTable(ctx, "TM_CRE_SRCUPDATETABLE", @"(
FTABLENAME VARCHAR(36),
FENTRYID INT,
FARCHIVEENTRYID INT,
FEXECCREDITAMOUNT DECIMAL(23,10),
FCREDITTARGETFORMID VARCHAR(36),
FCREDITTARGETORIENT CHAR(1),
FTYPE VARCHAR(20)
)");
        }

        /// <summary>
        /// 创建datatable
        /// </summary>
        /// <returns></returns>
        private DataTable GetSrcUpdateDataTable(string tmpDbName)
        {
            // The DataTable is named after the temporary table, and InsertCreditSrcData's bulk
            // load uses that name. Its six columns follow the temporary table's columns, without
            // FCREDITTARGETORIENT.
            DataTable dtNew = new DataTable(tmpDbName);
            DataColumn dc = new DataColumn();
            dc.DataType = typeof(string);
            dc.ColumnName = "FTABLENAME";
            dtNew.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = typeof(long);
            dc.ColumnName = "FENTRYID";
            dtNew.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = typeof(long);
            dc.ColumnName = "FARCHIVEENTRYID";
            dtNew.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = typeof(decimal);
            dc.ColumnName = "FEXECCREDITAMOUNT";
            dtNew.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = typeof(string);
            dc.ColumnName = "FCREDITTARGETFORMID";
            dtNew.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = typeof(string);
            dc.ColumnName = "FTYPE";
            dtNew.Columns.Add(dc);

            return dtNew;
        }

    }
}
