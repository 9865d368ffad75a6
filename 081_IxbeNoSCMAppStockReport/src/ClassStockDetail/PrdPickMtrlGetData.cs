/*
 * Builds the SQL that feeds 生产领料 entries into the class stock detail report, adding one statement
 * to the caller's list per call. InitialFullField points the inherited FEntryTable at the pick
 * entry table. GetFullSql and GetQcDataSql each write one SELECT over header T, entry E and the _A
 * table F, placed after text from the base class. Each then appends the base material and stock
 * joins, a date filter and the common filter. Both read inherited filter, alias and flag fields at
 * call time, so those must already be filled in before the statements are built.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.Log;
using Kingdee.BOS.App;
using Kingdee.BOS.JSON;


namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// 生产领料
    /// </summary>
    public class PrdPickMtrlGetData : AbstractClassStockDetailGetData
    {
        public override void InitialFullField()
        {
            base.InitialFullField();
            // Assigned after base.InitialFullField returns, so this table name replaces whatever
            // the base call left in FEntryTable.
            FEntryTable = "T_PRD_PICKMTRLDATA";
        }

        /// <summary>
        /// Selects one row per entry under the form id 'PRD_PICKMTRL' and writes quantities under
        /// the column names held in _sBaseQTY, _sStockQTY and _sAuxQTY.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder builder = new StringBuilder();
            // F is matched on both FID and FENTRYID so each entry pairs only with its own _A row;
            // owner and keeper come from F. The middle quantity column is the constant 0, and base
            // and auxiliary quantities keep their stored sign, e.g. FBASESTOCKACTUALQTY 8 yields
            // 8.
            builder.AppendFormat(@"{0}
                            SELECT  'PRD_PICKMTRL' AS FFormId ,	--单据类型(FormId)
                                    --T.FDATE AS FBillDate ,			--单据日期
                                    E.FMATERIALID ,					--物料ID
                                    T.FStockOrgId ,					--库存组织ID
                                    F.FOWNERTYPEID ,					--货主类型ID
                                    F.FOWNERID ,						--货主ID
                                    F.FKEEPERTYPEID ,				--保管者类别ID
                                    F.FKEEPERID ,					--保管者ID
                                    E.FSTOCKID ,						--仓库ID
                                    E.FSTOCKLOCID ,					--仓位
                                    E.FSTOCKSTATUSID ,				--库存状态
                                    E.FAUXPROPID ,					--辅助属性
                                    E.FLOT AS FLOTID ,						--批号
                                    E.FPRODUCEDATE ,					--生产日期
                                    E.FEXPIRYDATE ,					--有效期至
                                    E.FBOMID ,						--BOMID
                                    E.FMTONO AS FMTONO ,                 --计划跟踪号
                                    E.FBASEUNITID ,					--基本单位ID
                                    E.FUNITID ,
                                    E.FSECUNITID AS FSECUNITID ,	--辅助单位
                                    F.FBASESTOCKACTUALQTY AS {1},				--基本单位数量
                                    0 AS {2},
                                    E.FSECACTUALQTY AS {3}		--辅助单位数量
                            FROM    T_PRD_PickMtrl T
                                    INNER JOIN T_PRD_PICKMTRLDATA E ON T.FID = E.FID
                                    INNER JOIN T_PRD_PICKMTRLDATA_A F ON F.FID = T.FID AND F.FENTRYID = E.FENTRYID
                                    ", GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            // These joins land after the FROM clause above and before the WHERE keyword, so
            // whatever they append sits between the two.
            base.LinkMaterialTable(builder);
            LinkStockTable(builder);
            builder.AppendLine(" WHERE ");
            builder.AppendLine(qzDateFilter);
            // The parentheses keep an OR inside comFilter under the date filter: with comFilter "A
            // OR B", leaving them out gives "date AND A OR B", which lets B rows through
            // regardless of date.
            builder.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // The parameter list is empty because both filters are pasted into the text as literal
            // SQL rather than bound.
            lstSql.Add(new SqlObject(builder.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// Same shape as GetFullSql, but the text follows GetInsertQcSql and the sign depends on
        /// _bIsInFlag: true keeps FBASESTOCKACTUALQTY 8 as 8, false writes 0-8 = -8; the auxiliary
        /// quantity follows the same rule.
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder builder = new StringBuilder();
            // Quantity aliases here are the fixed names FBaseQty_qc, FQTY_qc and FSECQTY_qc rather
            // than the _s fields.
            builder.AppendFormat(@"{0}
                            SELECT  'PRD_PICKMTRL' AS FFormId ,	--单据类型(FormId)
                                    --T.FDATE AS FBillDate ,			--单据日期
                                    E.FMATERIALID ,					--物料ID
                                    T.FStockOrgId ,					--库存组织ID
                                    F.FOWNERTYPEID ,					--货主类型ID
                                    F.FOWNERID ,						--货主ID
                                    F.FKEEPERTYPEID ,				--保管者类别ID
                                    F.FKEEPERID ,					--保管者ID
                                    E.FSTOCKID ,						--仓库ID
                                    E.FSTOCKLOCID ,					--仓位
                                    E.FSTOCKSTATUSID ,				--库存状态
                                    E.FAUXPROPID ,					--辅助属性
                                    E.FLOT AS FLOTID ,						--批号
                                    E.FPRODUCEDATE ,					--生产日期
                                    E.FEXPIRYDATE ,					--有效期至
                                    E.FBOMID ,						--BOMID
                                    E.FMTONO AS FMTONO ,                 --计划跟踪号
                                    E.FBASEUNITID ,					--基本单位ID
                                    E.FUNITID ,
                                    E.FSECUNITID AS FSECUNITID ,	--辅助单位
                                    {1} AS FBaseQty_qc,					--基本单位数量
                                    0 AS FQTY_qc,
                                    {2} AS FSECQTY_qc		--辅助单位数量
                            FROM    T_PRD_PickMtrl T
                                    INNER JOIN T_PRD_PICKMTRLDATA E ON T.FID = E.FID
                                    INNER JOIN T_PRD_PICKMTRLDATA_A F ON F.FID = T.FID AND F.FENTRYID = E.FENTRYID
                                    ", GetInsertQcSql(), _bIsInFlag ? "F.FBASESTOCKACTUALQTY" : "0-F.FBASESTOCKACTUALQTY", _bIsInFlag ? "E.FSECACTUALQTY" : "0-E.FSECACTUALQTY").AppendLine();
            base.LinkMaterialTable(builder);
            LinkStockTable(builder);
            builder.AppendLine(" WHERE ");
            // Filters by qcDateFilter instead of qzDateFilter; the common filter keeps its
            // parentheses for the same precedence reason.
            builder.AppendLine(qcDateFilter);
            builder.AppendLine(string.Format(" AND ({0}) ", comFilter));
            lstSql.Add(new SqlObject(builder.ToString(), new List<SqlParam>()));
        }
    }
}
