/*
 * Builds SQL for miscellaneous stock documents, T_STK_MISCELLANEOUS with its entries, as one
 * statement for GENERAL rows and one for RETURN rows, selected by FStockDirect. GetFullSql reports
 * quantities under the base class's alias fields within qzDateFilter; GetQcDataSql reports signed
 * *_qc quantities within qcDateFilter. Every row reads the entry's single set of dimension
 * columns, so the date filter and comFilter are used unchanged.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    public class StkMisCellAneousGetData : AbstractClassStockDetailGetData
    {
        public override void InitialFullField()
        {
            base.InitialFullField();
            // Assigned after the base call, so this table name is the one left in place.
            this.FEntryTable = "T_STK_MISCELLANEOUSENTRY";
        }

        /// <summary>
        /// Adds GENERAL then RETURN as separate statements, each with an empty parameter list,
        /// since all values are inlined into the SQL text.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetSql("GENERAL"));
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
            // Clearing is required because the builder is reused; otherwise the RETURN statement
            // would also carry the GENERAL text.
            strSql.Clear();
            strSql.AppendLine(GetSql("RETURN"));
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetQcSql("GENERAL"));
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
            strSql.Clear();
            strSql.AppendLine(GetQcSql("RETURN"));
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// RETURN negates the base and auxiliary quantities: FBASEQTY 6 gives 6 for GENERAL and -6
        /// for RETURN. The stock-unit quantity is 0 in both cases, and _bIsInFlag plays no part
        /// here.
        /// </summary>
        private string GetSql(string type)
        {
            StringBuilder strSql = new StringBuilder();
            string sBaseQtyValue = "E.FBASEQTY ";
            string sStockQtyValue = "0 ";
            string sSecQtyValue = "E.FSECQTY ";
            if (type == "RETURN")
            {
                sBaseQtyValue = "0-E.FBASEQTY ";
                sStockQtyValue = "0 ";
                sSecQtyValue = "0-E.FSECQTY ";
            }
            // {0} is the GetInsertSql prefix, {1}-{3} the quantity aliases and {4}-{6} the signed
            // expressions. The template has no closing newline, so AppendLine ends the select
            // before the link helpers write.
            strSql.AppendFormat(@"{0}
                                        SELECT  'STK_MISCELLANEOUS' AS FFormId ,	--单据类型(FormId)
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
                                                E.FMTONO AS FMTONO ,            --计划跟踪号
                                                E.FBASEUNITID ,					--基本单位ID
                                                E.FUNITID ,
                                                E.FSECUNITID AS FSECUNITID ,		--辅助单位
                                                {4} AS {1},				--基本单位数量
                                                {5} AS {2},
                                                {6} AS {3} 		--辅助单位数量
                                        FROM    T_STK_MISCELLANEOUS T
                                                INNER JOIN T_STK_MISCELLANEOUSENTRY E ON T.FID = E.FID",
                            GetInsertSql(),
                            this._sBaseQTY,
                            this._sStockQTY,
                            this._sAuxQTY,
                            sBaseQtyValue,
                            sStockQtyValue,
                            sSecQtyValue).AppendLine();
            // Both link helpers write into strSql before the WHERE clause, so any text they add
            // lands between FROM and WHERE.
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            // The direction string is inlined, and callers here pass only GENERAL or RETURN. The
            // trailing AND means qzDateFilter must be a complete, non-empty condition.
            strSql.AppendLine(string.Format(" WHERE FStockDirect ='{0}'  AND ", type));
            strSql.AppendLine(this.qzDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            return strSql.ToString();
        }

        /// <summary>
        /// The sign depends on _bIsInFlag as well as the direction. With the flag set, GENERAL is
        /// positive and RETURN negative; without it, the reverse. With the flag false, a RETURN
        /// entry of FBASEQTY 5 gives 5 in FBASEQTY_qc.
        /// </summary>
        private string GetQcSql(string type)
        {
            StringBuilder strSql = new StringBuilder();
            string sBaseQtyValue = this._bIsInFlag ? "E.FBASEQTY " : "0-E.FBASEQTY ";
            string sStockQtyValue = "0 ";
            string sSecQtyValue = this._bIsInFlag ? "E.FSECQTY " : "0-E.FSECQTY ";
            if (type == "RETURN")
            {
                sBaseQtyValue = this._bIsInFlag ? "0-E.FBASEQTY " : "E.FBASEQTY";
                sStockQtyValue = "0 ";
                sSecQtyValue = this._bIsInFlag ? "0-E.FSECQTY " : "E.FSECQTY";
            }
            // Here {0} is the GetInsertQcSql prefix and {1}-{3} are the signed quantities under
            // fixed *_qc aliases.
            strSql.AppendFormat(@"{0}
                                        SELECT  'STK_MISCELLANEOUS' AS FFormId ,	--单据类型(FormId)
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
                                                E.FMTONO AS FMTONO ,            --计划跟踪号
                                                E.FBASEUNITID ,					--基本单位ID
                                                E.FUNITID ,
                                                E.FSECUNITID AS FSECUNITID ,		--辅助单位
                                                {1} AS FBASEQTY_qc,				--基本单位数量
                                                {2} AS FQTY_qc,
                                                {3} AS FSECQTY_qc 		--辅助单位数量
                                        FROM    T_STK_MISCELLANEOUS T
                                                INNER JOIN T_STK_MISCELLANEOUSENTRY E ON T.FID = E.FID",
                            GetInsertQcSql(),
                            sBaseQtyValue,
                            sStockQtyValue,
                            sSecQtyValue).AppendLine();
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(string.Format(" WHERE FStockDirect ='{0}'  AND ", type));
            // Uses qcDateFilter where GetSql uses qzDateFilter; comFilter is shared by both.
            strSql.AppendLine(this.qcDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            return strSql.ToString();
        }
    }
}
