/*
 * An organization-change plug-in verifies the change and receives callbacks before and after it.
 */
namespace Kingdee.BOS.Core.Organizations
{
    /// <summary>
    /// 组织变更执行插件接口
    /// </summary>
    public interface IOrgChangeExecutePlugIn
    {
        ChangeVerifyResult ChangeVerify();

        void BeforeChange(BeforeChangEventArgs e);

        void AfterChange(AfterChangeEventArgs e);
    }
}
