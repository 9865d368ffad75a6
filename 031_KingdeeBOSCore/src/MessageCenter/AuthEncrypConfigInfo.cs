/*
 * Holds a public and a private key as UTF-8 bytes plus a creation time. ToJsonString and
 * JsonStringToInfo convert to and from a JSON object with members Pri, Pub and CreateDate. On the
 * way out the keys are written as strings through GetPrivate and GetPublic; on the way in they are
 * read back by UTF-8 encoding those strings.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Text;

namespace Kingdee.BOS.Core.MessageCenter
{
    /// <summary>
    /// 鉴权加密配置信息
    /// </summary>
    public class AuthEncrypConfigInfo
    {
        /// <summary>
        /// 公钥
        /// </summary>
        public Byte[] Pub { get; set; }

        /// <summary>
        /// 私钥
        /// </summary>
        public Byte[] Pri { get; set; }


        /// <summary>
        /// 数据创建日期
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 构造方法
        /// </summary>
        public AuthEncrypConfigInfo() 
        {
            // The creation time defaults to local time at construction. JsonStringToInfo
            // overwrites it with the stored value.
            this.CreateDate = DateTime.Now;
        }

        /// <summary>
        /// JSON 字符串转换
        /// </summary>
        /// <returns>JSON字符串</returns>
        public string ToJsonString()
        {
            // GetPrivate and GetPublic decode the byte arrays, so both must be non-null before
            // this call or decoding throws.
            JSONObject jsonObject = new JSONObject();
            jsonObject["Pri"]=this.GetPrivate();
            jsonObject["Pub"]=this.GetPublic();
            jsonObject["CreateDate"] = this.CreateDate;
            return jsonObject.ToString();
        }

        /// <summary>
        /// JSON字符串转换 
        /// </summary>
        /// <param name="strJson">JSON字符串</param>
        /// <returns>鉴权加密配置信息</returns>
        public static AuthEncrypConfigInfo JsonStringToInfo(string strJson)
        {
            AuthEncrypConfigInfo resultInfo = null;
            if (!StringUtils.IsEmpty(strJson))
            {
                try
                {
                    JSONObject jsonObject = JSONObject.Parse(strJson);
                    // All three members must be present. If any is missing, the method returns
                    // null without logging.
                    if (jsonObject.ContainsKey("Pri") && jsonObject.ContainsKey("Pub") && jsonObject.ContainsKey("CreateDate"))
                    {
                        resultInfo = new AuthEncrypConfigInfo();
                        string tempStr = jsonObject["Pri"] as string;
                        resultInfo.Pri = Encoding.UTF8.GetBytes(tempStr);
                        tempStr = jsonObject["Pub"] as string;
                        resultInfo.Pub = Encoding.UTF8.GetBytes(tempStr);
                        // A value that cannot be cast to DateTime throws here, and the exception
                        // is logged by the catch below.
                        DateTime createDate = (DateTime)jsonObject["CreateDate"];
                         resultInfo.CreateDate  = createDate; 
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("BAS", "get json  convert to  AuthEncrypConfigInfo is error.", ex);
                }
            }
            // Returns null for an empty string, for missing members or when the JSON fails to
            // parse.
            return resultInfo;
        }

        /// <summary>
        /// 获取私钥字符串
        /// </summary>
        /// <returns>私钥字符串</returns>
        public string GetPrivate()
        {
            return Encoding.UTF8.GetString(this.Pri);
        }

        /// <summary>
        /// 获取公钥字符串
        /// </summary>
        /// <returns>公钥字符串</returns>
        public string GetPublic()
        {
            return Encoding.UTF8.GetString(this.Pub);
        }

        /// <summary>
        /// 设置私钥
        /// </summary>
        public void SetPrivate(string str)
        {
            // Stores the UTF-8 bytes of the string, the inverse of GetPrivate.
            this.Pri = Encoding.UTF8.GetBytes(str); 
        }

        /// <summary>
        /// 设置公钥
        /// </summary>
        public void SetPublic(string str)
        {
            this.Pub = Encoding.UTF8.GetBytes(str);
        }
    }
}
