namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 访问内容参数描述
    /// </summary>
    public class AccessContentPropertyDesc : StringPropertyDesc
    {
    }
}
