/*
 * Builds SQL for miscellaneous-delivery lines of the stock detail report, split by stock
 * direction. GetFullSql and GetQcDataSql each add two statements to the caller's list, first for
 * FStockDirect 'GENERAL' and then for 'RETURN'. The private helpers GetSql and GetQcSql each
 * return one complete statement for a direction. They choose quantity expressions whose sign
 * depends on the direction and, for balances, also on _bIsInFlag. Each statement has the
 * base-class insert prefix, a SELECT over header T and entry E, the material and stock joins, the
 * direction filter, the date filter and comFilter.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// 杂项出库
    /// </summary>
    public class StkMisDeliveryGetData : AbstractClassStockDetailGetData
    {
        public override void InitialFullField()
        {
            base.InitialFullField();
            // Assigned after the base call, so T_STK_MISDELIVERYENTRY replaces any entry table the
            // base set.
            FEntryTable = "T_STK_MISDELIVERYENTRY";
        }

        /// <summary>
        /// 获取全面数据Sql语句
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();

            // Each direction becomes its own SqlObject, so every call adds exactly two statements
            // to the list, GENERAL first.
            strSql.AppendLine(GetSql("GENERAL"));
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));

            // The builder is reused, so clearing is required; without it the RETURN SqlObject
            // would also contain the GENERAL statement.
            strSql.Clear();
            strSql.AppendLine(GetSql("RETURN"));
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 获取期初期末数据Sql语句
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.AppendLine(GetQcSql("GENERAL"));
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));

            // As in GetFullSql, clearing keeps the RETURN balance statement separate from the
            // GENERAL one already added.
            strSql.Clear();
            strSql.AppendLine(GetQcSql("RETURN"));
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// Returns one movement statement for the given direction, choosing the quantity sign by
        /// type. GENERAL keeps E.FBASEQTY and E.FSECQTY as they are, and RETURN negates them. Any
        /// type other than "RETURN" gets the GENERAL expressions, while the same string is still
        /// written into the FStockDirect filter.
        /// </summary>
        private  string GetSql(string type)
        {
            StringBuilder strSql = new StringBuilder();

            string sBaseQty = "E.FBASEQTY ";
            string sStockQty = "0 ";
            string sAuxQty = "E.FSECQTY ";
            if (type=="RETURN")
            {
                // With E.FBASEQTY of 3, a RETURN row yields -3 where a GENERAL row yields 3; stock
                // quantity is 0 in both cases.
                sBaseQty = "0-E.FBASEQTY ";
                sStockQty = "0 ";
                sAuxQty = "0-E.FSECQTY ";
            }

            // Placeholders {4} to {6} carry the chosen quantity expressions, and {1} to {3} carry
            // the base-class column names they are aliased to.
            strSql.AppendFormat(@"{0}
                                    SELECT  'STK_MISDELIVERY' AS FFormId ,	--单据类型(FormId)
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
                                            E.FSECUNITID AS FSECUNITID ,		--辅助单位
                                            {4} AS {1},					--基本单位数量
                                            {5} AS {2},
                                            {6} AS {3}			--辅助单位数量
                                    FROM    T_STK_MisDelivery T
                                            INNER JOIN T_STK_MISDELIVERYENTRY E ON T.FID = E.FID", GetInsertSql(), this._sBaseQTY, this._sStockQTY, this._sAuxQTY,sBaseQty,sStockQty,sAuxQty).AppendLine();
            base.LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            // The type string is placed directly into the filter, so only rows whose FStockDirect
            // equals it are returned. The line ends with AND so the date filter that follows joins
            // the condition.
            strSql.AppendLine(string.Format(" WHERE FStockDirect ='{0}'  AND ",type));
            strSql.AppendLine(qzDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            
            return strSql.ToString();
        }

        /// <summary>
        /// Builds the balance statement for one direction, with the sign set by both _bIsInFlag and
        /// type. With the flag true, GENERAL is positive and RETURN negative; with it false, both
        /// flip. E.FBASEQTY of 4 gives 4 for GENERAL/true, -4 for RETURN/true, -4 for GENERAL/false
        /// and 4 for RETURN/false.
        /// </summary>
        private string GetQcSql(string type)
        {
            StringBuilder strSql = new StringBuilder();
            string sBaseQty = _bIsInFlag? "E.FBASEQTY " : "0-E.FBASEQTY ";
            string sStockQty = "0 ";
            string sAuxQty = _bIsInFlag ? "E.FSECQTY " : "0-E.FSECQTY ";
            if (type == "RETURN")
            {
                sBaseQty = _bIsInFlag? "0-E.FBASEQTY " : "E.FBASEQTY";
                sStockQty = "0 ";
                sAuxQty = _bIsInFlag?"0-E.FSECQTY " : "E.FSECQTY";
            }
            // Unlike GetSql, the output names are fixed (FBASEQTY_qc, FQTY_qc, FSECQTY_qc), so
            // only three expressions fill {1} to {3}.
            strSql.AppendFormat(@"{0}
                                    SELECT  'STK_MISDELIVERY' AS FFormId ,	--单据类型(FormId)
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
                                            E.FSECUNITID AS FSECUNITID ,		--辅助单位
                                            {1} AS FBASEQTY_qc,					--基本单位数量
                                            {2} AS FQTY_qc,
                                            {3} AS FSECQTY_qc			--辅助单位数量
                                    FROM    T_STK_MisDelivery T
                                            INNER JOIN T_STK_MISDELIVERYENTRY E ON T.FID = E.FID", GetInsertQcSql(), sBaseQty, sStockQty, sAuxQty).AppendLine();
            base.LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            // Uses the same direction filter as GetSql, but restricted by qcDateFilter for the
            // balance period.
            strSql.AppendLine(string.Format(" WHERE FStockDirect ='{0}'  AND ", type));
            strSql.AppendLine(qcDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));

            return strSql.ToString();
        }
    }
}
