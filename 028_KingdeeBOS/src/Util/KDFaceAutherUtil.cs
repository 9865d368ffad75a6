/*
 * Handles a face capture posted as JSON. FaceAutherVerify parses it, and SaveFaceCapture decodes
 * the Base64 "img" value into a JPEG under the web application's UploadFiles\Cam_Img folder. The
 * upload path then posts that file with the "uid" and "uname" values as multipart form data to the
 * configured face service, and the temporary file is deleted afterwards. KDFaceVerfiyRequest
 * collects form parts as byte arrays, joins them with a closing boundary and sends them with
 * HttpWebRequest. When uid is empty the reply JSON is checked for an errorCode and a uid; when uid
 * is given, any successful HTTP reply counts as success.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Web;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Util
{
    public class KDFaceAutherUtil
    {
        /// <summary>
        /// 人脸校验、上传用户人脸
        /// </summary>
        /// <param name="convalue">人脸检测数据</param>
        /// <returns></returns>
        public static string FaceAutherVerify(string convalue)
        {
            if (string.IsNullOrEmpty(convalue))
            {
                return "";
            }

            // 将人脸数据转为JSON格式
            JSONObject ps = KDObjectConverter.DeserializeObject<JSONObject>(convalue);

            // 保存人脸文件到临时目录
            string filefullpath = SaveFaceCapture(convalue);

            // An empty path means there was no HttpContext, no "img" value, or a failed decode or
            // save, so nothing is uploaded.
            if (!string.IsNullOrEmpty(filefullpath))
            {
                // 用户UID
                string uid = ps.GetValue<string>("uid", "");

                // 用户姓名
                string uname = ps.GetValue<string>("uname", "");

                // 上传人脸
                string responsecontent = UploadKingdeeFace(filefullpath, uid, uname);

                // 人脸文件不管上传成功与否都移除
                if (File.Exists(filefullpath))
                {
                    // Runs once the upload call returns, whether the upload succeeded or not.
                    File.Delete(filefullpath);
                }
                return responsecontent;
            }
            return "";
        }
        /// <summary>
        /// 保存图片信息
        /// </summary>
        /// <param name="convalue">人脸检测数据</param>
        /// <returns></returns>
        public static string SaveFaceCapture(string convalue)
        {
            if (string.IsNullOrEmpty(convalue))
            {
                return "";
            }
            // MapPath needs the current request context, so outside an ASP.NET request the method
            // only logs and returns an empty string.
            if (HttpContext.Current == null)
            {
                Logger.Info("BOS", string.Format("SaveFaceCapture Save Cam-File Fail,HttpContext.Current is null"));
                return "";
            }
            // 将图片数据转为JSON格式
            JSONObject ps = KDObjectConverter.DeserializeObject<JSONObject>(convalue);

            // 获取上传图片base64编码字符串 
            string camImgStr = DictionaryUtils.GetValue<string>(ps, "img");
            if (string.IsNullOrEmpty(camImgStr))
            {
                return "";
            }
            // 保存图片文件到临时目录
            string directPath = HttpContext.Current.Server.MapPath("UploadFiles\\Cam_Img");
            if (!Directory.Exists(directPath))
            {
                Directory.CreateDirectory(directPath);
            }

            string resourcesPath = directPath.TrimEnd(new char[] { '\\' });
            // The file name is a new GUID in "N" form (32 hex digits, no dashes), so concurrent
            // captures do not overwrite each other.
            string netFileFullName = resourcesPath + "\\" + Guid.NewGuid().ToString("N") + ".jpg";

            // Data URLs carry a header that ends in "base64,", and the 7 characters of that marker
            // are skipped so only the payload remains; NUL characters at either end are trimmed.
            if (camImgStr.IndexOf("base64,") >= 0)
            {
                // 有前缀的去掉前缀
                camImgStr = camImgStr.Substring(camImgStr.IndexOf("base64,") + 7).Trim(new char[] { '\0' });
            }
            else
            {
                // 没前缀的直接清理空字符
                camImgStr = camImgStr.Trim(new char[] { '\0' });
            }

            try
            {
                // Invalid Base64, or bytes that are not an image, throw here and end in the catch.
                // Redrawing into a new bitmap of the same size and saving it as JPEG re-encodes
                // any input image format to JPEG.
                byte[] arr = Convert.FromBase64String(camImgStr);
                using (MemoryStream ms = new MemoryStream(arr))
                {
                    using (Bitmap bmp1 = new Bitmap(ms))
                    {
                        //画板
                        using (Bitmap bmp2 = new Bitmap(bmp1, bmp1.Width, bmp1.Height))
                        {
                            //画笔
                            Graphics draw = Graphics.FromImage(bmp2);
                            //绘图
                            draw.DrawImage(bmp1, 0, 0);
                            draw.Dispose();
                            // 保存图片
                            bmp2.Save(netFileFullName, ImageFormat.Jpeg);
                        }
                    }
                }
                Logger.Info("BOS", string.Format("SaveFaceCapture Save Cam-File Successful,Path:{0}", netFileFullName));
                return netFileFullName;
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", string.Format("SaveFaceCapture Save Cam-File Exception,Path:{0}", netFileFullName), ex);
                return "";
            }
        }

        /// <summary>
        /// 上传人脸数据
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="uid"></param>
        /// <param name="uname"></param>
        /// <returns></returns>
        public static string UploadKingdeeFace(string filepath, string uid, string uname)
        {
            // 获取人脸服务器地址
            string KingdeeKiotUrl = KDConfiguration.Current.KingdeeKiotUrl + "face";
            // 调用上传人脸接口
            string message;
            string faceuid = "";
            // Out arguments bind by position, so the local faceuid receives GetVerifyFace's
            // message output and the local message receives its faceuid output. Hence an empty uid
            // returns the uid parsed from the reply, a given uid returns the raw reply text, and
            // any failure returns an empty string.
            bool isSuccess = GetVerifyFace(filepath, KingdeeKiotUrl, uid, uname, out faceuid, out message);
            Logger.Info("BOS", string.Format("UploadKingdeeFace Fun. Successful,Path:{0} Response:{1}", filepath, faceuid + " " + message));
            if (!isSuccess)
            {
                return "";
            }
            if (string.IsNullOrEmpty(uid))
            {
                return message;
            }
            else
            {
                return faceuid;
            }
        }

        /// <summary>
        /// 将Stream内容转化为Byte数组
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static byte[] ConvertStreamToByte(Stream input)
        {
            // Copies in 4096-byte chunks until Read returns 0, so the whole remaining stream is
            // read whatever its length; closing input stays with the caller.
            byte[] buffer = new byte[4096];
            using (MemoryStream ms = new MemoryStream())
            {
                int count;
                while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, count);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// 校验用户人脸
        /// </summary>
        /// <param name="filefullpath"></param>
        /// <param name="url"></param>
        /// <param name="uid"></param>
        /// <param name="uname"></param>
        /// <param name="message"></param>
        /// <param name="faceuid"></param>
        /// <returns></returns>
        public static bool GetVerifyFace(string filefullpath, string url, string uid, string uname, out string message, out string faceuid)
        {
            message = "";
            faceuid = "";
            // A missing file or an empty URL fails before any request is made, leaving both
            // outputs empty.
            if (!File.Exists(filefullpath))
            {
                return false;
            }
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            KDFaceVerfiyRequest request = new KDFaceVerfiyRequest();
            FileStream fs = new FileStream(filefullpath, FileMode.Open, FileAccess.Read);
            byte[] ByteArray = new byte[fs.Length];
            fs.Read(ByteArray, 0, ByteArray.Length);
            fs.Close();
            fs.Dispose();
            // The body holds, in this order, the name field, the uid field and the file part
            // "upload" sent as image/jpeg.
            request.SetFieldValue("name", uname);
            request.SetFieldValue("uid", uid);
            request.SetFieldValue("upload", Path.GetFileName(filefullpath), "image/jpeg", ByteArray);

            // Upload returns true only when the response carries no HTTP error; message then holds
            // the body text, and otherwise the error text.
            bool successFlag = request.Upload(url, out message);

            if (successFlag)
            {
                // With a uid supplied, any successful response counts as success, and message
                // keeps the raw response body.
                if (!string.IsNullOrEmpty(uid))
                {
                    return true;
                }
                try
                {
                    // Without a uid the body must be JSON, and message becomes its "message"
                    // value. Any "errorCode" property fails the call, and success needs a "uid"
                    // property, which is copied to faceuid. For example
                    // {"uid":"u1","message":"ok"} returns true with faceuid "u1" and message "ok".
                    JObject jb = JObject.Parse(message);
                    message = jb.Value<string>("message");
                    if (jb.Property("errorCode") != null)
                    {
                        return false;
                    }
                    if (jb.Property("uid") == null)
                    {
                        return false;
                    }
                    faceuid = jb.Value<string>("uid");
                    return true;
                }
                catch (Exception e)
                {
                    // A body that is not JSON leaves the parse error text in message, and the
                    // method returns false.
                    faceuid = "";
                    message = e.Message;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Builds a multipart/form-data body in memory and posts it once. Parts are added through
    /// SetFieldValue, and the closing boundary is appended when Upload calls MergeContent.
    /// </summary>
    public class KDFaceVerfiyRequest
    {
        /// <summary>
        /// Ordered body parts, each a complete encoded byte[] that starts with its boundary line;
        /// MergeContent casts every element to byte[].
        /// </summary>
        private ArrayList bytesArray;
        private Encoding encoding = Encoding.UTF8;
        private string boundary = string.Empty;

        /// <summary>
        /// 构造函数 创建上传请求
        /// </summary>
        public KDFaceVerfiyRequest()
        {
            bytesArray = new ArrayList();
            // 创建一个唯一的边界可能性很小，它不会显示在代码路径段或查询字符串。以下行设置的边界标记。
            string strBoundary = DateTime.Now.Ticks.ToString("x");
            boundary = "----WebKitFormBoundary" + strBoundary;
        }

        private byte[] MergeContent()
        {
            int length = 0;
            int clength = 0;
            // 写入尾部边界
            string footer = "--" + boundary + "--\r\n";
            byte[] footerBytes = encoding.GetBytes(footer);
            // Adds the closing boundary to the part list itself, so each call appends another
            // footer; Upload calls this once per request.
            bytesArray.Add(footerBytes);

            // 计算长度
            foreach (byte[] bytes in bytesArray)
            {
                length += bytes.Length;
            }

            // 合并为一个请求
            byte[] bytesContent = new byte[length];
            foreach (byte[] bytes in bytesArray)
            {
                bytes.CopyTo(bytesContent, clength);
                clength += bytes.Length;
            }
            return bytesContent;
        }

        /// <summary>
        /// 为证书创建验证回调方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="errors"></param>
        /// <returns></returns>
        public static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {

            // Accepts the server certificate only when default validation reported no errors.
            return errors == System.Net.Security.SslPolicyErrors.None;

        }

        private static System.Net.HttpWebRequest CreateRequest(string url)
        {
            System.Net.HttpWebRequest request = null;
            if (url.Contains("https"))
            {
                // Setting ServicePointManager.ServerCertificateValidationCallback changes
                // certificate checks for every HTTPS request in the process, not just this one.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                request.ProtocolVersion = System.Net.HttpVersion.Version11;
                return request;
            }
            return (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
        }

        /// <summary>
        /// 设置上传Field值</summary>
        /// <param name="fieldName">Filed</param>
        /// <param name="fieldValue">Value</param>
        public void SetFieldValue(string fieldName, string fieldValue)
        {
            // 用于键/值对字符串模板
            string strFormdataTemplate = "--" + boundary + "\r\nContent-Disposition:form-data;name=\"{0}\"\r\n\r\n{1}\r\n";
            // A text part is the boundary line, a Content-Disposition header with the name, a
            // blank line, the value and a CRLF; neither name nor value is escaped.
            string strFormitem = string.Format(strFormdataTemplate, fieldName, fieldValue);
            bytesArray.Add(encoding.GetBytes(strFormitem));
        }

        /// <summary>
        /// 设置上传文件值
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="filename"></param>
        /// <param name="contentType"></param>
        /// <param name="fileBytes"></param>
        public void SetFieldValue(string fieldName, string filename, string contentType, byte[] fileBytes)
        {
            // 用于文件上载字符串模板
            string CRLF = "\r\n";
            string strFileFormdataTemplate = "--" + boundary + "\r\nContent-Disposition:form-data; name=\"{0}\";filename=\"{1}\"\r\nContent-Type:{2}\r\n\r\n";
            string strFileitem = string.Format(strFileFormdataTemplate, fieldName, filename, contentType);
            byte[] header = encoding.GetBytes(strFileitem);
            byte[] ctrl = encoding.GetBytes(CRLF);
            // Header text, raw file bytes and a trailing CRLF are joined into one array, so the
            // file stays a single entry in the part list.
            byte[] item = new byte[header.Length + fileBytes.Length + ctrl.Length];
            header.CopyTo(item, 0);
            fileBytes.CopyTo(item, header.Length);
            ctrl.CopyTo(item, header.Length + fileBytes.Length);
            bytesArray.Add(item);
        }

        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="requestUrl">请求的地址</param>
        /// <param name="responseText">返回文本</param>
        /// <returns>成功返回True 失败返回False</returns>
        public bool Upload(string requestUrl, out string responseText)
        {
            System.Net.HttpWebRequest request = CreateRequest(requestUrl);
            // Using the managed thread id as the group name keeps connections from different
            // threads in separate pools.
            request.ConnectionGroupName = System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
            request.ReadWriteTimeout = 5000;
            request.Method = "POST";
            // With chunking off, ContentLength must equal the exact body length before
            // GetRequestStream, which is why the body is merged first.
            request.SendChunked = false;
            request.KeepAlive = true;
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            // Without Expect: 100-continue the body is sent at once, without waiting for an
            // interim reply from the server.
            request.ServicePoint.Expect100Continue = false;//Expect:100-continue
            request.ServicePoint.ConnectionLimit = 100;
            request.AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate;
            request.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8");
            request.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/61.0.3163.100 Safari/537.36";
            byte[] bytes;
            byte[] bytesContent = MergeContent();


            try
            {
                request.ReadWriteTimeout = 5000;

                //发送请求
                request.ContentLength = bytesContent.Length;
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(bytesContent, 0, bytesContent.Length);
                requestStream.Flush();
                requestStream.Close();

                // 获取发送请求后的反馈数据
                using (System.Net.WebResponse response = request.GetResponse())
                {
                    using (StreamReader stream = new StreamReader(response.GetResponseStream(), encoding))
                    {
                        responseText = stream.ReadToEnd();
                        Logger.Info("BOS", string.Format("UploadKingdeeFace Fun. Response:{0}", responseText));
                    }
                    return true;
                }
            }
            catch (System.Net.WebException webErr)
            {
                // An HTTP error status raises a WebException that carries a Response, and its body
                // is read as UTF-8 so the caller sees the server's error text. Without a response,
                // for example after a timeout, the exception message is used instead; both paths
                // return false.
                if (webErr.Response == null)
                {
                    responseText = webErr.Message;
                }
                else
                {
                    Stream stream = webErr.Response.GetResponseStream();
                    bytes = KDFaceAutherUtil.ConvertStreamToByte(stream);
                    responseText = System.Text.Encoding.UTF8.GetString(bytes);
                }
            }
            catch (Exception ex)
            {
                responseText = ex.Message;
            }
            Logger.Info("BOS", string.Format("UploadKingdeeFace Fun. Response:{0}", responseText));
            return false;
        }
    }
}
