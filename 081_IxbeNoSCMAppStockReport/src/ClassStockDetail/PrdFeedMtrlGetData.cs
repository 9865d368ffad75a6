/*
 * Builds the SQL that feeds production material issue (or return) lines into the stock detail
 * report. It produces two statements: one for movement data and one for opening/closing balances.
 * Each statement puts whatever GetInsertSql or GetInsertQcSql returns ahead of a SELECT over
 * header T, entry E and quantity table Q. It then adds the base material join, the stock join, a
 * date filter and comFilter, and appends the result to the caller's list. Column names, date
 * filters and comFilter are base-class fields read here, so they have to be set before the SQL is
 * built.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// 生产领料（退料）
    /// </summary>
    public class PrdFeedMtrlGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// Keeps the base initialisation and then names T_PRD_FEEDMTRLDATA as the entry table;
        /// because it is assigned after the base call, this value replaces any the base set.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            FEntryTable = "T_PRD_FEEDMTRLDATA";
        }

        /// <summary>
        /// 获取全面数据Sql语句
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();
            // Placeholders {1} and {3} take the base-class column names for base and auxiliary
            // quantity, so the SELECT lines up with the insert prefix in {0}. The stock-unit
            // quantity {2} is always 0 here. Units and quantities come from Q, not E. The join on
            // both FID and FENTRYID ties each entry to its own quantity row, and the inner join
            // drops entries with no Q row.
            strSql.AppendFormat(@"{0}
                         SELECT 'PRD_FEEDMTRL' AS FFormId ,               --单据类型(FormId)
                                    --T.FDATE AS FBillDate ,				--单据日期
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
                                    E.FLOT AS FLotID ,					--批号
                                    E.FPRODUCEDATE AS FPRODUCTDATE ,		--生产日期
                                    E.FEXPIRYDATE AS FEXPIRYDATE ,		--有效期至
                                    E.FBOMID AS FBOMID ,				--BOMID
                                    E.FMTONO AS FMTONO ,                 --计划跟踪号
                                    Q.FBASEUNITID AS FBASEUNITID ,		--基本单位ID
                                    Q.FUNITID AS FUNITID ,				--库存单位
                                    Q.FSECUNITID AS FSECUNITID ,			--辅助单位
                                    Q.FBASEACTUALQTY AS {1} ,			--基本单位数量
                                    0 AS {2} ,					--实退数量
                                    Q.FSECACTUALQTY AS {3}			--辅助单位数量
                             FROM T_PRD_FEEDMTRL T
                             INNER JOIN T_PRD_FEEDMTRLDATA E ON T.FID = E.FID
                             INNER JOIN T_PRD_FEEDMTRLDATA_Q Q ON E.FID=Q.FID AND E.FENTRYID=Q.FENTRYID ",GetInsertSql(), this._sBaseQTY, this._sStockQTY, this._sAuxQTY).AppendLine();
            // The joins must come before WHERE, since the date filter and comFilter appended below
            // may refer to their tables.
            base.LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(this.qzDateFilter);
            // comFilter is wrapped in parentheses so an OR inside it stays grouped. For example,
            // "A OR B" becomes "date AND (A OR B)" rather than "date AND A OR B".
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // The parameter list is empty because every value is already written into the SQL
            // text.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 获取期初期末数据Sql语句
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();
            // Balance quantities depend on _bIsInFlag. When it is true they pass through, so a
            // Q.FBASEACTUALQTY of 5 gives 5. When it is false they are written as
            // 0-Q.FBASEACTUALQTY, so 5 gives -5. Auxiliary quantity follows the same rule, and
            // FQTY_qc is always 0. The output names here are fixed rather than the base-class
            // fields used in GetFullSql.
            strSql.AppendFormat(@"{0}
                         SELECT 'PRD_FEEDMTRL' AS FFormId ,               --单据类型(FormId)
                                    --T.FDATE AS FBillDate ,				--单据日期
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
                                    E.FLOT AS FLotID ,					--批号
                                    E.FPRODUCEDATE AS FPRODUCTDATE ,		--生产日期
                                    E.FEXPIRYDATE AS FEXPIRYDATE ,		--有效期至
                                    E.FBOMID AS FBOMID ,				--BOMID
                                    E.FMTONO AS FMTONO ,                 --计划跟踪号
                                    Q.FBASEUNITID AS FBASEUNITID ,		--基本单位ID
                                    Q.FUNITID AS FUNITID ,				--库存单位
                                    Q.FSECUNITID AS FSECUNITID ,			--辅助单位
                                    {1} AS FBaseQty_qc ,			--基本单位数量
                                    0 AS FQTY_qc ,					--实退数量
                                    {2} AS FSECQTY_qc			--辅助单位数量
                             FROM T_PRD_FEEDMTRL T
                             INNER JOIN T_PRD_FEEDMTRLDATA E ON T.FID = E.FID
                             INNER JOIN T_PRD_FEEDMTRLDATA_Q Q ON E.FID=Q.FID AND E.FENTRYID=Q.FENTRYID ", this.GetInsertQcSql(), this._bIsInFlag ? "Q.FBASEACTUALQTY" : "0-Q.FBASEACTUALQTY", this._bIsInFlag ? "Q.FSECACTUALQTY" : "0-Q.FSECACTUALQTY").AppendLine();
            base.LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            // The balance period filter qcDateFilter takes the place of the movement query's
            // qzDateFilter.
            strSql.AppendLine(this.qcDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }
    }
}
