using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using System;

namespace Kingdee.BOS.Mobile.PlugIn
{
    /// <summary>
    /// 移动端基础插件
    /// </summary>
    public interface IMobileModelPlugin : IDynamicFormModelPlugIn
    {
        /// <summary>
        /// 移动端加载数据包
        /// </summary>
        /// <param name="e"></param>
        void LoadData(LoadDataEventArgs e);

        /// <summary>
        /// 移动端单据加载完成后
        /// </summary>
        /// <param name="e"></param>
        void AfterLoadData(EventArgs e);
    }
}
