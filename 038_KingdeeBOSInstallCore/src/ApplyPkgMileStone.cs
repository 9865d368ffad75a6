/*
 * Lists the steps of applying a patch package and gives each one a milestone code for the install
 * log.
 */
namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 应用补丁包的步骤（里程碑）
    /// </summary>
    public enum ApplyPkgMileStone
    {
        /// <summary>
        /// 校验子包
        /// </summary>
        VaildateSubPackage
    }

    public static class ApplyPkgMileStoneExtensions
    {
        /// <summary>
        /// 步骤的里程碑码（记在安装日志的Milestone上）：步骤名
        /// </summary>
        public static string SmCode(this ApplyPkgMileStone milestone)
        {
            // The code is the member name itself, such as VaildateSubPackage, so renaming a member
            // changes the logged code.
            return milestone.ToString();
        }
    }
}
