using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Net;
using System.Text;

namespace IxbeNo.Core.MFG.SFS.SignalR
{
    /// <summary>
    /// Sends messages by posting to the SignalR service's HTTP endpoint, which then pushes to MES
    /// clients.
    /// </summary>
    public class SFSSignalRSender
    {
        /// <summary>
        /// 调用服务端的SignalR发送消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageJson"></param>
        public static void SendMessageToSignalRServer(Context ctx, string messageJson)
        {
            // 1、获取SignalR 服务端的URL
            string serviceUrl = SignalRUtils.GetHubUrl();
            // 根据 ctx 来确定连接群组，如有需要指定到群组，可增加群组名称解析放到ctx中，最简单的方式是放在ctx的UniqueKey上传过来做标识
            string url = $"{serviceUrl}/SFSMessage/CallHubSendMessageByContext";
            // Message JSON is wrapped as a string field, so the server receives it escaped inside
            // "messageJson" rather than as a nested object.
            JObject para = new JObject();
            para.Add("messageJson", messageJson);
            // 待发送数据转换为URL字节格式
            string context = para.ToString();
            // Logs the full payload at debug level, including whatever the message contains.
            Logger.Debug("SendMessageToSignalRServer", $"SignalR服务的地址为：{url}，待发送的数据为：{context}");

            // 2、把待发送数据以Post方式发送到服务端，解析完成后会触发SignalR发送至MES客户端
            // 由客户端的API来实现发送SignalR事件，如以Http直连，或WS直连等人，然后由服务端返回数据至客户端，或由服务端来做客户端发送
            HttpWebRequest httpRequest = (HttpWebRequest)HttpWebRequest.Create(url);
            httpRequest.ContentType = "application/json";
            httpRequest.Method = "POST";
            using (Stream reqStream = httpRequest.GetRequestStream())
            {
                // Body is encoded as UTF-8 to match the JSON content type.
                byte[] postData = Encoding.UTF8.GetBytes(context);
                reqStream.Write(postData, 0, postData.Length);
                reqStream.Flush();
            }

            // The response is fetched so the call waits for the server; a non-success status
            // throws WebException to the caller. The response is disposed once received.
            using (HttpWebResponse httpRespone = (HttpWebResponse)httpRequest.GetResponse())
            {
            }
        }
    }
}
