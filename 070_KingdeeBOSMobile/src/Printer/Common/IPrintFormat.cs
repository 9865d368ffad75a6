using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Mobile.Printer.Common
{
    /// <summary>
    /// 打印格式元素
    /// </summary>
    public interface IPrintFormat
    {
        /// <summary>
        /// 是否图形模式
        /// </summary>
        bool GraphicMode { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        double Width { get; set; }

        /// <summary>
        /// 高度
        /// </summary>
        double Height { get; set; }

        /// <summary>
        /// 增加一个参数
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        void Put(string key, object value);

        /// <summary>
        /// 获取格式JSON对象
        /// </summary>
        /// <returns></returns>
        JSONObject GetJSONObject();
    }
}
