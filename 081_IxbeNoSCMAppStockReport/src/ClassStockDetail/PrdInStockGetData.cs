/*
 * Builds SQL that copies production in-stock entry rows into stock-detail data, adding one
 * statement per method call. InitialFullField names the entry table. GetFullSql and GetQcDataSql
 * each format a SELECT over T_PRD_INSTOCK joined to its entries and put the prefix from
 * GetInsertSql or GetInsertQcSql in front. They then add the material and stock joins and a WHERE
 * clause built from the shared date and common filters. Both methods fill the stock-unit quantity
 * with 0 and keep only rows whose FENTRUSTINSTOCKID is 0; they differ in date filter, output
 * column names and how the quantity sign is chosen.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// 生产入库
    /// </summary>
    public class PrdInStockGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// Calls the base first, so the FEntryTable value set here replaces any value the base
        /// assigns and names the entry table these queries read.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            FEntryTable = "T_PRD_INSTOCKENTRY";
        }

        /// <summary>
        /// Takes entry quantities as stored, so a receipt line with FBaseRealQty 10 writes +10 to
        /// the column named by _sBaseQTY, and the secondary quantity is handled the same way. The
        /// stock-unit column is filled with a constant 0. Placeholder {0} takes the text from
        /// GetInsertSql, and {1} to {3} take the three quantity column names.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"{0}
                                   SELECT  'PRD_INSTOCK' AS FFormId ,	--单据类型(FormId)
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
                                            E.FLOT AS FLotID ,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID AS FUNITID,				--库存单位
                                            E.FSECUNITID AS FSECUNITID,			--辅助单位
                                            E.FBaseRealQty AS {1},			--基本单位数量
                                            0 AS {2},					--库存单位数量
                                            E.FSecRealQty AS {3}			--辅助单位数量
                                    FROM    T_PRD_INSTOCK T
                                    INNER JOIN T_PRD_INSTOCKENTRY E ON T.FID = E.FID
                                    ", GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            // The joins must be appended here, after the FROM clause and before WHERE, or the
            // statement loses its order.
            LinkMaterialTable(sb);
            LinkStockTable(sb);
            // This line ends with AND, so qzDateFilter must hold a whole condition or the
            // statement will not parse.
            sb.AppendLine(" WHERE T.FENTRUSTINSTOCKID = 0  AND ");
            sb.AppendLine(qzDateFilter);
            // The parentheses keep any OR inside comFilter from binding to the conditions before
            // it.
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // Every value is written into the SQL text, so the statement carries an empty
            // parameter list. The new statement is appended to lstSql, not put in place of earlier
            // ones.
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// Selects the same rows as GetFullSql but uses qcDateFilter and the fixed columns
        /// FBaseQty_qc, FQTY_qc and FSECQTY_qc. When _bIsInFlag is true, an entry of 10 base units
        /// gives 10; otherwise the text 0-E.FBaseRealQty gives -10. The secondary quantity follows
        /// the same rule.
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"{0}
                                   SELECT  'PRD_INSTOCK' AS FFormId ,	--单据类型(FormId)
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
                                            E.FLOT AS FLotID ,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID AS FUNITID,				--库存单位
                                            E.FSECUNITID AS FSECUNITID,			--辅助单位
                                            {1} AS FBaseQty_qc,			--基本单位数量
                                            0 AS FQTY_qc,					--库存单位数量
                                            {2} AS FSECQTY_qc			--辅助单位数量
                                    FROM    T_PRD_INSTOCK T
                                    INNER JOIN T_PRD_INSTOCKENTRY E ON T.FID = E.FID
                                    ", GetInsertQcSql(), _bIsInFlag ? "E.FBaseRealQty" : "0-E.FBaseRealQty", _bIsInFlag ? "E.FSecRealQty" : "0-E.FSecRealQty").AppendLine();
            LinkMaterialTable(sb);
            LinkStockTable(sb);
            sb.AppendLine(" WHERE T.FENTRUSTINSTOCKID = 0  AND ");
            sb.AppendLine(qcDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter));
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }
    }
}
