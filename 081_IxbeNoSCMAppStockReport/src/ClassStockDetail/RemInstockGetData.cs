/*
 * Builds SQL that copies REM_INSTOCK entries into stock-detail data, one statement per method
 * call. GetFullSql and GetQcDataSql select from T_REM_INSTOCK joined to its entries and insert the
 * prefix from GetInsertSql or GetInsertQcSql. They add the material and stock joins and filter
 * only by a date filter and comFilter, with no conditions specific to this document type. The full
 * query takes the real base and secondary quantities as stored, and both queries fill the
 * stock-unit quantity with 0.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// 倒冲退料
    /// </summary>
    public class RemInstockGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// The base call runs first, so the entry table name assigned after it is what FEntryTable
        /// holds.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            FEntryTable = "T_REM_INSTOCKENTRY";
        }

        /// <summary>
        /// A line with FBaseRealQty 8 writes 8 to the column named by _sBaseQTY, and the secondary
        /// quantity is copied the same way. this.GetInsertSql() fills {0}, and the three quantity
        /// column names fill {1} to {3}.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"{0}
                                   SELECT  'REM_INSTOCK' AS FFormId ,	--单据类型(FormId)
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
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID AS FUNITID,				--库存单位
                                            E.FSECUNITID AS FSECUNITID,			--辅助单位
                                            E.FBaseRealQty AS {1},			--基本单位数量
                                            0 AS {2},					--库存单位数量
                                            E.FSecRealQty AS {3}			--辅助单位数量
                                    FROM T_REM_INSTOCK T
                                    INNER JOIN T_REM_INSTOCKENTRY E ON T.FID=E.FID
                                    ", this.GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            // The joins go between FROM and WHERE; appending them after the WHERE text would break
            // the statement.
            LinkMaterialTable(sb);
            LinkStockTable(sb);
            // WHERE is followed directly by qzDateFilter, so if the date filter were empty the
            // next text would be AND and the SQL would fail.
            sb.AppendLine(" WHERE  ");
            sb.AppendLine(qzDateFilter);
            // The parentheses keep comFilter's own OR terms grouped apart from the date condition.
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // Values are inlined into the text, so the parameter list is empty.
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// When _bIsInFlag is true the quantities keep their sign, so 8 stays 8; otherwise the text
        /// 0-E.FBaseRealQty turns it into -8. The secondary quantity follows the same rule. Output
        /// goes to FBaseQty_qc, FQTY_qc and FSECQTY_qc.
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"{0}
                                   SELECT  'REM_INSTOCK' AS FFormId ,	--单据类型(FormId)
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
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID AS FUNITID,				--库存单位
                                            E.FSECUNITID AS FSECUNITID,			--辅助单位
                                            {1} AS FBaseQty_qc,			--基本单位数量
                                            0 AS FQTY_qc,					--库存单位数量
                                            {2} AS FSECQTY_qc			--辅助单位数量
                                    FROM T_REM_INSTOCK T
                                    INNER JOIN T_REM_INSTOCKENTRY E ON T.FID=E.FID
                                    ", this.GetInsertQcSql(), _bIsInFlag ? "E.FBaseRealQty" : "0-E.FBaseRealQty", _bIsInFlag ? "E.FSecRealQty" : "0-E.FSecRealQty").AppendLine();
            LinkMaterialTable(sb);
            LinkStockTable(sb);
            // Nothing precedes qcDateFilter in this WHERE, so it must be a complete condition on
            // its own.
            sb.AppendLine(" WHERE ");
            sb.AppendLine(qcDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter));
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }
    }
}
