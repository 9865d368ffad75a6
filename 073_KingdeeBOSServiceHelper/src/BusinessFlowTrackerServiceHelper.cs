/*
 * Offers business-flow tracker operations of two kinds. Most methods get an
 * IBusinessFlowTrackerService for the Context, forward the call, and close the service in a
 * finally block; the snapshot ones among them are marked Obsolete. GetSelectEntityJoinTables does
 * its work locally instead. From the form's metadata and the caller's filter it builds two
 * inner-join derived tables, one of distinct header keys and one of distinct entry keys, for
 * another query to join against. EnableSelectByEntry reads one system parameter and turns it into
 * a bool. Nothing is kept between calls.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceHelper
{
    public static class BusinessFlowTrackerServiceHelper
    {
        [Obsolete("此方法为反写记录升级老方法")]
        public static List<String> GetSnapShotFCIDByFormId(Context ctx, String formId)
        {
            // The result stays null unless the service call returns. An exception from the service
            // propagates after the finally, so a null return means the service itself returned
            // null.
            List<String> result = null;
            IBusinessFlowTrackerService service = ServiceFactory.GetBusinessFlowTrackerService(ctx);

            try
            {
                result = service.GetSnapShotFCIDByFormId(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

            return result;
        }

        [Obsolete("此方法为反写记录升级老方法")]
        public static Sheets<Id> ReadSnapshot(Context ctx, IEnumerable<String> ids)
        {
            Sheets<Id> result = null;
            IBusinessFlowTrackerService service = ServiceFactory.GetBusinessFlowTrackerService(ctx);

            try
            {
                result = service.ReadSnapshot(ctx, ids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

            return result;
        }

        [Obsolete("此方法为反写记录升级老方法")]
        public static void SaveSnapshot(Context ctx, Sheets<Id> sheets, DateTime now)
        {
            IBusinessFlowTrackerService service = ServiceFactory.GetBusinessFlowTrackerService(ctx);
            try
            {
                service.SaveSnapshot(ctx, sheets, now);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        [Obsolete("此方法为反写记录升级老方法")]
        public static void UpgradeSnapshot(Context ctx, String fcid)
        {
            IBusinessFlowTrackerService service = ServiceFactory.GetBusinessFlowTrackerService(ctx);
            try
            {
                service.UpgradeSnapshot(ctx, fcid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        [Obsolete("此方法为反写记录升级老方法")]
        public static int GetSnapShotCountByFormId(Context ctx, String formId)
        {
            // The 0 default is only ever returned if the service returns 0, because a throwing
            // call leaves the method before reaching the return.
            int result = 0;
            IBusinessFlowTrackerService service = ServiceFactory.GetBusinessFlowTrackerService(ctx);

            try
            {
                result = service.GetSnapShotCountByFormId(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

            return result;
        }

        public static int GetUpgrateTotalCount(Context ctx)
        {
            int result = 0;
            IBusinessFlowTrackerService service = ServiceFactory.GetBusinessFlowTrackerService(ctx);

            try
            {
                result = service.GetUpgrateTotalCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

            return result;
        }

        public static void UpgateSheet(Context ctx, int everyUpgrateCount, int threadCount)
        {
            IBusinessFlowTrackerService service = ServiceFactory.GetBusinessFlowTrackerService(ctx);
            try
            {
                // Neither count is range-checked here, so zero or negative values reach the
                // service unchanged.
                service.UpgateSheet(ctx, everyUpgrateCount, threadCount);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns an empty list, meaning no extra joins, when the entity key is not found, when
        /// the entity is a sub-entry, header or sub-header, or when it has no entry primary-key
        /// field name. Otherwise it returns two joins: the header-key join first, then the
        /// entry-key join.
        /// </summary>
        public static List<ExtJoinTableDescription> GetSelectEntityJoinTables(Context context, BuildSelectEntityJoinTableArgs buildArgs)
        {
            var joinTables = new List<ExtJoinTableDescription>();
            var form = MetaDataServiceHelper.Load(context, buildArgs.FormId, true) as FormMetadata;
            var entity = form.BusinessInfo.GetEntity(buildArgs.SelectEntityKey);
            if (entity == null || entity is SubEntryEntity || entity is HeadEntity || entity is SubHeadEntity
                || ObjectUtils.IsNullOrEmptyOrWhiteSpace(entity.EntryPkFieldName))
            {

                return joinTables;
            }

            var parameter = new QueryBuilderParemeter() { BusinessInfo = form.BusinessInfo, FilterClauseWihtKey = buildArgs.FilterClauseWihtKey };
            // This is the selector key for the entry's primary key. For example, entity key
            // FEntity with entry pk field FEntryID gives FEntity_FEntryID.
            var enntryKey = entity.Key + "_" + entity.EntryPkFieldName;
            parameter.SelectItems.Add(new SelectorItemInfo(enntryKey));

            var pkField = form.BusinessInfo.GetForm().PkFieldName;
            // The header primary key is selected alongside the entry key so that the wrapping
            // subquery can take DISTINCT header keys from this query.
            parameter.SelectItems.Add(new SelectorItemInfo(pkField));

            // The caller's extra joins and SQL parameters are copied in, so a filter clause that
            // refers to them still resolves. These steps are skipped when QueryParameter is null.
            if (buildArgs.QueryParameter != null && buildArgs.QueryParameter.ExtJoinTables.Count > 0)
            {
                parameter.ExtJoinTables.AddRange(buildArgs.QueryParameter.ExtJoinTables);
            }
            if (buildArgs.QueryParameter != null && buildArgs.QueryParameter.SqlParams != null && buildArgs.QueryParameter.SqlParams.Count > 0)
            {
                parameter.SqlParams.AddRange(buildArgs.QueryParameter.SqlParams);
            }

            var buildQueryMain = QueryServiceHelper.GetQueryObject(context, parameter);
            var mainSqlString = buildQueryMain.ToSqlQueryString();
            // The generated SQL is wrapped as a derived table of distinct header keys. With
            // pkField FID this gives " ( SELECT Distinct FID FROM (<query>) TTMPSELECTBYEPK )".
            var mainTalbeName = string.Format(" ( SELECT Distinct {0} FROM ({1}) TTMPSELECTBYEPK )", pkField, mainSqlString);
            // An inner join on the header key drops every header with no row matching the filter.
            // JoinFirst is set for both joins.
            var mainJoinTable = new ExtJoinTableDescription()
            {
                TableName = mainTalbeName,
                TableNameAs = "TTMPJOINMainPK",
                FieldName = pkField,
                ScourceKey = pkField,
                JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin,
                JoinFirst = true
            };

            joinTables.Add(mainJoinTable);


            // The second query uses the same filter and caller joins but selects only the entry
            // key. IsDistincted makes each entry key appear once.
            var builderParameter = new QueryBuilderParemeter() { BusinessInfo = form.BusinessInfo, FilterClauseWihtKey = buildArgs.FilterClauseWihtKey, IsDistincted = true };
            builderParameter.SelectItems.Add(new SelectorItemInfo(enntryKey));
            if (buildArgs.QueryParameter != null && buildArgs.QueryParameter.ExtJoinTables.Count > 0)
            {
                builderParameter.ExtJoinTables.AddRange(buildArgs.QueryParameter.ExtJoinTables);
            }
            if (buildArgs.QueryParameter != null && buildArgs.QueryParameter.SqlParams != null && buildArgs.QueryParameter.SqlParams.Count > 0)
            {
                builderParameter.SqlParams.AddRange(buildArgs.QueryParameter.SqlParams);
            }

            var buildQuery = QueryServiceHelper.GetQueryObject(context, builderParameter);
            var sqlString = buildQuery.ToSqlQueryString();
            // An inner join on the entry key under alias TTMPJOINEntryPK keeps only entry rows
            // that matched the filter.
            var enttryJoinTable = new ExtJoinTableDescription
            {
                TableName = string.Format(" ( {0} ) ", sqlString),
                TableNameAs = "TTMPJOINEntryPK",
                FieldName = enntryKey,
                ScourceKey = enntryKey,
                JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin,
                JoinFirst = true
            };
            joinTables.Add(enttryJoinTable);

            return joinTables;
        }

        public static Boolean EnableSelectByEntry(Context context)
        {
            var isEnableParm = SystemParameterServiceHelper.GetParamter(context, 0, 0, "BF_SystemParameter", "FEnableSelectByEntry", 0);
            // true.Equals(object) is true only for a boxed bool true, so the default 0, a missing
            // value or any other type all give false.
            var isEnable = true.Equals(isEnableParm);
            return isEnable;
        }

        /// <summary>
        /// For each form id, the type names of the services registered to track it.
        /// </summary>
        public static Dictionary<string, List<string>> GetTrackAllServices(Context ctx, List<string> formIds)
        {
            IBusinessFlowTrackerService service = ServiceFactory.GetBusinessFlowTrackerService(ctx);
            try
            {
                // Unlike the older helpers above, this returns the service result directly from
                // inside the try, and the finally still closes the service.
                return service.GetTrackAllServices(ctx, formIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
