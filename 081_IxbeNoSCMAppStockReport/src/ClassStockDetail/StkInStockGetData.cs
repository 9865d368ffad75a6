/*
 * Produces SQL for other-receipt lines of the stock detail report: one statement for movement data
 * and one for opening/closing balances, each appended to the caller's list. Both join header T to
 * S, entry E and entry row F, then add material and stock joins. They exclude business type 'WW',
 * keep S.FISGENFORIOS = '0' and TMB.FISINVENTORY = '1', and apply the date filter and comFilter.
 * Quantities and units come straight from E, with E.FAUXUNITID and E.FAuxUnitQty mapped to the
 * auxiliary columns. The material join is overridden here because the WHERE clause needs the TMB
 * alias it adds.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.Log;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App.Core;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// 其他入库
    /// </summary>
    public class StkInStockGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// 初始化全面数据中的列结果字段
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            // Assigned after base.InitialFullField, so this entry table name replaces any the base
            // set.
            FEntryTable = "T_STK_INSTOCKENTRY";
        }

        /// <summary>
        /// 获取全面数据Sql语句
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();
            // The inner joins drop any header without a row in t_STK_InStockFin and any entry
            // without a row in T_STK_INSTOCKENTRY_F. F is matched on both entry ID and header ID.
            // None of F's columns are selected, so F only limits which entries appear. Base and
            // auxiliary quantities go to the base-class column names {1} and {3}, and stock
            // quantity {2} is 0.
            strSql.AppendFormat(@"{0}
                             SELECT 'STK_INSTOCK' AS FFormId,           --单据类型(FormId)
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
                                    E.FLOT AS FLOTID,						--批号
                                    E.FPRODUCEDATE AS FPRODUCTDATE,		--生产日期
                                    E.FEXPIRYDATE AS FEXPIRYDATE,		--有效期至
                                    E.FBOMID AS FBOMID,					--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FBASEUNITID AS FBASEUNITID,		--基本单位ID
                                    E.FUNITID AS FUNITID,				--库存单位
                                    E.FAUXUNITID AS FSECUNITID,			--辅助单位
                                    E.FBASEUNITQTY AS {1},			--基本单位数量
                                    0 AS {2},					--库存单位数量
                                    E.FAuxUnitQty AS {3}			--辅助单位数量
                                    FROM T_STK_INSTOCK T
                                    INNER JOIN t_STK_InStockFin S ON T.FID=S.FID
                                    INNER JOIN T_STK_INSTOCKENTRY E ON T.FID=E.FID
                                    INNER JOIN T_STK_INSTOCKENTRY_F F ON E.FENTRYID=F.FENTRYID AND F.FID=T.FID
                                    ", GetInsertSql(), this._sBaseQTY, this._sStockQTY, this._sAuxQTY).AppendLine();
            // Both joins must be in place before the WHERE below, which tests TMB from the
            // LinkMaterialTable override.
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            // This condition needs S from the FROM clause and TMB from the material join. It ends
            // with AND so the date filter on the next line completes it.
            strSql.AppendLine(" WHERE T.FBusinessType<>'WW' AND S.FISGENFORIOS = '0' AND TMB.FISINVENTORY = '1' AND ");
            strSql.AppendLine(this.qzDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            lstSql.Add(new SqlObject(strSql.ToString(),new List<SqlParam>()));
        }

        /// <summary>
        /// 获取期初期末数据Sql语句
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();
            // Balance quantities keep their sign when _bIsInFlag is true. When it is false they
            // are negated as 0-E.FBASEUNITQTY, so 8 becomes -8; E.FAuxUnitQty follows the same
            // rule and FQTY_qc is always 0.
            strSql.AppendFormat(@"{0}
                             SELECT 'STK_INSTOCK' AS FFormId,           --单据类型(FormId)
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
                                    E.FLOT AS FLOTID,						--批号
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
                                    FROM T_STK_INSTOCK T
                                    INNER JOIN t_STK_InStockFin S ON T.FID=S.FID
                                    INNER JOIN T_STK_INSTOCKENTRY E ON T.FID=E.FID
                                    INNER JOIN T_STK_INSTOCKENTRY_F F ON E.FENTRYID=F.FENTRYID AND F.FID=T.FID
                                    ", this.GetInsertQcSql(),this._bIsInFlag ? "E.FBASEUNITQTY":"0-E.FBASEUNITQTY", this._bIsInFlag ? "E.FAuxUnitQty" : "0-E.FAuxUnitQty").AppendLine();
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            // Same business-type, finance and inventory filters as the movement query, but
            // restricted by qcDateFilter for the balance period.
            strSql.AppendLine(" WHERE T.FBusinessType<>'WW' AND S.FISGENFORIOS = '0' AND TMB.FISINVENTORY = '1' AND ");
            strSql.AppendLine(this.qcDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }


        ///   <summary>
        ///   关联物料表
        ///   </summary>
        ///   <param   name="sb"></param>
        protected override void LinkMaterialTable(StringBuilder sb)
        {
            // The inner joins keep only entries whose material has both a T_BD_MATERIAL and a
            // T_BD_MATERIALBASE record. TMB is the alias the WHERE clauses check for FISINVENTORY.
            sb.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FMATERIALID=TM.FMATERIALID ");
            sb.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TM.FMATERIALID=TMB.FMATERIALID ");
        }
    }
}
