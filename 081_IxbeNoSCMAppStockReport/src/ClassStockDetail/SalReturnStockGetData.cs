/*
 * Builds the full-period and opening-balance SELECTs that feed sales return entry rows into the
 * class stock detail report. The column list, the base insert prefix, the material and stock joins
 * and the date and common filters are the same as in the outbound getter. The quantity signs are
 * reversed against it, so returns offset outbound rows. Each builder adds one SqlObject to the
 * list it receives. The finance table is joined as S, and the row-type, finance and inventory
 * filters test S rather than TSF.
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
    /// <summary>
    /// 销售退货取数
    /// </summary>
    public class SalReturnStockGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// 初始化所需字段
        /// </summary>
        public override void InitialFullField()
        {
            // The base initialisation runs first, so the entry table assigned below is what
            // FEntryTable keeps afterwards.
            base.InitialFullField();

            // This matches the table aliased E in both queries of this class.
            FEntryTable = "T_SAL_RETURNSTOCKENTRY";
        }

        /// <summary>
        /// 获取全量库存取值Sql
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            // Each call appends exactly one statement and leaves the rest of the list alone.
            StringBuilder strSql = new StringBuilder();
            
            // Returns negate both quantities in the full query. A returned line of 3 base units
            // contributes -3, and an auxiliary quantity of 1.5 contributes -1.5, while the middle
            // quantity stays 0. {0} is the base insert prefix and {1} to {3} are the shared
            // quantity aliases, so the column order must stay aligned with the outbound, lot
            // adjustment and status conversion getters. An entry without its extension row,
            // finance row or material base row is dropped by the inner joins.
            strSql.AppendFormat(@"{0}
                                    SELECT  'SAL_RETURNSTOCK' AS FFormId ,	--单据类型(FormId)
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
                                            E.FAUXUNITID AS FSECUNITID ,		--辅助单位
                                            (0-E.FBASEUNITQTY) AS {1},					--基本单位数量
                                            0 AS {2},
                                            (0-E.FAuxUnitQty) AS {3} 		--辅助单位数量
                                    FROM    T_SAL_RETURNSTOCK T
                                            INNER JOIN T_SAL_RETURNSTOCKENTRY E ON T.FID = E.FID
                                            INNER JOIN T_SAL_RETURNSTOCKENTRY_F F ON E.FENTRYID = F.FENTRYID  AND F.FID = T.FID
                                            INNER JOIN T_SAL_RETURNSTOCKFIN S ON T.FID = S.FID
                                            INNER JOIN T_BD_MATERIALBASE TMB ON E.FMATERIALID=TMB.FMATERIALID 
                                             ", GetInsertSql(),
                                                     _sBaseQTY, _sStockQTY, _sAuxQTY)
                                                     .AppendLine();
            // These calls sit between the fixed joins and WHERE, so any joins they append stay in
            // the FROM clause.
            LinkMaterialTable(strSql);

            LinkStockTable(strSql);

            // The trailing AND needs a non-empty qzDateFilter to complete the statement. Only Son
            // or Standard rows whose finance record has FISGENFORIOS '0' and whose material has
            // FISINVENTORY '1' survive.
            strSql.AppendLine(" WHERE (F.FRowType ='Son' OR F.FRowType = 'Standard') AND (S.FISGENFORIOS = '0') AND (TMB.FISINVENTORY = '1') AND ");
            strSql.AppendLine(qzDateFilter);
            // The parentheses keep any OR in the common filter inside its own group.
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));

            // Everything is inlined into the text, so no SqlParam is passed.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<Kingdee.BOS.SqlParam>()));
        }

        /// <summary>
        /// 获取期初库存取值Sql
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            // Same construction as GetFullSql, switched to the opening insert prefix, opening date
            // filter and _qc aliases.
            StringBuilder strSql = new StringBuilder();

            // The _bIsInFlag choice mirrors the outbound getter. When set, 0-E.FBASEUNITQTY turns
            // 3 into -3; when clear, 3 stays 3. So an outbound line and a return line of the same
            // size always carry opposite signs, whichever way the flag is set. FQTY_qc is always
            // 0.
            strSql.AppendFormat(@"{0}
                                    SELECT  'SAL_RETURNSTOCK' AS FFormId ,	--单据类型(FormId)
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
                                            E.FAUXUNITID AS FSECUNITID ,		--辅助单位
                                            {1} AS FBaseQty_qc,					--基本单位数量
                                            0 AS FQTY_qc,
                                            {2} AS FSECQTY_qc 		--辅助单位数量
                                    FROM    T_SAL_RETURNSTOCK T
                                            INNER JOIN T_SAL_RETURNSTOCKENTRY E ON T.FID = E.FID
                                            INNER JOIN T_SAL_RETURNSTOCKENTRY_F F ON E.FENTRYID = F.FENTRYID  AND F.FID = T.FID
                                            INNER JOIN T_SAL_RETURNSTOCKFIN S ON T.FID = S.FID
                                            INNER JOIN T_BD_MATERIALBASE TMB ON E.FMATERIALID=TMB.FMATERIALID 
                                             ", GetInsertQcSql(), _bIsInFlag ? "0-E.FBASEUNITQTY" : "E.FBASEUNITQTY", _bIsInFlag ? "0-E.FAuxUnitQty" : "E.FAuxUnitQty")
                                                     .AppendLine();
            // Placed before WHERE for the same reason as in the full query.
            LinkMaterialTable(strSql);

            LinkStockTable(strSql);

            // Identical filter to the full query, with qcDateFilter completing the trailing AND.
            strSql.AppendLine(" WHERE (F.FRowType ='Son' OR F.FRowType = 'Standard') AND (S.FISGENFORIOS = '0') AND (TMB.FISINVENTORY = '1') AND ");
            strSql.AppendLine(qcDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));

            // One opening statement is appended per call, with an empty parameter list.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<Kingdee.BOS.SqlParam>()));
        }
    }
}
