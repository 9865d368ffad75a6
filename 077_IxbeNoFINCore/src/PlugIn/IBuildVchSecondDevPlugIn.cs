using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.FIN.Core.PlugIn.Arg;

namespace IxbeNo.FIN.Core.PlugIn
{
    /// <summary>
    /// 生成凭证二开插件
    /// </summary>
    public interface IBuildVchSecondDevPlugIn
    {
        /// <summary>
        /// 凭证簿生成后插件
        /// <para>可以对主体凭证和辅助凭证的单据体数据进行修改,修改数据层的数据，无需提交</para>
        /// </summary>
        /// <param name="e">凭证簿生成后插件参数</param>
        void AfterBookBuildVoucher(BuildVchSecondDevArgs e);
    }
}
