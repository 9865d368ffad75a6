namespace IxbeNo.Core.Mobile.GWB.Const
{
    /// <summary>
    /// GWB主键常量
    /// </summary>
    public class GWBFormIdConst
    {
        /// <summary>
        /// 单据编辑页面
        /// </summary>
        public const string Mob_BillEdit = "GWB_MobBillEdit";

        /// <summary>
        /// 单据类型列表
        /// </summary>
        public const string Mob_BillTypeList = "GWB_MobBillTypeList";

        /// <summary>
        /// 单据列表页面
        /// </summary>
        public const string Mob_BillList = "GWB_MobBillList";

        /// <summary>
        /// 单据详情页面
        /// </summary>
        public const string Mob_BillDetail = "GWB_MobBillDetail";

        /// <summary>
        /// 单据分录编辑页面
        /// </summary>
        public const string Mob_BillEntryEdit = "GWB_MobBillEntryEdit";

        /// <summary>
        /// 首页
        /// </summary>
        public const string Mob_HomePage = "GWB_MobHomePage";

        /// <summary>
        /// 数据过滤器
        /// </summary>
        public const string GWB_DATASELECT = "GWB_DataSelect";

        /// <summary>
        /// 应用选择器
        /// </summary>
        public const string GWB_APPSELECT = "GWB_AppSelect";

        /// <summary>
        /// 轻应用
        /// </summary>
        public const string GWB_LightForm = "GWB_LightForm";

        /// <summary>
        /// 手机端配置
        /// </summary>
        public const string GWB_Config = "GWB_Config";

        /// <summary>
        /// 快捷操作设置表单
        /// </summary>
        public const string GWB_LightFormQuickSetting = "GWB_LightFormQuickSetting";


        /// <summary>
        /// 推式操作参数设置表单
        /// </summary> 
        public const string GWB_PushOperationParam = "GWB_PushOperationParam";
    }
}
