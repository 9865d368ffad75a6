namespace IxbeNo.Core.SCM.SCP
{
    /// <summary>
    /// One supplier user in YunSupplierUserResult.data (the cloud's answer); nothing in the tree
    /// reads its fields.
    /// </summary>
    public class YunSupplierUserInfo
    {
    }
}
