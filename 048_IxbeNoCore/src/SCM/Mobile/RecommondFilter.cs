namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 推荐筛选条件
    /// </summary>
    public class RecommondFilter
    {
        /// <summary>
        /// 筛选条件
        /// </summary>
        public string Filter { get; set; }
    }
}
