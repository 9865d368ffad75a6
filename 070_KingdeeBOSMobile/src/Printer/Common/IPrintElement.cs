using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Mobile.Printer.Common
{
    /// <summary>
    /// 打印内容元素
    /// </summary>
    public interface IPrintElement
    {
        /// <summary>
        /// 类型
        /// </summary>
        PrintElementType Type { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// 值
        /// </summary>
        string Value { get; set; }
        /// <summary>
        /// 样式
        /// </summary>
        string Style { get; set; }
        /// <summary>
        /// 打印格式
        /// </summary>
        IPrintFormat Format { get; set; }

        /// <summary>
        /// 解析绑定表达式
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        JSONObject GetBindValue(PrintBindValueArgs arg);

    }
}
