/*
 * Client for the DynamicForgaldeRo service. It sends dynamic-form calls asynchronously and hands
 * each result to the caller's callback. Call and CallByUrl both wrap that callback: when the
 * request succeeded and compression is on, a reply that does not look like JSON is Base64-decoded,
 * uncompressed and read as UTF-8 before the caller sees it. Any other reply passes through
 * untouched. When sequential requests are enabled, each request is also tagged with a queue id.
 */
using Kingdee.BOS.Cache;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceFacade;
using Kingdee.BOS.ServiceFacade.BrariRia;
using Kingdee.BOS.Util;
using System;
using System.Data;
using System.Text;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.DynamicForm
{
    public class DynamicForgaldeRoProxy : BaseServiceProxy
    {
        public DynamicForgaldeRoProxy()
        {
            // Compression follows the shared PelvaRa.HttpCompressed setting, which decides whether
            // the wrappers below inspect replies at all.
            this.Compressed = PelvaRa.HttpCompressed;
            this.TimeOut = TimeSpan.FromSeconds(1800);//特别特殊业务执行可能时间较长，先设置为30min
        }

        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.DynamicForm.DynamicForgaldeRo";
            }
        }

        public void CallByUrl(string url, Action<AsyncResult<String>> callBack, QueryCallback queryCallback = null)
        {
            Action<AsyncResult<String>> privateCallback = ( dataAsynResult)=>
            {
                // Failed results, and every result while Compressed is false, reach callBack
                // unchanged.
                if(dataAsynResult.Successful && this.Compressed)
                {
                    if (!IsJsonToke(dataAsynResult.ReturnValue))   //解压后如果不返回json则出异常
                    {//webapi或RequestJob等业务没对结果压缩时,仅解码返回结果不解压
                        DecodeCallback(callBack, dataAsynResult);
                        return;
                    }
                }
                callBack.Invoke(dataAsynResult);
            };
            this.ExecuteServiceAsync("CallByUrl", privateCallback, new object[] { url });
        }

        public void Call(Action<AsyncResult<String>> callBack, string serviceName, string pageId, string methodName, JSONArray pparams, QueryCallback queryCallback = null)
        {
            // This wrapper follows the same rule as in CallByUrl; only the operation name and its
            // four arguments differ.
            Action<AsyncResult<String>> privateCallback = (dataAsynResult) =>
            {
                if (dataAsynResult.Successful && this.Compressed)
                {
                    if (!IsJsonToke(dataAsynResult.ReturnValue))   //解压后如果不返回json则出异常
                    {//webapi或RequestJob等业务没对结果压缩时,仅解码返回结果不解压
                        DecodeCallback(callBack, dataAsynResult);
                        return;
                    }
                }
                callBack.Invoke(dataAsynResult);
            };
            this.ExecuteServiceAsync("Call", privateCallback, new object[] { serviceName, pageId, methodName, pparams });
        }

        protected override void OnAfterCreateRequest(KDBaseRequest req)
        {
            base.OnAfterCreateRequest(req);
            // When sequential requests are on, every request from this proxy gets ServiceName as
            // its SeqQueueId, so they all share one queue id.
            if(KDBaseRequest.IsSeqReq())
            {
                req.SeqQueueId = ServiceName;
            }
        }

        private static void DecodeCallback(Action<AsyncResult<string>> callBack, AsyncResult<string> o)
        {
            // The finally block makes sure the caller's callback runs even if Base64 decoding or
            // uncompressing throws. In that case ReturnValue keeps its original text, and the
            // exception still propagates after the callback returns.
            try
            {
                String s = o.ReturnValue;
                Encoding utf8 = Encoding.UTF8;
                byte[] encoded = new Base64Encoder(utf8).Decoding(s);
                byte[] buf = new KDZipProxy().Uncompress(encoded);
                o.ReturnValue = utf8.GetString(buf, 0, buf.Length);
            }
            finally
            {
                callBack.Invoke(o);
            }
        }

        private static bool IsJsonToke(string str)  //解压后如果不返回json则出异常
        {
            // For example, "null" in any letter case returns true, and so does an empty or blank
            // string. "\r\n [1]" also counts as JSON, since the newlines become spaces and
            // trimming leaves "[". "abc" gives "a" and returns false, which routes the reply
            // through DecodeCallback.
            if ("null".Equals(str, StringComparison.OrdinalIgnoreCase)) //null
            {
                return true;
            }

            string firstChar = string.IsNullOrWhiteSpace(str) || str.Length == 0 ? "" : str.Replace("\r", " ").Replace("\n", " ").Trim().Substring(0, 1);
            return firstChar.Equals("") || firstChar.Equals("{") || firstChar.Equals("["); //空串、Json对象、Json数组
        }
    }
}
