using IxbeNo.Core.MFG.ENG;

namespace IxbeNo.Core.Mobile.Objects
{
    /// <summary>
    /// 列表参数（使用pull down refresh分页方式）
    /// </summary>
    public class MobPageArgs
    {
        /// <summary>
        /// Loading is on and paging starts at row 0. Limit is left at 0, so callers must set a page
        /// size.
        /// </summary>
        public MobPageArgs()
        {
            IsEnable = true;
            Start = 0;
        }
        
        /// <summary>
        /// 子单据体
        /// </summary>
        public string EntryKey { get; set; }

        /// <summary>
        /// 开始行
        /// </summary>
        public int Start { get; set; }

        /// <summary>
        /// 每页大小
        /// </summary>
        public int Limit { get; set; }

        /// <summary>
        /// 是否加载数据
        /// </summary>
        public bool IsEnable { get; set; }
    }
}
