/*
 * Writes production return entries (form ID PRD_RetStock, tables T_PRD_RESTOCK and
 * T_PRD_RESTOCKENTRY) into the report temp table. GetFullSql covers the report period through
 * qzDateFilter, and GetQcDataSql covers the opening window through qcDateFilter. Both keep only
 * rows with FEntrustRetStockId = 0, apply comFilter, and add one parameterless SqlObject to the
 * caller's list, so the base-class filters must be built first.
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
    /// 生产退料单的库存期初
    /// </summary>
    public class PrdRetStockGetData : AbstractClassStockDetailGetData
    {
        #region 基本重写方法

        /// <summary>
        /// Sets the entry table name after the base field names, which this class leaves unchanged.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            this.FEntryTable = "T_PRD_RESTOCKENTRY";
        }

        /// <summary>
        /// Quantities are always negated here: an entry with FBaseRealQty 5 inserts -5 as the base
        /// quantity, and the stock-unit quantity is always 0.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();

            // Values follow the column order of GetInsertSql, since INSERT…SELECT maps by
            // position. {1} to {3} are the quantity column names from Initial, used as aliases.
            sb.AppendFormat(
                    @"{0}
                                   SELECT  'PRD_RetStock' AS FFormId ,	--单据类型(FormId)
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
                                            (0-E.FBaseRealQty) AS {1},			--基本单位数量
                                            0 AS {2},					--库存单位数量
                                            (0-E.FSecRealQty) AS {3}			--辅助单位数量
                                    FROM    T_PRD_RESTOCK T
                                    INNER JOIN T_PRD_RESTOCKENTRY E ON T.FID = E.FID
                                    ", this.GetInsertSql(), this._sBaseQTY, this._sStockQTY, this._sAuxQTY);
            sb.AppendLine();

            // The joins go after the FROM clause and before WHERE, and appear only when comFilter
            // references TM. or TBS.
            base.LinkMaterialTable(sb);
            base.LinkStockTable(sb);

            // The trailing AND links this header condition to the date filter on the next line.
            sb.AppendLine(@" WHERE T.FEntrustRetStockId = 0  AND ");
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

            // The sign depends on _bIsInFlag: with FBaseRealQty 5, true gives -5 and false gives
            // 5. The auxiliary quantity follows the same rule, and FQTY_qc is always 0.
            sb.AppendFormat(
                    @"{0}
                                   SELECT  'PRD_RetStock' AS FFormId ,	--单据类型(FormId)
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
                                    FROM    T_PRD_RESTOCK T
                                    INNER JOIN T_PRD_RESTOCKENTRY E ON T.FID = E.FID
                                    ", this.GetInsertQcSql(), (this._bIsInFlag ? "0-E.FBaseRealQty" : "E.FBaseRealQty"), (this._bIsInFlag ? "0-E.FSecRealQty" : "E.FSecRealQty"));
            sb.AppendLine();

            // Same joins as in GetFullSql, added on the same comFilter test.
            base.LinkMaterialTable(sb);
            base.LinkStockTable(sb);

            sb.AppendLine(@" WHERE T.FEntrustRetStockId = 0  AND ");
            // Uses the opening window from InitialOrgDate instead of the period filter.
            sb.AppendLine(this.qcDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", this.comFilter));

            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }

        #endregion
    }
}
