using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;

using System.Web;

namespace Kingdee.BOS.Core.DynamicForm
{
	/// <summary>
	/// 操作回调函数
	/// 回调函数时效性问题，请设置OperationResult.AutoCallBackResult属性
	/// </summary>
	/// <param name="result">操作返回值</param>
	public delegate void CallBackWfAfterOperation(CallBackWfAfterOperationEventArgs result);

    /// <summary>
    /// 窗体提示框打开后的尺寸
    /// </summary>
    public enum DefaultFormSizeStyle
    {
        /// <summary>
        /// 默认尺寸
        /// </summary>
        DspDefine = 0,
        /// <summary>
        /// 最大尺寸
        /// </summary>
        DspMax = 1,
        /// <summary>
        /// 最小尺寸
        /// </summary>
        DspMin = 2,
        /// <summary>
        /// 适配屏幕大小的居中尺寸
        /// </summary>
        DspScreenHalf = 3
    }
}
