/*
 * Builds the SQL statements that copy transfer-in bill rows from T_STK_STKTRANSFERIN and its entry
 * tables into the stock report's detail and opening-balance tables. InitialFullField must run
 * first, because it points the owner columns at the entry table and builds the sending-side select
 * list that the FVESTONWAY 'A' statements read. GetFullSql then appends up to six SqlObjects to
 * the caller's list in a fixed order: receiving-side rows and their opening sums, sending-side 'A'
 * rows and sums, then receiving-side 'B' rows and sums. Each statement reuses the base class's
 * date and common filter text, with column names swapped by string replacement to target the
 * destination lot or the sending organization and owner.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.App.Data;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 提供分步式调入单抓取库存原始数据的SQL语句
    /// </summary>
    public class StkTransferInGetData : AbstractStockDetailGetData
    {
        #region 字段定义
        ///<summary>
        ///虚拟事务 发货方货主
        ///</summary>
        private string FOutOwnerId = "TSE.FOWNEROUTID";
        ///<summary>
        ///虚拟事务 发货方货主类型
        ///</summary>
        private string FoutOwnerType = "TSE.FOWNERTYPEOUTID";
        /// <summary>
        /// 虚拟事务 发货方库存组织
        /// </summary>
        private string FOutStockOrgId = "TS.FSTOCKOUTORGID";
        ///<summary>
        ///目标批号
        ///</summary>
        private string FDestLOT_TEXT = "TSE.FDESTLOT_TEXT";
        /// <summary>
        /// 虚拟事务全字段关联SQL语句
        /// </summary>
        private string selListFieldOutSql = "";
        #endregion
        #region 关键字段执行初始化
        /// <summary>
        /// Runs the base initialization and then sets the transfer-in specific columns.
        /// selListFieldOutSql stays empty until this runs, and GetVASubDateSql and
        /// GetVASubQcDataSql would then emit a SELECT with no organization or owner columns. With
        /// the field values above, the built list is " TS.FSTOCKOUTORGID AS FSTOCKORGID,
        /// TSE.FOWNERTYPEOUTID AS FOWNERTYPEID, TSE.FOWNEROUTID AS FOWNERID ". It aliases the
        /// sending side under the same names the receiving-side statements use.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();

            // These assignments come after base.InitialFullField so that they override whatever it
            // assigned. GetQcDataSql groups by these two values. The 'A' statements search the
            // common filter for these exact strings and swap in the sending-side columns.
            this.FFullOwnerType = "TSE.FOWNERTYPEID";
            this.FFullOwnerId = "TSE.FOWNERID";

            // FEntryTable is written as a literal into the FENTRYTABLE column by GetVASubDateSql.
            this.FEntryTable = "T_STK_STKTRANSFERINENTRY";//调入单据明细表

            //报表数据源SQL全字段语句
            this.selListFieldOutSql = string.Format(" {0} AS FSTOCKORGID, {1} AS FOWNERTYPEID, {2} AS FOWNERID "
                , this.FOutStockOrgId, this.FoutOwnerType, this.FOutOwnerId);
        }
        #endregion
        #region 重写返回报表库存获取提供SQL（必须）
        /// <summary>
        /// The order of appends fixes the order of the statements in lstSql. Only the three detail
        /// statements consult the dynamic flags. The opening statements for the base, 'A' and 'B'
        /// branches depend on IncludeQcData alone. So turning off IncludeTansInVestData still
        /// leaves the 'A' and 'B' opening sums in the list.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            //基础单据来源
            if (this.GetIncludeTansDataFlag())
            {
                // Receiving-side rows for every bill, split into in or out by FTRANSFERDIRECT.
                this.GetDataSql(lstSql);
            }

            if (this.IncludeQcData)
            {
                //期初
                this.GetQcDataSql(lstSql);
            }

            //加入替代方案虚拟调拨流程分支（未完成的权属转移）
            if (this.GetIncludeVestWayDataFlag())
            {
                //订单模式从调
                this.GetVASubDateSql(lstSql);
            }
            if (this.IncludeQcData)
            {
                //期初
                this.GetVASubQcDataSql(lstSql);
            }
            if (this.GetIncludeVestWayDataFlag())
            {
                //发货方B
                this.GetVBSubDateSql(lstSql);
            }
            if (this.IncludeQcData)
            {
                //期初
                this.GetVBSubQcDataSql(lstSql);
            }
        }
        #endregion
        #region 传递动态参数控制是否获取对应的流程数据
        /// <summary>
        /// Returns true for every report type except the stock bill list. For that list, it returns
        /// false only when extControlFlag holds the key "IncludeTansInData" and Convert.ToBoolean
        /// of its value is false, for example a stored false or the string "false". A null
        /// dictionary or a missing key keeps the default of true.
        /// </summary>
        protected bool GetIncludeTansDataFlag()
        {
            bool isGet = true;
            if (this.ReportType != StockRptCommon.RptType.StockBillList)
            {
                return isGet;
            }
            // The null and ContainsKey checks run before the indexer, so a missing dictionary or
            // key never reaches the lookup.
            if (this.extControlFlag != null && this.extControlFlag.ContainsKey("IncludeTansInData")
                && !Convert.ToBoolean(this.extControlFlag["IncludeTansInData"]))
            {
                isGet = false;
            }
            return isGet;
        }

        /// <summary>
        /// Same rule as GetIncludeTansDataFlag, but it reads the key "IncludeTansInVestData" and
        /// gates the detail statements of both the 'A' and 'B' branches.
        /// </summary>
        protected bool GetIncludeVestWayDataFlag()
        {
            bool isGet = true;
            if (this.ReportType != StockRptCommon.RptType.StockBillList)
            {
                return isGet;
            }
            if (this.extControlFlag != null && this.extControlFlag.ContainsKey("IncludeTansInVestData")
                && !Convert.ToBoolean(this.extControlFlag["IncludeTansInVestData"]))
            {
                isGet = false;
            }
            return isGet;
        }
        #endregion
        #region 获取流程执行的基础明细库存记录SQL语句
        /// <summary>
        /// 获取流程执行的基础明细库存记录SQL语句
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetDataSql(List<SqlObject> lstSql)
        {
            // Builds one INSERT ... SELECT that records each transfer-in entry as a movement at
            // the destination stock, location, status and lot. The direction comes from
            // TS.FTRANSFERDIRECT, which is compared upper-cased, so "general" and "GENERAL" are
            // treated alike.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(this.GetInsertSql());
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(this.SelListFieldSql());//库存组织，货主类型，货主
            strSql.AppendLine(" ,0 AS FORDERBY, ");//排序
            // 'GENERAL' gives 'I'. Any other value, RETURN included, gives 'O'.
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 'I' ");
            strSql.AppendLine(" ELSE 'O' END AS FSTOCKIO, ");//出入库标识
            strSql.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");//单价
            // Return rows carry a negated amount. For example, FAMOUNT 50 on a RETURN bill gives
            // -50, and a null amount gives 0 in either direction.
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-ISNULL(TSE.FAMOUNT,0) ELSE ISNULL(TSE.FAMOUNT,0) END AS FIOAMOUNT, ");//额度
            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");//物料
            strSql.AppendLine(" TS.FBASECURRID AS FCURRID, ");//币别
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");//辅助属性
            strSql.AppendLine(string.Format(" {0} AS FDATE, ", this.FFullDate));//日期
            strSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");//制单日期
            strSql.AppendLine(" ISNULL(TSE.FDESTLOT_TEXT,' ') AS FLOTNO, ");//批号
            strSql.AppendLine(" TSE.FDESTSTOCKID AS FSTOCKID, ");//仓库
            strSql.AppendLine(" 0 AS FDEPARTMENTID, ");//部门
            strSql.AppendLine(" ISNULL(TSE.FDESTSTOCKLOCID,0) AS FSTOCKLOCID, ");//仓位
            strSql.AppendLine(" TSE.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID, ");//库存状态
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FBOMID,");
            strSql.AppendLine(string.Format(" '{0}' AS FFORMID, ", "STK_TRANSFERIN"));//单据类型
            strSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("分步式调入单", "004021030005497", SubSystemType.SCM)));//单据类型名称
            strSql.AppendLine(" TS.FID AS FBILLID, ");//单据内码
            strSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");//单据行内码
            strSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");//单据编号
            strSql.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");//单据类型
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");//业务批号
            strSql.AppendLine(" 0 AS FBASEQCQTY, ");//数量
            strSql.AppendLine(" 0 AS FBASEQCPRICE, ");//单价
            strSql.AppendLine(" 0 AS FSECQCQTY, ");//辅数量
            // Worked case for an entry with FBASEQTY 10. GENERAL gives FBASEINQTY 10 and
            // FBASEOUTQTY 0. RETURN gives FBASEINQTY 0 and FBASEOUTQTY -10. A direction that is
            // neither leaves both at 0 while FSTOCKIO is 'O'.
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FBASEQTY ELSE 0 END AS FBASEINQTY, ");//基本入库数量
            strSql.AppendLine(" 0 AS FBASEINPRICE, ");//基本入库单价
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FSECQTY  ELSE 0 END AS FSECINQTY, ");//辅助入库数量
            // The out quantity is negated, so a return is carried as a negative outflow rather
            // than a positive one.
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN'  THEN (0-TSE.FBASEQTY) ELSE 0 END AS FBASEOUTQTY, ");//基本出库数量
            strSql.AppendLine(" 0 AS FBASEOUTPRICE, ");//基本出库单价
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN'  THEN (0-TSE.FSECQTY) ELSE 0 END AS FSECOUTQTY ");//辅助出库数量
            strSql.AppendLine(" ,TSE.FNOTE AS FNOTE ");//备注
            strSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");//审核日期
            strSql.AppendLine(" ,ISNULL(TSR.FSRCBILLTYPEID,' ') AS FSRCBILLTYPE,ISNULL(TSR.FSRCBILLNO,' ') AS FSRCBILLNO ");//源单类型，源单编号
            strSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");//客户，供应商
            strSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");//创建人，修改人，审核人
            // The receiving-side rows take FSTOCKINFLAG. The 'A' and 'B' rows take FSTOCKOUTFLAG
            // instead.
            strSql.AppendLine(",TSE.FSTOCKINFLAG AS FSTOCKFLAG ");//出入库标识
            //附加单位和数量
            if (this.ReadBillUnitAndQty)
            {
                // Added only when ReadBillUnitAndQty is set. It repeats the same GENERAL/RETURN
                // split in the bill unit, and the extra auxiliary unit comes from the _T table.
                strSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSET.FEXTAUXUNITID AS FAUXUNITID, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FQTY ELSE 0 END AS FINQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSET.FEXTAUXUNITQTY ELSE 0 END AS FAUXINQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-TSE.FQTY ELSE 0 END AS FOUTQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN (0-TSET.FEXTAUXUNITQTY) ELSE 0 END AS FAUXOUTQTY ");
            }
            // The INNER JOINs to the _R and _T tables mean an entry lacking a row in either table
            // produces no report row.
            strSql.AppendLine(" FROM T_STK_STKTRANSFERIN TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY_R TSR ON TSR.FENTRYID=TSE.FENTRYID ");
            strSql.AppendLine(" INNER JOIN  T_STK_STKTRANSFERINENTRY_T TSET ON TSET.FENTRYID=TSE.FENTRYID ");

            #region if else if base.LinkMaterialTable(strSql);
            // LinkMaterialTable adds the base class's material join. The stock table is joined
            // only when the filter refers to it, and the LEFT JOIN keeps entries whose destination
            // stock has no T_BD_STOCK row.
            this.LinkMaterialTable(strSql);
            if (this.FilterIncludeStock())
            {
                strSql.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON TSE.FDESTSTOCKID=TBS.FSTOCKID ");
            }
            #endregion
            strSql.AppendLine(" WHERE ");
            // qzDateFilter bounds the detail period. The opening statements use qcDateFilter
            // instead.
            strSql.AppendLine(this.qzDateFilter);//日期过滤条件
            // string.Replace swaps each occurrence of the base lot column text for
            // TSE.FDESTLOT_TEXT, so a lot condition tests the lot received into the destination
            // stock. As a plain text replace, it changes the text wherever it appears in the
            // filter.
            strSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter.Replace(FLotNo, FDestLOT_TEXT)));//其他过滤条件，替换批号替换为调入的目标批号
            // Drops bills whose FISGENFORIOS is '1'. The next condition limits rows to bills whose
            // FOBJECTTYPEID is STK_TRANSFERIN.
            strSql.AppendLine(" AND (TS.FISGENFORIOS<>'1') ");
            // AppendFormat adds no line break. Every following fragment begins with a space, so
            // the SQL tokens stay separated.
            strSql.AppendFormat(" AND (TS.FOBJECTTYPEID='{0}')"
                , "STK_TRANSFERIN");//标准单据
            // When bnoInnerTrans is set, InnerOrgTransfer bills are excluded; the same check
            // repeats in every statement of this class.
            if (bnoInnerTrans)
            {//内部调拨类型是否生成收发记录:否
                strSql.AppendLine(" AND TS.FTransferBizType <> 'InnerOrgTransfer' ");
            }
            //收发明细特殊控制
            if (this.ReportType == StockRptCommon.RptType.StockBillList)
            {
                // Only the bill list gets the raw TansInFilter condition. The VA and VB statements
                // never append it.
                strSql.AppendLine(string.Format(" {0} ", this.GetSpecialControlFilterStr()));
            }
            // Every value is inlined in the text, so the SqlObject carries an empty parameter
            // list.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }
        #endregion
        #region 获取流程执行的基础期初记录SQL语句
        /// <summary>
        /// 获取流程执行的基础期初记录SQL语句
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            // Sums entry quantities dated before the report period into one opening row per
            // grouping key, written through GetInsertQcSql. Quantities are summed as stored with
            // no GENERAL/RETURN split, and FSTOCKIO is fixed to 'I'.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(this.GetInsertQcSql());
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(this.QCSelListFieldSql());//库存组织，货主类型，货主
            strSql.AppendLine(string.Format(", {0} AS FDATE, ", this.FFullDate));//日期
            // -200 is a lower sort key than the 0 given to the detail rows.
            strSql.AppendLine(" -200 AS FORDERBY, ");//排序
            strSql.AppendLine(" 'I' AS FSTOCKIO, ");//出入库标识
            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");//物料
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");//辅助属性
            strSql.AppendLine(" ISNULL(TSE.FDESTLOT_TEXT,' ') AS FLOTNO, ");//批号
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");//业务批号
            strSql.AppendLine(" TSE.FDESTSTOCKID AS FSTOCKID, ");//仓库
            strSql.AppendLine(" ISNULL(TSE.FDESTSTOCKLOCID,0) AS FSTOCKLOCID, ");//仓位
            strSql.AppendLine(" TSE.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID, ");//库存状态
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FBOMID,");
            // For example, two entries of 5 and 3 that share every grouping key yield one row with
            // FBASEQCQTY 8.
            strSql.AppendLine(" SUM(TSE.FBASEQTY) AS FBASEQCQTY, ");//基本期初数量
            strSql.AppendLine(" SUM(TSE.FSECQTY) AS FSECQCQTY ");//辅助期初数量
            strSql.AppendLine(" FROM T_STK_STKTRANSFERIN TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            #region if else if base.LinkMaterialTable(strSql);
            this.LinkMaterialTable(strSql);
            if (this.FilterIncludeStock())
            {
                // This is an INNER JOIN, so when the stock filter is active, entries whose
                // destination stock has no T_BD_STOCK row are left out of the opening sum.
                strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TSE.FDESTSTOCKID=TBS.FSTOCKID ");
            }
            #endregion
            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(this.qcDateFilter);//日期过滤条件
            // Same destination-lot swap as the detail statement.
            strSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter.Replace(FLotNo, FDestLOT_TEXT)));//其他过滤条件，替换批号替换为调入的目标批号
            strSql.AppendLine(" AND (TS.FISGENFORIOS<>'1') ");
            strSql.AppendFormat(" AND (TS.FOBJECTTYPEID='{0}')"
                , "STK_TRANSFERIN");//标准单据
            if (bnoInnerTrans)
            {//内部调拨类型是否生成收发记录:否
                strSql.AppendLine(" AND TS.FTransferBizType <> 'InnerOrgTransfer' ");
            }
            // The GROUP BY must cover every non-aggregated select expression. The organization and
            // owner columns come from QCSelListFieldSql, so a change there needs a matching change
            // here. FFullDate closes the list because it is also selected as FDATE.
            strSql.AppendLine(string.Format(" GROUP BY TS.FSTOCKORGID,{0},{1},TSE.FMATERIALID,ISNULL(TSE.FAUXPROPID,0), "
                , this.FFullOwnerType, this.FFullOwnerId));
            strSql.AppendLine(" ISNULL(TSE.FDESTLOT_TEXT,' '),ISNULL(TSE.FMTONO, ' '),TSE.FDESTSTOCKID,ISNULL(TSE.FDESTSTOCKLOCID,0),TSE.FDESTSTOCKSTATUSID ");
            strSql.AppendLine(" , TSE.FKEEPERTYPEID, TSE.FKEEPERID, TSE.FPRODUCEDATE, TSE.FEXPIRYDATE, TSE.FBOMID,");
            strSql.AppendLine(this.FFullDate);

            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        #endregion
        #region 获取替代方案发货方为A的流程执行的基础明细库存记录
        
        /// <summary>
        /// 获取替代方案发货方为A的流程执行的基础明细库存记录
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetVASubDateSql(List<SqlObject> lstSql)
        {
            // For bills with FVESTONWAY 'A', records a negative receipt at the sending side. The
            // row uses the sending organization and owner together with the source material,
            // stock, location, status, lot and MTO number. Example: FBASEQTY 10 with
            // FBASEPATHLOSSQTY 2 gives FBASEINQTY -12, FIOAMOUNT is -FAMOUNT, and FSTOCKIO stays
            // 'I'. No direction test is made, so every matched entry is treated alike.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(this.GetInsertSql());
            strSql.AppendLine(" SELECT ");
            // selListFieldOutSql is filled only by InitialFullField.
            strSql.AppendLine(this.selListFieldOutSql);//库存组织，货主类型，货主
            // The entry table name is inlined as a literal. FBILLENTRYID takes the base class's
            // FEntryIdKey expression.
            strSql.AppendLine(string.Format(" , '{0}' AS FENTRYTABLE, ", FEntryTable));
            strSql.AppendLine(string.Format(" {0} AS FBILLENTRYID ", FEntryIdKey));
            strSql.AppendLine(" ,0 AS FORDERBY, ");//排序
            strSql.AppendLine(" 'I' AS FSTOCKIO, ");//出入库标识
            strSql.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");//单价
            strSql.AppendLine(" 0-ISNULL(TSE.FAMOUNT,0) AS FIOAMOUNT, ");//额度
            strSql.AppendLine(" TSE.FSRCMATERIALID AS FMATERIALID, ");//物料
            strSql.AppendLine(" TS.FBASECURRID AS FCURRID, ");//币别
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");//辅助属性
            strSql.AppendLine(string.Format(" {0} AS FDATE, ", this.FFullDate));//日期
            strSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");//制单日期
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");//批号
            strSql.AppendLine(" TSE.FSRCSTOCKID AS FSTOCKID, ");//仓库
            strSql.AppendLine(" 0 AS FDEPARTMENTID, ");//部门
            strSql.AppendLine(" ISNULL(TSE.FSRCSTOCKLOCID,0) AS FSTOCKLOCID, ");//仓位
            strSql.AppendLine(" TSE.FSRCSTOCKSTATUSID AS FSTOCKSTATUSID, ");//库存状态
            strSql.AppendLine(" TSE.FKEEPERTYPEOUTID AS FKEEPERTYPEID,TSE.FKEEPEROUTID AS FKEEPERID,TSE.FSRCPRODUCEDATE AS FPRODUCEDATE,TSE.FSRCEXPIRYDATE AS FEXPIRYDATE,TSE.FSRCBOMID AS FBOMID,");
            strSql.AppendLine(string.Format(" '{0}' AS FFORMID, ", "STK_TRANSFERIN"));//单据类型
            strSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("分步式调入单", "004021030005497", SubSystemType.SCM)));//单据类型名称
            strSql.AppendLine(" TS.FID AS FBILLID, ");//单据内码
            strSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");//单据行内码
            strSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");//单据编号
            strSql.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");//虚拟调拨单单据类型
            strSql.AppendLine(" ISNULL(TSE.FSRCMTONO, ' ') AS FMTONO, ");//业务批号
            strSql.AppendLine(" 0 AS FBASEQCQTY, ");//数量
            strSql.AppendLine(" 0 AS FBASEQCPRICE, ");//单价
            strSql.AppendLine(" 0 AS FSECQCQTY, ");//辅数量
            // Path loss is added before the negation, so the quantity removed includes what was
            // lost in transit.
            strSql.AppendLine(" 0-TSE.FBASEQTY-TSET.FBASEPATHLOSSQTY AS FBASEINQTY, ");//基本入库数量
            strSql.AppendLine(" 0 AS FBASEINPRICE, ");//基本入库单价
            strSql.AppendLine(" 0-TSE.FSECQTY-TSET.FSECPATHLOSSQTY AS FSECINQTY, ");//辅助入库数量
            strSql.AppendLine(" 0 AS FBASEOUTQTY, ");//基本出库数量
            strSql.AppendLine(" 0 AS FBASEOUTPRICE, ");//基本出库单价
            strSql.AppendLine(" 0 AS FSECOUTQTY ");//辅助出库数量
            strSql.AppendLine(" ,TSE.FNOTE AS FNOTE ");//备注
            strSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");//审核日期
            strSql.AppendLine(" ,ISNULL(TSR.FSRCBILLTYPEID,' ') AS FSRCBILLTYPE,ISNULL(TSR.FSRCBILLNO,' ') AS FSRCBILLNO ");//源单类型，源单编号
            strSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");//客户，供应商
            strSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");//创建人，修改人，审核人
            strSql.AppendLine(",TSE.FSTOCKOUTFLAG AS FSTOCKFLAG ");//出入库标识
            //附加单位和数量
            if (this.ReadBillUnitAndQty)
            {
                // The bill-unit columns follow the same rule: FINQTY is -FQTY-FPATHLOSSQTY and
                // FAUXINQTY is -FEXTAUXUNITQTY-FWAYAUXUNITQTY, while the out quantities stay 0.
                strSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSET.FEXTAUXUNITID AS FAUXUNITID,0 - TSE.FQTY - TSET.FPATHLOSSQTY AS FINQTY,0 - TSET.FEXTAUXUNITQTY - TSET.FWAYAUXUNITQTY AS FAUXINQTY,0 AS FOUTQTY, 0 AS FAUXOUTQTY ");
            }
            strSql.AppendLine(" FROM T_STK_STKTRANSFERIN TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY_T TSET ON TSE.FENTRYID=TSET.FENTRYID ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY_R TSR ON TSR.FENTRYID=TSE.FENTRYID ");

            #region if else if base.LinkMaterialTable(strSql);
            // Instead of calling LinkMaterialTable, this joins T_BD_MATERIAL on FSRCMATERIALID, so
            // a material condition tests the source material that is selected as FMATERIALID here.
            if (this.FilterIncludeMaterial())
            {
                strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TSE.FSRCMATERIALID=TM.FMATERIALID ");
            }
            if (this.FilterIncludeStock())
            {
                // The stock join also uses the source stock, matching the FSTOCKID column of these
                // rows.
                strSql.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON TSE.FSRCSTOCKID=TBS.FSTOCKID ");
            }
            #endregion
            strSql.AppendLine(" WHERE ");
            // The organization column text in the date filter is swapped for TS.FSTOCKOUTORGID.
            strSql.AppendLine(this.qzDateFilter.Replace(this.FFullStockOrgId, this.FOutStockOrgId));//日期过滤条件
            // Three replacements swap the receiving organization, owner type and owner texts for
            // their sending-side columns, so the user's organization and owner conditions select
            // by sender. The lot column is not swapped in this statement.
            strSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter.Replace(this.FFullStockOrgId, this.FOutStockOrgId).Replace(this.FFullOwnerType, this.FoutOwnerType)
                .Replace(this.FFullOwnerId, this.FOutOwnerId)));//其他过滤条件，替换为调出的目标组织
            // FVESTONWAY 'A' limits the rows to this branch.
            strSql.AppendLine(" AND (TS.FISGENFORIOS<>'1') AND TS.FVESTONWAY ='A' ");
            strSql.AppendFormat(" AND (TS.FOBJECTTYPEID='{0}')"
                , "STK_TRANSFERIN");//标准单据
            if (bnoInnerTrans)
            {//内部调拨类型是否生成收发记录:否
                strSql.AppendLine(" AND TS.FTransferBizType <> 'InnerOrgTransfer' ");
            }
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }
        #endregion
        #region 获取替代方案发货方为A的流程执行的基础期初记录SQL语句
        /// <summary>
        /// 获取替代方案发货方为A的流程执行的基础期初记录SQL语句
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetVASubQcDataSql(List<SqlObject> lstSql)
        {
            // Opening sums for the 'A' branch, negated and grouped by the sending-side keys. For
            // example, entries with (FBASEQTY 10, path loss 2) and (5, 0) under the same keys give
            // FBASEQCQTY -17.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(this.GetInsertQcSql());
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(this.selListFieldOutSql);//库存组织，货主类型，货主
            strSql.AppendLine(string.Format(", {0} AS FDATE, ", this.FFullDate));//日期
            strSql.AppendLine(" -200 AS FORDERBY, ");//排序
            strSql.AppendLine(" 'I' AS FSTOCKIO, ");//出入库标识
            strSql.AppendLine(" TSE.FSRCMATERIALID AS FMATERIALID, ");//物料
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");//辅助属性
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");//批号
            strSql.AppendLine(" ISNULL(TSE.FSRCMTONO, ' ') AS FMTONO, ");//业务批号
            strSql.AppendLine(" TSE.FSRCSTOCKID AS FSTOCKID, ");//仓库
            strSql.AppendLine(" ISNULL(TSE.FSRCSTOCKLOCID,0) AS FSTOCKLOCID, ");//仓位
            strSql.AppendLine(" TSE.FSRCSTOCKSTATUSID AS FSTOCKSTATUSID, ");//库存状态
            strSql.AppendLine(" TSE.FKEEPERTYPEOUTID AS FKEEPERTYPEID,TSE.FKEEPEROUTID AS FKEEPERID,TSE.FSRCPRODUCEDATE AS FPRODUCEDATE,TSE.FSRCEXPIRYDATE AS FEXPIRYDATE,TSE.FSRCBOMID AS FBOMID,");
            strSql.AppendLine(" SUM(0-TSE.FBASEQTY-TSET.FBASEPATHLOSSQTY) AS FBASEQCQTY, ");//基本期初数量
            strSql.AppendLine(" SUM(0-TSE.FSECQTY-TSET.FSECPATHLOSSQTY) AS FSECQCQTY ");//辅助期初数量
            strSql.AppendLine(" FROM T_STK_STKTRANSFERIN TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY_T TSET ON TSE.FENTRYID=TSET.FENTRYID ");
            #region if else if base.LinkMaterialTable(strSql);
            // Same source-material join as in GetVASubDateSql, so material conditions test
            // FSRCMATERIALID.
            if (this.FilterIncludeMaterial())
            {
                strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TSE.FSRCMATERIALID=TM.FMATERIALID ");
            }
            if (this.FilterIncludeStock())
            {
                // This is an INNER JOIN on the source stock, so entries without a matching
                // T_BD_STOCK row are dropped when the stock filter is active.
                strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TSE.FSRCSTOCKID=TBS.FSTOCKID ");
            }
            #endregion
            strSql.AppendLine(" WHERE ");
            // qcDateFilter is used as is, without the organization swap applied in
            // GetVASubDateSql.
            strSql.AppendLine(this.qcDateFilter);//日期过滤条件
            strSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter.Replace(this.FFullStockOrgId, this.FOutStockOrgId).Replace(this.FFullOwnerType, this.FoutOwnerType)
                .Replace(this.FFullOwnerId, this.FOutOwnerId)));//其他过滤条件，替换为调出的目标组织
            strSql.AppendLine(" AND (TS.FISGENFORIOS<>'1') AND TS.FVESTONWAY ='A' ");
            strSql.AppendFormat(" AND (TS.FOBJECTTYPEID='{0}')"
                , "STK_TRANSFERIN");//标准单据
            if (bnoInnerTrans)
            {//内部调拨类型是否生成收发记录:否
                strSql.AppendLine(" AND TS.FTransferBizType <> 'InnerOrgTransfer' ");
            }
            // Groups by the same sending-side columns that selListFieldOutSql selects, plus the
            // source-side entry columns and FFullDate.
            strSql.AppendLine(string.Format(" GROUP BY {0},{1},{2},TSE.FSRCMATERIALID,ISNULL(TSE.FAUXPROPID,0), "
                , this.FOutStockOrgId, this.FoutOwnerType, this.FOutOwnerId));
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' '),ISNULL(TSE.FSRCMTONO, ' '),TSE.FSRCSTOCKID,ISNULL(TSE.FSRCSTOCKLOCID,0),TSE.FSRCSTOCKSTATUSID ");
            strSql.AppendLine(" ,TSE.FKEEPERTYPEOUTID,TSE.FKEEPEROUTID,TSE.FSRCPRODUCEDATE,TSE.FSRCEXPIRYDATE,TSE.FSRCBOMID,");
            strSql.AppendLine(this.FFullDate);
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }
        #endregion
        #region 获取替代方案发货方为B的流程执行的基础明细库存记录
        /// <summary>
        /// 获取替代方案发货方为B的流程执行的基础明细库存记录
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetVBSubDateSql(List<SqlObject> lstSql)
        {
            // For bills with FVESTONWAY 'B', records a negative receipt on the receiving side. The
            // row uses the receiving organization and owner with the destination stock, location
            // and lot. Example: FBASEQTY 10 plus FBASEPATHLOSSQTY 2 gives FBASEINQTY -12, and the
            // amount is negated.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(this.GetInsertSql());
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(this.SelListFieldSql());//库存组织，货主类型，货主
            strSql.AppendLine(" ,0 AS FORDERBY, ");//排序
            strSql.AppendLine(" 'I' AS FSTOCKIO, ");//出入库标识
            strSql.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");//单价
            strSql.AppendLine(" 0-ISNULL(TSE.FAMOUNT,0) AS FIOAMOUNT, ");//额度
            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");//物料
            strSql.AppendLine(" TS.FBASECURRID AS FCURRID, ");//币别
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");//辅助属性
            strSql.AppendLine(string.Format(" {0} AS FDATE, ", this.FFullDate));//日期
            strSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");//制单日期
            strSql.AppendLine(" ISNULL(TSE.FDESTLOT_TEXT,' ') AS FLOTNO, ");//批号
            strSql.AppendLine(" TSE.FDESTSTOCKID AS FSTOCKID, ");//仓库
            strSql.AppendLine(" 0 AS FDEPARTMENTID, ");//部门
            strSql.AppendLine(" ISNULL(TSE.FDESTSTOCKLOCID,0) AS FSTOCKLOCID, ");//仓位
            // The stock status is taken from FSRCSTOCKSTATUSID here, while GetDataSql takes
            // FDESTSTOCKSTATUSID.
            strSql.AppendLine(" TSE.FSRCSTOCKSTATUSID AS FSTOCKSTATUSID, ");//库存状态
            strSql.AppendLine(" TSE.FKEEPERTYPEID ,TSE.FKEEPERID ,TSE.FPRODUCEDATE ,TSE.FEXPIRYDATE ,TSE.FBOMID,");
            strSql.AppendLine(string.Format(" '{0}' AS FFORMID, ", "STK_TRANSFERIN"));//单据类型
            strSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("分步式调入单", "004021030005497", SubSystemType.SCM)));//单据类型名称
            strSql.AppendLine(" TS.FID AS FBILLID, ");//单据内码
            strSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");//单据行内码
            strSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");//单据编号
            strSql.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");//虚拟调拨单单据类型
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");//业务批号
            strSql.AppendLine(" 0 AS FBASEQCQTY, ");//数量
            strSql.AppendLine(" 0 AS FBASEQCPRICE, ");//单价
            strSql.AppendLine(" 0 AS FSECQCQTY, ");//辅数量
            strSql.AppendLine(" 0-TSE.FBASEQTY-TSET.FBASEPATHLOSSQTY AS FBASEINQTY, ");//基本入库数量
            strSql.AppendLine(" 0 AS FBASEINPRICE, ");//基本入库单价
            strSql.AppendLine(" 0-TSE.FSECQTY-TSET.FSECPATHLOSSQTY AS FSECINQTY, ");//辅助入库数量
            strSql.AppendLine(" 0 AS FBASEOUTQTY, ");//基本出库数量
            strSql.AppendLine(" 0 AS FBASEOUTPRICE, ");//基本出库单价
            strSql.AppendLine(" 0 AS FSECOUTQTY ");//辅助出库数量
            strSql.AppendLine(" ,TSE.FNOTE AS FNOTE ");//备注
            strSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");//审核日期
            strSql.AppendLine(" ,ISNULL(TSR.FSRCBILLTYPEID,' ') AS FSRCBILLTYPE,ISNULL(TSR.FSRCBILLNO,' ') AS FSRCBILLNO ");//源单类型，源单编号
            strSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");//客户供应商
            strSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");//创建人，修改人，审核人
            strSql.AppendLine(",TSE.FSTOCKOUTFLAG AS FSTOCKFLAG ");
            //附加单位和数量
            if (this.ReadBillUnitAndQty)
            {
                // Bill-unit quantities are negated with path loss added, as in the 'A' branch.
                strSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSET.FEXTAUXUNITID AS FAUXUNITID,0 - TSE.FQTY - TSET.FPATHLOSSQTY AS FINQTY,0 - TSET.FEXTAUXUNITQTY - TSET.FWAYAUXUNITQTY AS FAUXINQTY,0 AS FOUTQTY, 0 AS FAUXOUTQTY ");
            }
            strSql.AppendLine(" FROM T_STK_STKTRANSFERIN TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY_T TSET ON TSE.FENTRYID=TSET.FENTRYID ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY_R TSR ON TSR.FENTRYID=TSE.FENTRYID ");
            #region if else if base.LinkMaterialTable(strSql);
            this.LinkMaterialTable(strSql);
            if (this.FilterIncludeStock())
            {
                strSql.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON TSE.FDESTSTOCKID=TBS.FSTOCKID ");
            }
            #endregion
            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(this.qzDateFilter);//日期过滤条件
            // Only the lot column text is swapped; organization and owner conditions keep their
            // receiving-side meaning.
            strSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter.Replace(FLotNo, FDestLOT_TEXT)));//其他过滤条件，替换批号替换为调入的目标批号
            // FVESTONWAY 'B' limits the rows to this branch.
            strSql.AppendLine(" AND (TS.FISGENFORIOS<>'1') AND TS.FVESTONWAY ='B' ");
            strSql.AppendFormat(" AND (TS.FOBJECTTYPEID='{0}')"
                , "STK_TRANSFERIN");//标准单据
            if (bnoInnerTrans)
            {//内部调拨类型是否生成收发记录:否
                strSql.AppendLine(" AND TS.FTransferBizType <> 'InnerOrgTransfer' ");
            }
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }
        #endregion
        #region 获取替代方案发货方为B的流程执行的基础期初记录SQL语句
        /// <summary>
        /// 获取替代方案发货方为B的流程执行的基础期初记录SQL语句
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetVBSubQcDataSql(List<SqlObject> lstSql)
        {
            // Opening sums for the 'B' branch. Example: entries (10, loss 2) and (5, loss 0) under
            // the same receiving-side keys give FBASEQCQTY -17.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(this.GetInsertQcSql());
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(this.QCSelListFieldSql());//库存组织，货主类型，货主
            strSql.AppendLine(string.Format(", {0} AS FDATE, ", this.FFullDate));//日期
            strSql.AppendLine(" -200 AS FORDERBY, ");//排序
            strSql.AppendLine(" 'I' AS FSTOCKIO, ");//出入库标识
            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");//物料
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");//辅助属性
            strSql.AppendLine(" ISNULL(TSE.FDESTLOT_TEXT,' ') AS FLOTNO, ");//批号
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");//业务批号
            strSql.AppendLine(" TSE.FDESTSTOCKID AS FSTOCKID, ");//仓库
            strSql.AppendLine(" ISNULL(TSE.FDESTSTOCKLOCID,0) AS FSTOCKLOCID, ");//仓位
            // As in GetVBSubDateSql, the status comes from the source status column, and the GROUP
            // BY below uses the same expression.
            strSql.AppendLine(" TSE.FSRCSTOCKSTATUSID AS FSTOCKSTATUSID, ");//库存状态
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FBOMID,");
            strSql.AppendLine(" SUM(0-TSE.FBASEQTY-TSET.FBASEPATHLOSSQTY) AS FBASEQCQTY, ");//基本期初数量
            strSql.AppendLine(" SUM(0-TSE.FSECQTY-TSET.FSECPATHLOSSQTY) AS FSECQCQTY ");//辅助期初数量
            strSql.AppendLine(" FROM T_STK_STKTRANSFERIN TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFERINENTRY_T TSET ON TSE.FENTRYID=TSET.FENTRYID ");
            #region if else if base.LinkMaterialTable(strSql);
            this.LinkMaterialTable(strSql);
            if (this.FilterIncludeStock())
            {
                // This is a LEFT JOIN, whereas GetQcDataSql and GetVASubQcDataSql use an INNER
                // JOIN for the stock table.
                strSql.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON TSE.FDESTSTOCKID=TBS.FSTOCKID ");
            }
            #endregion
            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(this.qcDateFilter);//日期过滤条件
            strSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter.Replace(FLotNo, FDestLOT_TEXT)));//其他过滤条件，替换批号替换为调入的目标批号
            strSql.AppendLine(" AND (TS.FISGENFORIOS<>'1') AND TS.FVESTONWAY ='B' ");
            strSql.AppendFormat(" AND (TS.FOBJECTTYPEID='{0}')"
                , "STK_TRANSFERIN");//标准单据
            if (bnoInnerTrans)
            {//内部调拨类型是否生成收发记录:否
                strSql.AppendLine(" AND TS.FTransferBizType <> 'InnerOrgTransfer' ");
            }
            // Groups by the base stock organization text and the owner columns set in
            // InitialFullField, which must match what QCSelListFieldSql selects.
            strSql.AppendLine(string.Format(" GROUP BY {0},{1},{2},TSE.FMATERIALID,ISNULL(TSE.FAUXPROPID,0), "
                , this.FFullStockOrgId, this.FFullOwnerType, this.FFullOwnerId));
            strSql.AppendLine(" ISNULL(TSE.FDESTLOT_TEXT,' '),ISNULL(TSE.FMTONO, ' '),TSE.FDESTSTOCKID,ISNULL(TSE.FDESTSTOCKLOCID,0),TSE.FSRCSTOCKSTATUSID ");
            strSql.AppendLine(" ,TSE.FKEEPERTYPEID, TSE.FKEEPERID, TSE.FPRODUCEDATE, TSE.FEXPIRYDATE, TSE.FBOMID,");
            strSql.AppendLine(this.FFullDate);

            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        #endregion
        #region 获取交易跟踪表传递参数的转入批号

        /// <summary>
        /// 获取交易跟踪表传递参数的转入批号
        /// </summary>
        /// <returns></returns>
        private string GetSpecialControlFilterStr()
        {
            // Returns an empty string unless the report is the stock bill list and extControlFlag
            // holds "TansInFilter". In that case it returns " AND (value)".
            string specialControlFilter = "";
            if (this.ReportType != StockRptCommon.RptType.StockBillList)
            {
                return specialControlFilter;
            }
            if (this.extControlFlag != null && this.extControlFlag.ContainsKey("TansInFilter"))
            {
                // The value is inserted into the SQL verbatim with no quoting, so it must already
                // be a valid condition over the aliases TS, TSE, TSR and TSET. An empty value
                // would give " AND ()", which is not valid SQL.
                specialControlFilter = string.Format(" AND ({0})", Convert.ToString(this.extControlFlag["TansInFilter"]));
            }
            return specialControlFilter;
        }
        #endregion
    }
}
