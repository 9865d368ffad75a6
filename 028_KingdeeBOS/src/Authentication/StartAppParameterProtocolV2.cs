/*
 * A serializable bag of launch parameters with no logic of its own. Every string stays null, and
 * lcid and timestamp stay zero, until a caller or the deserializer sets them. Renaming a property
 * changes the field name it maps to.
 */
using System;

namespace Kingdee.BOS.Authentication
{
    /// <summary>
    /// 第三方系统（如CAS单点登录）启动程序时传入的参数。
    /// 属性名即传输的字段名。
    /// </summary>
    [Serializable]
    public class StartAppParameterProtocolV2
    {
        public string appid { get; set; }

        public string dbid { get; set; }

        public string dbname { get; set; }

        public int lcid { get; set; }

        public string username { get; set; }

        /// <summary>
        /// 来源类型，如CasAuth
        /// </summary>
        public string origintype { get; set; }

        public string signeddata { get; set; }

        /// <summary>
        /// 时间戳（秒）
        /// </summary>
        public long timestamp { get; set; }

        public string ErrorMessage { get; set; }

        public string entryrole { get; set; }

        public string formid { get; set; }

        public string formtype { get; set; }

        public string otherargs { get; set; }

        public string pkid { get; set; }
    }
}
