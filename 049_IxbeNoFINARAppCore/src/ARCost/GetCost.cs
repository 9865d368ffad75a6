/*
 * Recomputes the cost amounts of one receivable bill (BillID) and writes them back. GetCostData
 * reads the bill's entries, then GetOutStock traces each entry in a temp table to the stock-out,
 * return, initial stock-out or transfer entry it came from. GetCostDataFromHS asks IVCommonService
 * for the cost of those source entries under each accounting dimension of the settlement
 * organization, and SaveCostData stores a total per entry plus detail cost rows. The temp table is
 * state shared by the GetOutStock_ helpers: a row starts at FIsRevit '0' and turns '1' once its
 * FFormID is one of the five stock forms, and each fallback step runs only while some row is still
 * '0'. Callers set Ctx, BillID and DefaultAcctsys before GetCostData, which assigns SettleOrgID
 * before anything loads accounting systems.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.App.Data;
using Kingdee.BOS;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.IV;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.FIN.Core.Object;

namespace IxbeNo.FIN.AR.App.Core.ARCost
{
    /// <summary>
    /// Instance state is the caller-set Ctx, BillID and DefaultAcctsys, plus SettleOrgID, which
    /// GetCostData fills from the bill. GetCostData, GetBillInfo and GetBillNo are virtual, so a
    /// derived class can change the bill source while reusing the tracing and saving steps.
    /// </summary>
    public class GetCost
    {
        /// <summary>
        /// 当前用户上下文
        /// </summary>
        public Context Ctx { get; set; }
        /// <summary>
        /// Header FID of the bill being costed. It filters the bill query and the deletes, and it
        /// becomes FID of every cost detail row inserted.
        /// </summary>
        public long BillID { get; set; }

        /// <summary>
        /// 默认核算体系
        /// </summary>
        public long DefaultAcctsys { get; set; }

        /// <summary>
        /// 结算组织
        /// </summary>
        protected long SettleOrgID { get; set; }

        /// <summary>
        /// Creates a fresh temp table, named by CommonFunction.GetTempTableName, that maps a
        /// receivable entry (FEntryID) to one source entry (FSID, FSSEQ, FFormID, FSTABLENAME) with
        /// its base-unit quantity. The defaults matter: FIsRevit '0' marks a new row as unresolved,
        /// and FOutBillNo ' ' trims to empty, which GetCostDataFromHS skips.
        /// </summary>
        protected string GetOutStock_CreateTempTable()
        {
            StringBuilder strSqlArCreateTempTable = new StringBuilder();
            string strArCreateTempTable = CommonFunction.GetTempTableName(this.Ctx);

            strSqlArCreateTempTable.AppendFormat("create table {0} (", strArCreateTempTable);
            strSqlArCreateTempTable.AppendLine("FEntryID int not null default 0,");
            strSqlArCreateTempTable.AppendLine("FSID int not null default 0,");
            strSqlArCreateTempTable.AppendLine("FSSEQ int not null default 0,");
            strSqlArCreateTempTable.AppendLine("FOutBillNo nvarchar(80) not null default ' ', ");
            // Scratch column for the consignment-settlement steps, which stage a new source entry
            // here before it is copied into FSID.
            strSqlArCreateTempTable.AppendLine("FTempID int not null default 0,");
            strSqlArCreateTempTable.AppendLine("FFormID varchar(36) not null default ' ',");
            strSqlArCreateTempTable.AppendLine("FSTABLENAME varchar(36) not null default ' ',");
            strSqlArCreateTempTable.AppendLine("FBASICUNITQTY decimal(23,10) not null default 0, ");
            strSqlArCreateTempTable.AppendLine("FIsRevit char(1) not null default '0' ");
            strSqlArCreateTempTable.AppendLine(") ");

            CommonFunction.CreateTempTable(this.Ctx, strSqlArCreateTempTable.ToString());

            return strArCreateTempTable;
        }
        /// <summary>
        /// IsSuccess starts false and becomes true only through SaveCostData. FuncResult carries
        /// the bill number, taken from the query rows or, when GetBillInfo returns nothing, from
        /// GetBillNo.
        /// </summary>
        public virtual IOperationResult GetCostData()
        {
            IOperationResult costResult = new OperationResult();
            costResult.IsSuccess = false;
            //重取成本的单据
            StringBuilder strSql = new StringBuilder();
            //查询单据信息
            DynamicObjectCollection docBill = GetBillInfo();
            if (docBill != null && docBill.Count > 0)
            {
                costResult.FuncResult = Convert.ToString(docBill[0]["fbillno"]);
                //取出有出库关系的出库单，更新表头TABLENAME
                //处理出库单当存在LK表，先取出LK表数据
                //再处理出库单不存在LK表的出库单数据
                SettleOrgID = Convert.ToInt64(docBill[0]["FSettleOrgID"]);
                // These entry IDs drive GetOutStock, which passes them to SQL as one table-valued
                // parameter.
                List<long> lstEntryIDs = docBill.Select(p => Convert.ToInt64(p["FEntryID"])).ToList();
                //整理出库单数据
                string strTblARSalOutStockEntry = GetOutStock(lstEntryIDs);
                //查询重取成本的发票源单单
                strSql.Clear();
                //注意FBASICUNITQTY的正负
                strSql.AppendFormat("select FEntryID,FSID,FFormID,FOutBillNo,FSSeq,FBASICUNITQTY from {0} ", strTblARSalOutStockEntry);
                // Only resolved rows with a nonzero quantity are costed. Rows no step could trace
                // to a stock form still have FIsRevit '0' and are left out.
                strSql.AppendLine("where FIsRevit='1' and FBASICUNITQTY<>0 ");
                DynamicObjectCollection docOutBill = DBUtils.ExecuteDynamicObject(this.Ctx, strSql.ToString());

                // When nothing is traceable, detail rows and totals left from an earlier run are
                // removed, and IsSuccess stays false.
                if (docOutBill == null || !docOutBill.Any())
                {
                    ClearARCostInfo();
                    return costResult;
                }
                // intType 1 selects the T_AR_ tables in SaveCostData.
                List<IVCostParamsObject> HSCostResult = GetCostDataFromHS(docOutBill);
                costResult.IsSuccess = SaveCostData(docBill, HSCostResult, 1);
            }
            else
            {
                costResult.FuncResult = GetBillNo();
            }

            return costResult;
        }

        /// <summary>
        /// Writes costs in three parts: the bill's old detail rows are deleted, a total per entry
        /// goes into FCOSTAMTSUM of the entry table, and a detail row per matched cost result goes
        /// into the cost entry table. intType 2 switches both tables to the T_IV_ variants; any
        /// other value keeps the T_AR_ tables. Returns true when some entry total is nonzero,
        /// otherwise whether some detail row has a nonzero amount.
        /// </summary>
        protected bool SaveCostData(DynamicObjectCollection docBill, List<IVCostParamsObject> HSCostResult, int intType)
        {
            bool blnHasRow = false;
            bool blnHasRowExits = false;
            decimal totalamount = 0;
            decimal rederct = 1;//红蓝冲标志，默认为蓝冲，-1则为红冲
            IDBService iDBService = ServiceFactory.GetService<IDBService>(this.Ctx);
            string strEntryTable = "T_AR_RECEIVABLEENTRY";
            string strARSOCCostEntryTable = "T_AR_SOCCOSTENTRY";
            if (intType == 2)
            {
                strEntryTable = "T_IV_SALESICENTRY";
                strARSOCCostEntryTable = "T_IV_SOCCOSTENTRY";
            }
            //明细表
            DataTable dt = CommonFunction.GenerateMatchDataTable(strEntryTable, GetDetailField());
            //出库单明细表
            DataTable dtCostEntry = CommonFunction.GenerateMatchDataTable(strARSOCCostEntryTable, GetCostEntryField());
            DataRow dr;
            //数量精度
            Int16 quantitydigits = Convert.ToInt16(docBill[0]["FAMOUNTDIGITS"]);
            if (quantitydigits == 0)
            {
                //否则取默认的2位小数
                quantitydigits = 2;
            }

            //取数据的核算体系、政策、组织
            CalDimension defaultAcct = this.GetAcctSystem();
            //如果取不到核算体系、政策、组织，则给所有明细赋值等于0
            if (defaultAcct == null)
            {
                // When no dimension matches DefaultAcctsys, every entry is written with 0, so old
                // totals are overwritten even if HSCostResult has data. Detail rows below are
                // still built.
                foreach (DynamicObject doBill in docBill)
                {
                    dr = dt.NewRow();
                    dr["FID"] = doBill["FID"];
                    dr["FENTRYID"] = doBill["FENTRYID"];
                    dr["FCOSTAMTSUM"] = 0;
                    dt.Rows.Add(dr);
                }
            }
            else
            {
            #region //出库单的成本处理
            // Only results for the default system, organization and policy count toward an entry's
            // total. Results for other dimensions only reach the detail table.
            foreach (DynamicObject doBill in docBill)
            {
                // Reset per entry, so an entry with no matching result writes 0.
                totalamount = 0;
                //求源单、核算体系、组织、政策、明细、分录
                List<IVCostParamsObject> tempCostParamsObjects = HSCostResult.Where(o => o.EntryId == Convert.ToInt64(doBill["FEntryId"])
                    && o.AcctPolicy == defaultAcct.AcctPolicyId
                    && o.AcctOrg == defaultAcct.AcctOrgId
                    && o.AcctSys == defaultAcct.AcctSystemId).ToList();
                if (tempCostParamsObjects != null && tempCostParamsObjects.Count > 0)
                {
                    foreach (IVCostParamsObject tempCostParamsObject in tempCostParamsObjects)
                    {
                        // If the costed base quantity equals the invoiced quantity, ignoring sign,
                        // the stored CostAmount is used. Otherwise CostPrice times the source
                        // quantity is scaled to quantitydigits by
                        // FINCommonFunc.GetAmountValueWithScale; for example, CostPrice 2.5 with
                        // BasicUnitQty -4 passes -10 with scale 2.
                        if (Math.Abs(tempCostParamsObject.CostBaseUnitQty) == Math.Abs(tempCostParamsObject.BasicUnitQty))
                        {
                            //如果数量相等，则直接使用成本金额来取成本值，并判断红冲
                            //1.成本金额和核算数量为同红（正）或同蓝（负），成本单价和出库单数量为同红(正)或同蓝（负）
                            //2.成本金额和核算数量为反红（正）或反蓝（负），成本单价和出库单数量为同蓝(负)或同红（正）
                            if ((tempCostParamsObject.CostAmount > 0 && tempCostParamsObject.CostPrice * tempCostParamsObject.BasicUnitQty < 0)
                                || (tempCostParamsObject.CostAmount < 0 && tempCostParamsObject.CostPrice * tempCostParamsObject.BasicUnitQty > 0))
                            {
                                // The sign is flipped when CostAmount disagrees in sign with
                                // CostPrice*BasicUnitQty. Example: CostAmount 100, CostPrice 10,
                                // BasicUnitQty -10 gives a product of -100, so rederct is -1 and
                                // -100 is added.
                                rederct = -1;
                            }
                            else
                            {
                                rederct = 1;
                            }
                            totalamount += (decimal)tempCostParamsObject.CostAmount * rederct;
                        }
                        else
                        {
                            //如果数量不相等，则用（核算单价*源单数量）来计算成本值
                            totalamount += Convert.ToDecimal(FINCommonFunc.GetAmountValueWithScale(tempCostParamsObject.CostPrice * tempCostParamsObject.BasicUnitQty, quantitydigits));
                        }
                    }
                    dr = dt.NewRow();
                    dr["FID"] = doBill["FId"];
                    dr["FENTRYID"] = doBill["FEntryId"];
                    dr["FCOSTAMTSUM"] = totalamount;
                    dt.Rows.Add(dr);
                    // blnHasRow is set by the first nonzero entry total and decides the return
                    // value.
                    if (totalamount != 0)
                        blnHasRow = true;
                }
                else
                {
                    //如果没找到，则用0来回写
                    dr = dt.NewRow();
                    // No result for the default dimension, so totalamount is still 0 from the
                    // reset and the entry's stored total is cleared.
                    dr["FID"] = doBill["FId"];
                    dr["FENTRYID"] = doBill["FEntryId"];
                    dr["FCOSTAMTSUM"] = totalamount;
                    dt.Rows.Add(dr);
                }
            }
            #endregion
            }

            #region //出库单明细表的处理
            // One detail row is written per cost result whose EntryId matches a bill entry, across
            // every dimension returned, not only the default one.
            if (HSCostResult.Count > 0)
            {
                // IDs are reserved for every result up front, but ind advances only when a row is
                // written. Written rows therefore take consecutive IDs from the start of the
                // array, and the rest are left over when some results match no entry.
                Int64[] ids = iDBService.GetSequenceInt64(this.Ctx, strARSOCCostEntryTable, HSCostResult.Count).ToArray();
                var ind = 0;
                foreach (var item in HSCostResult)
                {
                    DynamicObject doASCost = docBill.FirstOrDefault(o => Convert.ToInt64(o["FEntryId"]) == item.EntryId);
                    if (doASCost != null)
                    {
                        totalamount = 0;
                        // The same amount rule as for the entry total, but assigned rather than
                        // accumulated, giving one amount per result.
                        if (Math.Abs(item.CostBaseUnitQty) == Math.Abs(item.BasicUnitQty))
                        {
                            if ((item.CostAmount > 0 && item.CostPrice * item.BasicUnitQty < 0) || (item.CostAmount < 0 && item.CostPrice * item.BasicUnitQty > 0))
                            {
                                rederct = -1;
                            }
                            else
                            {
                                rederct = 1;
                            }
                            totalamount = (decimal)item.CostAmount * rederct;
                        }
                        else
                        {
                            totalamount = Convert.ToDecimal(FINCommonFunc.GetAmountValueWithScale(item.CostPrice * item.BasicUnitQty, quantitydigits));
                        }

                        //T_AR_SOCCOSTENTRY	应收销售成本表	FENTRYID
                        dr = dtCostEntry.NewRow();
                        // FID ties the row to BillID, while FDENTRYID below holds the receivable
                        // entry the row was costed for.
                        dr["FID"] = BillID;
                        dr["FENTRYID"] = ids[ind++]; //插入用变量
                        dr["FMETRIALID"] = doASCost["FMaterialID"];
                        dr["FPRICEUNIT"] = doASCost["FPRICEUNITID"];
                        dr["FPRICEUNITQTY"] = doASCost["FPRICEQTY"];
                        // A form ID outside the five known forms gives an empty type name.
                        dr["FOUTSTOCKTYPE"] = GetBillTypeName(item.SrcBillFormId);
                        dr["FBILLNOSRC"] = item.SrcBillNo;
                        dr["FROWNOSRC"] = item.SrcEntryId;
                        dr["FSEQSRC"] = item.SrcSeq;
                        dr["FACCTSYS"] = item.AcctSys;
                        dr["FACCTPOLICY"] = item.AcctPolicy;
                        dr["FCOSTPRICE"] = item.CostPrice;
                        dr["FBASEQTY"] = item.BasicUnitQty;
                        dr["FCOSTAMT"] = totalamount;
                        dr["FDENTRYID"] = item.EntryId;
                        dr["FBASICUNIT"] = doASCost["FBASICUNITID"];
                        dtCostEntry.Rows.Add(dr);

                        if (totalamount != 0)
                            blnHasRowExits = true;
                    }
                }
            }
            //先删除数据,再重新插入
            DBUtils.Execute(this.Ctx, string.Format("delete from {0} where fid={1} ", strARSOCCostEntryTable, BillID));
            #endregion

            #region //更新数据并保存
            // The delete above runs whether or not new rows exist, so a run with no matching
            // results empties this bill's detail table. Totals are then updated in a batch, with
            // FCOSTAMTSUM as the set column and FID plus FENTRYID as the match.
            if (dt != null && dt.Rows.Count > 0)
            {
                BatchSqlParam p = new BatchSqlParam(strEntryTable, dt, "");
                p.AddSetExpression("FCOSTAMTSUM", KDDbType.Decimal, "FCOSTAMTSUM");
                p.AddWhereExpression("FID", KDDbType.Int64, "FID", "");
                p.AddWhereExpression("FENTRYID", KDDbType.Int64, "FENTRYID", "");
                DBUtils.BatchUpdate(this.Ctx, p, "");
            }

            if (dtCostEntry != null && dtCostEntry.Rows.Count > 0)
            {
                DBUtils.BulkInserts(this.Ctx, dtCostEntry);
            }
            // Returns true when an entry total is nonzero; otherwise true only if some detail
            // amount was nonzero.
            if (!blnHasRow)
            {
                return blnHasRowExits;
            }

            return true;
            #endregion
        }

        /// <summary>
        /// 源头字段列表
        /// </summary>
        /// <returns></returns>
        protected List<KeyValuePair<string, DbType>> GetDetailField()
        {
            // Column list for GenerateMatchDataTable on the entry table. Names and types must
            // match the dr[...] assignments and the BatchSqlParam expressions in SaveCostData.
            return new List<KeyValuePair<string, DbType>>() {
                new KeyValuePair<string, DbType>("FID",DbType.Int64),
                new KeyValuePair<string , DbType>("FENTRYID",DbType.Int64),
                new KeyValuePair<string , DbType>("FCOSTAMTSUM",DbType.Decimal)
            };
        }

        protected List<KeyValuePair<string, DbType>> GetCostEntryField()
        {
            // Columns of the detail row built in SaveCostData. Each name here needs a matching
            // dr[...] assignment there, or the row fill fails.
            return new List<KeyValuePair<string, DbType>>() {
// 字段名
new KeyValuePair<string,DbType>("FID",DbType.Int64),
//主键
new KeyValuePair<string, DbType>("FENTRYID", DbType.Int64),
//物料
new KeyValuePair<string, DbType>("FMETRIALID",DbType.Int64),
//计价单位
new KeyValuePair<string, DbType>("FPRICEUNIT",DbType.Int64),
//计价数量
new KeyValuePair<string, DbType>("FPRICEUNITQTY",DbType.Decimal),
//出库类型（中文名）
new KeyValuePair<string, DbType>("FOUTSTOCKTYPE",DbType.String),
//源头销售出库单单据编号
new KeyValuePair<string, DbType>("FBILLNOSRC",DbType.String),
//源头AR_SALOUTSTOCK表的成本行ID
new KeyValuePair<string, DbType>("FROWNOSRC",DbType.Int64),
//源头对应成本的序
new KeyValuePair<string, DbType>("FSEQSRC",DbType.Decimal),
//成本核算体系
new KeyValuePair<string, DbType>("FACCTSYS",DbType.Int64),
//成本计算政策
new KeyValuePair<string, DbType>("FACCTPOLICY",DbType.Int64),
//成本单价
new KeyValuePair<string, DbType>("FCOSTPRICE",DbType.Decimal),
//基本数量
new KeyValuePair<string, DbType>("FBASEQTY",DbType.Decimal),
//成本金额
new KeyValuePair<string, DbType>("FCOSTAMT",DbType.Decimal),
//用来关联AR_RECEIVABLE表的主键
new KeyValuePair<string, DbType>("FDENTRYID",DbType.Int64),
//基础单位
new KeyValuePair<string, DbType>("FBASICUNIT",DbType.Int64)
            };
        }

        /// <summary>
        /// Builds one request per resolved temp row and per accounting dimension of the settlement
        /// organization, so 3 rows with 2 dimensions give 6 requests, and sends them to
        /// IVCommonService.GetCostData in one call. Rows whose FOutBillNo trims to empty produce no
        /// request. An empty request list returns an empty list without calling the service, and
        /// results whose amount, base quantity and price are all zero are dropped.
        /// </summary>
        protected List<IVCostParamsObject> GetCostDataFromHS(DynamicObjectCollection docOutBill)
        {
            List<CalDimension> lstCal = this.GetAcctSystemBySettle();
            List<IVCostParamsObject> lstAcctParams = new List<IVCostParamsObject>();

            foreach (var doOutBill in docOutBill)
            {
                foreach (CalDimension tempCalDimension in lstCal)
                {
                    //源单信息
                    if (doOutBill["FOutBillNo"].ToString().Trim().Length > 0)
                    {
                        IVCostParamsObject tempCostParams = new IVCostParamsObject();
                        tempCostParams.AcctSys = tempCalDimension.AcctSystemId;
                        tempCostParams.AcctOrg = tempCalDimension.AcctOrgId;
                        tempCostParams.AcctPolicy = tempCalDimension.AcctPolicyId;

                        // EntryId is the receivable entry and SrcEntryId the traced source entry.
                        // SaveCostData matches results back to bill entries by EntryId.
                        tempCostParams.EntryId = Convert.ToInt64(doOutBill["FEntryId"]);
                        tempCostParams.SrcEntryId = Convert.ToInt64(doOutBill["FSID"]);
                        tempCostParams.SrcSeq = Convert.ToInt64(doOutBill["FSSeq"]);
                        // The quantity keeps its sign, which later decides the sign of computed
                        // amounts.
                        tempCostParams.BasicUnitQty = Convert.ToDecimal(doOutBill["FBASICUNITQTY"]);
                        tempCostParams.SrcBillFormId = Convert.ToString(doOutBill["FFormID"]);
                        tempCostParams.SrcBillNo = Convert.ToString(doOutBill["FOutBillNo"]);
                        lstAcctParams.Add(tempCostParams);
                    }
                }
            }

            List<IVCostParamsObject> HSCostResult = new List<IVCostParamsObject>();
            //取成本数据
            if (lstAcctParams.Count > 0)
            {
                HSCostResult = new IVCommonService().GetCostData(this.Ctx, lstAcctParams);
            }
            //清零的单据原则上不保存
            return HSCostResult.Where(p => p.CostAmount != 0 || p.CostBaseUnitQty != 0 || p.CostPrice != 0).ToList();
        }

        /// <summary>
        /// 是否全部过滤
        /// </summary>
        /// <param name="strOutBillTblName"></param>
        /// <returns></returns>
        protected bool GetOutStock_IsRevit(string strOutBillTblName)
        {
            // Counts rows still at FIsRevit '0'. True means every row is resolved, including when
            // the table is empty, and it stops GetOutStock's fallback chain.
            StringBuilder stSql = new StringBuilder();
            stSql.AppendFormat("select count(1) as ff from {0} where FIsRevit='0' ", strOutBillTblName);
            long intPer = DBUtils.ExecuteScalar<long>(this.Ctx, stSql.ToString(), 0);

            return intPer <= 0;
        }
        /// <summary>
        /// 取英文单据名获取单据
        /// </summary>
        /// <param name="strFormID"></param>
        /// <returns></returns>
        protected string GetBillTypeName(string strFormID)
        {
            // Localized display names for the five stock forms via ResManager.LoadKDString; any
            // other form ID returns an empty string.
            string strBillType = string.Empty;
            switch (strFormID)
            {
                case "SAL_OUTSTOCK":
                    strBillType = ResManager.LoadKDString("销售出库单", "003018000032079", SubSystemType.FIN);
                    break;
                case "SAL_RETURNSTOCK":
                    strBillType = ResManager.LoadKDString("销售退料单", "003018000032073", SubSystemType.FIN);
                    break;
                case "SAL_INITOUTSTOCK":
                    strBillType = ResManager.LoadKDString("期初销售出库单", "003018000032087", SubSystemType.FIN);
                    break;
                case "STK_TRANSFEROUT":
                    strBillType = ResManager.LoadKDString("分步式调出单", "003018000032088", SubSystemType.FIN);
                    break;
                case "STK_TRANSFERIN":
                    strBillType = ResManager.LoadKDString("分步式调入单", "003018000032089", SubSystemType.FIN);
                    break;
            }

            return strBillType;
        }

        /// <summary>
        /// 取核算体系
        /// </summary>
        /// <returns></returns>
        protected CalDimension GetAcctSystem()
        {
            // Picks the first dimension of the settlement organization whose system is
            // DefaultAcctsys, or null when none matches, which makes SaveCostData write 0 totals.
            // It reloads the system parameter on each call, so SettleOrgID must already be set.
            List<CalDimension> lstCal = GetAcctSystemBySettle();

            CalDimension tempCalDimension = lstCal.FirstOrDefault(o => o.AcctSystemId == DefaultAcctsys);

            return tempCalDimension;
        }
        /// <summary>
        /// 读取单据数据
        /// </summary>
        /// <returns></returns>
        protected virtual DynamicObjectCollection GetBillInfo()
        {
            // Reads the entries of bill BillID only when its header has document status 'C'.
            // FAMOUNTDIGITS comes from the currency named by FMAINBOOKSTDCURRID of the finance
            // table. The material, pricing-unit and base-unit columns feed the detail rows in
            // SaveCostData.
            StringBuilder strSql = new StringBuilder();

            strSql.AppendFormat("select t1.fid,t1.fbillno,t1.fdocumentstatus,t3.fopenstatus,t1.FSETTLEORGID, cur.FAMOUNTDIGITS, ");
            strSql.AppendFormat("       t3.FENTRYID,t3.FMaterialID,t3.FPRICEUNITID,t3.FPRICEQTY,t3.FBASICUNITID ");
            strSql.AppendFormat("from T_AR_RECEIVABLE t1 ");
            strSql.AppendFormat("inner join T_AR_RECEIVABLEFIN t2 on t1.fid=t2.fid and t1.fid={0} ", BillID);
            strSql.AppendFormat("inner join T_AR_RECEIVABLEENTRY t3 on t1.fid=t3.fid ");
            strSql.AppendFormat("inner join T_BD_CURRENCY cur on t2.FMAINBOOKSTDCURRID=cur.FCURRENCYID ");
            strSql.AppendFormat("where t1.fdocumentstatus='C' ");
            return Kingdee.BOS.App.Data.DBUtils.ExecuteDynamicObject(this.Ctx, strSql.ToString());
        }

        protected virtual string GetBillNo()
        {
            // Reads the bill number without the status filter, so FuncResult is filled even when
            // GetBillInfo returned no rows.
            string strSql = string.Format("select fbillno from T_AR_RECEIVABLE where fid={0} ", BillID);
            return Kingdee.BOS.App.Data.DBUtils.ExecuteScalar<string>(this.Ctx, strSql, "");
        }

        /// <summary>
        /// 获取结算组织对应的核算体系集合
        /// </summary>
        /// <returns></returns>
        protected List<CalDimension> GetAcctSystemBySettle()
        {
            // Accounting systems come from the ACCTSYS collection of the IV_SystemParameter loaded
            // for SettleOrgID. When that object is missing, lacks the property or holds an empty
            // collection, DefaultAcctsys alone is used.
            List<long> acctsysList;
            ISystemParameterService systegaldeRo = ServiceFactory.GetSystemParameterService(this.Ctx);
            DynamicObject paraobj = systegaldeRo.Load(this.Ctx,
                SettleOrgID, 0, "IV_SystemParameter", 0, true);
            if (paraobj == null)
            {
                acctsysList = new List<long>()
				{
					this.DefaultAcctsys
				};
            }
            else if (!paraobj.DynamicObjectType.Properties.Contains("ACCTSYS"))
            {
                acctsysList = new List<long>()
				{
					this.DefaultAcctsys
				};
            }
            else if ((paraobj["ACCTSYS"] as DynamicObjectCollection).Count <= 0)
            {
                acctsysList = new List<long>()
				{
					this.DefaultAcctsys
				};
            }
            else
            {
                // ACCTSYS_ID of each collection item holds the system ID.
                acctsysList = (from o in
                                   (paraobj["ACCTSYS"] as DynamicObjectCollection)
                               select Convert.ToInt64(o["ACCTSYS_ID"])).ToList<long>();
            }
            // The organization's dimensions from CommonFunction.GetAcctSysOrgListBySubOrgId are
            // kept only if their system is in the list, so the result can be empty and then no
            // cost requests are built.
            return (from item in CommonFunction.GetAcctSysOrgListBySubOrgId(this.Ctx, this.SettleOrgID)
                    where acctsysList.Contains(item.AcctSystemId)
                    select item).ToList<CalDimension>();
        }

        /// <summary>
        /// Deletes every detail row of BillID and zeroes FCOSTAMTSUM on all its entries in one
        /// batch. It targets the T_AR_ tables whatever intType SaveCostData used.
        /// </summary>
        protected void ClearARCostInfo()
        {
            List<SqlObject> lstExec = new List<SqlObject>();
            StringBuilder strSql = new StringBuilder();

            strSql.AppendFormat("delete from T_AR_SOCCOSTENTRY where fid = {0} ", BillID);
            lstExec.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
            strSql.Clear();
            strSql.AppendFormat("update t_AR_ReceivableEntry set fcostamtsum=0 where fid = {0} ", BillID);
            lstExec.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));

            DBUtils.ExecuteBatch(this.Ctx, lstExec);
        }

        /// <summary>
        /// The same clearing, limited to the given receivable entries. Detail rows match on
        /// FDEntryID and entries on FEntryID. A null or empty list does nothing.
        /// </summary>
        protected void ClearARCostInfoByEntry(List<long> lstEntrysNoC)
        {
            if (lstEntrysNoC != null && lstEntrysNoC.Count > 0)
            {
                List<SqlObject> lstExec = new List<SqlObject>();
                StringBuilder strSql = new StringBuilder();

                // The IDs go as one udt_inttable parameter that fn_StrSplit turns into rows. The
                // list count is written into the cardinality hint as the expected row count.
                SqlParam paraF = new SqlParam("@FID", KDDbType.udt_inttable, lstEntrysNoC.ToArray());
                strSql.AppendFormat("delete from T_AR_SOCCOSTENTRY where fid = {0} and exists (", BillID);
                strSql.AppendFormat(
                    "select 1 from (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid where T_AR_SOCCOSTENTRY.FDEntryID=tid.FID ) ",
                    lstEntrysNoC.Count);
                lstExec.Add(new SqlObject(strSql.ToString(), paraF));

                strSql.Clear();
                strSql.AppendFormat("update t_AR_ReceivableEntry set fcostamtsum=0 where fid = {0} and exists ( ", BillID);
                strSql.AppendFormat("select 1 from (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid where t_AR_ReceivableEntry.FEntryID=tid.FID ) ",
                    lstEntrysNoC.Count);
                lstExec.Add(new SqlObject(strSql.ToString(), paraF));

                DBUtils.ExecuteBatch(this.Ctx, lstExec);
            }
        }

        /// <summary>
        /// 处理发票表体有关系的出库单(数据放置在中间表里)
        /// </summary>
        /// <param name="lstEntryIDs">发票表体内码</param>
        protected string GetOutStock(List<long> lstEntryIDs)
        {
            //查询出库单数据
            List<SqlObject> lstExec = new List<SqlObject>();
            // The temp table is created before the empty check, so callers always get a table
            // name. With no entry IDs the table stays empty and GetCostData finds nothing to cost.
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> lstPara = new List<SqlParam>();
            //创建临时表
            string strOutBillTblName = GetOutStock_CreateTempTable();
            //没数据返回
            if (lstEntryIDs.Count <= 0)
            {
                return strOutBillTblName;
            }

            lstExec.Clear();
            strSql.Clear();
            //先取出现有关系单据
            strSql.AppendFormat("insert into {0} (FEntryID,FSID,FFormID,FSTABLENAME,FBASICUNITQTY) ", strOutBillTblName);
            // First pass: one row per link row with a nonzero quantity for each entry. FSID falls
            // back to the entry's FSRCROWID when the link's FSID is null. FFormID uses the entry's
            // own FSOURCETYPE when it holds a single stock form, otherwise the convert rule's
            // source form or ' '.
            strSql.AppendLine("select t0.FEntryId,isnull(t1.FSID,t0.FSRCROWID) as FSID, ");
            strSql.AppendLine("case when charindex(',',t0.fsourcetype)=0 and t0.fsourcetype in ('SAL_OUTSTOCK','SAL_RETURNSTOCK','SAL_INITOUTSTOCK','STK_TRANSFERIN','STK_TRANSFEROUT') then t0.fsourcetype else isnull(t1.FFormID,' ') end as FFormID,");
            strSql.AppendLine("isnull(t1.FSTABLENAME,' ') as FSTABLENAME,t1.FBASICUNITQTY  ");
            strSql.AppendLine("from t_AR_receivableEntry t0 ");
            strSql.AppendFormat("inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on t0.FEntryID=tid.FID ",
                lstEntryIDs.ToArray().Length);
            strSql.AppendLine("inner join t_AR_receivable t3 on t0.FID=t3.FID ");
            strSql.AppendLine("inner join (select a1.fentryid, a1.fsid,a1.FSTABLENAME, a2.FSOURCEFORMID as FFormID,a1.FBASICUNITQTY ");
            strSql.AppendLine("    from t_AR_receivableEntry_LK a1 ");
            //插入更新规则
            strSql.AppendLine("    left join T_META_CONVERTRULE a2 on a1.FRULEID=a2.FID where a1.FBASICUNITQTY<>0 ");
            strSql.AppendLine(") t1 on t0.FEntryID=t1.FEntryID ");
            // The entry IDs travel as the @FID table-valued parameter split by fn_StrSplit.
            lstPara.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstEntryIDs.ToArray()));
            lstExec.Add(new SqlObject(strSql.ToString(), lstPara));
            // Rows whose FFormID is already a stock form are marked resolved in the same batch as
            // the insert.
            lstExec.AddRange(GetOutStock_UpdateRevit(strOutBillTblName));
            DBUtils.ExecuteBatch(Ctx, lstExec);

            // 1.初始化出库单
            //SAL_INITOUTSTOCK:期初销售出库单,SAL_OUTSTOCK:销售出库单,SAL_RETURNSTOCK:销售退料单
            if (!GetOutStock_IsRevit(strOutBillTblName))
            {
                // Fallback order is initial stock-out, stock-out, sales return, then the two
                // settlement merges, each run only while some row is still '0'. ARFormID adds rows
                // beside the row it matched, and that row keeps '0', so the chain continues after
                // such a match.
                lstExec.Clear();
                lstExec.AddRange(GetOutStock_ARFormID("SAL_INITOUTSTOCK", strOutBillTblName));
                lstExec.AddRange(GetOutStock_UpdateRevit(strOutBillTblName));
                DBUtils.ExecuteBatch(Ctx, lstExec);

                if (!GetOutStock_IsRevit(strOutBillTblName))
                {
                    //2.处理销售出库单
                    lstExec.Clear();
                    lstExec.AddRange(GetOutStock_ARFormID("SAL_OUTSTOCK", strOutBillTblName));
                    lstExec.AddRange(GetOutStock_UpdateRevit(strOutBillTblName));
                    DBUtils.ExecuteBatch(Ctx, lstExec);

                    if (!GetOutStock_IsRevit(strOutBillTblName))
                    {
                        //2.处理销售退料单
                        lstExec.Clear();
                        lstExec.AddRange(GetOutStock_ARFormID("SAL_RETURNSTOCK", strOutBillTblName));
                        lstExec.AddRange(GetOutStock_UpdateRevit(strOutBillTblName));
                        DBUtils.ExecuteBatch(Ctx, lstExec);

                        if (!GetOutStock_IsRevit(strOutBillTblName))
                        {
                            //3.处理GZ寄售结算的销售退料单或销售出库单
                            lstExec.Clear();
                            // The settlement merge stages the new source entry in FTempID. The
                            // next two statements move it into FSID and reset FTempID to 0 for the
                            // following step.
                            lstExec.Add(GetOutStock_ARZZJS(strOutBillTblName));

                            strSql.Clear();
                            strSql.AppendFormat("update {0} set FSID=FTempID where FTempID<>0 ", strOutBillTblName);
                            lstExec.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));

                            strSql.Clear();
                            strSql.AppendFormat("update {0} set FTempID=0 where FTempID<>0 ", strOutBillTblName);
                            lstExec.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));

                            lstExec.AddRange(GetOutStock_UpdateRevit(strOutBillTblName));
                            DBUtils.ExecuteBatch(Ctx, lstExec);

                            if (!GetOutStock_IsRevit(strOutBillTblName))
                            {
                                //4.处理GL寄售结算的销售退料单或销售出库单
                                lstExec.Clear();
                                // GetOutStock_ARJSJS returns its merge together with the same
                                // FTempID move.
                                lstExec.AddRange(GetOutStock_ARJSJS(strOutBillTblName));
                                lstExec.AddRange(GetOutStock_UpdateRevit(strOutBillTblName));
                                DBUtils.ExecuteBatch(Ctx, lstExec);

                                GetOutStock_IsRevit(strOutBillTblName);
                            }
                        }
                    }

                }
            }

            //修正数据错误(更新序的问题)
            strSql.Clear();
            // Sequence repair: rows whose FSSEQ is still 0 get FSEQ from the source entry table.
            // The lookup runs once per distinct FSTABLENAME among stock-form rows.
            strSql.AppendFormat("select distinct FSTABLENAME from {0} ", strOutBillTblName);
            strSql.AppendLine("where FFormID in ('SAL_OUTSTOCK','SAL_RETURNSTOCK','SAL_INITOUTSTOCK','STK_TRANSFERIN','STK_TRANSFEROUT') ");
            DynamicObjectCollection docOutTableNames = Kingdee.BOS.App.Data.DBUtils.ExecuteDynamicObject(Ctx, strSql.ToString());
            if (docOutTableNames != null && docOutTableNames.Count > 0)
            {
                foreach (var docItem in docOutTableNames)
                {
                    strSql.Clear();
                    strSql.AppendFormat("merge into {0} A ", strOutBillTblName);
                    strSql.AppendLine("using ( ");
                    strSql.AppendFormat("select distinct t1.FSID,t1.FSTABLENAME,t2.FSEQ from {0} t1 ", strOutBillTblName);
                    // The table read is FSTABLENAME with every digit removed by the Regex, while
                    // the unchanged value is matched in the temp table. The merge then sets FSSEQ
                    // on all temp rows with the same FSID and table name.
                    strSql.AppendFormat("inner join {0} t2 on t1.FSID=t2.FEntryID and t1.FSTABLENAME='{1}' and t1.FSSeq=0 ",
                        Regex.Replace(Convert.ToString(docItem[0]), @"\d", ""),
                        docItem[0]);
                    strSql.AppendLine(") B on A.FSID=B.FSID and A.FSTABLENAME=B.FSTABLENAME ");
                    strSql.AppendLine("when matched then update set A.FSSEQ=B.FSEQ ");
                    Kingdee.BOS.App.Data.DBUtils.Execute(Ctx, strSql.ToString());
                }


            }

            // Bill numbers are filled last, once FSID and FFormID are final. Rows it cannot match
            // keep FOutBillNo ' ' and are skipped by GetCostDataFromHS.
            GetOutStock_UpdateBillNo(strOutBillTblName);

            return strOutBillTblName;
        }

        /// <summary>
        /// GZ寄售结算
        /// </summary>
        /// <returns></returns>
        protected SqlObject GetOutStock_ARZZJS(string strOutBillTblName)
        {
            // Merge for unresolved rows whose link table name starts with
            // T_IOS_ARSettlementDetail. The settlement detail's FSRCEntryID and FSRCFORMID become
            // the new source, or FBizEntryID and FBizFormID when FSRCEntryID is 0. Sources with no
            // entry ID or a blank form are filtered out. It writes FTempID, FFormID and
            // FSTABLENAME; the caller moves FTempID into FSID.
            StringBuilder strSql = new StringBuilder();
            strSql.Clear();
            strSql.AppendFormat("merge into {0} A ", strOutBillTblName);
            strSql.AppendLine("using ( ");
            strSql.AppendLine("select distinct data.FEntryId,data.FPSID, data.FSID,data.FFormID,data.FCount,data.FSTABLENAME from ( ");
            strSql.AppendLine("    select t1.FEntryId,t1.FSID as FPSID,case when t3.FSRCEntryID=0 then t3.FBizEntryID else t3.FSRCEntryID end as FSID,");
            strSql.AppendLine("    case when t3.FSRCEntryID=0 then t3.FBizFormID else t3.FSRCFORMID end as FFormID,t2.FCount,t1.FSTABLENAME ");
            strSql.AppendLine("    from t_AR_receivableEntry_LK t1 ");
            strSql.AppendFormat("  inner join (select FEntryID, count(FEntryID) as FCount from {0} group by FEntryID) t2 on t1.fentryid=t2.FEntryID ",
                strOutBillTblName);
            strSql.AppendFormat("  inner join {0} tt on t1.FEntryID=tt.FEntryID ", strOutBillTblName);
            // Both branches of this CASE yield 1, so the condition holds for every row and the
            // join rests on the other predicates.
            strSql.AppendFormat("       AND case when t2.FCount>1 and t1.FSID = tt.FSID then 1 else 1 end =1 ");
            strSql.AppendLine("      and charindex('T_IOS_ARSettlementDetail',t1.FSTABLENAME)=1 and tt.FIsRevit='0' ");
            strSql.AppendLine("    inner join T_IOS_ARSettlementDetail t3 on t1.FSBILLID =t3.FID and t1.FSID =t3.FDETAILID ");
            // The outer CASE tests 0=1, which is false, so it takes the else branch of 1 and this
            // WHERE keeps every joined row.
            strSql.AppendFormat(" where case when 0=1 then ");
            strSql.AppendFormat("           case when tt.FFormID in ('{0}') then 1 when tt.FFormID like 'IOS_ARSettlement%' then 1 else 0 end ", "AR_receivable");
            strSql.AppendFormat("       else 1 end =1 ");
            strSql.AppendLine(") data where isnull(data.FSID,0)<>0 and isnull(data.FFormID,' ')<>' ' ");
            strSql.AppendFormat(") B on A.FEntryID=B.FEntryID ");
            // Both branches again give 1, so a temp row is matched to B by FEntryID alone.
            strSql.AppendFormat("    AND case when B.FCount>1 and A.FSID = B.FPSID then 1 else 1 end =1 ");
            strSql.AppendLine(" when matched then update set A.FTempID=B.FSID,A.FFormID=B.FFormID,A.FSTABLENAME=B.FSTABLENAME ");
            return new SqlObject(strSql.ToString(), new List<SqlParam>());
        }

        /// <summary>
        /// GL寄售结算
        /// </summary>
        /// <returns></returns>
        protected List<SqlObject> GetOutStock_ARJSJS(string strOutBillTblName)
        {
            // Merge for unresolved rows linked to consignment settlement rows in
            // T_SAL_CONSIGSETTENTRYROW. A RETURN settlement resolves to the sales return entry and
            // a DELIVER settlement to the stock-out entry, each found through that document's link
            // table where FRULEID starts with 'ConsignmentSettle'. Results are grouped by entry
            // and temp FSID, and MIN keeps one source per group.
            List<SqlObject> lstExec = new List<SqlObject>();
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("merge into {0} A ", strOutBillTblName);
            strSql.AppendLine("using ( ");
            strSql.AppendLine("select distinct data.FEntryId,data.FTTSID,min(data.FSID) as FSID ,min(data.FFormID) as FFormID,min(data.FSTABLENAME) as FSTABLENAME from (");
            strSql.AppendLine("select t1.FEntryId,tt.Fsid as FTTSID,case when t4.FSETTLETYPE='RETURN' then t5.FENTRYID when t4.FSETTLETYPE='DELIVER' then t6.FENTRYID end as FSID, ");
            strSql.AppendLine("case when t4.FSETTLETYPE='RETURN' then 'SAL_RETURNSTOCK' when t4.FSETTLETYPE='DELIVER' then 'SAL_OUTSTOCK' end as FFormID,t1.FSTABLENAME ");
            strSql.AppendLine("from t_AR_receivableEntry_LK t1 ");
            strSql.AppendLine("inner join T_SAL_CONSIGSETTENTRYROW t4 on t4.FID =t1.FSBILLID and t4.FENTRYID=t1.FSID ");
            strSql.AppendFormat("inner join {0} tt on t1.FEntryID=tt.FEntryID ", strOutBillTblName);
            // A temp row joins when its FSID is the settlement row itself or when its FFormID is
            // still 'AR_receivable'.
            strSql.AppendFormat("  and case when tt.fsid = t4.fentryid then 1 ");
            strSql.AppendFormat("           when tt.FFormID='{0}' then 1 ", "AR_receivable");
            strSql.AppendFormat("  else 0 end =1 ");
            strSql.AppendLine("left join T_SAL_RETURNSTOCKENTRY_LK t5 on t4.FID =t5.FSBILLID and t4.FENTRYID=t5.FSID and charindex('ConsignmentSettle', t5.FRULEID)=1 ");
            strSql.AppendLine("left join T_SAL_OUTSTOCKENTRY_LK t6 on t4.FID=t6.FSBILLID and t4.FENTRYID =t6.FSID and charindex('ConsignmentSettle', t6.FRULEID)=1 ");
            strSql.AppendFormat("  where t4.FSETTLETYPE in ('RETURN','DELIVER') and tt.FIsRevit='0' ");
            //子表是退料单或出库单 
            strSql.AppendLine(") data where isnull(data.FSID,0)<>0 and isnull(data.FFormID,' ')<>' ' ");
            strSql.AppendLine("Group by data.FEntryId,data.FTTSID ");
            // This merge also matches on FSID, so the new entry is written to FTempID. The two
            // updates below copy it into FSID and clear FTempID.
            strSql.AppendFormat(") B on A.FEntryID=B.FEntryID and A.Fsid=B.FTTsid ");
            strSql.AppendLine(" when matched then update set A.FTempID=B.FSID,A.FFormID=B.FFormID,A.FSTABLENAME=B.FSTABLENAME ");
            lstExec.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));

            strSql.Clear();
            strSql.AppendFormat("update {0} set FSID=FTempID where FTempID<>0 ", strOutBillTblName);
            lstExec.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));

            strSql.Clear();
            strSql.AppendFormat("update {0} set FTempID=0 where FTempID<>0 ", strOutBillTblName);
            lstExec.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
            return lstExec;
        }

        protected void GetOutStock_UpdateBillNo(string strOutBillTblName)
        {
            // Fills FOutBillNo for each distinct FFormID by merging the header FBILLNO of the
            // matching stock document, keyed by the entry ID in FSID and by form ID. The switch
            // compares the upper-cased form ID while the merge uses the value as stored. Forms
            // outside the five cases leave the builder empty, so nothing runs for them.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("select distinct FFORMID from {0} ", strOutBillTblName);
            DynamicObjectCollection docCollection = DBUtils.ExecuteDynamicObject(Ctx, strSql.ToString());

            foreach (var doItem in docCollection)
            {
                strSql.Clear();
                switch (doItem["FFORMID"].ToString().ToUpperInvariant())
                {
                    case "SAL_OUTSTOCK":
                        strSql.AppendFormat("merge into {0} t1 ", strOutBillTblName);
                        strSql.AppendFormat("using (select a2.FEntryID as FSID,'{0}' as FFormID,a1.FBILLNO from T_SAL_OUTSTOCK a1 ", doItem["FFORMID"]);
                        strSql.AppendFormat("inner join T_SAL_OUTSTOCKENTRY a2 on a2.FID=a1.FID ");
                        strSql.AppendFormat(") t2 on (t1.FSID=t2.FSID and t1.FFormID=t2.FFormID) ");
                        strSql.AppendFormat("when matched then ");
                        strSql.AppendFormat("update set t1.FOutBillNo=t2.FBillNo ");
                        break;
                    case "SAL_RETURNSTOCK":
                        strSql.AppendFormat("merge into {0} t1 ", strOutBillTblName);
                        strSql.AppendFormat("using (select a2.FEntryID as FSID,'{0}' as FFormID,a1.FBILLNO from T_SAL_RETURNSTOCK a1 ", doItem["FFORMID"]);
                        strSql.AppendFormat("inner join T_SAL_RETURNSTOCKENTRY a2 on a2.FID=a1.FID ");
                        strSql.AppendFormat(") t2 on (t1.FSID=t2.FSID and t1.FFormID=t2.FFormID) ");
                        strSql.AppendFormat("when matched then ");
                        strSql.AppendFormat("update set t1.FOutBillNo=t2.FBillNo ");
                        break;
                    case "SAL_INITOUTSTOCK":
                        strSql.AppendFormat("merge into {0} t1 ", strOutBillTblName);
                        strSql.AppendFormat("using (select a2.FEntryID as FSID,'{0}' as FFormID,a1.FBILLNO from T_SAL_INITOUTSTOCK a1 ", doItem["FFORMID"]);
                        strSql.AppendFormat("inner join T_SAL_INITOUTSTOCKENTRY a2 on a2.FID=a1.FID ");
                        strSql.AppendFormat(") t2 on (t1.FSID=t2.FSID and t1.FFormID=t2.FFormID) ");
                        strSql.AppendFormat("when matched then ");
                        strSql.AppendFormat("update set t1.FOutBillNo=t2.FBillNo ");
                        break;
                    case "STK_TRANSFERIN":
                        strSql.AppendFormat("merge into {0} t1 ", strOutBillTblName);
                        strSql.AppendFormat("using (select a2.FEntryID as FSID,'{0}' as FFormID,a1.FBILLNO from T_STK_STKTRANSFERIN a1 ", doItem["FFORMID"]);
                        strSql.AppendFormat("inner join T_STK_STKTRANSFERINENTRY a2 on a2.FID=a1.FID ");
                        strSql.AppendFormat(") t2 on (t1.FSID=t2.FSID and t1.FFormID=t2.FFormID) ");
                        strSql.AppendFormat("when matched then ");
                        strSql.AppendFormat("update set t1.FOutBillNo=t2.FBillNo ");
                        break;
                    case "STK_TRANSFEROUT":
                        strSql.AppendFormat("merge into {0} t1 ", strOutBillTblName);
                        strSql.AppendFormat("using (select a2.FEntryID as FSID,'{0}' as FFormID,a1.FBILLNO from T_STK_STKTRANSFEROUT a1 ", doItem["FFORMID"]);
                        strSql.AppendFormat("inner join T_STK_STKTRANSFEROUTENTRY a2 on a2.FID=a1.FID ");
                        strSql.AppendFormat(") t2 on (t1.FSID=t2.FSID and t1.FFormID=t2.FFormID) ");
                        strSql.AppendFormat("when matched then ");
                        strSql.AppendFormat("update set t1.FOutBillNo=t2.FBillNo ");
                        break;
                }

                if (strSql.Length > 0)
                {
                    Kingdee.BOS.App.Data.DBUtils.Execute(Ctx, strSql.ToString());
                }
            }
        }

        /// <summary>
        /// 待封装的方法--普通单据
        /// </summary>
        /// <param name="strFormID"></param>
        /// <returns></returns>
        protected List<SqlObject> GetOutStock_ARFormID(string strFormID, string strOutBillTblName)
        {
            // Adds new rows rather than updating, for unresolved rows whose FFormID is
            // 'AR_receivable'. Each link row of the same receivable entry whose convert rule has
            // strFormID as its source form becomes a row with that form, its FSID and its
            // FSTABLENAME. The quantity keeps the sign of the temp row's value, so -5 gives
            // abs(-5)*-1 = -5 and 5 gives 5.
            List<SqlObject> lstExec = new List<SqlObject>();
            List<SqlParam> lstPara = new List<SqlParam>();
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("INSERT INTO {0} (FEntryID, FSID, FFormID,FSTABLENAME, FBASICUNITQTY) ", strOutBillTblName);
            strSql.AppendLine("select tt.FEntryID,t1.FSID ,t2.FSOURCEFORMID as FFormID,t1.FSTABLENAME, ");
            strSql.AppendLine("case when tt.fbasicunitqty<0 then abs(tt.fbasicunitqty)*-1 else abs(tt.fbasicunitqty) end as FBasicUnitQty ");
            strSql.AppendLine("from t_AR_receivableEntry_LK t1 ");
            //是重取成本的发票
            strSql.AppendFormat("  join {0} tt on t1.FEntryID=tt.FEntryID and tt.FFormID='{1}' ",
                strOutBillTblName, "AR_receivable");
            strSql.AppendLine("  inner join T_META_CONVERTRULE t2 on t1.FRULEID=t2.FID ");
            strSql.AppendFormat("  where t2.FSOURCEFORMID='{0}' and tt.FIsRevit='0' ", strFormID);
            lstExec.Add(new SqlObject(strSql.ToString(), lstPara));
            return lstExec;
        }

        protected List<SqlObject> GetOutStock_UpdateRevit(string strOutBillTblName)
        {
            // Marks unresolved rows whose FFormID is one of the five stock forms as resolved and
            // sets FSTABLENAME to that form's entry table, so SAL_OUTSTOCK gives
            // T_SAL_OUTSTOCKENTRY; the sequence repair reads these names. Other rows keep their
            // FSTABLENAME and stay at '0'.
            List<SqlObject> lstExec = new List<SqlObject>();
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> lstPara = new List<SqlParam>();
            strSql.AppendFormat("update {0} set FIsRevit='1',FSTABLENAME= case when FFormID='SAL_OUTSTOCK' then 'T_SAL_OUTSTOCKENTRY' ", strOutBillTblName);
            strSql.AppendLine("when FFormID='SAL_RETURNSTOCK' then 'T_SAL_RETURNSTOCKENTRY' ");
            strSql.AppendLine("when FFormID='SAL_INITOUTSTOCK' then 'T_SAL_INITOUTSTOCKENTRY' ");
            strSql.AppendLine("when FFormID='STK_TRANSFERIN' then 'T_STK_STKTRANSFERINENTRY' ");
            strSql.AppendLine("when FFormID='STK_TRANSFEROUT' then 'T_STK_STKTRANSFEROUTENTRY' ");
            strSql.AppendLine("else FSTABLENAME end ");
            strSql.AppendLine("where FFormID in ");
            strSql.AppendLine("('SAL_OUTSTOCK','SAL_RETURNSTOCK','SAL_INITOUTSTOCK','STK_TRANSFERIN','STK_TRANSFEROUT') and FIsRevit='0' ");
            lstExec.Add(new SqlObject(strSql.ToString(), lstPara));
            return lstExec;
        }
    }
}
