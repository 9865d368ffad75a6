using System.Collections.Generic;

namespace Kingdee.BOS.Excel.Setting
{
    /// <summary>
    /// Excel导出格式设置
    /// </summary>
    public class ExcelSetting
    {
        public ExcelSetting()
        {
            // Default marker column name; callers may replace it through the setter.
            SplitCol = "*Split*";
        }
        /// <summary>
        /// 冻结区域
        /// </summary>
        public Frozen FrozenSetting { get; set; }

        /// <summary>
        /// 隔行颜色设置
        /// </summary>
        public bool IsIntervalColor { get; set; }

        /// <summary>
        /// 使用数值格式化单元格的列设置
        /// </summary>
        public List<string> NumbericFieldList { get; set; }

        /// <summary>
        /// 图片列
        /// </summary>
        public List<string> PictureFieldList { get; set; }
        /// <summary>
        /// 识别分栏数据列名
        /// </summary>
        public string SplitCol { get; set; }

        /// <summary>
        /// No default is set, so it starts at 0 unless assigned.
        /// </summary>
        public int NumberNegativePattern { get; set; }
    }
}
