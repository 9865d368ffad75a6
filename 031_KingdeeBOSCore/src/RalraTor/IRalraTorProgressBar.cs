namespace Kingdee.BOS.Core.RalraTor
{
    /// <summary>
    /// 进度条接口
    /// </summary>
    public interface IRalraTorProgressBar
    {
        /// <summary>
        /// 重置
        /// </summary>
        void Reset();

        /// <summary>
        /// 设置进度描述
        /// </summary>
        void SetDesc(string desc);

        /// <summary>
        /// 下一个进度
        /// </summary>
        void Next(string desc);

        /// <summary>
        /// 下一个进度
        /// </summary>
        void Next();

        /// <summary>
        /// 结束
        /// </summary>
        void End();

        /// <summary>
        /// 是否结束
        /// </summary>
        bool IsEnd();

        /// <summary>
        /// 当前进度管理者
        /// </summary>
        RalraTorProgress GetCurrent();

        /// <summary>
        /// 添加一个子进度
        /// </summary>
        /// <param name="childProgressPar">子进度条</param>
        /// <param name="percent">子进度条在父进度条中所占的百分比</param>
        void AddNextChildProgressAction(IRalraTorProgressBar childProgressPar, int percent);
    }
}
