/*
 * Resolves bill numbers, or the values of a named field, to primary key values. Each helper builds
 * a filter from the form's metadata, selects only the primary key column and runs it through
 * QueryServiceHelper. The single-number lookup passes the number as a SQL parameter. The
 * multi-value lookups write quoted values into an IN list. In multi-organization contexts, a
 * nonzero creation org narrows the first two lookups.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using System.Linq;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    internal class OperationUtil
    {
        /// <summary>
        /// 根据编码获取主内码
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="info">元数据</param>
        /// <param name="number">编码</param>
        /// <param name="createOrgId">组织ID，多组织是处理多个相同编码的对象，默认0，不区分组织</param>
        /// <returns>主键值</returns>
        public static object GetPkByNumber(Context ctx, BusinessInfo info, string number, int createOrgId = 0)
        {
            QueryBuilderParemeter param = new QueryBuilderParemeter
            {
                BusinessInfo = info,
                FilterClauseWihtKey = info.GetBillNoField().Key + "=@FNum",
                SelectItems = SelectorItemInfo.CreateItems(info.GetForm().PkFieldName)
            };
            // 用户表的编码从字段“登录名”获取，不再是编码
            if (StringUtils.EqualsIgnoreCase(info.GetForm().Id, "SEC_User"))
            {
                // For SEC_User, the number argument is matched against the FName column instead of
                // the bill-number field.
                param.FilterClauseWihtKey = "FName=@FNum";
            }
            List<SqlParam> paramList = new List<SqlParam>();
            paramList.Add(new SqlParam("@FNum", DbType.String, number));
            // The org filter applies only when all three hold: the context is multi-org,
            // createOrgId is nonzero, and the form defines a creation-org field. With createOrgId
            // 0, matches from every org are searched.
            if (ctx.IsMultiOrg && createOrgId != 0 && !info.GetForm().CreateOrgFieldKey.IsNullOrEmptyOrWhiteSpace())
            {
                param.FilterClauseWihtKey += string.Format(" {0} {1}=@FCreateOrgId",
                    " AND ", info.GetForm().CreateOrgFieldKey);
                paramList.Add(new SqlParam("@FCreateOrgId", DbType.Int64, createOrgId));
            }
            DynamicObjectCollection result = QueryServiceHelper.GetDynamicObjectCollection(ctx, param, paramList);
            // Returns null when nothing matches. When several rows match, only the first row's key
            // is returned, in the order the query yields them.
            if (result.Count == 0) return null;
            return result[0][0];
        }
        /// <summary>
        /// Looks up many numbers in one query and returns one key per matching row, so the result
        /// may be shorter or longer than the input.
        /// </summary>
        public static object[] GetPkByNumbers(Context ctx, BusinessInfo info, IEnumerable numbers, int createOrgId = 0)
        {
            StringBuilder sb = new StringBuilder(info.GetBillNoField().Key).Append(" IN (");
            // Each element is cast to string, so a non-string element throws InvalidCastException.
            foreach (string number in numbers)
            {
                // Single quotes are doubled so each value stays inside its literal, e.g. O'K
                // becomes 'O''K'.
                sb.Append("'").Append(number.ToString().Replace("'", "''")).Append("',");
            }
            // Drops the trailing comma. An empty sequence matches nothing, so no query is run.
            if (sb[sb.Length - 1] != ',') return new object[0];
            sb.Remove(sb.Length - 1, 1);
            sb.Append(")");

            QueryBuilderParemeter param = new QueryBuilderParemeter
            {
                BusinessInfo = info,
                FilterClauseWihtKey = sb.ToString(),
                SelectItems = SelectorItemInfo.CreateItems(info.GetForm().PkFieldName)
            };
            if (ctx.IsMultiOrg && createOrgId != 0 && !info.GetForm().CreateOrgFieldKey.IsNullOrEmptyOrWhiteSpace())
            {
                // The org id is written into the filter text rather than passed as a parameter; as
                // an int it is always plain digits.
                param.FilterClauseWihtKey += string.Format(" {0} {1}={2}",
                    " AND ", info.GetForm().CreateOrgFieldKey, createOrgId);
            }
            DynamicObjectCollection result = QueryServiceHelper.GetDynamicObjectCollection(ctx, param, null);
            return result.Select(p => p[0]).ToArray();
        }
        /// <summary>
        /// Works like GetPkByNumbers but filters on the given column name instead of the
        /// bill-number field, with no organization filter.
        /// </summary>
        public static object[] GetValuesBySrcFieldName(Context ctx, BusinessInfo info, IEnumerable numbers, string srcFieldName)
        {
            StringBuilder sb = new StringBuilder(srcFieldName).Append(" IN (");
            foreach (string number in numbers)
            {
                sb.Append("'").Append(number.ToString().Replace("'", "''")).Append("',");
            }
            // Removes the comma left after the last value before closing the list.
            sb.Remove(sb.Length - 1, 1);
            sb.Append(")");

            QueryBuilderParemeter param = new QueryBuilderParemeter
            {
                BusinessInfo = info,
                FilterClauseWihtKey = sb.ToString(),
                SelectItems = SelectorItemInfo.CreateItems(info.GetForm().PkFieldName)
            };
            DynamicObjectCollection result = QueryServiceHelper.GetDynamicObjectCollection(ctx, param, null);
            return result.Select(p => p[0]).ToArray();
        }
    }
}
