/*
 * Holds one logged interface call: its number, name, input and output arguments, all as strings.
 */
namespace Kingdee.BOS.Core.ShareCenter.PlugIn.Args
{
    /// <summary>
    /// 影像接口日志
    /// </summary>
    public interface IASCInterfaceLog
    {
        string InterfaceNumber { get; set; }
        string InterfaceName { get; set; }
        string InArg { get; set; }
        string OutArg { get; set; }
    }
}
