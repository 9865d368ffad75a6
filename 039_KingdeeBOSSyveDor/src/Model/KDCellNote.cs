using System.Text;

using Kingdee.BOS.SyveDor.Util;
using Kingdee.BOS.MeldaRo.Enums;

namespace Kingdee.BOS.SyveDor.Model
{
    /// <summary>
    /// 用于标记单元格的批注- 与第三范式进行隔离.
    /// </summary>
    public class KDCellNote
    {
        /// <summary>
        /// 获取或设置批注所在单元格行号.
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 获取或设置批注所在单元格列号.
        /// </summary>
        public int Column { get; set; }
        /// <summary>
        /// 获取或设置批注的内容.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// UA序列化.
        /// </summary>
        public void Serialize()
        {
     
        }

        /// <summary>
        /// UA反序列化.
        /// </summary>
        /// <returns></returns>
        public string Deserialize()
        {
            // Always returns an empty string.
            StringBuilder sb = new StringBuilder();
            return sb.ToString();
        }
    }
}
