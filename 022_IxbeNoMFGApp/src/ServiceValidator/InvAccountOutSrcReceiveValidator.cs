/*
 * Finds, for each organisation that passed the account-rights check, bills created before the day
 * after CloseDate that are still open, and returns them as ignorable error entries.
 * InvAccountOffValidatorErrInfo narrows the organisation list and concatenates the output of
 * ValidateOperProcBalance and ValidateApPayable. Each of those runs parameterised SQL, groups the
 * rows into one InvAccountValidatorResult per organisation and marks that result failed. The
 * isCallByOwner flag picks both the SQL variant and the message wording. When it is false, the
 * queries also drop records created on or before the organisation's latest STK close date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.Core.SCM.STK;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.App.ServiceValidator
{
    [Description("工序转移单委外接收单据是否已全部进行完下推工序加工结算单、下推应付单或暂估应付单达到审核状态")]
    public class InvAccountOutSrcReceiveValidator : AbstractInvAccountValidatorPlugIn
    {
        /// <summary>
        /// Templates take {0} organisation number, {1} organisation name, {2} bill-type text and
        /// {3} bill number, filled from the FNUMBER, FNAME and FBILLNO columns each query returns.
        /// The owner wording is used when isCallByOwner is true and the stock-organisation wording
        /// otherwise. This pair is used only for unaudited payables.
        /// </summary>
        string ownerErrMsg = ResManager.LoadKDString("核算组织{0}{1}存在未审核的{2}{3}。", "015064000018493", SubSystemType.INV);
        string stkOrgErrMsg = ResManager.LoadKDString("库存组织{0}{1}存在未审核的{2}{3}。", "015064000018494", SubSystemType.INV);

        /// <summary>
        /// Joined as transType + transBillName to form the bill-type text for operation transfer
        /// rows.
        /// </summary>
        string transType = ResManager.LoadKDString("委外接收", "015064000018563", SubSystemType.INV);
        string transBillName = ResManager.LoadKDString("工序转移单", "015064000018482", SubSystemType.INV);

        /// <summary>
        /// Used for operation transfer bills with unsettled quantities and for settlement bills
        /// that are unaudited or not fully covered by payables.
        /// </summary>
        string ownerUnfinishedMsg = ResManager.LoadKDString("核算组织{0}{1}存在未处理完成的{2}{3}。", "015064000018557", SubSystemType.INV);
        string stkOrgUnfinishedMsg = ResManager.LoadKDString("库存组织{0}{1}存在未处理完成的{2}{3}。", "015064000018558", SubSystemType.INV);

        /// <summary>
        /// Bill-type text for settlement rows and for both payable checks respectively.
        /// </summary>
        string operProcBalance = ResManager.LoadKDString("工序加工结算单", "015064000018559", SubSystemType.INV);
        string payableBillName = ResManager.LoadKDString("应付单", "015064000018560", SubSystemType.INV);

        /// <summary>
        /// Used only by the last check, for payables whose own date lies outside the close window
        /// of the settlement they link to.
        /// </summary>
        string ownerDateMsg = ResManager.LoadKDString("核算组织{0}{1}存在不在关账期间内的{2}{3}。", "015064030037660", SubSystemType.INV);
        string stkOrgDateMsg = ResManager.LoadKDString("库存组织{0}{1}存在不在关账期间内的{2}{3}。", "015064030037661", SubSystemType.INV);

        /// <summary>
        /// Returns null rather than an empty list when ignorable errors are not requested or no
        /// organisation remains. Otherwise it returns the failing organisations from both checks.
        /// The same organisation can appear twice, because each check builds its own result list.
        /// </summary>
        public override List<InvAccountValidatorResult> InvAccountOffValidatorErrInfo(bool isCallByOwner, bool isCheckIgnoErrInfo)
        {
            if(!isCheckIgnoErrInfo)
            {
                return null;
            }

            // 验证核算权通过的组织
            List<long> curSucessOrgids = (AccountValidFailOrgIds == null) ? AccountOrgIds : AccountOrgIds.Where(p => !AccountValidFailOrgIds.Contains(p)).ToList();

            // Organisations in AccountValidFailOrgIds are removed first; for example,
            // AccountOrgIds {1,2,3} with failures {2} leaves {1,3}. When the failure list is null
            // the original list is used as is, so a null AccountOrgIds also ends here with null.
            if (curSucessOrgids == null || curSucessOrgids.Count() < 1)
            {
                return null;
            }

            List<InvAccountValidatorResult> retList = new List<InvAccountValidatorResult>();

            // Transfer results come first, then payable and settlement results; entries are not
            // merged across the two lists.
            retList.AddRange(this.ValidateOperProcBalance(isCallByOwner, curSucessOrgids));

            retList.AddRange(this.ValidateApPayable(isCallByOwner, curSucessOrgids));

            return retList;
        }

        #region 是否所有的委外接收单据已下推工序加工结算单
        //是否所有的委外接收单据已下推工序加工结算单
        private List<InvAccountValidatorResult> ValidateOperProcBalance(bool isCallByOwner, List<long> curSucessOrgids)
        {
            // Collects operation transfer bills in status C with transfer type G or H whose
            // entries still have quantities not covered by settlement selection. Returns one
            // failed result per FOUTPROORGID, with one error entry per bill.
            List<InvAccountValidatorResult> retList = new List<InvAccountValidatorResult>();


            string strSql = "";
            // 去重 防止传入的组织重复
            curSucessOrgids = curSucessOrgids.Distinct().ToList();
            //超关账日期判断
            List<SqlParam> param = new List<SqlParam>();

            // The stock-organisation variant left-joins each organisation's latest STK close date
            // and keeps only bills created after it, or every bill when the organisation has no
            // close record. The owner variant has no lower date bound.
            if (!isCallByOwner)
            {
                // Organisation ids go in as one array parameter that fn_StrSplit expands, and {0}
                // puts the id count into the cardinality hint. A type 'N' row counts when any of
                // its qualified, process-failure or material-failure base quantities exceeds its
                // settlement-selected quantity: qualified 10 with 6 selected is reported. A type
                // 'B' row uses the reverse test: qualified -5 with -3 selected is reported, since
                // -5 < -3. DISTINCT returns each bill once even when several entries match.
                strSql = string.Format(@"SELECT DISTINCT T0.FID, T0.FBILLNO,T0.FOUTPROORGID FORGID, TORG.FNUMBER,TORGL.FNAME FROM T_SFC_OPERATIONTRANSFER T0
                                      INNER JOIN T_SFC_OPERATIONTRANSFER_B OTB ON OTB.FID = T0.FID
                                      INNER JOIN T_ORG_ORGANIZATIONS TORG ON T0.FOUTPROORGID = TORG.FORGID
                                      LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID = TORGL.FORGID AND TORGL.FLOCALEID = @LocaleID
                                      LEFT JOIN (SELECT FORGID ,MAX(FCLOSEDATE) AS FCLOSEDATE FROM T_STK_CLOSEPROFILE WHERE FCATEGORY = @Stk GROUP BY FORGID) T1
                                      ON T0.FOUTPROORGID = T1.FORGID 
                                      WHERE T0.FOUTPROORGID IN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@OrgId, ',', 1))b) 
                                      AND T0.FCREATEDATE IS NOT NULL AND (T0.FCREATEDATE > T1.FCLOSEDATE OR T1.FCLOSEDATE IS NULL) AND T0.FCREATEDATE < @CloseDate 
                                      AND T0.FDOCUMENTSTATUS = @StatusC AND T0.FTRANSFERTYPE IN ('G', 'H') 
                                      AND ((T0.FBUSINESSTYPE = 'N' and ( OTB.FQualifiedBaseQty > OTB.FQuaSettleSelBaseQty Or  OTB.FProFailBaseQty > OTB.FProFailSettleSelBaseQty Or OTB.FMatFailBaseQty > OTB.FMatFailSettleSelBaseQty ))
                                      or (T0.FBUSINESSTYPE = 'B' and ( OTB.FQualifiedBaseQty < OTB.FQuaSettleSelBaseQty  Or  OTB.FProFailBaseQty < OTB.FProFailSettleSelBaseQty Or OTB.FMatFailBaseQty < OTB.FMatFailSettleSelBaseQty ))) ", curSucessOrgids.Count());
                param.Add(new SqlParam("@LocaleID", KDDbType.Int32, this.Context.UserLocale.LCID));
                param.Add(new SqlParam("@Stk", KDDbType.String, "STK"));
                param.Add(new SqlParam("@OrgId", KDDbType.Int64, curSucessOrgids.ToArray()));
                // Adding a day lets the strict < bound take in the whole close day when CloseDate
                // has no time of day. With a close on day D, bills created up to the midnight that
                // ends D are included.
                param.Add(new SqlParam("@CloseDate", KDDbType.DateTime, this.CloseDate.AddDays(1)));
                param.Add(new SqlParam("@StatusC", KDDbType.String, "C"));
            }
            else
            {
                strSql = string.Format(@"SELECT DISTINCT T1.FID, T1.FBILLNO,T1.FOUTPROORGID FORGID, TORG.FNUMBER,TORGL.FNAME FROM T_SFC_OPERATIONTRANSFER T1 
                                      INNER JOIN T_SFC_OPERATIONTRANSFER_B OTB ON OTB.FID = T1.FID
                                      INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FOUTPROORGID = TORG.FORGID
                                      LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID = TORGL.FORGID AND TORGL.FLOCALEID = @LocaleID
                                      WHERE T1.FOUTPROORGID IN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@OrgId, ',', 1))b) 
                                      AND T1.FCREATEDATE IS NOT NULL AND T1.FCREATEDATE < @CloseDate AND T1.FDOCUMENTSTATUS = @StatusC 
                                      AND T1.FTRANSFERTYPE IN ('G', 'H') 
                                      AND ((T1.FBUSINESSTYPE = 'N' and ( OTB.FQualifiedBaseQty > OTB.FQuaSettleSelBaseQty Or  OTB.FProFailBaseQty > OTB.FProFailSettleSelBaseQty Or OTB.FMatFailBaseQty > OTB.FMatFailSettleSelBaseQty ))
                                      or (T1.FBUSINESSTYPE = 'B' and ( OTB.FQualifiedBaseQty < OTB.FQuaSettleSelBaseQty  Or  OTB.FProFailBaseQty < OTB.FProFailSettleSelBaseQty Or OTB.FMatFailBaseQty < OTB.FMatFailSettleSelBaseQty ))) ", curSucessOrgids.Count());
                param = new List<SqlParam>();
                param.Add(new SqlParam("@LocaleID", KDDbType.Int32, this.Context.UserLocale.LCID));
                param.Add(new SqlParam("@OrgId", KDDbType.Int64, curSucessOrgids.ToArray()));
                param.Add(new SqlParam("@CloseDate", KDDbType.DateTime, this.CloseDate.AddDays(1)));
                param.Add(new SqlParam("@StatusC", KDDbType.String, "C"));
            }


            using (var dr = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql, param))
            {
                while (dr.Read())
                {
                    InvAccountValidatorResult result = null;
                    // Keeps one result per organisation in this list: a further bill for the same
                    // FORGID appends to the existing result instead of creating another.
                    result = retList.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(dr["FORGID"]));
                    if (result == null)
                    {
                        result = new InvAccountValidatorResult();
                        retList.Add(result);
                    }

                    // Any matching row marks its organisation failed, and nothing here sets it
                    // back to true.
                    result.OperateSuccess = false;
                    result.StockOrgID = Convert.ToInt64(dr["FORGID"]);
                    // FNAME can be DBNull when the organisation has no name row for the user's
                    // locale, because of the left join; string.Format then renders it as empty
                    // text.
                    string sReplace = string.Format(isCallByOwner ? ownerUnfinishedMsg : stkOrgUnfinishedMsg, dr["FNUMBER"], dr["FNAME"], transType + transBillName, dr["FBILLNO"]);
                    if (result.IgnoErrInfo == null)
                    {
                        result.IgnoErrInfo = new List<OperateErrorInfo>();
                    }
                    // Each bill becomes one ignorable entry keyed by its FID under the
                    // SFC_OperationTransfer object type.
                    result.IgnoErrInfo.Add(new OperateErrorInfo()
                    {
                        ErrObjType = "SFC_OperationTransfer",
                        ErrObjKeyField = "FID",
                        ErrObjKeyID = Convert.ToString(dr["FID"]),
                        ErrMsg = sReplace
                    });
                }
            }


            return retList;
        }
        #endregion

        #region 是否所有下推应付单或暂估应付单达到审核状态
        //是否所有下推应付单或暂估应付单达到审核状态
        private List<InvAccountValidatorResult> ValidateApPayable(bool isCallByOwner, List<long> curSucessOrgids)
        {
            // Runs three checks in order into this one list, so a result created by an earlier
            // query is reused by later ones with the same FORGID. The checks are unaudited
            // payables carrying an operation number, settlement bills that are unaudited or not
            // fully covered by payables, and payables linked to audited settlements whose own date
            // lies outside the close window.
            List<InvAccountValidatorResult> retList = new List<InvAccountValidatorResult>();


            string strSql = "";
            // 去重 防止传入的组织重复
            curSucessOrgids = curSucessOrgids.Distinct().ToList();
            //超关账日期判断
            List<SqlParam> param = new List<SqlParam>();

            // As in the transfer check, only the stock-organisation branch applies the latest STK
            // close date as a lower bound on creation date.
            if (!isCallByOwner)
            {
                // A payable counts when it is not in status C and at least one entry has an FOPNO
                // that is not null, empty or a single space, and FOPERNUMBER above zero. The
                // organisation filter and the returned FORGID use the settlement organisation.
                strSql = string.Format(@"SELECT DISTINCT T0.FID, T0.FBILLNO,T0.FSETTLEORGID FORGID, TORG.FNUMBER,TORGL.FNAME FROM T_AP_PAYABLE T0
                                      INNER JOIN T_AP_PAYABLEENTRY PAY ON PAY.FID = T0.FID
                                      INNER JOIN T_ORG_ORGANIZATIONS TORG ON T0.FSETTLEORGID = TORG.FORGID
                                      LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID = TORGL.FORGID AND TORGL.FLOCALEID = @LocaleID
                                      LEFT JOIN (SELECT FORGID ,MAX(FCLOSEDATE) AS FCLOSEDATE FROM T_STK_CLOSEPROFILE WHERE FCATEGORY = @Stk GROUP BY FORGID) T1
                                      ON T0.FSETTLEORGID = T1.FORGID 
                                      WHERE T0.FSETTLEORGID IN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@OrgId, ',', 1))b) 
                                      AND T0.FCREATEDATE IS NOT NULL AND (T0.FCREATEDATE > T1.FCLOSEDATE OR T1.FCLOSEDATE IS NULL) AND T0.FCREATEDATE < @CloseDate 
                                      AND (T0.FDOCUMENTSTATUS <> @StatusC 
                                      AND PAY.FOPNO IS NOT NULL AND PAY.FOPNO <> '' AND PAY.FOPNO <> ' ' AND PAY.FOPERNUMBER > 0) ", curSucessOrgids.Count());
                param.Add(new SqlParam("@LocaleID", KDDbType.Int32, this.Context.UserLocale.LCID));
                param.Add(new SqlParam("@Stk", KDDbType.String, "STK"));
                param.Add(new SqlParam("@OrgId", KDDbType.Int64, curSucessOrgids.ToArray()));
                param.Add(new SqlParam("@CloseDate", KDDbType.DateTime, this.CloseDate.AddDays(1)));
                param.Add(new SqlParam("@StatusC", KDDbType.String, "C"));
            }
            else
            {
                strSql = string.Format(@"SELECT DISTINCT T1.FID, T1.FBILLNO,T1.FSETTLEORGID FORGID, TORG.FNUMBER,TORGL.FNAME  FROM T_AP_PAYABLE T1 
                                      INNER JOIN T_AP_PAYABLEENTRY PAY ON PAY.FID = T1.FID
                                      INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSETTLEORGID = TORG.FORGID
                                      LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID = TORGL.FORGID AND TORGL.FLOCALEID = @LocaleID
                                      WHERE T1.FSETTLEORGID IN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@OrgId, ',', 1))b) 
                                      AND T1.FCREATEDATE IS NOT NULL AND T1.FCREATEDATE < @CloseDate AND (T1.FDOCUMENTSTATUS <> @StatusC 
                                      AND PAY.FOPNO IS NOT NULL AND PAY.FOPNO <> '' AND PAY.FOPNO <> ' ' AND PAY.FOPERNUMBER > 0) ", curSucessOrgids.Count());
                param = new List<SqlParam>();
                param.Add(new SqlParam("@LocaleID", KDDbType.Int32, this.Context.UserLocale.LCID));
                param.Add(new SqlParam("@OrgId", KDDbType.Int64, curSucessOrgids.ToArray()));
                param.Add(new SqlParam("@CloseDate", KDDbType.DateTime, this.CloseDate.AddDays(1)));
                param.Add(new SqlParam("@StatusC", KDDbType.String, "C"));
            }


            using (var dr = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql, param))
            {
                while (dr.Read())
                {
                    InvAccountValidatorResult result = null;
                    result = retList.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(dr["FORGID"]));
                    if (result == null)
                    {
                        result = new InvAccountValidatorResult();
                        retList.Add(result);
                    }

                    result.OperateSuccess = false;
                    result.StockOrgID = Convert.ToInt64(dr["FORGID"]);
                    // Uses the unaudited wording with the payable bill-type text, keyed under
                    // AP_Payable.
                    string sReplace = string.Format(isCallByOwner ? ownerErrMsg : stkOrgErrMsg, dr["FNUMBER"], dr["FNAME"], payableBillName, dr["FBILLNO"]);
                    if (result.IgnoErrInfo == null)
                    {
                        result.IgnoErrInfo = new List<OperateErrorInfo>();
                    }
                    result.IgnoErrInfo.Add(new OperateErrorInfo()
                    {
                        ErrObjType = "AP_Payable",
                        ErrObjKeyField = "FID",
                        ErrObjKeyID = Convert.ToString(dr["FID"]),
                        ErrMsg = sReplace
                    });
                }
            }

            #region 已反写应付单未审核校验
            {
                param = new List<SqlParam>();
                // A new parameter list replaces the one built for the payable query before this
                // query's values are added.
                if (!isCallByOwner)
                {
                    // A settlement bill is reported when it is unaudited, whatever its type. An
                    // audited bill is reported only when it is type 'A' and its balance base
                    // quantity is not yet covered by FPayAssBaseQty: balance 10 with 7 assigned is
                    // reported, and so is balance -10 with -7 assigned. A zero balance never
                    // matches the audited arm. Rows are grouped by production organisation.
                    strSql = string.Format(@"SELECT DISTINCT T0.FID, T0.FBILLNO,T0.FPRDORGID FORGID, TORG.FNUMBER,TORGL.FNAME FROM T_SFC_OPERPROCBALANCE T0
                                      INNER JOIN T_SFC_OPERPROCBALANCEENTRY OPE ON OPE.FID = T0.FID
                                      INNER JOIN T_ORG_ORGANIZATIONS TORG ON T0.FPRDORGID = TORG.FORGID
                                      LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID = TORGL.FORGID AND TORGL.FLOCALEID = @LocaleID
                                      LEFT JOIN (SELECT FORGID ,MAX(FCLOSEDATE) AS FCLOSEDATE FROM T_STK_CLOSEPROFILE WHERE FCATEGORY = @Stk GROUP BY FORGID) T1
                                      ON T0.FPRDORGID = T1.FORGID 
                                      WHERE T0.FPRDORGID IN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@OrgId, ',', 1))b) 
                                      AND T0.FCREATEDATE IS NOT NULL AND (T0.FCREATEDATE > T1.FCLOSEDATE OR T1.FCLOSEDATE IS NULL) AND T0.FCREATEDATE < @CloseDate 
                                      AND (T0.FDOCUMENTSTATUS <> @StatusC OR (T0.FDOCUMENTSTATUS = @StatusC 
                                      AND ((OPE.FBalanceBaseQty > 0 And (OPE.FBalanceBaseQty > OPE.FPayAssBaseQty)) Or (OPE.FBalanceBaseQty < 0 And (OPE.FBalanceBaseQty < OPE.FPayAssBaseQty))) 
                                      AND T0.FBALANCETYPE = 'A')) ", curSucessOrgids.Count());
                    param.Add(new SqlParam("@LocaleID", KDDbType.Int32, this.Context.UserLocale.LCID));
                    param.Add(new SqlParam("@Stk", KDDbType.String, "STK"));
                    param.Add(new SqlParam("@OrgId", KDDbType.Int64, curSucessOrgids.ToArray()));
                    param.Add(new SqlParam("@CloseDate", KDDbType.DateTime, this.CloseDate.AddDays(1)));
                    param.Add(new SqlParam("@StatusC", KDDbType.String, "C"));
                }
                else
                {
                    strSql = string.Format(@"SELECT DISTINCT T1.FID, T1.FBILLNO,T1.FPRDORGID FORGID, TORG.FNUMBER,TORGL.FNAME  FROM T_SFC_OPERPROCBALANCE T1 
                                      INNER JOIN T_SFC_OPERPROCBALANCEENTRY OPE ON OPE.FID = T1.FID
                                      INNER JOIN T_ORG_ORGANIZATIONS TORG ON T1.FPRDORGID = TORG.FORGID
                                      LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID = TORGL.FORGID AND TORGL.FLOCALEID = @LocaleID
                                      WHERE T1.FPRDORGID IN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@OrgId, ',', 1))b) 
                                      AND T1.FCREATEDATE IS NOT NULL AND T1.FCREATEDATE < @CloseDate AND (T1.FDOCUMENTSTATUS <> @StatusC OR (T1.FDOCUMENTSTATUS = @StatusC 
                                      AND ((OPE.FBalanceBaseQty > 0 And (OPE.FBalanceBaseQty > OPE.FPayAssBaseQty)) Or (OPE.FBalanceBaseQty < 0 And (OPE.FBalanceBaseQty < OPE.FPayAssBaseQty))) 
                                      AND T1.FBALANCETYPE = 'A')) ", curSucessOrgids.Count());
                    param = new List<SqlParam>();
                    param.Add(new SqlParam("@LocaleID", KDDbType.Int32, this.Context.UserLocale.LCID));
                    param.Add(new SqlParam("@OrgId", KDDbType.Int64, curSucessOrgids.ToArray()));
                    param.Add(new SqlParam("@CloseDate", KDDbType.DateTime, this.CloseDate.AddDays(1)));
                    param.Add(new SqlParam("@StatusC", KDDbType.String, "C"));
                }

                using (var dr = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql, param))
                {
                    while (dr.Read())
                    {
                        InvAccountValidatorResult result = null;
                        // FORGID here is the production organisation. It merges with an earlier
                        // payable result only when that same id was the settlement organisation
                        // there.
                        result = retList.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(dr["FORGID"]));
                        if (result == null)
                        {
                            result = new InvAccountValidatorResult();
                            retList.Add(result);
                        }

                        result.OperateSuccess = false;
                        result.StockOrgID = Convert.ToInt64(dr["FORGID"]);
                        // Uses the unfinished wording with the settlement bill-type text, keyed
                        // under SFC_OperProcBalance.
                        string sReplace = string.Format(isCallByOwner ? ownerUnfinishedMsg : stkOrgUnfinishedMsg, dr["FNUMBER"], dr["FNAME"], operProcBalance, dr["FBILLNO"]);
                        if (result.IgnoErrInfo == null)
                        {
                            result.IgnoErrInfo = new List<OperateErrorInfo>();
                        }
                        result.IgnoErrInfo.Add(new OperateErrorInfo()
                        {
                            ErrObjType = "SFC_OperProcBalance",
                            ErrObjKeyField = "FID",
                            ErrObjKeyID = Convert.ToString(dr["FID"]),
                            ErrMsg = sReplace
                        });
                    }
                }
            }
            #endregion


            #region 已反写应付单单据日期不在关账期间内校验
            {
                // One shifted date feeds both @CloseDate1 and @CloseDate2: the first bounds the
                // settlement's creation date and the second tests the payable's creation date.
                // They are separate names but always carry the same value.
                DateTime closeDate = this.CloseDate.AddDays(1);
                if (!isCallByOwner)
                {
                    // Follows the payable's link rows back to approved type-'A' settlements that
                    // lie inside the close window. A payable is reported when its own date is
                    // null, on or before the organisation's last close date, or on or after the
                    // day after the close date. Organisations are filtered through the temporary
                    // table from GetSqlWithCardinality, joined on the settlement's production
                    // organisation, which FORGID also returns.
                    strSql = string.Format(@"
SELECT DISTINCT T0.FID, T0.FBILLNO,OP.FPRDORGID FORGID, TORG.FNUMBER,TORGL.FNAME 
FROM T_AP_PAYABLE T0
INNER JOIN T_AP_PAYABLEENTRY PAY ON PAY.FID = T0.FID
INNER JOIN T_AP_PAYABLE_LK PAYL ON PAYL.FENTRYID = PAY.FENTRYID AND PAYL.FSTABLENAME = 'T_SFC_OPERPROCBALANCEENTRY'
INNER JOIN T_SFC_OPERPROCBALANCEENTRY OPE ON OPE.FENTRYID = PAYL.FSID
INNER JOIN T_SFC_OPERPROCBALANCE OP ON OP.FID = OPE.FID
INNER JOIN T_ORG_ORGANIZATIONS TORG ON OP.FPRDORGID = TORG.FORGID
INNER JOIN {0} ORGTemp ON ORGTemp.FID = OP.FPRDORGID
LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID = TORGL.FORGID AND TORGL.FLOCALEID = @LocaleID
LEFT JOIN (SELECT FORGID ,MAX(FCLOSEDATE) AS FCLOSEDATE FROM T_STK_CLOSEPROFILE WHERE FCATEGORY = @Stk GROUP BY FORGID) T1 ON OP.FPRDORGID = T1.FORGID 
WHERE OP.FDOCUMENTSTATUS = 'C' AND OP.FBALANCETYPE = 'A' AND OP.FCREATEDATE IS NOT NULL AND (OP.FCREATEDATE > T1.FCLOSEDATE OR T1.FCLOSEDATE IS NULL) AND OP.FCREATEDATE < @CloseDate1 
AND (T0.FCREATEDATE IS NULL OR (T1.FCLOSEDATE IS NOT NULL AND T0.FCREATEDATE <= T1.FCLOSEDATE) OR T0.FCREATEDATE >= @CloseDate2 )",
                        StringUtils.GetSqlWithCardinality(curSucessOrgids.Count(), "@OrgId", 1, true));
                    param = new List<SqlParam>();
                    param.Add(new SqlParam("@OrgId", KDDbType.Int64, curSucessOrgids.ToArray()));
                    param.Add(new SqlParam("@LocaleID", KDDbType.Int32, this.Context.UserLocale.LCID));
                    param.Add(new SqlParam("@Stk", KDDbType.String, "STK"));
                    param.Add(new SqlParam("@CloseDate1", KDDbType.DateTime, closeDate));
                    param.Add(new SqlParam("@CloseDate2", KDDbType.DateTime, closeDate));
                }
                else
                {
                    // The owner variant has no close-profile join. A payable linked to an audited
                    // type-'A' settlement created before the bound is reported only when its own
                    // date is null or on or after the day after CloseDate.
                    strSql = string.Format(@"
SELECT DISTINCT T1.FID, T1.FBILLNO,OP.FPRDORGID FORGID, TORG.FNUMBER,TORGL.FNAME  
FROM T_AP_PAYABLE T1 
INNER JOIN T_AP_PAYABLEENTRY PAY ON PAY.FID = T1.FID
INNER JOIN T_AP_PAYABLE_LK PAYL ON PAYL.FENTRYID = PAY.FENTRYID AND PAYL.FSTABLENAME = 'T_SFC_OPERPROCBALANCEENTRY'
INNER JOIN T_SFC_OPERPROCBALANCEENTRY OPE ON OPE.FENTRYID = PAYL.FSID
INNER JOIN T_SFC_OPERPROCBALANCE OP ON OP.FID = OPE.FID
INNER JOIN T_ORG_ORGANIZATIONS TORG ON OP.FPRDORGID = TORG.FORGID
INNER JOIN {0} ORGTemp ON ORGTemp.FID = OP.FPRDORGID
LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID = TORGL.FORGID AND TORGL.FLOCALEID = @LocaleID
WHERE OP.FDOCUMENTSTATUS = 'C' AND OP.FBALANCETYPE = 'A' AND OP.FCREATEDATE IS NOT NULL AND OP.FCREATEDATE < @CloseDate1 
AND (T1.FCREATEDATE IS NULL OR T1.FCREATEDATE >= @CloseDate2 )",
                        StringUtils.GetSqlWithCardinality(curSucessOrgids.Count(), "@OrgId", 1, true));
                    param = new List<SqlParam>();
                    // This branch omits @Stk because its SQL has no close-profile subquery.
                    param.Add(new SqlParam("@OrgId", KDDbType.Int64, curSucessOrgids.ToArray()));
                    param.Add(new SqlParam("@LocaleID", KDDbType.Int32, this.Context.UserLocale.LCID));
                    param.Add(new SqlParam("@CloseDate1", KDDbType.DateTime, closeDate));
                    param.Add(new SqlParam("@CloseDate2", KDDbType.DateTime, closeDate));
                }


                using (var dr = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql, param))
                {
                    while (dr.Read())
                    {
                        InvAccountValidatorResult result = null;
                        // FORGID comes from the settlement's production organisation, not from the
                        // payable. A payable is therefore grouped with that organisation's earlier
                        // results, and one payable linked to settlements in two organisations
                        // yields two rows.
                        result = retList.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(dr["FORGID"]));
                        if (result == null)
                        {
                            result = new InvAccountValidatorResult();
                            retList.Add(result);
                        }

                        result.OperateSuccess = false;
                        result.StockOrgID = Convert.ToInt64(dr["FORGID"]);
                        // Uses the close-window wording with the payable bill-type text, keyed
                        // under AP_Payable.
                        string sReplace = string.Format(isCallByOwner ? ownerDateMsg : stkOrgDateMsg, dr["FNUMBER"], dr["FNAME"], payableBillName, dr["FBILLNO"]);
                        if (result.IgnoErrInfo == null)
                        {
                            result.IgnoErrInfo = new List<OperateErrorInfo>();
                        }
                        result.IgnoErrInfo.Add(new OperateErrorInfo()
                        {
                            ErrObjType = "AP_Payable",
                            ErrObjKeyField = "FID",
                            ErrObjKeyID = Convert.ToString(dr["FID"]),
                            ErrMsg = sReplace
                        });
                    }
                }
            }
            #endregion

            // Holds results from all three checks in the order their organisations first appeared;
            // the list is empty when nothing matched.
            return retList;
        }
        #endregion
    }
}
