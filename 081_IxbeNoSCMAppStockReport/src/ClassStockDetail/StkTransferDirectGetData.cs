/*
 * Builds SQL for direct transfer documents (T_STK_STKTRANSFERIN with its entries and entry _T
 * rows), which carry both a source and a destination side, so one row can count as an inbound or
 * an outbound movement. GetFullSql and GetQcDataSql each emit two statements, one for
 * FTRANSFERDIRECT 'GENERAL' and one for 'RETURN', built by GetSql or GetQcSql. For each statement,
 * isTransFerIn combines the type with _bIsInFlag to pick the reported side. That choice drives
 * GetTabCol (destination or source columns), the material and stock joins, and
 * GetQcFilter/GetBaseFilter, which rewrite the shared filters onto that side's columns. Quantities
 * are negated for returns, and in the opening-balance query the sign also depends on _bIsInFlag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using Kingdee.BOS;


namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    /// <summary>
    /// 调拨单据数据
    /// </summary>
    public class StkTransferDirectGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// Runs the base setup before assigning FEntryTable, so this value is the one left in
        /// place.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            this.FEntryTable = "T_STK_TRANSFERINDATA";
        }

        /// <summary>
        /// Adds exactly two statements to lstSql, always in the order GENERAL then RETURN.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.AppendLine(GetSql("GENERAL"));

            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));

            // The builder is reused, so Clear is required; without it the RETURN statement would
            // carry the whole GENERAL text in front of it.
            strSql.Clear();

            strSql.AppendLine(GetSql("RETURN"));

            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// Mirrors GetFullSql for the opening balance, producing the GENERAL and RETURN statements
        /// from GetQcSql.
        /// </summary>
        public override void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.AppendLine(GetQcSql("GENERAL"));

            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));

            strSql.Clear();

            strSql.AppendLine(GetQcSql("RETURN"));

            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// Builds one period statement for type, which is compared against "GENERAL" and "RETURN";
        /// any other text gets positive quantities, is treated as the outbound side, and is written
        /// into the FTRANSFERDIRECT test as given.
        /// </summary>
        private string GetSql(string type)
        {
            string sBaseQty = " E.FBASEQTY ";
            string sStockQty = " 0";
            string sAuxQty = " E.FSECQTY ";

            // For returns, the base and auxiliary quantities are negated whatever _bIsInFlag
            // holds, e.g. FBASEQTY 8 on a RETURN row yields -8; the stock-unit quantity stays 0 in
            // both cases.
            if (type == "RETURN")
            {
                sBaseQty = " (0-E.FBASEQTY) ";
                sStockQty = " 0 ";
                sAuxQty = " (0-E.FSECQTY) ";
            }

            StringBuilder stb0 = new StringBuilder();

            // {4} is GetTabCol's column list, which ends in a comma because it is placed just
            // before E.FBASEUNITID; {1} to {3} are the base-class quantity column names, and {5}
            // to {7} are the signed expressions chosen above.
            stb0.AppendFormat(@"{0}
                                    SELECT  'STK_TransferDirect' AS FFormId ,	--单据类型(FormId)
                                            --T.FDATE AS FBillDate ,			--单据日期
                                            {4}
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID AS FUNITID,				--库存单位
                                            E.FSECUNITID AS FSECUNITID,			--辅助单位
                                            {5} AS {1},			--基本单位数量
                                            {6} AS {2},					--库存单位数量
                                            {7} AS {3}			--辅助单位数量
                                    FROM    T_STK_STKTRANSFERIN T
                                            INNER JOIN T_STK_STKTRANSFERINENTRY E ON T.FID = E.FID
                                            INNER JOIN T_STK_STKTRANSFERINENTRY_T TSET ON TSET.FENTRYID=E.FENTRYID 
                                    ", GetInsertSql()
            , _sBaseQTY
            , _sStockQTY
            , _sAuxQTY
            , GetTabCol(type)
            , sBaseQty
            , sStockQty
            , sAuxQty
            ).AppendLine();

            // Material joins follow the reported side: E.FMATERIALID for the inbound side,
            // E.FSRCMATERIALID for the outbound side; TM is joined only when FilterIncludeMaterial
            // returns true.
            if (FilterIncludeMaterial())
            {
                if (isTransFerIn(type))
                {
                    stb0.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FMATERIALID=TM.FMATERIALID ");
                }
                else
                {
                    stb0.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FSRCMATERIALID=TM.FMATERIALID ");
                }
            }
            // TMB is joined whatever the filter settings, because the WHERE clause below tests
            // TMB.FISINVENTORY.
            if (isTransFerIn(type))
            {
                stb0.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON E.FMATERIALID=TMB.FMATERIALID ");
            }
            else
            {
                stb0.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON E.FSRCMATERIALID=TMB.FMATERIALID ");
            }

            // The warehouse join is a LEFT JOIN on the destination or source stock id, so rows
            // with no matching warehouse row are kept.
            if (FilterIncludeStock())
            {
                if (isTransFerIn(type))
                {
                    stb0.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON E.FDESTSTOCKID=TBS.FSTOCKID ");
                }
                else
                {
                    stb0.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON E.FSRCSTOCKID=TBS.FSTOCKID ");
                }
            }

            // Keeps only direct-transfer rows whose FISGENFORIOS is not '1', whose FTRANSFERDIRECT
            // equals type, whose row type is Son, Standard or a single space, and whose material
            // is an inventory item; the trailing AND joins onto the date filter appended next.
            stb0.AppendLine(string.Format(@" WHERE  FOBJECTTYPEID = 'STK_TransferDirect'   AND T.FISGENFORIOS <> '1' AND FTRANSFERDIRECT='{0}' 
                                        AND (TSET.FRowType ='Son' OR TSET.FRowType = 'Standard' OR TSET.FRowType=' ') AND TMB.FISINVENTORY = '1' AND ", type));
            // The date filter and comFilter go through GetQcFilter and GetBaseFilter first, which
            // swap the stock-organisation or lot column names for those of the reported side.
            stb0.AppendLine(this.GetQcFilter(this.qzDateFilter, type));
            stb0.AppendLine(string.Format(" AND ({0}) ", this.GetBaseFilter(type)));

            return stb0.ToString();
        }

        //统一口径
        string FOutStockOrgId = "T.FSTOCKOUTORGID";
        /// <summary>
        /// These two column names are the replacements used by GetQcFilter and GetBaseFilter:
        /// FOutStockOrgId takes the place of FFullStockOrgId on the outbound side, and
        /// FDestLOT_TEXT takes the place of FLotNo on the inbound side.
        /// </summary>
        string FDestLOT_TEXT = "E.FDESTLOT_TEXT";

        /// <summary>
        /// Opening-balance version of GetSql, in which the sign depends on both type and
        /// _bIsInFlag.
        /// </summary>
        private string GetQcSql(string type)
        {
            // The resulting signs are: flag true gives GENERAL positive and RETURN negative; flag
            // false gives GENERAL negative and RETURN positive. For example, FBASEQTY 10 with the
            // flag false and type RETURN selects "E.FBASEQTY", so the row contributes +10.
            string sBaseQty = _bIsInFlag ? " E.FBASEQTY " : "0-E.FBASEQTY ";
            string sStockQty = " 0";
            string sAuxQty = _bIsInFlag ? " E.FSECQTY " : "0-E.FSECQTY ";

            if (type == "RETURN")
            {
                sBaseQty = _bIsInFlag ? " (0-E.FBASEQTY) " : "E.FBASEQTY";
                sStockQty = " 0 ";
                sAuxQty = _bIsInFlag ? " (0-E.FSECQTY) " : "E.FSECQTY";
            }

            StringBuilder stb0 = new StringBuilder();

            // Uses the same column layout as GetSql, but with fixed _qc output names and the
            // prefix from GetInsertQcSql.
            stb0.AppendFormat(@"{0}
                                    SELECT  'STK_TransferDirect' AS FFormId ,	--单据类型(FormId)
                                            --T.FDATE AS FBillDate ,			--单据日期
                                            {1}
                                            E.FBASEUNITID ,					--基本单位ID
                                            E.FUNITID AS FUNITID,				--库存单位
                                            E.FSECUNITID AS FSECUNITID,			--辅助单位
                                            {2} AS FBASEQTY_qc,			--基本单位数量
                                            {3} AS FQTY_qc,					--库存单位数量
                                            {4} AS FSECQTY_qc			--辅助单位数量
                                    FROM    T_STK_STKTRANSFERIN T
                                            INNER JOIN T_STK_STKTRANSFERINENTRY E ON T.FID = E.FID
                                            INNER JOIN T_STK_STKTRANSFERINENTRY_T TSET ON TSET.FENTRYID=E.FENTRYID
                                    ", GetInsertQcSql()
            , GetTabCol(type)
            , sBaseQty
            , sStockQty
            , sAuxQty
            ).AppendLine();

            if (FilterIncludeMaterial())
            {
                if (isTransFerIn(type))
                {
                    stb0.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FMATERIALID=TM.FMATERIALID ");
                }
                else
                {
                    stb0.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FSRCMATERIALID=TM.FMATERIALID ");
                }
            }

            // TMB is always joined so that the TMB.FISINVENTORY test in the WHERE clause resolves.
            if (isTransFerIn(type))
            {
                stb0.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON E.FMATERIALID=TMB.FMATERIALID ");
            }
            else
            {
                stb0.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON E.FSRCMATERIALID=TMB.FMATERIALID ");
            }
            if (FilterIncludeStock())
            {
                if (isTransFerIn(type))
                {
                    stb0.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON E.FDESTSTOCKID=TBS.FSTOCKID ");
                }
                else
                {
                    stb0.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON E.FSRCSTOCKID=TBS.FSTOCKID ");
                }
            }

            // Uses the same row filter as GetSql; only the date filter passed on the next line
            // differs.
            stb0.AppendLine(string.Format(@" WHERE  FOBJECTTYPEID = 'STK_TransferDirect' AND T.FISGENFORIOS <> '1' AND FTRANSFERDIRECT='{0}' 
                                       AND (TSET.FRowType ='Son' OR TSET.FRowType = 'Standard' OR TSET.FRowType=' ') AND TMB.FISINVENTORY = '1' AND ", type));
            stb0.AppendLine(this.GetQcFilter(this.qcDateFilter, type));
            stb0.AppendLine(string.Format(" AND ({0}) ", this.GetBaseFilter(type)));

            return stb0.ToString();
        }

        /// <summary>
        /// Rewrites the filter with plain string replacement: on the outbound side every occurrence
        /// of FFullStockOrgId becomes T.FSTOCKOUTORGID, and on the inbound side every occurrence of
        /// FLotNo becomes E.FDESTLOT_TEXT.
        /// </summary>
        private string GetQcFilter(string filter, string type)
        {
            string FQcFilter = filter;

            if (!isTransFerIn(type))
            {
                FQcFilter = FQcFilter.Replace(this.FFullStockOrgId, this.FOutStockOrgId);
            }
            else
            {
                FQcFilter = FQcFilter.Replace(this.FLotNo, this.FDestLOT_TEXT);
            }

            return FQcFilter;
        }

        /// <summary>
        /// Applies the same side-dependent rewrite as GetQcFilter to comFilter, so the date filter
        /// and the common filter always refer to the same side.
        /// </summary>
        private string GetBaseFilter(string type)
        {
            string FComFilter = this.comFilter;

            if (!isTransFerIn(type))
            {
                FComFilter = FComFilter.Replace(this.FFullStockOrgId, this.FOutStockOrgId);
            }
            else
            {
                FComFilter = FComFilter.Replace(this.FLotNo, this.FDestLOT_TEXT);
            }

            return FComFilter;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this reads (flag and GENERAL) or (not flag and
        /// RETURN); with _bIsInFlag true a GENERAL row is the inbound side, with it false a RETURN
        /// row is, and every other combination reports the outbound side.
        /// </summary>
        private bool isTransFerIn(string type)
        {
            bool bResult = false;

            if (_bIsInFlag && type == "GENERAL" || !_bIsInFlag && type == "RETURN")
            {
                bResult = true;
            }

            return bResult;
        }

        private string GetStockFlag(string type)
        {
            StringBuilder sbLCol = new StringBuilder();

            if (isTransFerIn(type))
            {
                sbLCol.Append("E.FStockInFlag = '1' ");
            }
            else
            {
                sbLCol.Append("E.FStockOutFlag = '1' ");
            }

            return sbLCol.ToString();
        }

        /// <summary>
        /// Returns identifying columns for the reported side. The inbound side uses destination
        /// material, warehouse, location, status and lot; the outbound side uses source material,
        /// out organisation, out owner and keeper, source warehouse, location, status, lot and BOM.
        /// Both lists keep the same column order.
        /// </summary>
        private string GetTabCol(string type)
        {
            StringBuilder sbLCol = new StringBuilder();

            if (isTransFerIn(type))
            {
                sbLCol.AppendFormat(@"

                                            E.FMATERIALID AS FMATERIALID,					--物料ID
                                            T.FStockOrgId AS  FStockOrgId,					--库存组织ID
                                            E.FOWNERTYPEID  AS FOWNERTYPEID ,					--货主类型ID
                                            E.FOWNERID AS FOWNERID ,						--货主ID
                                            E.FKEEPERTYPEID AS FKEEPERTYPEID  ,				--保管者类别ID
                                            E.FKEEPERID  AS FKEEPERID ,					--保管者ID
                                            E.FDESTSTOCKID  AS FSTOCKID ,					--仓库ID
                                            E.FDESTSTOCKLOCID AS FStockLocId ,				--仓位
                                            E.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID ,				--库存状态  
                                            E.FAUXPROPID ,					--辅助属性
                                            E.FDESTLOT AS FLOTID ,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号 
                                            ").AppendLine();
            }
            else
            {
                sbLCol.AppendFormat(@"

                                            E.FSRCMATERIALID AS FMATERIALID ,					--物料ID
                                            T.FSTOCKOUTORGID AS  FStockOrgId,					--库存组织ID
                                            E.FOwnerTypeOutID  AS FOWNERTYPEID,					--货主类型ID
                                            E.FOwnerOutID AS FOWNERID ,						--货主ID
                                            E.FKeeperTypeOutID AS FKEEPERTYPEID  ,				--保管者类别ID
                                            E.FKeeperOutID AS FKEEPERID ,					--保管者ID
                                            E.FSrcStockID  AS FSTOCKID ,					--仓库ID
                                            E.FSrcStockLocID  AS FStockLocId ,				--仓位
                                            E.FSrcStockStatusID AS FSTOCKSTATUSID ,				--库存状态 
                                            E.FAUXPROPID ,					--辅助属性
                                            E.FLOT AS FLOTID ,							--批号
                                            E.FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE ,					--有效期至
                                            E.FSrcBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                 --计划跟踪号 
                                            ").AppendLine();
            }

            return sbLCol.ToString();
        }
    }
}
