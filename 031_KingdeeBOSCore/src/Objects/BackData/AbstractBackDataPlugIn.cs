using Kingdee.BOS.Core.Objects.BackData.Args;

namespace Kingdee.BOS.Core.Objects.BackData
{
    /// <summary>
    /// <para>归档单据体，归档钩子</para>
    /// </summary>
    public class AbstractBackDataPlugIn:IBackDataPlugIn
    {
        /// <summary>
        /// 前置归档条件校验
        /// </summary>
        /// <param name="args">EnableTaskCheckArgs</param>
        public virtual void EnableTaskCheck(EnableTaskCheckArgs args)
        {
        }

        /// <summary>
        /// 归档开始
        /// </summary>
        /// <param name="args"></param>
        public virtual void BeginBackData(BeginBackDataEventArgs args)
        {
        }

        /// <summary>
        /// 一批归档开始前
        /// </summary>
        /// <param name="args"></param>
        public virtual void BeforeBatchBackData(BeforeBatchBackDataEventArgs args)
        {
        }

        /// <summary>
        /// 当一批归档成功后
        /// 当前请求的归档数据都已执行完成
        /// </summary>
        /// <param name="args"></param>
        public virtual void AfterBatchBackData(AfterBatchBackDataEventArgs args)
        {

        }

        /// <summary>
        /// 归档结束
        /// </summary>
        /// <param name="args"></param>
        public virtual void EndBackData(EndBackDataEventArgs args)
        {
        }
        /// <summary>
        /// 指定单据的数据反归档之前触发
        /// </summary>
        /// <param name="args"></param>
        public virtual void BeforePartRecoverData(BackDataPartRecoverArgs args)
        {
        }
    }
}
