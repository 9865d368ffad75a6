/*
 * Packs business tip information into a client action object whose methodname is ShowBizTipsInfo
 * and whose params array holds the tip as JSON.
 */
using Kingdee.BOS.BizTipsInfo;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 发往客户端的动作
    /// </summary>
    public static class WebActionUtils
    {
        /// <summary>
        /// 显示业务提示的动作：methodname为ShowBizTipsInfo，params为提示内容
        /// </summary>
        public static JSONObject CreateBizTipsInfoAction(IBizTipsInfo tipsInfo)
        {
            JSONObject action = new JSONObject();
            action["methodname"] = "ShowBizTipsInfo";
            JSONArray args = new JSONArray();
            // A serialize-then-deserialize round trip turns the tip object into a JSONObject that
            // carries its serialized properties.
            args.Add(KDObjectConverter.DeserializeObject<JSONObject>(KDObjectConverter.SerializeObject(tipsInfo)));
            action["params"] = args;
            return action;
        }
    }
}
