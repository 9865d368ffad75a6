/*
 * Three control levels, from no control (0) to mandatory (2).
 */
namespace Kingdee.BOS.Core.Base.Organization.PlugIn
{
    /// <summary>
    /// 控制方式
    /// </summary>
    public enum ControlType
    {
        NoControl = 0,
        Optional = 1,
        Mandatory = 2
    }
}
