using System;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Authentication
{
    /// <summary>
    /// 程序启动结果（随时可通过序列化与反序列化进行传输）
    /// </summary>
    [Serializable]
    public class StartAppResult
    {
        /// <summary>
        /// 启动时响应的标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 启动时响应的消息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 消息码
        /// 对于除了启动程序验证成功（CodeSuccess）情况下的通用结果，可以指定返回值为该属性传递消息码（一般为多语言消息码）
        /// 对于客户端，静态->消息提示框后，如果是这些情况的通用结果，可以提取该消息码，通过消息码去获取多语消息提示进行显示；
        /// </summary>
        public string MessageCode { get; set; }

        /// <summary>
        /// 启动结果状态
        /// </summary>
        public StartAppResultType ResultType { get; set; }

        /// <summary>
        /// 启动不成功时候的回调方式
        /// </summary>
        public StartAppResultCallBackType FailureCallBackType { get; set; }

        /// <summary>
        /// 当启动结果状态为重定位时，该属性保存程序重定向的URL
        /// </summary>
        public string RedirectUrl { get; set; }

        /// <summary>
        /// 当启动结果状态为退出时，该属性保存程序退出的退出类型
        /// </summary>
        public StartAppResultExitType ExitType { get; set; }

        /// <summary>
        /// 已登录用户的访问凭证
        /// </summary>
        public string UserToken { get; set; }

        /// <summary>
        /// UserContex会话Id(BOS增加用于跨AppScope Session维护的Key)
        /// </summary>
        public string SessionId { get; set; }

        /// <summary>
        /// 自定义参数
        /// </summary>
        public string CustomArgs { get; set; }

        /// <summary>
        /// 带标识的自定义参数
        /// </summary>
        public JSONObject CustomParam { get; set; }

        /// <summary>
        /// 品牌资源实体
        /// </summary>
        public BrandResourceEntity BrandEntity { get; set; } 

        /// <summary>
        /// 是否旧版客户端登录界面
        /// </summary>
        public bool IsGuiOldLoginUI { get; set; }

        /// <summary>
        /// 是否发送体验数据
        /// </summary>
        public bool SendUserBehaviorData { get; set; }

        /// <summary>
        /// 是否取消登录（需要取消登录会为IsSuccess = false 以及Cancel = true）
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 是否缺失验证信息
        /// </summary>
        /// <returns></returns>
        public bool IsMissVerify()
        {
            StartAppResult ret = this;
            bool isMissed = false;
            // True only for a result that reports success and no exit but carries no user token,
            // no message and no session id. Whitespace-only values count as missing. Example:
            // ResultType Success, ExitType NotExit, UserToken " ", Message null, SessionId ""
            // gives true. Any non-blank token, message or session id gives false, as does any
            // other ResultType or ExitType.
            isMissed = ret.ResultType == StartAppResultType.Success &&
                       ret.ExitType == StartAppResultExitType.NotExit &&
                       string.IsNullOrWhiteSpace(ret.UserToken) &&
                       string.IsNullOrWhiteSpace(ret.Message) &&
                       string.IsNullOrWhiteSpace(ret.SessionId);
            return isMissed;
        }

        /// <summary>
        /// 全局水印配置信息字符串
        /// </summary>
        public string GlobalWatermarkConfigStr
        {
            get;
            set;
        }

        /// <summary>
        /// 授权类型
        /// </summary>
        public int LicenseType { get; set; }

        /// <summary>
        /// 是否正在进行登录验证
        /// </summary>
        public bool IsStartLoginAuthen { get; set; }

        /// <summary>
        /// AppId(HTML5轻应用需要用到)
        /// </summary>
        public string AppId { get; set; }
    }

    /// <summary>
    /// 接口中需要使用的序列化类型
    /// </summary>
    public class PassportBindResult
    {
        /// <summary>
        /// These lower-case names mirror the field names of the serialized payload. With name-based
        /// serializers, renaming them changes which fields get filled.
        /// </summary>
        public int errcode { get; set; }
        public string description { get; set; }
        public PassportBindData data { get; set; }
    }

    /// <summary>
    /// 接口中需要使用的序列化类型
    /// </summary>
    public class PassportBindData
    {
        /// <summary>
        /// Both values are plain integers whose meaning is defined by the calling interface, not by
        /// this class.
        /// </summary>
        public int isbind { get; set; }
        public int bind_policy { get; set; }
    }
}
