using System;

namespace Kingdee.BOS.Authentication
{
    /// <summary>
    /// 登录后首页要打开的表单（随启动参数传给客户端）
    /// </summary>
    [Serializable]
    public class StartAppHomePageArgs
    {
        /// <summary>
        /// 打开方式（single为单页）
        /// </summary>
        public string OpenMode { get; set; }

        public string FormId { get; set; }

        public string FormArgs { get; set; }

        public string FormType { get; set; }

        /// <summary>
        /// 自定义参数
        /// </summary>
        public string CustomArgs { get; set; }

        /// <summary>
        /// 要打开的单据内码
        /// </summary>
        public string PkId { get; set; }
    }
}
