/*
 * Groups a report's presentation settings as plain string properties; nothing here parses, checks
 * or defaults them, so each starts null.
 */
namespace Kingdee.BOS.SyveDor.Model
{
    /// <summary>
    /// 一个报表呈现相关的设置
    /// 有关于呈现的信息都放在这里，如视口信息，打印设置，使用布局等
    /// </summary>
    public class KDPresentation
    {
        public string ViewportInfo { get; set; }

        public string AxisModels { get; set; }

        public string StyleModels { get; set; }

        public string SpanModels { get; set; }

        public string Notes { get; set; }

        public string FilterBar { get; set; }
    }
}
