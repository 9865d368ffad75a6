/*
 * Builds the two SELECT statements that feed sales outbound entry rows into the class stock detail
 * report: one for the full-period quantities and one for the opening balance. Both builders share
 * one column list and put the base class's insert text in front of it. They let the base add its
 * material and stock joins, then add a fixed WHERE clause plus the base's date and common filters.
 * Each call adds exactly one SqlObject to the caller's list. The full query keeps quantities as
 * stored, while the opening query takes its sign from _bIsInFlag.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    // <summary>
    /// 销售出库取数
    /// </summary>
    public class SalOutStockGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// 初始化所需字段
        /// </summary>
        public override void InitialFullField()
        {
            // The base initialisation runs first, so the assignment below is the value FEntryTable
            // holds afterwards, even if the base also sets it.
            base.InitialFullField();

            // This is the same table the queries join as alias E, so base code that reads
            // FEntryTable works against the outbound entry rows.
            this.FEntryTable = "T_SAL_OUTSTOCKENTRY";
        }

        /// <summary>
        /// 获取全量库存取值Sql
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            // One statement is built per call. The list passed in is only appended to, never
            // cleared or read.
            StringBuilder strSql = new StringBuilder();
            
            // {0} is whatever GetInsertSql returns, placed directly ahead of SELECT; {1} to {3}
            // are the aliases held in _sBaseQTY, _sStockQTY and _sAuxQTY. Base and auxiliary
            // quantities pass through unchanged, so an outbound line of 5 base units contributes
            // 5, and the middle quantity is always the constant 0. The column list and its order
            // match the return, lot adjustment and status conversion getters. Each INNER JOIN
            // drops an entry that has no matching finance, entry-extension or material base row.
            strSql.AppendFormat(@"{0}
                                    SELECT  'SAL_OUTSTOCK' AS FFormId ,	--单据类型(FormId)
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
                                            E.FLOT AS FLOTID,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID ,
                                            E.FAUXUNITID AS FSECUNITID ,	--辅助单位
                                            E.FBASEUNITQTY AS {1},					--基本单位数量
                                            0 AS {2},
                                            E.FAUXUNITQTY AS {3} 			--辅助单位数量
                                    FROM    T_SAL_OUTSTOCK T
                                            INNER JOIN T_SAL_OUTSTOCKFIN TSF ON T.FID = TSF.FID
                                            INNER JOIN T_SAL_OUTSTOCKENTRY E ON T.FID = E.FID
                                            INNER JOIN T_SAL_OUTSTOCKENTRY_F F ON E.FENTRYID = F.FENTRYID AND F.FID = T.FID
                                            INNER JOIN T_BD_MATERIALBASE TMB ON E.FMATERIALID=TMB.FMATERIALID 
                                            ", GetInsertSql(),
                                                   _sBaseQTY, _sStockQTY, _sAuxQTY)
                                              .AppendLine();
            // These helpers are called after the fixed joins and before WHERE, so any text they
            // append lands inside the FROM clause. Moving them below the WHERE line would put that
            // text into the predicate.
            LinkMaterialTable(strSql);

            LinkStockTable(strSql);

            // The line ends in AND, so qzDateFilter has to be a non-empty predicate for the
            // statement to parse. Rows pass only if the row type is Son or Standard, the finance
            // record has FISGENFORIOS '0' and the material has FISINVENTORY '1'.
            strSql.AppendLine(" WHERE (F.FRowType ='Son' OR F.FRowType = 'Standard') AND (TSF.FISGENFORIOS = '0') AND (TMB.FISINVENTORY = '1') AND ");
            strSql.AppendLine(qzDateFilter);
            // The common filter is wrapped in parentheses so an OR inside it cannot break out of
            // the surrounding AND chain.
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));

            // All values are spliced into the SQL text, so the parameter list is left empty.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<Kingdee.BOS.SqlParam>()));
        }

        /// <summary>
        /// 获取期初库存取值Sql
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            // Follows the same steps as GetFullSql but uses the opening-balance insert prefix, the
            // opening date filter and fixed _qc column aliases instead of the alias fields.
            StringBuilder strSql = new StringBuilder();
            
            // The sign follows _bIsInFlag. When it is set, a line of 5 base units yields 5 in
            // FBaseQty_qc; when it is clear, 0-E.FBASEUNITQTY yields -5. The auxiliary quantity
            // flips the same way, and FQTY_qc is always 0.
            strSql.AppendFormat(@"{0}
                                    SELECT  'SAL_OUTSTOCK' AS FFormId ,	--单据类型(FormId)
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
                                            E.FLOT AS FLOTID,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID ,
                                            E.FAUXUNITID AS FSECUNITID ,	--辅助单位
                                            {1} AS FBaseQty_qc,					--基本单位数量
                                            0 AS FQTY_qc,
                                            {2} AS FSECQTY_qc 			--辅助单位数量
                                    FROM    T_SAL_OUTSTOCK T
                                            INNER JOIN T_SAL_OUTSTOCKFIN TSF ON T.FID = TSF.FID
                                            INNER JOIN T_SAL_OUTSTOCKENTRY E ON T.FID = E.FID
                                            INNER JOIN T_SAL_OUTSTOCKENTRY_F F ON E.FENTRYID = F.FENTRYID AND F.FID = T.FID
                                            INNER JOIN T_BD_MATERIALBASE TMB ON E.FMATERIALID=TMB.FMATERIALID 
                                            ", GetInsertQcSql(), _bIsInFlag ? "E.FBASEUNITQTY" : "0-E.FBASEUNITQTY", _bIsInFlag ? "E.FAUXUNITQTY" : "0-E.FAUXUNITQTY")
                                              .AppendLine();
            // Same placement rule as in the full query: the joins these helpers append must come
            // before the WHERE clause.
            LinkMaterialTable(strSql);

            LinkStockTable(strSql);

            // Same row filter as the full query. It again ends in AND, so qcDateFilter must supply
            // the next complete predicate.
            strSql.AppendLine(" WHERE (F.FRowType ='Son' OR F.FRowType = 'Standard') AND (TSF.FISGENFORIOS = '0') AND (TMB.FISINVENTORY = '1') AND  ");
            strSql.AppendLine(qcDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));

            // The opening statement goes onto the same kind of list, one SqlObject per call, with
            // no bound parameters.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<Kingdee.BOS.SqlParam>()));
        }
    }
}
