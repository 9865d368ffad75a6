/*
 * Wraps the trial-information service so callers can read and update trial records for an order
 * form, list active trials and their form ids, post a customer-trial record over HTTP and send
 * expiry messages. Each method follows the same pattern: it obtains an ITrialInfoService proxy for
 * the given context, makes its call inside try, and releases the proxy in finally. That way the
 * proxy is closed whether the call returns or throws. Only RecordTrialInfo does work of its own,
 * turning the service's CustTrial into a JSON request body and parsing the HTTP reply into a
 * JSONObject.
 */
using System.Collections.Generic;
using Kingdee.BOS.Contracts.Trial;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Trial;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDHttpUtility;

namespace Kingdee.BOS.ServiceHelper.Trial
{
    public class TrialInfoServiceHelper
    {
        #region 试用过期处理
        /// <summary>
        /// 获取订单试用信息
        /// </summary>
        /// <param name="formid"></param>
        /// <returns></returns>
        public static TrialInfo GetTrialInfo(Context ctx, string formid)
        {
            ITrialInfoService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<ITrialInfoService>(ctx);
            try
            {
                return serviceProxy.GetTrialInfo(ctx, formid);
            }
            finally
            {
                // This runs even when GetTrialInfo throws, so a failed lookup does not leave the
                // proxy open; the exception still reaches the caller after the close.
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(serviceProxy);
            }
        }


        /// <summary>
        /// 更新试用到期处理方式
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formid"></param>
        public static void UpdateTrialStatus(Context ctx, string formid, string status)
        {
            ITrialInfoService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<ITrialInfoService>(ctx);
            try
            {
                serviceProxy.UpdateTrialStatus(ctx, formid, status);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(serviceProxy);
            }
        }

        /// <summary>
        /// 获取所有有效产品试用信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="isUpdateOverdue">是否覆盖试用过期处理方式</param>
        /// <returns></returns>
        public static List<TrialInfo> GetAllUsefulTrialInfo(Context ctx, bool isUpdateOverdue)
        {
            ITrialInfoService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<ITrialInfoService>(ctx);
            try
            {
                return serviceProxy.GetAllUsefulTrialInfo(ctx, isUpdateOverdue);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(serviceProxy);
            }
        }

        /// <summary>
        /// 根据订单编码，获取所有对应的单据的formid
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="number">订单编码</param>
        /// <returns></returns>
        public static List<string> GetAllTrialFormId(Context ctx, string number)
        {
            ITrialInfoService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<ITrialInfoService>(ctx);
            try
            {
                return serviceProxy.GetAllTrialFormId(ctx, number);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(serviceProxy);
            }
        }

        /// <summary>
        /// 重新记录订单申请信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formid"></param>
        /// <returns></returns>
        public static JSONObject RecordTrialInfo(Context ctx, string formid)
        {
            ITrialInfoService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<ITrialInfoService>(ctx);
            try
            {
                JSONObject jSONObject = new JSONObject();
                // The trial record is read through the same proxy before it is closed. If
                // GetCustTrial yields null, the first Add below throws NullReferenceException, and
                // the finally block still closes the proxy.
                CustTrial custTrial = serviceProxy.GetCustTrial(ctx, formid);
                // jSONObject2 is the request body: ten trial fields, each keyed by the name of the
                // CustTrial property it is copied from, with no conversion or filtering of the
                // values.
                JSONObject jSONObject2 = new JSONObject();
                jSONObject2.Add("ProdInstCode", custTrial.ProdInstCode);
                jSONObject2.Add("CustName", custTrial.CustName);
                jSONObject2.Add("Number", custTrial.Number);
                jSONObject2.Add("Name", custTrial.Name);
                jSONObject2.Add("FormId", custTrial.FormId);
                jSONObject2.Add("TopClassId", custTrial.TopClassId);
                jSONObject2.Add("StartTime", custTrial.StartTime);
                jSONObject2.Add("EndTime", custTrial.EndTime);
                jSONObject2.Add("PtNumber", custTrial.PtNumber);
                jSONObject2.Add("Description", custTrial.Description);
                // The body is serialized once and encoded as UTF-8 bytes, matching the
                // application/json content type passed to HttpPost.
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(jSONObject2.ToJSONString());
                string uRL = string.Format("", new object[]
                {
                });
                    // The URL is logged before the post and the raw response right after it, so
                    // the reply text is in the BAS log even when JSONObject.Parse below fails on
                    // it.
                    Kingdee.BOS.Log.LoggerWithContext.Info(ctx, "BAS", string.Format("记录客户试用信息请求URL: {0}", uRL));
                string text = Kingdee.BOS.KDHttpUtility.RequestUtility.HttpPost(uRL, bytes, "application/json", 0);
                Kingdee.BOS.Log.LoggerWithContext.Info(ctx, "BAS", string.Format("记录客户试用信息response: {0}", text));
                // This replaces the empty JSONObject created at the start. If HttpPost or Parse
                // throws, nothing is returned, and the exception reaches the caller after the
                // proxy is closed.
                jSONObject = JSONObject.Parse(text);
                return jSONObject;
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(serviceProxy);
            }
        }
        #endregion


        #region 试用过期提示-云

        /// <summary>
        /// 发送试用过期相关的信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="trialInfo"></param>
        /// <returns></returns>
        public static ResultInfo SendTrialExpMessage(Context ctx, TrialInfo trialInfo)
        {
            ITrialInfoService serviceProxy = Kingdee.BOS.Contracts.ServiceFactory.GetService<ITrialInfoService>(ctx);
            try
            {
                // trialInfo is passed straight to the service, and the ResultInfo it produces is
                // returned unchanged.
                return serviceProxy.SendTrialExpMessage(ctx, trialInfo);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(serviceProxy);
            }
        }
        #endregion  
    }
}
