/*
 * Writes outsourcing issue entries (form ID SP_OUTSTOCK, tables T_SP_OUTSTOCK and
 * T_SP_OUTSTOCKENTRY) into the report temp table, with FBaseOutQty and FSecOutQty as the
 * quantities. GetFullSql selects rows in the report period through qzDateFilter, and GetQcDataSql
 * selects rows in the opening window through qcDateFilter. Unlike the production return query,
 * there is no extra header condition. Both append one parameterless SqlObject, so the base-class
 * filters must be built first.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.App.Core;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Log;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// 获取委外出库单上库存期初的数据
    /// </summary>
    public class SpOutStockGetData : AbstractClassStockDetailGetData
    {
        #region 基本重写方法

        /// <summary>
        /// Sets the entry table name after the base field names, which this class leaves unchanged.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            this.FEntryTable = "T_SP_OUTSTOCKENTRY";
        }

        /// <summary>
        /// Quantities are always negated here: an entry with FBaseOutQty 8 inserts -8 as the base
        /// quantity, and the stock-unit quantity is always 0.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();

            // Aliases such as FSTOCKPLACEID, FAUXPROPERTYID and FPRODUCTDATE differ from the
            // target names in GetInsertSql. INSERT…SELECT maps by position, so only the order of
            // the values matters.
            sb.AppendFormat(
                @"{0}
                             SELECT 'SP_OUTSTOCK' AS FFormId,           --单据类型(FormId)
                                    --T.FDATE AS FBillDate,				--单据日期
                                    E.FMATERIALID AS FMATERIALID,		--物料ID
                                    T.FStockOrgId AS FSTOCKORGID,		--库存组织ID
                                    E.FOWNERTYPEID AS FOWNERTYPEID,		--货主类型ID
                                    E.FOWNERID AS FOWNERID,				--货主ID
                                    E.FKEEPERTYPEID AS FKEEPERTYPEID,	--保管者类别ID
                                    E.FKEEPERID AS FKEEPERID,			--保管者ID
                                    E.FSTOCKID AS FSTOCKID,				--仓库ID
                                    E.FSTOCKLOCID AS FSTOCKPLACEID,		--仓位
                                    E.FSTOCKSTATUSID AS FSTOCKSTATUSID,	--库存状态
                                    E.FAUXPROPID AS FAUXPROPERTYID,		--辅助属性
                                    E.FLOT AS FLOTID,						--批号
                                    E.FPRODUCEDATE AS FPRODUCTDATE,		--生产日期
                                    E.FEXPIRYDATE AS FEXPIRYDATE,		--有效期至
                                    E.FBOMID AS FBOMID,					--BOMID
                                    E.FMTONO AS FMTONO,                 --计划跟踪号
                                    E.FBASEUNITID AS FBASEUNITID,		--基本单位ID
                                    E.FUNITID AS FUNITID,				--库存单位
                                    E.FSECUNITID AS FSECUNITID,			--辅助单位
                                    (0-E.FBaseOutQty) AS {1},			--基本单位数量
                                    0 AS {2},					--库存单位数量
                                    (0-E.FSecOutQty) AS {3}			--辅助单位数量
                                    FROM T_SP_OUTSTOCK T
                                    INNER JOIN T_SP_OUTSTOCKENTRY E ON E.FID=T.FID 
                                    ", this.GetInsertSql(), this._sBaseQTY, this._sStockQTY, this._sAuxQTY);
            sb.AppendLine();


            // The joins go after the FROM clause and before WHERE, and appear only when comFilter
            // references TM. or TBS.
            base.LinkMaterialTable(sb);
            base.LinkStockTable(sb);

            // The date filter follows WHERE directly, because this bill adds no header condition
            // of its own.
            sb.AppendLine(" WHERE ");

            sb.AppendLine(this.qzDateFilter);
            // The parentheses keep comFilter's conditions grouped after the date filter.
            sb.AppendLine(string.Format(" AND ({0}) ", this.comFilter));

            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 全集数据的库存期初数据赛查看
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();

            // The sign depends on _bIsInFlag: with FBaseOutQty 8, true gives -8 and false gives 8.
            // The auxiliary quantity follows the same rule, and FQTY_qc is always 0.
            sb.AppendFormat(
                @"{0}
                             SELECT 'SP_OUTSTOCK' AS FFormId,           --单据类型(FormId)
                                    --T.FDATE AS FBillDate,				--单据日期
                                    E.FMATERIALID AS FMATERIALID,		--物料ID
                                    T.FStockOrgId AS FSTOCKORGID,		--库存组织ID
                                    E.FOWNERTYPEID AS FOWNERTYPEID,		--货主类型ID
                                    E.FOWNERID AS FOWNERID,				--货主ID
                                    E.FKEEPERTYPEID AS FKEEPERTYPEID,	--保管者类别ID
                                    E.FKEEPERID AS FKEEPERID,			--保管者ID
                                    E.FSTOCKID AS FSTOCKID,				--仓库ID
                                    E.FSTOCKLOCID AS FSTOCKPLACEID,		--仓位
                                    E.FSTOCKSTATUSID AS FSTOCKSTATUSID,	--库存状态
                                    E.FAUXPROPID AS FAUXPROPERTYID,		--辅助属性
                                    E.FLOT AS FLOTID,						--批号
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
                                    FROM T_SP_OUTSTOCK T
                                    INNER JOIN T_SP_OUTSTOCKENTRY E ON E.FID=T.FID 
                                    ", this.GetInsertQcSql(), (this._bIsInFlag ? "0-E.FBaseOutQty" : "E.FBaseOutQty"), (this._bIsInFlag ? "0-E.FSecOutQty" : "E.FSecOutQty"));
            sb.AppendLine();


            // Same joins as in GetFullSql, added on the same comFilter test.
            base.LinkMaterialTable(sb);
            base.LinkStockTable(sb);

            sb.AppendLine(" WHERE  ");
            // Uses the opening window from InitialOrgDate instead of the period filter.
            sb.AppendLine(this.qcDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", this.comFilter));

            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }

        #endregion
    }
}
