/*
 * Parameter name keys used as fixed strings.
 */
namespace Kingdee.BOS.Core.Objects.Const
{
    public class ParameterNameConst
    {
        /// <summary>
        /// 权限组织(在业务组织控件中的长罗反射处理)
        /// </summary>
        public const string Form_PermssionOrgs = "Form_PermssionOrgs";

        /// <summary>
        /// 上传附件白名单
        /// </summary>
        public static readonly string UploadWhiteList = "UploadWhiteList";
        /// <summary>
        /// Being static readonly rather than const, this value is read at run time by other
        /// assemblies instead of being copied into them at compile time.
        /// </summary>
        public static readonly string IsEnableBatchControlFlex = "IsEnableBatchControlFlex";
    }
}
