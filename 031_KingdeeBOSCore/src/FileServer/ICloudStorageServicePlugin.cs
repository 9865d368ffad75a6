using System.Collections.Generic;
using Kingdee.BOS.Core.Objects.CloudObject;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.FileServer
{
    /// <summary>
    /// 云存储服务插件
    /// </summary>
    public interface ICloudStorageServicePlugin
    {
        /// <summary>
        /// 测试连接
        /// </summary>
        /// <param name="jArray">连接参数</param>
        bool TestConnect(JSONArray jArray);

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="file">云文件</param>
        string SaveFile(Context ctx, CloudFile file);

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="file">云文件</param>
        bool DeleteFile(Context ctx, CloudFile file);

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="file">云文件</param>
        byte[] DownloadFile(Context ctx, CloudFile file);

        /// <summary>
        /// 分段下载文件
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="file">云文件</param>
        byte[] DownloadFileByPart(Context ctx, CloudFile file);

        /// <summary>
        /// 复制文件
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="file">云文件</param>
        bool CopyFile(Context ctx, CloudFile file);

        /// <summary>
        /// 解析连接配置
        /// </summary>
        /// <param name="configXml">配置内容</param>
        Dictionary<string, string> ParseConnConfig(string configXml);

        /// <summary>
        /// 解析加密的连接配置
        /// </summary>
        /// <param name="encConfigXml">加密的配置内容</param>
        Dictionary<string, string> ParseEncConnConfig(string encConfigXml);

        /// <summary>
        /// 获取表单标题
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        LocaleValue GetFormTitle(Context ctx);

        /// <summary>
        /// 获取表单标识
        /// </summary>
        string GetFormId();
    }
}
