namespace IxbeNo.Core.Mobile.GWB.Const
{
    /// <summary>
    /// WEB端模板常量
    /// </summary>
    public class GWBTemplatePathConst
    {
        /// <summary>
        /// 列表序号触发界面
        /// </summary>
        public const string GWB_CellPopup_html = "../mobile/template/gwb/cellPopup.html";

        /// <summary>
        /// WorkBench工作台界面
        /// </summary>
        public const string GWB_WorkBench_html = "../mobile/template/gwb/workBench.html";
    }
}
