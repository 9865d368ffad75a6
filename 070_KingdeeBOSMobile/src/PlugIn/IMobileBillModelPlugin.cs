using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;

namespace Kingdee.BOS.Mobile.PlugIn
{
    /// <summary>
    /// Bill plug-ins get the load hooks through IMobileModelPlugin plus these save, submit and
    /// status hooks; implementers must supply every member, even unused ones.
    /// </summary>
    public interface IMobileBillModelPlugin : IMobileModelPlugin, IDynamicFormModelPlugIn
    {
        /// <summary>
        /// 单据保存后
        /// </summary>
        /// <param name="e"></param>
        void AfterSave(AfterSaveEventArgs e);

        /// <summary>
        /// 单据提交后
        /// </summary>
        /// <param name="e"></param>
        void AfterSubmit(AfterSubmitEventArgs e);

        /// <summary>
        /// 单据审核后、反审核后、关闭后、反关闭后
        /// </summary>
        /// <param name="e"></param>
        void AfterSetStatus(AfterSetStatusEventArgs e);

    }
}
