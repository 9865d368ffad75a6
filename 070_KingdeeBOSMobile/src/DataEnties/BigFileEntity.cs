using System;

namespace Kingdee.BOS.Mobile.DataEnties
{
    /// <summary>
    /// 大文件下载
    /// </summary>
    [Serializable]
    public class BigFileEntity
    {
        /// <summary>
        /// 下载url
        /// </summary>
        public string url { get; set; }

        /// <summary>
        /// 资源后缀
        /// </summary>
        public string extdoc { get; set; }

        /// <summary>
        /// 使用缓存
        /// </summary>
        public bool localCache { get; set; }

        /// <summary>
        /// 是否每次都重新下载
        /// </summary>
        public bool redownload { get; set; }

        /// <summary>
        /// 回传参数
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // Property names are serialized as declared, so the lowercase names here are the JSON
            // keys the client sees.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }

}
