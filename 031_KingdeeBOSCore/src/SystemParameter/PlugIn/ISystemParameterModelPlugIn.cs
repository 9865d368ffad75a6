/*
 * Internal model-layer plug-in contract with one hook, named for the step before an organization
 * value is set.
 */
namespace Kingdee.BOS.Core.SystemParameter.PlugIn
{
    /// <summary>
    /// 系统参数数据扩展插件 模型层
    /// </summary>
    interface ISystemParameterModelPlugIn
    {
        void BeforeSetOrgValue(Args.BeforeSetOrgValueEventArgs e);
    }
}
