/*
 * Traces business-flow links from sale order or delivery notice entries down to transfer-in,
 * outbound, miscellaneous delivery and delivery notice entries, and builds an in-memory stock
 * detail table that is later written to the database. RetriveFlowData loads flow instance data
 * into session temporary tables, joins them with the quantity of each downstream entry, and walks
 * every chain from its last link back toward its source, with ConvertDataToProcessInfo turning
 * query rows into ProcessInfo objects. The stock table is created by GetInsertTable with a
 * composite key on FID and FROWNO, filled by InsertTable, given awaited quantities by
 * UpdateInsertTableAwaitQty from matching rows of a second DataTable, and bulk inserted by
 * InsertTableToDb through the class's uContex context. GetInvCheckResultObject and
 * GetSaleLockMatForCheckAvailableQty separately supply the check result form's data objects and
 * the reserved quantities of sale order entries.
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
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.Args;
using IxbeNo.SCM.App.Core.Util;

namespace IxbeNo.SCM.App.Core.AppBusinessService
{
    public partial class CheckSalAvailableOutQtyService : AbstractAppBusinessService
    {
        //临时表名称List
        private List<string> selfTempTableNameList = new List<string>();

        private string sEntity = "";        //单据典型模型ID
        private string sORMName = "";       //单据克隆模块名

        private string sStockDirect = "";   //出入库类型
        private string sMaterialId = "";    //物料ID
        private string sOrgId = "";         //组织ID
        private string sObjAuxPropId = "";  //辅助属性
        private string sStock = "";         //仓库
        private string sObjStock = "";      //仓位
        private string sMtoNo = "";         //业务批
        private string sObjStockLocID = ""; //库位
        private string sBom = "";           //bom配方
        private string sLot = "";           //批号
        private string sLotId = "";         //批次ID
        private string sProduceDate = "";   //生产日期
        private string sExpiryDate = "";    //有效日期
        private string sStockStatus = "";   //库存状态
        private string sOwnerType = "";     //货主类型
        private string sOwner = "";         //货主
        private string sSrcBill = "SAL_SaleOrder";         //来源对象

        private string baseunitQty = "";       //库存基本单位数量
        private string billNoField = "";       //单据编码

        private static string relyBillName = string.Empty;

        /// <summary>
        /// 追溯流程图获取
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseBillName"></param>
        /// <param name="billEntryIds"></param>
        private static List<ProcessInfo> RetriveFlowData(Context ctx, string baseBillName, List<long> billEntryIds)
        {
            // The bill name is compared ignoring case, so "sal_order" also selects the sale order
            // form with entry key FSaleOrderEntry, and "sal_deliverynotice" selects the delivery
            // notice form with entry key FEntity.
            ReadInstDatasWithHisArgs arg = null;
            if (baseBillName.Equals("SAL_DELIVERYNOTICE", StringComparison.CurrentCultureIgnoreCase))
            {
                arg = new ReadInstDatasWithHisArgs("SAL_DELIVERYNOTICE", "FEntity", billEntryIds.ToArray());
            }
            if (baseBillName.Equals("SAL_ORDER", StringComparison.CurrentCultureIgnoreCase))
            {
                arg = new ReadInstDatasWithHisArgs("SAL_SaleOrder", "FSaleOrderEntry", billEntryIds.ToArray());
            }

            // The flow service returns the names of session temporary tables; only TmpTableEntry
            // is read by the query below, but all four are dropped before returning.
            IBusinessFlowDataService fs = ServiceHelper.GetService<IBusinessFlowDataService>();
            ReadInstDatasWithHisResult result = fs.LoadInstDatasWithHis(ctx, arg);
            // Each union branch keeps only links whose target is one kind of entry table and fills
            // only its own quantity column, so every row carries at most one nonzero quantity.
            // Outbound entries count only when the bill is audited (status C) and its finance row
            // has FISGENFORIOS '0'; miscellaneous delivery entries need status C; transfer-in and
            // delivery notice entries have no status filter. Sale order entry links come through
            // with all quantities zero so chains can still pass through them. Links to any other
            // table, or whose target entry row is gone, are dropped.
            string sql = string.Format(@"
SELECT INS.FSID,
       INS.FSTABLENAME,
       INS.FTID,
       INS.FTTABLENAME,
       INS.FFIRSTNODE,
       TSSTE.FBASEQTY  AS FTRANSFERQTY,
       0               AS FOUTQTY,
       0               AS FDELIVERYQTY
  FROM {0} INS
 INNER JOIN T_STK_STKTRANSFERINENTRY TSSTE
    ON TSSTE.FENTRYID = INS.FTID
 WHERE INS.FTTABLENAME = 'T_STK_STKTRANSFERINENTRY'

UNION ALL

SELECT INS.FSID,
       INS.FSTABLENAME,
       INS.FTID,
       INS.FTTABLENAME,
       INS.FFIRSTNODE,
       0                 AS FTRANSFERQTY,
       TSOE.FBASEUNITQTY AS FOUTQTY,
       0                 AS FDELIVERYQTY
  FROM {0} INS
 INNER JOIN T_SAL_OUTSTOCKENTRY TSOE
    ON TSOE.FENTRYID = INS.FTID
 INNER JOIN T_SAL_OUTSTOCK TSO
    ON TSOE.FID = TSO.FID
   AND TSO.FDOCUMENTSTATUS = 'C'
 INNER JOIN T_SAL_OUTSTOCKFIN TSOF
    ON TSOF.FID = TSO.FID
   AND TSOF.FISGENFORIOS = '0'
 WHERE INS.FTTABLENAME = 'T_SAL_OUTSTOCKENTRY'

UNION ALL

SELECT INS.FSID,
       INS.FSTABLENAME,
       INS.FTID,
       INS.FTTABLENAME,
       INS.FFIRSTNODE,
       0                 AS FTRANSFERQTY,
       TSOE.FBASEQTY AS FOUTQTY,
       0                 AS FDELIVERYQTY
  FROM {0} INS
 INNER JOIN T_STK_MISDELIVERYENTRY TSOE
    ON TSOE.FENTRYID = INS.FTID
 INNER JOIN T_STK_MISDELIVERY TSO
    ON TSOE.FID = TSO.FID
   AND TSO.FDOCUMENTSTATUS = 'C'
 WHERE INS.FTTABLENAME = 'T_STK_MISDELIVERYENTRY'

UNION ALL

SELECT INS.FSID,
       INS.FSTABLENAME,
       INS.FTID,
       INS.FTTABLENAME,
       INS.FFIRSTNODE,
       0                   AS FTRANSFERQTY,
       0                   AS FOUTQTY,
       TSDNE.FSTOCKBASEQTY AS FDELIVERYQTY
  FROM {0} INS
 INNER JOIN T_SAL_DELIVERYNOTICEENTRY_E TSDNE
    ON TSDNE.FENTRYID = INS.FTID
 WHERE INS.FTTABLENAME = 'T_SAL_DELIVERYNOTICEENTRY'

UNION ALL

SELECT INS.FSID,
       INS.FSTABLENAME,
       INS.FTID,
       INS.FTTABLENAME,
       INS.FFIRSTNODE,
       0               AS FTRANSFERQTY,
       0               AS FOUTQTY,
       0               AS FDELIVERYQTY
  FROM {0} INS
 WHERE INS.FTTABLENAME = 'T_SAL_ORDERENTRY'

", result.TmpTableEntry);
            DynamicObjectCollection docCol = DBUtils.ExecuteDynamicObject(ctx, sql);
            List<ProcessInfo> processInfos = ConvertDataToProcessInfo(docCol);
            List<ProcessInfo> tempInfo = new List<ProcessInfo>();
            // Collects candidate chain ends; links marked as first node start a chain and are
            // never kept as ends.
            List<ProcessInfo> endInfo = new List<ProcessInfo>();
            //末尾数据信息
            foreach (ProcessInfo info in processInfos)
            {
                if (!info.IsFirstNode)
                {
                    endInfo.Add(info);
                }
            }
            //去掉多余结尾数据信息
            foreach (ProcessInfo info in processInfos)
            {
                // A non-first link is removed when some other link starts from its target, since
                // that means something lies further downstream. Example: links order 1→notice 2
                // (first), notice 2→transfer 5, transfer 5→outstock 3; the middle link is removed
                // because the last one has source transfer 5, leaving only transfer 5→outstock 3
                // as an end. The nested scan costs the square of the row count.
                if (!info.IsFirstNode)
                {
                    foreach (ProcessInfo tempItem in processInfos)
                    {
                        if (tempItem != info &&
                            tempItem.SourceTableName == info.TargetTableName &&
                            tempItem.SourceEntryId == info.TargetEntryId)
                        {
                            endInfo.Remove(info);
                            break;
                        }
                    }
                }
            }

            // Each end is walked upstream one link at a time. Tracing the example above: the chart
            // starts "3", becomes "3<-5" with OutStockEntryId 3, then "3<-5<-2" with
            // TransferEntryId 5, then "3<-5<-2<-1" with DeliveryEntryId 2; no link targets sale
            // order entry 1, so the walk stops with SourceEntryId 1.
            foreach (ProcessInfo info in endInfo)
            {
                // TargetEntryId keeps the chain's end, while SourceEntryId is overwritten on each
                // step and so finishes as the furthest upstream source reached.
                ProcessInfo proInfo = new ProcessInfo();
                proInfo.TargetEntryId = info.TargetEntryId;
                ProcessInfo tempInfo1 = info;
                StringBuilder sb = new StringBuilder();
                sb.Append(info.TargetEntryId);
                while (true)
                {
                    sb.Append(string.Format("<-{0}", tempInfo1.SourceEntryId));
                    proInfo.FlowChart = sb.ToString();
                    proInfo.SourceEntryId = tempInfo1.SourceEntryId;
                    // When a chain passes several entries of the same kind, each later step
                    // overwrites the fields, so the entry nearest the source wins.
                    if (tempInfo1.TargetTableName == "T_STK_STKTRANSFERINENTRY")
                    {
                        proInfo.TransferEntryId = tempInfo1.TargetEntryId;
                        proInfo.TransferQty = tempInfo1.TransferQty;
                    }

                    if (tempInfo1.TargetTableName == "T_SAL_OUTSTOCKENTRY" || tempInfo1.TargetTableName == "T_STK_MISDELIVERYENTRY")
                    {
                        proInfo.OutStockEntryId = tempInfo1.TargetEntryId;
                        proInfo.OutStockQty = tempInfo1.OutStockQty;
                    }

                    if (tempInfo1.TargetTableName == "T_SAL_DELIVERYNOTICEENTRY")
                    {
                        proInfo.DeliveryEntryId = tempInfo1.TargetEntryId;
                        proInfo.DeliveryQty = tempInfo1.DeliveryQty;
                    }

                    ProcessInfo tempInfo2 = null;
                    // The upstream link is the first row whose target id and target table equal
                    // the current link's source; the scan is linear over all rows.
                    foreach (ProcessInfo pInfo in processInfos)
                    {
                        if (pInfo.TargetEntryId == tempInfo1.SourceEntryId &&
                            pInfo.TargetTableName == tempInfo1.SourceTableName)
                        {
                            tempInfo2 = pInfo;
                            break;
                        }
                    }

                    // The walk ends when no upstream link exists or that link has source id 0.
                    if (tempInfo2 == null || tempInfo2.SourceEntryId == 0)
                    {
                        break;
                    }
                    // The next step copies the ids, table names and quantities of the upstream row.
                    tempInfo1 = new ProcessInfo()
                    {
                        SourceEntryId = tempInfo2.SourceEntryId,
                        SourceTableName = tempInfo2.SourceTableName,
                        TargetEntryId = tempInfo2.TargetEntryId,
                        TargetTableName = tempInfo2.TargetTableName,
                        TransferQty = tempInfo2.TransferQty,
                        OutStockQty = tempInfo2.OutStockQty,
                        DeliveryQty = tempInfo2.DeliveryQty
                    };
                }

                tempInfo.Add(proInfo);
            }
            // The temporary tables are dropped only after the query has read TmpTableEntry, so
            // this step must stay after the SQL execution.
            DBUtils.DropSessionTemplateTable(ctx, result.TmpTableMasterIds);
            DBUtils.DropSessionTemplateTable(ctx, result.TmpTableInst);
            DBUtils.DropSessionTemplateTable(ctx, result.TmpTableEntry);
            DBUtils.DropSessionTemplateTable(ctx, result.TmpTableAmount);
            return tempInfo;
        }

        /// <summary>
        /// A null or empty collection yields an empty list.
        /// </summary>
        private static List<ProcessInfo> ConvertDataToProcessInfo(DynamicObjectCollection doc)
        {
            List<ProcessInfo> infos = new List<ProcessInfo>();
            if (doc != null && doc.Count > 0)
            {
                ProcessInfo info = null;
                foreach (DynamicObject o in doc)
                {
                    info = new ProcessInfo();
                    info.SourceEntryId = Convert.ToInt64(o["FSID"]);
                    info.SourceTableName = Convert.ToString(o["FSTABLENAME"]);
                    info.TargetEntryId = Convert.ToInt64(o["FTID"]);
                    info.TargetTableName = Convert.ToString(o["FTTABLENAME"]);
                    // FFIRSTNODE is read as an integer first, so any nonzero value means a first
                    // node.
                    info.IsFirstNode = Convert.ToBoolean(Convert.ToInt32(o["FFIRSTNODE"]));
                    info.TransferQty = Convert.ToDecimal(o["FTRANSFERQTY"]);
                    info.OutStockQty = Convert.ToDecimal(o["FOUTQTY"]);
                    info.DeliveryQty = Convert.ToDecimal(o["FDELIVERYQTY"]);
                    infos.Add(info);
                }
            }
            return infos;
        }

        /// <summary>
        /// 更新过程表在途数量
        /// </summary>
        /// <param name="insertTable"></param>
        /// <param name="updateRowKeys"></param>
        /// <param name="dictionarySeqAndParam"></param>
        /// <param name="rowParamDict"></param>
        private void UpdateInsertTableAwaitQty(DataTable insertTable, List<int> updateRowKeys, Dictionary<int, GetInvStockDetailArg> dictionarySeqAndParam,
                               Dictionary<int, DynamicObject> rowParamDict, bool isSalOrder, DataTable dataCollection)
        {
            //更新单行
            foreach (int seq in updateRowKeys)
            {
                // Every key in updateRowKeys must be present in both dictionaries, or the indexer
                // throws KeyNotFoundException.
                UpdateRowAwaitQty(insertTable, seq, dictionarySeqAndParam[seq], rowParamDict[seq], isSalOrder, dataCollection);
            }

            // Commits the pending row states of the whole table, including rows added by
            // InsertTable, not just those edited here.
            insertTable.AcceptChanges();
        }

        /// <summary>
        /// 更新过程表在途数量的单行
        /// </summary>
        /// <param name="insertTable"></param>
        /// <param name="rowKey"></param>
        /// <param name="detail"></param>
        /// <param name="dyparamObj"></param>
        /// <param name="isSalOrder"></param>
        private void UpdateRowAwaitQty(DataTable insertTable, int rowKey, GetInvStockDetailArg detail, DynamicObject dyparamObj, bool isSalOrder, DataTable datasTable)
        {
            string field = string.Empty;

            // When no row is found the method returns without touching the table.
            DataRow row = insertTable.Rows.Find(rowKey);
            // The conditions form a DataTable.Select expression; zero ids, blank strings and dates
            // not after 1970-01-01 count as unset and add no condition.
            List<string> where = new List<string>();

            if (row == null)
            {
                return;
            }

            if (detail.StockOrgId != 0)
            {
                where.Add(string.Format("FSTOCKORGID={0}", detail.StockOrgId));
            }

            if (detail.MaterialMasterId != 0)
            {
                where.Add(string.Format("FMASTERID={0}", detail.MaterialMasterId));
            }

            if (detail.AuxPropId != 0)
            {
                where.Add(string.Format("FAUXPROPID={0}", detail.AuxPropId));
            }

            // For other bills the stock matches either FSTOCKID or FBUSTOCKID. For a sale order
            // the column name is read from the FStockIdField setting with "FSOE" prepended, so a
            // setting of X filters on column FSOEX; a blank setting adds no stock condition.
            if (detail.StockId != 0 && !isSalOrder)
            {
                where.Add(string.Format("(FSTOCKID={0} OR FBUSTOCKID={0})", detail.StockId));
            }
            else if (detail.StockId != 0)
            {
                if (isSalOrder)
                {
                    field = dyparamObj["FStockIdField"] != null && !string.IsNullOrWhiteSpace(Convert.ToString(dyparamObj["FStockIdField"])) ? "FSOE" + Convert.ToString(dyparamObj["FStockIdField"]) : string.Empty;

                    if (!string.IsNullOrWhiteSpace(field))
                    {
                        where.Add(string.Format("{0}={1}", field, detail.StockId));
                    }
                }
            }

            // Stock location follows the same rule as stock, using the FStockLocIdField setting
            // for sale orders and no FBUSTOCKID alternative.
            if (detail.StockLocId != 0 && !isSalOrder)
            {
                where.Add(string.Format("FSTOCKLOCID={0}", detail.StockLocId));
            }
            else if (detail.StockLocId != 0)
            {
                if (isSalOrder)
                {
                    field = dyparamObj["FStockLocIdField"] != null && !string.IsNullOrWhiteSpace(Convert.ToString(dyparamObj["FStockLocIdField"])) ? "FSOE" + Convert.ToString(dyparamObj["FStockLocIdField"]) : string.Empty;

                    if (!string.IsNullOrWhiteSpace(field))
                    {
                        where.Add(string.Format("{0}={1}", field, detail.StockLocId));
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(detail.MtoNo))
            {
                where.Add(string.Format("FMTONO='{0}'", detail.MtoNo));
            }

            if (detail.BomId != 0)
            {
                where.Add(string.Format("FBOMID={0}", detail.BomId));
            }

            if (!string.IsNullOrWhiteSpace(detail.LotText))
            {
                where.Add(string.Format("FLOTTEXT='{0}'", detail.LotText));
            }

            // This is the same 1970-01-01 floor that InsertTable writes for earlier dates, so such
            // rows add no date condition here.
            DateTime defaultDate = new DateTime(1970, 1, 1);

            if (detail.ProductDate > defaultDate)
            {
                where.Add(string.Format("FPRODUCEDATE='{0}'", detail.ProductDate));
            }

            if (detail.ExpiryDate > defaultDate)
            {
                where.Add(string.Format("FEXPIRYDATE='{0}'", detail.ExpiryDate));
            }

            if (detail.StockStatusId != 0)
            {
                where.Add(string.Format(" FSTOCKSTATUSID = {0} ", detail.StockStatusId));
            }

            if (!string.IsNullOrWhiteSpace(detail.OwnerTypeId))
            {
                where.Add(string.Format(" FOWNERTYPEID = '{0}' ", detail.OwnerTypeId));
            }

            if (detail.OwnerId != 0)
            {
                where.Add(string.Format(" FOWNERID = {0} ", detail.OwnerId));
            }

            string curBillId;
            // The status and self-exclusion conditions apply only when the parameter object has
            // FDELIQTYBILLSTATUS set. "SAVE" in any case admits every status except Z; any other
            // value admits only status C.
            if (dyparamObj["FDELIQTYBILLSTATUS"] != null)
            {
                field = Convert.ToString(dyparamObj["FDELIQTYBILLSTATUS"]);
                // InsertTable stores the bill number in FID; an empty cell becomes an empty string
                // through Convert.ToString.
                curBillId = row["FID"] != null ? Convert.ToString(row["FID"]) : ""; //销售订单当前分录内码

                if (!field.Equals("SAVE", StringComparison.CurrentCultureIgnoreCase))
                {
                    where.Add(string.Format("FDOCUMENTSTATUS='C'"));
                }
                else
                {
                    where.Add(string.Format("(FDOCUMENTSTATUS <>'Z')"));
                }

                // Leaves out rows of the current bill, so its own lines are not counted as awaited
                // quantity.
                if (!string.IsNullOrWhiteSpace(curBillId))
                {
                    where.Add(string.Format("FID<>'{0}'", curBillId));
                }
            }

            // With no conditions the filter is an empty string, and Select then returns every row
            // of the table.
            string filter = string.Join(" AND ", where.ToArray());
            DataRow[] sOrderRows = datasTable.Select(filter);
            // Without matches FBASEAWAITQTY keeps its earlier value, which InsertTable sets to
            // zero.
            if (sOrderRows != null && sOrderRows.Length != 0)
            {
                decimal awaitBaseQty = 0.0M;
                // The awaited quantity is the sum of FSUMBASEUNITQTY over the matching rows; for
                // example matches of 10 and 2.5 give 12.5.
                awaitBaseQty = sOrderRows.Sum(x => Convert.ToDecimal(x["FSUMBASEUNITQTY"]));
                row["FBASEAWAITQTY"] = awaitBaseQty;
            }
        }


        /// <summary>
        /// 写入临时表
        /// </summary>
        /// <param name="insertTable"></param>
        private void InsertTableToDb(DataTable insertTable)
        {
            // An empty table writes nothing.
            if (insertTable.Rows.Count > 0)
            {
                // The target table is the DataTable's TableName, given in GetInsertTable, and
                // every column and parameter name matches a column created there.
                string strSql = string.Format(@"INSERT INTO {0}( 
                                    FID,
                                    FMATERIALID ,			
	                                FAUXPROPID,
	                                FBOMID ,
                                    FMTONO ,
	                                FSTOCKID ,
	                                FSTOCKLOCID ,
	                                FLOTTEXT,
                                    FLOT,
                                    FPRODUCEDATE ,
                                    FEXPIRYDATE ,
                                    FROWNO ,                                  
                                    FBASEQTY ,
                                    FBASEAVBQTY ,
                                    FBASEAWAITQTY ,
                                    FBASEAVAILABLEQTY ,
	                                FSTOCKSTATUSID ,
                                    FSTOCKORGID,
	                                FOWNERTYPEID ,
	                                FOWNERID,
                                    FBILLSEQ,
                                    FLOCKQTY
                                   ) 
                                    VALUES(   
                                    @FID,
                                    @FMATERIALID ,			
	                                @FAUXPROPID,
	                                @FBOMID ,
                                    @FMTONO ,
	                                @FSTOCKID ,
	                                @FSTOCKLOCID ,
	                                @FLOTTEXT,
                                    @FLOT,
                                    @FPRODUCEDATE ,
                                    @FEXPIRYDATE ,
                                    @FROWNO ,                                  
                                    @FBASEQTY ,
                                    @FBASEAVBQTY ,
                                    @FBASEAWAITQTY ,
                                    @FBASEAVAILABLEQTY ,
	                                @FSTOCKSTATUSID ,
                                    @FSTOCKORGID,
	                                @FOWNERTYPEID ,
	                                @FOWNERID,
                                    @FBILLSEQ,
                                    @FLOCKQTY)",
                                    insertTable.TableName);
                DBUtils.BulkInserts(uContex, strSql, "", insertTable);
            }
        }

        /// <summary>
        /// 动态构建过程数据表（不含在途数量）
        /// </summary>
        /// <param name="table"></param>
        /// <param name="invArg"></param>
        /// <param name="billNo"></param>
        /// <param name="billStatus"></param>
        /// <param name="seq"></param>
        /// <param name="lockQty"></param>
        private void InsertTable(DataTable table, GetInvStockDetailArg invArg, string billNo, string billStatus, int seq, decimal lockQty)
        {
            // Dates earlier than this floor, DateTime.MinValue included, are stored as 1970-01-01,
            // which UpdateRowAwaitQty then treats as unset.
            DateTime defaultDatetime = new DateTime(1970, 1, 1);

            DataRow row = table.NewRow();
            // FID holds the bill number, not a numeric id, and together with FROWNO forms the
            // table's primary key.
            row["FID"] = billNo;
            row["FMATERIALID"] = invArg.MaterialMasterId;
            row["FAUXPROPID"] = invArg.AuxPropId;
            row["FBOMID"] = invArg.BomId;
            row["FMTONO"] = invArg.MtoNo;
            row["FSTOCKID"] = invArg.StockId;
            row["FSTOCKLOCID"] = invArg.StockLocId;
            //批次文本为空时填入空格
            row["FLOTTEXT"] = ObjectUtils.IsNullOrEmptyOrWhiteSpace(invArg.LotText) ? " " : invArg.LotText;
            row["FLOT"] = invArg.LotId;
            row["FPRODUCEDATE"] = invArg.ProductDate < defaultDatetime ? defaultDatetime : invArg.ProductDate;
            row["FEXPIRYDATE"] = invArg.ExpiryDate < defaultDatetime ? defaultDatetime : invArg.ExpiryDate;
            row["FROWNO"] = invArg.Row;
            row["FBILLSEQ"] = seq;
            row["FBASEQTY"] = invArg.BaseUnitQty;
            // All three computed quantities start at zero; FBASEAWAITQTY is filled later by
            // UpdateRowAwaitQty, and the other two are not set anywhere in this part of the class.
            row["FBASEAVBQTY"] = 0.0M;
            row["FBASEAWAITQTY"] = 0.0M;
            row["FBASEAVAILABLEQTY"] = 0.0M;
            row["FSTOCKSTATUSID"] = invArg.StockStatusId;
            row["FSTOCKORGID"] = invArg.StockOrgId;
            row["FOWNERTYPEID"] = invArg.OwnerTypeId;
            row["FOWNERID"] = invArg.OwnerId;
            // FLOCKQTY is typed decimal, so the lock quantity is stored as is.
            row["FLOCKQTY"] = lockQty;
            // Adding a row whose FID and FROWNO pair is already present throws ConstraintException
            // because of the composite primary key.
            table.Rows.Add(row);
        }


        /// <summary>
        /// 构建库存临时表结构，带在途数量
        /// </summary>
        /// <returns></returns>
        private DataTable GetInsertTable(string tableName)
        {
            // The column names and types must stay in step with the INSERT statement in
            // InsertTableToDb and with the values InsertTable writes.
            DataTable insertTable = new DataTable(tableName);
            insertTable.Columns.Add("FID", typeof(string));
            insertTable.Columns.Add("FMATERIALID", typeof(long));
            insertTable.Columns.Add("FAUXPROPID", typeof(long));
            insertTable.Columns.Add("FBOMID", typeof(long));
            insertTable.Columns.Add("FMTONO", typeof(string));
            insertTable.Columns.Add("FSTOCKID", typeof(long));
            insertTable.Columns.Add("FSTOCKLOCID", typeof(long));
            insertTable.Columns.Add("FLOTTEXT", typeof(string));
            insertTable.Columns.Add("FLOT", typeof(long));
            insertTable.Columns.Add("FPRODUCEDATE", typeof(DateTime));
            insertTable.Columns.Add("FEXPIRYDATE", typeof(DateTime));
            insertTable.Columns.Add("FROWNO", typeof(long));
            insertTable.Columns.Add("FBASEQTY", typeof(decimal));
            insertTable.Columns.Add("FBASEAVBQTY", typeof(decimal));
            insertTable.Columns.Add("FBASEAWAITQTY", typeof(decimal));
            insertTable.Columns.Add("FBASEAVAILABLEQTY", typeof(decimal));
            insertTable.Columns.Add("FSTOCKSTATUSID", typeof(long));
            insertTable.Columns.Add("FSTOCKORGID", typeof(long));
            insertTable.Columns.Add("FOWNERTYPEID", typeof(string));
            insertTable.Columns.Add("FOWNERID", typeof(long));
            insertTable.Columns.Add("FBILLSEQ", typeof(int));
            insertTable.Columns.Add("FLOCKQTY", typeof(decimal));

            // The composite key makes each bill number and row number pair unique, and it is what
            // Rows.Find searches by.
            insertTable.PrimaryKey = new DataColumn[] { insertTable.Columns["FID"], insertTable.Columns["FROWNO"] };
            return insertTable;
        }
        /// <summary>
        /// 获取库存检查结果单单据规格
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryType"></param>
        /// <returns></returns>
        private static DynamicObject GetInvCheckResultObject(Context ctx, out DynamicObjectType entryType)
        {
            // Loads the KD_SAL_CHECKQTY form metadata and returns its FEntity entry type through
            // the out parameter along with a new, empty header object. If the form cannot be
            // loaded, the cast yields null and reading BusinessInfo throws NullReferenceException.
            IMetaDataService service = ServiceHelper.GetService<IMetaDataService>();
            FormMetadata meta = service.Load(ctx, "KD_SAL_CHECKQTY", true) as FormMetadata;
            entryType = (meta.BusinessInfo.GetEntryEntity("FEntity") as Entity).DynamicObjectType;

            return new DynamicObject(meta.BusinessInfo.GetDynamicObjectType());
        }
        /// <summary>
        /// 查询销售订单分录的锁库数量
        /// </summary>
        /// <returns></returns>
        public static DynamicObjectCollection GetSaleLockMatForCheckAvailableQty(Context ctx, List<long> lstFromSOEIds)
        {
            // Returns one row per requested sale order entry that has stock reservation links from
            // inventory, with the reserved base quantity summed over those links. The inner join
            // leaves out entries with no such link, and the entry id is converted to trimmed text
            // to match the text column FDEMANDENTRYID.
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(@"SELECT 
                                        O.FBILLNO,--单据编码
                                        OE.FSEQ,--行号
                                        OE.FENTRYID AS FSOEID,--分录主键
                                        M.FMATERIALID,--物料内码
                                        M.FMASTERID AS FMASTERMATERIALID,--主物料内码
                                        OE.FSTOCKORGID,--库存组织
                                        ISNULL(LK.FBASEQTY,0) AS FBASELOCKQTY,--锁库数量
                                        OE.FSTOCKBASEQTY AS FBASEQTY --数量                                        
                                FROM T_SAL_ORDER O INNER JOIN T_SAL_ORDERENTRY OE ON O.FID=OE.FID
                                INNER JOIN T_SAL_ORDERENTRY_R OER ON OE.FENTRYID=OER.FENTRYID
                                INNER JOIN (SELECT L.FDEMANDENTRYID,SUM(LE.FBASEQTY) AS FBASEQTY FROM T_PLN_RESERVELINKENTRY LE 
                                        INNER JOIN T_PLN_RESERVELINK L ON LE.FID = L.FID 
                                        WHERE L.FDEMANDFORMID = 'SAL_SaleOrder' AND LE.FSUPPLYFORMID = 'STK_Inventory' 
                                        GROUP BY L.FDEMANDENTRYID) LK ON LTRIM(RTRIM(CONVERT(VARCHAR(20),OE.FENTRYID))) = LK.FDEMANDENTRYID 
                                INNER JOIN T_BD_MATERIAL M ON OE.FMATERIALID=M.FMATERIALID
                                WHERE EXISTS (SELECT {0} 1 FROM TABLE(fn_StrSplit(@FromSOEIDs,',',1)) B WHERE B.FID=OE.FENTRYID)",
                                    SCMCommonUtil.GetCardinalityString(ctx, "B", lstFromSOEIds.Distinct().Count()));
            List<SqlParam> paramList = new List<SqlParam>();
            // Ids are de-duplicated both for the parameter and for the cardinality hint above, and
            // fn_StrSplit turns the parameter back into rows for the EXISTS check.
            paramList.Add(new SqlParam("@FromSOEIDs", KDDbType.udt_inttable, lstFromSOEIds.Distinct().ToArray()));
            return DBUtils.ExecuteDynamicObject(ctx, sbSql.ToString(), null, null, CommandType.Text, paramList.ToArray());
        }


        /// <summary>
        /// 动态列表取值（动态转强类型）
        /// </summary>
        /// <param name="doItem"></param>
        /// <param name="fieldPropName"></param>
        /// <returns></returns>
        private T GetValueFromDynamicObjectByPropName<T>(DynamicObject doItem, string fieldPropName)
        {
            // A null property name throws on Trim; a blank name or one the object's type lacks
            // gives default(T), as does a null value. The cast unboxes directly, so a stored long
            // read as int throws InvalidCastException.
            object pkVal = !ObjectUtils.IsNullOrEmpty(fieldPropName.Trim()) && doItem.DynamicObjectType.Properties.Contains(fieldPropName) ? doItem[fieldPropName] : null;
            if (pkVal != null) return (T)pkVal;
            return default(T);
        }
    }
}
