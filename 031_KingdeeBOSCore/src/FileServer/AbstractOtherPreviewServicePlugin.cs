using Kingdee.BOS.Core.Objects.FileService;

namespace Kingdee.BOS.Core.FileServer
{
    /// <summary>
    /// 其它文件在线预览
    /// </summary>
    public abstract class AbstractOtherPreviewServicePlugin : IOtherPreviewServicePlugin
    {
        // 获取文件的预览URL
        public abstract string GetPreviewUrl(OtherPreviewArg arg);
        
    }
}
