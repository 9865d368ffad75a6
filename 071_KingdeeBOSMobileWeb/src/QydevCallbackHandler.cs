/*
 * Serves an enterprise messaging callback endpoint using WXBizMsgCrypt, with token, corp id and
 * AES key taken from the query string. A GET verifies the callback URL by checking the signature
 * and writing back the decrypted echostr. A POST decrypts the body, parses it into a request
 * message and, for the supported message types, writes back one fixed encrypted text reply. Other
 * HTTP methods get an empty response, and the crypto factory and both steps are virtual, so a
 * subclass can replace them.
 */
using Kingdee.BOS.QyWeiXin;
using Kingdee.BOS.QyWeiXin.Entities;
using Kingdee.BOS.QyWeiXin.RequestEntities;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using Tencent;

namespace Kingdee.BOS.Mobile.Web
{
    public class QydevCallbackHandler : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            HttpRequest request = context.Request;
            HttpResponse response = context.Response;

            //如果是GET请求，需要验证URL情况
            if ("GET".Equals(request.HttpMethod, StringComparison.OrdinalIgnoreCase))
            {
                //验证URL合法性
                VerifyURL(request, response);
            }
            else if ("POST".Equals(request.HttpMethod, StringComparison.OrdinalIgnoreCase))
            {
                ProcessUserMsg(request, response);
            }
        }

        /// <summary>
        /// false makes ASP.NET create a new handler instance for each request instead of reusing
        /// one.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Credentials are read on every request from the Token, CorpID and EncodingAESKey query
        /// parameters, and a missing one arrives as null.
        /// </summary>
        protected virtual WXBizMsgCrypt GetWXBizMsgCrypt(HttpRequest request)
        {
            NameValueCollection querys = request.QueryString;
            string sToken = querys["Token"];
            string sCorpID = querys["CorpID"];
            string sEncodingAESKey = querys["EncodingAESKey"];

            return new WXBizMsgCrypt(sToken, sEncodingAESKey, sCorpID);
        }

        /// <summary>
        /// 验证URL
        /// </summary>
        protected virtual void VerifyURL(HttpRequest request, HttpResponse response)
        {
            WXBizMsgCrypt wxcpt = GetWXBizMsgCrypt(request);

            NameValueCollection querys = request.QueryString;
            string sVerifyMsgSig = querys["msg_signature"];
            string sVerifyTimeStamp = querys["timestamp"];
            string sVerifyNonce = querys["nonce"];
            string sVerifyEchoStr = querys["echostr"];

            int ret = 0;
            string sEchoStr = "";
            // A nonzero return is an error code, which is written back as 'ERR:' text. On 0,
            // sEchoStr holds the decrypted echo string, which becomes the response body.
            ret = wxcpt.VerifyURL(sVerifyMsgSig, sVerifyTimeStamp, sVerifyNonce, sVerifyEchoStr, ref sEchoStr);
            if (ret != 0)
            {
                response.Write("ERR: VerifyURL fail, ret: " + ret);
                return;
            }

            response.Write(sEchoStr); //验证URL成功，将sEchoStr返回
        }

        protected virtual void ProcessUserMsg(HttpRequest request, HttpResponse response)
        {
            WXBizMsgCrypt wxcpt = GetWXBizMsgCrypt(request);

            NameValueCollection querys = request.QueryString;
            string sReqMsgSig = querys["msg_signature"];
            string sReqTimeStamp = querys["timestamp"];
            string sReqNonce = querys["nonce"];

            // The whole request body is read as the encrypted payload for DecryptMsg.
            string sReqData = new StreamReader(request.InputStream).ReadToEnd();
            int ret = 0;
            string sMsg = "";
            ret = wxcpt.DecryptMsg(sReqMsgSig, sReqTimeStamp, sReqNonce, sReqData, ref sMsg);
            if (ret != 0)
            {
                response.Write("ERR: Decrypt fail, ret: " + ret);
                return;
            }
            // 解析接受到的消息
            IRequestMessageBase basemsg = Kingdee.BOS.QyWeiXin.RequestMessageFactory.GetRequestEntity(sMsg);

            // 根据消息的类型作出对应的操作
            switch (basemsg.MsgType)
            {
                // Image, link, location, text, video and file messages all fall through to the
                // same reply, and any other type returns with an empty response.
                case RequestMsgType.Image:
                    break;
                case RequestMsgType.Link:
                    break;
                case RequestMsgType.Location:
                    break;
                case RequestMsgType.Text:
                    break;
                case RequestMsgType.Video:
                    break;
                case RequestMsgType.File:
                    break;
                default:
                    return;
            }
            // The reply XML is constant; only the request's timestamp and nonce vary when it is
            // encrypted.
            string sRespData = "<xml><ToUserName><![CDATA[sample_receiver]]></ToUserName><FromUserName><![CDATA[sample_sender]]></FromUserName><CreateTime>1348831860</CreateTime><MsgType><![CDATA[text]]></MsgType><Content><![CDATA[感谢使用AlleTra，暂不支持消息回复！]]></Content><MsgId>1234567890123456</MsgId><AgentID>128</AgentID></xml>";
            string sEncryptMsg = "";
            ret = wxcpt.EncryptMsg(sRespData, sReqTimeStamp, sReqNonce, ref sEncryptMsg);
            response.Write(sEncryptMsg);

        }
    }
}
