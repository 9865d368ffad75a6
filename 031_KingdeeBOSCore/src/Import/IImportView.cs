namespace Kingdee.BOS.Core.Import
{
    /// <summary>
    /// 导入界面接口
    /// </summary>
    public interface IImportView
    {
        /// <summary>
        /// 添加界面SESSION
        /// </summary>
        void AddViewSession();

        /// <summary>
        /// 移除界面SESSION
        /// </summary>
        void RemoveViewSession();

        /// <summary>
        /// 汇总数据并填充到页面
        /// </summary>
        void SummaryDataAndFill();
    }
}
