namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 报表
    /// </summary>
    public class ReportPropertyDesc : StringPropertyDesc
    {
    }
}
