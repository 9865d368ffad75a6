namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// 轻分析控件（LightAnalysisAppearance 的运行时控件）
    /// </summary>
    public class LightAnalysisControl : Control
    {
    }
}
