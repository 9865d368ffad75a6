/*
 * Builds the SQL that copies transfer-out bill entries (the T_STK_STKTRANSFEROUT header joined to
 * its entries) into the report's full-data and opening-balance temporary tables. GetFullSql and
 * GetQcDataSql choose a direction from the inherited _bIsInFlag, making the opposite choice to the
 * transfer-in class. They pass it to a private builder and append one parameterless SqlObject to
 * the caller's list. The builders read the source side of each entry (source warehouse, location,
 * status and lot), write 0 as the stock-unit quantity and set the sign of the base and auxiliary
 * quantities from the direction. The remaining helpers derive an inbound test, a stock flag
 * condition, a column list and an organisation-swapped filter from the same direction string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;

namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// Supplies the outbound side of a transfer to the class stock detail report, with quantities
    /// counted at the sending warehouse.
    /// </summary>
    public class StkTransferOutGetData : AbstractClassStockDetailGetData
    {
        /// <summary>调入方</summary>
        private string FInStockOrgId = "T.FSTOCKINORGID";

        /// <summary>
        /// 初始化全量数据字段清单（用于生成临时表）
        /// </summary>
        public override void InitialFullField()
        {
            // The base setup runs first and FEntryTable is set afterwards, so this table name
            // overrides any value from the base.
            base.InitialFullField();

            FEntryTable = "T_STK_TRANSFEROUTDATA";
        }
        /// <summary>获取生成全量数据临时表的SQL</summary>
        /// <param name="lstSql">SQL集合</param>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            #region 构建求全量SQL
            StringBuilder sbSql = new StringBuilder();
            // The reverse of the transfer-in choice. True reads RETURN rows, whose quantities
            // GetSql negates; false reads GENERAL rows with positive quantities.
            if (_bIsInFlag)
            {
                sbSql.AppendLine(GetSql("RETURN"));
            }
            else
            {
                sbSql.AppendLine(GetSql("GENERAL"));
            }
            // Exactly one SqlObject per call, with no parameters, because all values are embedded
            // in the text.
            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();
            #endregion
        }
        /// <summary>获取生成期初数据临时表的SQL</summary>
        /// <param name="lstSql">SQL集合</param>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            #region 构建求全量SQL
            StringBuilder sbSql = new StringBuilder();
            // Both branches give negative opening quantities. True passes RETURN, where GetQcSql
            // uses (0-E.FBASEQTY). False passes GENERAL, where the false flag selects
            // 0-E.FBASEQTY. So an entry of 8 base units lowers the opening balance by 8.
            if (_bIsInFlag)
            {
                sbSql.AppendLine(GetQcSql("RETURN"));
            }
            else
            {
                sbSql.AppendLine(GetQcSql("GENERAL"));
            }

            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            sbSql.Clear();
            #endregion
        }

        /// <summary>转换成全量表SQL</summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetSql(string type)
        {
            #region 构建求全量SQL
            // Assembles the full-data statement in order: the insert prefix from the base, the
            // select list over header T and entry E, the optional joins, then a WHERE clause on
            // direction, FISGENFORIOS, the date filter and comFilter.
            StringBuilder sbSql = new StringBuilder();
            //取全量时使用，基本单位数量
            string sqlBaseQty = " E.FBASEQTY ";
            // The stock-unit quantity is always the literal 0; only the base and auxiliary columns
            // carry quantities.
            string materialDestQty = " 0";
            string sqlAuxQty = " E.FSECQTY ";

            // RETURN negates both quantities, so FBASEQTY 12 with FSECQTY 3 becomes -12 and -3.
            // GENERAL keeps them as they are.
            if (type == "RETURN")
            {
                sqlBaseQty = " (0-E.FBASEQTY) ";
                materialDestQty = " 0 ";
                sqlAuxQty = " (0-E.FSECQTY) ";
            }

            // {0} is the base insert prefix, {1} to {3} are the inherited target column names, and
            // {4} to {6} are the quantity expressions above. Warehouse, location, status and lot
            // come from the entry's source fields, not the destination ones.
            sbSql.AppendFormat(@"{0}
                                    SELECT  'STK_TRANSFEROUT' AS FFormId ,	--单据类型(FormId)
                                            --T.FDATE AS FBillDate ,			--单据日期
                                            E.FMATERIALID AS FMATERIALID,					--物料ID
                                            T.FSTOCKORGID  AS FSTOCKORGID,					--库存组织ID
                                            E.FOwnerTypeID  AS FOWNERTYPEID ,					--货主类型ID
                                            E.FOwnerID  AS FKEEPERTYPEID,					--货主ID
                                            E.FKeeperTypeID ,				--保管者类别ID
                                            E.FKeeperID  AS FKEEPERID  ,					--保管者ID
                                            E.FSrcStockID  AS FSTOCKID ,					--仓库ID
                                            E.FSrcStockLocID AS FStockLocId ,				--仓位
                                            E.FSrcStockStatusID   AS FSTOCKSTATUSID ,				--库存状态
                                            E.FAUXPROPID ,					--辅助属性
                                            E.FLOT AS FLOTID,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号 
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID AS FUNITID,				--库存单位
                                            E.FSECUNITID AS FSECUNITID,			--辅助单位
                                            {4}  AS {1},			--基本单位数量
                                            {5} AS {2},					--库存单位数量
                                            {6} AS {3}		--辅助单位数量
                                    FROM    T_STK_STKTRANSFEROUT T
                                            INNER JOIN T_STK_STKTRANSFEROUTENTRY E ON T.FID = E.FID
                                    ", this.GetInsertSql(), this._sBaseQTY, this._sStockQTY, this._sAuxQTY, sqlBaseQty, materialDestQty, sqlAuxQty).AppendLine();

            // Joins the material table as TM only when the base says the filter needs it.
            if (FilterIncludeMaterial())
            {
                sbSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FMATERIALID=TM.FMATERIALID ");
            }

            // Joins the warehouse table as TBS only when the base says the filter needs it. Here
            // it joins on the source warehouse, matching the FSTOCKID column selected above.
            if (FilterIncludeStock())
            {
                sbSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON E.FSRCSTOCKID=TBS.FSTOCKID ");
            }

            // Only the direction and FISGENFORIOS are tested before the trailing AND, so the
            // following qzDateFilter has to be a complete condition on its own.
            sbSql.AppendLine(string.Format(" WHERE FTransferDirect='{0}' AND T.FISGENFORIOS <> '1' AND ", type));
            sbSql.AppendLine(this.qzDateFilter);
            // comFilter is used as it is, so lot conditions apply to whatever column the base
            // filter names. It must be non-empty to fit inside AND (...).
            sbSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter));

            #endregion

            return sbSql.ToString();
        }

        /// <summary>转换成期初表SQL</summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetQcSql(string type)
        {
            #region 构建全量SQL
            // Builds the opening-balance statement: the same source-side select list and joins as
            // GetSql, but with the base's opening insert prefix, the _qc target columns and
            // qcDateFilter.
            StringBuilder sbSql = new StringBuilder();
            //取期初数据使用，基本单位数量
            string sqlBaseQty = _bIsInFlag ? " E.FBASEQTY " : "0-E.FBASEQTY";
            string materialDestQty = " 0";
            string sqlAuxQty = _bIsInFlag ? " E.FSECQTY " : "0-E.FSECQTY";

            // The sign depends on type and _bIsInFlag together. GENERAL is positive with the flag
            // set and negative without it, and RETURN is the mirror image. For example, GENERAL
            // with the flag false writes 0-E.FBASEQTY.
            if (type == "RETURN")
            {
                sqlBaseQty = _bIsInFlag ? " (0-E.FBASEQTY) " : "E.FBASEQTY";
                materialDestQty = " 0 ";
                sqlAuxQty = _bIsInFlag ? " (0-E.FSECQTY) " : "E.FSECQTY";
            }

            sbSql.AppendFormat(@"{0}
                                    SELECT  'STK_TRANSFEROUT' AS FFormId ,	--单据类型(FormId)
                                            --T.FDATE AS FBillDate ,			--单据日期
                                            E.FMATERIALID AS FMATERIALID,					--物料ID
                                            T.FSTOCKORGID  AS FSTOCKORGID,					--库存组织ID
                                            E.FOwnerTypeID  AS FOWNERTYPEID ,					--货主类型ID
                                            E.FOwnerID  AS FKEEPERTYPEID,					--货主ID
                                            E.FKeeperTypeID ,				--保管者类别ID
                                            E.FKeeperID  AS FKEEPERID  ,					--保管者ID
                                            E.FSrcStockID  AS FSTOCKID ,					--仓库ID
                                            E.FSrcStockLocID AS FStockLocId ,				--仓位
                                            E.FSrcStockStatusID   AS FSTOCKSTATUSID ,				--库存状态
                                            E.FAUXPROPID ,					--辅助属性
                                            E.FLOT AS FLOTID,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号 
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID AS FUNITID,				--库存单位
                                            E.FSECUNITID AS FSECUNITID,			--辅助单位
                                            {1}  AS FBASEQTY_qc,			--基本单位数量
                                            {2} AS FQTY_qc,					--库存单位数量
                                            {3} AS FSECQTY_qc		--辅助单位数量
                                    FROM    T_STK_STKTRANSFEROUT T
                                            INNER JOIN T_STK_STKTRANSFEROUTENTRY E ON T.FID = E.FID
                                    ", this.GetInsertQcSql(), sqlBaseQty, materialDestQty, sqlAuxQty).AppendLine();

            if (FilterIncludeMaterial())
            {
                sbSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FMATERIALID=TM.FMATERIALID ");
            }

            if (FilterIncludeStock())
            {
                sbSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON E.FSRCSTOCKID=TBS.FSTOCKID ");
            }

            sbSql.AppendLine(string.Format(" WHERE FTransferDirect='{0}' AND T.FISGENFORIOS <> '1' AND ", type));
            // Opening rows are limited by the inherited qcDateFilter instead of the full-data
            // qzDateFilter.
            sbSql.AppendLine(this.qcDateFilter);
            // The same unchanged comFilter as in GetSql, so full-data and opening rows share the
            // same non-date conditions.
            sbSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter));

            #endregion

            return sbSql.ToString();
        }

        /// <summary>获取子集过滤</summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetBaseFilter(string type)
        {
            // For an inbound type, swaps every occurrence of the inherited FFullStockOrgId text in
            // comFilter for T.FSTOCKINORGID, so the organisation condition tests the receiving
            // organisation. Otherwise comFilter is returned untouched.
            string baseFilter = comFilter;
            if (isTransFerIn(type))
            {
                baseFilter = baseFilter.Replace(FFullStockOrgId, FInStockOrgId);
            }

            return baseFilter;
        }

        /// <summary>判断是否为转入</summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool isTransFerIn(string type)
        {
            bool blnResult = false;
            // True for GENERAL while _bIsInFlag is set and for RETURN while it is not. Every other
            // combination, or any other string, gives false.
            if ((_bIsInFlag && type == "GENERAL") ||
                (!_bIsInFlag && type == "RETURN"))
            {
                blnResult = true;
            }

            return blnResult;
        }

        /// <summary>获取库存状态标志</summary>
        /// <param name="type">入库类型</param>
        /// <returns></returns>
        private string GetStockFlag(string type)
        {
            StringBuilder strResult = new StringBuilder();
            // Produces E.FStockInFlag = '1' for an inbound type and E.FStockOutFlag = '1'
            // otherwise, as a bare condition with no leading AND.
            if (isTransFerIn(type))
            {
                strResult.Append("E.FStockInFlag = '1' ");
            }
            else
            {
                strResult.Append("E.FStockOutFlag = '1' ");
            }

            return strResult.ToString();
        }

        /// <summary>获取临时表字段</summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetTabCol(string type)
        {
            StringBuilder strResult = new StringBuilder();
            // Returns a block of select items for either the receiving or the sending side. Each
            // block ends with a comma, so the caller must follow it with more select items.
            if (isTransFerIn(type))
            {
                // On the receiving side, warehouse and location fall back to the source values
                // when the destination ID is 0. For example, FDestStockID 0 with FSrcStockID 1001
                // yields 1001, while a destination of 2002 yields 2002.
                strResult.AppendFormat(@"
                                            E.FDESTMATERIALID AS FMATERIALID,					--物料ID
                                            T.FSTOCKINORGID AS FSTOCKORGID,					--库存组织ID
                                            E.FOwnerTypeInID  AS FOWNERTYPEID ,					--货主类型ID
                                            E.FOwnerInID AS FOWNERID ,					--货主ID
                                            E.FKeeperTypeInID  AS FKEEPERTYPEID ,				--保管者类别ID
                                            E.FKeeperInID AS FKEEPERID  ,					--保管者ID
                                            CASE WHEN E.FDestStockID = 0 THEN E.FSrcStockID ELSE E.FDestStockID END AS FSTOCKID ,					--仓库ID
                                            CASE WHEN E.FDestStockLocID = 0 THEN E.FSrcStockLocID ELSE E.FDestStockLocID END AS FStockLocId ,				--仓位
                                            E.FDestStockStatusID  AS FSTOCKSTATUSID ,				--库存状态 
                                            E.FAUXPROPID ,					--辅助属性
                                            E.FDESTLOT AS FLOTID,							--批号
                                            E.FDESTPRODUCEDATE ,					--生产日期
                                            E.FDESTEXPIRYDATE ,					--有效期至
                                            E.FDESTBOMID ,						--BOMID
                                            E.FDESTMTONO AS FMTONO ,                 --计划跟踪号
                    ").AppendLine();
            }
            else
            {
                // The sending-side block repeats the source-field columns used in GetSql's select
                // list.
                strResult.AppendFormat(@"
                                            E.FMATERIALID AS FMATERIALID,					--物料ID
                                            T.FSTOCKORGID  AS FSTOCKORGID,					--库存组织ID
                                            E.FOwnerTypeID  AS FOWNERTYPEID ,					--货主类型ID
                                            E.FOwnerID  AS FKEEPERTYPEID,					--货主ID
                                            E.FKeeperTypeID ,				--保管者类别ID
                                            E.FKeeperID  AS FKEEPERID  ,					--保管者ID
                                            E.FSrcStockID  AS FSTOCKID ,					--仓库ID
                                            E.FSrcStockLocID AS FStockLocId ,				--仓位
                                            E.FSrcStockStatusID   AS FSTOCKSTATUSID ,				--库存状态
                                            E.FAUXPROPID ,					--辅助属性
                                            E.FLOT AS FLOTID,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号 
                                            ").AppendLine();
            }

            return strResult.ToString();
        }
    }
}
