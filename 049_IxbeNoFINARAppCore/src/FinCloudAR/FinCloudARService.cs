/*
 * Builds receivable and payable summaries and detail lists by first loading open receivable plan
 * lines and approved payment-application entries into a per-session temporary table, then running
 * grouped or row-level queries over that table. Each public call stores its call kind, data type,
 * organisation list and a cut-off date in instance fields, and the private SQL builders read them
 * instead of taking parameters. The temporary table must be created before it is filled, filled
 * before it is queried, and dropped at the end of the same session scope. An initialisation call
 * instead copies the loaded rows into a permanent table after truncating it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.AR.Contracts;
using Kingdee.BOS.Core.Permission;
using IxbeNo.FIN.AR.Common.Core.FinCloudAR;
using Kingdee.BOS.Core.Log;
using IxbeNo.FIN.Contracts;
using IxbeNo.FIN.AR.Common.Core;

namespace IxbeNo.FIN.AR.App.Core.FinCloudAR
{
    class FinCloudARService : IFinCloudARService
    {
        /// <summary>
        /// Base name handed to the platform when the session temporary table is created; the
        /// platform returns the real table name.
        /// </summary>
        private const string TM_ARCloud_BillAmtType = "TM_ARCloud_BillAmtType";
        /// <summary>
        /// Permanent table that the initialisation call truncates and then reloads from the
        /// temporary table, so it holds the rows of the most recent initialisation run.
        /// </summary>
        private const string T_ARCloud_BillAmtType = "T_ARCloud_BillAmtType";
        /// <summary>
        /// Real name of the session temporary table, set by CreateTempTable and read by every SQL
        /// builder; it is only valid between creation and DropSessionTemplateTable in the same
        /// session scope.
        /// </summary>
        private string tmpTable_ReBillAmtType;
        /// <summary>
        /// Table that the summary and detail queries select from, set from GetTableFromName right
        /// after the temporary table is created.
        /// </summary>
        private string strTable_From;
        /// <summary>
        /// Cut-off date in KSQL literal form, set by InitQueryDate on every public call and used as
        /// an exclusive upper bound on due and expected-payment dates.
        /// </summary>
        private string strEnddate;
        /// <summary>
        /// Candidate organisations for the current call; GetUsedOrgLst narrows this list per module
        /// before any rows are loaded.
        /// </summary>
        List<Int64> lstOrgLst;
        /// <summary>
        /// Call kind of the most recent GetQueryData call; GetTmpSql, GetTableFromName and
        /// GetValidOrgIDLst branch on it.
        /// </summary>
        FinCloudAREnum.FinCloudARCallKind lCallType;
        /// <summary>
        /// Data type of the current call; it decides which source rows are loaded and which result
        /// sections are filled.
        /// </summary>
        FinCloudAREnum.FinCloudDataType lDataType;

        /// <summary>
        /// 应收应付功能查询
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstOrg"></param>
        /// <param name="lvarDataType"></param>
        /// <param name="lvarCallType"></param>
        /// <returns></returns>
        public FinCloudAROutPutType GetQueryData(Context ctx, List<Int64> lstOrg, FinCloudAREnum.FinCloudDataType lvarDataType,
                                        FinCloudAREnum.FinCloudARCallKind lvarCallType)
        {
            // Returned unchanged, with no sections filled, when the organisation list is empty or
            // the call kind is not one of the three handled below.
            FinCloudAROutPutType FinCloudAROut = new FinCloudAROutPutType();
            // Summary queries are not restricted beyond the organisation list, so no extra WHERE
            // fragment is passed to the loaders.
            string strFilter = null;
            //设置外部参数
            lCallType = lvarCallType;
            lDataType = lvarDataType;

            // Must run before GetTmpSql, because the payment loader and the due-amount queries
            // embed strEnddate.
            InitQueryDate(ctx);

            // An initialisation run replaces the whole permanent snapshot, so the old rows are
            // removed before the new ones are copied in.
            if(lCallType== FinCloudAREnum.FinCloudARCallKind.InitQuery)
            {
                // The truncate is issued before the organisation list is checked, so an
                // initialisation call with no organisations still leaves the permanent table
                // empty.
                TruncateTableData(ctx);
            }

            //查询初始化数据(触发生成会执行2次)
            lstOrgLst = lstOrg;
            // With no organisations nothing is loaded or queried, and the empty output object is
            // returned.
            if (lstOrgLst.Count > 0)
            {
                //构建临时表
                using (var scope = new SessionScope())
                {
                    // Only these three call kinds are handled; any other kind leaves the output
                    // empty and creates no temporary table.
                    switch (lCallType)
                    {
                        case FinCloudAREnum.FinCloudARCallKind.QueryData:
                        case FinCloudAREnum.FinCloudARCallKind.InitQuery:
                        case FinCloudAREnum.FinCloudARCallKind.GeneratData:
                            // Creation comes first, because GetTableFromName and every loader read
                            // the table name this call stores.
                            CreateTempTable(ctx);
                            strTable_From = GetTableFromName();
                            // Loads the temporary table and then indexes it, so the following
                            // queries run against filled and indexed data.
                            GetTmpSql(ctx, strFilter);
                            if (lCallType == FinCloudAREnum.FinCloudARCallKind.InitQuery)
                            {
                                // Initialisation copies the loaded rows into the permanent table
                                // and builds no summary output.
                                InsertPlanData(ctx);
                            }
                            else
                            {
                                // For QueryData and GeneratData the summary sections chosen by
                                // lDataType are computed from the temporary table.
                                FinCloudAROut = GetQuerysql(ctx);
                            }
                            // The temporary table is dropped inside the session scope once the
                            // result or the copy is complete.
                            DBUtils.DropSessionTemplateTable(ctx, tmpTable_ReBillAmtType);
                            break;
                    }
                }
                
            }
            
                
            return FinCloudAROut;
        }


        /// <summary>
        /// 应收应付功能查询
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <param name="curryID"></param>
        /// <param name="lvarDataType"></param>
        /// <returns></returns>
        public FinCloudAROutPutTypeDetailLst GetQueryDataDetail(Context ctx, Int64 orgId, Int64 curryID, FinCloudAREnum.FinCloudDataType lvarDataType)
        {
            // Only the section matching lvarDataType is filled; any other data type returns this
            // object with no lists set.
            FinCloudAROutPutTypeDetailLst FinCloudAROut = new FinCloudAROutPutTypeDetailLst();
            //设置外部参数
            lDataType = lvarDataType;
            // Sets the cut-off date that the payment loader and the due-amount detail query
            // compare against.
            InitQueryDate(ctx);
            // The filter uses alias t1, which is the source bill header while the temporary table
            // is being filled and the temporary table itself in the detail query, so both steps
            // narrow the rows in the same way.
            string strFilter = "";
            switch (lDataType)
            {
                case FinCloudAREnum.FinCloudDataType.AP_PAYRecord:
                    // Payment-record detail narrows to one paying organisation and one currency.
                    strFilter = string.Format(@"    and t1.FPayOrgID={0} and t1.FCURRENCYID={1} ", orgId, curryID);
                    break;
                case FinCloudAREnum.FinCloudDataType.AP_PAY:
                    // The AP_PAY detail narrows by paying organisation only, so every currency of
                    // that organisation is returned.
                    strFilter = string.Format(@"    and t1.FPayOrgID={0}  ", orgId);
                    break;
                case FinCloudAREnum.FinCloudDataType.AR_AMOUNT:
                case FinCloudAREnum.FinCloudDataType.AR_DUEAmount:
                    // Receivable detail narrows by settlement organisation and currency, matching
                    // the grouping keys of the receivable totals.
                    strFilter = string.Format(@"    and t1.FSETTLEORGID={0} and t1.FCURRENCYID={1} ", orgId, curryID);
                    break;
            }

            // The detail view works on the single requested organisation, which GetUsedOrgLst
            // still drops if its module start-date profile is missing.
            lstOrgLst = new List<Int64>();
            lstOrgLst.Add(orgId);
            // Always true here, because exactly one organisation was just added.
            if (lstOrgLst.Count > 0)
            {
                //构建临时表
                using (var scope = new SessionScope())
                {
                    CreateTempTable(ctx);
                    strTable_From = GetTableFromName();
                    GetTmpSql(ctx, strFilter);
                    // The same filter passed to the loader is appended again to the detail query,
                    // so rows are limited both when loading and when reading.
                    FinCloudAROut = GetQuerysqlDetail(ctx, strFilter);
                    DBUtils.DropSessionTemplateTable(ctx, tmpTable_ReBillAmtType);
                }

            }


            return FinCloudAROut;
        }

        /// <summary>
        /// 获取有效的组织
        ///  考虑内存问题，额外考虑所有组织单独设计
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public List<long> GetValidOrgIDLst(Context ctx)
        {

            // Returns an empty list when the permission service yields null or no organisations.
            List<Int64> lstOrg = new List<Int64>();
            // Reads the lCallType field, so the result depends on the call kind stored by the last
            // GetQueryData call on this instance rather than on a parameter.
            if (lCallType == FinCloudAREnum.FinCloudARCallKind.InitQuery)
            {
                // Initialisation covers every organisation that has a name row in the user's
                // locale, not only those the user may access.
                lstOrg = GetAllOrgLst(ctx);
            }
            else
            {
                //如果是查询 全部应收应付，取个人权限组织
                List<Organization> lstUserAuthOrg = PermissionServiceHelper.GetUserOrg(ctx);
                if (lstUserAuthOrg != null && lstUserAuthOrg.Count > 0)
                {
                    foreach (Organization org in lstUserAuthOrg)
                    {
                        lstOrg.Add(org.Id);
                    }
                }
            }


            return lstOrg;
        }
        private List<long> GetUsedOrgLst(Context ctx, FinCloudAREnum.FinCloudDataType lType)
        {
            // Data types outside the two groups below leave this list empty, and the loaders then
            // add no SQL.
            List<Int64> lstOrg = new List<Int64>();
            //处理已使用组织
            if (lstOrgLst.Count > 0)
            {
                // Keeps only organisations that have the relevant module's start-date profile
                // entry, so payable data comes from organisations with a cashier start date and
                // receivable data from organisations with a receivable start date.
                switch (lType)
                {
                    case FinCloudAREnum.FinCloudDataType.AP_PAYRecord:
                    case FinCloudAREnum.FinCloudDataType.AP_PAY:
                    case FinCloudAREnum.FinCloudDataType.ApPlan:
                        // Payable-side types are checked against the cashier module's start-date
                        // key.
                        lstOrg = JudgeIsStartDate(ctx, lstOrgLst, "CN", "CNStartDate");
                        break;
                    case FinCloudAREnum.FinCloudDataType.AR_AMOUNT:
                    case FinCloudAREnum.FinCloudDataType.AR_DUEAmount:
                    case FinCloudAREnum.FinCloudDataType.ReceivePlan:
                        // Receivable-side types are checked against the receivable module's
                        // start-date key.
                        lstOrg = JudgeIsStartDate(ctx, lstOrgLst, "AR", "ARStartDate");
                        break;
                }
            }

            return lstOrg;
        }

        void InitQueryDate(Context ctx)
        {
            // Takes the system time, adds one day and keeps the date part, so a comparison "<
            // strEnddate" includes everything up to the end of today; for a system time of 14:30
            // on day D the bound is midnight starting D+1.
            strEnddate =DateTimeFormatUtils.ToKSQlFormat(CommonFunction.GetSystemTime(ctx).AddDays(1).Date); 
        }

        private string GetTableFromName()
        {
            string TableName;
            // Both branches assign the same temporary table, so every call kind currently reads
            // from the session table.
            if (lCallType == FinCloudAREnum.FinCloudARCallKind.GeneratData)
            {
                TableName = tmpTable_ReBillAmtType;
            }
            else
            {
                TableName = tmpTable_ReBillAmtType;
            }
            return TableName;
        }

        private List<long> JudgeIsStartDate(Context ctx, List<long> orgList, string sCategory, string fKey)
        {
            // Length of this word is used below to strip the trailing separator that the loop
            // leaves after the last SELECT.
            string cUnion = "Union";
            StringBuilder sbOrgIds = new StringBuilder();

            StringBuilder sb = new StringBuilder();
            // Builds an inline derived table of organisation ids, one SELECT per id joined by
            // UNION, which also drops duplicate ids.
            foreach (var org in orgList)
            {
                sbOrgIds.AppendFormat(" Select {0} as FOrgID", org);
                sbOrgIds.AppendLine(" Union");
            }
                        
            // Removes the trailing "Union" and its newline; for ids 100 and 200 the text becomes "
            // Select 100 as FOrgID Union" + newline + " Select 200 as FOrgID " followed by a
            // space. At least one id is required, which GetUsedOrgLst ensures before calling.
            sbOrgIds.Remove(sbOrgIds.Length - cUnion.Length - Environment.NewLine.Length, cUnion.Length + Environment.NewLine.Length);

            sb.AppendLine(" Select T.FOrgId,org.FName From (");
            sb.AppendLine(sbOrgIds.ToString());
            // The inner join on localized organisation names drops any id that has no name row in
            // the user's locale.
            sb.AppendLine(" ) T inner join T_ORG_ORGANIZATIONS_L org ");
            sb.AppendFormat(" On T.FOrgId = org.FOrgId and org.FLocaleId = {0} ",ctx.UserLocale.LCID);
            // Only the existence of a profile row with this category and key is tested; the stored
            // value is not compared.
            sb.AppendLine(" Where Exists(");
            sb.AppendFormat(" Select 1 from T_BAS_SYSTEMPROFILE Sys ");
            sb.AppendFormat(" Where Sys.FOrgID = T.ForgID and Sys.FCategory = '{0}'",sCategory);
            sb.AppendFormat(" And Sys.FKey = '{0}')",fKey);


            List<Int64> lstOrgId = new List<Int64>();

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sb.ToString()))
            {
                while (reader.Read())
                {
                    // Only the organisation id is collected; the selected name column is not read.
                    lstOrgId.Add(DBReaderUtils.GetValue<long>(reader, "FOrgID"));

                }

                reader.Close();
            }
            return lstOrgId;
        }

        private List<long> GetAllOrgLst(Context ctx)
        {
            // Every organisation with a name row in the user's locale; organisations named only in
            // other locales are left out.
            string sql = string.Format("select FORGID ,FName from T_ORG_ORGANIZATIONS_L Where FLOCALEID= {0} ",ctx.UserLocale.LCID);

            List<Int64> lstOrgId = new List<Int64>();

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql))
            {
                while (reader.Read())
                {
                    lstOrgId.Add(DBReaderUtils.GetValue<long>(reader, "FOrgID"));

                }

                reader.Close();
            }
            return lstOrgId;
        }


        private void CreateTempTable(Context ctx)
        {
            // Creates a session-scoped table from the column definition below and keeps the name
            // the platform returns, which all later SQL in this call uses.
            tmpTable_ReBillAmtType = DBUtils.CreateSessionTemplateTable(ctx, TM_ARCloud_BillAmtType, CreateTempTable_ReBillAmtType());
            
        }

        private void CreateTmpTableIndex(Context ctx)
        {
            // The index key starts with FType, which every summary and detail query filters on,
            // followed by the organisation, contact and currency columns that the queries join or
            // group on.
            string indexSql = string.Format("Create Index {0} on {1}({2})",
                 "IDX_T_AR_ARCloudCondition",
                tmpTable_ReBillAmtType,
                "FType,FSETTLEORGID,FPAYORGID,FCONTACTUNIT,FCURRENCYID");

            // Called only after the loader batch has run, so the index is built over rows that are
            // already loaded.
            DBUtils.CreateSessionTemplateTableIndex(ctx, indexSql);
        }
        private string CreateTempTable_ReBillAmtType()
        {
            StringBuilder ss = new StringBuilder();
            ss.AppendLine("(");
            // FType holds 1 for receivable plan rows and 2 for payment-application rows, as set by
            // GetReAmountSql and GetPayAmountSql; each query filters on it to pick one family.
            ss.AppendLine("   FType           int ,    --数据类型，为应付数据，还是应收数据");
            ss.AppendLine("   FSETTLEORGID    int ,    --结算组织内码");
            ss.AppendLine("   FPAYORGID       int ,    --收付组织内码");
            // Receivable rows do not set this column and keep the default empty string; payment
            // rows store the contact unit's form type here, which the payment detail query joins
            // on.
            ss.AppendLine("   FCONTACTType    nvarchar(72) default '',     --往来单位类型");
            ss.AppendLine("   FCONTACTUNIT    int,     --往来单位内码");
            ss.AppendLine("   FCURRENCYID     int,               --币别");
            ss.AppendLine("   FBILLNO         nvarchar(255) default '',     --单据号");
            ss.AppendLine("   FDate           datetime,          --业务日期");
            ss.AppendLine("   FENDDATE        datetime,          --到期日");
            
            // The receivable amount columns stay at their default 0 on payment rows, and the
            // payable columns below stay at 0 on receivable rows.
            ss.AppendLine("   FAr_TotalAmount    decimal(23,10) default 0,   --总金额(只有应收款用)");
            ss.AppendLine("   FAr_NoReAmount     decimal(23,10) default 0,   --未收款金额(只有应收款用)");
            ss.AppendLine("   FAr_DueAmount      decimal(23,10) default 0,   --到期金额(只有应收款用)");

            ss.AppendLine("   FAp_AppPayDATE     datetime,                   --申请付款日期（只有付款申请单用）");
            ss.AppendLine("   FAp_NoPayAmount    decimal(23,10) default 0,   --未付款金额（只有付款申请单用）");
            // The permanent table copy in InsertPlanData lists these same fifteen columns, so a
            // column added here must be added there too.
            ss.AppendLine("   FAp_AppPayAmount   decimal(23,10) default 0    --申请付款金额（只有付款申请单用）");
            ss.AppendLine(")");

            return ss.ToString();
        }

        private void GetTmpSql(Context ctx,string strFilter)
        {
            //初始化
            List<string> lstSql = new List<string>();
            
            List<Int64> LidOrgLst;
            // Initialisation loads both families, each for its own set of organisations that
            // passed the start-date check, so the permanent snapshot holds payable and receivable
            // rows together.
            if (lCallType == FinCloudAREnum.FinCloudARCallKind.InitQuery)
            {
                LidOrgLst = GetUsedOrgLst(ctx, FinCloudAREnum.FinCloudDataType.ApPlan);
                GetPayAmountSql(lstSql, LidOrgLst, strFilter);
                LidOrgLst = GetUsedOrgLst(ctx, FinCloudAREnum.FinCloudDataType.ReceivePlan);
                GetReAmountSql(lstSql, LidOrgLst, strFilter);
            }
            else
            {
                // Other calls load only the family that the requested data type belongs to.
                LidOrgLst = GetUsedOrgLst(ctx, lDataType);
                switch (lDataType)
                {
                    case FinCloudAREnum.FinCloudDataType.AP_PAYRecord:
                    case FinCloudAREnum.FinCloudDataType.AP_PAY:
                    case FinCloudAREnum.FinCloudDataType.ApPlan:
                        GetPayAmountSql(lstSql, LidOrgLst, strFilter);
                        break;
                    case FinCloudAREnum.FinCloudDataType.AR_AMOUNT:
                    case FinCloudAREnum.FinCloudDataType.AR_DUEAmount:
                    case FinCloudAREnum.FinCloudDataType.ReceivePlan:
                        GetReAmountSql(lstSql, LidOrgLst, strFilter);
                        break;
                }
            }

            // Each loader adds at most one INSERT…SELECT; when no organisation qualifies the list
            // is empty and the batch has no statements.
            DBUtils.ExecuteBatch(ctx, lstSql, lstSql.Count);
            lstSql.Clear();

            // The index is created after the rows are inserted rather than before.
            CreateTmpTableIndex(ctx);

            DBUtils.ExecuteBatch(ctx, lstSql, lstSql.Count);

        }

        /// <summary>
        /// 三个合计统计SQL
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private List<FinCloudAROutPutAmountTotal> GetQueryDataAmountTotal(Context ctx, string strSql)
        {
            // One entry per organisation id, each holding one amount per currency, in the order
            // rows arrive.
            List<FinCloudAROutPutAmountTotal> lstFinCloudAROutPut = new List<FinCloudAROutPutAmountTotal>();

            using (IEnumerator<IDataRecord> es = DBUtils.ExecuteEnumerable(ctx, strSql, System.Data.CommandType.Text).GetEnumerator())
            {
                while (es.MoveNext())
                {
                    IDataRecord r = es.Current;
                    // The organisation key is read from the FPayOrgID column; for receivable
                    // totals the SQL aliases the settlement organisation to this name, so results
                    // are grouped by settlement organisation.
                    List<FinCloudAROutPutAmountTotal> tmpLstFinCloudAROutPut = lstFinCloudAROutPut.Where(k => k.PayOrgID == Convert.ToInt64(r["FPayOrgID"])).ToList();
                    if (tmpLstFinCloudAROutPut.Count > 0)
                    {
                        List<AmountType> tmpFinCloudAROutPut = tmpLstFinCloudAROutPut.First().LstAmountOut;

                        //从现有的中过滤币别
                        List<Int64> tmpFilter = tmpFinCloudAROutPut.Where(obj => obj.CurrencyID == DBReaderUtils.GetValue<Int64>(r, "FCurrencyID")).Select(obj => obj.CurrencyID).ToList();
                        // A new currency for a known organisation is appended to that
                        // organisation's list; for rows (org 1, CNY, 100), (org 1, USD, 20), (org
                        // 2, CNY, 5) the result is two entries, the first with two currencies.
                        if (tmpFilter.Count <= 0)
                        {
                            AmountType tmpAmountType = new AmountType();
                            tmpAmountType.CurrencyID = DBReaderUtils.GetValue<Int64>(r, "FCurrencyID");
                            tmpAmountType.CurrencyName = DBReaderUtils.GetValue<String>(r, "FCurrencyName");
                            tmpAmountType.SYSMBOL = DBReaderUtils.GetValue<String>(r, "FSYSMBOL");

                            tmpAmountType.Ar_NoAmountTotal = DBReaderUtils.GetValue<Decimal>(r, "FAr_NoAmountTotal");
                            tmpLstFinCloudAROutPut.First().LstAmountOut.Add(tmpAmountType);

                        }

                    }
                    else
                    {
                        // The first row for an organisation starts a new entry with a one-element
                        // currency list.
                        List<AmountType> LstAmountOut = new List<AmountType>();
                        LstAmountOut.Clear();
                        LstAmountOut.Add(new AmountType() {
                            CurrencyID = DBReaderUtils.GetValue<Int64>(r, "FCurrencyID"),
                            CurrencyName = DBReaderUtils.GetValue<String>(r, "FCurrencyName"),
                            SYSMBOL = DBReaderUtils.GetValue<String>(r, "FSYSMBOL"),
                            Ar_NoAmountTotal = DBReaderUtils.GetValue<Decimal>(r, "FAr_NoAmountTotal")
                        });
                        lstFinCloudAROutPut.Add(new FinCloudAROutPutAmountTotal()
                        {
                            PayOrgID = Convert.ToInt64(r["FPayOrgID"]),
                            PayOrgName = r["FPayOrgName"].ToString(),
                            LstAmountOut = LstAmountOut
                        });
                    }


                }

            }


            return lstFinCloudAROutPut; ;

        }


        /// <summary>
        /// 明细统计
        /// </summary>
        /// <param name="strSql"></param>
        private List<FinCloudAROutPutTypeDetail> GetQueryDataTypeDetail(Context ctx, string strSql)
        {
            List<FinCloudAROutPutTypeDetail> lstFinCloudAROutPut = new List<FinCloudAROutPutTypeDetail>();

            // An empty SQL string yields an empty list without touching the database.
            if (strSql.Length > 0)
            {

                // Each row becomes one detail object; the payable fields are left at their
                // defaults because the receivable queries return no such columns.
                lstFinCloudAROutPut = DBUtils.ExecuteEnumerable(ctx, strSql, System.Data.CommandType.Text)
                                     .Select(obj => new FinCloudAROutPutTypeDetail()
                                     {

                                         SettOrgID = DBReaderUtils.GetValue<long>(obj, "FSettOrgID"),
                                         SettOrgName = DBReaderUtils.GetValue<String>(obj, "FSettOrgName"),
                                         PayOrgID = DBReaderUtils.GetValue<long>(obj, "FPayOrgID"),
                                         PayOrgName = DBReaderUtils.GetValue<String>(obj, "FPayOrgName"),

                                         ConTactUnit = DBReaderUtils.GetValue<long>(obj, "FCONTACTUNIT"),
                                         ConTactName = DBReaderUtils.GetValue<String>(obj, "FConTactName"),
                                         CurrencyID = DBReaderUtils.GetValue<long>(obj, "FCurrencyID"),
                                         CurrencyName = DBReaderUtils.GetValue<string>(obj, "FCurrencyName"),
                                         SYSMBOL = DBReaderUtils.GetValue<string>(obj, "FSYSMBOL"),
                                         BillNo = DBReaderUtils.GetValue<string>(obj, "FBillNo"),
                                         Date = DBReaderUtils.GetValue<System.DateTime>(obj, "FDate"),
                                         DueDate = DBReaderUtils.GetValue<System.DateTime>(obj, "FEndDate"),

                                         Ar_TotalAmount = DBReaderUtils.GetValue<Decimal>(obj, "FAr_TotalAmount"),
                                         Ar_NoReAmount = DBReaderUtils.GetValue<Decimal>(obj, "FAr_NoReAmount"),
                                         Ar_DueReAmount = DBReaderUtils.GetValue<Decimal>(obj, "FAr_DueAmount")
                                     }).ToList();

            }
            return lstFinCloudAROutPut;
        }


        /// <summary>
        /// 统计输出最终SQL
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private IxbeNo.FIN.AR.Common.Core.FinCloudAR.FinCloudAROutPutType GetQuerysql(Context ctx)
        {
            // Data types other than ApPlan and ReceivePlan leave every section of this object
            // unset.
            FinCloudAROutPutType FinCloudAROut = new FinCloudAROutPutType();

            switch (lDataType)
            {
                case FinCloudAREnum.FinCloudDataType.ApPlan:
                    //合计
                    List<FinCloudAROutPutRecordTotal> FinCloudAROutPutPayRecordTotal = GetQueryPayRecordTypeTotal(ctx, GetPayRecordTotalSql(ctx));
                    List<FinCloudAROutPutAmountTotal> FinCloudAROutPutPayAmountTotal = GetQueryPayAmountTypeTotal(ctx, GetPayAmountTotalSql(ctx));
                    FinCloudAROut.AP_PayRecordTotal = FinCloudAROutPutPayRecordTotal;
                    FinCloudAROut.AP_PayAmountTotal = FinCloudAROutPutPayAmountTotal;
                    break;
                case FinCloudAREnum.FinCloudDataType.ReceivePlan:
                    // The receivable summary holds the total unreceived amount and, separately,
                    // the part already due by the cut-off date; both use the same row-to-object
                    // grouping.
                    List<FinCloudAROutPutAmountTotal> FinCloudAROutPutReAmountTotal = GetQueryDataAmountTotal(ctx, GetReAmountTotalSql(ctx));
                    List<FinCloudAROutPutAmountTotal> FinCloudAROutPutDueAmountTotal = GetQueryDataAmountTotal(ctx, GetDueAmountTotalSql(ctx));
                    FinCloudAROut.AR_AmountTotal = FinCloudAROutPutReAmountTotal;
                    FinCloudAROut.AR_DueAmountTotal = FinCloudAROutPutDueAmountTotal;
                    break;

            }
            return FinCloudAROut;

        }

        /// <summary>
        /// 统计输出最终SQL
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strFilter"></param>
        private IxbeNo.FIN.AR.Common.Core.FinCloudAR.FinCloudAROutPutTypeDetailLst GetQuerysqlDetail(Context ctx, string strFilter)
        {
            FinCloudAROutPutTypeDetailLst FinCloudAROut = new FinCloudAROutPutTypeDetailLst();

            switch (lDataType)
            {
                // Each case fills only its own list, so callers must read the section that matches
                // the data type they asked for.
                case FinCloudAREnum.FinCloudDataType.AR_AMOUNT:

                    List<FinCloudAROutPutTypeDetail> FinCloudAROutPutReAmountTotalDetail = GetQueryDataTypeDetail(ctx, GetReAmountDetailSql(ctx, strFilter));
                    FinCloudAROut.AR_AmountDetail = FinCloudAROutPutReAmountTotalDetail;

                    break;
                case FinCloudAREnum.FinCloudDataType.AR_DUEAmount:

                    List<FinCloudAROutPutTypeDetail> FinCloudAROutPutDueAmountTotalDetail = GetQueryDataTypeDetail(ctx, GetDueAmountDetailSql(ctx, strFilter));
                    FinCloudAROut.AR_DueAmountDetail = FinCloudAROutPutDueAmountTotalDetail;

                    break;
                case FinCloudAREnum.FinCloudDataType.AP_PAYRecord:
                    // AP_PAYRecord and AP_PAY run the same detail SQL into the same list; they
                    // differ only in the filter built by GetQueryDataDetail, which adds the
                    // currency for AP_PAYRecord.
                    List<FinCloudAROutPutTypeDetail> FinCloudAROutPutPayAmountTotalDetail = GetQueryPayTypeDetail(ctx, GetPayRecotdDetailSql(ctx, strFilter));
                    FinCloudAROut.AP_PayDetail = FinCloudAROutPutPayAmountTotalDetail;

                    break;
                case FinCloudAREnum.FinCloudDataType.AP_PAY:
                    List<FinCloudAROutPutTypeDetail> FinCloudAROutPutPayTotalDetail = GetQueryPayTypeDetail(ctx, GetPayRecotdDetailSql(ctx, strFilter));
                    FinCloudAROut.AP_PayDetail = FinCloudAROutPutPayTotalDetail;

                    break;
            }


            return FinCloudAROut;

        }


        private List<FinCloudAROutPutRecordTotal> GetQueryPayRecordTypeTotal(Context ctx, string strSql)
        {
            List<FinCloudAROutPutRecordTotal> lstFinCloudARPayRecord = new List<FinCloudAROutPutRecordTotal>();

            // An empty SQL string returns an empty list without a database call.
            if (strSql.Length > 0)
            {
                lstFinCloudARPayRecord = DBUtils.ExecuteEnumerable(ctx, strSql, System.Data.CommandType.Text)
                                     .Select(obj => new FinCloudAROutPutRecordTotal()
                                     {

                                         PayOrgID = DBReaderUtils.GetValue<long>(obj, "FPayOrgID"),
                                         PayOrgName = DBReaderUtils.GetValue<string>(obj, "FPayOrgName"),
                                         PayAmountRecord = DBReaderUtils.GetValue<long>(obj, "FPayAmountRecord")
                                     }).ToList();

            }
            return lstFinCloudARPayRecord;
        }

        /// <summary>
        /// Same grouping as GetQueryDataAmountTotal, but the amount read per currency is the unpaid
        /// payment-application total.
        /// </summary>
        private List<FinCloudAROutPutAmountTotal> GetQueryPayAmountTypeTotal(Context ctx, string strSql)
        {
            List<FinCloudAROutPutAmountTotal> lstFinCloudAROutPut = new List<FinCloudAROutPutAmountTotal>();

            using (IEnumerator<IDataRecord> es = DBUtils.ExecuteEnumerable(ctx, strSql, System.Data.CommandType.Text).GetEnumerator())
            {
                while (es.MoveNext())
                {
                    IDataRecord r = es.Current;
                    List<FinCloudAROutPutAmountTotal> tmpLstFinCloudAROutPut = lstFinCloudAROutPut.Where(k => k.PayOrgID == Convert.ToInt64(r["FPayOrgID"])).ToList();
                    if (tmpLstFinCloudAROutPut.Count > 0)
                    {
                        List<AmountType> tmpFinCloudAROutPut = tmpLstFinCloudAROutPut.First().LstAmountOut;

                        //从现有的中过滤币别
                        List<Int64> tmpFilter = tmpFinCloudAROutPut.Where(obj => obj.CurrencyID == DBReaderUtils.GetValue<Int64>(r, "FCurrencyID")).Select(obj => obj.CurrencyID).ToList();
                        if (tmpFilter.Count <= 0)
                        {
                            AmountType tmpAmountType = new AmountType();
                            tmpAmountType.CurrencyID = DBReaderUtils.GetValue<Int64>(r, "FCurrencyID");
                            tmpAmountType.CurrencyName = DBReaderUtils.GetValue<String>(r, "FCurrencyName");
                            tmpAmountType.SYSMBOL = DBReaderUtils.GetValue<String>(r, "FSYSMBOL");

                            tmpAmountType.Ap_NoPayAmountTotal = DBReaderUtils.GetValue<Decimal>(r, "FAp_NoPayAmountTotal");
                            tmpLstFinCloudAROutPut.First().LstAmountOut.Add(tmpAmountType);

                        }

                    }
                    else
                    {
                        List<AmountType> LstAmountOut = new List<AmountType>();
                        LstAmountOut.Clear();
                        LstAmountOut.Add(new AmountType()
                        {
                            CurrencyID = DBReaderUtils.GetValue<Int64>(r, "FCurrencyID"),
                            CurrencyName = DBReaderUtils.GetValue<String>(r, "FCurrencyName"),
                            SYSMBOL = DBReaderUtils.GetValue<String>(r, "FSYSMBOL"),
                            Ap_NoPayAmountTotal = DBReaderUtils.GetValue<Decimal>(r, "FAp_NoPayAmountTotal")
                        });
                        lstFinCloudAROutPut.Add(new FinCloudAROutPutAmountTotal()
                        {
                            PayOrgID = Convert.ToInt64(r["FPayOrgID"]),
                            PayOrgName = r["FPayOrgName"].ToString(),
                            LstAmountOut = LstAmountOut
                        });
                    }


                }


            }
            return lstFinCloudAROutPut; ;

        }

        private List<FinCloudAROutPutTypeDetail> GetQueryPayTypeDetail(Context ctx, string strSql)
        {
            List<FinCloudAROutPutTypeDetail> lstFinCloudAROutPut = new List<FinCloudAROutPutTypeDetail>();

            if (strSql.Length > 0)
            {

                // Maps each row to a detail object carrying the payable fields; the receivable
                // amounts stay at their defaults.
                lstFinCloudAROutPut = DBUtils.ExecuteEnumerable(ctx, strSql, System.Data.CommandType.Text)
                                     .Select(obj => new FinCloudAROutPutTypeDetail()
                                     {

                                         SettOrgID = DBReaderUtils.GetValue<long>(obj, "FSettOrgID"),
                                         SettOrgName = DBReaderUtils.GetValue<String>(obj, "FSettOrgName"),
                                         PayOrgID = DBReaderUtils.GetValue<long>(obj, "FPayOrgID"),
                                         PayOrgName = DBReaderUtils.GetValue<String>(obj, "FPayOrgName"),

                                         ConTactUnit = DBReaderUtils.GetValue<long>(obj, "FCONTACTUNIT"),
                                         ConTactName = DBReaderUtils.GetValue<String>(obj, "FConTactName"),
                                         CurrencyID = DBReaderUtils.GetValue<long>(obj, "FCurrencyID"),
                                         CurrencyName = DBReaderUtils.GetValue<string>(obj, "FCurrencyName"),
                                         SYSMBOL = DBReaderUtils.GetValue<string>(obj, "FSYSMBOL"),
                                         BillNo = DBReaderUtils.GetValue<string>(obj, "FBillNo"),
                                         Date = DBReaderUtils.GetValue<System.DateTime>(obj, "FDate"),
                                         DueDate = DBReaderUtils.GetValue<System.DateTime>(obj, "FEndDate"),

                                         Ap_NoPayAmount = DBReaderUtils.GetValue<Decimal>(obj, "FAp_NoPayAmount"),
                                         Ap_AppPayAmount = DBReaderUtils.GetValue<Decimal>(obj, "FAp_AppPayAmount"),
                                         Ap_AppPayDATE = DBReaderUtils.GetValue<DateTime>(obj, "FAp_AppPayDATE")
                                     }).ToList();

            }
            return lstFinCloudAROutPut;
        }


        private void InsertPlanData(Context ctx)
        {
            StringBuilder strSql = new StringBuilder();

            // Copies every row of the session table into the permanent table in one INSERT…SELECT;
            // it runs only on initialisation, after TruncateTableData, so the permanent table then
            // mirrors this run's rows.
            strSql.AppendFormat(" Insert Into {0}", T_ARCloud_BillAmtType);
            // The column list is written out on both sides so that the two tables only need these
            // columns in common, not the same column order.
            strSql.AppendLine(" ( FType,FSETTLEORGID,FPAYORGID,FCONTACTType,FCONTACTUNIT,FCURRENCYID,FBILLNO,FDate,FENDDATE,FAr_TotalAmount,FAr_NoReAmount,FAr_DueAmount,FAp_AppPayDATE,FAp_NoPayAmount,FAp_AppPayAmount ) ");
            strSql.AppendLine(" Select FType,FSETTLEORGID,FPAYORGID,FCONTACTType,FCONTACTUNIT,FCURRENCYID,FBILLNO,FDate,FENDDATE,FAr_TotalAmount,FAr_NoReAmount,FAr_DueAmount,FAp_AppPayDATE,FAp_NoPayAmount,FAp_AppPayAmount  ");
            strSql.AppendFormat(" From {0}", tmpTable_ReBillAmtType);

            DBUtils.Execute(ctx, strSql.ToString());
        }

        private void TruncateTableData(Context ctx)
        {

            // Empties the permanent snapshot table; it runs only for the initialisation call kind,
            // before any rows are loaded.
            string strSql = "truncate table T_ARCloud_BillAmtType";

            DBUtils.Execute(ctx, strSql);
        }

        /// <summary>
        /// 应收单收款计划写入临时表
        /// </summary>
        private void GetReAmountSql(List<string> lstSqlObj, List<long> lstTmpOrgLst, string strFilter)
        {
            // With no qualifying organisation no statement is added, so no receivable rows reach
            // the temporary table.
            if (lstTmpOrgLst.Count > 0)
            {
                StringBuilder strSql = new StringBuilder();
                TableFieldTuples fieldTuples = new TableFieldTuples();
                // Receivable rows are tagged with FType 1, which the receivable totals and detail
                // queries filter on.
                fieldTuples.Add("FType", "1 as FType");
                fieldTuples.Add("FSETTLEORGID", "t1.FSETTLEORGID");
                fieldTuples.Add("FPAYORGID", "t1.FPAYORGID");
                // For receivables the contact unit is always the customer, so the customer name
                // join in the receivable queries matches on it.
                fieldTuples.Add("FCONTACTUNIT", "t1.FCUSTOMERID");
                fieldTuples.Add("FCURRENCYID", "t1.FCURRENCYID");
                fieldTuples.Add("FBILLNO", "t1.FBILLNO");
                fieldTuples.Add("FDate", "t1.FDate");
                fieldTuples.Add("FENDDATE", "t2.FENDDATE");
                // The whole bill amount is repeated on every plan line of the bill; the detail
                // query takes the maximum per bill so it appears once.
                fieldTuples.Add("FAr_TotalAmount", "isnull(t1.FALLAMOUNTFOR,0) as FAr_TotalAmount");
                fieldTuples.Add("FAr_DueAmount", "isnull(t2.FPAYAMOUNTFOR,0) as FAr_DueAmount");
                // Unreceived amount per plan line is the planned amount minus the amount written
                // off; a line of 1000 with 300 written off gives 700.
                fieldTuples.Add("FAr_NoReAmount", "isnull(t2.FPAYAMOUNTFOR,0)-isnull(t2.FWRITTENOFFAMOUNTFOR,0) as FAr_NoReAmount");

                // Organisation ids are joined into an IN list, for example 100,200.
                string orgIds = string.Join(",", lstTmpOrgLst);
                strSql.AppendFormat("Insert Into {0}({1}) ", tmpTable_ReBillAmtType, fieldTuples.Table1Fields);
                strSql.AppendFormat("SELECT {0} ", fieldTuples.Table2Fields);
                strSql.AppendLine("from T_AR_RECEIVABLEPLAN t2 ");
                strSql.AppendLine("inner join T_AR_RECEIVABLE t1 on t1.FID=t2.FID ");
                // Plan lines whose write-off status is 'C' are excluded, and only receivable
                // documents with status 'C' are taken.
                strSql.AppendLine("Where t2.FWRITTENOFFSTATUS <>'C' ");
                strSql.AppendLine("      and t1.FDOCUMENTSTATUS ='C' ");
                strSql.AppendFormat("      and t1.FSETTLEORGID in  ({0}) ", orgIds);
                // The optional filter starts with "and", so it is appended directly after the last
                // condition.
                if (!string.IsNullOrWhiteSpace(strFilter))
                {
                    strSql.AppendLine(strFilter);
                }

                lstSqlObj.Add(strSql.ToString());
            }
        }

        /// <summary>
        /// 应收未收款合计
        /// </summary>
        private string GetReAmountTotalSql(Context ctx)
        {
            int localeId = ctx.UserLocale.LCID;
            StringBuilder strSql = new StringBuilder();
            // The settlement organisation is returned under the FPAYORGID alias because
            // GetQueryDataAmountTotal reads its key from that column for both receivable and
            // payable totals.
            strSql.AppendLine("select t1.FSETTLEORGID as FPAYORGID,  ");
            strSql.AppendLine(" t2.FName as FPayOrgName, t1.FCURRENCYID as FCurrencyID, t5.FName as FCurrencyName, t6.FSYSMBOL, ");
            // Each plan line is rounded to its currency's amount digits before summing; with two
            // digits, 12.3456 and 1.004 become 12.35 and 1.00, for a total of 13.35.
            strSql.AppendLine("sum(round(t1.FAr_NoReAmount,t6.FAMOUNTDIGITS)) as FAr_NoAmountTotal  ");
            strSql.AppendFormat("from {0} t1 ", strTable_From);
            strSql.AppendLine("inner join T_ORG_ORGANIZATIONS_L t2 on t1.FSETTLEORGID=t2.FORGID ");
            // The inner joins require a localized name for both organisations, the customer and
            // the currency; a row missing any of them is left out of the totals.
            strSql.AppendLine("inner join T_ORG_ORGANIZATIONS_L t3 on t1.FPAYORGID=t3.FORGID ");
            strSql.AppendLine("inner join T_BD_CUSTOMER_L t4 on t1.FCONTACTUNIT=t4.FCUSTID ");
            strSql.AppendLine("inner join t_bd_currency_l t5 on t1.FCURRENCYID=t5.FCURRENCYID ");
            strSql.AppendLine("inner join t_bd_currency t6 on t5.FCURRENCYID=t6.FCURRENCYID ");
            strSql.AppendFormat("Where t1.FType=1 and t5.FLOCALEID={0}  ", localeId);
            strSql.AppendFormat("      and t2.FLOCALEID={0}  ", localeId);
            strSql.AppendFormat("      and t3.FLOCALEID={0}  ", localeId);
            strSql.AppendFormat("      and t4.FLOCALEID={0}  ", localeId);
            // Grouping by settlement organisation and currency gives one row per pair, which
            // becomes one AmountType in the result.
            strSql.AppendLine(" Group by t2.FName,t1.FSETTLEORGID,t5.FName, t1.FCURRENCYID, t6.FSYSMBOL ");
            return strSql.ToString();
        }

        /// <summary>
        /// 应收未收款明细
        /// </summary>
        private string GetReAmountDetailSql(Context ctx, string strFilter)
        {
            int localeId = ctx.UserLocale.LCID;
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select t1.FSETTLEORGID as FSettOrgID,  ");
            // Grouping is by settlement organisation and bill number, so non-key columns are taken
            // with max; they are constant within one bill.
            strSql.AppendLine(" t2.FName as FSettOrgName, max(t1.FPAYORGID) as FPayOrgID, max(t3.FName) as FPayOrgName,  ");
            strSql.AppendLine(" max(t1.FCONTACTUNIT) as FCONTACTUNIT,  max(t4.FName) as FConTactName , ");
            strSql.AppendLine(" max(t5.FName) as FCurrencyName, max(t1.FCURRENCYID) as FCurrencyID, t1.FBillNo, max(t6.FSYSMBOL) FSYSMBOL, ");
            strSql.AppendLine(" max(t1.FDate) FDate, ");
            strSql.AppendLine(" max(t1.FENDDATE) FENDDATE , ");
            // Because the bill total repeats on every plan line, max returns it once while the
            // unreceived amounts are summed; a bill of 1000 with plan lines of 600 and 400, where
            // 100 of the first is written off, shows total 1000 and unreceived 900.
            strSql.AppendLine(" max(round(t1.FAr_TotalAmount,t6.FAMOUNTDIGITS)) as FAr_TotalAmount , ");
            strSql.AppendLine(" sum(round(t1.FAr_NoReAmount,t6.FAMOUNTDIGITS)) as FAr_NoReAmount , ");
            // This view shows no due amount, so the column is a constant 0 to fit the shared
            // detail mapping.
            strSql.AppendLine("  0 as FAr_DueAmount  ");
            strSql.AppendFormat("from {0} t1 ", strTable_From);
            strSql.AppendLine("inner join T_ORG_ORGANIZATIONS_L t2 on t1.FSETTLEORGID=t2.FORGID ");
            strSql.AppendLine("inner join T_ORG_ORGANIZATIONS_L t3 on t1.FPAYORGID=t3.FORGID ");
            strSql.AppendLine("inner join T_BD_CUSTOMER_L t4 on t1.FCONTACTUNIT=t4.FCUSTID ");
            strSql.AppendLine("inner join t_bd_currency_l t5 on t1.FCURRENCYID=t5.FCURRENCYID ");
            strSql.AppendLine("inner join t_bd_currency t6 on t5.FCURRENCYID=t6.FCURRENCYID ");
            strSql.AppendFormat("Where t1.FType=1 and t5.FLOCALEID={0}  ", localeId);
            strSql.AppendFormat("      and t2.FLOCALEID={0}  ", localeId);
            strSql.AppendFormat("      and t3.FLOCALEID={0}  ", localeId);
            strSql.AppendFormat("      and t4.FLOCALEID={0}  ", localeId);
            // The optional filter is placed before GROUP BY so that it limits plan lines, not
            // groups.
            if (!string.IsNullOrWhiteSpace(strFilter))
            {
                strSql.AppendLine(strFilter);
            }
            strSql.AppendLine(" Group by  t2.FName,t1.FSETTLEORGID,t1.FBillNo ");
            return strSql.ToString();
        }

        /// <summary>
        /// 到期未收款合计
        /// </summary>
        private string GetDueAmountTotalSql(Context ctx)
        {
            int localeId = ctx.UserLocale.LCID;
            StringBuilder strSql = new StringBuilder();
            // Same shape as the unreceived total, with the settlement organisation aliased as
            // FPAYORGID for the shared grouping code.
            strSql.AppendLine("select t1.FSETTLEORGID as FPAYORGID,  ");
            strSql.AppendLine(" t2.FName as FPayOrgName, t1.FCURRENCYID  as FCurrencyID, t5.FName as FCurrencyName, t6.FSYSMBOL,");
            strSql.AppendLine(" sum(round(t1.FAr_NoReAmount,t6.FAMOUNTDIGITS)) as FAr_NoAmountTotal ");
            strSql.AppendFormat("from {0} t1 ", strTable_From);
            strSql.AppendLine("inner join T_ORG_ORGANIZATIONS_L t2 on t1.FSETTLEORGID=t2.FORGID ");
            strSql.AppendLine("inner join T_ORG_ORGANIZATIONS_L t3 on t1.FPAYORGID=t3.FORGID ");
            strSql.AppendLine("inner join T_BD_CUSTOMER_L t4 on t1.FCONTACTUNIT=t4.FCUSTID ");
            strSql.AppendLine("inner join t_bd_currency_l t5 on t1.FCURRENCYID=t5.FCURRENCYID ");
            strSql.AppendLine("inner join t_bd_currency t6 on t5.FCURRENCYID=t6.FCURRENCYID ");
            strSql.AppendFormat("Where t1.FType=1 and t5.FLOCALEID={0} ", localeId);
            // Keeps only plan lines due before the start of tomorrow, that is due today or
            // earlier.
            strSql.AppendFormat("      and t1.FENDDATE < {0} ", strEnddate);
            strSql.AppendFormat("      and t2.FLOCALEID={0}  ", localeId);
            strSql.AppendFormat("      and t3.FLOCALEID={0}  ", localeId);
            strSql.AppendFormat("      and t4.FLOCALEID={0}  ", localeId);
            // One row per settlement organisation and currency with the unreceived amount of due
            // plan lines only.
            strSql.AppendLine("Group by t2.FName,t1.FSETTLEORGID,t5.FName,t1.FCURRENCYID, t6.FSYSMBOL ");
            return strSql.ToString();
        }

        /// <summary>
        /// 到期未收款明细
        /// </summary>
        private string GetDueAmountDetailSql(Context ctx, string strFilter)
        {
            int localeId = ctx.UserLocale.LCID;
            StringBuilder strSql = new StringBuilder();
            // One row per due plan line, with no grouping, so a bill with several due lines
            // appears several times.
            strSql.AppendLine("select t1.FSETTLEORGID as FSettOrgID,  ");
            strSql.AppendLine(" t2.FName as FSettOrgName, t1.FPAYORGID as FPayOrgID, t3.FName as FPayOrgName,  ");
            strSql.AppendLine(" t1.FCONTACTUNIT as FCONTACTUNIT,  t4.FName as FConTactName , ");
            strSql.AppendLine(" t5.FName as FCurrencyName, t1.FCURRENCYID as FCurrencyID, t1.FBillNo, t6.FSYSMBOL, ");
            strSql.AppendLine(" t1.FDate,t1.FENDDATE, ");
            // The bill total is not shown in this view and is returned as 0.
            strSql.AppendLine(" 0 as FAr_TotalAmount, ");
            strSql.AppendLine(" round(t1.FAr_NoReAmount,t6.FAMOUNTDIGITS) as FAr_NoReAmount , ");
            strSql.AppendLine(" round(t1.FAr_DueAmount,t6.FAMOUNTDIGITS) as FAr_DueAmount ");
            strSql.AppendFormat("from {0} t1 ", strTable_From);
            strSql.AppendLine("inner join T_ORG_ORGANIZATIONS_L t2 on t1.FSETTLEORGID=t2.FORGID ");
            strSql.AppendLine("inner join T_ORG_ORGANIZATIONS_L t3 on t1.FPAYORGID=t3.FORGID ");
            strSql.AppendLine("inner join T_BD_CUSTOMER_L t4 on t1.FCONTACTUNIT=t4.FCUSTID ");
            strSql.AppendLine("inner join t_bd_currency_l t5 on t1.FCURRENCYID=t5.FCURRENCYID ");
            strSql.AppendLine("inner join t_bd_currency t6 on t5.FCURRENCYID=t6.FCURRENCYID ");
            strSql.AppendFormat("Where t1.FType=1 and t5.FLOCALEID={0} ", localeId);
            // Same cut-off as the due total, so the detail rows add up to that total for the same
            // organisation and currency.
            strSql.AppendFormat("      and t1.FENDDATE < {0} ", strEnddate);
            strSql.AppendFormat("      and t2.FLOCALEID={0}  ", localeId);
            strSql.AppendFormat("      and t3.FLOCALEID={0}  ", localeId);
            strSql.AppendFormat("      and t4.FLOCALEID={0}  ", localeId);
            if (!string.IsNullOrWhiteSpace(strFilter))
            {
                strSql.AppendLine(strFilter);
            }
            // Rows are ordered by paying organisation name, then id, then bill number, and the
            // caller keeps that order.
            strSql.AppendLine(" order by  t3.FName,t1.FPAYORGID,t1.FBillNo ");
            return strSql.ToString();
        }

        /// <summary>
        /// 付款申请单写入临时表
        /// </summary>
        private void GetPayAmountSql(List<string> lstSqlObj, List<long> lstTmpOrgLst, string strFilter)
        {
            // With no qualifying organisation no statement is added, so no payment rows are
            // loaded.
            if (lstTmpOrgLst.Count > 0)
            {
                StringBuilder strSql = new StringBuilder();
                TableFieldTuples fieldTuples = new TableFieldTuples();
                // Payment-application rows are tagged with FType 2, which every payable query
                // filters on.
                fieldTuples.Add("FType", "2 as FType");
                fieldTuples.Add("FSETTLEORGID", "t1.FSETTLEORGID");
                fieldTuples.Add("FPAYORGID", "t1.FPAYORGID");
                // The contact unit's type is stored so that the payable detail query can join the
                // contact name view on both id and type.
                fieldTuples.Add("FCONTACTType", "t1.FCONTACTUNITTYPE");
                fieldTuples.Add("FCONTACTUNIT", "t1.FCONTACTUNIT");
                fieldTuples.Add("FCURRENCYID", "t1.FCURRENCYID");
                fieldTuples.Add("FBILLNO", "t1.FBILLNO");
                fieldTuples.Add("FDate", "t1.FDate");
                fieldTuples.Add("FENDDATE", "t2.FENDDATE");
                // The expected payment date of each entry is kept as the application's payment
                // date.
                fieldTuples.Add("FAp_AppPayDATE", "t2.FEXPECTPAYDATE as FAp_AppPayDATE ");
                fieldTuples.Add("FAp_AppPayAmount", "isnull(t2.FAPPLYAMOUNTFOR,0) as FAp_AppPayAmount");
                // Unpaid amount is the applied amount minus the amount already linked to payments;
                // an entry of 500 with 200 linked gives 300.
                fieldTuples.Add("FAp_NoPayAmount", "isnull(T2.FAPPLYAMOUNTFOR,0) - isnull(T2.FRELATEPAYAMOUNT,0) as FAp_NoPayAmount");

                string orgIds = string.Join(",", lstTmpOrgLst);
                strSql.AppendFormat("Insert Into {0}({1}) ", tmpTable_ReBillAmtType, fieldTuples.Table1Fields);
                strSql.AppendFormat("SELECT {0} ", fieldTuples.Table2Fields);
                strSql.AppendLine("from T_CN_PAYAPPLY t1 ");
                strSql.AppendLine("inner join T_CN_PAYAPPLYENTRY t2 on t1.FID=t2.FID ");
                // Only payment applications with document status 'C' are loaded.
                strSql.AppendLine("Where t1.FDOCUMENTSTATUS ='C'");
                // Entries expected to be paid after today are left out, so the payable figures
                // cover what is payable up to today.
                strSql.AppendFormat("      and t2.FEXPECTPAYDATE < {0} ", strEnddate);
                // Payment applications are selected by paying organisation, unlike receivables,
                // which use the settlement organisation.
                strSql.AppendFormat("      and t1.FPAYORGID in  ({0}) ", orgIds);
                if (!string.IsNullOrWhiteSpace(strFilter))
                {
                    strSql.AppendLine(strFilter);
                }

                lstSqlObj.Add(strSql.ToString());
            }
        }

        /// <summary>
        /// 未付款金额合计
        /// </summary>
        private string GetPayAmountTotalSql(Context ctx)
        {
            int localeId = ctx.UserLocale.LCID;
            StringBuilder strSql = new StringBuilder();
            // Payable totals are keyed by the paying organisation, and rows are counted once per
            // entry.
            strSql.AppendLine("select t1.FPAYORGID as FPAYORGID,  ");
            strSql.AppendLine(" t3.FName as FPayOrgName,t5.FName as FCurrencyName,  t1.FCURRENCYID  as FCurrencyID, t6.FSYSMBOL, ");
            // Each entry's unpaid amount is rounded to its currency's digits before being summed.
            strSql.AppendLine("sum(round(t1.FAp_NoPayAmount,t6.FAMOUNTDIGITS)) as FAp_NoPayAmountTotal  ");
            strSql.AppendFormat("from {0} t1 ", strTable_From);
            // Both organisations need a name row in the user's locale; there is no contact join,
            // so rows are not dropped for a missing contact name.
            strSql.AppendLine("inner join T_ORG_ORGANIZATIONS_L t2 on t1.FSETTLEORGID=t2.FORGID ");
            strSql.AppendLine("inner join T_ORG_ORGANIZATIONS_L t3 on t1.FPAYORGID=t3.FORGID ");
            strSql.AppendLine("inner join t_bd_currency_l t5 on t1.FCURRENCYID=t5.FCURRENCYID ");
            strSql.AppendLine("inner join t_bd_currency t6 on t5.FCURRENCYID=t6.FCURRENCYID ");
            strSql.AppendFormat("Where t1.FType=2 and t5.FLOCALEID={0}  ", localeId);
            strSql.AppendFormat("      and t2.FLOCALEID={0}  ", localeId);
            strSql.AppendFormat("      and t3.FLOCALEID={0}  ", localeId);
            // One row per paying organisation and currency, which GetQueryPayAmountTypeTotal turns
            // into one AmountType.
            strSql.AppendLine(" Group by t3.FName,t1.FPAYORGID, t5.FName,t1.FCURRENCYID , t6.FSYSMBOL ");
            return strSql.ToString();
        }

        /// <summary>
        /// 待付款单据数合计
        /// </summary>
        private string GetPayRecordTotalSql(Context ctx)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select t1.FPAYORGID as FPAYORGID ,t2.FName as FPayOrgName, ");
            // Counts entry rows with a non-null bill number, so an application with two open
            // entries adds two to its organisation's count.
            strSql.AppendLine("      count(t1.FBillNo) as FPayAmountRecord ");
            strSql.AppendFormat("from {0} t1 ", strTable_From);
            strSql.AppendLine(" inner join T_ORG_ORGANIZATIONS_L t2 on t1.FPAYORGID=t2.FORGID ");
            // Fully paid entries, whose unpaid amount is 0, are not counted.
            strSql.AppendFormat("Where t1.FAp_NoPayAmount<>0 and t1.FType=2 and t2.FLOCALEID={0}  ", ctx.UserLocale.LCID);
            strSql.AppendLine(" Group by t2.FName,t1.FPAYORGID");
            return strSql.ToString();
        }

        /// <summary>
        /// 付款申请明细
        /// </summary>
        private string GetPayRecotdDetailSql(Context ctx, string strFilter)
        {
            int localeId = ctx.UserLocale.LCID;
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select t1.FSETTLEORGID as FSettOrgID,  ");
            strSql.AppendLine(" t2.FName as FSettOrgName, t1.FPAYORGID as FPayOrgID, t3.FName as FPayOrgName,  ");
            // The contact name comes from a view matched on both contact id and stored contact
            // type.
            strSql.AppendLine(" t1.FCONTACTUNIT as FCONTACTUNIT,  t4.FName as FConTactName, ");
            strSql.AppendLine(" t5.FName as FCurrencyName, t1.FCURRENCYID as FCurrencyID, t1.FBillNo,t6.FSYSMBOL, ");
            strSql.AppendLine(" t1.FDate,t1.FENDDATE, ");
            // Amounts are rounded to the currency's amount digits, the same rounding the payable
            // totals use.
            strSql.AppendLine(" round(t1.FAp_NoPayAmount,t6.FAMOUNTDIGITS) as FAp_NoPayAmount , ");
            strSql.AppendLine(" t1.FAp_AppPayDATE,round(t1.FAp_AppPayAmount,t6.FAMOUNTDIGITS) as FAp_AppPayAmount ");
            strSql.AppendFormat("from {0} t1 ", strTable_From);
            strSql.AppendLine("inner join T_ORG_ORGANIZATIONS_L t2 on t1.FSETTLEORGID=t2.FORGID ");
            strSql.AppendLine("inner join T_ORG_ORGANIZATIONS_L t3 on t1.FPAYORGID=t3.FORGID ");
            // Both the contact unit id and its form type must match a row in the view, so a
            // payment row with an empty contact type finds no name and is left out.
            strSql.AppendLine("inner join V_FIN_CONTACTTYPE_L t4 on t1.FCONTACTUNIT=t4.fitemid and t1.FCONTACTType=t4.fformid ");
            strSql.AppendLine("inner join t_bd_currency_l t5 on t1.FCURRENCYID=t5.FCURRENCYID ");
            strSql.AppendLine("inner join t_bd_currency t6 on t5.FCURRENCYID=t6.FCURRENCYID ");
            // Only entries with an unpaid amount remain, matching the rows counted by
            // GetPayRecordTotalSql.
            strSql.AppendFormat("Where t1.FAp_NoPayAmount<>0 and t1.FType=2 and t5.FLOCALEID={0}  ", localeId);
            // The optional filter begins with "and", so it can sit before the locale conditions
            // that follow.
            if (!string.IsNullOrWhiteSpace(strFilter))
            {
                strSql.AppendLine(strFilter);
            }
            strSql.AppendFormat("      and t2.FLOCALEID={0}  ", localeId);
            strSql.AppendFormat("      and t3.FLOCALEID={0}  ", localeId);
            strSql.AppendFormat("      and t4.FLOCALEID={0}  ", localeId);
            // Rows are ordered by paying organisation name, then id, then bill number.
            strSql.AppendLine(" order by t3.FName,t1.FPAYORGID, t1.FBillNo ");
            return strSql.ToString();
        }

    }
}
