/*
 * Builds the SQL that feeds REM_RETURNMTRL entries into the class stock detail report, adding one
 * statement per call to the caller's list. InitialFullField points the inherited FEntryTable at
 * T_REM_RETURNMTRLENTRY. GetFullSql and GetQcDataSql each write a SELECT over header T, entry E
 * and the _A table EA after base-class text. They then append the base material and stock joins, a
 * date filter and the parenthesised common filter. Owner and keeper come from E, and the full
 * query writes quantities as 0 minus the stored value.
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
    public class RemReturnMtrlGetData : AbstractClassStockDetailGetData
    {
        public override void InitialFullField()
        {
            base.InitialFullField();
            // Set after base.InitialFullField so it overrides the inherited value.
            FEntryTable = "T_REM_RETURNMTRLENTRY";
        }

        /// <summary>
        /// One row per return entry under the form id 'REM_RETURNMTRL', with quantity columns named
        /// by _sBaseQTY, _sStockQTY and _sAuxQTY.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder builder = new StringBuilder();
            // EA is joined on FENTRYID only. Base and auxiliary quantities are negated, so
            // FBASESTOCKQTY 4 becomes 0-4 = -4, and the middle quantity column is the constant 0.
            builder.AppendFormat(@"{0}
                                   SELECT  'REM_RETURNMTRL' AS FFormId ,    --单据类型(FormId)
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
                                            E.FLOT AS FLOTID,						--批号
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
                                    FROM    T_REM_RETURNMTRL T
                                            INNER JOIN T_REM_RETURNMTRLENTRY E ON T.FID = E.FID
                                            INNER JOIN T_REM_RETURNMTRLENTRY_A EA ON E.FENTRYID = EA.FENTRYID
                                             ", GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            // Material and stock joins are appended between the FROM clause above and WHERE.
            base.LinkMaterialTable(builder);
            LinkStockTable(builder);
            builder.AppendLine(" WHERE  ");
            builder.AppendLine(qzDateFilter);
            // The parentheses stop an OR inside comFilter from bypassing the date filter; "A OR B"
            // without them would admit B rows from any date.
            builder.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // No bound parameters are passed because both filters are literal SQL text.
            lstSql.Add(new SqlObject(builder.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// The sign flips with _bIsInFlag, opposite to the pick classes: true writes
        /// 0-EA.FBASESTOCKQTY (4 becomes -4), false keeps 4; FSECSTOCKQTY follows the same rule.
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder builder = new StringBuilder();
            // The select follows GetInsertQcSql and uses the fixed aliases FBaseQty_qc, FQTY_qc
            // and FSECQTY_qc instead of the _s fields.
            builder.AppendFormat(@"{0}
                                   SELECT  'REM_RETURNMTRL' AS FFormId ,    --单据类型(FormId)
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
                                            E.FLOT AS FLOTID,						--批号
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
                                    FROM    T_REM_RETURNMTRL T
                                            INNER JOIN T_REM_RETURNMTRLENTRY E ON T.FID = E.FID
                                            INNER JOIN T_REM_RETURNMTRLENTRY_A EA ON E.FENTRYID = EA.FENTRYID
                                             ", GetInsertQcSql(), _bIsInFlag ? "0-EA.FBASESTOCKQTY" : "EA.FBASESTOCKQTY", _bIsInFlag ? "0-E.FSECSTOCKQTY" : "E.FSECSTOCKQTY").AppendLine();
            base.LinkMaterialTable(builder);
            LinkStockTable(builder);
            builder.AppendLine(" WHERE  ");
            // Filters by qcDateFilter where GetFullSql used qzDateFilter; the rest of the tail is
            // the same.
            builder.AppendLine(qcDateFilter);
            builder.AppendLine(string.Format(" AND ({0}) ", comFilter));
            lstSql.Add(new SqlObject(builder.ToString(), new List<SqlParam>()));
        }
    }
}
