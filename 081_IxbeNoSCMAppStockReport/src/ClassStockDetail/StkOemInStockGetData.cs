/*
 * Builds the full-period and opening-balance SQL for this document type from T_STK_OEMInStock
 * headers joined to their entry rows. Each statement follows the text from GetInsertSql and is
 * added to the caller's list. Both append the shared material and stock joins, then a WHERE made
 * of a date filter and the common filter in parentheses. The full-period statement names its
 * quantity columns from base fields and keeps stored quantities as they are. The opening-balance
 * statement writes fixed _qc columns and negates quantities when _bIsInFlag is false.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.App.Core;
using IxbeNo.Core.SCM;


namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// 受托加工材料入库单的数据源
    /// </summary>
    public class StkOemInStockGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// Sets the entry table after the base initialisation, so this name is the one left in
        /// place when the method returns.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            this.FEntryTable = "T_STK_OEMInStockENTRY";
        }

        #region 期间完整数据获取
        /// <summary>
        /// Adds exactly one statement to lstSql, with an empty parameter list because all filter
        /// values are already part of the text.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sSql = new StringBuilder();
            // Each entry row gives one row whose base and secondary quantities keep their stored
            // sign. The column named by _sStockQTY is always 0.
            sSql.AppendFormat(@"{0}
                                    SELECT  'STK_OEMINSTOCK' AS FFormId ,	--单据类型(FormId)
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
                                            E.FLOT AS FLOTID,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID ,
                                            E.FSECUNITID AS FSECUNITID ,	--辅助单位
                                            E.FBASEQTY AS {1},						--基本单位数量
                                            0 AS {2},
                                            E.FSECQTY AS {3} 			--辅助单位数量
                                   FROM T_STK_OEMInStock T
                                    INNER JOIN T_STK_OEMInStockENTRY E ON T.FID=E.FID", 
                                    GetInsertSql(), _sBaseQTY, _sStockQTY, _sAuxQTY).AppendLine();
            // The joins go after the FROM clause and before WHERE, because the WHERE keyword is
            // appended right after them.
            base.LinkMaterialTable(sSql);
            this.LinkStockTable(sSql);
            // The WHERE starts with qzDateFilter directly, so that text must be a complete
            // condition with no leading keyword.
            sSql.AppendLine(" WHERE ");
            sSql.AppendLine(qzDateFilter);
            // The parentheses keep any OR inside comFilter contained.
            sSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            lstSql.Add(new SqlObject(sSql.ToString(), new List<SqlParam>()));
        }
        #endregion

        #region 期初数据获取
        /// <summary>
        /// 获取期初数据SQL
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder sSql = new StringBuilder();
            // Here {1} and {2} are sign-adjusted quantities. With _bIsInFlag false, a stored base
            // quantity of 8 becomes 0-8 = -8 in FBaseQTY_qc; with it true, the value stays 8.
            // FQTY_qc is always 0.
            sSql.AppendFormat(@"{0}
                                    SELECT  'STK_OEMINSTOCK' AS FFormId ,	--单据类型(FormId)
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
                                            E.FLOT AS FLOTID,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID ,
                                            E.FSECUNITID AS FSECUNITID ,	--辅助单位
                                            {1} AS FBaseQTY_qc,						--基本单位数量
                                            0 AS FQTY_qc,
                                            {2} AS FSECQTY_qc 			--辅助单位数量
                                   FROM T_STK_OEMInStock T
                                    INNER JOIN T_STK_OEMInStockENTRY E ON T.FID=E.FID",
                                      GetInsertQcSql(), _bIsInFlag ? "E.FBASEQTY" : "0-E.FBASEQTY",
                                        _bIsInFlag ? "E.FSECQTY" : "0-E.FSECQTY").AppendLine();
            // The joins follow the same order as in GetFullSql so that the appended WHERE lands
            // after them.
            base.LinkMaterialTable(sSql);
            this.LinkStockTable(sSql);
            sSql.AppendLine(" WHERE ");
            // Opening-balance rows are restricted by qcDateFilter rather than qzDateFilter, and
            // that is the only filter difference from the full-period statement.
            sSql.AppendLine(qcDateFilter);
            sSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            lstSql.Add(new SqlObject(sSql.ToString(), new List<SqlParam>()));
        }
        #endregion
    }
}
