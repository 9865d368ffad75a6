using Kingdee.BOS.Http;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.KDNetwork
{
    /// <summary>
    /// 日志转发：把日志行（AnalyseLogInfo）的内容POST到它的地址，并把返回交给回调
    /// </summary>
    public class Redirector
    {
        public Redirector(ResponseType responseType)
        {
            this.ResponseType = responseType;
        }

        public ResponseType ResponseType { get; private set; }

        /// <summary>
        /// POSTs info.Content to info.Url with the content type (info.TimeOut in ms when set, else HttpUtil's) and
        /// hands the answer text to the callback (null when the response type is None); a failed request throws.
        /// </summary>
        public void RedirectRequest(AnalyseLogInfo info, RedirectorDelegate callback, string contentType)
        {
            string content = HttpUtil.Execute<string>(info.Url, HttpMethod.POST, null, contentType ?? info.ContentType,
                info.TimeOut > 0 ? (int?)info.TimeOut : null, info.Content ?? string.Empty);
            if (callback != null)
            {
                callback(this.ResponseType == ResponseType.None ? null : content, info);
            }
        }
    }
}
