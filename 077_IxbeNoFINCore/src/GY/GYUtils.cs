/*
 * Reads the GY connection settings from the system parameter form BD_GYParameter and supplies
 * defaults when a value is missing, and pushes status updates for a list of codes. Single values
 * come through GetParamter, while the flow, bill-status and refund settings load the whole
 * parameter object and check that the field exists first. SynGYAccountWater needs the URL, app id,
 * session key and secret, then sends the codes in batches through GYClient.GYPost and collects
 * each reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;

namespace IxbeNo.FIN.Core.GY
{
    /// <summary>
    /// 管易API帮助类
    /// </summary>
    public class GYUtils
    {
        /// <summary>
        /// 获取管易URL
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetGYUrl(Context ctx)
        {
            // An empty or whitespace parameter falls back to the built-in endpoint, so this method
            // never returns blank, although GetGYPubUrlFromDB on its own can.
            string url = GetGYPubUrlFromDB(ctx);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(url))
            {
                return "http://api.guanyierp.com/rest/erp_open";
            }
            return url;
        }

        /// <summary>
        /// 获取管易URL
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetGYPubUrlFromDB(Context ctx)
        {
            // A missing parameter yields an empty string rather than null; the app id, secret and
            // session key getters below follow the same rule.
            object obj = SystemParameterServiceHelper.GetParamter(ctx, 0, 0, "BD_GYParameter", "FGYUrl");
            return obj != null ? obj.ToString() : "";
        }

        /// <summary>
        /// 获取管易APPID
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetGYAppId(Context ctx)
        {
            object obj = SystemParameterServiceHelper.GetParamter(ctx, 0, 0, "BD_GYParameter", "FAppId");
            return obj != null ? obj.ToString() : "";
        }

        /// <summary>
        /// 获取管易压秘钥
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetGYAppSecret(Context ctx)
        {
            object obj = SystemParameterServiceHelper.GetParamter(ctx, 0, 0, "BD_GYParameter", "FAppSecret");
            return obj != null ? obj.ToString() : "";
        }

        /// <summary>
        /// 获取用户Id
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetGYSessionkey(Context ctx)
        {
            object obj = SystemParameterServiceHelper.GetParamter(ctx, 0, 0, "BD_GYParameter", "SessionKey");
            return obj != null ? obj.ToString() : "";
        }

        /// <summary>
        /// 获取是否启动对接管易
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool FIsEnableConnGY(Context ctx)
        {
            var param = SystemParameterServiceHelper.GetParamter(ctx, 0, 0, "BD_GYParameter", "IsEnableConn2GY");
            // A missing value means disabled, while a stored value that is not a recognisable
            // boolean makes Convert.ToBoolean throw.
            bool flag = param != null ? Convert.ToBoolean(param) : false;
            return flag;
        }

        /// <summary>
        /// 根据管易流水类型流水到对应流程类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetGYFlowByAccount(Context ctx)
        {
            // Defaults to "A" when the object, the field or a non-blank value is missing;
            // otherwise the stored text is returned unchanged. GetGYCreateBillStatues follows the
            // same pattern.
            string flowByAccount = "A";
            var obj = SystemParameterServiceHelper.Load(ctx, 0, 0, "BD_GYParameter", 0, true);

            if (obj != null && DynamicObjectUtils.Contains(obj, "FGYFLOWBYACCOUNT") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(Convert.ToString(obj["FGYFLOWBYACCOUNT"]))))
            {
                flowByAccount = Convert.ToString(Convert.ToString(obj["FGYFLOWBYACCOUNT"]));
            }
            return flowByAccount;
        }

        /// <summary>
        /// 转账单创建状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetGYCreateBillStatues(Context ctx)
        {
            string sCreateBillStatues = "A";
            var obj = SystemParameterServiceHelper.Load(ctx, 0, 0, "BD_GYParameter", 0, true);

            if (obj != null && DynamicObjectUtils.Contains(obj, "FCreateBillStatues") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(Convert.ToString(obj["FCreateBillStatues"]))))
            {
                sCreateBillStatues = Convert.ToString(Convert.ToString(obj["FCreateBillStatues"]));
            }
            return sCreateBillStatues;
        }



        /// <summary>
        /// 和管易系统批量同步订单
        /// </summary>
        /// <param name="synGYAccountWater">单号</param>
        /// <param name="statues">同步状态</param>
        public static List<GYResultInfo> SynGYAccountWater(List<string> synGYAccountWater, Context ctx, int statues)
        {
            List<GYResultInfo> result = new List<GYResultInfo>();
            // A null or empty list returns an empty result without reading settings or sending
            // anything.
            if (synGYAccountWater != null && synGYAccountWater.Count > 0)
            {
                string cerpurl = GetGYUrl(ctx);
                string appkey = GetGYAppId(ctx);
                string sessionkey = GetGYSessionkey(ctx);
                string secret = GetGYAppSecret(ctx);

                // Checked before any request, so a missing setting stops the whole call before any
                // batch is sent.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(cerpurl) ||
                    ObjectUtils.IsNullOrEmptyOrWhiteSpace(appkey) ||
                    ObjectUtils.IsNullOrEmptyOrWhiteSpace(secret) ||
                    ObjectUtils.IsNullOrEmptyOrWhiteSpace(sessionkey))
                {
                    throw new KDException("CN", @"请配置管易对接参数！", null, true);
                }

                try
                {
                    // Codes go out 90 per request. With 200 codes, i = 0 sends items 0–89, i = 90
                    // sends 90–179 and i = 180 sends the last 20, giving three posts and three
                    // results in that order.
                    for (int i = 0; i < synGYAccountWater.Count; i += 90)
                    {

                        string[] code = synGYAccountWater.Skip(i)
                        .Take(Math.Min(synGYAccountWater.Count() - i, 90)).ToArray();

                        string message = string.Empty;
                        string method = "gy.erp.kingdeecloud.platform.finance.flow.syncstatus.update";
                        // statues is passed unchanged into the message for each batch.
                        SyStatusSendGYInfo sendGYInfo = new SyStatusSendGYInfo(code, statues, string.Empty, string.Empty, string.Empty,
                            appkey, method, sessionkey);
                        message = KDObjectConverter.SerializeObject(sendGYInfo);
                        // If one batch throws, the batches before it have already been sent and
                        // the method returns no result list.
                        var resp = GYClient.GYPost(ctx, method,message, cerpurl, secret);
                        // The reply is parsed again here, since GYClient.GYPost parsed it only for
                        // its log entry.
                        var gyResult = KDObjectConverter.DeserializeObject<GYResultInfo>(resp);
                        result.Add(gyResult);
                    }
                }
                catch
                {
                    throw;
                }
            }

            return result;
        }

        /// <summary>
        /// 是否同步管易退款单
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool GetIsSycRefundBill(Context ctx)
        {
            bool isSyc = false;
            var obj = SystemParameterServiceHelper.Load(ctx, 0, 0, "BD_GYParameter", 0, true);

            // Only the field's presence is checked, not whether it is blank. A null value converts
            // to false, and other non-boolean text makes Convert.ToBoolean throw.
            if (obj != null && DynamicObjectUtils.Contains(obj, "FSycRefundBill"))
            {
                isSyc = Convert.ToBoolean(obj["FSycRefundBill"]);
            }
            return isSyc;
        }

        /// <summary>
        /// 创建付款单/收款单对应的流程类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetGYSycFlowType(Context ctx)
        {
            // Same "A" default rule as GetGYFlowByAccount.
            string sycFlowType = "A";
            var obj = SystemParameterServiceHelper.Load(ctx, 0, 0, "BD_GYParameter", 0, true);

            if (obj != null && DynamicObjectUtils.Contains(obj, "FSycFlowType") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(Convert.ToString(obj["FSycFlowType"]))))
            {
                sycFlowType = Convert.ToString(Convert.ToString(obj["FSycFlowType"]));
            }
            return sycFlowType;
        }
    }
}
