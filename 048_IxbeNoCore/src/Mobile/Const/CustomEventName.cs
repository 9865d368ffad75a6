namespace IxbeNo.Core.Mobile.Const
{
    /// <summary>
    /// 扩展事件名称
    /// </summary>
    public class CustomEventName
    {
        /// <summary>
        /// 单据界面数据发生变化
        /// </summary>
        public const string MobileBillViewDataChanged = "MobileBillViewDataChanged";

        /// <summary>
        /// NEW时
        /// </summary>
        public const string MobileBillViewAfterCreateNewModelData = "MobileBillViewAfterCreateNewModelData";

        /// <summary>
        /// 加载更新值时
        /// </summary>
        public const string MobileBillViewBeforeUpdateValue = "MobileBillViewBeforeUpdateValue";

        /// <summary>
        /// 页面数据更新时
        /// </summary>
        public const string MobileBillViewAfterBindData = "MobileBillViewAfterBindData";

        /// <summary>
        /// 消息弹窗调用
        /// </summary>
        public const string MobileBillViewShowMessage = "MobileBillViewShowMessage";

        /// <summary>
        /// 显示用户自定义表单
        /// </summary>
        public const string MobileBillViewShowForm = "MobileBillViewShowForm";

        /// <summary>
        /// 界面控件状态发生变化后
        /// </summary>
        public const string MobileBillViewControlStateChanged = "MobileBillViewControlStateChanged";

        /// <summary>
        /// 界面操作前
        /// </summary>
        public const string MobileBillViewBeforeDoOperation = "MobileBillViewBeforeDoOperation";

        /// <summary>
        /// 界面操作后
        /// </summary>
        public const string MobileBillViewAfterDoOperation = "MobileBillViewAfterDoOperation";

        /// <summary>
        /// 移动端销毁界面对象
        /// </summary>
        public const string MobileViewResetBillView = "MobileViewResetBillView";

        /// <summary>
        /// 移动端销毁界面对象前
        /// </summary>
        public const string MobileViewBeforeResetBillView = "MobileViewBeforeResetBillView";

    }
}
