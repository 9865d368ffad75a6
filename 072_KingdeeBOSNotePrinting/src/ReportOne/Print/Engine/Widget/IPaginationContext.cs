namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
    /// <summary>
    /// 分页上下文接口.
    /// </summary>
    public interface IPaginationContext
    {
        /// <summary>
        /// 重置循环生命状态
        /// </summary>
        void ResetState();

        /// <summary>
        /// 执行绝处逢生
        /// </summary>		
        void Relive();

        /// <summary>
        /// 进入死循环,停止绝处逢生
        /// </summary>
        void Dead();

        /// <summary>
        /// 是否已进入死循环
        /// </summary>
        bool IsDead { get; }

        /// <summary>
        /// 是否请求绝处逢生
        /// </summary>
        bool IsRequestRelive { get; }
    }
}
