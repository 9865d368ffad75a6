/*
 * Posts a JSON string to a given URL over HTTP and returns the response body as text. RequestGYERP
 * is the transport used by GYClient.GYPost. Any failure is logged under the "CN" category together
 * with the request body and then rethrown, so the caller sees the original exception.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using Kingdee.BOS.Log;

namespace IxbeNo.FIN.Core.GY
{
    /// <summary>
    /// 请求管易操作
    /// </summary>
    public class GYERPDataOperate
    {
        public string RequestGYERP(string jsondata, string gyerpurl)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(gyerpurl);
                request.Method = "POST";
                request.ContentType = "application/json;charset=UTF-8";

                string obj = jsondata;
                byte[] postdata = Encoding.UTF8.GetBytes(obj);
                // The content length is the UTF-8 byte count, not the character count, because
                // non-ASCII text takes several bytes per character.
                request.ContentLength = postdata.Length;
                Stream requestStream = request.GetRequestStream();

                requestStream.Write(postdata, 0, postdata.Length);
                requestStream.Close();
                // A non-success HTTP status makes GetResponse throw a WebException, which reaches
                // the catch below.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream myResponseStream = response.GetResponseStream())
                using (StreamReader reader = new StreamReader(myResponseStream, Encoding.UTF8))
                {
                    string retString = reader.ReadToEnd();

                    return retString;
                }
            }
            catch (Exception ex)
            {

                Logger.Info("CN", string.Format("RequestGYERP--jsondata[{0}]--backstr[ ] -- {1}", jsondata, ex));
                throw;
            }

        }
    }
}
