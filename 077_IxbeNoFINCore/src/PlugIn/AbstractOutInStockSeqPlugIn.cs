using Kingdee.BOS;
using IxbeNo.FIN.Core.PlugIn.Arg;

namespace IxbeNo.FIN.Core.PlugIn
{
    /// <summary>
    /// 出入库流水账插件基类
    /// </summary>
    public class AbstractOutInStockSeqPlugIn
    {
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 报表初始化
        /// </summary>
        public virtual void OnInitalContext(InitalArgs e)
        {
        }

        /// <summary>
        ///在进行报表操作之前
        /// </summary>
        public virtual void BeforeActionExecute(BeforeExecuteArgs e)
        {
        }

        /// <summary>
        /// 查询列配置之前
        /// </summary>
        public virtual void OnPreSelectFields(OnPreFieldArgs e)
        {
        }

        /// <summary>
        /// 在组合查询SQL参数之前
        /// </summary>
        public virtual void OnPreQueryParameter(OnPreQueryParam e)
        {
        }

        /// <summary>
        /// 在执行查询之前
        /// </summary>
        public virtual void BeforeQueryExecute(BeforeQueryArgs e)
        {
        }

        /// <summary>
        /// 在报表操作执行之后
        /// </summary>
        public virtual void AfterActionExecute(AfterExecuteArgs e)
        {
        }

        /// <summary>
        /// 保存动作后
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterSaveAction(AfterSaveActionArgs e)
        {
        }
    }
}
