/*
 * Builds SQL for stock count gain documents, T_STK_STKCOUNTGAIN with its entries, as a single
 * statement per call with no direction split. GetFullSql reports the gain quantities under the
 * base class's alias fields within qzDateFilter. GetQcDataSql reports the same quantities as *_qc
 * columns within qcDateFilter, with their sign set by _bIsInFlag.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    public class StkStockCountGainGetData : AbstractClassStockDetailGetData
    {
        public override void BuildFullFilter()
        {
            // Set before calling the base, so the base filter building already sees this form id.
            this.FBillFormId = "STK_StockCountGain";
            base.BuildFullFilter();
        }

        public override void InitialFullField()
        {
            base.InitialFullField();
            // Assigned after the base call, so this value is the one left in place.
            this.FEntryTable = "T_STK_INSTOCKENTRY";
        }

        /// <summary>
        /// Takes the gain quantities FBASEGAINQTY and FSECGAINQTY as they are, with the stock-unit
        /// quantity fixed at 0. Adds one statement with an empty parameter list, since everything
        /// is inlined into the SQL text.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(@"{0}
                             SELECT 'STK_StockCountGain' AS FFormId,           --单据类型(FormId)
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
                                    E.FSECUNITID AS FSECUNITID,			--辅助单位
                                    E.FBASEGAINQTY AS {1},			--基本单位数量
                                    0 AS {2},					--库存单位数量
                                    E.FSECGAINQTY AS {3}			--辅助单位数量
                                    FROM T_STK_STKCOUNTGAIN T
                                    INNER JOIN T_STK_STKCOUNTGAINENTRY E ON E.FID=T.FID
                                    ",
                                GetInsertSql(),
                                this._sBaseQTY,
                                this._sStockQTY,
                                this._sAuxQTY).AppendLine();
            // The link helpers write before WHERE, so their text falls between the FROM clause and
            // the conditions.
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            // WHERE is followed directly by qzDateFilter and then AND, so the date filter must be
            // a complete, non-empty condition.
            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(this.qzDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// Same select as GetFullSql, but the prefix comes from GetInsertQcSql and the gain
        /// quantities are negated when _bIsInFlag is false. A gain of 3 base units gives 3 with the
        /// flag set and -3 without it.
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(@"{0}
                             SELECT 'STK_StockCountGain' AS FFormId,           --单据类型(FormId)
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
                                    E.FSECUNITID AS FSECUNITID,			--辅助单位
                                   {1} AS FBASEQTY_qc,			--基本单位数量
                                    0 AS FQTY_qc,					--库存单位数量
                                    {2} AS FSECQTY_qc			--辅助单位数量
                                    FROM T_STK_STKCOUNTGAIN T
                                    INNER JOIN T_STK_STKCOUNTGAINENTRY E ON E.FID=T.FID
                                    ",
                                GetInsertQcSql(),
                                this._bIsInFlag ? " E.FBASEGAINQTY" : "0-E.FBASEGAINQTY",
                                this._bIsInFlag ? "E.FSECGAINQTY" : "0-E.FSECGAINQTY").AppendLine();
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            // Uses qcDateFilter rather than qzDateFilter; comFilter is the same as in GetFullSql.
            strSql.AppendLine(this.qcDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }
    }
}
