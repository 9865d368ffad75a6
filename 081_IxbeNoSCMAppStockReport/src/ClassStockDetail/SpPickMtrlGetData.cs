/*
 * Builds the SQL that feeds SP_PICKMTRL entries into the class stock detail report, adding one
 * statement per call to the caller's list. InitialFullField points the inherited FEntryTable at
 * T_SP_PICKMTRLDATA. GetFullSql and GetQcDataSql each write a SELECT over header T and entry E
 * only, with no _A table, after base-class text. They then append the base material and stock
 * joins, a date filter and the parenthesised common filter. All quantities are read straight from
 * E.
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
    public class SpPickMtrlGetData : AbstractClassStockDetailGetData
    {
        public override void InitialFullField()
        {
            base.InitialFullField();
            // Assigned after the base call, so this table name is what remains in FEntryTable.
            FEntryTable = "T_SP_PICKMTRLDATA";
        }

        /// <summary>
        /// One row per entry under the form id 'SP_PICKMTRL', with quantity columns named by
        /// _sBaseQTY, _sStockQTY and _sAuxQTY.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder builder = new StringBuilder();
            // E is joined on FID alone and supplies owner, keeper and both quantities; the first
            // two quantity aliases are attached without AS, which SQL accepts. FBASEACTUALQTY 7
            // yields 7, and the middle column is the constant 0.
            builder.AppendFormat(@"{0}
                                   SELECT  'SP_PICKMTRL' AS FFormId ,	--单据类型(FormId)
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
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID ,
                                             E.FSECUNITID AS FSECUNITID ,	--辅助单位
                                            E.FBASEACTUALQTY {1},					--基本单位数量
                                            0 {2},
                                            E.FSECACTUALQTY AS {3}			--辅助单位数量
                                    FROM    T_SP_PICKMTRL T
                                            INNER JOIN T_SP_PICKMTRLDATA E ON T.FID = E.FID", GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            // Material and stock joins land after the single join above and before WHERE.
            base.LinkMaterialTable(builder);
            LinkStockTable(builder);
            builder.AppendLine(" WHERE ");
            builder.AppendLine(qzDateFilter);
            // Parenthesising comFilter keeps an OR inside it under the date filter; "A OR B"
            // unwrapped would admit B rows from any date.
            builder.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // The parameter list is empty because the filters are already literal SQL text.
            lstSql.Add(new SqlObject(builder.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// Same shape as GetFullSql, but it takes owner type and owner from header T rather than
        /// entry E, and follows GetInsertQcSql. With _bIsInFlag true, FBASEACTUALQTY 7 stays 7;
        /// with false it becomes 0-7 = -7, and FSECACTUALQTY follows the same rule.
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(@"{0}
                                   SELECT  'SP_PICKMTRL' AS FFormId ,	--单据类型(FormId)
                                            --T.FDATE AS FBillDate ,			--单据日期
                                            E.FMATERIALID ,					--物料ID
                                            T.FStockOrgId ,					--库存组织ID
                                            T.FOWNERTYPEID ,					--货主类型ID
                                            T.FOWNERID ,						--货主ID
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
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID ,
                                             E.FSECUNITID AS FSECUNITID ,	--辅助单位
                                            {1} FBaseQty_qc,					--基本单位数量
                                            0 AS FQTY_qc,
                                            {2} AS FSECQTY_qc			--辅助单位数量
                                    FROM    T_SP_PICKMTRL T
                                            INNER JOIN T_SP_PICKMTRLDATA E ON T.FID = E.FID", GetInsertQcSql(), _bIsInFlag ? "E.FBASEACTUALQTY" : "0-E.FBASEACTUALQTY", _bIsInFlag ? "E.FSECACTUALQTY" : "0-E.FSECACTUALQTY").AppendLine();
            base.LinkMaterialTable(builder);
            LinkStockTable(builder);
            builder.AppendLine(" WHERE ");
            // Uses qcDateFilter rather than qzDateFilter; the common filter keeps its parentheses
            // for the same precedence reason.
            builder.AppendLine(qcDateFilter);
            builder.AppendLine(string.Format(" AND ({0}) ", comFilter));
            lstSql.Add(new SqlObject(builder.ToString(), new List<SqlParam>()));
        }
    }
}
