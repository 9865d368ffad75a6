using System;
using IxbeNo.Core.MFG.ENG.BopExpand.PlugIn.Args;

namespace IxbeNo.Core.MFG.ENG.BopExpand.PlugIn
{
    /// <summary>
    /// 展Bop服务插件
    /// </summary>
    public interface IBopExpandServicePlugIn
    {
        /// <summary>
        /// 初始化上下文
        /// </summary>
        /// <param name="e">EventArgs对象</param>
        /// <remarks>开启的Task需要传递的上下文数据在此处进行构建，供BopExpandTaskCreated调用只对子线程生效，主线程上下文数据不可使用。</remarks>
        void InitializeContext(EventArgs e);

        /// <summary>
        /// BOM展开后
        /// </summary>
        /// <param name="e">AfterBopBomExpandEventArgs对象</param>
        void AfterBomExpand(AfterBopBomExpandEventArgs e);

        /// <summary>
        /// 创建Bom结果行之前
        /// </summary>
        /// <param name="e">BeforeBopCreateResultRowEventArgs对象</param>
        void BeforeCreateExpandResult(BeforeBopCreateResultRowEventArgs e);

        /// <summary>
        /// 创建Bom结果行之后
        /// </summary>
        /// <param name="e">AfterBopCreateResultRowEventArgs对象</param>
        void AfterCreateExpandResult(AfterBopCreateResultRowEventArgs e);
    }
}
