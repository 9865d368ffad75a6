/*
 * Resolves the primary keys a web request refers to. GetPKValues prefers the comma-separated "Ids"
 * string and returns its parts as they are. Otherwise it reads "Numbers" as a JSON array or a
 * comma-separated string, plus optional CreateOrgId and UseOrgId, and the private overloads dedupe
 * the numbers and query the bill number field through GetDataByNumbers. The public GetPkByNumber
 * and GetPkByNumbers overloads run their own single-number, parameterized-list or literal-list
 * queries. Each adds a create-organization filter only in multi-organization contexts with a
 * nonzero id and a configured field.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    internal class OperationUtil
    {
        public static object[] GetPKValues(WebServiceContext serviceContext, IDynamicFormModel model)
        {
            // The request DTO is turned into text and parsed again, so the keys are read from its
            // JSON form.
            var param = JSONObject.Parse(Convert.ToString(serviceContext.RequestDTO));
            string ids;
            param.TryGetValue("Ids", string.Empty, out ids);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ids))
            {
                // There is no trimming or conversion: "100082,100081" gives the strings "100082"
                // and "100081", and a space after a comma stays in the id.
                object[] pksFromIds = ids.Split(',');
                return pksFromIds;
            }
            object numbers;
            param.TryGetValue("Numbers", (object)"", out numbers);
            int createOrgId;
            // Missing organization ids default to 0, which turns their filters off further down.
            param.TryGetValue("CreateOrgId", 0, out createOrgId);
            int useOrgId;
            param.TryGetValue("UseOrgId", 0, out useOrgId);
            // A JSON array goes to the array overload. Anything else, including an absent Numbers,
            // is converted to text and split on commas.
            if (numbers is JSONArray)
            {
                return GetPkByNumbers(model.Context, model.BillBusinessInfo, (JSONArray)numbers, createOrgId, useOrgId);
            }
            else
            {
                return GetPkByNumbers(model.Context, model.BillBusinessInfo, numbers.ToString(), createOrgId, useOrgId);
            }

        }
        public static object GetPkByNumber(Context ctx, BusinessInfo info, string number, int createOrgId = 0)
        {
            QueryBuilderParemeter param = new QueryBuilderParemeter
            {
                BusinessInfo = info,
                FilterClauseWihtKey = info.GetBillNoField().Key + "=@FNum",
                SelectItems = SelectorItemInfo.CreateItems(info.GetForm().PkFieldName)
            };
            // For the SEC_User form the number is matched against FName instead of the bill number
            // field.
            if (info.GetForm().Id.EqualsIgnoreCase("SEC_User"))
            {
                param.FilterClauseWihtKey = "FName=@FNum";
            }
            List<SqlParam> sqlparams = new List<SqlParam>();
            sqlparams.Add(new SqlParam("@FNum", System.Data.DbType.String, number));
            // The create-organization filter is added only for multi-organization contexts with a
            // nonzero id and a form that defines the field.
            if (ctx.IsMultiOrg && createOrgId != 0 && !info.GetForm().CreateOrgFieldKey.IsNullOrEmptyOrWhiteSpace())
            {
                param.FilterClauseWihtKey += string.Format(" {0} {1}=@FCreateOrgId", " AND ", info.GetForm().CreateOrgFieldKey);
                sqlparams.Add(new SqlParam("@FCreateOrgId", System.Data.DbType.Int64, createOrgId));
            }
            var objs = QueryServiceHelper.GetDynamicObjectCollection(ctx, param, sqlparams);
            if(objs.Count == 0)
            {
                return null;
            }
            // Only the first matching row is used. Its first column is the primary key, since that
            // is the only selected item, and no match returns null.
            return objs[0][0];
        }

        public static object[] GetPkByNumbers(Context ctx, BusinessInfo info, string numbers, int createOrgId = 0)
        {
            var billnofield = info.GetBillNoField().Key;
            StringBuilder sb = new StringBuilder(billnofield);
            string[] numberArr = numbers.Split(',');
            List<SqlParam> sqlparams = new List<SqlParam>();
            for (int i = 0; i < numberArr.Length; i++)
            {
                // Each part is trimmed of spaces and single quotes, and doubled quotes are
                // collapsed. For example, " 'AB''C' " becomes AB'C and is bound as @FNum0.
                string number = numberArr[i].Trim().Trim('\'').Replace("''", "'");
                sqlparams.Add(new SqlParam("@FNum" + i, System.Data.DbType.String, number));
            }
            // Two numbers give "<bill number key> IN (@FNum0,@FNum1)", while one number gives
            // "<bill number key> = @FNum0".
            if (numberArr.Length > 1)
            {
                sb.AppendFormat(" IN ({0})", string.Join(",", Enumerable.Range(0, numberArr.Length).Select(i => "@FNum" + i)));//多编码编码批式
            }
            else
            {
                sb.Append(" = @FNum0");//操作中编码精确
            }
            QueryBuilderParemeter param = new QueryBuilderParemeter
            {
                BusinessInfo = info,
                FilterClauseWihtKey = sb.ToString(),
                SelectItems = SelectorItemInfo.CreateItems(info.GetForm().PkFieldName)
            };
            if (ctx.IsMultiOrg && createOrgId != 0 && !info.GetForm().CreateOrgFieldKey.IsNullOrEmptyOrWhiteSpace())
            {
                // Here the create-organization id is formatted into the filter text as an integer
                // rather than bound as a parameter.
                param.FilterClauseWihtKey += string.Format(" {0} {1}={2}", " AND ", info.GetForm().CreateOrgFieldKey, createOrgId);
            }

            var objs = QueryServiceHelper.GetDynamicObjectCollection(ctx, param, sqlparams);
            return objs.Select(p => (object)p[0]).ToArray();
        }

        /// <summary>
        /// 按编码查询主键，支持创建组织与使用组织过滤
        /// </summary>
        private static object[] GetPkByNumbers(Context ctx, BusinessInfo info, string numbers, int createOrgId, int useOrgId)
        {

            // All single quotes are removed before splitting, so "A,'B'" yields A and B.
            string[] numberArr = numbers.Replace("'", "").Split(',');
            if (numberArr == null || numberArr.Length == 0)
            {
                return new object[0];
            }
            // The HashSet drops duplicates, so "A,A,B" sends only two numbers.
            HashSet<string> numberHash = new HashSet<string>();
            foreach (var item in numberArr)
            {
                numberHash.Add(item);
            }
            return GetDataByNumbers(ctx, info, createOrgId, useOrgId, numberHash);
        }

        /// <summary>
        /// 按编码查询主键，支持创建组织与使用组织过滤
        /// </summary>
        private static object[] GetPkByNumbers(Context ctx, BusinessInfo info, JSONArray numbers, int createOrgId, int useOrgId)
        {
            if (numbers == null || numbers.Count == 0)
            {
                return new object[0];
            }
            HashSet<string> numberHash = new HashSet<string>();
            // Each element is cast to string, so a non-string element in the array throws
            // InvalidCastException.
            foreach (string item in numbers)
            {
                numberHash.Add(item);
            }
            return GetDataByNumbers(ctx, info, createOrgId, useOrgId, numberHash);
        }

        private static object[] GetDataByNumbers(Context ctx, BusinessInfo info, int createOrgId, int useOrgId, HashSet<string> hs)
        {
            //inner join 支持编码有重复时，出现重复行的PK，此处只使用exist进行查询
            string billnofield = info.GetBillNoField().Key;
            string condition = string.Empty;
            QueryBuilderParemeter param = new QueryBuilderParemeter();
            param.BusinessInfo = info;
            param.SelectItems = SelectorItemInfo.CreateItems(info.GetForm().PkFieldName);
            // All numbers travel as one table-valued parameter @Numbers, so the filter text stays
            // the same however many numbers are sent.
            condition = "EXISTS (SELECT 1 FROM TABLE(fn_StrSplit(@Numbers, ',',3)) as t1 WHERE t1.FID=" + billnofield + ")";
            param.SqlParams.Add(new SqlParam("@Numbers", KDDbType.udt_nvarchartable, hs.ToArray()));
            //多组织，增加创建组织与使用组织过滤
            if (ctx.IsMultiOrg)
            {
                // Each organization filter is added only when its id is nonzero and the form
                // defines the matching field key, and both can apply together.
                string createOrgFieldKey = info.GetForm().CreateOrgFieldKey;
                string useOrgFieldKey = info.GetForm().UseOrgFieldKey;
                if (createOrgId != 0 && !createOrgFieldKey.IsNullOrEmpty())
                {
                    condition = condition + " AND " + createOrgFieldKey + "= @CreateOrgId";
                    param.SqlParams.Add(new SqlParam("@CreateOrgId", KDDbType.Int32, createOrgId));
                }
                if (useOrgId != 0 && !useOrgFieldKey.IsNullOrEmpty())
                {
                    condition = condition + " AND " + useOrgFieldKey + "= @UseOrgId";
                    param.SqlParams.Add(new SqlParam("@UseOrgId", KDDbType.Int32, useOrgId));
                }
            }

            param.FilterClauseWihtKey = condition;

            // The parameters ride on param.SqlParams, so this overload is called without a
            // separate list.
            var objs = QueryServiceHelper.GetDynamicObjectCollection(ctx, param);
            return objs.Select(p => (object)p[0]).ToArray();
        }

        public static object[] GetPkByNumbers(Context ctx, BusinessInfo info, IEnumerable numbers, int createOrgId = 0)
        {
            StringBuilder sb = new StringBuilder(info.GetBillNoField().Key).Append(" IN (");
            bool hasNumber = false;
            // Each number is quoted, with embedded quotes doubled, and followed by a comma. For
            // example, A and X'Y give "IN ('A','X''Y'," before the last comma is removed.
            foreach (string number in numbers)
            {
                sb.Append("'").Append(number.ToString().Replace("'", "''")).Append("',");
                hasNumber = true;
            }
            // An empty sequence returns an empty array without running a query.
            if (!hasNumber)
            {
                return new object[0];
            }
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
                param.FilterClauseWihtKey += string.Format(" {0} {1}={2}", " AND ", info.GetForm().CreateOrgFieldKey, createOrgId);
            }

            var objs = QueryServiceHelper.GetDynamicObjectCollection(ctx, param);
            return objs.Select(p => (object)p[0]).ToArray();
        }
    }
}
