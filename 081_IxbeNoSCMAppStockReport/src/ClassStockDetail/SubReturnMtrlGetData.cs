/*
 * Supplies the SUB_RETURNMTRL rows of the class stock detail report as two SQL statements over the
 * header T_SUB_RETURNMTRL, its entries E and the A rows that supply FMTONO. One is bounded by
 * qzDateFilter for the full data and one by qcDateFilter for the Qc data. Every other selected
 * value comes from T or E. As with SP_RETURNMTRL, the full statement always negates quantities,
 * and the Qc statement negates them only when _bIsInFlag is true. Statements are added to the
 * caller's list with empty parameter lists.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    public class SubReturnMtrlGetData : AbstractClassStockDetailGetData
    {
        public override void InitialFullField()
        {
            base.InitialFullField();
            FEntryTable = "T_SUB_RETURNMTRLENTRY";
        }

        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();

            // A is joined on FENTRYID alone, not also on FID, so every A row with the entry's id
            // produces a row, and an entry with no match is dropped by the INNER JOIN. Quantities
            // are negated: FBASEQTY 3 and FSECQty 1 give -3 and -1, with 0 in the stock-unit
            // column.
            strSql.AppendFormat(@"{0}
                               SELECT 'SUB_RETURNMTRL' AS FFormId ,               --单据类型(FormId)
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
                                    A.FMTONO AS FMTONO ,                 --计划跟踪号
                                    E.FBASEUNITID AS FBASEUNITID ,		--基本单位ID
                                    E.FUNITID AS FUNITID ,				--库存单位
                                    E.FSECUNITID AS FSECUNITID ,			--辅助单位
                                    (0-E.FBASEQTY) AS {1} ,			--基本单位数量
                                    0 AS {2} ,				--实退数量
                                    (0-E.FSECQty) AS {3}			--辅助单位数量
                            FROM T_SUB_RETURNMTRL T
                                     INNER JOIN T_SUB_RETURNMTRLENTRY E ON T.FID = E.FID
                                    INNER JOIN T_SUB_RETURNMTRLENTRY_A A ON E.FENTRYID=A.FENTRYID ",
                      GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            // The base's material and stock link SQL is placed after the FROM clause and before
            // WHERE.
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            // qzDateFilter follows WHERE directly, so it must be a complete predicate.
            strSql.AppendLine(qzDateFilter);
            // comFilter is parenthesised so an OR inside it cannot widen the date range.
            strSql.AppendLine($" AND ({comFilter}) ");

            // No parameters are attached because all values are already in the SQL text.
            lstSql.Add(new SqlObject(strSql.ToString(), new System.Collections.Generic.List<SqlParam>()));
        }

        /// <summary>
        /// Same shape as GetFullSql, with the GetInsertQcSql prefix, fixed _qc column names and
        /// qcDateFilter.
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();

            // With _bIsInFlag true, FBASEQTY 3 becomes -3; with it false, it stays 3. FSECQty
            // follows the same rule, and FQTY_qc is 0 in both cases.
            strSql.AppendFormat(@"{0}
                               SELECT 'SUB_RETURNMTRL' AS FFormId ,               --单据类型(FormId)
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
                                    A.FMTONO AS FMTONO ,                 --计划跟踪号
                                    E.FBASEUNITID AS FBASEUNITID ,		--基本单位ID
                                    E.FUNITID AS FUNITID ,				--库存单位
                                    E.FSECUNITID AS FSECUNITID ,			--辅助单位
                                   {1} AS FBaseQty_qc ,			--基本单位数量
                                    0 AS FQTY_qc,				--实退数量
                                    {2} AS FSECQTY_qc			--辅助单位数量
                            FROM T_SUB_RETURNMTRL T
                                     INNER JOIN T_SUB_RETURNMTRLENTRY E ON T.FID = E.FID
                                    INNER JOIN T_SUB_RETURNMTRLENTRY_A A ON E.FENTRYID=A.FENTRYID ",
                    GetInsertQcSql(), _bIsInFlag ? "0-E.FBASEQTY" : "E.FBASEQTY", _bIsInFlag ? "0-E.FSECQty" : "E.FSECQty").AppendLine();
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            // The WHERE clause differs from the full statement only in using qcDateFilter;
            // comFilter is shared.
            strSql.AppendLine(qcDateFilter);
            strSql.AppendLine($" AND ({comFilter}) ");

            // The Qc statement joins the same lstSql the caller passes in, again without
            // parameters.
            lstSql.Add(new SqlObject(strSql.ToString(), new System.Collections.Generic.List<SqlParam>()));
        }
    }
}
