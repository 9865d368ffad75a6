/*
 * Builds SQL that copies REM_OUTSTOCK entries into stock-detail data as outflows, one statement
 * per method call. GetFullSql and GetQcDataSql select from T_REM_OUTSTOCK joined to its entries,
 * add the material and stock joins, and filter only by a date filter and comFilter. The full query
 * negates the real base and secondary quantities. The qc query negates them when _bIsInFlag is
 * true, which is the opposite of the REM_INSTOCK rule. The stock-unit quantity is written as 0 in
 * both.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// 倒冲出库
    /// </summary>
    public class RemOutStockGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// FEntryTable is assigned after the base call, so this table name is the one that stays
        /// set.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            FEntryTable = "T_REM_OUTSTOCKENTRY";
        }

        /// <summary>
        /// A line with FBASEREALQTY 6 gives 0-6 = -6 in the column named by _sBaseQTY, and the
        /// secondary quantity is negated the same way. The stock-unit column named by _sStockQTY is
        /// filled with 0.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"{0}
                             SELECT 'REM_OUTSTOCK' AS FFormId,           --单据类型(FormId)
                                    --T.FDATE AS FBillDate,				--单据日期
                                    E.FMATERIALID AS FMATERIALID,		--物料ID
                                    T.FStockOrgId AS FSTOCKORGID,		--库存组织ID
                                    E.FOWNERTYPEID AS FOWNERTYPEID,		--货主类型ID
                                    E.FOWNERID AS FOWNERID,				--货主ID
                                    E.FKEEPERTYPEID AS FKEEPERTYPEID,	--保管者类别ID
                                    E.FKEEPERID AS FKEEPERID,			--保管者ID
                                    E.FSTOCKID AS FSTOCKID,				--仓库ID
                                    E.FSTOCKLOCID AS FSTOCKLOCID,		--仓位
                                    E.FSTOCKSTATUSID AS FSTOCKSTATUSID,	--库存状态
                                    E.FAUXPROPID AS FAUXPROPID,		--辅助属性
                                    E.FLOT AS FLotID,						--批号
                                    E.FPRODUCEDATE AS FPRODUCTDATE,		--生产日期
                                    E.FEXPIRYDATE AS FEXPIRYDATE,		--有效期至
                                    E.FBOMID AS FBOMID,					--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FBASEUNITID AS FBASEUNITID,		--基本单位ID
                                    E.FUNITID AS FUNITID,				--库存单位
                                    E.FSECUNITID AS FSECUNITID,			--辅助单位
                                    (0-E.FBASEREALQTY) AS {1},			--基本单位数量
                                    0 AS {2},					--库存单位数量
                                    (0-E.FSECREALQTY) AS {3}			--辅助单位数量
                                    FROM T_REM_OUTSTOCK T
                                    INNER JOIN T_REM_OUTSTOCKENTRY E ON T.FID=E.FID ", GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            // These joins must come after the FROM text and before WHERE.
            LinkMaterialTable(sb);
            LinkStockTable(sb);
            // The date filter follows WHERE directly, so it must be a whole, non-empty condition.
            sb.AppendLine(" WHERE ");
            sb.AppendLine(qzDateFilter);
            // Wrapping comFilter in parentheses keeps any OR it holds from changing the date
            // condition.
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // All values are embedded in the text, so no parameters are passed.
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// With _bIsInFlag true, an entry of 6 becomes 0-6 = -6 in FBaseQty_qc; with it false, the
        /// stored 6 is used. FSECQTY_qc follows the same choice. Apart from qcDateFilter, the rows
        /// match GetFullSql.
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"{0}
                             SELECT 'REM_OUTSTOCK' AS FFormId,           --单据类型(FormId)
                                    --T.FDATE AS FBillDate,				--单据日期
                                    E.FMATERIALID AS FMATERIALID,		--物料ID
                                    T.FStockOrgId AS FSTOCKORGID,		--库存组织ID
                                    E.FOWNERTYPEID AS FOWNERTYPEID,		--货主类型ID
                                    E.FOWNERID AS FOWNERID,				--货主ID
                                    E.FKEEPERTYPEID AS FKEEPERTYPEID,	--保管者类别ID
                                    E.FKEEPERID AS FKEEPERID,			--保管者ID
                                    E.FSTOCKID AS FSTOCKID,				--仓库ID
                                    E.FSTOCKLOCID AS FSTOCKLOCID,		--仓位
                                    E.FSTOCKSTATUSID AS FSTOCKSTATUSID,	--库存状态
                                    E.FAUXPROPID AS FAUXPROPID,		--辅助属性
                                    E.FLOT AS FLotID,						--批号
                                    E.FPRODUCEDATE AS FPRODUCTDATE,		--生产日期
                                    E.FEXPIRYDATE AS FEXPIRYDATE,		--有效期至
                                    E.FBOMID AS FBOMID,					--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FBASEUNITID AS FBASEUNITID,		--基本单位ID
                                    E.FUNITID AS FUNITID,				--库存单位
                                    E.FSECUNITID AS FSECUNITID,			--辅助单位
                                   {1} AS FBaseQty_qc,			--基本单位数量
                                    0 AS FQTY_qc,					--库存单位数量
                                    {2} AS FSECQTY_qc			--辅助单位数量
                                    FROM T_REM_OUTSTOCK T
                                    INNER JOIN T_REM_OUTSTOCKENTRY E ON T.FID=E.FID ", GetInsertQcSql(),
                                    _bIsInFlag ? "0-E.FBASEREALQTY" : "E.FBASEREALQTY", _bIsInFlag ? "0-E.FSECREALQTY" : "E.FSECREALQTY").AppendLine();
            LinkMaterialTable(sb);
            LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            // The same rule holds here: qcDateFilter must be a complete condition because it
            // directly follows WHERE.
            sb.AppendLine(qcDateFilter );
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter));
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }
    }
}
