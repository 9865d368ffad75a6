/*
 * Declares a contract that turns an OtherPreviewArg into a preview URL string, without taking a
 * Context.
 */
using Kingdee.BOS.Core.Objects.FileService;

namespace Kingdee.BOS.Contracts.FileServer
{
    public interface IOtherPreviewService
    {
        /// <summary>
        /// 获取其他格式文件的预览地址
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        string GetPreviewUrl(OtherPreviewArg arg);
    }
}
