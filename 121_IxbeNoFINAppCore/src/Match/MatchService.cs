// IxbeNo.FIN.App.Core.Match.MatchService (part 121, written from its only caller, 049's TimelyMatchService):
// the AR/AP match engine's timed run, only the members called. It is driven by the match set-up tables that 077's entities map:
// T_AP_MatchConfig (a bill form in a match type: FBILLFROMID, FMATCHFIELDNAME, FISEXPENSEBILL, FAMOUNTDIR, FUPDATEFIELD) with
// T_AP_MatchConfigEntry (FFIELDID -> T_AP_FieldConfig.FNUMBER, the match-row column; FFIELDKEY, the form's field key that
// fills it; FDEFLUTEVALUE when the form has no such field), the scheme T_AP_MatchScheme (FMatchSchemeID) with its allowed match
// bills T_AP_MatchSchemeEntry (FMATCHBILLID, FISALLOW) and must-match fields t_AP_MustMatchEntry (FFIELDID, FMUSTMATCH), the
// debit/credit pairs T_AP_MatchBillEntry (FDEBITMATCHBILLID, FCREDITMATCHBILLID, FISALLOWMATCH); a run holds its organisation
// in T_AP_MatchControl (FMatchType, FOrgId) and writes its records into the match-log tables of the match type.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.FIN.Core.Match.Object;
using IxbeNo.FIN.Core.Parameters;

namespace IxbeNo.FIN.App.Core.Match
{
    /// <summary>
    /// Runs a timed AR/AP match for one settlement organisation. GetTimelyBillData reads the open
    /// rows of a bill form through the field map of each bill configuration and wraps each as
    /// MatchBillData with its unwritten amount. TimelyMatch takes one or more such sets, holds the
    /// organisation with a T_AP_MatchControl row, matches debit against credit bills for each
    /// scheme-allowed pair within groups of equal must-match values, writes a log head with entry
    /// lines per group, writes amounts and status back into the bill tables and finally releases
    /// the hold, which SpecialNetworkControl checks for.
    /// </summary>
    public class MatchService
    {
        // Columns of a match row (MatchBillData.FieldValues). Those a bill form fills come from its field map.
        private static readonly string[] TextColumns = { "FFromId", "FMatchFieldName", "FIsExpenseBill", "FAmountDir", "FWRITTENOFFSTATUS", "FTheIsMatch", "FCONTACTUNITTYPE", "FSRCBILLNO" };
        /// <summary>
        /// Together with FDATE these three lists are every property of the row type that RowType
        /// builds: text as string, ids as long, amounts as decimal. A field-map column not listed
        /// here is skipped when a row is filled.
        /// </summary>
        private static readonly string[] IdColumns = { "FID", "FSRCBILLID", "FSRCROWID", "FSETTLEORGID", "FCONTACTUNIT", "FCURRENCYID" };
        private static readonly string[] AmountColumns = { "FMatchAmount", "FMaxMatchAmount", "FJOINAMOUNT", "FWriteMatchAmount", "FNOTMatchAmount", "FTheMatchAmount", "FHadMatchAmountFor", "FMatchNoTaxAmount", "FEXCHANGERATE" };

        /// <summary>
        /// Built on first use by RowType and then shared by every instance and call.
        /// </summary>
        private static DynamicObjectType _rowType;

        /// <summary>
        /// For each organisation, whether a match run of one of the match types holds it (a row in T_AP_MatchControl).
        /// </summary>
        public Dictionary<long, bool> SpecialNetworkControl(Context ctx, List<long> orgIds, string[] matchTypes)
        {
            // Every distinct organisation starts as false, so organisations without a control row
            // still appear in the result.
            Dictionary<long, bool> result = new Dictionary<long, bool>();
            foreach (long orgId in orgIds.Distinct())
            {
                result[orgId] = false;
            }
            // With no organisations or no match types there is nothing to query and every entry
            // stays false.
            if (result.Count == 0 || matchTypes == null || matchTypes.Length == 0)
            {
                return result;
            }
            List<SqlParam> paras = new List<SqlParam>();
            // Both lists go into one parameter collection; the prefixes keep their names apart,
            // e.g. @Org0,@Org1 and @Type0.
            string orgNames = ParamList(paras, "@Org", result.Keys.Cast<object>(), KDDbType.Int64);
            string typeNames = ParamList(paras, "@Type", matchTypes.Cast<object>(), KDDbType.String);
            string sql = string.Format("SELECT DISTINCT FORGID FROM T_AP_MatchControl WHERE FORGID IN ({0}) AND FMATCHTYPE IN ({1})", orgNames, typeNames);
            foreach (DynamicObject row in DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, paras.ToArray()))
            {
                // Any control row for one of the types marks the organisation as held.
                result[Convert.ToInt64(row["FORGID"])] = true;
            }
            return result;
        }

        /// <summary>
        /// The open bill rows of the selected bill form in the match type for the settlement organisation, that pass the filter
        /// scheme's filter: one match object per bill row, keyed by its row id.
        /// </summary>
        public Dictionary<long, MatchBillData> GetTimelyBillData(Context ctx, MatchParameters matchPara, FilterParameter filterPara)
        {
            Dictionary<long, MatchBillData> result = new Dictionary<long, MatchBillData>();
            // Only audited ('C') and not forbidden ('A') configurations of the form and match type
            // are used. Each runs its own query, and a later configuration's row replaces an
            // earlier one with the same entry id in the result.
            DynamicObjectCollection configs = DBUtils.ExecuteDynamicObject(ctx,
                @"SELECT FID, FBILLFROMID, FMATCHFIELDNAME, FISEXPENSEBILL, FAMOUNTDIR FROM T_AP_MatchConfig
 WHERE FBILLFROMID = @FormId AND FMATCHTYPE = @MatchType AND FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A'",
                null, null, CommandType.Text,
                new SqlParam("@FormId", KDDbType.String, matchPara.SelectBillFromId), new SqlParam("@MatchType", KDDbType.String, matchPara.MatchType));
            foreach (DynamicObject config in configs)
            {
                long configId = Convert.ToInt64(config["FID"]);
                Dictionary<string, DynamicObject> fieldMap = GetFieldMap(ctx, configId);
                // keyed holds the match-row columns that the form fills from one of its own
                // fields; mapped columns without a field key take their default value instead.
                List<string> keyed = fieldMap.Where(f => !string.IsNullOrWhiteSpace(Convert.ToString(f.Value["FFIELDKEY"]))).Select(f => f.Key).ToList();

                QueryBuilderParemeter para = new QueryBuilderParemeter();
                para.FormId = matchPara.SelectBillFromId;
                // The bill id is always selected as FSRCBILLID, and each keyed field is aliased to
                // its match-row column name, so the results are read by column name below.
                para.SelectItems = new List<SelectorItemInfo> { new SelectorItemInfo("FID as FSRCBILLID") };
                foreach (string column in keyed)
                {
                    para.SelectItems.Add(new SelectorItemInfo(Convert.ToString(fieldMap[column]["FFIELDKEY"]).Trim() + " as " + column));
                }
                List<string> filters = new List<string>();
                if (!string.IsNullOrWhiteSpace(filterPara.FilterString))
                {
                    // Parentheses keep any OR inside the filter scheme's condition from escaping
                    // the ANDs added after it.
                    filters.Add("(" + filterPara.FilterString + ")");
                }
                // The settlement-organisation and isolation conditions are added only when the
                // configuration maps FSETTLEORGID to a field.
                string orgKey = FieldKey(fieldMap, "FSETTLEORGID");
                if (orgKey != null)
                {
                    filters.Add(orgKey + " = @SettOrgId");
                    para.SqlParams.Add(new SqlParam("@SettOrgId", KDDbType.Int64, matchPara.SettOrgId));
                    // filterOrgList is a comma-separated id list; "101, 102" adds "field IN
                    // (@IsoOrg0,@IsoOrg1)". An entry that is not a number makes Convert.ToInt64
                    // throw.
                    List<long> isolation = (matchPara.filterOrgList ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => Convert.ToInt64(s.Trim())).ToList();
                    if (isolation.Count > 0)
                    {
                        filters.Add(orgKey + " IN (" + ParamList(para.SqlParams, "@IsoOrg", isolation.Cast<object>(), KDDbType.Int64) + ")");
                    }
                }
                string statusKey = FieldKey(fieldMap, "FWRITTENOFFSTATUS");
                if (statusKey != null)
                {
                    // Fully written-off bills ('C') are left out when the form has a status field.
                    filters.Add(statusKey + " <> 'C'");
                }
                para.FilterClauseWihtKey = string.Join(" AND ", filters);
                string dateKey = FieldKey(fieldMap, "FDATE");
                if (dateKey != null)
                {
                    // Bills come back oldest first when a date field is mapped.
                    para.OrderByClauseWihtKey = dateKey;
                }

                foreach (DynamicObject bill in QueryServiceHelper.GetDynamicObjectCollection(ctx, para))
                {
                    DynamicObject row = new DynamicObject(RowType);
                    foreach (KeyValuePair<string, DynamicObject> field in fieldMap)
                    {
                        // Map columns that the row type does not define are ignored.
                        if (!row.DynamicObjectType.Properties.Contains(field.Key))
                        {
                            continue;
                        }
                        // Keyed columns come from the query result; the others take the
                        // configuration's default text, which SetColumn converts, a blank becoming
                        // 0 in numeric columns.
                        object value = keyed.Contains(field.Key) ? bill[field.Key] : field.Value["FDEFLUTEVALUE"];
                        SetColumn(row, field.Key, value);
                    }
                    SetColumn(row, "FSRCBILLID", bill["FSRCBILLID"]);
                    if (!keyed.Contains("FSRCROWID"))
                    {
                        // A bill matched as a whole: its row is the bill (MatchBillData.EntryId does the same for 0).
                        row["FSRCROWID"] = row["FSRCBILLID"];
                    }
                    // A rate of 1 is used only when the configuration has no FEXCHANGERATE entry
                    // at all; a listed entry, keyed or not, supplies the value.
                    if (!keyed.Contains("FEXCHANGERATE") && !fieldMap.ContainsKey("FEXCHANGERATE"))
                    {
                        row["FEXCHANGERATE"] = 1m;
                    }
                    // The configuration's id and settings overwrite whatever the field map put in
                    // these columns; FIsExpenseBill is normalised to "1" or "0".
                    row["FID"] = configId;
                    row["FFromId"] = matchPara.SelectBillFromId;
                    row["FMatchFieldName"] = Convert.ToString(config["FMATCHFIELDNAME"]);
                    row["FIsExpenseBill"] = Convert.ToString(config["FISEXPENSEBILL"]).Trim() == "1" ? "1" : "0";
                    row["FAmountDir"] = Convert.ToString(config["FAMOUNTDIR"]);
                    // Open part of the bill: its amount less what the earlier matches wrote off.
                    decimal amount = (decimal)row["FMatchAmount"];
                    decimal written = (decimal)row["FWriteMatchAmount"];
                    // Example: amount 1000 with 400 written off gives an open 600, status B and
                    // FTheIsMatch "1"; with nothing written the status is A; with 1000 written the
                    // status is C, FTheIsMatch "0" and the open amount is 0.
                    row["FMaxMatchAmount"] = amount;
                    row["FJOINAMOUNT"] = written;
                    row["FNOTMatchAmount"] = amount - written;
                    row["FHadMatchAmountFor"] = written;
                    row["FWRITTENOFFSTATUS"] = written == 0m ? "A" : (Math.Abs(written) >= Math.Abs(amount) ? "C" : "B");
                    row["FTheIsMatch"] = Math.Abs(amount) > Math.Abs(written) ? "1" : "0";

                    MatchBillData data = MatchBillData.Create(row, true);
                    data.IsWriteAmount = true;
                    data.StrCtx = ctx;
                    // Only rows with a non-zero unwritten amount are kept, so fully written-off
                    // bills never reach matching.
                    if (data.NoWriteMatchAmount != 0m)
                    {
                        result[data.EntryId] = data;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Matches the bills of the sets against each other as the selected scheme allows (debit against credit bill
        /// configuration, equal contact unit, currency and must-match fields, oldest first), writes one match record per
        /// matched group and the written-off amounts back to the bills. The settlement organisation is held meanwhile.
        /// </summary>
        public IOperationResult TimelyMatch(Context ctx, MatchParameters matchPara, List<Dictionary<long, MatchBillData>> matchBillDatas)
        {
            IOperationResult result = new OperationResult();
            string matchType = matchPara.MatchType;
            long orgId = matchPara.SettOrgId;
            // If a control row already holds this organisation for the match type, the run ends
            // with a failed result and writes nothing.
            if (SpecialNetworkControl(ctx, new List<long> { orgId }, new[] { matchType })[orgId])
            {
                result.IsSuccess = false;
                result.OperateResult.Add(new OperateResult { Message = string.Format("Settlement organisation {0} is being matched.", orgId), SuccessStatus = false });
                return result;
            }
            // LogTables is resolved before the hold is taken, so an unknown match type throws
            // without leaving a control row behind.
            string[] logTables = LogTables(matchType);
            // The control row marks the organisation as held; the finally block below deletes it
            // whether matching succeeds or throws.
            long controlId = NextId(ctx, "T_AP_MatchControl", "FID");
            DBUtils.Execute(ctx, "INSERT INTO T_AP_MatchControl (FID, FMATCHTYPE, FORGID, FCOMPUTEID) VALUES (@FID, @MatchType, @OrgId, @ComputeId)",
                new SqlParam("@FID", KDDbType.Int64, controlId), new SqlParam("@MatchType", KDDbType.String, matchType),
                new SqlParam("@OrgId", KDDbType.Int64, orgId), new SqlParam("@ComputeId", KDDbType.String, Guid.NewGuid().ToString("N")));
            try
            {
                // Every bill row once, whichever set brought it.
                Dictionary<string, MatchBillData> bills = new Dictionary<string, MatchBillData>();
                foreach (Dictionary<long, MatchBillData> set in matchBillDatas)
                {
                    foreach (MatchBillData bill in set.Values)
                    {
                        // Keyed by form id and entry id, so a bill row brought by two sets is kept
                        // once, the later set's object replacing the earlier one.
                        bills[bill.FromId + "|" + bill.EntryId] = bill;
                    }
                }
                // Only the first selected scheme is used; with none, the scheme id is 0.
                long schemeId = matchPara.SelectedSchemeId == null || matchPara.SelectedSchemeId.Count == 0 ? 0L : Convert.ToInt64(matchPara.SelectedSchemeId[0]);
                // Contact unit type, contact unit and currency always have to agree; the scheme's
                // must-match fields are added case-insensitively and without repeats.
                List<string> mustFields = new List<string> { "FCONTACTUNITTYPE", "FCONTACTUNIT", "FCURRENCYID" };
                foreach (DynamicObject row in DBUtils.ExecuteDynamicObject(ctx,
                    @"SELECT FC.FNUMBER FROM t_AP_MustMatchEntry M INNER JOIN T_AP_FieldConfig FC ON M.FFIELDID = FC.FID
 WHERE M.FMATCHSCHEMEID = @SchemeId AND M.FMUSTMATCH = '1'", null, null, CommandType.Text, new SqlParam("@SchemeId", KDDbType.Int64, schemeId)))
                {
                    string column = Convert.ToString(row["FNUMBER"]).Trim();
                    if (!mustFields.Contains(column, StringComparer.OrdinalIgnoreCase))
                    {
                        mustFields.Add(column);
                    }
                }
                // Allowed debit/credit configuration pairs are handled in scheme-entry and
                // bill-entry sequence, and a bill may take part in more than one pair.
                DynamicObjectCollection pairs = DBUtils.ExecuteDynamicObject(ctx,
                    @"SELECT BE.FDEBITMATCHBILLID, BE.FCREDITMATCHBILLID FROM T_AP_MatchSchemeEntry SE
 INNER JOIN T_AP_MatchBillEntry BE ON SE.FMATCHBILLID = BE.FID
 WHERE SE.FMATCHSCHEMEID = @SchemeId AND SE.FISALLOW = '1' AND BE.FISALLOWMATCH = '1'
 ORDER BY SE.FSEQID, BE.FSEQID", null, null, CommandType.Text, new SqlParam("@SchemeId", KDDbType.Int64, schemeId));

                List<MatchBillData> touched = new List<MatchBillData>();
                // One server time stamps every log head of the run.
                DateTime now = TimeServiceHelper.GetSystemDateTime(ctx);
                foreach (DynamicObject pair in pairs)
                {
                    long debitConfig = Convert.ToInt64(pair["FDEBITMATCHBILLID"]);
                    long creditConfig = Convert.ToInt64(pair["FCREDITMATCHBILLID"]);
                    // The grouping key joins the must-match values with '|', a column the row type
                    // lacks counting as empty; unit type "BD_Customer", unit 1001 and currency 1
                    // give "BD_Customer|1001|1". Only bills in the same group are matched against
                    // each other.
                    var groups = bills.Values.Where(b => b.BillConfigId == debitConfig || b.BillConfigId == creditConfig)
                        .GroupBy(b => string.Join("|", mustFields.Select(f => b.FieldValues.DynamicObjectType.Properties.Contains(f) ? Convert.ToString(b.FieldValues[f]) : string.Empty)));
                    foreach (var group in groups)
                    {
                        // Both sides are taken oldest first, a row without a bill date counting as
                        // the earliest, then by bill id.
                        List<MatchBillData> debits = group.Where(b => b.BillConfigId == debitConfig).OrderBy(BillDate).ThenBy(b => b.BillId).ToList();
                        List<MatchBillData> credits = group.Where(b => b.BillConfigId == creditConfig).OrderBy(BillDate).ThenBy(b => b.BillId).ToList();
                        List<KeyValuePair<MatchBillData, decimal>> lines = new List<KeyValuePair<MatchBillData, decimal>>();
                        int d = 0, c = 0;
                        while (d < debits.Count && c < credits.Count)
                        {
                            MatchBillData debit = debits[d];
                            MatchBillData credit = credits[c];
                            // Each step matches the smaller of the two open amounts by absolute
                            // value, signed by each bill's own direction: a debit open 500 and a
                            // credit open -300 give 300, adding +300 to the debit and -300 to the
                            // credit.
                            decimal amount = Math.Min(Math.Abs(debit.NoWriteMatchAmount), Math.Abs(credit.NoWriteMatchAmount));
                            if (amount != 0m)
                            {
                                debit.AddTheMatchAmount(Math.Sign(debit.NoWriteMatchAmount) * amount);
                                // The line keeps TheMatchAmount as it reads right after the
                                // addition.
                                lines.Add(new KeyValuePair<MatchBillData, decimal>(debit, debit.TheMatchAmount));
                                credit.AddTheMatchAmount(Math.Sign(credit.NoWriteMatchAmount) * amount);
                                lines.Add(new KeyValuePair<MatchBillData, decimal>(credit, credit.TheMatchAmount));
                            }
                            // A side moves on once its open amount is 0, and both move on when
                            // both reach 0. The amount == 0 terms cover a bill already at 0 when
                            // it is reached, so every pass advances at least one side.
                            if (debit.NoWriteMatchAmount == 0m || amount == 0m && Math.Abs(debit.NoWriteMatchAmount) <= Math.Abs(credit.NoWriteMatchAmount))
                            {
                                d++;
                            }
                            if (credit.NoWriteMatchAmount == 0m || amount == 0m && Math.Abs(credit.NoWriteMatchAmount) < Math.Abs(debit.NoWriteMatchAmount))
                            {
                                c++;
                            }
                        }
                        // A group where nothing matched writes no record.
                        if (lines.Count == 0)
                        {
                            continue;
                        }
                        // One log head per group, with one entry line per step and side.
                        WriteRecord(ctx, logTables, matchPara, now, lines);
                        // touched gets each bill once, so the write-back after all pairs updates
                        // each bill a single time.
                        touched.AddRange(lines.Select(l => l.Key).Where(b => !touched.Contains(b)));
                        MatchBillData first = lines[0].Key;
                        // The message lists the group's bill numbers and the sum of its debit line
                        // values, under the first line's bill.
                        result.OperateResult.Add(new OperateResult
                        {
                            Number = first.BillNo,
                            Name = first.FromId,
                            Message = string.Format("{0}: {1} matched.", string.Join(", ", lines.Select(l => l.Key.BillNo).Distinct()),
                                lines.Where(l => l.Key.BillConfigId == debitConfig).Sum(l => l.Value)),
                            SuccessStatus = true
                        });
                    }
                }
                // IsSuccess is set only after the write-back returns; an exception leaves it unset
                // and propagates once the finally block has run.
                WriteBack(ctx, touched);
                result.IsSuccess = true;
            }
            finally
            {
                // Releases the hold taken above, also when matching throws.
                DBUtils.Execute(ctx, "DELETE FROM T_AP_MatchControl WHERE FID = @FID", new SqlParam("@FID", KDDbType.Int64, controlId));
            }
            return result;
        }

        private static DateTime BillDate(MatchBillData bill)
        {
            object value;
            // A missing or non-date FDATE sorts as the earliest date.
            return bill.FieldValues.TryGetValue("FDATE", out value) && value is DateTime ? (DateTime)value : DateTime.MinValue;
        }

        // Head and entry tables of the match records of a match type (1 AP payment match, 3 AR receipt match).
        private static string[] LogTables(string matchType)
        {
            switch (matchType)
            {
                case "1": return new[] { "T_AP_PAYMATCHLOG", "T_AP_PAYMATCHLOGENTRY" };
                case "3": return new[] { "T_AR_RECMACTHLOG", "T_AR_RECMACTHLOGENTRY" };
                // Any other match type throws a business exception.
                default: throw new KDBusinessException("", string.Format("Match type {0} has no timed match.", matchType));
            }
        }

        private static void WriteRecord(Context ctx, string[] logTables, MatchParameters matchPara, DateTime now, List<KeyValuePair<MatchBillData, decimal>> lines)
        {
            // The head id is the head table's largest FID plus one; entry ids start at the entry
            // table's largest FENTRYID plus one and count up per line.
            long headId = NextId(ctx, logTables[0], "FID");
            DBUtils.Execute(ctx, "INSERT INTO " + logTables[0] + " (FID, FSETTLEORGID, FMATCHMETHODID, FCREATORID, FCREATEDATE, FISJOINMATCH) VALUES (@FID, @OrgId, @MethodId, @UserId, @Now, '0')",
                new SqlParam("@FID", KDDbType.Int64, headId), new SqlParam("@OrgId", KDDbType.Int64, matchPara.SettOrgId),
                new SqlParam("@MethodId", KDDbType.Int64, matchPara.MatchMethodID), new SqlParam("@UserId", KDDbType.Int64, matchPara.UserId),
                new SqlParam("@Now", KDDbType.DateTime, now));
            long entryId = NextId(ctx, logTables[1], "FENTRYID");
            int seq = 1;
            foreach (KeyValuePair<MatchBillData, decimal> line in lines)
            {
                MatchBillData bill = line.Key;
                // The local amount is the line amount times the bill's exchange rate rounded to 2
                // places, e.g. 300 at rate 7.1234 gives 2137.02; the status written is the bill's
                // MatchState at that moment.
                DBUtils.Execute(ctx, "INSERT INTO " + logTables[1] + @" (FENTRYID, FID, FSEQ, FBILLCONFIGID, FSOURCEFROMID, FSRCBILLID, FSRCBILLNO, FSRCROWID,
 FCONTACTUNITTYPE, FCONTACTUNIT, FCURRENCYID, FCURWRITTENOFFAMOUNTFOR, FCURWRITTENOFFAMOUNT, FWRITTENOFFSTATUS)
 VALUES (@EntryId, @FID, @Seq, @ConfigId, @FromId, @BillId, @BillNo, @RowId, @UnitType, @Unit, @CurrencyId, @Amount, @AmountLocal, @Status)",
                    new SqlParam("@EntryId", KDDbType.Int64, entryId++), new SqlParam("@FID", KDDbType.Int64, headId), new SqlParam("@Seq", KDDbType.Int32, seq++),
                    new SqlParam("@ConfigId", KDDbType.Int64, bill.BillConfigId), new SqlParam("@FromId", KDDbType.String, bill.FromId),
                    new SqlParam("@BillId", KDDbType.Int64, bill.BillId), new SqlParam("@BillNo", KDDbType.String, bill.BillNo),
                    new SqlParam("@RowId", KDDbType.Int64, bill.EntryId), new SqlParam("@UnitType", KDDbType.String, bill.ContactsType),
                    new SqlParam("@Unit", KDDbType.Int64, bill.Contacts), new SqlParam("@CurrencyId", KDDbType.Int64, Convert.ToInt64(bill.FieldValues["FCURRENCYID"])),
                    new SqlParam("@Amount", KDDbType.Decimal, line.Value), new SqlParam("@AmountLocal", KDDbType.Decimal, Math.Round(line.Value * bill.FExchangeRate, 2)),
                    new SqlParam("@Status", KDDbType.String, bill.MatchState));
            }
        }

        // The matched amounts into the bills: the configuration's update field (FUPDATEFIELD) and the mapped status field.
        private static void WriteBack(Context ctx, List<MatchBillData> bills)
        {
            // Configurations and form metadata are cached for the call, so each is loaded once
            // however many bills share it; a missing configuration row is cached as null.
            Dictionary<long, DynamicObject> configs = new Dictionary<long, DynamicObject>();
            Dictionary<string, BusinessInfo> infos = new Dictionary<string, BusinessInfo>();
            foreach (MatchBillData bill in bills)
            {
                DynamicObject config;
                if (!configs.TryGetValue(bill.BillConfigId, out config))
                {
                    DynamicObjectCollection rows = DBUtils.ExecuteDynamicObject(ctx, "SELECT FUPDATEFIELD FROM T_AP_MatchConfig WHERE FID = @FID", null, null, CommandType.Text,
                        new SqlParam("@FID", KDDbType.Int64, bill.BillConfigId));
                    config = rows.Count > 0 ? rows[0] : null;
                    configs[bill.BillConfigId] = config;
                }
                string updateKey = config == null ? null : Convert.ToString(config["FUPDATEFIELD"]).Trim();
                string statusKey = FieldKey(GetFieldMap(ctx, bill.BillConfigId), "FWRITTENOFFSTATUS");
                // Bills whose configuration has neither an update field nor a mapped status field
                // are left untouched.
                if (string.IsNullOrEmpty(updateKey) && statusKey == null)
                {
                    continue;
                }
                BusinessInfo info;
                if (!infos.TryGetValue(bill.FromId, out info))
                {
                    info = ((FormMetadata)MetaDataServiceHelper.Load(ctx, bill.FromId, true)).BusinessInfo;
                    infos[bill.FromId] = info;
                }
                if (!string.IsNullOrEmpty(updateKey))
                {
                    // The update field gets WriteMatchAmount and the status field gets MatchState.
                    UpdateField(ctx, info, updateKey, bill, bill.WriteMatchAmount);
                }
                if (statusKey != null)
                {
                    UpdateField(ctx, info, statusKey, bill, bill.MatchState);
                }
            }
        }

        private static void UpdateField(Context ctx, BusinessInfo info, string fieldKey, MatchBillData bill, object value)
        {
            Field field = info.GetField(fieldKey);
            // A field on an entry entity is updated by the entry row id under the entity's entry
            // key name; a head field by the bill id in FID.
            bool isEntry = !string.IsNullOrEmpty(field.Entity.EntryPkFieldName);
            string pk = isEntry ? field.Entity.EntryPkFieldName : "FID";
            // The parameter type follows the value: a string is bound as text, anything else as
            // decimal.
            DBUtils.Execute(ctx, string.Format("UPDATE {0} SET {1} = @Value WHERE {2} = @Id", field.Entity.TableName, field.FieldName, pk),
                new SqlParam("@Value", value is string ? KDDbType.String : KDDbType.Decimal, value),
                new SqlParam("@Id", KDDbType.Int64, isEntry ? bill.EntryId : bill.BillId));
        }

        // Match-row column (T_AP_FieldConfig.FNUMBER) -> its map row (FFIELDKEY, FDEFLUTEVALUE) for a bill configuration.
        private static Dictionary<string, DynamicObject> GetFieldMap(Context ctx, long configId)
        {
            Dictionary<string, DynamicObject> map = new Dictionary<string, DynamicObject>(StringComparer.OrdinalIgnoreCase);
            foreach (DynamicObject row in DBUtils.ExecuteDynamicObject(ctx,
                @"SELECT FC.FNUMBER, E.FFIELDKEY, E.FDEFLUTEVALUE FROM T_AP_MatchConfigEntry E INNER JOIN T_AP_FieldConfig FC ON E.FFIELDID = FC.FID
 WHERE E.FID = @ConfigId ORDER BY E.FSEQ", null, null, CommandType.Text, new SqlParam("@ConfigId", KDDbType.Int64, configId)))
            {
                // Column names are trimmed and compared case-insensitively; a column listed twice
                // keeps the later row in FSEQ order.
                map[Convert.ToString(row["FNUMBER"]).Trim()] = row;
            }
            return map;
        }

        private static string FieldKey(Dictionary<string, DynamicObject> map, string column)
        {
            DynamicObject row;
            if (!map.TryGetValue(column, out row))
            {
                return null;
            }
            string key = Convert.ToString(row["FFIELDKEY"]).Trim();
            // A blank field key counts the same as a column that is not mapped.
            return key.Length == 0 ? null : key;
        }

        private static DynamicObjectType RowType
        {
            get
            {
                if (_rowType == null)
                {
                    DynamicObjectType type = new DynamicObjectType("MatchBillRow");
                    foreach (string column in TextColumns)
                    {
                        type.RegisterSimpleProperty(column, typeof(string));
                    }
                    foreach (string column in IdColumns)
                    {
                        type.RegisterSimpleProperty(column, typeof(long));
                    }
                    foreach (string column in AmountColumns)
                    {
                        type.RegisterSimpleProperty(column, typeof(decimal));
                    }
                    type.RegisterSimpleProperty("FDATE", typeof(DateTime));
                    _rowType = type;
                }
                return _rowType;
            }
        }

        private static void SetColumn(DynamicObject row, string column, object value)
        {
            Type type = row.DynamicObjectType.Properties[column].PropertyType;
            // Null, DBNull and, for non-text columns, blank text all become the column type's
            // default: an empty string, 0 or DateTime.MinValue.
            if (value == null || value is DBNull || (value is string && ((string)value).Trim().Length == 0 && type != typeof(string)))
            {
                row[column] = type == typeof(string) ? string.Empty : Activator.CreateInstance(type);
                return;
            }
            // Other values go through Convert.ChangeType, which throws on text that does not
            // parse, e.g. "abc" into a long column.
            row[column] = type == typeof(string) ? Convert.ToString(value) : Convert.ChangeType(value, type);
        }

        private static string ParamList(List<SqlParam> paras, string prefix, IEnumerable<object> values, KDDbType dbType)
        {
            List<string> names = new List<string>();
            foreach (object value in values)
            {
                // Names are prefix plus position, e.g. @IsoOrg0,@IsoOrg1; unlike IdSql.InList,
                // repeated values are kept.
                string name = prefix + names.Count;
                names.Add(name);
                paras.Add(new SqlParam(name, dbType, value));
            }
            return string.Join(",", names);
        }

        private static long NextId(Context ctx, string table, string column)
        {
            // Gives the largest existing value plus one, or 1 for an empty table through COALESCE.
            return DBUtils.ExecuteScalar<long>(ctx, string.Format("SELECT COALESCE(MAX({0}), 0) + 1 FROM {1}", column, table), 1L, new SqlParam[0]);
        }
    }
}
