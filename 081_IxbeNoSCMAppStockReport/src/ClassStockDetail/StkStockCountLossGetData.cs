/*
 * Builds SQL for stock-count loss lines in the stock detail report: a movement statement and an
 * opening/closing balance statement, each added to the caller's list. Both select from header T
 * and entry E using the loss quantities E.FBASELOSSQTY and E.FSECLOSSQTY. They then append the
 * base material join, the stock join, a date filter and comFilter. BuildFullFilter is overridden
 * to set FBillFormId before the base filter logic runs, and InitialFullField sets the entry table
 * name.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// 盘点盘亏单
    /// </summary>
    public class StkStockCountLossGetData : AbstractClassStockDetailGetData
    {
        public override void BuildFullFilter()
        {
            // This value is set before base.BuildFullFilter so it is already in place while the
            // base builds the filter. Swapping the two lines would let the base run with whatever
            // FBillFormId held before.
            FBillFormId = "STK_StockCountLoss";
            base.BuildFullFilter();
        }
        /// <summary>
        /// 初始化全面数据中的列结果字段
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            // Assigned after base.InitialFullField, so this name replaces any entry table the base
            // set.
            FEntryTable = "STK_STOCKCOUNTLOSSDATA";
        }

        /// <summary>
        /// 获取全面数据Sql语句
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();
            // Loss quantities fill the base-class columns {1} and {3} unchanged, and {2} is 0.
            // Only an inner join to the entry table is used, so a header with no entries yields no
            // rows.
            strSql.AppendFormat(@"{0}
                              SELECT 'STK_StockCountLoss' AS FFormId ,               --单据类型(FormId)
                                    --T.FDATE AS FBillDate ,				--单据日期
                                    E.FMATERIALID AS FMATERIALID ,		--物料ID
                                    T.FStockOrgId AS FSTOCKORGID ,		--库存组织ID
                                    E.FOWNERTYPEID AS FOWNERTYPEID ,		--货主类型ID
                                    E.FOWNERID AS FOWNERID ,				--货主ID
                                    E.FKEEPERTYPEID AS FKEEPERTYPEID ,	--保管者类别ID
                                    E.FKEEPERID AS FKEEPERID ,			--保管者ID
                                    E.FSTOCKID AS FSTOCKID ,				--仓库ID
                                    E.FSTOCKLOCID AS FSTOCKPLACEID ,		--仓位
                                    E.FSTOCKSTATUSID AS FSTOCKSTATUSID ,	--库存状态
                                    E.FAUXPROPID AS FAUXPROPERTYID ,		--辅助属性
                                    E.FLOT AS FLOTID ,					--批号
                                    E.FPRODUCEDATE AS FPRODUCTDATE ,		--生产日期
                                    E.FEXPIRYDATE AS FEXPIRYDATE ,		--有效期至
                                    E.FBOMID AS FBOMID ,				--BOMID
                                    E.FMTONO AS FMTONO ,                 --计划跟踪号
                                    E.FBASEUNITID AS FBASEUNITID ,		--基本单位ID
                                    E.FUNITID AS FUNITID ,				--库存单位
                                    E.FSECUNITID AS FSECUNITID ,			--辅助单位
                                    E.FBASELOSSQTY AS {1} ,			--基本单位数量
                                    0 AS {2} ,					--实退数量
                                    E.FSECLOSSQTY AS {3}			--辅助单位数量
                             FROM   T_STK_STKCOUNTLOSS T
                                    INNER JOIN T_STK_STKCOUNTLOSSENTRY E ON T.FID = E.FID ", GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            // The material and stock joins have to precede WHERE, since the date filter and
            // comFilter below may refer to their tables.
            base.LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(this.qzDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 获取期初期末数据Sql语句
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();
            // In the balance query, a loss of 6 stays 6 when _bIsInFlag is true and becomes -6
            // (0-E.FBASELOSSQTY) when it is false. The auxiliary loss quantity follows the same
            // rule, and FQTY_qc is 0.
            strSql.AppendFormat(@"{0}
                              SELECT 'STK_StockCountLoss' AS FFormId ,               --单据类型(FormId)
                                    --T.FDATE AS FBillDate ,				--单据日期
                                    E.FMATERIALID AS FMATERIALID ,		--物料ID
                                    T.FStockOrgId AS FSTOCKORGID ,		--库存组织ID
                                    E.FOWNERTYPEID AS FOWNERTYPEID ,		--货主类型ID
                                    E.FOWNERID AS FOWNERID ,				--货主ID
                                    E.FKEEPERTYPEID AS FKEEPERTYPEID ,	--保管者类别ID
                                    E.FKEEPERID AS FKEEPERID ,			--保管者ID
                                    E.FSTOCKID AS FSTOCKID ,				--仓库ID
                                    E.FSTOCKLOCID AS FSTOCKPLACEID ,		--仓位
                                    E.FSTOCKSTATUSID AS FSTOCKSTATUSID ,	--库存状态
                                    E.FAUXPROPID AS FAUXPROPERTYID ,		--辅助属性
                                    E.FLOT AS FLOTID ,					--批号
                                    E.FPRODUCEDATE AS FPRODUCTDATE ,		--生产日期
                                    E.FEXPIRYDATE AS FEXPIRYDATE ,		--有效期至
                                    E.FBOMID AS FBOMID ,				--BOMID
                                    E.FMTONO AS FMTONO ,                 --计划跟踪号
                                    E.FBASEUNITID AS FBASEUNITID ,		--基本单位ID
                                    E.FUNITID AS FUNITID ,				--库存单位
                                    E.FSECUNITID AS FSECUNITID ,			--辅助单位
                                    {1} AS FBASEQTY_qc ,			--基本单位数量
                                    0 AS FQTY_qc ,				--实退数量
                                    {2} AS FSECQTY_qc			--辅助单位数量
                             FROM   T_STK_STKCOUNTLOSS T
                                    INNER JOIN T_STK_STKCOUNTLOSSENTRY E ON T.FID = E.FID ", GetInsertQcSql(), this._bIsInFlag ? "E.FBASELOSSQTY" : "0-E.FBASELOSSQTY", this._bIsInFlag ? "E.FSECLOSSQTY" : "0-E.FSECLOSSQTY").AppendLine();
            base.LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            // qcDateFilter takes the place of the movement query's qzDateFilter. comFilter is
            // again parenthesised so its OR terms stay inside the AND.
            strSql.AppendLine(this.qcDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }
    }
}
