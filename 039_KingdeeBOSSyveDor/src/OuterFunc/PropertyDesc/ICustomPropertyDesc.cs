/*
 * Declares one operation that edits function parameters through a dynamic form view and a
 * FunctionElementAdpter.
 */
using Kingdee.BOS.Core.DynamicForm;
namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public interface ICustomPropertyDesc
    {
        /// <summary>
        /// 编辑函数参数
        /// </summary>
        void EditValue(IDynamicFormView view, FunctionElementAdpter adpter);
    }
}
