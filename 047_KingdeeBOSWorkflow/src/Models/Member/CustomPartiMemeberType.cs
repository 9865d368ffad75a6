/*
 * Format of a custom participant's value: None is zero and DesignFile three.
 */
namespace Kingdee.BOS.Workflow.Models.Member
{
    /// <summary>
    /// 自定义参与者的格式类别
    /// </summary>
    public enum CustomPartiMemeberType
    {
        None = 0,
        Const = 1,//常量型，值自定义，安装的时候需要替换
        Variable = 2,//变量型，格式例如：##VarParticpant1##
        DesignFile = 3,
    }
}
