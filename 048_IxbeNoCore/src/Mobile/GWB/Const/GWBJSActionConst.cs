namespace IxbeNo.Core.Mobile.GWB.Const
{
    /// <summary>
    /// GWB JS方法常量
    /// </summary>
    public class GWBJSActionConst
    {
        /// <summary>
        /// 给列表行触发器初始化
        /// </summary>
        public const string GWB_CellPopup_Init = "GWB_cellPopup.init";

        /// <summary>
        /// 给列表行触发器赋值
        /// </summary>
        public const string GWB_CellPopup_ShowPopup = "GWB_cellPopup.showPopup";

        /// <summary>
        /// 初始化GWB工作台
        /// </summary>
        public const string GWB_WorkBench_Init = "WORKBENCH.init"; 
        
        /// <summary>
        /// 加载错误时体征
        /// </summary>
        public const string GWB_WorkBench_Error = "WORKBENCH.error";
    }
}
