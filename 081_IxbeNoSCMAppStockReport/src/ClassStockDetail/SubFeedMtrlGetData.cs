/*
 * Supplies the SUB_FEEDMTRL rows of the class stock detail report as two SQL statements, one
 * bounded by qzDateFilter for the full data and one by qcDateFilter for the Qc data. Each joins
 * the header T_SUB_FEEDMTRL to its entries E and to each entry's Q rows, taking dimensions from E
 * but units and quantities from Q. The full statement keeps Q's quantities as stored. The Qc
 * statement negates them only when _bIsInFlag is false, the opposite of the two return readers
 * here. Both are appended to the caller's list with no parameters.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    public class SubFeedMtrlGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// Base initialisation runs first, so the FEntryTable value set here is the one that stays.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            FEntryTable = "T_SUB_FEEDMTRLDATA";
        }

        /// <summary>
        /// Builds the qzDateFilter statement and adds it to lstSql without running it.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();

            // The Q join matches both FID and FENTRYID, so each entry pairs only with its own Q
            // rows. The INNER JOIN drops entries without a Q row and repeats an entry once per
            // matching Q row. Quantities are copied unsigned: FBASESTOCKACTUALQTY 8 lands as 8 in
            // the column named by _sBaseQTY, and the stock-unit column is always 0.
            strSql.AppendFormat(@"{0}
                               SELECT 'SUB_FEEDMTRL' AS FFormId ,               --单据类型(FormId)
                                   -- T.FDATE AS FBillDate ,				--单据日期
                                    E.FMATERIALID AS FMATERIALID ,		--物料ID
                                    T.FStockOrgId AS FSTOCKORGID ,		--库存组织ID
                                    E.FOWNERTYPEID AS FOWNERTYPEID ,		--货主类型ID
                                    E.FOWNERID AS FOWNERID ,				--货主ID
                                    E.FKEEPERTYPEID AS FKEEPERTYPEID ,	--保管者类别ID
                                    E.FKEEPERID AS FKEEPERID ,			--保管者ID
                                    E.FSTOCKID AS FSTOCKID ,				--仓库ID
                                    E.FSTOCKLOCID AS FSTOCKLOCID ,		--仓位
                                    E.FSTOCKSTATUSID AS FSTOCKSTATUSID ,	--库存状态
                                    E.FAUXPROPID AS FAUXPROPID ,		--辅助属性
                                    E.FLOT AS FLOTID ,						--批号
                                    E.FPRODUCEDATE AS FPRODUCTDATE ,		--生产日期
                                    E.FEXPIRYDATE AS FEXPIRYDATE ,		--有效期至
                                    E.FBOMID AS FBOMID ,					--BOMID
                                    E.FMTONO AS FMTONO ,                 --计划跟踪号
                                    Q.FBASEUNITID AS FBASEUNITID ,		--基本单位ID
                                    Q.FUNITID AS FUNITID ,				--库存单位
                                    Q.FSECUNITID AS FSECUNITID ,			--辅助单位
                                    Q.FBASESTOCKACTUALQTY AS {1} ,			--基本单位数量
                                    0 AS {2} ,				--实退数量
                                    Q.FSECACTUALQTY AS {3}			--辅助单位数量
                            FROM T_SUB_FEEDMTRL T
                            INNER JOIN T_SUB_FEEDMTRLENTRY E ON T.FID = E.FID
                            INNER JOIN T_SUB_FEEDMTRLENTRY_Q Q ON E.FID=Q.FID AND E.FENTRYID=Q.FENTRYID ",
                      GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            // Link SQL from the base goes between the FROM clause and WHERE, material before
            // stock.
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            // The date predicate follows WHERE directly and must stand alone.
            strSql.AppendLine(qzDateFilter);
            // comFilter is parenthesised, so an OR inside it cannot escape the date bound.
            strSql.AppendLine($" AND ({comFilter}) ");

            // No parameters are passed because every filter value is already in the SQL text.
            lstSql.Add(new SqlObject(strSql.ToString(), new System.Collections.Generic.List<SqlParam>()));
        }

        /// <summary>
        /// Same query as GetFullSql, but with the GetInsertQcSql prefix, the fixed _qc column names
        /// and qcDateFilter in place of qzDateFilter.
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();

            // With _bIsInFlag true, Q.FBASESTOCKACTUALQTY 8 stays 8; with it false, it becomes -8.
            // Q.FSECACTUALQTY follows the same rule, and FQTY_qc is 0 in both cases.
            strSql.AppendFormat(@"{0}
                               SELECT 'SUB_FEEDMTRL' AS FFormId ,               --单据类型(FormId)
                                   -- T.FDATE AS FBillDate ,				--单据日期
                                    E.FMATERIALID AS FMATERIALID ,		--物料ID
                                    T.FStockOrgId AS FSTOCKORGID ,		--库存组织ID
                                    E.FOWNERTYPEID AS FOWNERTYPEID ,		--货主类型ID
                                    E.FOWNERID AS FOWNERID ,				--货主ID
                                    E.FKEEPERTYPEID AS FKEEPERTYPEID ,	--保管者类别ID
                                    E.FKEEPERID AS FKEEPERID ,			--保管者ID
                                    E.FSTOCKID AS FSTOCKID ,				--仓库ID
                                    E.FSTOCKLOCID AS FSTOCKLOCID ,		--仓位
                                    E.FSTOCKSTATUSID AS FSTOCKSTATUSID ,	--库存状态
                                    E.FAUXPROPID AS FAUXPROPID ,		--辅助属性
                                    E.FLOT AS FLOTID ,						--批号
                                    E.FPRODUCEDATE AS FPRODUCTDATE ,		--生产日期
                                    E.FEXPIRYDATE AS FEXPIRYDATE ,		--有效期至
                                    E.FBOMID AS FBOMID ,					--BOMID
                                    E.FMTONO AS FMTONO ,                 --计划跟踪号
                                    Q.FBASEUNITID AS FBASEUNITID ,		--基本单位ID
                                    Q.FUNITID AS FUNITID ,				--库存单位
                                    Q.FSECUNITID AS FSECUNITID ,			--辅助单位
                                    {1} AS FBASEQTY_qc ,			--基本单位数量
                                    0 AS FQTY_qc ,				--实退数量
                                    {2} AS FSECQTY_qc			--辅助单位数量
                            FROM T_SUB_FEEDMTRL T
                            INNER JOIN T_SUB_FEEDMTRLENTRY E ON T.FID = E.FID
                            INNER JOIN T_SUB_FEEDMTRLENTRY_Q Q ON E.FID=Q.FID AND E.FENTRYID=Q.FENTRYID ",
                    GetInsertQcSql(), _bIsInFlag? "Q.FBASESTOCKACTUALQTY" : "0-Q.FBASESTOCKACTUALQTY",_bIsInFlag ? "Q.FSECACTUALQTY" :"0-Q.FSECACTUALQTY").AppendLine();
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(qcDateFilter);
            strSql.AppendLine($" AND ({comFilter}) ");

            // The Qc statement is added after whatever the caller already placed in lstSql, again
            // with an empty parameter list.
            lstSql.Add(new SqlObject(strSql.ToString(), new System.Collections.Generic.List<SqlParam>()));
        }
    }
}
