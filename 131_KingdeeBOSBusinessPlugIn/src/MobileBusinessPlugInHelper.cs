/*
 * Builds the links that open a form in the mobile light app. GetServiceHost reads the host from a
 * system parameter, GetBillUrl builds the relative query path, and GetBillDistributionUrl joins
 * the two for the workflow bill detail form and appends the instance id. Every query value passes
 * through HttpUtility.UrlEncode.
 */
using System;
using System.Web;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.Business.PlugIn
{
    /// <summary>
    /// 移动端（轻应用）单据链接：域名取云之家配置，路径按轻应用跳转地址（mobile/dForm.aspx?appId=..&amp;formId=..）拼装
    /// </summary>
    public static class MobileBusinessPlugInHelper
    {
        /// <summary>
        /// 流程单据的移动端详情页
        /// </summary>
        private const string WFBillDetailFormId = "MOB_XWFBillDetail";

        /// <summary>
        /// 移动互联的域名：系统参数BOS_XunTongConfig的FCloudServiceHost，末尾补“/”；未配置时为空串
        /// </summary>
        public static string GetServiceHost(Context ctx)
        {
            string host = string.Empty;
            DynamicObject config = SystemParameterServiceHelper.Load(ctx, 0L, 0L, "BOS_XunTongConfig", 0L, true);
            if (config == null || !config.Contains("FCloudServiceHost") || config["FCloudServiceHost"] == null)
            {
                return host;
            }
            host = Convert.ToString(config["FCloudServiceHost"]).Trim();
            // Only a non-empty host gets the slash, so " abc " becomes "abc/". A blank setting
            // stays empty, and callers then get the path with no host in front.
            if (host.Length > 0 && host[host.Length - 1] != '/')
            {
                host += "/";
            }
            return host;
        }

        /// <summary>
        /// 单据的移动端显示地址（不带域名）：表单formId，工作流任务assignId作AssignId参数，动态参数custparam原样带上
        /// </summary>
        public static string GetBillUrl(Context ctx, string formId, string assignId, string custparam, string appId)
        {
            // A null appId, formId or ctx.DBId becomes an empty parameter value instead of
            // failing. formType is always mobile.
            string url = string.Format("mobile/dForm.aspx?appId={0}&formId={1}&formType=mobile&acctId={2}",
                HttpUtility.UrlEncode(appId ?? string.Empty), HttpUtility.UrlEncode(formId ?? string.Empty), HttpUtility.UrlEncode(ctx.DBId ?? string.Empty));
            // A blank or whitespace-only assignId or custparam leaves its parameter out entirely,
            // not present with an empty value.
            if (!string.IsNullOrWhiteSpace(assignId))
            {
                url += "&AssignId=" + HttpUtility.UrlEncode(assignId);
            }
            if (!string.IsNullOrWhiteSpace(custparam))
            {
                url += "&custparam=" + HttpUtility.UrlEncode(custparam);
            }
            return url;
        }

        /// <summary>
        /// 分享出去的流程单据地址（带域名）：打开流程单据详情页，实例标识放在instIdKey参数里
        /// </summary>
        public static string GetBillDistributionUrl(Context ctx, string instId, string instIdKey, string lightAppId)
        {
            string url = GetServiceHost(ctx) + GetBillUrl(ctx, WFBillDetailFormId, null, null, lightAppId);
            if (!string.IsNullOrWhiteSpace(instId))
            {
                // An empty instIdKey falls back to the parameter name InstId. A blank instId adds
                // no parameter, so the link opens the detail form without an instance.
                url += "&" + HttpUtility.UrlEncode(string.IsNullOrWhiteSpace(instIdKey) ? "InstId" : instIdKey) + "=" + HttpUtility.UrlEncode(instId);
            }
            return url;
        }
    }
}
