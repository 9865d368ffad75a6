using System;

namespace IxbeNo.FIN.Core.Const
{
    /// <summary>
    /// 描    述 :  其他常用字段常量类
    /// </summary>
    public class OtherFieldConst
    {
        /// <summary>
        /// 编码
        /// </summary>
        public const String FNUMBER = "FNUMBER";

        /// <summary>
        /// 名称
        /// </summary>
        public const String FNAME = "FNAME";

        /// <summary>
        /// 语言标识
        /// </summary>
        public const String FLOCALEID = "FLOCALEID";

        /// <summary>
        /// 组织ID
        /// </summary>
        public const String FORGID = "FORGID";
    }
}
