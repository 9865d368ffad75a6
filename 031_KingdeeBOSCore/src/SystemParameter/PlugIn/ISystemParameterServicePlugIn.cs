using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SystemParameter.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.SystemParameter.PlugIn
{
    /// <summary>
    /// 系统参数Service扩展插值
    /// </summary>
    public interface ISystemParameterServicePlugIn
    {
        /// <summary>
        /// 业务对象元数据
        /// </summary>
        BusinessInfo BusinessInfo { get; }
        /// <summary>
        /// 获取动态模型
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        IDynamicFormModel GetModel(DynamicObject obj);
        /// <summary>
        /// (参数保存前)
        /// </summary>
        /// <param name="e"></param>
        void BeforeVerify(BeforeVerifyEventArgs e);
        /// <summary>
        /// (参数保存时)
        /// </summary>
        /// <param name="e"></param>
        void Verify(VerifyEventArgs e);
        /// <summary>
        ///  (参数保存前)
        /// </summary>
        /// <param name="e"></param>
        void BeforeSave(BeforeSaveEventArgs e);
        /// <summary>
        /// (参数保存失败后)
        /// </summary>
        /// <param name="e"></param>
        void SaveBillFailed(SaveBillFailedEventArgs e);
        /// <summary>
        /// (参数保存成功后)
        /// </summary>
        /// <param name="e"></param>
        void AfterSave(AfterSaveEventArgs e);

    }
}
