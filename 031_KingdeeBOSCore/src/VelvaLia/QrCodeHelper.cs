/*
 * GetQRCode asks the VelvaLia open API for a login QR code, signs the POST with OAuth and returns
 * a QRResult. When the HTTP call throws, that result carries an error instead. CreatQRCodeImage
 * encodes text into a QR bitmap on the local machine, and CreatQRCodeBase64Str saves that bitmap
 * as PNG and returns it Base64-encoded. Both local methods log and swallow exceptions, returning
 * null or an empty string.
 */
using Kingdee.BOS.BusinessEntity.VelvaLia;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Weibo;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using ThoughtWorks.QRCode.Codec;

namespace Kingdee.BOS.Core.VelvaLia
{
    public class QRCodeHelper
    {
        public static QRResult<QRCoderResult> GetQRCode(QRCodeInfo msg)
        {
            new QRCoderResult();
            QRResult<QRCoderResult> result = new QRResult<QRCoderResult>();
            string path = "openapi/third/v1/space/c/public/getloginercode";
            string url = KDConfiguration.Current.VelvaLiaPathUrl + path;
            string content = string.Empty;
            string authorizationStr = string.Empty;
            List<KDWeiboHttpParameter> postParameters = new List<KDWeiboHttpParameter>();
            postParameters.Add(new KDWeiboHttpParameter("callback", msg.callback));
            // The default brand name is encoded as UTF-8 and then Base64. The same callback and
            // content values go into the signed parameter list here and into the post body below.
            string encodeMsg = Convert.ToBase64String(Encoding.UTF8.GetBytes(BrandResourceHelper.GetDefaultBrandName()));
            postParameters.Add(new KDWeiboHttpParameter("content", encodeMsg));
            // The signed parameter string comes back through the out argument.
            new KDOAuthUtilsForVelvaLia().GetOauthUrl(url, "POST", msg.appId, msg.appSecret, null, null, null, msg.callback, postParameters, out authorizationStr);
            Dictionary<string, string> headers = new Dictionary<string, string>();
            authorizationStr.IndexOf("oauth_consumer_key");//取oauth_consumer_key开始的字符串
            // Uses the part of authorizationStr from oauth_consumer_key on: each & becomes ", and
            // each = becomes =", then a closing quote is added. Example:
            // oauth_consumer_key=k&oauth_nonce=n becomes OAuth
            // oauth_consumer_key="k",oauth_nonce="n". If the key is absent, IndexOf gives -1 and
            // Substring throws outside the try.
            headers["Authorization"] = "OAuth "
                    + authorizationStr.Substring(authorizationStr.IndexOf("oauth_consumer_key")).Replace("&", "\",").Replace("=", "=\"") + "\"";
            try
            {
                Dictionary<string, string> postBodys = new Dictionary<string, string>()
                {
                    { "callback",msg.callback},
                    { "content",    encodeMsg }
                };
                // On success the empty result built above is replaced by the parsed response; on
                // failure that empty result is kept and filled in below.
                result = VelvaLia.HttpRequestHelper.Instance.PostData<QRResult<QRCoderResult>>(url, postBodys, headers);
            }
            catch (Exception ex)
            {
                Logger.Info("VelvaLiaHelper.GetQRCode", url);
                Logger.Error("VelvaLiaHelper.GetQRCode ex", ex.Message, ex);
                // The localized message is formatted with the exception text in place of {0}.
                result.error = string.Format(ResManager.LoadKDString("获取二维码图片失败，详细信息:{0}", "002024030035077", SubSystemType.BOS, new object[0]), ex.Message);
                result.success = false;
            }
            return result;
        }
        /// <summary>
        /// 创建二维码
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string CreatQRCodeBase64Str(object text)
        {
            string result = string.Empty;
            try
            {
                Image img = CreatQRCodeImage(text);

                // A null image means encoding failed and was already logged, so the empty string
                // is returned.
                if (img != null)
                {
                    byte[] pic = null;
                    using (MemoryStream ms = new MemoryStream())
                    {
                        img.Save(ms, ImageFormat.Png);
                        // Save leaves the stream at its end, so it is rewound before the bytes are
                        // read back.
                        ms.Position = 0;
                        byte[] data = new byte[ms.Length];//将图片读取
                        ms.Read(data, 0, data.Length);
                        pic = data;
                        result = Convert.ToBase64String(pic);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Info("BOS CreatQRCodeString", ObjectUtils.GetString(text));
                Logger.Error("BOS CreatQRCodeString Error:", ex.Message, ex);
            }
            return result;
        }
        public static Image CreatQRCodeImage(object text)
        {
            Image result = null;
            try
            {
                QRCodeEncoder QRCodeEncoder = new QRCodeEncoder();
                // Byte mode with UTF-8 below, so any text is encoded byte by byte.
                QRCodeEncoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
                QRCodeEncoder.QRCodeScale = 4;
                QRCodeEncoder.QRCodeVersion = 0;
                // M is the standard QR error-correction level, which can recover about 15 percent
                // of damaged codewords.
                QRCodeEncoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M;
                // Null text makes ToString throw inside the try, so the error is logged and null
                // is returned.
                Bitmap img = QRCodeEncoder.Encode(text.ToString(), Encoding.GetEncoding("UTF-8"));

                result = img;
            }
            catch (Exception ex)
            {
                Logger.Info("BOS CreatQRCodeString", ObjectUtils.GetString(text));
                Logger.Error("BOS CreatQRCodeString Error:", ex.Message, ex);
            }
            return result;
        }
    }
}
