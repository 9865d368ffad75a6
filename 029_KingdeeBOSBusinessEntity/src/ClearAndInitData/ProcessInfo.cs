namespace Kingdee.BOS.BusinessEntity.ClearAndInitData
{
    /// <summary>
    /// One step of a clear or check run, carrying progress, the current bill and row counts;
    /// DeletedRows is expected not to exceed TotalRows.
    /// </summary>
    public class ProcessInfo
    {
        /// <summary>
        /// 信息提示
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 进度
        /// </summary>
        public int Process { get; set; }

        /// <summary>
        /// 当前单据ID
        /// </summary>
        public long CurBillID { get; set; }

        /// <summary>
        /// 是否存在错误
        /// </summary>
        public bool HasFatalError { get; set; }

        /// <summary>
        /// 操作截至消息
        /// </summary>
        public string ResultMessage { get; set; }

        /// <summary>
        /// 操作截至ID
        /// </summary>
        public long ResultID { get; set; }

        /// <summary>
        /// 检查结果类型 （成功、失败、警告、开始执行、完成执行）
        /// </summary>
        public ResultType ResultType { get; set; }

        /// <summary>
        /// 总行数
        /// </summary>
        public long TotalRows { get; set; }

        /// <summary>
        /// 删除行数
        /// </summary>
        public long DeletedRows { get; set; }
    }

}
