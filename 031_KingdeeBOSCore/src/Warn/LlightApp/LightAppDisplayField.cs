namespace Kingdee.BOS.Core.Warn.LlightApp
{
    /// <summary>
    /// 轻应用明细显示字段 (WarnLightAppDetialSetting.DisplayFields).
    /// </summary>
    public class LightAppDisplayField : WarnNameVariableField
    {
        public LightAppDisplayField(string id, string field, string name)
            : base(id, field, name)
        {
        }
    }
}
