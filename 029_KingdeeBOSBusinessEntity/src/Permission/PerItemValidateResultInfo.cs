namespace Kingdee.BOS.BusinessEntity.Permission
{
    /// <summary>
    /// 权限项校验结果（与已有权限项相同或重复）
    /// </summary>
    public class PerItemValidateResultInfo
    {
    }
}
