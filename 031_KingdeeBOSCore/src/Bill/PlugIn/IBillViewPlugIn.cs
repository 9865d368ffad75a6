using System;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;

namespace Kingdee.BOS.Core.Bill.PlugIn
{
    /// <summary>
    /// 单据视图插件
    /// </summary>
    public interface IBillViewPlugIn : IDynamicFormViewPlugIn
    {
        /// <summary>
        /// 单据初始化事件
        /// </summary>
        /// <param name="e"></param>
        void OnBillInitialize(BillInitializeEventArgs e);
        /// <summary>
        /// 转换打开转操作界面之前
        /// </summary>
        /// <param name="e"></param>
        void OnShowConvertOpForm(ShowConvertOpFormEventArgs e);
        /// <summary>
        /// 获取转换规则之前
        /// </summary>
        void OnGetConvertRule(GetConvertRuleEventArgs e);
        /// <summary>
        /// 显示跟踪器之前
        /// </summary>
        /// <param name="e"></param>
        void OnShowTrackResult(ShowTrackResultEventArgs e);
        /// <summary>
        /// 目标单据被改变，调整插件布局
        /// </summary>
        /// <param name="e"></param>
        void OnTargetBillChanged(TargetBillChangedEventArgs e);

        /// <summary>
        /// 创建DataModel之前（EventArgs无意义）
        /// </summary>
        /// <param name="e"></param>
        void BeforeCreateModelData(EventArgs e);
    }
}
