/*
 * Input for FormatTranslateUtil.Translate: Resource holds the number text, Type the style.
 */
namespace Kingdee.BOS.NumFormatTran
{
    /// <summary>
    /// 金额大写转换参数：数字文本和大写风格（UpperStyle 的名称或其整数值的文本）
    /// </summary>
    public class FormatTranslate
    {
        public string Resource { get; set; }

        public string Type { get; set; }
    }
}
