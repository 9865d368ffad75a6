using Kingdee.BOS.Core.Objects.FileService;

namespace Kingdee.BOS.Core.FileServer
{
    /// <summary>
    /// 第三方预览服务插件
    /// </summary>
    public interface IOtherPreviewServicePlugin
    {
        /// <summary>
        /// 获取预览地址
        /// </summary>
        /// <param name="arg">预览参数</param>
        string GetPreviewUrl(OtherPreviewArg arg);
    }
}
