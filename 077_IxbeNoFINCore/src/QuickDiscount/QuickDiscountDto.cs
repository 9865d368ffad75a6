/*
 * Calls an external discount service with JSON over HTTP. GetBankList looks up banks by keyword
 * and Calculate submits a trial request; both go through the private Post helper, which sends the
 * body and returns the raw reply text. The DTO classes mirror the replies, each wrapping a data
 * payload with msg and status strings, and Json.NET fills them by property name. Network errors
 * from Post reach the caller unchanged. A bank list reply that is not valid JSON is rethrown with
 * the raw text as its message, while Calculate lets Json.NET's own exception propagate.
 */
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using System.Net;
using System.IO;

namespace IxbeNo.FIN.Core.QuickDiscount
{
    /// <summary>
    /// 银行查询返回结果
    /// </summary>
    public class BankListResponse
    {
        public List<BankList> data { get; set; }

        public string msg { get; set; }

        public string status { get; set; }
    }


    public class BankList
    {
        public string bankCode { get; set; }
        public string bankLevel { get; set; }
        public string bankName { get; set; }
        public string id { get; set; }
        public string pName { get; set; }
    }

    /// <summary>
    /// 贴现试算请求
    /// Request
    /// </summary>
    public class QuickDiscountCalcRequest
    {
        /// <summary>
        /// 银行级别 例如 上海银行
        /// </summary>
        public string bankLevel { get; set; }

        /// <summary>
        /// 票据金额
        /// </summary>
        public string faceAmount { get; set; }

        /// <summary>
        /// 到期日
        /// </summary>
        public string dueDate { get; set; }
    }

    /// <summary>
    /// 贴现试算响应
    /// Response
    /// </summary>
    public class QuickDiscountCalcResponse
    {
        public CalculateResult data { get; set; }

        public string msg { get; set; }

        public string status { get; set; }
    }

    public class CalculateResult
    {
        public string billRate { get; set; }
        public string interest { get; set; }
        public string realMoney { get; set; }
    }

    public class QuickDiscountUtil
    {
        //贴现银行列表查询请求
        static string Url_GetBankCodeList = "http://tx.bigdataxy.com/api/v1/fm/getBankCodeList";
        //贴现银行费率匹配试算请求
        static string Url_Calculate = "http://tx.bigdataxy.com/api/v1/fm/rate/calc";

        /// <summary>
        /// http请求：返回JSON格式
        /// </summary>
        /// <param name="url"></param>
        /// <param name="jsondata"></param>
        /// <returns></returns>
        private string Post(string url, string jsondata)
        {
            // The catch only rethrows with "throw;", so WebException and other failures reach the
            // caller with their original stack trace.
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "application/json;charset=UTF-8";
                string body = jsondata;
                byte[] data = System.Text.Encoding.UTF8.GetBytes(body);
                // ContentLength must be the UTF-8 byte count, not the string length, so non-ASCII
                // keywords are sized correctly.
                req.ContentLength = data.Length;
                // The request stream must be fully written and closed before GetResponse, which
                // sends the request and waits for the reply.
                Stream stream = req.GetRequestStream();
                stream.Write(data, 0, data.Length);//写入参数
                stream.Close();
                // GetResponse throws WebException for error HTTP status codes, so only successful
                // reply bodies are returned from here.
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                Stream stream1 = response.GetResponseStream();
                StreamReader reader = new StreamReader(stream1, System.Text.Encoding.UTF8);
                string strjson = reader.ReadToEnd();
                stream1.Close();
                reader.Close();
                return strjson.ToString();
            }
            catch (Exception)
            {
                throw;
            }
        }


        public BankListResponse GetBankList(string keyword = null)
        {
            string json = string.Empty;
            // When the check reports a blank keyword, the body still carries the keyword field,
            // set to an empty string, rather than omitting it.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(keyword))
            {
                json = "{ \"keyword\":\"\" }";
            }
            else
            {
                // JsonConvert.ToString yields a quoted, escaped JSON string, and the doubled
                // braces are literal braces in string.Format; keyword ab"c produces {
                // "keyword":"ab\"c" }.
                json = string.Format("{{ \"keyword\":{0} }}", JsonConvert.ToString(keyword));
            }


            var url = Url_GetBankCodeList;

            string strResult = Post(url, json);
            // Only JsonReaderException is caught here, and it is turned into an exception whose
            // message is the raw reply, so a non-JSON page can be inspected.
            try
            {
                //解析返回串
                return JsonConvert.DeserializeObject<BankListResponse>(strResult);
            }
            catch (JsonReaderException)
            {
                throw new Exception(strResult);
            }
        }
        /// <summary>
        /// 试算
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public QuickDiscountCalcResponse Calculate(QuickDiscountCalcRequest request)
        {
            // Default serializer settings are used, so null request fields are written as JSON
            // null and names keep the property spelling.
            string json = JsonConvert.SerializeObject(request);
            var url = Url_Calculate;

            string strResult = Post(url, json);
            // Unlike GetBankList, parsing is not wrapped here, so a malformed reply surfaces as
            // Json.NET's exception.
            QuickDiscountCalcResponse result =
                JsonConvert.DeserializeObject<QuickDiscountCalcResponse>(strResult);
            return result;
        }

    }
}
