/*
 * Turns XAML page markup into bitmaps by posting it in batches to an image-conversion HTTP
 * service, and fills page-number placeholders in page text. GetImageByHttpHost flattens the
 * conversion settings, picks the service URL from configuration, sends each batch as JSON and
 * decodes the returned base64 strings into Bitmaps in batch order. When anything on that path
 * throws, VerifyUrl runs first, so a malformed URL or an unreachable host surfaces as a
 * descriptive KDException. HandlePageNumber works on its own, on a StringBuilder the caller
 * supplies.
 */
using System;
using Kingdee.BOS.Http;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Drawing;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.Orm.DataEntity;
using System.Net.Sockets;
using System.Text;
using System.IO;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.KDNote
{
    internal class ImageServiceHelper
    {

        /// <summary>
        /// HandlePageNumber replaces this placeholder with the current page number and _pageTotal
        /// with the page count.
        /// </summary>
        private const string _pageIndex = "GetPageNumber()";

        private const string _pageTotal = "GetPageTotal()";

        private const string _specialChar = "☑";

        private const string _replaceSpecialChar = "√";

        public const int Radio = 2;

        /// <summary>
        /// HTTP调用接口
        /// </summary>
        public List<Image> GetImageByHttpHost(List<String> pageXAML, DynamicObjectCollection dyXamlTransformConfig)
        {
            List<Image> lstImages = new List<Image>();
            // Rows are flattened into a key/value map; a repeated FPARAMKEY keeps the value of the
            // last row.
            Dictionary<String, String> dicXamlTransformConfig = new Dictionary<string, string>();
            foreach (DynamicObject objDyn in dyXamlTransformConfig)
            {
                String strFParamKey = ObjectUtils.GetString(objDyn["FPARAMKEY"]);
                String strFParamValue = ObjectUtils.GetString(objDyn["FPARAMVALUE"]);
                dicXamlTransformConfig[strFParamKey] = strFParamValue;
            }
            var url = KDConfiguration.Current.ImageConvertUrl;
            // An empty or whitespace ImageConvertUrl falls back to an address built from the HTTP
            // scheme, host and file-convert job port.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(url))
            {
                url = $"{KDConfiguration.Current.HttpServerScheme}://{KDConfiguration.Current.HttpServerHost}:{KDConfiguration.Current.FileConvertServiceJobPort}/Image/XamlToBase64Image.kcapi";
            }
            // HTTP异常尝试提供出更有价值的信息
            // 1. 优先验证Url配置是否正确
            // 2. 尝试Ping URL
            try
            {
                // 将pageXAML一次性转到映像可能超过了最大限制。
                var totalNum = pageXAML.Count;
                var maxNumPerTime = KDConfiguration.Current.ImageConvertLimitCount;
                // A limit of zero or less is not usable, so batches of 20 pages are used instead.
                if (maxNumPerTime <= 0)
                    maxNumPerTime = 20;
                int totalTimes = 1;  //总调用次数
                // Ceiling division: 45 pages with a limit of 20 gives 45/20 = 2 with remainder 5,
                // so 3 calls cover pages 0–19, 20–39 and 40–44; with no pages, one call is still
                // made with an empty list.
                if (totalNum > maxNumPerTime)
                {
                    totalTimes = totalNum / maxNumPerTime;
                    var remain = totalNum % maxNumPerTime;
                    if (remain != 0)
                        totalTimes++;
                }
                List<string> tempPageXAML = new List<string>(128);
                for (int times = 0; times < totalTimes; times++)
                {
                    tempPageXAML.Clear();
                    tempPageXAML.AddRange(pageXAML.Skip(times * maxNumPerTime).Take(maxNumPerTime));
                    //*****************************************获取远程一个base64 字符数组****************************************

                    JSONObject inputGetBase64array = new JSONObject();

                    inputGetBase64array.Add("config", dicXamlTransformConfig);

                    inputGetBase64array.Add("xaml", tempPageXAML);

                    var strParams = JsonUtil.SerializeWithOutNull(inputGetBase64array, true);

                    // The setting is in minutes and HttpUtil takes milliseconds: 3 minutes gives 3
                    // * 60 * 1000 = 180000.
                    var postTimeout = KDConfiguration.Current.ImageConvertReqTimeOut * 60 * 1000; // 数据源取数显示图片时可能需要取数，因此这里要按配置的分钟数设置超时时间，避免取数未完成就走了超时机制

                    var result = HttpUtil.PostJson(url, postTimeout, strParams);

                    var httpResult = JsonUtil.DeserializeObject<GenericHttpResult<List<string>>>(result);
                    //返回获取的base64 字符数组 转成image对象。
                    if (httpResult.Code == 1)
                    {
                        var imgBytes = httpResult.Data;
                        if (imgBytes != null && imgBytes.Count > 0)
                        {
                            foreach (string str in imgBytes)
                            {
                                byte[] bytes = Convert.FromBase64String(str);
                                using (MemoryStream ms = new MemoryStream(bytes))
                                {
                                    using (Bitmap bitmap = new Bitmap(ms))
                                    {
                                        // A Bitmap read from a stream depends on that stream for
                                        // its lifetime, so a copy is made before the MemoryStream
                                        // and the temporary Bitmap are disposed; the copies belong
                                        // to the caller.
                                        Bitmap bmpa = new Bitmap(bitmap);
                                        lstImages.Add(bmpa);
                                    }
                                }
                            }
                        }
                    }
                }
                return lstImages;
            }
            catch (Exception ex)
            {
                // VerifyUrl throws its own KDException when the URL cannot be parsed or its host
                // and port refuse a TCP connection; only when both checks pass does the original
                // exception propagate.
                VerifyUrl(url);
                throw ex;
            }
        }
        /// <summary>
        /// Replaces the placeholders in place, so the caller's StringBuilder changes too: with
        /// pageIndex 3 and pageTotal 10, "GetPageNumber()/GetPageTotal()" becomes "3/10", and each
        /// ☑ becomes √. A null builder gives an empty string.
        /// </summary>
        public string HandlePageNumber(StringBuilder strText, int pageIndex, int pageTotal)
        {
            if (strText == null) return string.Empty;
            strText.Replace(_pageIndex, pageIndex.ToString()).Replace(_pageTotal, pageTotal.ToString())
            .Replace(_specialChar, _replaceSpecialChar);
            return strText.ToString();
        }
        /// <summary>
        /// 验证端口是否可连接
        /// </summary>
        private void VerifyUrl(string url)
        {
            var host = string.Empty;
            var port = 0;
            try
            {
                var uri = new Uri(url);
                host = uri.Host;
                port = uri.Port;
            }
            catch (Exception ex)
            {
                // Url解析失败
                var failedSb = new StringBuilder();
                failedSb.AppendLine(string.Format(ResManager.LoadKDString("所依赖后台服务站点Url地址错误：{0}", "00231906000010829", SubSystemType.SVC), url));
                failedSb.AppendLine(string.Format(ResManager.LoadKDString("异常信息为：{0}", "00231906000010830", SubSystemType.SVC), ex.Message));
                throw new KDException("VerifyUrl1", failedSb.ToString(), ex);
            }
            try
            {
                using (var client = new TcpClient())
                {
                    client.ReceiveTimeout = 5000;
                    client.SendTimeout = 5000;
                    // A successful connect only shows that the host accepts connections on that
                    // port; the client is disposed right away and the method returns normally.
                    client.Connect(host, port);
                }
            }
            catch (Exception ex)
            {
                //   Url解析成功而端口无法连接
                var connectFailedSb = new StringBuilder();
                connectFailedSb.AppendLine(ResManager.LoadKDString("所依赖后台服务站点无法访问，请检查后台服务站点是否可用", "00231906000008949", SubSystemType.SVC));
                connectFailedSb.AppendLine(string.Format(ResManager.LoadKDString("后台服务站点Url地址为：{0}", "00231906000008950", SubSystemType.SVC), url));
                connectFailedSb.AppendLine(string.Format(ResManager.LoadKDString("异常信息为：{0}", "00231906000010830", SubSystemType.SVC), ex.Message));
                throw new KDException("VerifyUrl2", connectFailedSb.ToString(), ex);
            }
        }
    }
}
