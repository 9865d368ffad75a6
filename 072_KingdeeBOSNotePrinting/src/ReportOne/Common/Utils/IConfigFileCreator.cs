/*
 * create hands back the configuration content as a Stream.
 */
using System.IO;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Utils
{
    /// <summary>
    /// 模板配置文件创建器
    /// </summary>

    public interface IConfigFileCreator
    {
        Stream create();
    }
}
