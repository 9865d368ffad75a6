/*
 * Builds SQL that copies purchase return entries into stock-detail data, one statement per method
 * call. GetFullSql and GetQcDataSql select from T_PUR_MRB with inner joins to S, E and F, so a
 * return line that lacks a row in any of these tables drops out. Quantities come from FBASEUNITQTY
 * and FAuxUnitQty, and FAUXUNITID is given the alias FSECUNITID. Both WHERE clauses read the TMB
 * alias, which the overridden LinkMaterialTable supplies, so that join has to be in place before
 * the WHERE text.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// 采购退料
    /// </summary>
    public class PurMrbGetData : AbstractClassStockDetailGetData
    {
        public override void InitialFullField()
        {
            base.InitialFullField();
            // Set after the base call, so this entry table name is the one left in FEntryTable.
            FEntryTable = "T_PUR_MRBENTRY";
        }

        /// <summary>
        /// Negates both quantities, so a return of 5 base units becomes 0-5 = -5 in the column
        /// named by _sBaseQTY, while the stock-unit column stays 0. Placeholder {0} takes the
        /// prefix from GetInsertSql.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"{0}
                             SELECT 
                                    'PUR_MRB' AS FFormId,               --单据类型(FormId)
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
                                    E.FAUXUNITID AS FSECUNITID,			--辅助单位
                                    (0-E.FBASEUNITQTY) AS {1},			--基本单位数量
                                    0 AS {2},					--库存单位数量
                                    (0-E.FAuxUnitQty) AS {3}			--辅助单位数量
                                    FROM T_PUR_MRB T
                                    INNER JOIN t_PUR_MRBFin S ON T.FID=S.FID
                                    INNER JOIN T_PUR_MRBENTRY E ON T.FID=E.FID
                                    INNER JOIN T_PUR_MRBENTRY_F F ON E.FENTRYID=F.FENTRYID AND F.FID=T.FID
                                    ", GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            // Uses the override below, which joins T_BD_MATERIALBASE as TMB for the WHERE clause.
            LinkMaterialTable(sb);
            LinkStockTable(sb);
            // A line passes only with FSTOCKID above 0, S.FISGENFORIOS '0' and a business type
            // other than 'WW'. It must also have either FSTOCKFLAG '1', or return type 'B' on a
            // material with FISINVENTORY '1' whose stock status differs from its receive status.
            // For example, a line with FSTOCKFLAG '0', type 'B', FISINVENTORY '1' and status 3
            // against receive status 4 is kept. Because the line ends with AND, qzDateFilter must
            // supply a whole condition.
            sb.AppendLine(" WHERE  E.FSTOCKID>0  AND S.FISGENFORIOS = '0' AND T.FBusinessType<>'WW' AND ( E.FSTOCKFLAG = '1' OR (T.FMRTYPE = 'B' AND TMB.FISINVENTORY = '1' AND E.FStockStatusId <> E.FReceiveStockStatusId )) AND ");
            sb.AppendLine(qzDateFilter);
            // Parenthesised so an OR in comFilter cannot mix with the conditions above.
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter));
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// The sign rule is the reverse of the production in-stock one. When _bIsInFlag is true, a
        /// return of 5 base units gives 0-5 = -5 in FBaseQty_qc; otherwise it gives +5. FSECQTY_qc
        /// follows the same rule. Rows and filters match GetFullSql apart from qcDateFilter.
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"{0}
                             SELECT 
                                    'PUR_MRB' AS FFormId,               --单据类型(FormId)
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
                                    E.FAUXUNITID AS FSECUNITID,			--辅助单位
                                    {1} AS FBaseQty_qc,			--基本单位数量
                                    0 AS FQTY_qc,					--库存单位数量
                                    {2} AS FSECQTY_qc			--辅助单位数量
                                    FROM T_PUR_MRB T
                                    INNER JOIN t_PUR_MRBFin S ON T.FID=S.FID
                                    INNER JOIN T_PUR_MRBENTRY E ON T.FID=E.FID
                                    INNER JOIN T_PUR_MRBENTRY_F F ON E.FENTRYID=F.FENTRYID AND F.FID=T.FID
                                    ", GetInsertQcSql(), _bIsInFlag ? "0-E.FBASEUNITQTY" : "E.FBASEUNITQTY", _bIsInFlag ? "0-E.FAuxUnitQty" : "E.FAuxUnitQty").AppendLine();
            LinkMaterialTable(sb);
            LinkStockTable(sb);
            sb.AppendLine(" WHERE  E.FSTOCKID>0  AND S.FISGENFORIOS = '0' AND T.FBusinessType<>'WW' AND ( E.FSTOCKFLAG = '1' OR (T.FMRTYPE = 'B' AND TMB.FISINVENTORY = '1' AND E.FStockStatusId <> E.FReceiveStockStatusId )) AND ");
            sb.AppendLine(qcDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // The statement is plain text with no bound parameters.
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }


        /// <summary>
        /// Uses two inner joins, so a return line whose material has no T_BD_MATERIAL or
        /// T_BD_MATERIALBASE row is left out. The TMB alias must keep this name because both WHERE
        /// clauses in this class read TMB.FISINVENTORY.
        /// </summary>
        protected override void LinkMaterialTable(StringBuilder sb)
        {
            sb.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FMATERIALID=TM.FMATERIALID ");
            sb.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TM.FMATERIALID=TMB.FMATERIALID "); //需要判断是否库存管理
        }
    }
}
