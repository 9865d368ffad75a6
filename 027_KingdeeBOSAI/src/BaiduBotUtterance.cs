/*
 * Sends the user's text and session id to the Baidu UNIT utterance endpoint as a JSON POST and
 * wraps the parsed JSON reply in a BaiduUtteranceResult. It is the concrete step that the base
 * class's DoUnit calls first, before it checks the error code, result and action list. Each call
 * first fetches a fresh access token.
 */
using System.Net;
using System.Text;
using Kingdee.BOS.AI.Entity.BaiduUnit;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Robot;
using Kingdee.BOS.Core.Robot;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.AI
{
    public class BaiduBotUtterance : BotUtterance<BaiduUtteranceResult, BaiduBotResult, RobotReplyMessage, BaiduAction, BaiduQuRes, BaiduSchema, BaiduActionType, BaiduBotSlot>
    {
        public BaiduBotUtterance(Context ctx) : base(ctx)
        {

        }

        /// <summary>
        /// 获取解析语义的结果
        /// </summary>
        /// <param name="sContent">用户发送的内容</param>
        /// <param name="sSessionId">会话id</param>
        /// <returns></returns>
        protected override BaiduUtteranceResult GetUtteranceResult(string sContent, string sSessionId)
        {
            // getAccessToken posts a new token request on every call. If that request fails, it
            // returns an empty string, and the UNIT call below then goes out with an empty
            // access_token.
            string token = BaiduUnitAccessToken.getAccessToken();
            //获取UNIT系统访问地址
            string strUrl = BaiduUnitAccessToken.ServerUrl + "rpc/2.0/solution/v1/unit_utterance?access_token=" + token;
            //向访问地址发送请求，并获取结果
            HttpWebRequest sendRequest = (HttpWebRequest)WebRequest.Create(strUrl);
            sendRequest.Method = "post";
            sendRequest.ContentType = "application/json";
            sendRequest.KeepAlive = true;


            // JavaScriptStringEncode escapes quotes, backslashes and control characters, so user
            // text such as a"b stays inside its JSON string literal.
            string strJson = "{\"scene_id\":12329,\"query\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(sContent) + "\", \"session_id\":\"" + System.Web.HttpUtility.JavaScriptStringEncode(sSessionId) + "\"}";
            byte[] data = System.Text.Encoding.UTF8.GetBytes(strJson);

            // ContentLength is the UTF-8 byte count, not the character count, and must be set
            // before GetRequestStream. Chinese text takes more bytes than characters.
            sendRequest.ContentLength = data.Length;
            System.IO.Stream stream = sendRequest.GetRequestStream();
            stream.Write(data, 0, data.Length);


            // HttpWebRequest.GetResponse throws WebException for error status codes. Nothing here
            // catches it, so it reaches the caller of DoUnit.
            HttpWebResponse response = (HttpWebResponse)sendRequest.GetResponse();
            System.IO.StreamReader sr = new System.IO.StreamReader(response.GetResponseStream(), Encoding.UTF8);
            //返回结果网页（html）代码 
            string content = sr.ReadToEnd();

            JSONObject res = JSONObject.Parse(content);
            return new BaiduUtteranceResult(res);
        }
    }
}
