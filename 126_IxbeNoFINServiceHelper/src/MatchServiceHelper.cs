// IxbeNo.FIN.ServiceHelper.MatchServiceHelper: the write-off (match) helpers of the AR/AP plug-ins. The configuration
// and log look-ups read the match tables (077's ClrDataEntity types) with SQL; bill fetching, the run locks and matching
// call the engine that stands in 121 (IxbeNo.FIN.App.Core.Match.MatchService); the rest of the engine (quick match,
// unmatch, checks, task results) is in no part of this tree: those members refuse with a message (AppServer) instead of
// giving a made-up result.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Computing;
using Kingdee.BOS.ServiceHelper.Computing;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.FIN.Core.Match;
using IxbeNo.FIN.Core.Match.Object;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Object.ARAP;
using IxbeNo.FIN.Core.Parameters;

namespace IxbeNo.FIN.ServiceHelper
{
    public static partial class MatchServiceHelper
    {
        // ---- configuration -----------------------------------------------------------------------------------

        /// <summary>The match type configurations (t_AP_MatchTypeConfig) meeting the caller's filter.</summary>
        public static MatchTypeConfig[] GetMatchTypeConfigs(Context ctx, string filter)
        {
            return ClrTable.Select<MatchTypeConfig>(ctx, filter).ToArray();
        }

        /// <summary>The match field configurations (T_AP_FieldConfig) meeting the caller's filter.</summary>
        public static MatchFieldConfig[] GetMatchFieldConfigs(Context ctx, string filter)
        {
            return ClrTable.Select<MatchFieldConfig>(ctx, filter).ToArray();
        }

        /// <summary>The stored objects (T_BD_ObjectXml) under the key, deserialized.</summary>
        public static MatchObjecTask<T>[] GetObjectXml<T>(Context ctx, string key)
        {
            MatchObjecTask<T>[] tasks = ClrTable.Select<MatchObjecTask<T>>(ctx, "FKey = @Key", Sql.Str("@Key", key)).ToArray();
            foreach (MatchObjecTask<T> task in tasks)
            {
                task.DeserializeProperties();
            }
            return tasks;
        }

        /// <summary>The stored objects are saved again with their (changed) objects.</summary>
        public static void UpdateObjectXml<T>(Context ctx, MatchObjecTask<T>[] tasks)
        {
            foreach (MatchObjecTask<T> task in tasks)
            {
                task.SerializeProperties();
            }
            ClrTable.Save(ctx, tasks);
        }

        /// <summary>New objects are stored under the key, each with its own second key.</summary>
        public static void SaveObjectXml<T>(Context ctx, string key, Dictionary<string, T> objects)
        {
            List<MatchObjecTask<T>> tasks = new List<MatchObjecTask<T>>();
            long[] ids = new SequenceReader(ctx).GetSequence<long>("T_BD_ObjectXml", objects.Count).ToArray();
            int i = 0;
            foreach (KeyValuePair<string, T> item in objects)
            {
                MatchObjecTask<T> task = new MatchObjecTask<T> { Id = ids[i++], Key = key, SecondKey = item.Key, ObjectInfo = item.Value };
                task.SerializeProperties();
                tasks.Add(task);
            }
            ClrTable.Save(ctx, tasks);
        }

        /// <summary>The form's match operation (operation code "Match"; the first operation when the form has none).</summary>
        public static FormOperation GetMatchFormOperation(Context ctx, string formId)
        {
            FormMetadata metadata = (FormMetadata)MetaDataServiceHelper.Load(ctx, formId, true);
            Form form = metadata.BusinessInfo.GetForm();
            return form.GetOperation("Match") ?? (form.FormOperations ?? new List<FormOperation>()).FirstOrDefault();
        }

        /// <summary>The rows of the system profile key (FCATEGORY, FORGID, FKEY, FVALUE).</summary>
        public static DynamicObjectCollection GetSystemprofile(Context ctx, string key)
        {
            return CommonServiceHelper.GetProfile(ctx, key);
        }

        /// <summary>The rows of the match log entry table (entityName) of the match logs (comma-separated ids).</summary>
        public static DynamicObjectCollection GetMatchData(Context ctx, string matchIds, string entityName)
        {
            if (entityName != "T_AP_PAYMATCHLOGENTRY" && entityName != "T_AR_RECMACTHLOGENTRY")
            {
                throw new ArgumentException("entityName");
            }
            List<long> ids = (matchIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => Convert.ToInt64(s.Trim().Trim('\''))).ToList();
            List<SqlParam> paras = new List<SqlParam>();
            return Sql.Rows(ctx, "SELECT * FROM " + entityName + " WHERE FID IN (" + Sql.InList(ids, paras) + ")", paras.ToArray());
        }

        // Quick (intelligent) write-off settings of the user: header T_AP_QUICKMATCHPARAM, entries T_AP_QUICKMATCHPARAMENTRY.

        public static DynamicObjectCollection GetQuickParamList(Context ctx, string matchType, string userId)
        {
            return Sql.Rows(ctx, "SELECT * FROM T_AP_QUICKMATCHPARAM WHERE FMATCHTYPE = @Type AND FCREATORID = @User",
                Sql.Str("@Type", matchType), Sql.Long("@User", Convert.ToInt64(userId)));
        }

        public static DynamicObjectCollection GetQuickParamListEntry(Context ctx, string matchType, string userId)
        {
            return Sql.Rows(ctx, @"SELECT E.* FROM T_AP_QUICKMATCHPARAMENTRY E INNER JOIN T_AP_QUICKMATCHPARAM H ON H.FID = E.FID
 WHERE H.FMATCHTYPE = @Type AND H.FCREATORID = @User ORDER BY E.FSEQ", Sql.Str("@Type", matchType), Sql.Long("@User", Convert.ToInt64(userId)));
        }

        // ---- timed matching ------------------------------------------------------------------------------------

        public static void InsertTimingMatch(Context ctx, List<TimingMatch> matches)
        {
            foreach (TimingMatch match in matches)
            {
                DBUtils.Execute(ctx, @"INSERT INTO T_AP_TIMINGMATCH (FID, FMATCHTASKID, FSETTLEORGID, FCONTACTUNITID, FCURRENCYID, FMATCHTYPE, FMATCHFORMID)
 VALUES (@Id, @Task, @Org, @Contact, @Currency, @Type, @Form)",
                    Sql.Long("@Id", match.FID), Sql.Str("@Task", match.MatchTaskId), Sql.Long("@Org", match.SettleOrgId), Sql.Str("@Contact", match.ContactUnitId),
                    Sql.Str("@Currency", match.CurrencyId), Sql.Str("@Type", match.MatchType), Sql.Str("@Form", match.MatchFormId));
            }
        }

        public static void InsertTimingMatchScheme(Context ctx, long entryId, string matchTaskId, long schemeId, long seqId)
        {
            DBUtils.Execute(ctx, "INSERT INTO T_AP_TIMINGMATCHSCHEME (FENTRYID, FMATCHTASKID, FMATCHSCHEMEID, FSEQ) VALUES (@Entry, @Task, @Scheme, @Seq)",
                Sql.Long("@Entry", entryId), Sql.Str("@Task", matchTaskId), Sql.Long("@Scheme", schemeId), Sql.Long("@Seq", seqId));
        }

        /// <summary>The platform's compute task of the id, simplified for the client.</summary>
        public static SimplifySimpleComputeTask GetSimplifyTask(Context ctx, string taskId)
        {
            SimpleComputeTask task = BackAppServiceHelper.GetTask(ctx, taskId);
            return task == null ? null : new SimplifySimpleComputeTask(task);
        }

        // ---- locks --------------------------------------------------------------------------------------------

        /// <summary>For each org: whether a match run of the match type holds it now (121's MatchService, T_AP_MatchControl).</summary>
        public static Dictionary<long, bool> MatchNetworkControl(Context ctx, List<long> orgIds, string matchType)
        {
            return Engine().SpecialNetworkControl(ctx, orgIds, new[] { matchType });
        }

        public static Dictionary<long, bool> SpecialNetworkControl(Context ctx, List<long> orgIds, string[] matchTypes)
        {
            return Engine().SpecialNetworkControl(ctx, orgIds, matchTypes);
        }

        public static Dictionary<long, bool> WriteOffNetworkControl(Context ctx, List<long> orgIds, string[] matchTypes)
        {
            return Engine().SpecialNetworkControl(ctx, orgIds, matchTypes);
        }

        private static IxbeNo.FIN.App.Core.Match.MatchService Engine()
        {
            return new IxbeNo.FIN.App.Core.Match.MatchService();
        }

        /// <summary>The lock objects of the write-off: the caller's statement runs (type 0), or the rows are added (type 1).</summary>
        public static void OperatedDataToNetControl(Context ctx, string sql, DataTable rows, int type)
        {
            if (type == 0)
            {
                DBUtils.Execute(ctx, sql);
            }
            else if (rows != null && rows.Rows.Count > 0)
            {
                if (string.IsNullOrEmpty(rows.TableName))
                {
                    rows.TableName = "T_BAS_NETWORKCTRLOBJECT";
                }
                DBUtils.BulkInserts(ctx, rows);
            }
        }

        // ---- the matching engine: what 121's MatchService holds is called, the rest is in no part ------------------

        /// <summary>The open bill rows of the match parameters' bill form and org that pass the filter (121's MatchService; no work tables are made).</summary>
        public static Dictionary<long, MatchBillData> GetBillData(Context ctx, MatchParameters para, FilterParameter filter, ref Dictionary<int, string> tempTables, Dictionary<int, string> givenTempTables = null)
        {
            return Engine().GetTimelyBillData(ctx, para, filter ?? new FilterParameter());
        }

        public static Dictionary<string, DynamicObjectCollection> GetQuickBillData(Context ctx, QuickParam para, FilterParameter filter)
        {
            throw AppServer.Missing("MatchService.GetQuickBillData");
        }

        public static List<DynamicObjectCollection> LoadData(Context ctx, MatchCalParameters para, string recordFormId, string fieldNames, FilterParameter filter)
        {
            throw AppServer.Missing("MatchService.LoadData");
        }

        public static MatchObjecTask<List<MatchBillSelect>> GetMatchBillConfig(Context ctx, MatchParameters para)
        {
            throw AppServer.Missing("MatchService.GetMatchBillConfig");
        }

        public static MatchObjecTask<List<MatchBillSelect>> GetDebtLossMatchBillConfig(Context ctx, MatchParameters para)
        {
            throw AppServer.Missing("MatchService.GetDebtLossMatchBillConfig");
        }

        public static string Match(Context ctx, MatchParameters para)
        {
            throw AppServer.Missing("MatchService.Match");
        }

        public static List<CheckResult> GetMatchCheckResults(Context ctx, List<string> taskIds)
        {
            throw AppServer.Missing("MatchService.GetMatchCheckResults");
        }

        public static void GetReturnInfo(Context ctx, List<MatchParameters> paras, IOperationResult result, List<long> recordIds)
        {
            throw AppServer.Missing("MatchService.GetReturnInfo");
        }

        public static IOperationResult QuickMatch(Context ctx, MatchParameters para, List<Dictionary<string, DynamicObjectCollection>> datas)
        {
            return AppServer.Refused("MatchService.QuickMatch");
        }

        /// <summary>The given bill rows are matched against each other as the scheme allows (121's MatchService).</summary>
        public static IOperationResult SpecialMatch(Context ctx, MatchParameters para, List<Dictionary<long, MatchBillData>> datas, Dictionary<int, string> tempTables = null)
        {
            return Engine().TimelyMatch(ctx, para, datas);
        }

        public static IOperationResult SpecialMatchForUser(Context ctx, MatchParameters para, List<SpecialMatchDateForUser> users)
        {
            return AppServer.Refused("MatchService.SpecialMatchForUser");
        }

        /// <summary>The given bill rows are written off against each other as the scheme allows (121's MatchService).</summary>
        public static IOperationResult WriteOffMatch(Context ctx, MatchParameters para, List<Dictionary<long, MatchBillData>> datas)
        {
            return Engine().TimelyMatch(ctx, para, datas);
        }

        public static IOperationResult UnMatch(Context ctx, MatchParameters para)
        {
            return AppServer.Refused("MatchService.UnMatch");
        }
    }
}
