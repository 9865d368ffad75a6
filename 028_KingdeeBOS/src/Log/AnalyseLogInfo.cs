using System;

namespace Kingdee.BOS.Log
{
    /// <summary>
    /// 日志服务自定义日志行记录参数
    /// </summary>
    [Serializable]
    public class AnalyseLogInfo
    {
        /// <summary>
        /// 回调地址
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// 是否向回调地址回传结果
        /// </summary>
        public bool NeedCallBack { get; set; }
        /// <summary>
        /// 日志内容， 如果IsBase64Call为True，需要填写为Base64字符串
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 日志自定义事件
        /// </summary>
        public string EventName { get; set; }
        /// <summary>
        /// contentType
        /// </summary>
        public string ContentType { get; set; }
        /// <summary>
        /// 是否base64转码
        /// </summary>
        public bool IsBase64Call { get; set; }
        /// <summary>
        /// 是否后台加密
        /// </summary>
        public bool IsCrypt { get; set; }
        /// <summary>
        /// 其他需要透传的业务数据
        /// </summary>
        public string OtherData { get; set; }
        /// <summary>
        /// 是否向回调地址回传上面自由填写的字段
        /// </summary>
        public bool IsCallBackWithOtherData { get; set; }

        /// <summary>
        /// 超时时间
        /// </summary>
        public int TimeOut { get; set; }

        /// <summary>
        /// 是否上传到数据中心
        /// </summary>
        public bool ToRctCaBak { get; set; }

        /// <summary>
        /// Nothing is initialised here: flags stay false, TimeOut stays 0 and the strings stay
        /// null. When IsBase64Call is true, Content must already hold Base64 text, because nothing
        /// here encodes it.
        /// </summary>
        public AnalyseLogInfo()
        {
        }
    }
}
