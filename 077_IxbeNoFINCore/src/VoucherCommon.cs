/*
 * Gathers static helpers used when generating vouchers. CheckPara checks the input book info and
 * drops source bills that have a blank key. The other methods build SQL filter fragments for
 * particular source bill types, as text to append to a query: transfer and receipt, payment or
 * refund bills by whether both sides belong to the same accounting organisation, expense
 * transfers, and asset cards. ReplaceIsSameAcctOrgSql rewrites a query that holds a virtual
 * FVirIsSameAcctOrg condition into a real subquery built by GetTransBillFilterString.
 * GetTempTableDefine supplies the column list for a balance temp table.
 */
using System;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 通用类
    /// </summary>
    public class VoucherCommon
    {
        /// <summary>
        /// Selects which vouchers a run produces: business only, ledger only, or both.
        /// </summary>
        public enum GenerateType
        {
            /// <summary>
            /// 仅生成业务凭证
            /// </summary>
            OnlyBiz,

            /// <summary>
            /// 仅生成账务凭证
            /// </summary>
            OnlyGL,

            /// <summary>
            /// 生成全部凭证（明细+账务）
            /// </summary>
            ALL
        }

        /// <summary>
        /// 校验入参
        /// </summary>
        /// <param name="bookInfo"></param>
        /// <param name="err">输出错误信息</param>
        /// <returns></returns>
        public static bool CheckPara(VchSelectBookInfor bookInfo, out string err)
        {
            // err is set to empty first, so on success the caller gets an empty string, never
            // null.
            err = "";
            // A null book info is checked before its list, so the list is never read from null.
            if (bookInfo == null)
            {
                err = ResManager.LoadKDString("凭证生成相关参数错误！", "003242000002491", SubSystemType.FIN, new object[0]);
                return false;
            }
            else if (bookInfo.SelectSourceBills == null || bookInfo.SelectSourceBills.Count == 0)
            {
                err = ResManager.LoadKDString("未指定要生成凭证的业务单据类型。", "003242000002494", SubSystemType.FIN, new object[0]);
                return false;
            }

            // Walking backwards keeps the indexes still to visit valid after RemoveAt shifts later
            // items down. For example, keys ["A", " ", ""] remove index 2, then index 1, and leave
            // ["A"].
            for (int i = bookInfo.SelectSourceBills.Count - 1; i >= 0; i--)
            {
                //SourceBillKey 为空，则remove 掉，避免后续出错
                if (string.IsNullOrWhiteSpace(bookInfo.SelectSourceBills[i].SourceBillKey))
                {
                    // This edits the caller's own list. If every key is blank, the list ends up
                    // empty and the method still returns true.
                    bookInfo.SelectSourceBills.RemoveAt(i);
                }
            }
            // Reaching here means bookInfo and its list were non-null and the list was non-empty
            // on entry.
            return true;
        }

        /// <summary>
        /// 替换转储单是否本组织，特殊处理。原先在后台sql中，性能存在问题，改传为界面过滤条件
        /// </summary>
        /// <param name="strFormId"></param>
        /// <param name="strSql"></param>
        /// <param name="strAcctSysId"></param>
        /// <param name="strPKFieldName"></param>
        /// <returns></returns>
        public static string ReplaceIsSameAcctOrgSql(string strFormId, string strSql, string strAcctSysId, string strPKFieldName)
        {
            // Only these six bill types are rewritten; any other form id returns strSql unchanged.
            // The comparison ignores case.
            if (StringUtils.EqualsIgnoreCase(strFormId, "STK_TRANSFEROUT") || StringUtils.EqualsIgnoreCase(strFormId, "STK_TRANSFERIN")
                || StringUtils.EqualsIgnoreCase(strFormId, "AR_RECEIVEBILL") || StringUtils.EqualsIgnoreCase(strFormId, "AP_PAYBILL")
                || StringUtils.EqualsIgnoreCase(strFormId, "AR_REFUNDBILL") || StringUtils.EqualsIgnoreCase(strFormId, "AP_REFUNDBILL")
                )
            {
                // t0.FVirIsSameAcctOrg = N'True'
                bool? bIsSameAcctOrg = null;
                // Matching is exact text, spacing included. "FVirIsSameAcctOrg=N'True'" with no
                // spaces is not found, so nothing is replaced or appended. Each match is replaced
                // with 1=1 so the surrounding AND or OR chain stays well formed.
                if (strSql.Contains(string.Format("{0} = N'True'", "FVirIsSameAcctOrg")))
                {
                    bIsSameAcctOrg = true;
                    strSql = strSql.Replace(string.Format("{0} = N'True'", "FVirIsSameAcctOrg"), "1=1");
                }

                if (strSql.Contains(string.Format("{0} = N'1'", "FVirIsSameAcctOrg")))
                {
                    bIsSameAcctOrg = true;
                    strSql = strSql.Replace(string.Format("{0} = N'1'", "FVirIsSameAcctOrg"), "1=1");
                }

                if (strSql.Contains(string.Format("{0} = '1'", "FVirIsSameAcctOrg")))
                {
                    bIsSameAcctOrg = true;
                    strSql = strSql.Replace(string.Format("{0} = '1'", "FVirIsSameAcctOrg"), "1=1");
                }

                // The false forms are checked after the true forms. If both kinds appear, every
                // one is replaced and false is the value kept.
                if (strSql.Contains(string.Format("{0} = N'False'", "FVirIsSameAcctOrg")))
                {
                    bIsSameAcctOrg = false;
                    strSql = strSql.Replace(string.Format("{0} = N'False'", "FVirIsSameAcctOrg"), "1=1");
                }

                if (strSql.Contains(string.Format("{0} = N'0'", "FVirIsSameAcctOrg")))
                {
                    bIsSameAcctOrg = false;
                    strSql = strSql.Replace(string.Format("{0} = N'0'", "FVirIsSameAcctOrg"), "1=1");
                }

                if (strSql.Contains(string.Format("{0} = '0'", "FVirIsSameAcctOrg")))
                {
                    bIsSameAcctOrg = false;
                    strSql = strSql.Replace(string.Format("{0} = '0'", "FVirIsSameAcctOrg"), "1=1");
                }

                // A filter is appended only when some form was found. For example, "A AND
                // FVirIsSameAcctOrg = '0'" becomes "A AND 1=1 AND " followed by the subquery for
                // isSameAcctOrg false.
                if (bIsSameAcctOrg.HasValue)
                {
                    string strFilter = VoucherCommon.GetTransBillFilterString(strPKFieldName, strFormId, strAcctSysId, bIsSameAcctOrg);
                    // For a non-null value and one of the six keys, GetTransBillFilterString
                    // returns a non-empty string, so the " AND " never dangles here.
                    strSql = strSql + " AND " + strFilter;
                }
            }

            // Returned unchanged when the form id is not one of the six or no virtual condition
            // was found.
            return strSql;
        }

        public static string GetTransBillFilterString(string pkName, string sourceBillKey, string acctSystemID, bool? isSameAcctOrg)
        {
            // The same six keys as in ReplaceIsSameAcctOrgSql. Any other key returns empty at the
            // end.
            if (StringUtils.EqualsIgnoreCase(sourceBillKey, "STK_TRANSFEROUT") || StringUtils.EqualsIgnoreCase(sourceBillKey, "STK_TRANSFERIN")
                || StringUtils.EqualsIgnoreCase(sourceBillKey, "AR_RECEIVEBILL") || StringUtils.EqualsIgnoreCase(sourceBillKey, "AP_PAYBILL")
                || StringUtils.EqualsIgnoreCase(sourceBillKey, "AR_REFUNDBILL") || StringUtils.EqualsIgnoreCase(sourceBillKey, "AP_REFUNDBILL")
                )
            {
                // With no value there is nothing to filter on, so an empty string is returned.
                if (!isSameAcctOrg.HasValue)
                {
                    return string.Empty;
                }

                string strTableName = string.Empty;
                string outOwnerField = string.Empty;
                string inOwnerField = string.Empty;

                // The key is upper-cased before the switch, so it matches the upper-case case
                // labels whatever its original case.
                switch (sourceBillKey.ToUpperInvariant())
                {
                    case "STK_TRANSFEROUT":
                        strTableName = "t_STK_STKTRANSFEROUT";
                        outOwnerField = "FOwnerOUTID";
                        // Transfer bills compare the outgoing and incoming owner fields. The
                        // receipt, payment and refund bills below compare the settlement and
                        // payment org fields.
                        inOwnerField = "FOwnerInID";
                        break;

                    case "STK_TRANSFERIN":
                        strTableName = "t_STK_STKTRANSFERIN";
                        outOwnerField = "FOwnerOUTID";
                        inOwnerField = "FOwnerInID";
                        break;

                    case "AR_RECEIVEBILL":
                        strTableName = "T_AR_RECEIVEBILL";
                        outOwnerField = "FSETTLEORGID";
                        inOwnerField = "FPAYORGID";
                        break;

                    case "AP_PAYBILL":
                        strTableName = "T_AP_PAYBILL";
                        outOwnerField = "FSETTLEORGID";
                        inOwnerField = "FPAYORGID";
                        break;

                    case "AR_REFUNDBILL":
                        strTableName = "T_AR_REFUNDBILL";
                        outOwnerField = "FSETTLEORGID";
                        inOwnerField = "FPAYORGID";
                        break;

                    case "AP_REFUNDBILL":
                        strTableName = "T_AP_REFUNDBILL";
                        outOwnerField = "FSETTLEORGID";
                        inOwnerField = "FPAYORGID";
                        break;
                }

                // For each bill FID, the union yields one row per org field, carrying the main org
                // of the accounting-system entry for acctSystemID that the org belongs to.
                // Grouping by bill and main org gives a count of 2 when both sides share a main
                // org, which is flagged '0'; otherwise each group counts 1 and is flagged '1'.
                // Example: bill 100 with main orgs 1 and 1 forms one group of 2, so it is kept
                // when isSameAcctOrg is true. Bill 200 with main orgs 1 and 2 forms two groups of
                // 1, so it is kept when false. acctSystemID is inserted as is, without quotes.
                string strSql = string.Format(" {0} IN ( select FbillPKID from \r\n                                 ( Select distinct dt.FbillPKID, \r\n                                   CASE   WHEN (count(dt.FbillPKID) = 2) THEN '0' ELSE '1' END As FISIOSFORFIN\r\n                                   From (\r\n                                   Select t0.FID as FbillPKID,ae.FMAINORGID \r\n                                   From {1} t0  INNER JOIN T_ORG_ACCTSYSDETAIL ad on (ad.FSUBORGID = t0.{4} )\r\n                                   INNER JOIN T_ORG_ACCTSYSENTRY ae on (ae.FENTRYID = ad.FENTRYID and ae.FACCTSYSTEMID = {2}) \r\n                                   Union all\r\n                                   Select t0.FID as FbillPKID,ae.FMAINORGID \r\n                                   From {1} t0  INNER JOIN T_ORG_ACCTSYSDETAIL ad on ( ad.FSUBORGID=t0.{5})\r\n                                   INNER JOIN T_ORG_ACCTSYSENTRY ae on (ae.FENTRYID = ad.FENTRYID and ae.FACCTSYSTEMID = {2}) \r\n                                   ) dt\r\n                                   group by  dt.FbillPKID, dt.FMAINORGID\r\n                                  ) dt2\r\n                                  where FISIOSFORFIN = '{3}' ) ", pkName, strTableName, acctSystemID, isSameAcctOrg.Value ? "0" : "1", outOwnerField, inOwnerField);

                return strSql;
            }

            return string.Empty;
        }

        /// <summary>
        /// 对特殊单据追加过滤条件
        /// 比如ER_ExpenseTransfer件个人往来转储类型单据，非本组织业务单据
        /// </summary>
        /// <param name="PKFiledName">取数sql后面的主键字段</param>
        /// <param name="SourceBillKey">取数元素标识</param>
        /// <param name="filter">传递过滤条件</param>
        /// <returns></returns>
        public static string GetSpecialCriteria(string PKFiledName, string SourceBillKey, string acctSystemID, string filter = "")
        {
            // Only expense transfers get a filter here; every other key yields an empty string.
            if (StringUtils.EqualsIgnoreCase(SourceBillKey, "ER_ExpenseTransfer"))
            {
                return GetERTransferCriteria(acctSystemID, filter);
            }
            return string.Empty;
        }

        /// <summary>
        /// 对特殊单据追加过滤条件
        /// 比如FA_Card 只取部分数据（FA.FALTERID=FALTERID也就是说单据会取最早的那一张，生成新的应付或出库单.如果业务改变了[资产]上的成本中心或地点，则需要重开单生成最新的应付）
        /// </summary>
        /// <param name="SourceBillKey">取数元素标识</param>
        /// <returns></returns>
        public static string GetTmplSpecialCriteria(string SourceBillKey)
        {
            // A non-blank result from GetBillSpecialCriteria wins. As shown it returns empty for
            // every key, so the FA_Card check below decides the result.
            string str = VoucherCommon.GetBillSpecialCriteria(SourceBillKey);
            if (!string.IsNullOrWhiteSpace(str))
            {
                return str;
            }
            if (StringUtils.EqualsIgnoreCase(SourceBillKey, "FA_Card"))
            {
                return GetFACardSpecialCriteria();
            }
            return string.Empty;
        }

        /// <summary>
        /// 通过业务单据取特殊的filter
        /// </summary>
        /// <param name="SourceBillKey"></param>
        /// <returns></returns>
        public static string GetGeneSpecialCriteria(string SourceBillKey)
        {
            // Unlike GetTmplSpecialCriteria, this does not consult GetBillSpecialCriteria first.
            if (StringUtils.EqualsIgnoreCase(SourceBillKey, "FA_Card"))
            {
                return GetFACardSpecialCriteria();
            }
            return string.Empty;
        }

        /// <summary>
        /// 当为分配与交换单生成模板时，使用该方法key:sourcebillkey，value:模板,sql
        /// </summary>
        /// <param name="SourceBillKey"></param>
        /// <returns></returns>
        public static string GetBillSpecialCriteria(string SourceBillKey, bool isReverse = false)
        {
            return string.Empty;
        }

        /// <summary>
        /// 根据单据特殊条件判断引用数据字段状态（基本filter）
        /// </summary>
        /// <param name="SourceBillKey"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static string GetVchProSerSpecialCriteria(string SourceBillKey, string acctSystemID, string filter = "")
        {
            // Covers both special cases: expense transfers first, then asset cards.
            if (StringUtils.EqualsIgnoreCase(SourceBillKey, "ER_ExpenseTransfer"))
            {
                return GetERTransferCriteria(acctSystemID, filter);
            }
            if (StringUtils.EqualsIgnoreCase(SourceBillKey, "FA_Card"))
            {
                return GetFACardSpecialCriteria();
            }
            return string.Empty;
        }

        public static string GetERTransferCriteria(string acctSystemID, string filter)
        {
            // Each fragment starts with a space. Text added by AppendFormat, which adds no line
            // break, therefore stays separated from the next fragment.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" FID In( Select Distinct ee.FID ");
            sb.AppendLine(" from T_ER_EXPENSETRANSFER T0 Inner Join T_ER_EXPENSETRANSFERENTRY ee on T0.FID = ee.FID");
            //转出
            sb.AppendLine(" Inner Join T_ORG_ACCTSYSDETAIL orgto on orgto.FSUBORGID = T0.FORGID");
            // The header org (FORGID) and each entry's target org (FTOORGID) are both mapped to
            // accounting-system entries of acctSystemID. A bill is kept only if both mappings
            // exist.
            sb.AppendFormat(" Inner Join T_ORG_ACCTSYSENTRY hsorgto on hsorgto.FENTRYID = orgto.FENTRYID and hsorgto.FACCTSYSTEMID = {0}", acctSystemID);
            //转入
            sb.AppendLine(" Inner Join T_ORG_ACCTSYSDETAIL orgfrom on orgfrom.FSUBORGID = ee.FTOORGID");
            sb.AppendFormat(" Inner Join T_ORG_ACCTSYSENTRY hsorgfrom on hsorgfrom.FENTRYID = orgfrom.FENTRYID and hsorgfrom.FACCTSYSTEMID = {0}", acctSystemID);
            //非本组织
            sb.AppendFormat(" where  orgto.FENTRYID = orgfrom.FENTRYID  {0} )", filter);
            return sb.ToString();
        }

        /// <summary>
        /// 资产，只引用最早的那张单据
        /// </summary>
        /// <returns></returns>
        private static string GetFACardSpecialCriteria()
        {
            // A fixed EXISTS fragment built on the smallest FALTERID per FASSETID in T_FA_CARD. It
            // takes no input, so it is the same for every account system.
            return " EXISTS(SELECT 1 FROM ( SELECT MIN(FALTERID) FALTERID FROM T_FA_CARD GROUP BY FASSETID ) FA WHERE FA.FALTERID=FALTERID) ";
        }

        #region 临时表sql生成

        public static string GetTempTableDefine()
        {
            StringBuilder tempTableSql = new StringBuilder();
            // Only the parenthesised column list is returned; the caller supplies the CREATE
            // statement and table name. Id and period columns are int not null, defaulting to 0.
            // Amount columns are decimal(28,10), which gives 18 digits before the point and 10
            // after, and they allow null.
            tempTableSql.Append(@"(FACCOUNTBOOKID int not null default 0,")
                .Append(@"FYEAR int not null default 0,")
                .Append(@"FPERIOD int not null default 0,")
                .Append(@"FACCOUNTID int not null default 0,")
                .Append(@"FDETAILID int not null default 0,")
                .Append(@"FCURRENCYID int not null default 0,")
                .Append(@"FDEBITFOR decimal(28,10) null default 0,")
                .Append(@"FDEBIT decimal(28,10) null default 0,")
                .Append(@"FCREDITFOR decimal(28,10) null default 0,")
                .Append(@"FCREDIT decimal(28,10) null default 0,")
                .Append(@"FADJUSTPERIOD int not null default 0)");
            // The text is built fresh on each call, so callers may change the returned string
            // without side effects.
            return tempTableSql.ToString();
        }

        #endregion
    }
}
