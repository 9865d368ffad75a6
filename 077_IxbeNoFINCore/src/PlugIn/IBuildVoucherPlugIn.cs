using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.FIN.Core.PlugIn.Arg;

namespace IxbeNo.FIN.Core.PlugIn
{
    /// <summary>
    /// 生成凭证二开插件
    /// </summary>
    public interface IBuildVoucherPlugIn
    {
        /// <summary>
        /// 加载数据前插件
        /// </summary>
        /// <param name="e">生成凭证二开插件参数</param>
        void BeforeLoadBatchSourceData(BuildVoucherArgs e);
    }
}
