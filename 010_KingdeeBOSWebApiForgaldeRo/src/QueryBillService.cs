/*
 * Runs a list query for the form named in a JSON request and returns the rows as lists of values
 * in the order of the requested field keys. ExecuteBillQuery reads FormId, FieldKeys,
 * FilterString, OrderString, TopRowCount, StartRow and Limit, and passes them in a
 * QueryBuilderParemeter to QueryServiceHelper under the context given to the constructor. It then
 * copies each result row column by column. A missing FormId or FieldKeys yields an empty list
 * after a log entry rather than an error.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    /// <summary>
    /// 系统查询，根据指定动态表单，获取数据
    /// 参数说明
    ///     FormId：动态表单Id列表。业务对象表单标识，必填
    ///     FieldKeys:需要返回的字段key
    ///     FilterString：用户自定义过滤条件
    ///     OrderString:排序字段
    ///     TopRowCount:大于0，返回首行行数
    ///     StartRow：起始行数
    /// 示例：{"FormId":"BD_MATERIAL","FieldKeys":"FMATERIALID,FNumber,FName","FilterString":"FForbidStatus!='B'","OrderString":"FNumber desc","TopRowCount":0,"StartRow":0}
    /// 结果示例{
    ///    "Result":{      */
    ///     "RowCount":3,
    ///     "Result":[[100047,"SYS83_000012","上衣镇海版.01"],[100055,"1000046","IPADMINI3带屏保"],[100056,"iphone6s","iPhone 6s Plus 公开版"]]
    ///           },
    ///     "ErrorCode":200,
    ///     "IsSuccess":true,
    ///     "Message":""
    /// }
    /// </summary>
    internal class QueryBillService
    {
        /// <summary>
        /// 上下文
        /// </summary>
        private Context _ctx;

        /// <summary>
        /// QueryBillService
        /// </summary>
        /// <param name="ctx"></param>
        public QueryBillService(Context ctx)
        {
            // The context is kept for every later query, and the instance holds no other state.
            this._ctx = ctx;
        }

        /// <summary>
        /// 返回列表数据
        /// </summary>
        /// <returns></returns>
        public List<List<object>> ExecuteBillQuery(string data)
        {
            try
            {
                List<List<object>> result = new List<List<object>>();
                var jsonObj = JSONObject.Parse(Convert.ToString(data));
                string formId;
                jsonObj.TryGetValue<string>("FormId", string.Empty, out formId);
                string fieldKeys;
                jsonObj.TryGetValue<string>("FieldKeys", string.Empty, out fieldKeys);
                string filter;
                jsonObj.TryGetValue<string>("FilterString", string.Empty, out filter);
                string orderBy;
                jsonObj.TryGetValue<string>("OrderString", string.Empty, out orderBy);
                int topRowCount;
                jsonObj.TryGetValue<int>("TopRowCount", 0, out topRowCount);
                int startRow;
                jsonObj.TryGetValue<int>("StartRow", 0, out startRow);
                int limit;
                // Limit defaults to 2000 when absent and is lowered to 2000 when larger; for
                // example, 5000 is logged and becomes 2000. Smaller values, including 0 or
                // negatives, pass through unchanged.
                jsonObj.TryGetValue<int>("Limit", 2000, out limit);
                if (limit > 2000)
                {
                    WebServiceLog.WriteLog("","Limit can not more than 2000.",false);
                    limit = 2000;
                }
                // The limit check runs first, so its log entry can appear even when the request is
                // then rejected for a missing FormId or FieldKeys.
                if (ObjectUtils.IsNullOrEmpty(formId))
                {
                    WebServiceLog.WriteLog("", "FormId is null.",false);
                    return result;
                }
                if (ObjectUtils.IsNullOrEmpty(fieldKeys))
                {
                    WebServiceLog.WriteLog("", "FieldKeys is null.", false);
                    return result;
                }
                // Keys are split on commas without trimming, so "FNumber, FName" passes " FName"
                // with its leading space.
                string[] fieldNames = fieldKeys.Split(',');
                QueryBuilderParemeter param = new QueryBuilderParemeter();
                param.FormId = formId;
                param.SelectItems = SelectorItemInfo.CreateItems(fieldNames);
                // FilterString and OrderString go into the query unchanged and default to empty
                // strings when absent.
                param.FilterClauseWihtKey = filter;
                param.OrderByClauseWihtKey = orderBy;
                param.StartRow = startRow;
                param.Limit = limit;
                param.TopRowCount = topRowCount;
                DynamicObjectCollection resultCol = QueryServiceHelper.GetDynamicObjectCollection(this._ctx, param);
                foreach (DynamicObject dyObj in resultCol)
                {
                    List<object> row = new List<object>();
                    foreach (SelectorItemInfo selectInfo in param.SelectItems)
                    {
                        // Values are read by each select item's property name in SelectItems
                        // order, so the i-th value of a row matches the i-th key in FieldKeys.
                        row.Add(dyObj[selectInfo.PropertyName]);
                    }
                    result.Add(row);
                }

                return result;
            }
            catch (Exception ex)
            {
                // The error is logged and then thrown again, so callers still see the failure.
                WebServiceLog.WriteLog("ExecuteBillQuery occured error.", ex);
                throw ex;
            }
        }
    }
}
