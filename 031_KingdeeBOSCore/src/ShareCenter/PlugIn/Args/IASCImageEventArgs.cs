/*
 * Image plug-in arguments expose an interface log that handlers can read or replace.
 */
namespace Kingdee.BOS.Core.ShareCenter.PlugIn.Args
{
    /// <summary>
    /// 影像插件参数
    /// </summary>
    public interface IASCImageEventArgs
    {        
        IASCInterfaceLog OutLog { get; set; }        
    }
}
