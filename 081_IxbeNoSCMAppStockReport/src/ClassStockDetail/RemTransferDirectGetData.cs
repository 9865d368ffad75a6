/*
 * Builds SQL for direct transfer documents, reading header table T_REM_STKTRANSFERIN joined to its
 * entries, and emits one statement for the GENERAL direction and one for RETURN. GetFullSql works
 * within qzDateFilter and names its quantity columns after the base class's _sBaseQTY, _sStockQTY
 * and _sAuxQTY fields, while GetQcDataSql works within qcDateFilter and uses fixed *_qc aliases.
 * For each row, the shared flag _bIsInFlag and the direction decide through isTransFerIn whether
 * the entry's destination columns or its source columns are read. That one choice drives the
 * column list, the material and stock joins and the filter rewriting, so all three stay on the
 * same side.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
namespace IxbeNo.SCM.App.Stock.Report.ClassStockDetail
{
    public class RemTransferDirectGetData : AbstractClassStockDetailGetData
    {
        /// <summary>
        /// Replacement text for FFullStockOrgId in filters when rows come from the source side,
        /// matching the T.FSTOCKOUTORGID column that GetTabCol reports as FSTOCKORGID on that side.
        /// </summary>
        private string FOutStockOrgId = "T.FSTOCKOUTORGID";
        /// <summary>
        /// Replacement text for the base lot-number expression in filters when rows come from the
        /// destination side, whose lot is taken from the entry's destination lot fields.
        /// </summary>
        private string FDestLOT_TEXT = "E.FDESTLOT_TEXT";

        public override void InitialFullField()
        {
            base.InitialFullField();
            // Assigned after the base call, so this table name is the one left in place whatever
            // the base set.
            this.FEntryTable = "T_REM_STKTRANSFERINENTRY";
        }

        /// <summary>
        /// Appends two statements in a fixed order, GENERAL first and RETURN second; each has an
        /// empty parameter list because every value, including the direction, is written into the
        /// SQL text itself.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetSql("GENERAL"));
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
            // The builder is reused, so it must be cleared or the RETURN statement would also
            // contain the GENERAL one.
            strSql.Clear();
            strSql.AppendLine(GetSql("RETURN"));
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// Same two-statement shape as GetFullSql, but each statement is built by GetQcSql.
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
        /// Builds one statement for the given direction. RETURN negates the base and auxiliary
        /// quantities: an entry with FBASEQTY 10 yields 10 for GENERAL and -10 for RETURN. The
        /// stock-unit quantity is always 0. The sign here ignores _bIsInFlag; only the side the
        /// columns come from depends on it.
        /// </summary>
        private string GetSql(string type)
        {
            string sBaseQtyValue = " E.FBASEQTY ";
            string sStockQtyValue = " 0";
            string sSecQtyValue = " E.FSECQTY ";
            if (type == "RETURN")
            {
                sBaseQtyValue = " (0-E.FBASEQTY) ";
                sStockQtyValue = " 0";
                sSecQtyValue = " (0-E.FSECQTY) ";
            }
            StringBuilder strSql = new StringBuilder();
            // {0} is the GetInsertSql prefix, {1}-{3} are the quantity aliases and {5}-{7} the
            // signed quantity expressions. {4} is the side-specific column list from GetTabCol,
            // which ends in a comma so the unit columns can follow it.
            strSql.AppendFormat(@"{0}
                                     SELECT  'REM_TransferDirect' AS FFormId ,	--单据类型(FormId)
                                            --E.FBUSINESSDATE AS FBillDate ,			--单据体入库日期
                                            {4}
                                            E.FBASEUNITID AS FBASEUNITID ,					--基本单位ID
                                            E.FUNITID AS FUNITID,				--库存单位
                                            E.FSECUNITID ,			--辅助单位
                                            {5} AS {1},			--基本单位数量
                                            {6} AS {2},					--库存单位数量
                                            {7} AS {3}			--辅助单位数量
                                    FROM    T_REM_STKTRANSFERIN T
                                            INNER JOIN T_REM_STKTRANSFERINENTRY E ON T.FID = E.FID
                                    ",
            GetInsertSql(), this._sBaseQTY, this._sStockQTY, this._sAuxQTY, GetTabCol(type), sBaseQtyValue, sStockQtyValue, sSecQtyValue).AppendLine();

            // The material join uses the same column as the reported material: FMATERIALID on the
            // destination side, FSRCMATERIALID on the source side. As an INNER JOIN, it drops
            // entries with no matching material row.
            if (FilterIncludeMaterial())
            {
                if (isTransFerIn(type))
                {
                    strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FMATERIALID=TM.FMATERIALID ");
                }
                else
                {
                    strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FSRCMATERIALID=TM.FMATERIALID ");
                }
            }

            // The stock join is a LEFT JOIN on the destination or source stock, so entries stay in
            // the result even when no stock row matches.
            if (FilterIncludeStock())
            {
                if (isTransFerIn(type))
                {
                    strSql.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON E.FDESTSTOCKID=TBS.FSTOCKID ");
                }
                else
                {
                    strSql.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON E.FSRCSTOCKID=TBS.FSTOCKID ");
                }
            }
            // The direction string is inlined into the SQL; callers here pass only GENERAL or
            // RETURN. The trailing AND means the date filter must be a complete, non-empty
            // condition.
            strSql.AppendLine(string.Format(" WHERE FTransferDirect='{0}' AND ", type));
            strSql.AppendLine(GetQcFilter(this.qzDateFilter, type));
            strSql.AppendLine(string.Format(" AND ({0}) ", GetBaseFilter(type)));
            return strSql.ToString();
        }

        /// <summary>
        /// Opening-balance variant. The quantity sign depends on both _bIsInFlag and the direction,
        /// and it is positive exactly when isTransFerIn is true. With _bIsInFlag false, a GENERAL
        /// entry of FBASEQTY 4 gives -4 and a RETURN entry of 4 gives 4.
        /// </summary>
        private string GetQcSql(string type)
        {
            string sBaseQtyValue = this._bIsInFlag ? " E.FBASEQTY " : "(0-E.FBASEQTY)";
            string sStockQtyValue = " 0";
            string sSecQtyValue = this._bIsInFlag ? " E.FSECQTY " : "(0-E.FSECQTY)";
            if (type == "RETURN")
            {
                sBaseQtyValue = this._bIsInFlag ? " (0-E.FBASEQTY) " : "E.FBASEQTY";
                sStockQtyValue = " 0";
                sSecQtyValue = this._bIsInFlag ? " (0-E.FSECQTY) " : "E.FSECQTY";
            }
            StringBuilder strSql = new StringBuilder();
            // Same layout as GetSql, except the prefix comes from GetInsertQcSql and the aliases
            // are fixed *_qc names, so {1} is the column list and {2}-{4} are the signed
            // quantities.
            strSql.AppendFormat(@"{0}
                                     SELECT  'REM_TransferDirect' AS FFormId ,	--单据类型(FormId)
                                            --E.FBUSINESSDATE AS FBillDate ,			--单据体入库日期
                                            {1}
                                            E.FBASEUNITID AS FBASEUNITID ,					--基本单位ID
                                            E.FUNITID AS FUNITID,				--库存单位
                                            E.FSECUNITID ,			--辅助单位
                                            {2} AS FBaseQty_qc,			--基本单位数量
                                            {3} AS FQty_qc,					--库存单位数量
                                            {4} AS FSecQty_qc			--辅助单位数量
                                    FROM    T_REM_STKTRANSFERIN T
                                            INNER JOIN T_REM_STKTRANSFERINENTRY E ON T.FID = E.FID
                                    ",
                GetInsertQcSql(), GetTabCol(type), sBaseQtyValue, sStockQtyValue, sSecQtyValue).AppendLine();

            if (FilterIncludeMaterial())
            {
                if (isTransFerIn(type))
                {
                    strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FMATERIALID=TM.FMATERIALID ");
                }
                else
                {
                    strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON E.FSRCMATERIALID=TM.FMATERIALID ");
                }
            }

            if (FilterIncludeStock())
            {
                if (isTransFerIn(type))
                {
                    strSql.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON E.FDESTSTOCKID=TBS.FSTOCKID ");
                }
                else
                {
                    strSql.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON E.FSRCSTOCKID=TBS.FSTOCKID ");
                }
            }
            strSql.AppendLine(string.Format(" WHERE FTransferDirect='{0}' AND ", type));
            // Uses qcDateFilter where GetSql uses qzDateFilter; both go through the same
            // side-dependent rewriting.
            strSql.AppendLine(GetQcFilter(this.qcDateFilter, type));
            strSql.AppendLine(string.Format(" AND ({0}) ", GetBaseFilter(type)));
            return strSql.ToString();
        }

        /// <summary>
        /// True for the destination side: GENERAL rows when _bIsInFlag is set, or RETURN rows when
        /// it is not. Every other combination, including any other direction string, gives the
        /// source side.
        /// </summary>
        private bool isTransFerIn(string type)
        {
            bool bIsIn = false;
            if ((this._bIsInFlag && type == "GENERAL") || (!this._bIsInFlag && type == "RETURN"))
            {
                bIsIn = true;
            }
            return bIsIn;
        }

        /// <summary>
        /// Rewrites the filter by plain text replacement, so every occurrence of the matched
        /// expression changes. On the source side the stock organisation expression becomes
        /// T.FSTOCKOUTORGID; on the destination side the lot expression becomes E.FDESTLOT_TEXT.
        /// The other expression is left as it is.
        /// </summary>
        private string GetQcFilter(string filter, string type)
        {
            string fullFilter = filter;
            if (!isTransFerIn(type))
            {
                fullFilter = fullFilter.Replace(this.FFullStockOrgId, this.FOutStockOrgId);
            }
            else
            {
                fullFilter = fullFilter.Replace(base.FLotNo, this.FDestLOT_TEXT);
            }
            return fullFilter;
        }

        /// <summary>
        /// Applies the same side-dependent replacement as GetQcFilter, but to comFilter instead of
        /// a date filter.
        /// </summary>
        private string GetBaseFilter(string type)
        {
            string fullFilter = this.comFilter;
            if (!isTransFerIn(type))
            {
                fullFilter = fullFilter.Replace(this.FFullStockOrgId, this.FOutStockOrgId);
            }
            else
            {
                fullFilter = fullFilter.Replace(base.FLotNo, this.FDestLOT_TEXT);
            }
            return fullFilter;
        }

        private string GetStockFlag(string type)
        {
            StringBuilder strSql = new StringBuilder();
            if (isTransFerIn(type))
            {
                strSql.Append("E.FStockInFlag = '1' ");
            }
            else
            {
                strSql.Append("E.FStockOutFlag = '1' ");
            }
            return strSql.ToString();
        }

        /// <summary>
        /// Returns the dimension columns under common aliases. The destination side reads
        /// T.FStockOrgId, the plain owner and keeper fields, the FDEST* stock, location, status and
        /// lot, and E.FBOMID. The source side reads T.FSTOCKOUTORGID, the *Out owner and keeper
        /// fields, the FSrc* stock, location, status and BOM, and E.FLOT. Auxiliary property, dates
        /// and plan tracking number come from the same columns on both sides.
        /// </summary>
        private string GetTabCol(string type)
        {
            StringBuilder strSql = new StringBuilder();
            if (isTransFerIn(type))
            {
                strSql.AppendFormat(@"

                                            E.FMATERIALID AS FMATERIALID ,					--物料ID
                                            T.FStockOrgId AS FSTOCKORGID ,					--库存组织ID
                                            E.FOWNERTYPEID AS FOWNERTYPEID ,					--货主类型ID
                                            E.FOWNERID AS FOWNERID ,						--货主ID
                                            E.FKEEPERTYPEID AS FKEEPERTYPEID ,				--保管者类别ID
                                            E.FKEEPERID AS FKEEPERID ,					--保管者ID
                                            E.FDESTSTOCKID AS FSTOCKID ,					--仓库ID
                                            E.FDESTSTOCKLOCID AS FStockLocId ,				--仓位
                                            E.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID ,				--库存状态  
                                            E.FAUXPROPID AS FAuxPropId ,					--辅助属性
                                            E.FDESTLOT AS FLOTID ,							--批号
                                            E.FPRODUCEDATE AS FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE AS FEXPIRYDATE ,					--有效期至
                                            E.FBOMID AS FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                       --计划跟踪号
                                            ").AppendLine();
            }
            else
            {
                strSql.AppendFormat(@"

                                            E.FSRCMATERIALID AS FMATERIALID ,					--物料ID
                                            T.FSTOCKOUTORGID AS FSTOCKORGID ,					--库存组织ID
                                            E.FOwnerTypeOutID  AS FOWNERTYPEID ,					--货主类型ID
                                            E.FOwnerOutID  AS FOWNERID ,						--货主ID
                                            E.FKeeperTypeOutID AS FKEEPERTYPEID ,				--保管者类别ID
                                            E.FKeeperOutID  AS FKEEPERID ,					--保管者ID
                                            E.FSrcStockID  AS FSTOCKID ,					--仓库ID
                                            E.FSrcStockLocID AS FStockLocId  ,				--仓位
                                            E.FSrcStockStatusID  AS FSTOCKSTATUSID ,				--库存状态
                                            E.FAUXPROPID AS FAuxPropId ,					--辅助属性
                                            E.FLOT AS FLOTID ,							--批号
                                            E.FPRODUCEDATE AS FPRODUCEDATE ,					--生产日期
                                            E.FEXPIRYDATE AS FEXPIRYDATE ,					--有效期至
                                            E.FSrcBOMID AS FBOMID ,						--BOMID
                                            E.FMTONO AS FMTONO ,                       --计划跟踪号
                                             ").AppendLine();
            }
            return strSql.ToString();
        }
    }
}
