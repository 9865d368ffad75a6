using Kingdee.BOS.Core.DynamicForm;

namespace IxbeNo.FIN.Core.CostConfig.CalServer
{
    /// <summary>
    /// 校验显示类型
    /// </summary>
    public class CheckShowType
    {
        /// <summary>
        /// 静态默认查看类型
        /// </summary>
        public CheckShowType()
        {
            // The page opens as a new main tab unless the caller sets another show type.
            ShowType = ShowType.MainNewTabPage;
        }
        /// <summary>
        /// 来源标识
        /// </summary>
        public string FromId { get; set; }
        /// <summary>
        /// 标识
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 打开方式
        /// </summary>
        public OpenType OpenType { get; set; }
        /// <summary>
        /// 显示类型
        /// </summary>
        public ShowType ShowType { get; set; }
    }
}
