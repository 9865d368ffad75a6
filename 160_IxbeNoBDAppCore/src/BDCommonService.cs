// IxbeNo.BD.App.Core (part 160, new): the base-data application's common service behind 105's IBDCommonService, written
// from its callers (081's stock reports, 058's report and warning services, 022's secondary-quantity validator).
// 047 names this assembly and namespace ("IxbeNo.BD.App.Core.*, IxbeNo.BD.App.Core"); 105's ServiceFactory maps the
// contract to this class.
// The report data-rule table (callers pass "T_BAS_RptDataRuleConfig") is named by the callers but its columns stand in no
// file; they are chosen here: FFORMID (the report/form id), FBASEDATAFORMID (the base-data form of a permission temp table),
// FFIELDNAME (that base data's column in the report's SQL, e.g. "TM.FMATERIALID", which the callers then point at their own
// aliases).
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.BD.Contracts;

namespace IxbeNo.BD.App.Core
{
    public class BDCommonService : IBDCommonService
    {
        /// <summary>
        /// The parameter of the organisation's parameter form (category) through the platform's system-parameter service;
        /// the account's (organisation 0) when the organisation has none; defaultValue when neither is stored.
        /// </summary>
        public object GetSystemProfile(Context ctx, long orgId, string category, string key, object defaultValue)
        {
            ISystemParameterService service = ServiceHelper.GetService<ISystemParameterService>();
            object value = service.GetParamter(ctx, orgId, 0L, category, key);
            if (IsBlank(value) && orgId != 0L)
            {
                value = service.GetParamter(ctx, 0L, 0L, category, key);
            }
            return IsBlank(value) ? defaultValue : value;
        }

        /// <summary>
        /// The condition that keeps the report's rows to the base data the user may see: for each permission temp table
        /// (the allowed ids of one base-data form, in its PKFieldName column) whose base-data form has a column configured
        /// for the report in the rule table, " AND column IN (SELECT pk FROM temp table)" — each led by AND, as the callers append
        /// the text after their own WHERE (or drop its first four characters to start one); empty when none applies.
        /// </summary>
        public string GetBaseDataIsolationSql(Context ctx, string ruleTableName, string formId, List<BaseDataTempTable> baseDataTempTables)
        {
            if (baseDataTempTables == null || baseDataTempTables.Count == 0 || string.IsNullOrWhiteSpace(ruleTableName))
            {
                return string.Empty;
            }
            string sql = string.Format("SELECT FBASEDATAFORMID, FFIELDNAME FROM {0} WHERE FFORMID = @FormId", ruleTableName);
            DynamicObjectCollection rules = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@FormId", KDDbType.String, formId ?? string.Empty));
            List<string> conditions = new List<string>();
            foreach (BaseDataTempTable tempTable in baseDataTempTables)
            {
                if (tempTable == null || string.IsNullOrWhiteSpace(tempTable.TempTable))
                {
                    continue;
                }
                foreach (DynamicObject rule in rules.Where(r => string.Equals(Convert.ToString(r["FBASEDATAFORMID"]).Trim(), tempTable.BaseDataFormId, StringComparison.OrdinalIgnoreCase)))
                {
                    string field = Convert.ToString(rule["FFIELDNAME"]).Trim();
                    if (field.Length > 0)
                    {
                        conditions.Add(string.Format(" AND {0} IN (SELECT {1} FROM {2}) ", field, tempTable.PKFieldName, tempTable.TempTable));
                    }
                }
            }
            return string.Concat(conditions);
        }

        private static bool IsBlank(object value)
        {
            return value == null || value is DBNull || string.IsNullOrWhiteSpace(Convert.ToString(value));
        }
    }
}
