/*
 * Notifies external callback endpoints that messages were read. For each message id it reads the
 * stored callback content from T_BAS_OPSMSG and parses it as JSON holding a url and an optional
 * params object. It then posts the params as a UTF-8 JSON body and logs both request and response.
 * The shared ResultInfo is marked successful as soon as any response carries code "0"; a later
 * failure does not clear that, and rows with empty content are skipped.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDHttpUtility;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.App.MessageCenter
{
    public class OpsMessageService : IOpsMessageService
    {
        /// <summary>
        /// 回调消息已读
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgId"></param>
        /// <returns></returns>
        public ResultInfo CallBackOpsMsgReaded(Context ctx, long msgId)
        {
            ResultInfo result = new ResultInfo();
            string sql = "SELECT FCALLBACKCONTENT FROM T_BAS_OPSMSG WHERE FMESSAGEID=@FMESSAGEID";
            List<SqlParam> paras = new List<SqlParam> { new SqlParam("@FMESSAGEID", KDDbType.Int64, msgId) };
            using (var reader = DBUtils.ExecuteReader(ctx, sql, paras))
            {
                // Each row found for the id is posted in turn; if no row matches, the result keeps
                // its initial Successful value.
                while (reader.Read())
                {
                    string callBackContent = DBReaderUtils.GetString(reader, "FCALLBACKCONTENT");
                    OpsMsgReadedCallBack(result, callBackContent);
                }
            }
            return result;
        }

        /// <summary>
        /// 批量回调消息已读
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgIds"></param>
        /// <returns></returns>
        public ResultInfo CallBackOpsMsgsReaded(Context ctx, long[] msgIds)
        {
            ResultInfo result = new ResultInfo();
            // Ids are longs joined into the SQL text, so {3,5} gives "IN (3,5)"; an empty array
            // returns before any query is built.
            if (msgIds.Length == 0)
            {
                return result;
            }
            string ids = string.Join(",", msgIds);
            string sql = string.Format("SELECT FCALLBACKCONTENT FROM T_BAS_OPSMSG WHERE FMESSAGEID IN ({0})", ids);
            // All contents are read into a list and the reader is closed before any HTTP call, so
            // no database reader stays open during the posts.
            List<string> callBackList = new List<string>();
            using (var reader = DBUtils.ExecuteReader(ctx, sql))
            {
                while (reader.Read())
                {
                    string callBackContent = DBReaderUtils.GetString(reader, "FCALLBACKCONTENT");
                    callBackList.Add(callBackContent);
                }
            }
            foreach (string callBackContent in callBackList)
            {
                OpsMsgReadedCallBack(result, callBackContent);
            }
            return result;
        }

        /// <summary>
        /// 消息已读调用
        /// </summary>
        /// <param name="callBackContent"></param>
        private void OpsMsgReadedCallBack(ResultInfo result, string callBackContent)
        {
            if (ObjectUtils.IsNullOrEmpty(callBackContent))
            {
                return;
            }

            JSONObject jsonObject = JSONObject.Parse(callBackContent);
            string url = jsonObject.GetString("url");
            JSONObject jsonParams = jsonObject.GetJSONObject("params");
            // Missing params leave an empty string, so a zero-byte body is posted.
            string paramsStr = string.Empty;
            if (jsonParams != null)
            {
                paramsStr = jsonParams.ToJSONString();
            }
            var reqData = Encoding.UTF8.GetBytes(paramsStr);
            Logger.Info("BAS", string.Format("CallBackOpsMsgReaded reqUrl: {0} , CallBackOpsMsgReaded content: {1}", url, paramsStr));
            string strResult = RequestUtility.HttpPost(url, reqData, "application/json", 0);
            Logger.Info("BAS", string.Format("CallBackOpsMsgReaded response: {0}", ObjectUtils.GetString(strResult)));

            JSONObject resObject = JSONObject.Parse(strResult);
            // Only a code whose string form is exactly "0" marks success; any other code, or a
            // null parse result, leaves Successful as it was.
            if (resObject != null && ObjectUtils.GetString(resObject.Get("code")).Equals("0"))
            {
                result.Successful = true;
            }
        }
    }

}
