namespace IxbeNo.Core.Mobile.GWB.Objects
{
    /// <summary>
    /// 工作台
    /// </summary>
    public class WorkBenchForm
    {
        /// <summary>
        /// 列表标识
        /// </summary>
        public string ListKey { get; set; }

        /// <summary>
        /// 详情标识
        /// </summary>
        public string DetailKey { get; set; }

        /// <summary>
        /// 编辑标识
        /// </summary>
        public string EditKey { get; set; }

        /// <summary>
        /// 编辑分录标识
        /// </summary>
        public string EntryEditKey { get; set; }
    }
}
