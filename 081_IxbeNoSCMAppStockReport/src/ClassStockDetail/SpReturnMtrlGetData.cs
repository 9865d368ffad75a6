/*
 * Supplies the SP_RETURNMTRL rows of the class stock detail report as two SQL statements over the
 * header T_SP_ReturnMtrl joined to its entries. One is bounded by qzDateFilter for the full data
 * and one by qcDateFilter for the Qc data. Each starts with the prefix from GetInsertSql or
 * GetInsertQcSql, then the same dimension columns, the base class's material and stock link SQL,
 * and the date filter with comFilter. The full statement always negates the quantities, while the
 * Qc statement negates them only when _bIsInFlag is true.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    public class SpReturnMtrlGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// Runs the base initialisation first and then sets FEntryTable, so this name is the one
        /// left in place. It is the same entry table joined as E in both statements.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            FEntryTable = "T_SP_ReturnMtrlENTRY";
        }

        /// <summary>
        /// Builds the qzDateFilter statement and adds it to lstSql without running it.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();

            // {0} is the prefix from GetInsertSql, and {1} to {3} are the base's quantity column
            // names. Base and secondary quantities are negated and the stock-unit quantity is
            // always 0, so an entry with FBASEQTY 5 and FSECSTOCKQTY 2 yields -5, 0 and -2. The
            // trailing AppendLine starts the link SQL on a new line after the last join.
            strSql.AppendFormat(@"{0}
                                  SELECT  'SP_RETURNMTRL' AS FFormId ,		--单据类型(FormId)
                                            --T.FDATE AS FBillDate ,			--单据日期
                                            E.FMATERIALID ,					--物料ID
                                            T.FStockOrgId ,					--库存组织ID
                                            E.FOWNERTYPEID ,					--货主类型ID
                                            E.FOWNERID ,						--货主ID
                                            E.FKEEPERTYPEID ,				--保管者类别ID
                                            E.FKEEPERID ,					--保管者ID
                                            E.FSTOCKID ,						--仓库ID
                                            E.FSTOCKLOCID ,					--仓位
                                            E.FSTOCKSTATUSID ,				--库存状态
                                            E.FAUXPROPID ,					--辅助属性
                                            E.FLOT AS FLOTID,					--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID ,
                                            E.FSECUNITID AS FSECUNITID ,		--辅助单位
                                            (0-E.FBASEQTY) AS {1},					--基本单位数量
                                            0 AS {2},
                                            (0-E.FSECSTOCKQTY) AS {3}		--辅助单位数量
                                    FROM    T_SP_ReturnMtrl T
                                            INNER JOIN T_SP_ReturnMtrlENTRY E ON T.FID = E.FID",
                         GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            // The base's material and stock link SQL goes after the FROM clause and before WHERE,
            // material first.
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE  ");
            // qzDateFilter follows WHERE with no connector, so it has to be a complete predicate
            // by itself.
            strSql.AppendLine(qzDateFilter);
            // comFilter is wrapped in parentheses so an OR inside it stays grouped and cannot
            // bypass the date condition.
            strSql.AppendLine($" AND ({comFilter}) ");

            // The parameter list is empty because the filters and column names are already written
            // into the SQL text.
            lstSql.Add(new SqlObject(strSql.ToString(), new System.Collections.Generic.List<SqlParam>()));
        }

        /// <summary>
        /// Mirrors GetFullSql with the GetInsertQcSql prefix, fixed _qc column names and
        /// qcDateFilter; the two WHERE clauses differ only in the date filter.
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();

            // With _bIsInFlag true the quantities are negated, otherwise taken as stored, so
            // FBASEQTY 5 gives -5 or 5. FSECSTOCKQTY follows the same rule, and FQTY_qc is 0
            // either way.
            strSql.AppendFormat(@"{0}
                                  SELECT  'SP_RETURNMTRL' AS FFormId ,		--单据类型(FormId)
                                            --T.FDATE AS FBillDate ,			--单据日期
                                            E.FMATERIALID ,					--物料ID
                                            T.FStockOrgId ,					--库存组织ID
                                            E.FOWNERTYPEID ,					--货主类型ID
                                            E.FOWNERID ,						--货主ID
                                            E.FKEEPERTYPEID ,				--保管者类别ID
                                            E.FKEEPERID ,					--保管者ID
                                            E.FSTOCKID ,						--仓库ID
                                            E.FSTOCKLOCID ,					--仓位
                                            E.FSTOCKSTATUSID ,				--库存状态
                                            E.FAUXPROPID ,					--辅助属性
                                            E.FLOT AS FLOTID,					--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID ,
                                            E.FSECUNITID AS FSECUNITID ,		--辅助单位
                                            {1} AS FBaseQty_qc,					--基本单位数量
                                            0 AS FQTY_qc,
                                            {2} AS FSECQTY_qc		--辅助单位数量
                                    FROM    T_SP_ReturnMtrl T
                                            INNER JOIN T_SP_ReturnMtrlENTRY E ON T.FID = E.FID",
                        GetInsertQcSql(), _bIsInFlag ? "0-E.FBASEQTY":"E.FBASEQTY", _bIsInFlag ? "0-E.FSECSTOCKQTY":"E.FSECSTOCKQTY").AppendLine();
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(qcDateFilter);
            strSql.AppendLine($" AND ({comFilter}) ");

            lstSql.Add(new SqlObject(strSql.ToString(), new System.Collections.Generic.List<SqlParam>()));
        }
    }
}
