/*
 * Builds the SQL that feeds 生产退料 entries into the class stock detail report, adding one statement
 * per call to the caller's list. InitialFullField points the inherited FEntryTable at the return
 * entry table. GetFullSql and GetQcDataSql each write a SELECT over header T, entry E and the _A
 * table EA after base-class text. They then append the base material and stock joins, a date
 * filter and the parenthesised common filter. Owner and keeper come from E here, and in the full
 * query quantities are written as 0 minus the stored value.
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
    /// 生产退料
    /// </summary>
    public class PrdReturnMtrlGetData : AbstractClassStockDetailGetData
    {
        public override void InitialFullField()
        {
            base.InitialFullField();
            // Set after the base call so it overrides whatever base.InitialFullField left in
            // FEntryTable.
            FEntryTable = "T_PRD_RETURNMTRLENTRY";
        }

        /// <summary>
        /// Emits one row per return entry under the form id 'PRD_RETURNMTRL', with quantity columns
        /// named by _sBaseQTY, _sStockQTY and _sAuxQTY.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder builder = new StringBuilder();
            // EA is joined on FENTRYID alone, not on FID as well. Base and auxiliary quantities
            // are negated, so FBASESTOCKQTY 5 becomes 0-5 = -5, while the middle quantity column
            // is always 0.
            builder.AppendFormat(@"{0}
                                   SELECT  'PRD_RETURNMTRL' AS FFormId ,    --单据类型(FormId)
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
                                            E.FLOT AS FLotID,						--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,             --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID ,
                                            E.FSECUNITID AS FSECUNITID ,		--辅助单位
                                            (0-EA.FBASESTOCKQTY) AS {1},		    	--基本单位数量
                                            0 AS {2},
                                            (0-E.FSECSTOCKQTY) AS {3}		--辅助单位数量
                                    FROM    T_PRD_RETURNMTRL T
                                            INNER JOIN T_PRD_RETURNMTRLENTRY E ON T.FID = E.FID
                                            INNER JOIN T_PRD_RETURNMTRLENTRY_A EA ON E.FENTRYID = EA.FENTRYID
                                            ", GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            // Material and stock joins are appended between the FROM clause above and the WHERE
            // keyword.
            base.LinkMaterialTable(builder);
            LinkStockTable(builder);
            builder.AppendLine(" WHERE ");
            builder.AppendLine(qzDateFilter);
            // Wrapping comFilter in parentheses keeps an OR inside it under the date filter; "A OR
            // B" left unwrapped would let B rows skip the date check.
            builder.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // No bound parameters are passed because the date and common filters are already
            // literal SQL text.
            lstSql.Add(new SqlObject(builder.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// The sign flips with _bIsInFlag, the reverse of the pick queries: true gives
        /// 0-EA.FBASESTOCKQTY (5 becomes -5), false keeps 5; the auxiliary quantity follows the
        /// same rule.
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder builder = new StringBuilder();
            // Aliases here are the fixed FBaseQty_qc, FQTY_qc and FSECQTY_qc rather than the _s
            // fields, and the text follows GetInsertQcSql instead of GetInsertSql.
            builder.AppendFormat(@"{0}
                                   SELECT  'PRD_RETURNMTRL' AS FFormId ,    --单据类型(FormId)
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
                                            E.FLOT AS FLotID,						--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,             --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID ,
                                            E.FSECUNITID AS FSECUNITID ,		--辅助单位
                                            {1} AS FBaseQty_qc,		    	--基本单位数量
                                            0 AS FQTY_qc,
                                            {2} AS FSECQTY_qc		--辅助单位数量
                                    FROM    T_PRD_RETURNMTRL T
                                            INNER JOIN T_PRD_RETURNMTRLENTRY E ON T.FID = E.FID
                                            INNER JOIN T_PRD_RETURNMTRLENTRY_A EA ON E.FENTRYID = EA.FENTRYID
                                            ", GetInsertQcSql(), _bIsInFlag ? "0-EA.FBASESTOCKQTY" : "EA.FBASESTOCKQTY", _bIsInFlag ? "0-E.FSECSTOCKQTY" : "E.FSECSTOCKQTY").AppendLine();
            base.LinkMaterialTable(builder);
            LinkStockTable(builder);
            builder.AppendLine(" WHERE ");
            // Uses qcDateFilter, not the qzDateFilter of GetFullSql; the rest of the tail matches
            // that method.
            builder.AppendLine(qcDateFilter);
            builder.AppendLine(string.Format(" AND ({0}) ", comFilter));
            lstSql.Add(new SqlObject(builder.ToString(), new List<SqlParam>()));
        }
    }
}
